/*
 * Runs one buff on an actor, configured from a BuffBase table row. Init scales table values
 * (lifetime, interval and delays by 0.001; aura radius, attack cooldown and chance by 0.01) and
 * builds pooled BattleBuffEffect objects from each script list, tagged by trigger type. It then
 * plays the start visual, sound, model change and floating text, and fires the start effects.
 * OnUpdate, fed frame deltas, tracks monsters crossing the aura ring, fires periodic and in-ring
 * effects on an interval, and flags OutOfData when the lifetime ends. End fires end effects, and
 * Delete returns effects to the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleBuff : IPoolable
{
    private GameActor mOwner;
    private BuffBase mTable;
    private float mRingRadius;
    private bool mOutOfData;
    private float mEffectInterval;
    private float mliftTime;
    /// <summary>
    /// Stack count: starts at 1 in Init and rises by one on each AddReset.
    /// </summary>
    private int mAddtiveLevel = 1;
    private int mRemoveMask;//持续时间删除,攻击触发删除
    private float mAttackCD;
    private float mRandomVal = 0;//随机概率系数

    private PlayEffectEvent mFxEffect;

    /// <summary>
    /// Monsters now inside the aura ring, keyed by unit ID, so enter and exit effects fire once per
    /// crossing.
    /// </summary>
    private Dictionary<string, GameActor> mInRingIDs = new Dictionary<string, GameActor>();
    private List<BattleBuffEffect> mEffects = new List<BattleBuffEffect>();

    private int mBattleCount;//战斗计数，保存对战斗次数的引用
    /// <summary>
    /// Set by the first BreakEffect so later calls do nothing. Init clears it.
    /// </summary>
    private bool mBreaked;
    
    public int BattleCount
    {
        get { return mBattleCount; }
        set { mBattleCount = value; }
    }
    public int RemoveMask
    {
        get
        {
            return mRemoveMask;
        }
    }
    public int AddtiveLevel
    {
        get { return mAddtiveLevel; }
        set { mAddtiveLevel = value; }
    }
    public bool OutOfData
    {
        get { return mOutOfData; }
        set { mOutOfData = value; }
    }
    public BuffBase Table
    {
        get
        {
            return mTable;
        }
        set
        {
            mTable = value;
        }
    }

    public GameActor Owner
    {
        get
        {
            return mOwner;
        }
        set
        {
            mOwner = value;
        }
    }

    /// <summary>
    /// Re-applying stacks one level and restarts the full lifetime. Effects are not rebuilt or
    /// fired again.
    /// </summary>
    public void AddReset()
    {
        ++AddtiveLevel;
        mliftTime = (float)Table.lifeTime * 0.001f;
        OutOfData = false;
    }

    public void Init(int tableID, GameActor owner)
    {
        mOwner = owner;
        mTable = BuffBaseManager.instance.Find((uint)tableID);
        mRingRadius = Table.auraR * 0.01f;
        OutOfData = false;
        // A zero interval makes the first OnUpdate fire the update and in-ring effects at once.
        mEffectInterval = 0.0f;
        mRemoveMask = 0;
        mliftTime = (float)Table.lifeTime * 0.001f;
        AddtiveLevel = 1;
        mAttackCD = (float)Table.functionCd * 0.01f;
        mRandomVal = (float)Table.functionChance * 0.01f;
        mBreaked = false;

        // Only a positive lifetime sets the CD bit. Without it, OnUpdate never counts the lifetime
        // down and never flags OutOfData.
        if (Table.lifeTime > 0)
        {
            mRemoveMask |= (int)GameDef.EBuffRemoveMask.CD;
            mRemoveMask |= (int)GameDef.EBuffRemoveMask.Effect;
        }

        // Effects are stored in this list order, which is also the order ActiveEffect fires them
        // in.
        for (int i = 0; i < Table.startFunctionLs.list.Count; ++i)
        {
            _AddEffect((string)Table.startFunctionLs.list[i],
                GameDef.EBuffEffectActiveType.TypeStart);
        }

        for(int i = 0;i< Table.loopFunctionLs.list.Count; ++i)
        {
            _AddEffect((string)Table.loopFunctionLs.list[i], 
                GameDef.EBuffEffectActiveType.TypeUpdate);
        }

        for (int i = 0; i < Table.endFunctionLs.list.Count; ++i)
        {
            _AddEffect((string)Table.endFunctionLs.list[i], 
                GameDef.EBuffEffectActiveType.TypeEnd);
        }

        for (int i = 0; i < Table.attackFunctionLs.list.Count; ++i)
        {
            _AddEffect((string)Table.attackFunctionLs.list[i], 
                GameDef.EBuffEffectActiveType.TypeAttack);
        }

        for (int i = 0; i < Table.hitFunctionLs.list.Count; ++i)
        {
            _AddEffect((string)Table.hitFunctionLs.list[i], 
                GameDef.EBuffEffectActiveType.TypeBehit);
        }

        for (int i = 0; i < Table.enterFunctionLs.list.Count; ++i)
        {
            _AddEffect((string)Table.enterFunctionLs.list[i], 
                GameDef.EBuffEffectActiveType.TypeRingEnter);
        }

        for (int i = 0; i < Table.stayFunctionLs.list.Count; ++i)
        {
            _AddEffect((string)Table.stayFunctionLs.list[i], 
                GameDef.EBuffEffectActiveType.TypeInRing);
        }

        for (int i = 0; i < Table.leaveFunctionLs.list.Count; ++i)
        {
            _AddEffect((string)Table.leaveFunctionLs.list[i], 
                GameDef.EBuffEffectActiveType.TypeRingExit);
        }

        // Effect type 0 plays the visual at start and type 1 at End. This delayed callback skips
        // playing if the buff has already run out. It keeps the event in mFxEffect so _Clear can
        // stop it.
        if (Table.effectType == 0)
        {
            Utility.DelayFinish(Table.effectDelay * 0.001f, (object[] value) =>
            {
                if (OutOfData)
                    return;
                // The offset is used only when the list has exactly three entries, each scaled by
                // 0.01. Otherwise it is zero.
                Vector3 posOffect = Table.posOffectLs.list.Count == 3 ?
                    new Vector3((float)Table.posOffectLs.list[0] * 0.01f,
                    (float)Table.posOffectLs.list[1] * 0.01f,
                    (float)Table.posOffectLs.list[2] * 0.01f) : Vector3.zero;
                Vector3 effectScale = Vector3.one;
                Vector3 effectspeed = Vector3.zero;
                int effecttype = (int)GameDef.EEffectType.TimePosition;
                mFxEffect = Singleton<GameEventManager>.instance.EffectEventPool.Get();
                mFxEffect.Init(Table.effectPath, owner, posOffect, effectScale, effectspeed, effecttype, 0, Table.attachBone);
                Singleton<GameEventManager>.instance.EnQueue(mFxEffect, true);
            }, true, null);
        }

        if (Table.soundType == 0)
        {
            FMOD_StudioSystem.instance.PlayOneShot(Table.soundPath, Owner.Position);
        }

        if (!string.IsNullOrEmpty(Table.modelChange))
        {
            owner.ChangeModel(Table.modelChange);
        }

        //飘字相关
        if (Table.buffUiName > 0)
        {
            Singleton<UIDamageInfoMgr>.instance.ShowText(owner, Table.name, UIDamageInfo.EDamageType.buff);
        }
        ActiveEffect(null, GameDef.EBuffEffectActiveType.TypeStart);
    }

    public void OnUpdate(float deltaTime)
    {
        mEffectInterval -= deltaTime;
        mAttackCD -= deltaTime;
        // Only monsters among the hit units count. Example: an aura of 300 in the table gives
        // radius 3, so a monster 2.5 away enters and one 3.5 away leaves.
        for (int i = 0; i < Singleton<GameUnitMgr>.instance.HitUnits.Count; ++i)
        {
            GameActor unit = (GameActor)Singleton<GameUnitMgr>.instance.HitUnits[i];
            if (null == unit)
                continue;
            if (unit.UnitType != GameDef.EUnitType.Monster)
                continue;
            if (Vector3.Distance(unit.Position, Owner.Position) <= mRingRadius)
            {
                if (!mInRingIDs.ContainsKey(unit.ID))
                {
                    ActiveEffect(unit, GameDef.EBuffEffectActiveType.TypeRingEnter);
                    mInRingIDs.Add(unit.ID, unit);
                }
            }
            else
            {
                if (mInRingIDs.ContainsKey(unit.ID))
                {
                    ActiveEffect(unit, GameDef.EBuffEffectActiveType.TypeRingExit);
                    mInRingIDs.Remove(unit.ID);
                }
            }
        }

        if (mEffectInterval <= 0.0f)
        {
            ActiveEffect(null, GameDef.EBuffEffectActiveType.TypeUpdate);
            var e = mInRingIDs.GetEnumerator();
            while (e.MoveNext())
            {
                ActiveEffect(e.Current.Value, GameDef.EBuffEffectActiveType.TypeInRing);
            }
            // The interval restarts from its full length, so time left over from a long frame is
            // dropped.
            mEffectInterval = Table.intervalTime * 0.001f;
        }

        if ((mRemoveMask & (int)GameDef.EBuffRemoveMask.CD) == (int)GameDef.EBuffRemoveMask.CD)
        {
            // Expiry only sets OutOfData; this code does not call End itself.
            mliftTime -= deltaTime;
            if (mliftTime <= 0.0f)
            {
                OutOfData = true;
            }
        }
    }

    public void OnActorDeath()
    {
    }

    public void End()
    {
        // End effects fire first, then BreakEffect undoes the auto-reset effects.
        ActiveEffect(null, GameDef.EBuffEffectActiveType.TypeEnd);
        BreakEffect();
        // Unlike the start callback in Init, this one neither checks OutOfData nor stores its
        // event in mFxEffect.
        if (Table.effectType == 1)
        {
            Utility.DelayFinish(Table.effectDelay * 0.001f, (object[] value) =>
            {
                Vector3 posOffect = Table.posOffectLs.list.Count == 3 ?
                    new Vector3((float)Table.posOffectLs.list[0] * 0.01f,
                    (float)Table.posOffectLs.list[1] * 0.01f,
                    (float)Table.posOffectLs.list[2] * 0.01f) : Vector3.zero;
                Vector3 effectScale = Vector3.one;
                Vector3 effectspeed = Vector3.zero;
                int effecttype = (int)GameDef.EEffectType.TimePosition;
                PlayEffectEvent e = Singleton<GameEventManager>.instance.EffectEventPool.Get();
                e.Init(Table.effectPath, mOwner, posOffect, effectScale, effectspeed, effecttype, 0, Table.attachBone);
                Singleton<GameEventManager>.instance.EnQueue(e, true);
            }, true, null);
        }

        if (Table.soundType == 1)
        {
            FMOD_StudioSystem.instance.PlayOneShot(Table.soundPath, Owner.Position);
        }
    }

    public void BreakEffect()
    {
        if (mBreaked)//被打断后需要立刻断除已调用的影响
            return;
        mBreaked = true;

        for (int i = 0; i < mEffects.Count; ++i)
        {
            BattleBuffEffect effect = mEffects[i];
            // Only effects marked AutoReset are undone; the others keep what they applied.
            if (effect.AutoReset)
            {
                effect.BreakEffect();
            }
        }
    }

    public void ActiveEffect(GameActor other, GameDef.EBuffEffectActiveType type)
    {
        // Attack and be-hit triggers must pass two gates: a random roll at or under the chance,
        // then the attack cooldown. Example: chance 30 gives 0.3, so a roll of 0.25 passes. The
        // cooldown restarts only on a pass.
        if (type == GameDef.EBuffEffectActiveType.TypeAttack ||
            type == GameDef.EBuffEffectActiveType.TypeBehit)
        {
            bool random = UnityEngine.Random.Range(0.0f,1.0f) <= mRandomVal;
            if (!random)
            {
                SingletonMonoBehavior<Logger>.instance.Log("00ffff", string.Format("BUFF效果没有激发 {0} !\n", (int)Table.buffId));
                return;
            }
            if (mAttackCD > 0.0f)
            {
                SingletonMonoBehavior<Logger>.instance.Log("00ffff", string.Format("BUFF效果CD {0} !\n", (int)Table.buffId));
                return;
            }
            mAttackCD = (float)mTable.functionCd * 0.01f;
        }
        // Every effect with the matching trigger fires. The other actor is null for start, update
        // and end.
        for (int i = 0; i < mEffects.Count; ++i)
        {
            BattleBuffEffect effect = mEffects[i];
            if (effect.ActiveType == type)
            {
                SingletonMonoBehavior<Logger>.instance.Log("00ffff", string.Format("BUFF {0} 效果 {1} 激活!\n",
                    (int)Table.buffId, effect.Scriptname + effect.ParamStr));
                effect.ActiveEffect(other, this);
            }
        }
    }

    private void _AddEffect(string scriptcmd, GameDef.EBuffEffectActiveType type)
    {
        // Effects come from ObjectPool and go back to it in _Clear.
        BattleBuffEffect effect = ObjectPool.New<BattleBuffEffect>();
        effect.Owner = Owner;
        effect.ActiveType = type;
        effect.Init(scriptcmd);
        mEffects.Add(effect);
    }

    private void _Clear()
    {
        // Setting OutOfData first also stops a pending start-visual callback from playing after
        // the clear.
        OutOfData = true;
        BreakEffect();
        if (mFxEffect != null)
        {
            mFxEffect.StopEffect();
        }
        mFxEffect = null;
        for (int i = 0; i < mEffects.Count; ++i)
        {
            BattleBuffEffect effect = mEffects[i];
            ObjectPool.Delete<BattleBuffEffect>(effect);
        }
        mEffects.Clear();
        mInRingIDs.Clear();
    }

    public void Create()
    {
    }

    public void New()
    {
    }

    public void Delete()
    {
        // Breaks effects, stops the visual and empties both collections so the object can be
        // initialized again.
        _Clear();
    }
}
