/*
 * Holds a unit's numeric attributes in a float array indexed by EAttrType, with a separate
 * temporary array that is only read and written by index. Values are loaded from the unit's table
 * (InitFromTable), from a story-mode role proto, or from the current user role. They are changed
 * through SetAttribute, which caps current HP at MaxHp and energy at MaxEnerge. The HP, energy and
 * morale properties add lower bounds. The HP setter also refreshes the battle window and marks the
 * owning actor dead at zero, so Init must run before HP can reach zero.
 */
using UnityEngine;
using static GameDef;

public class GameUnitAttribute
{
    /// <summary>
    /// Owning actor set by Init; it receives the death flag and energy-max checks and supplies the
    /// TableID used when saving.
    /// </summary>
    private GameActor mActor;

    [SerializeField]
    private int mLevel = 1;

    [SerializeField]
    private float[] mAttributs = new float[(int)(GameDef.EAttrType.TAttributeType_Max)];

    [SerializeField]
    private float[] mTempAttributs = new float[(int)(GameDef.EAttrType.TAttributeType_Max)];

    public GameUnitAttribute()
    {
    }

    public int Level
    {
        get
        {
            return mLevel;
        }
        set
        {
            mLevel = value;
        }
    }

    // 生命
    public float MaxHp
    {
        get
        {
            return GetAttribute(EAttrType.TypeMaxHp);
        }
        set
        {
            SetAttribute(EAttrType.TypeMaxHp, value);
        }
    }

    public float Hp
    {
        get
        {
            return GetAttribute(EAttrType.TypeCurrentHp);
        }
        set
        {
            var curt = GetAttribute(EAttrType.TypeCurrentHp);
            var v = SetAttribute(EAttrType.TypeCurrentHp, value);

            // The HP display is refreshed only while a BattleWindow exists, and before the death
            // check below runs.
            if (SingletonWindow<BattleWindow>.Get() != null)
            {
                SingletonWindow<BattleWindow>.Get().UpdateHPs();
            }

            // SetAttribute only caps HP from above, so a negative result is floored here and the
            // actor flagged dead; e.g. setting 30 - 50 stores -20, then 0.
            if (v <= 0)
            {
                SetAttribute(EAttrType.TypeCurrentHp, 0);
                mActor.Set_Dead(true);
            }
        }
    }

    // 能量
    public float Energe
    {
        get
        {
            return GetAttribute(EAttrType.TypeEnerge);
        }
        set
        {
            // Floors at 0 here; SetAttribute then caps the result at MaxEnerge.
            float v = Mathf.Max(0, value);
            SetAttribute(EAttrType.TypeEnerge,v);
        }
    }

    public float MaxEnerge
    {
        get
        {
            return GetAttribute(EAttrType.TypeMaxEnerge);
        }
        set
        {
            SetAttribute(EAttrType.TypeMaxEnerge, value);
        }
    }

    // 士气
    public float Morale
    {
        get
        {
            return GetAttribute(EAttrType.TypeMorale);
        }
        set
        {
            var curt = GetAttribute(EAttrType.TypeMorale);
            var v = SetAttribute(EAttrType.TypeMorale, value); 
            
            // Keeps morale within 0..600000; e.g. 700000 is stored first, then replaced by 600000.
            if (v <= 0)
            {
                SetAttribute(EAttrType.TypeMorale, 0);
            }
            if (v > 600000)
            {
                SetAttribute(EAttrType.TypeMorale, 600000);
            }
        }
    }

    public float MoraleRecover
    {
        get
        {
            return GetAttribute(EAttrType.TypeMoraleToRecover);
        }
        set
        {
            SetAttribute(EAttrType.TypeMoraleToRecover, value);
        }
    }

    // 基础士气值上限
    public float MaxBaseMorale
    {
        get
        {
            return GetAttribute(EAttrType.TypeMaxBaseMorale);
        }
        set
        {
            SetAttribute(EAttrType.TypeMaxBaseMorale, value);
        }
    }

