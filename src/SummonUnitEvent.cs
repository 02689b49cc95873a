/*
 * Spawns a unit described by EventData and sets its pose, camp, target, owner chain, skill, AI and
 * action. Init, or AttackInit with its arguments reordered, stores the data and a scaled start
 * position. Execute creates the unit through GameUnitMgr. Once the unit is loaded, either at once
 * or through OnLoadedCallback, _OnInitNewUnit finishes the setup and releases this event back to
 * SummonUnitEventPool. ResetEventData clears the fields for reuse.
 */
using UnityEngine;
using ProtoBuf;

public class SummonUnitEvent : GameEvent
{
    private EventData mData;

    private GameActor mParentUnit;
    private GameActor mOwnerUnit;
    private data_SkillBase mSummonSkill;

    protected GameDef.EUnitCamp mCamp;

    private Vector3 mPos = Vector3.zero;

    public SummonUnitEvent()
    {
    }

    public void ResetEventData()
    {
        mPos = Vector3.zero;
        mData = null;

        mParentUnit = null;
        mOwnerUnit = null;
        mSummonSkill = null;
        mCamp = GameDef.EUnitCamp.EUC_NONE;
    }

    /// <summary>
    /// The target is passed as the owner and the attacker as the parent, so the summon takes the
    /// target's camp, while Local positions use the attacker's transform.
    /// </summary>
    public void AttackInit(EventData data, GameActor parentUnit, GameActor targetUnit)
    {
        Init(data, targetUnit, parentUnit, null);
    }

    public void Init(EventData data, GameActor ownerUnit = null, 
        GameActor parentUnit = null, data_SkillBase skill = null)
    {
        // Without an owner, the camp defaults to EUC_SELF.
        if (ownerUnit != null)
        {
            mCamp = ownerUnit.Camp;
        }
        else
        {
            mCamp = GameDef.EUnitCamp.EUC_SELF;
        }

        mSummonSkill = skill;

        mOwnerUnit = ownerUnit;
        mParentUnit = parentUnit;

        mData = data;

        // Each coordinate is multiplied by Global.SizeModifiy, so a PosX of 2 with a modifier of
        // 0.5 gives 1.
        mPos.Set(data.PosX * Global.SizeModifiy, data.PosY * Global.SizeModifiy, data.PosZ * Global.SizeModifiy);
    }

