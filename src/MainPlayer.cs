/*
 * Local-player actor that sets its type and camp to MainPlayer and self, drives the input handler
 * each frame and runs the global buff list on its behalf. On model setup it keeps the animator
 * running off-screen, loads the role's attributes and adds default equipment.
 */
using UnityEngine;
using static GameDef;

public class MainPlayer : GameActor
{
    protected override void _SetType()
    {
        UnitType = EUnitType.MainPlayer;
        Camp = EUnitCamp.EUC_SELF;
    }

    public void DodgeInput(float fingerSpeed)
    {
        // Fires one dodge press and release within the same call when fingerSpeed is above 1000.
        if (0 < fingerSpeed && fingerSpeed > 1000)
        {
            InputInstance.OnKeyDown(InputInstance.KeyStates[(int)EKeyStateGroup.Dodge]);
            InputInstance.OnKeyUp(InputInstance.KeyStates[(int)EKeyStateGroup.Dodge]);
        }
    }

    public void ResetActionGroup()
    {
    }

    protected override void _OnUpdate(float deltaTime)
    {
        base._OnUpdate(deltaTime);

        if (InputInstance != null)
        {
            // Global pass time advances only while this player has an input handler.
            Global.PassTime += deltaTime;
            InputInstance.Update(deltaTime, ActionTimeScale);
        }

        for (int i = 0; i < UserSettings.GlobalBuffList.Count; i++)
        {
            var buff = UserSettings.GlobalBuffList[i];
            // Global buffs with no owner are claimed by this player before they update.
            if (buff.Owner == null)
            {
                buff.Owner = this;
            }

            buff.OnUpdate(deltaTime);
        }
    }

    public override void ActiveBuffEffect(GameActor other, EBuffEffectActiveType type)
    {
        base.ActiveBuffEffect(other, type);

        for (int i = 0; i < UserSettings.GlobalBuffList.Count; i++)
        {
            UserSettings.GlobalBuffList[i].ActiveEffect(other, type);
        }
    }

    protected override void _InitModelTransform()
    {
        base._InitModelTransform();
        var ani = Get_Animator();
        ani.cullingMode = AnimatorCullingMode.AlwaysAnimate;

        // Replaces the attributes set earlier with the role's values.
        Attribute.Parse();

        //填充武器数据
        Singleton<EquipPackage>.instance.AddDefulEquipment(this);
    }
}