    public float MoraleCharge
    {
        get
        {
            return GetAttribute(EAttrType.TypeMoraleCharge);
        }
        set
        {
            SetAttribute(EAttrType.TypeMoraleCharge, value);
        }
    }

    public float AcMoraleCharge
    {
        get
        {
            return GetAttribute(EAttrType.TypeAcMoraleCharge);
        }
        set
        {
            SetAttribute(EAttrType.TypeAcMoraleCharge, value);
        }
    }

    public float CriticalPer
    {
        get
        {
            // Stored as thousandths: a stored 250 reads as 0.25.
            return GetAttribute(EAttrType.TypeCriticalPer) * 0.001f;
        }
    }

    public float GetTempAttribute(EAttrType type)
    {
        return mTempAttributs[(int)type];
    }

    public float SetTempAttribute(EAttrType type, float value)
    {
        mTempAttributs[(int)type] = value;
        return mTempAttributs[(int)type];
    }

    public float GetAttribute(EAttrType type)
    {
        return mAttributs[(int)type];
    }

    public float SetAttribute(EAttrType type, float value)
    {
        float v = value;
        // Only these three types get special handling; every other attribute is stored as given.
        if (type == EAttrType.TypeCurrentHp)
        {
            v = Mathf.Min(value, MaxHp);
        }
        else if (type == EAttrType.TypeEnerge)
        {
            v = Mathf.Min(value, MaxEnerge);
        }
        else if (type == EAttrType.TypeMaxHp && v < GetAttribute(EAttrType.TypeCurrentHp))
        {
            // Lowering MaxHp below current HP first pulls current HP down to at most the new
            // maximum, before the new MaxHp itself is stored.
            SetAttribute(EAttrType.TypeCurrentHp, v );
        }

        mAttributs[(int)type] = v;
        return mAttributs[(int)type];
    }

    public float AddAttribute(EAttrType type, float value, ValueType valueType = ValueType.fixedValue)
    {
        float curt = 0;

        // 万分比
        if (valueType == ValueType.percentage)
        {
            // Percent HP changes scale by MaxHp: MaxHp 5000 with value 1000 adds 500. Other
            // attributes scale by their own value: 200 with value 500 becomes 210.
            if (type == EAttrType.TypeCurrentHp)
            {
                var max = GetAttribute(EAttrType.TypeMaxHp);
                curt = mAttributs[(int)type] + max * value / 10000f;
            }
            else
            {
                curt = mAttributs[(int)type] + mAttributs[(int)type] * value / 10000f;
            }
        }
        else
        {
            curt = mAttributs[(int)type] + value;
        }

        // 使用当前能量值与结果值判断是否增加特效
        if (type == EAttrType.TypeEnerge)
        {
            // CheckEnergeMax sees the old value and the uncapped new sum, before SetAttribute
            // applies the MaxEnerge cap.
            var preValue = GetAttribute(EAttrType.TypeEnerge);
            if (mActor != null)
            {
                mActor.CheckEnergeMax(preValue, curt);
            }
        }

        // Writes through SetAttribute rather than the Hp or Energe properties, so the death check,
        // UI refresh and zero floor do not run here.
        return SetAttribute(type, curt);
    }

    /// <summary>
    /// Swaps an earlier contribution preValue for value: current 120 with preValue 20 and value 30
    /// gives 130.
    /// </summary>
    public float AddAttribute(EAttrType type, float preValue, float value)
    {
        float curt = mAttributs[(int)type] - preValue;
        curt += value;

        if (type == EAttrType.TypeCurrentHp)
        {
            // Multiplying back by MaxHp returns curt, so in effect this only caps the result at
            // MaxHp.
            float progress = curt / MaxHp;
            curt = Mathf.Min(MaxHp * progress, MaxHp);
        }

        // 使用当前能量值与结果值判断是否增加特效
        if (type == EAttrType.TypeEnerge)
        {
            var v = GetAttribute(EAttrType.TypeEnerge);
            if (mActor != null)
            {
                mActor.CheckEnergeMax(v, curt);
            }
        }

        return SetAttribute(type, curt);
    }

