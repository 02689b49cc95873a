/*
 * Runs a dropped pickup through a sequence of stages held in mFlag. It first tweens to DestPos,
 * then waits out mStartTime. After that, each update looks for the local player or that player's
 * locked target within the candidate's own pickup distance. Once one is found, the loot steers
 * toward it and hands over the reward on arrival. Without a model, the controllers are built and
 * the tween starts at once; the model branch leaves the tween to _InitModelTransform. _OnUpdate,
 * MoveToPlayer and the tracking helpers share mFlag and mCurTrackActor, and Reset clears both for
 * reuse.
 */
using UnityEngine;
using DaikonForge.Tween;


public abstract class DropDownLoot : GameActor
{
    /// <summary>
    /// Flow in _OnUpdate is StartupAnim to Start when the tween completes, Start to Play when the
    /// delay expires, Play to GetLoot when a target qualifies, and GetLoot to Destroy on arrival;
    /// Load marks a requested model and None is the Reset value.
    /// </summary>
    public enum EFlag
    {
        None,           //无
        Load,           //加载资源
        StartupAnim,    //启动动画
        Start,          //启动
        Play,           //播放
        GetLoot,        //可以获取道具了
        Destroy,        //销毁
    }

    protected EFlag mFlag;

    /// <summary>
    /// Seconds to wait in Start; the no-model path reads it from the combat setup, while
    /// _InitModelTransform overwrites it with 0.5.
    /// </summary>
    protected float mStartTime;

    /// <summary>
    /// Set by _GetTrackActor; CheckGetLootCondition and MoveToPlayer return early on null, and
    /// _GetTrackPosition returns the origin.
    /// </summary>
    protected GameActor mCurTrackActor = null;

    protected Vector3 mDestPos = Vector3.zero;

    public Vector3 DestPos
    {
        get { return mDestPos; }
        set { mDestPos = value; }
    }

    public EFlag Flag
    {
        get { return mFlag; }
        set { mFlag = value; }
    }

    protected override void _SetType()
    {
        UnitType = GameDef.EUnitType.Loot;
    }

    protected override void _OnStart()
    {
        Attribute.Init(this);
        _InitAttr();

        mStartTime = Singleton<GameSetupXmlClass>.instance.combat.EET;

        if(HasModel)
        {
            Flag = EFlag.Load;
            ChangeModel(Table.roleModel);
        }
        else
        {
            // Without a model the controllers are created here and loading is marked done, falling
            // back to action group 0 before the loaded callback runs.
            mActionController = ObjectPool.New<ActionController>();
            mActionController.Init(this);

            mHitDefController = ObjectPool.New<HitDefController>();
            mHitDefController.Init(this);

            m_done = true;
            if (OwnActionController.ActiveAction == null)
            {
                ChangeActionGroup(0);
            }

            if (null != OnLoadedCallback)
                OnLoadedCallback();

            // 启动动画
            _PlayStartupAnimation();
        }
    }

    protected override void _InitModelTransform()
    {
        base._InitModelTransform();

        mStartTime = 0.5f;

        HitDefController hitDefController = OwnerHitDefController;
        if (hitDefController != null)
        {
            hitDefController.enabled = false;
        }

        // 启动动画
        _PlayStartupAnimation();
    }

    protected virtual void _PlayStartupAnimation()
    {
        // Flag stays StartupAnim for the 0.3 second tween, and only the completion callback sets
        // Start, so the countdown never begins unless the tween finishes.
        Flag = EFlag.StartupAnim;
        // 播放蹦出来动画
        transform.TweenMoveTo(DestPos, true)
            .SetDuration(0.3f)
            .OnCompleted(delegate(TweenBase value)
            {
                Flag = EFlag.Start;
            })
            .Play();
    }

    public override bool CheckTargetType(GameActor other, data_SkillBase skill, HitDefinition definition)
    {
        // Loot is never accepted as a skill or hit target.
        return false;
    }

