/*
 * Scene actor that uses its own GameObject as its model, starts with AI off, cannot be captured,
 * ignores incoming hits and only ticks its action controller on update. Skills hit it only when
 * their attack data allows scene objects.
 */
using UnityEngine;
public class SceneObject : GameActor
{
    public bool CreateModelFromTable = false;
    public bool Walkability = false;

    protected override void _SetType()
    {
        UnitType = GameDef.EUnitType.SceneObject;
        CanCapture = false;
    }

    protected override void _OnStart()
    {
        _SetModel(this.gameObject);
        aiEnabled = false;
    }
    private ObjectExModeFlag mExFlag;
    public ObjectExModeFlag ExFlag
    {
        get { return mExFlag; }
    }
    protected override void _OnUpdate(float deltaTime)
    {
        if (OwnActionController != null)
        {
            OwnActionController.Update();
        } 
    }

    protected override void _OnDestroy()
    {
        base._OnDestroy();
    }

    /// <summary>
    /// Position, rotation and scale are saved before the base call and restored after it, so the
    /// placed object stays where it was put.
    /// </summary>
    protected override void _InitModelTransform()
    {
        var position = Position;
        var rotation = Rotation;
        var scale = transform.localScale;
        base._InitModelTransform();
        Position = position;
        Rotation = rotation;
        transform.localScale = scale;
        mExFlag = this.Get_Model().GetComponentInChildren<ObjectExModeFlag>();
        var renderer = gameObject.GetComponentInChildren<Renderer>();
        if (renderer != null)
        {
            var listener = renderer.gameObject.ScriptGet<RendererListener>();
            // The first child renderer's visibility switches this component and the action
            // controller off and on, so hidden objects skip updates.
            listener.OnBecameInvisibleCallback = delegate ()
            {
                this.enabled = false;
                if (OwnActionController != null)
                {
                    OwnActionController.enabled = false;
                }
            };

            listener.OnOnBecameVisibleCallback = delegate ()
            {
                this.enabled = true;
                if (OwnActionController != null)
                {
                    OwnActionController.enabled = true;
                }
            };
        }
        // Its own hit definitions are switched off.
        if (OwnerHitDefController != null) { OwnerHitDefController.enabled = false; }
    }

    protected override void _DoMoving(Vector3 v)
    {
        // Moves by plain translation, with no collision checks.
        transform.position += v;
    }

    protected override void _ResetCollider()
    {
        
    }

    protected override void _OnLoadedModel(GameObject asset)
    {
        base._OnLoadedModel(asset);
    }

    public override void OnBeHited(GameActor attacker,HitDefinition hitDefinition, out bool crited)
    {
        crited = false;
    }

    public override bool CheckHit(GameActor defender)
    {

        return true;
        
    }

    public override bool CheckTargetType(GameActor other, data_SkillBase skill, HitDefinition definition)
    {
        return definition.AttackData.HitSceneObject;
    }

    public override void OnChangeAction(ProtoBuf.ActionData actionData)
    {
        
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
