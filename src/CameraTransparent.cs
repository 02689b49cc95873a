/*
 * Every UpdateInternal seconds of unscaled time, casts a ray from just above the target actor to
 * this object's position. It first restores every renderer it faded on the last pass, then gives
 * the renderer of each collider hit a faded copy of its material, using the replacement shader at
 * 30% alpha. Colliders belonging to monsters or the main player are skipped. Faded renderers are
 * tracked as pooled ObjectRendererInfo records, and returning a record to the pool puts back its
 * original shader and full alpha.
 */
using UnityEngine;
using System.Collections.Generic;
//------------------------------------------------------------------------
/// Makes objects between the camera and the target actor transparent.
public class CameraTransparent : MonoBehaviour
{
    /// <summary>
    /// 角色
    /// </summary>
    public GameActor TargetActor;

    /// <summary>
    /// transform of the camera
    /// </summary>
    private Transform mTrans;

    /// <summary>
    /// Seconds between raycasts. mCurInternal counts down in unscaled time, so the check still runs
    /// while Time.timeScale is 0.
    /// </summary>
    public float UpdateInternal = 0.5f;
    private float mCurInternal = 0;

    /// <summary>
    /// the shader to change
    /// </summary>
    public string ReplaceShaderName = "Legacy Shaders/Transparent/Diffuse";
    private Shader mShader;

    /// <summary>
    /// Renderers faded by the last pass. The Exists check in LateUpdate keeps a renderer from being
    /// added twice when several colliders on it are hit.
    /// </summary>
    private List<ObjectRendererInfo> mRendererDic = new List<ObjectRendererInfo>();

    void Start()
    {
        mTrans = transform;
        mShader = Shader.Find(ReplaceShaderName);
        mCurInternal = 0;
    }

    void LateUpdate()
    {
        if (TargetActor == null) { return; }
        // Example: with UpdateInternal 0.5 at 60 fps, the counter passes zero about every 30
        // frames. Because it starts at 0, the first pass runs on the first frame.
        mCurInternal -= Time.unscaledDeltaTime;
        if (mCurInternal > 0)
        {
            return;
        }
        mCurInternal = UpdateInternal;

        // Restoring everything before the new cast lets an object that has left the line of sight
        // turn opaque again, while one still in it is simply faded again below.
        Clear();

        Vector3 originPos = TargetActor.Position;
        // The ray starts at the actor's position lifted by its Radius.
        originPos.y += TargetActor.Radius;
        var dir = mTrans.position - originPos;
        Ray ray = new Ray(originPos, dir);
        var mainAndDialogCameraMask = (1 << GameDef.TERRAIN_LAYER)
                                    | (1 << GameDef.UIDIALOG_LAYER)
                                    | (1 << GameDef.UNIT_LAYER)
                                    | (1 << GameDef.UI_LAYER)
                                    | (1 << GameDef.EXCAMERA_LAYER);
        // The ray covers exactly the distance to the camera. The inverted mask lets it hit every
        // layer except terrain, the UI and dialog layers, units and the extra-camera layer.
        RaycastHit[] hits = Physics.RaycastAll(ray, dir.magnitude, ~mainAndDialogCameraMask);
        foreach (var hit in hits)
        {
            var actor = hit.collider.Get_GameActor();
            if (actor != null && (actor.UnitType == GameDef.EUnitType.Monster || actor.UnitType == GameDef.EUnitType.MainPlayer))
            {
                continue;
            }
            var render = hit.collider.gameObject.GetComponent<Renderer>();
            if (mRendererDic.Exists(x => x.RendererData == render))
            {
                continue;
            }

            // Clear later passes these records to ObjectPool.Delete, and the record's own Delete
            // restores the material.
            ObjectRendererInfo info = ObjectPool.New<ObjectRendererInfo>();
            info.RendererData = render;
            info.ChangeMaterials(mShader);

            mRendererDic.Add(info);
        }

    }


    public void Clear()
    {
        for (int i = 0; i < mRendererDic.Count; i++)
        {
            var info = mRendererDic[i];
            ObjectPool.Delete(info);
        }
        mRendererDic.Clear();
    }

    public class ObjectRendererInfo : IPoolable
    {
        public Renderer RendererData;
        public Material Material;
        public Shader OriginalShader;

        public ObjectRendererInfo()
        {

        }

        /// <summary>
        /// Puts the saved shader back and sets alpha to 1 on the renderer's material instance, then
        /// assigns that instance as the shared material.
        /// </summary>
        public void Reset()
        {
            if (RendererData == null)
            {
                return;
            }

            Material = RendererData.material;

            if (Material == null)
            {
                return;
            }

            Material.shader = OriginalShader;
            var color = Material.color;
            color.a = 1.0f;
            Material.color = color;
            RendererData.sharedMaterial = Material;
        }

        public void ChangeMaterials(Shader newShader)
        {
            if (RendererData == null)
            {
                return;
            }

            Material = RendererData.material;

            if (Material == null)
            {
                return;
            }

            // The shader is saved before it is replaced so that Reset can undo the change.
            OriginalShader = Material.shader;
            Material.shader = newShader;
            var color = Material.color;
            color.a = 0.3f;
            Material.color = color;
            RendererData.material = Material;
        }

        /// <summary>
        /// Restores the material before dropping references, so a record sitting in the pool holds
        /// no renderer.
        /// </summary>
        public void Clear()
        {
            Reset();
            Material = null;
            RendererData = null;
        }

        public void Create() { }
        public void New() { }
        public void Delete()
        {
            Clear();
        }
    }

}