    public void Init( GameActor actor )
    {
        mActor = actor;
    }

    public void ParseInStoryMode(ProtoBuf.RoleProto data)
    {
        if (data == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("没有角色数据 !\n");
            return;
        }

        // Attribute.
        for (int i = 0; i < mAttributs.Length; i++)
        {
            // Copies by index, so AttrArray must hold at least one entry per attribute slot,
            // ordered by EAttrType.
            mAttributs[i] = data.AttrArray[i];
        }
    }

    public void SaveInStoryMode()
    {
        if (mActor == null)
        {
            return;
        }

        var info = Singleton<StoryManager>.instance.GetActiveRoleProto(mActor.TableID);
        if (info == null)
        {
            return;
        }

        // Only current HP is written back; every other attribute in the proto keeps its stored
        // value.
        info.AttrArray[(int)EAttrType.TypeCurrentHp] = GetAttribute(EAttrType.TypeCurrentHp);
    }

    /// <summary>
    /// Takes the hero's values (the role's), replacing the table values set at start.
    /// </summary>
    public void Parse()
    {
        for (int i = 0; i < mAttributs.Length; i++)
        {
            // Copies by index, so GetCharacterList must hold at least one value per attribute
            // slot.
            mAttributs[i] = Singleton<UserMgr>.instance.CurRole.GetCharacterList[i];
        }
    }

    public void InitFromTable()
    {
        // Every value below comes from the actor's table, so nothing is set without an actor.
        if (mActor == null)
        {
            return;
        }

        SetAttribute(EAttrType.TypeMoraleAtk, (float)mActor.Table.moraleAtk);
        SetAttribute(EAttrType.TypeCriticalPer, (float)mActor.Table.criticalPer);
        SetAttribute(EAttrType.TypeCritAttack, (float)mActor.Table.criticalAtk);
        SetAttribute(EAttrType.TypeMoraleDefense, (float)mActor.Table.moraleDef);
        SetAttribute(EAttrType.TypeCrashAtk, (float)mActor.Table.crashAtk);
        SetAttribute(EAttrType.TypeMoraleRes, (float)mActor.Table.moraleRes);

        // MaxHp is set before current HP, otherwise the HP write would be capped by the earlier
        // MaxHp.
        SetAttribute(EAttrType.TypeMaxHp,(float)mActor.Table.hp);
        SetAttribute(EAttrType.TypeCurrentHp, (float)mActor.Table.hp);

        // Scaled by 0.01: absorbRange 150 gives 1.5.
        SetAttribute(EAttrType.TypeEnergeGetDistance, mActor.Table.absorbRange * 0.01f);

        // The energy cap is fixed at 10000 and set first, so startEnergy is capped against it.
        SetAttribute(EAttrType.TypeMaxEnerge, 10000);
        SetAttribute(EAttrType.TypeEnerge, mActor.Table.startEnergy);


        // 士气
        MaxBaseMorale = Morale = mActor.Table.morale;
        // MaxBaseMorale got the unclamped table morale, since an assignment yields the assigned
        // value. Charge is a percentage of it: morale 1000 with moraleCharge 20 gives 200.
        MoraleCharge = MaxBaseMorale * mActor.Table.moraleCharge * 0.01f;
        AcMoraleCharge = 0;
    }

    public void Copy(GameUnitAttribute other)
    {
        // Copies only the main attribute array; level, temporary attributes and the owning actor
        // are not copied.
        for (int i = 0; i < mAttributs.Length; i++)
        {
            mAttributs[i] = other.mAttributs[i];
        }
    }
}