    protected override void _OnUpdate(float deltaTime)
    {
        if(OwnActionController != null)
        {
            OwnActionController.Update();
        }

        // Only GetLoot, Start and Play do work here; the other stages just tick the action
        // controller.
        if(Flag == EFlag.GetLoot)
        {
            MoveToPlayer(deltaTime);
        }
        else if(Flag == EFlag.Start)
        {
            // With mStartTime 0.5 and deltaTime 0.02, the value drops below zero after about 25
            // updates, and tracking starts on the following one.
            mStartTime -= deltaTime;
            if(mStartTime < 0.0f)
            {
                Flag = EFlag.Play;
            }
        }
        else if(Flag == EFlag.Play)
        {
            mCurTrackActor = _GetTrackActor();
            if (mCurTrackActor != null)
            {
                Flag = EFlag.GetLoot;
                ActionController ctrl = OwnActionController;
                if (ctrl != null && ctrl.ActiveGroup != null)
                {
                    // The move action supplies the RotateSpeed and MoveSpeed that MoveToPlayer
                    // reads.
                    SimpleChangeAction(ctrl.ActiveGroup.MoveAction);
                }
            }
        }
    }

    protected bool CheckGetLootCondition()
    {
        if (mCurTrackActor == null)
            return false;

        Vector3 trackDir = _GetTrackPosition() - Position;
        float sqrMagnitude = Vector3.SqrMagnitude(trackDir);
        // The range comes from the tracked actor's attribute and is compared squared; a distance
        // of 4 accepts a sqrMagnitude up to 16.
        float loootDistance = mCurTrackActor.Attribute.GetAttribute(GameDef.EAttrType.TypeEnergeGetDistance);
        return sqrMagnitude <= loootDistance * loootDistance;
    }

    protected void MoveToPlayer(float deltaTime)
    {
        if (mCurTrackActor == null)
            return;

        Vector3 trackDir = _GetTrackPosition() - Position;

        // Anything under 1 unit counts as arrival; Flag becomes Destroy before GetLoot, so later
        // updates stop moving the loot.
        if (trackDir.sqrMagnitude < 1.0f)
        {
            Flag = EFlag.Destroy;
            GetLoot(mCurTrackActor);
            ActionController ctrl = OwnActionController;
            if (ctrl != null && ctrl.ActiveGroup != null)
            {
                SimpleChangeAction(ctrl.ActiveGroup.StandDeath);
            }
        }
        else
        {
            // 目标方向
            Quaternion targetDir = Quaternion.LookRotation(trackDir);
            // 旋转角速度
            float rotateSpeed = OwnActionController.ActiveAction != null ? OwnActionController.ActiveAction.RotateSpeed : 3.0f;
            // A missing action or a non-positive speed falls back to 3.0.
            if (rotateSpeed <= 0)
            {
                rotateSpeed = 3.0f;
            }

            // With rotateSpeed 3 and fixedDeltaTime 0.02, each call turns 6% of the remaining
            // angle.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetDir, rotateSpeed * Time.fixedDeltaTime);
            // 模型位移
            float moveSpeed = OwnActionController.ActiveAction != null ? OwnActionController.ActiveAction.MoveSpeed : 3.0f;
            if (moveSpeed <= 0)
            {
                moveSpeed = 3.0f;
            }

            // Movement follows the current facing rather than the exact target direction, so the
            // path curves while rotation catches up.
            Vector3 move = transform.forward * moveSpeed * deltaTime;
            Position += move;
        }
    }

    /// <summary>
    /// Does nothing here; subclasses grant the actual reward.
    /// </summary>
    public virtual void GetLoot(GameActor actor)
    {

    }

    public override void Reset()
    {
        mFlag = EFlag.None;
        mStartTime = 0.0f;
        mCurTrackActor = null;
        mDestPos = Vector3.zero;
    }

    private Vector3 _GetTrackPosition()
    {
        if (mCurTrackActor == null)
            return Vector3.zero;

        Vector3 pos = mCurTrackActor.Position;
        // Aims at the track bone when present; otherwise at half the radius above the position, so
        // a radius of 2 adds 1 to y.
        if (mCurTrackActor.TrackBone != null)
        { 
            pos = mCurTrackActor.TrackBone.position;
        }
        else
        { 
            pos.y += mCurTrackActor.Radius * 0.5f;
        }
        return pos;
    }

    private GameActor _GetTrackActor()
    {
        // mCurTrackActor is assigned before each check because CheckGetLootCondition reads it; the
        // player wins over its locked target, and the field ends null when neither is in range.
        MainPlayer mainPlayer = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();
        mCurTrackActor = mainPlayer;
        if (mainPlayer == null)
        {
            mCurTrackActor = null;
            return null;
        }

        if (CheckGetLootCondition())
            return mCurTrackActor;
        

        mCurTrackActor = mainPlayer.LockedTarget;
        if (CheckGetLootCondition())
            return mCurTrackActor;
        

        mCurTrackActor = null;
        return null;
    }

}
