/*
 * A pooled hit volume follows one attack through its lifetime and resolves its hits. Init copies
 * timing, frame size and the owner's placement from the attack data. Each Update then advances a
 * life timer and waits out the delay. It expires the volume when the duration, the hit cap or an
 * owner action change ends it, and otherwise moves and scales the volume along its path and tests
 * it against the locked target and the registered hit units. A unit that passes CanHit and the
 * shape test in CheckPhysicsHit goes to bounce handling, scene-object handling or the full hit
 * path with scripts, events, knockback, stiffness and effects. A per-target map limits repeat
 * hits, and captured targets are dragged along until the volume expires.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ActionCommon;
using ProtoBuf;
using GD.ResouceSystem;

public class HitDefinition : IPoolable
{
    /// <summary>
    /// Debug switch shared by all instances. While true, _TestHit draws the volume each frame;
    /// while false, any existing frame object is destroyed on the next test.
    /// </summary>
    public static bool ShowAttackFrame = false;

    /// <summary>
    /// Update does nothing while this is false; Reset and Init both set it true.
    /// </summary>
    protected bool mLiving;
    protected AttackDefData mData;
    protected GameActor mOwner;
    /// <summary>
    /// Seconds, from the data's Delay. Update subtracts each frame's delta only while the remainder
    /// is larger than that delta, and skips all other work until then.
    /// </summary>
    protected float mDelayTime;//子弹，特效延迟时间
    /// <summary>
    /// Seconds since Init, counting the delay frames too. Update compares it with mDuration for
    /// expiry and uses it to derive the path ratio and the scale.
    /// </summary>
    protected float mLifeTime = 0.0f;
    /// <summary>
    /// Incremented by _UpdatePassNum on every counted hit, and compared with MaxHitCount for
    /// expiry.
    /// </summary>
    protected int mHitSucessCount;
    protected int mLastHitCount;
    /// <summary>
    /// Zeroed at the start of each frame's hit testing.
    /// </summary>
    protected int mHitSoundCount;
    /// <summary>
    /// Instance delivered by the asynchronous load in PlaySelfEffect; Destroy returns it to the
    /// effect pool.
    /// </summary>
    protected GameObject mSelfEffectGo;

    protected bool mPlayedSelfEffect = false;
    protected bool mPlayedSelfSound = false;
    /// <summary>
    /// Countdown in seconds, starting at EffectTriggerTime; the effect plays once it reaches zero
    /// or below.
    /// </summary>
    protected float mSelfEffectStartupTime = 0;
    protected float mSelfSoundStartupTime = 0;
    /// <summary>
    /// Once set, Update ends captures and returns, and a self effect that finishes loading
    /// afterwards is destroyed instead of shown.
    /// </summary>
    protected bool mOutofDate = false;
    protected bool mEndCheckHit = false;
    /// <summary>
    /// Created lazily by PushCaptureTarget; null means nothing is captured.
    /// </summary>
    protected List<GameActor> mCaptureTargets;
    /// <summary>
    /// Copied into each HitData built by Hit.
    /// </summary>
    protected bool mHeatEnergyHit;

    //追踪信息
    protected Vector3 mInitPos = Vector3.zero;
    /// <summary>
    /// World centre of the volume, equal to mInitPos plus the rotated path offset converted from
    /// centimetres.
    /// </summary>
    protected Vector3 mPos = Vector3.zero;
    /// <summary>
    /// Owner angles taken at Init, refreshed every frame when the volume follows its owner.
    /// </summary>
    protected Vector3 mEuler = Vector3.zero;
    //矩阵信息
    protected string mAction = string.Empty;
    /// <summary>
    /// Grows linearly from one to mFrameFinalFactor over the duration and is baked into
    /// mAttackDefMatrix.
    /// </summary>
    protected Vector3 mScaler = Vector3.one;

    /// <summary>
    /// Shape sizes in world units, after each component is scaled by the final factor and by 0.01;
    /// only the one matching FramType is filled.
    /// </summary>
    protected Vector3 mCubeHitDefSize = Vector3.zero;
    protected Vector3 mCylinderSize = Vector3.zero;
    protected Vector3 mRingSize = Vector3.zero;
    protected Vector3 mFanSize = Vector3.zero;

    /// <summary>
    /// Debug object made by UpdateDebugFrame, named after the owner and action.
    /// </summary>
    protected GameObject mAttackFrame;

    /// <summary>
    /// x comes from the raw FrameSize z and y from the raw FrameFinalFactor x; both go unchanged
    /// into the fan collision test.
    /// </summary>
    protected Vector2 mFanAngle = Vector2.zero;

    /// <summary>
    /// Rotation built from mEuler, and the matching TRS of position, rotation and mScaler; both are
    /// rebuilt every update.
    /// </summary>
    protected Quaternion mAttackDefQuat = Quaternion.identity;
    protected Matrix4x4 mAttackDefMatrix = Matrix4x4.identity;
    protected Vector3 mFrameFinalFactor = Vector3.zero;
    protected float mDuration = 0.0f;
    protected data_SkillBase mSkill;

    /// <summary>
    /// Record kept for each target: how often this volume has hit it, and the seconds left before
    /// it may be hit again. All three pool hooks zero both fields.
    /// </summary>
    public class HitedData : IPoolable
    {
        public int hitedCount;
        public float cd;
        //IPoolable 接口实现
        public void Create()
        {
            hitedCount = 0;
            cd = 0;
        }
        public void New()
        {
            hitedCount = 0;
            cd = 0;
        }
        public void Delete()
        {
            hitedCount = 0;
            cd = 0;
        }
    }

    /// <summary>
    /// Keyed by the target's GameObject and filled only when PassNum is positive. Its entries come
    /// from ObjectPool and go back to it in Reset.
    /// </summary>
    protected Dictionary<GameObject, HitedData> mHitedPassedMap = new Dictionary<GameObject, HitedData>();

    public AttackDefData AttackData
    {
        get { return mData; }
    }

    public data_SkillBase Skill
    {
        get { return mSkill; }
        set { mSkill = value; }
    }

    public bool OutDate
    {
        get { return mOutofDate; }
    }

    //IPoolable 接口实现
    void IPoolable.Create()
    {
        Reset();
    }
    void IPoolable.New()
    {
        Reset();
    }
    void IPoolable.Delete()
    {
        Destroy();
    }
    /// <summary>
    /// With AttachUnitKeepLocal 1 or AttachUnitRotate, captured targets follow the full attack
    /// matrix, including pitch, roll and growing scale. Otherwise they follow a matrix of position
    /// and yaw only with unit scale.
    /// </summary>
    protected void GetCaptureMatrix(out Matrix4x4 matCapture)
    {
        if (mData.AttachUnitKeepLocal == 1 ||
            mData.AttachUnitRotate)
        {
            matCapture = mAttackDefMatrix;
        }
        else
        {
            matCapture = Matrix4x4.TRS(mPos, Quaternion.Euler(0, mEuler.y, 0), Vector3.one);
        }      
    }

    /// <summary>
    /// Adds a captured target once. Duplicates are detected by Name, not by reference, so a second
    /// actor with the same name is not captured.
    /// </summary>
    protected void PushCaptureTarget(GameActor target)
    {
        if (mCaptureTargets == null)
        {
            mCaptureTargets = new List<GameActor>();
        }

        if (mCaptureTargets.FindIndex(item => { return item.Name == target.Name; }) != -1)
        {
            return;
        }

        Matrix4x4 matCapture;
        GetCaptureMatrix(out matCapture);
        // The target receives the current matrix so that later MoveCapture calls can move it
        // relative to where it was taken.
        target.InitCapturePosition(ref matCapture);
        mCaptureTargets.Add(target);
    }

    /// <summary>
    /// Moves every captured target with this frame's capture matrix. The speeds are scaled by 0.01,
    /// so an AttachUnitSpeedY of 150 passes 1.5.
    /// </summary>
    protected void OnCaptureMoving()
    {
        if (mCaptureTargets == null)
        {
            return;
        }

        Matrix4x4 matCapture;
        GetCaptureMatrix(out matCapture);

        int captureCount = mCaptureTargets.Count;
        for (int i = 0; i < captureCount; i++)
        {
            mCaptureTargets[i].MoveCapture(ref matCapture, mData.AttachUnitSpeedY * 0.01f, mData.AttachUnitSpeedCenter *0.01f);
            // Captured targets are rotated only when AttachUnitKeepLocal is 1, even though
            // AttachUnitRotate also puts rotation into the matrix.
            if (mData.AttachUnitKeepLocal == 1)
            {
                mCaptureTargets[i].RotateCapture(ref matCapture);
            }
        }
    }

    /// <summary>
    /// Releases every captured target and drops the list. A second call does nothing, and a later
    /// capture starts a fresh list.
    /// </summary>
    protected void EndCapture()
    {
        if (mCaptureTargets == null)
        {
            return;
        }

        int captureCount = mCaptureTargets.Count;
        for (int i = 0; i < captureCount; i++)
        {
            mCaptureTargets[i].EndCapture();
        }
        mCaptureTargets = null;
    }

    /// <summary>
    /// Must run after UpdatePosition and UpdateScale so that the box test, effect placement and
    /// captures use this frame's values.
    /// </summary>
    protected void MakeAttackMatrix()
    {
        mAttackDefMatrix = Matrix4x4.TRS(mPos, mAttackDefQuat, mScaler);
    }

    /// <summary>
    /// Returns every pooled HitedData before clearing the map, so no pooled entries remain in a
    /// reused instance.
    /// </summary>
    public virtual void Reset()
    {
        mLiving = true;
        mData = null;
        mOwner = null;
        mInitPos = Vector3.zero;
        mPos = Vector3.zero;
        mEuler = Vector3.zero;
        mAction = string.Empty;
        mCubeHitDefSize = Vector3.zero;
        mCylinderSize = Vector3.zero;
        mRingSize = Vector3.zero;
        mFanSize = Vector3.zero;
        mFanAngle = Vector2.zero;
        mDelayTime = 0.0f;
        mLifeTime = 0.0f;
        mHitSucessCount = 0;
        mLastHitCount = 0;
        mHitSoundCount = 0;

        mPlayedSelfEffect = false;
        mPlayedSelfSound = false;
        mSelfEffectStartupTime = 0;
        mSelfSoundStartupTime = 0;
        mOutofDate = false;
        mAttackFrame = null;
        mDuration = 0.0f;

        mEndCheckHit = false;
        mCaptureTargets = null;
        foreach (var hitData in mHitedPassedMap)
        {
            ObjectPool.Delete(hitData.Value);
        }
        mHitedPassedMap.Clear();

    }

    /// <summary>
    /// Sets the origin from the owner's current transform. mFrameFinalFactor is copied before
    /// ResetAttackFram, which scales the frame sizes with it. Calling CheckSelfEffect with zero
    /// makes effects and sounds with a trigger time of zero or less fire immediately.
    /// </summary>
    public virtual void Init(AttackDefData data, GameActor owner, string action)
    {
        mLiving = true;
        mData = data;
        mOwner = owner;
        mAction = action;
        mPos = mInitPos = owner.transform.position;
        mEuler = owner.transform.eulerAngles;

        // Caps HitCount at 30 by writing into the data object itself.
        if (mData.HitCount > 30)
        {
            mData.HitCount = 30;
        }

        Utility.Vector3_Copy(mData.FrameFinalFactor, ref mFrameFinalFactor);
        // Durations and trigger times are stored in milliseconds and converted to seconds once
        // here.
        mDuration = Utility.MilliSecToSec(mData.Duration);
        mDelayTime = Utility.MilliSecToSec(mData.Delay);
        mSelfEffectStartupTime = Utility.MilliSecToSec(mData.EffectTriggerTime);
        mSelfSoundStartupTime = Utility.MilliSecToSec(mData.SoundTriggerTime);

        UpdatePosition(0.0f);
        ResetAttackFram();
        MakeAttackMatrix();

        CheckSelfEffect(0.0f);
    }

    /// <summary>
    /// Returns a self effect to the effect pool under its resource name. DelayDestroy also receives
    /// this as its callback.
    /// </summary>
    public void DestroySelfEffect(string resName, GameObject gameObj)
    {
        PoolManager.instance.Despawn(PoolManager.PoolFlag.effect, resName, gameObj);
    }

    /// <summary>
    /// Marks the volume out of date first, so a self effect still loading is discarded by its
    /// callback. The debug frame is destroyed here only while ShowAttackFrame is on.
    /// </summary>
    public void  Destroy()
    {
        mOutofDate = true;
        if (mSelfEffectGo != null)
        {
            DestroySelfEffect(mData.SelfEffect, mSelfEffectGo);
            mSelfEffectGo = null;
        }

        if (ShowAttackFrame && mAttackFrame != null)
        {
            Utility.Destroy(mAttackFrame);
        }
    }
    /// <summary>
    /// Per frame: advance the time, wait out the delay, check expiry, then move, scale, rebuild the
    /// matrix, tick the self effect, drag captures and test hits.
    /// </summary>
    public virtual void Update()
    {
        if (!mLiving)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        mLifeTime += deltaTime;
        // Example: with a delay of 0.05 and frames of 0.016, three frames subtract (0.034, 0.018,
        // 0.002). The fourth frame sees 0.002, which is not larger than 0.016, and proceeds.
        // mLifeTime keeps growing meanwhile, so the delay uses up part of the duration.
        if (mDelayTime > deltaTime)
        {
            mDelayTime -= deltaTime;
            return;
        }

        // The volume expires when the owner is gone, the lifetime reaches the duration, the hit
        // cap is reached (only when MaxCountOuteDate and MaxHitCount are both positive), or the
        // owner has switched action while OwnerActionChange is 1.
        if (
            mOwner == null ||
            mLifeTime >= mDuration ||
            (mData.MaxCountOuteDate > 0 && mData.MaxHitCount > 0 && mHitSucessCount >= mData.MaxHitCount) ||
            (mData.OwnerActionChange == 1 && mOwner.OwnActionController != null && mAction != mOwner.OwnActionController.ActiveAction.AnimID)
        )
        {
            mOutofDate = true;
        }
        
        if (mOutofDate)
        {
            EndCapture();
            // When SeflEffectNT is 0, the self effect is left running after expiry; otherwise
            // Destroy despawns it.
            if (mData.SeflEffectNT == 0)
            {
                //只有特效是一直存在的
            }
            else
            {
                Destroy();
            }
            return;
        }
        
        
        // The ratio is a percentage of the duration: a lifetime of 0.25 in a duration of 0.5 gives
        // 50, matched against PathNode.Ratio. A zero duration cannot reach this division, because
        // the expiry check above already fired.
        UpdatePosition(mLifeTime*100.0f/mDuration);
        UpdateScale();
        MakeAttackMatrix();

        CheckSelfEffect(deltaTime);
        if (mData.IsCapture)
        {
            OnCaptureMoving();
        }
        //Update HitEffect
        mHitSoundCount = 0;
        _TestHit();
    }

    /// <summary>
    /// Tests the locked target first, then every hit unit. It skips the owner, the locked target
    /// (already tested), disabled units, and pairs in which both sides are scene objects.
    /// </summary>
    public virtual bool TestingHit()
    {
        bool isHit = false;
        isHit = _TestingHit(mOwner.LockedTarget);
        for (int i = 0; i < GameUnitMgr.instance.HitUnits.Count; ++i)
        {
            GameActor other = (GameActor)GameUnitMgr.instance.HitUnits[i];
            if (mOwner == other || other == mOwner.LockedTarget || !other.enabled)
            {
                continue;
            }
            if (other.UnitType == GameDef.EUnitType.SceneObject 
                && mOwner.UnitType == GameDef.EUnitType.SceneObject)
            {
                continue;
            }
            isHit = _TestingHit(other);
        }
        return isHit;
    }

    /// <summary>
    /// Filter chain: target type check, then CanHit, then the shape test. A scene object gets the
    /// scene-object path without a hit roll. A bouncing target only adds to the pass count. Any
    /// other target is rolled by mOwner.CheckHit, and a failed roll becomes a dodge.
    /// </summary>
    private bool _TestingHit(GameActor other)
    {
        if (other == null)
        {
            return false;
        }
        
        //默认攻击类型
        if (!mOwner.CheckTargetType(other, Skill, this))
        {
            return false;
        }
        if (!CanHit(mOwner, other))
        {
            return false;
        }
        //碰撞检查
        bool isHit = CheckPhysicsHit(mOwner, other);
        if (isHit)
        {
            if (other.UnitType == GameDef.EUnitType.SceneObject)
            {
                ProcessSceneObjectHit(mOwner, other);
            }
            else if (CheckBounce(other) == false)
            {
                isHit = mOwner.CheckHit(other);
                ProcessNormalHit(isHit, mOwner, other);
            }
            else
            {
                _UpdatePassNum(other);
            }
        }

        return isHit;
    }

    /// <summary>
    /// Bounce applies only while the target's controller is in bounce state and the attack level
    /// does not exceed the target action's level. Example: AttackLevel 2, target ActionLevel 3,
    /// owner BounceLevel 1, target BounceLevel 2: the owner bounces, the target returns to its
    /// group's default action and blocks, and true is returned. Equal bounce levels bounce both
    /// sides; a higher owner level lets the hit through.
    /// </summary>
    public bool CheckBounce(GameActor other)
    {
        if (other.OwnActionController == null || 
            other.OwnActionController.ActiveAction == null ||
            other.OwnActionController.IsBounce == false)
        {
            return false;
        }
        ActionController controller = mOwner.OwnActionController;
        if (AttackData.AttackLevel <= other.OwnActionController.ActiveAction.ActionLevel)
        {
            if (controller.ActiveAction.BounceLevel < other.OwnActionController.ActiveAction.BounceLevel)
            {
                mOwner.OnBounce(other, this);
                if (other.OwnActionController.ActiveGroup != null)
                {
                    other.OwnActionController.ChangeAction(other.OwnActionController.ActiveGroup.DefAction, 0);
                }
                other.OnBlock(mOwner, this);
                return true;
            }
            else if (controller.ActiveAction.BounceLevel == other.OwnActionController.ActiveAction.BounceLevel)
            {
                mOwner.OnBounce(other, this);
                other.OnBounce(mOwner, this);
                return true;
            }
            else if (controller.ActiveAction.BounceLevel > other.OwnActionController.ActiveAction.BounceLevel)
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// When PassNum is positive, it sets the target's cooldown to CoolDownTime and increments its
    /// count, taking a pooled record on the first hit. mHitSucessCount grows in every case.
    /// Example: PassNum 3 with a 200 ms cooldown allows at most three hits on one target, each at
    /// least 0.2 seconds apart.
    /// </summary>
    private void _UpdatePassNum(GameActor target)
    {
        HitedData hitData = null;
        if (mData.PassNum > 0)
        {
            //更新 hitMap 列表
            if (mHitedPassedMap.TryGetValue(target.gameObject, out hitData))
            {
                hitData.cd = Utility.MilliSecToSec(mData.CoolDownTime);
                hitData.hitedCount++;
            }
            else
            {
                hitData = ObjectPool.New<HitedData>();
                hitData.cd = Utility.MilliSecToSec(mData.CoolDownTime);
                hitData.hitedCount++;
                mHitedPassedMap.Add(target.gameObject, hitData);
            }
        }
        mHitSucessCount++;
    }

    /// <summary>
    /// Scene objects always count toward the pass number, get the hit effect and both hit callbacks
    /// (the crit result is ignored) and a hit interrupt, but receive no knockback or hit script.
    /// </summary>
    public void ProcessSceneObjectHit(GameActor attacker, GameActor defender)
    {
        _UpdatePassNum(defender);

        ProcessHitEffect(defender, attacker);
        attacker.OnHited(defender, this);
        bool isCrit = false;
        defender.OnBeHited(attacker, this, out isCrit);
        var controller = defender.OwnActionController;
        controller.ProcessHitInterrupt();
    }

    /// <summary>
    /// On a hit, ProcessHitResult runs first (pass count, scripts, knockback), then the effect
    /// (skipped for bullet defenders), the callbacks, and a crit effect when the defender reports
    /// one. A dodge adds nothing to the pass count, so the same target can be tested again next
    /// frame.
    /// </summary>
    public void ProcessNormalHit(bool hited, GameActor attacker, GameActor defender)
    {
        if (hited)
        {
            ProcessHitResult(defender);

            if (defender.UnitType != GameDef.EUnitType.Bullet)
            {
                ProcessHitEffect(defender, attacker);
            }

            attacker.OnHited(defender, this);
            bool isCrit = false;
            defender.OnBeHited(attacker, this, out isCrit);

            if (isCrit)
            {
                ProcessCritHitEffect(defender, attacker);
            }
        }
        else
        {
            defender.OnDodge(attacker, this);
        }
    }

    /// <summary>
    /// A missing attacker, target or controller passes this filter; CheckPhysicsHit rejects a
    /// missing controller afterwards. The remaining checks run in order: role type, active action,
    /// height mask, hurt state, pass count and cooldown.
    /// </summary>
    protected virtual bool CanHit(GameActor self, GameActor target)
    {
        if (self == null || target == null || target.OwnActionController == null)
        {
            return true;
        }

        //根据特殊类型判断
        if (mData.SpecialHit)
        {
            bool match = false;
            for (int i = 0; i < mData.SpecialHitTypeList.Count; i++)
            {
                if (target.Table != null && target.Table.roleType == mData.SpecialHitTypeList[i])
                {
                    match = true;
                    break;
                }
            }

            if (!match)
            {
                return false;
            }
        }
        if (target.OwnActionController.ActiveAction == null)
        {
            return false;
        }
        //根据角色高度判断是否可以打到该角色
        {
            //掩码不匹配，角色无法被Hit
            if ((mData.HeightStatusHitMask & (1 << target.OwnActionController.ActiveAction.HeightStatus)) == 0)
            {
                return false;
            }
        }
        //根据角色状态是否可以攻击
        if (!target.OwnActionController.CanHurt)
        {
            return false;
        }
        //根据目标被攻击次数判断
        if (mData.PassNum == 0)
        {
            return false;
        }
        HitedData hitedInfo = null;
        if (mData.PassNum > 0 && mHitedPassedMap.TryGetValue(target.gameObject, out hitedInfo))
        {
            // Rejects the target when its count has reached PassNum or its cooldown is still above
            // zero.
            if (hitedInfo.hitedCount >= mData.PassNum || hitedInfo.cd > 0.0f)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Sizes are FrameSize scaled per component by the final factor and then by 0.01. Example:
    /// FrameSize (200, 100, 300) with factor (2, 1, 1) gives (4, 1, 3). Somato frames use the
    /// owner's current bounding as it is.
    /// </summary>
    protected virtual void ResetAttackFram()
    {
        switch ((EHitDefnitionFramType)mData.FramType)
        {
            case EHitDefnitionFramType.CuboidType:
                {
                    Utility.Vector3_Copy(mData.FrameSize, ref mCubeHitDefSize);
                    mCubeHitDefSize = Vector3.Scale(mCubeHitDefSize, mFrameFinalFactor) * 0.01f;
                }
                break;
            case EHitDefnitionFramType.CylinderType:
                {
                    Utility.Vector3_Copy(mData.FrameSize, ref mCylinderSize);
                    mCylinderSize = Vector3.Scale(mCylinderSize, mFrameFinalFactor) * 0.01f;
                }
                break;
            case EHitDefnitionFramType.RingType:
                {
                    Utility.Vector3_Copy(mData.FrameSize, ref mRingSize);
                    mRingSize = Vector3.Scale(mRingSize, mFrameFinalFactor) * 0.01f;
                }
                break;
            case EHitDefnitionFramType.SomatoType:
                {
                    mCubeHitDefSize = mOwner.OwnActionController.Bounding;
                }
                break;
            case EHitDefnitionFramType.FanType:
                {
                    Utility.Vector3_Copy(mData.FrameSize, ref mFanSize);
                    mFanSize = Vector3.Scale(mFanSize, mFrameFinalFactor) * 0.01f;
                    mFanAngle.x = (float)mData.FrameSize.Vector3Data_Z;
                    mFanAngle.y = (float)mData.FrameFinalFactor.Vector3Data_X;

                }
                break;
        }
    }

    /// <summary>
    /// The effect and sound countdowns run separately. The early return checks only the effect
    /// flag, so the sound countdown advances only until the effect has fired.
    /// </summary>
    protected void CheckSelfEffect(float deltaTime)
    {
        if (mPlayedSelfEffect)
        {
            return;
        }

        mSelfEffectStartupTime -= deltaTime;
        if (mSelfEffectStartupTime <= 0.00f)
        {
            PlaySelfEffect();
        }

        mSelfSoundStartupTime -= deltaTime;
        if (mSelfSoundStartupTime <= 0.00f)
        {
            PlaySelfSound();
        }
    }

    /// <summary>
    /// The offset is in centimetres in the volume's local space and goes through the full matrix,
    /// so it is rotated and scaled. Example: an offset of (0, 100, 50) becomes local (0, 1, 0.5).
    /// </summary>
    protected void UpdateEffectPosition(GameObject effect)
    {
        if (effect != null)
        {
            Vector3 localOffset = new Vector3(mData.SelfEffectOffset.Vector3Data_X * 0.01f,
                                          mData.SelfEffectOffset.Vector3Data_Y * 0.01f,
                                          mData.SelfEffectOffset.Vector3Data_Z * 0.01f);
            effect.transform.position = mAttackDefMatrix.MultiplyPoint(localOffset);
            effect.transform.rotation = mAttackDefQuat;
        }
    }

    /// <summary>
    /// The flag is set before the asynchronous load so the prefab is requested only once. The
    /// callback places, plays and scales the effect, keeps it, and wires any DelayDestroy so it
    /// returns to the pool under the same resource name.
    /// </summary>
    protected virtual void PlaySelfEffect()
    {
        if (mPlayedSelfEffect)
        {
            return;
        }

        mPlayedSelfEffect = true;
        if (!String.IsNullOrEmpty(mData.SelfEffect))
        {
            GD.ResouceSystem.ResourceCenter.instance.LoadPrefab(mData.SelfEffect, delegate(GameObject effect)
            {
                // The volume may have expired while the prefab was loading; such an effect is
                // destroyed rather than shown.
                if (OutDate) 
                {
                    Utility.Destroy(effect);
                    return;
                }

                UpdateEffectPosition(effect);
                Utility.PlayEffect(effect);

                Utility.ScaleEffect(effect, (float)mData.SelfEffectScale);
                
                mSelfEffectGo = effect;

                DelayDestroy autoDest = mSelfEffectGo.GetComponent<DelayDestroy>();
                if (autoDest != null)
                {
                    autoDest.mResName = mData.SelfEffect;
                    autoDest.onDestroy = DestroySelfEffect;
                }

            }
            );
        }
        
    }

    /// <summary>
    /// Plays once, at the volume's position when the trigger time is reached.
    /// </summary>
    protected void PlaySelfSound()
    {
        if (mPlayedSelfSound)
        {
            return;
        }

        mPlayedSelfSound = true;
        if (!String.IsNullOrEmpty(mData.SelfSound))
        {
            FMOD_StudioSystem.instance.PlayOneShot(mData.SelfSound, mPos);
        }
    }

    /// <summary>
    /// Path nodes hold Ratio in percent and Pos in local centimetres; the result is linear between
    /// the two nodes around the ratio. Example: nodes (0, z0), (50, z100), (100, z300) at ratio 75
    /// first take z100, then blend to z200. A later node with Ratio 0 ends the path at the node
    /// before it.
    /// </summary>
    protected virtual void Interplate(float ratio, ref Vector3 pos)
    {
        if (mData.PathList.Count == 0)
        {
            pos = Vector3.zero;
        }
        else if (mData.PathList.Count == 1)
        {
            Utility.Vector3_Copy(mData.PathList[0].Pos, ref pos);
        }
        else
        {
            for (int i = 1; i < mData.PathList.Count; ++i)
            {
                PathNode curNode = mData.PathList[i - 1];
                PathNode nextNode = mData.PathList[i];
                if (ratio < nextNode.Ratio)
                {
                    Vector3 curPos = Vector3.zero;
                    Vector3 nextPos = Vector3.zero;

                    Utility.Vector3_Copy(curNode.Pos, ref curPos);
                    Utility.Vector3_Copy(nextNode.Pos, ref nextPos);
                    pos = curPos + (nextPos - curPos) * ((ratio - curNode.Ratio) / (nextNode.Ratio - curNode.Ratio));
                    break;
                }
                else if (nextNode.Ratio == 0)
                {
                    Utility.Vector3_Copy(curNode.Pos, ref pos);
                    break;
                }
                else if (ratio > nextNode.Ratio)
                {
                    Utility.Vector3_Copy(nextNode.Pos, ref pos);
                }
            }
        }
    }

    /// <summary>
    /// Rotates the horizontal part of pos by the yaw in mEuler, leaving y as it is.
    /// </summary>
    private void RoatatePos(ref Vector3 pos)
    {
        float x = pos.x;
        float z = pos.z;
        Utility.Rotate(ref x, ref z, mEuler.y * Mathf.Deg2Rad);
        pos.x = x;
        pos.z = z;
    }

    /// <summary>
    /// Linear blend from one to the final factor by lifetime over duration. Example: factor (3, 1,
    /// 1) at half the duration gives (2, 1, 1).
    /// </summary>
    protected virtual void UpdateScale()
    {
        Vector3 factor = Vector3.one + (mFrameFinalFactor - Vector3.one) * (mLifeTime / mDuration);
        mScaler = factor;
    }

    /// <summary>
    /// With FllowReleaser set or FramType 3, the origin and angles are re-read from the owner every
    /// frame, so the volume moves with it. The path offset is rotated by the full angles and
    /// converted from centimetres.
    /// </summary>
    protected virtual void UpdatePosition(float ratio)
    {
        if (mData.FllowReleaser != 0 || mData.FramType == 3)
        {
            mEuler = mOwner.transform.eulerAngles;
            mInitPos = mOwner.transform.position;
        }
        mAttackDefQuat = Quaternion.Euler(mEuler);
        Vector3 pos = Vector3.zero;
        Interplate(ratio, ref pos);
        pos = mAttackDefQuat * pos;
        mPos = mInitPos + pos * 0.01f;

        // Keeps an existing self effect attached to the volume as it moves.
        UpdateEffectPosition(mSelfEffectGo);
    }

    /// <summary>
    /// Decreases every record's cooldown. Values may go below zero; CanHit only checks for above
    /// zero.
    /// </summary>
    protected void UpdateHitCD(float deltaTime)
    {
        var map = mHitedPassedMap.GetEnumerator();
        while (map.MoveNext())
        {
            map.Current.Value.cd -= deltaTime;
        }
    }

    /// <summary>
    /// Creates the debug object lazily from Resources and sizes it from the scaled shape. Example:
    /// cylinder radius 1.5 and height 2 become a scale of (3, 1, 3). Ring and fan frames get no
    /// object.
    /// </summary>
    protected virtual void UpdateDebugFrame()
    {
        Vector3 boxSize = Vector3.one;
        switch ((EHitDefnitionFramType)mData.FramType)
        {
            case EHitDefnitionFramType.CuboidType:
            case EHitDefnitionFramType.SomatoType:
                {
                    if (mAttackFrame == null)
                    {
                        mAttackFrame = (GameObject)Utility.Instantiate(Resources.Load("HitDefinitionCube"));
                        mAttackFrame.name = mOwner.name + "_" + mAction;
                    }
                    boxSize = Vector3.Scale(mCubeHitDefSize, mScaler);
                }
                break;
            case EHitDefnitionFramType.CylinderType:
                {
                    if (mAttackFrame == null)
                    {
                        mAttackFrame = (GameObject)Utility.Instantiate(Resources.Load("HitDefinitionCylinder"));
                        mAttackFrame.name = mOwner.name + "_" + mAction;
                    }
                    Vector3 radiusAndHeight = Vector3.Scale(mCylinderSize, mScaler);
                    boxSize = new Vector3(2 * radiusAndHeight.x, radiusAndHeight.y / 2, 2 * radiusAndHeight.x);
                }
                break;
            case EHitDefnitionFramType.RingType:
                {
                }
                break;
            case EHitDefnitionFramType.FanType:
                {

                }
                break;
        }
        //设置Frame位置
        if (mAttackFrame != null)
        {
            // Non-bullet owners raise the frame by half the box height, matching the box placement
            // in CheckPhysicsHit.
            mAttackFrame.transform.position = (mOwner.UnitType == GameDef.EUnitType.Bullet) ? mPos 
                    : new Vector3(mPos.x, mPos.y + mCubeHitDefSize.y / 2, mPos.z);
            mAttackFrame.transform.rotation = mAttackDefQuat;
            mAttackFrame.transform.localScale = boxSize;
        }
    }

    /// <summary>
    /// The target's centre is its position plus an offset in centimetres rotated by its rotation;
    /// the bounding offset is used when UseCommonBound is false. The volume's shape is then tested
    /// against the target's bounding.
    /// </summary>
    public virtual bool CheckPhysicsHit(GameActor self, GameActor target)
    {
        if (target.OwnActionController == null)
        {
            return false;
        }
        
        ActionData targetAction = target.OwnActionController.ActiveAction;
        if (targetAction == null)
        {
            return false;
        }

        Vector3 collisionOffset = new Vector3(targetAction.CollisionOffsetX, targetAction.CollisionOffsetY, targetAction.CollisionOffsetZ);
        if (!targetAction.UseCommonBound)
        {
            collisionOffset = new Vector3(targetAction.BoundingOffsetX, targetAction.BoundingOffsetY, targetAction.BoundingOffsetZ);
        }
        collisionOffset = target.Rotation * collisionOffset;
        Vector3 targetPos = target.transform.position + collisionOffset * 0.01f;

        bool isHit = false;

        switch ((EHitDefnitionFramType)mData.FramType)
        {
            case EHitDefnitionFramType.CuboidType:
            case EHitDefnitionFramType.SomatoType:
                {
                    Vector3 bounding = target.OwnActionController.Bounding;
                    Vector3 testPos = mPos;
                    // For non-bullet owners the box sits on mPos, so its centre is raised by half
                    // its height; bullet volumes are centred on mPos.
                    if (mOwner.UnitType != GameDef.EUnitType.Bullet)
                    {
                        testPos.y += (mCubeHitDefSize.y / 2);
                    }
                    Box3 testBox3 = new Box3(testPos, mAttackDefMatrix.MultiplyVector(Vector3.right),
                                                      mAttackDefMatrix.MultiplyVector(Vector3.up),
                                                      mAttackDefMatrix.MultiplyVector(Vector3.forward),
                                                      mCubeHitDefSize * 0.5f);

                    // The target box is lifted by half its bounding height so that it sits on the
                    // target's feet.
                    targetPos.y += (bounding.y / 2);
                    Box3 box3 = new Box3(targetPos, target.transform.right,
                                                    target.transform.up,
                                                    target.transform.forward,
                                                    bounding * 0.5f);

                    if (Intersection.TestBox3Box3(ref testBox3, ref box3))
                    {
                        isHit = true;
                    }
                }
                break;
            case EHitDefnitionFramType.CylinderType:
                {
                    Vector3 cylinderSize = Vector3.Scale(mCylinderSize, mScaler);

                    // Cylinder, ring and fan tests take the volume's yaw in radians and the
                    // target's orientation.
                    if (Utility.CylinderHitDefineCollision(mPos, mEuler.y * Mathf.Deg2Rad, mCylinderSize.x, mCylinderSize.y, targetPos, target.Orientation, target.OwnActionController.Bounding))
                    {
                        isHit = true;
                    }
                }
                break;
            case EHitDefnitionFramType.RingType:
                {
                    if (Utility.RingHitDefineCollision(mPos, mEuler.y * Mathf.Deg2Rad, mRingSize.x, mRingSize.y, mRingSize.z, targetPos, target.Orientation, target.OwnActionController.Bounding))
                    {
                        isHit = true;
                    }
                }
                break;
            case EHitDefnitionFramType.FanType:
                {
                    if (Utility.FanHitDefineCollision(mPos, mEuler.y * Mathf.Deg2Rad
                                                        , mFanSize.x, mFanSize.y, mFanAngle.x, mFanAngle.y
                                                        , targetPos, target.Orientation, target.OwnActionController.Bounding))
                    {
                        isHit = true;
                    }
                }

                break;
        }
        
        return isHit;
    }

    /// <summary>
    /// The attacker lunge uses AttackerLash in centimetres and AttackerTime in milliseconds.
    /// Example: 200 ms gives 0.2 seconds. The attacker's stiffness is applied after the target is
    /// processed, and only while the attacker is alive.
    /// </summary>
    public virtual void ProcessHitResult(GameActor target)
    {
        if (mData.AttackerTime > 0 && !mOwner.IsDead)//攻击者伸手
        {
            mOwner.OwnActionController.SetExternVelocity(mData.AttackerLash.Vector3Data_X * 0.01f,
                                                mData.AttackerLash.Vector3Data_Y * 0.01f,
                                                mData.AttackerLash.Vector3Data_Z * 0.01f,
                                                (float)mData.AttackerTime * 0.001f);
        }

        _UpdatePassNum(target);
        //处理目标
        Hit(target);
        //攻击者的动作与效果
        
        if (!mOwner.IsDead)
        {
            mOwner.OwnActionController.SetStraightTime(mData.AttackerStraightTime);
        }
    }
    /// <summary>
    /// Runs the hit script and attack events, chooses the target's facing, optionally captures it,
    /// and then, if the target accepts, applies the hit reaction, movement, stiffness and lash.
    /// </summary>
    protected void Hit(GameActor target)
    {
        if (mOwner == null || target == null)
        {
            return;
        }

        ActionController controller = target.OwnActionController;
        ActionData curAction = controller.ActiveAction;
        //处理帧数据中的脚本
        if (string.IsNullOrEmpty(mData.Script))
        {
            ProcessHitScript(mOwner.OwnActionController.ActiveGroup.HitScript, mOwner, target);
        }
        else
        {
            ProcessHitScript(mData.Script, mOwner, target);
        }


        for (int i = 0; i < mData.AttackEventList.Count; ++i)
        {
            EventData eventData = mData.AttackEventList[i];
            ProcessAttackEvent(eventData, target);
        }

        float orientation = target.Orientation;
        // Turns the target only when it allows it and the attack level is at least its action
        // level. With FramType 1 it faces the volume's centre: a target straight along +z from
        // mPos gets atan2 of 0 plus PI, that is PI. Otherwise it faces the owner.
        if (controller.RotateOnHit &&
            mData.AttackLevel >= controller.ActionLevel)
        {
            if (mData.FramType == 1)
            {
                float dx = target.transform.position.x - mPos.x;
                float dz = target.transform.position.z - mPos.z;
                float angle = Mathf.Atan2(dx, dz);
                orientation = angle + Mathf.PI;
            }
            else
            {
                orientation = mOwner.Orientation + Mathf.PI;
            }
        }

        HitData data = new HitData();
        data.mHurtRate = controller.ActiveGroup.EngleHurtRate;
        data.IsRemoteAttacks = mData.IsRemoteAttacks == 1;
        // Position and direction are packed into HitData and unpacked below; target.Move receives
        // the difference between the unpacked position and the current one.
        ActionController.Encode(target.transform.position, orientation, ref data.HitX, ref data.HitY, ref data.HitZ, ref data.HitDir);

        if (mData.IsCapture && target.CanCapture)
        {
            PushCaptureTarget(target);
        }


        if (target.ProcessNormalHitResult(mOwner))
        {
            // Read before OnHit is called, so the override table comes from the height state at
            // the moment of impact.
            EHeightStatusFlag heightState = controller.HeightState;
            int attackeeStraightTime = mData.AttackeeStraightTime;
            if (controller.OnHit((EHitResultType)mData.HitResult, this, mData.IsRemoteAttacks != 0))
            {
                float x = mData.AttackeeLash.Vector3Data_X;
                float y = mData.AttackeeLash.Vector3Data_Y;
                float z = mData.AttackeeLash.Vector3Data_Z;
                int hitLashTime = mData.AttackeeTime;
                HitResultData exData = null;

                // Ground selects GroundHit and LowAir selects HighAirHit; any other state keeps
                // the base lash and times. An enabled table replaces the lash, lash time and
                // stiffness.
                switch (heightState)
                {
                    case ActionCommon.EHeightStatusFlag.Ground :
                        exData = mData.GroundHit;
                        break;
                    case ActionCommon.EHeightStatusFlag.LowAir:
                        exData = mData.HighAirHit;
                        break;
                    default:
                        break;
                }

                if( exData != null && exData.Enabled )
                {
                    x = exData.AttackeeLash.Vector3Data_X;
                    y = exData.AttackeeLash.Vector3Data_Y;
                    z = exData.AttackeeLash.Vector3Data_Z;
                    hitLashTime = exData.AttackeeTime;
                    attackeeStraightTime = exData.AttackeeStraightTime;
                }

                // Values are stored as shorts in HitData.
                data.StraightTime = (short)attackeeStraightTime;
                data.LashX = (short)x;
                data.LashY = (short)y;
                data.LashZ = (short)z;
                data.LashTime = (short)hitLashTime;
                data.HitAction = controller.ActiveAction.AnimID;
            }
            data.AttackLevel = (byte)mData.AttackLevel;
            data.HeatEnergyHit = mHeatEnergyHit;

            //进行反馈
            Vector3 hitedPos = Vector3.zero;
            float hitedDir = 0.0f;
            ActionController.Decode(data.HitX, data.HitY, data.HitZ, data.HitDir, ref hitedPos, ref hitedDir);
            //击退
            target.Move(hitedPos - target.transform.position);
            // Remote attacks move the target without turning it.
            if (!data.IsRemoteAttacks)
            {
                target.Orientation = hitedDir;
            }
            // HitAction is set only when OnHit accepted the hit. The action changes only if it
            // differs from the current one.
            if (!string.IsNullOrEmpty(data.HitAction))
            {
                target.OnActionCheck(GameActor.EActionCheckEnum.Action_hurt);
                if (data.HitAction != controller.ActiveAction.AnimID)
                {
                    controller.ChangeAction(data.HitAction, 0);
                }
            }
            
            controller.SetStraightTime(data.StraightTime);

            if (data.LashTime > 0)
            {
                // The lash is in centimetres and milliseconds. Example: LashX 300 with LashTime
                // 250 gives 3 and 0.25 seconds.
                controller.SetExternVelocity(data.LashX * 0.01f, data.LashY * 0.01f, data.LashZ * 0.01f, data.LashTime * 0.001f);
            }
        }
    }

    /// <summary>
    /// Queues the crit effect at the target. The offset is chosen for Stand or LowAir height, or
    /// zero for any other state. The yaw comes from the attacker plus the configured rotation, and
    /// the scale is in percent.
    /// </summary>
    public void ProcessCritHitEffect(GameActor target, GameActor attacker)
    {
        if (!string.IsNullOrEmpty(AttackData.CritHitedEffect))
        {
            Vector3 hitedEffectPos = Vector3.zero;
            float scale = AttackData.CritHitedEffectScale * 0.01f;
            if (target.OwnActionController.HeightState == ActionCommon.EHeightStatusFlag.Stand)
            {
                Utility.Vector3_Copy(AttackData.CritHitedEffectOffset, ref hitedEffectPos);
            }
            else if (target.OwnActionController.HeightState == ActionCommon.EHeightStatusFlag.LowAir)
            {
                Utility.Vector3_Copy(AttackData.CritLowAirHitedEffectOffset, ref hitedEffectPos);
            }
            hitedEffectPos = hitedEffectPos * 0.01f;

            Vector3 targetEuler = Vector3.zero;
            targetEuler.y = attacker.Rotation.eulerAngles.y;
            if (AttackData.CritHitedEffectRot != null)
            {
                targetEuler.x = (float)AttackData.CritHitedEffectRot.Vector3Data_X;
                targetEuler.y += (float)AttackData.CritHitedEffectRot.Vector3Data_Y;
                targetEuler.z = (float)AttackData.CritHitedEffectRot.Vector3Data_Z;
            }

            var effectEvent = GameEventManager.instance.EffectEventPool.Get();
            effectEvent.Init(AttackData.CritHitedEffect, null, target.transform.position + hitedEffectPos, new Vector3(scale, scale, scale), targetEuler, 1, 0, string.Empty);
            GameEventManager.instance.EnQueue(effectEvent, true);
        }
    }

    /// <summary>
    /// Cooldowns are reduced only after this frame's tests, so a cooldown set this frame is already
    /// one delta shorter at the next test.
    /// </summary>
    private void _TestHit()
    {
        bool isHit = TestingHit();

        if (ShowAttackFrame)
        {
            UpdateDebugFrame();
        }
        else if (mAttackFrame != null)
        {
            Utility.Destroy(mAttackFrame);
        }

        UpdateHitCD(Time.deltaTime);
    }

    #region Effect

    /// <summary>
    /// Queues the hit effect like the crit effect. It then adds the first material effect whose
    /// MaterialID equals the target's material (a Monster's table material, otherwise
    /// roleMaterial), only when that material is above zero. The hit sound plays even without a hit
    /// effect.
    /// </summary>
    public void ProcessHitEffect(GameActor target, GameActor attacker)
    {
        if (!string.IsNullOrEmpty(AttackData.HitedEffect))
        {
            Vector3 hitedEffectPos = Vector3.zero;
            float scale = AttackData.HitedEffectScale * 0.01f;
            if (target.OwnActionController.HeightState == ActionCommon.EHeightStatusFlag.Stand)
            {
                Utility.Vector3_Copy(AttackData.HitedEffectOffset, ref hitedEffectPos);
            }
            else if (target.OwnActionController.HeightState == ActionCommon.EHeightStatusFlag.LowAir)
            {
                Utility.Vector3_Copy(AttackData.LowAirHitedEffectOffset, ref hitedEffectPos);
            }
            hitedEffectPos = hitedEffectPos * 0.01f;

            Vector3 targetEuler = Vector3.zero;
            targetEuler.y = attacker.Rotation.eulerAngles.y;
            if (AttackData.HitedEffectRot != null)
            {
                targetEuler.x = (float)AttackData.HitedEffectRot.Vector3Data_X;
                targetEuler.y += (float)AttackData.HitedEffectRot.Vector3Data_Y;
                targetEuler.z = (float)AttackData.HitedEffectRot.Vector3Data_Z;
            }

            var effectEvent = GameEventManager.instance.EffectEventPool.Get();
            effectEvent.Init(AttackData.HitedEffect, null, target.transform.position + hitedEffectPos, new Vector3(scale, scale, scale), targetEuler, 1, 0,string.Empty);
            GameEventManager.instance.EnQueue(effectEvent,true);

            int matType = 0;
            if (target is Monster)
            {
                matType = ((Monster)target).Table.material;
            }
            else
            {
                matType = target.Table.roleMaterial;
            }

            if (matType > 0)
            {
                for (int i = 0; i < AttackData.MaterialFxList.Count; i++)
                {
                    MaterialFxData materialData = AttackData.MaterialFxList[i];
                    if (materialData.MaterialID == matType)
                    {
                        var effectEvent2 = GameEventManager.instance.EffectEventPool.Get();              
                        effectEvent2.Init(materialData.MaterialFxName, null, target.transform.position + hitedEffectPos, new Vector3(scale, scale, scale), targetEuler, 1, 0,string.Empty);
                        GameEventManager.instance.EnQueue(effectEvent2,true);

                        break;
                    }
                }
            }

        }
        // hit sound.
        if (!string.IsNullOrEmpty(AttackData.HitedSound))
        {
            FMOD_StudioSystem.instance.PlayOneShot(AttackData.HitedSound, target.transform.position);
        }
    }
    #endregion
    /// <summary>
    /// An empty script is skipped; any other script is handed to ExeScript with the owner and
    /// target.
    /// </summary>
    private void ProcessHitScript(string script, GameActor owner, GameActor target)
    {
        if (script == string.Empty)
        {
            return;
        }
        ExeScript.instance.ExeScriptCmd(script, owner, target);
    }
    /// <summary>
    /// Only AddUnit events with a nonzero UnitID do anything: they queue a summon built from the
    /// event, the owner and the target. Other event types are logged as errors.
    /// </summary>
    private void ProcessAttackEvent(EventData data, GameActor target)
    {
        EAttackEventType eventType = (ActionCommon.EAttackEventType)data.EventType;
        switch (eventType)
        {
            case ActionCommon.EAttackEventType.AddUnit:
                {
                    if (data.UnitID != 0)
                    {
                        //处理召唤
                        SummonUnitEvent summonEvent = GameEventManager.instance.SummonUnitEventPool.Get();
                        summonEvent.AttackInit(data, mOwner, target);
                        GameEventManager.instance.EnQueue(summonEvent);
                    }
                }
                break;
            default:
                SingletonMonoBehavior<Logger>.instance.Error("没有处理的击中事件 {0} !\n");
            break;
        }
    }

}