    override public void Execute()
    {
        // If Execute is called before Init, it does nothing.
        if (mData == null) return;
        //随机生成单位位置偏移
        if (mData.RandomRange)
        {
            // The random offsets are added to the mPos field, so each Execute call on the same
            // instance adds a further offset.
            float x = UnityEngine.Random.Range(mData.RandomMinWidth, mData.RandomMaxWidth) * Global.SizeModifiy;
            float z = UnityEngine.Random.Range(mData.RandomMinDepth, mData.RandomMaxDepth) * Global.SizeModifiy;

            mPos.x += x;
            mPos.z += z;
        }

        data_RoleBase role = data_RoleBaseManager.instance.Find(mData.UnitID);
        if (role == null) return;

        //如果附带弹幕，检查现有弹幕数量是否大于最大限值
        if (role.roleType == 11
            && role.roleSubtype == 1
            && mOwnerUnit != null)
        {
            // Units with these role type values that have an owner are spawned only if
            // CheckBulletCount passes for that unit id and the owner's camp.
            if (!Singleton<GameUnitMgr>.instance.CheckBulletCount(mData.UnitID, mOwnerUnit.Camp))
            {
                return;
            }
        }

        GameActor newUnit = null;
        //自身
        if (mOwnerUnit == null)
        {
            newUnit = (GameActor)Singleton<GameUnitMgr>.instance.CreateGameUnit(mData.UnitID);
            if (newUnit == null) return;
        }
        else
        {
            newUnit = (GameActor)Singleton<GameUnitMgr>.instance.CreateGameUnit(mData.UnitID);
            if (newUnit == null) return;

            // Only units with an owner can copy the owner's attributes, and only when FollowParent
            // is set.
            if (mData.FollowParent)
            {
                newUnit.Attribute.Copy(mOwnerUnit.Attribute);
            }
        }

        // When Local is set and a parent with a transform exists, mPos is treated as a point in
        // the parent's local space and converted to world space. Otherwise mPos is used as a world
        // position.
        Vector3 pos = mData.Local ?
            mParentUnit != null && mParentUnit.transform != null ? mParentUnit.transform.localToWorldMatrix.MultiplyPoint(mPos) : mPos : mPos;

        if (newUnit != null)
        {
            float yaw = mData.Angle;
            float roll = mData.FanAngle;

            // The parent's Y euler angle is added to Angle and its Z euler angle to FanAngle.
            // These become the Y and X components of the Euler rotation.
            if(mData.Local)
            {
                if (mParentUnit != null)
                {
                    yaw += mParentUnit.transform.rotation.eulerAngles.y;
                    roll += mParentUnit.transform.rotation.eulerAngles.z;
                }
            }

            newUnit.Rotation = Quaternion.Euler(new Vector3(roll, yaw, 0.0f));
            newUnit.Position = pos;

            // AntiCamp flips the camp: EUC_ENEMY becomes EUC_SELF, and any other camp, including
            // EUC_NONE, becomes EUC_ENEMY.
            if (mData.AntiCamp)
            {
                if(mCamp == GameDef.EUnitCamp.EUC_ENEMY)
                {
                    newUnit.Camp = GameDef.EUnitCamp.EUC_SELF;
                }
                else
                {
                    newUnit.Camp = GameDef.EUnitCamp.EUC_ENEMY;
                }
            }
            else
            {
                newUnit.Camp = mCamp;
            }

            // Enemy-camp units target the local player, and all others target
            // BattleNormalMgr.Enemy. Bullet units aimed at that enemy are also added to its
            // BulletList.
            newUnit.LockedTarget = (newUnit.Camp == GameDef.EUnitCamp.EUC_ENEMY) ? 
                Singleton<GameUnitMgr>.instance.Get_LocalPlayer() : (GameActor)Singleton<BattleNormalMgr>.instance.Enemy;

            if(newUnit.LockedTarget == Singleton<BattleNormalMgr>.instance.Enemy && newUnit is BulletUnit)
            {
                Singleton<BattleNormalMgr>.instance.BulletList.Add(newUnit as BulletUnit);
            }

            if (mData.FollowParent && mOwnerUnit != null && mOwnerUnit is GameActor)
            {
                mOwnerUnit.AddChildUnit(newUnit);
            }

            // RealOwner points to the root summoner. If A summons B, B's RealOwner is A, and when
            // B summons C, C's RealOwner is also A. With no owner it is null.
            if(mOwnerUnit != null && mOwnerUnit.RealOwner != null)
            {
                newUnit.RealOwner = mOwnerUnit.RealOwner;
            }
            else
            {
                newUnit.RealOwner = mOwnerUnit;
            }

            // A unit that is already loaded is set up now. Otherwise the setup waits for the load
            // callback.
            if(newUnit.Done)
            {
                _OnInitNewUnit(newUnit);
            }
            else
            {
                newUnit.OnLoadedCallback = () => 
                {
                    _OnInitNewUnit(newUnit);
                };
            }
        }
    }

    void _OnInitNewUnit(GameActor unit)
    {
        if (unit == null)
        {
            return;
        }

        //召唤物如果指定了技能，那就执行该技能
        if (mData.SkillId != 0)
        {
            data_SkillBase sktb = data_SkillBaseManager.instance.Find(mData.SkillId);
            // A SkillId of 0 means no skill is assigned to the summon.
            unit.OwnActionController.SetSkill(sktb);
        }

        //召唤物如果设置了AI设定，那就直接开始搞事情
        if (unit.OwnActionController.ActiveGroup.AISetting != null)
        {
            unit.BindAIListener();
        }

        if (mData.ActionId != string.Empty)
        {
            unit.OwnActionController.ChangeAction(mData.ActionId, 0);
        }

        // The release comes last because the checks above still read mData. After release, this
        // event may be reset and reused.
        Singleton<GameEventManager>.instance.SummonUnitEventPool.Release(this);
    }
}
