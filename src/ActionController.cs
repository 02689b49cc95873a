/*
 * Drives one game actor through its table-defined actions: it picks the active action, advances
 * its clock every frame, fires the action's timed events and attack definitions, checks its
 * interrupt rules, and moves the actor by velocity, rush and gravity. ChangeAction only records
 * the next action, and Update swaps it in at the start of the following frame before ticking it,
 * so each switch goes through ResetActionState and Reset with the new action already active. Time
 * inside an action is kept in milliseconds and mapped to a key from 0 to 200: 0 to 100 covers the
 * animation part, 100 to 200 the pose part, and events, hits and interrupt windows are all keyed
 * on that scale. Hit reactions, queued links and hit-stop all feed back into the same ChangeAction
 * path, and the pooled instance is cleared by Delete before it is reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ActionCommon;
using ProtoBuf;
using UnityEngine;

// SK 事件控制
public class ActionController : IPoolable {
    /// <summary>
    /// When false, Update returns at once, so the action clock, events and movement all stop; the
    /// pool's Create and New set it to true and _ResetValue sets it to false.
    /// </summary>
    public bool enabled { get; set; }

    public int MoveMode {
        get {
            return mMoveMode;
        }
        set {
            mMoveMode = value;
        }
    }

    public FMOD.Studio.EventInstance AcBgm {
        get {
            return mAcBgm;
        }
        set {
            mAcBgm =  value;
        }
    }

    public bool UseMove {
        get {
            return mUseMove;
        }
        set {
            mUseMove = value;
        }
    }

    public bool TestingQte {
        get {
            return mTestingQte;
        }
        set {
            mTestingQte = value;
        }
    }

    /// <summary>
    /// Reads and writes the same flag as the DodgeEx status switch, stored in mMissChecked.
    /// </summary>
    public bool IsDodgeEx {
        get {
            return mMissChecked;
        }
        set {
            mMissChecked = value;
        }
    }

    public enum ActionInterruptType {
        None = 0,
        Condition = 1,
        Hurted = 2,
        Rebound = 3,
    }

    public enum DetectVariableType {
        none = 0,
    }

    public enum EActionStatus {
        EAS_Idle = 0,  //空闲
        EAS_Move = 1,  //正常移动
        EAS_Attack = 2,  //攻击
        EAS_Hit = 3,  //受击
        EAS_Defense = 4,  //防御
    }

    /// <summary>
    /// A temporary velocity that lasts for TotalTime seconds and is added to the actor's move in
    /// ProcessMoving; SetExternVelocity fills it and SetVelocity or an action with ResetVelocity
    /// clears it.
    /// </summary>
    public class ExternVelocity {
        private float mTotalTime = 0.0f;
        private float mCurrentTime = 0.0f;

        public Vector3 mVelocity = Vector3.zero;   //附加速度 (单位/秒)

        public float TotalTime {
            get {
                return mTotalTime;
            }
            // Setting a new duration restarts the elapsed time, so a fresh push always runs for
            // its full length.
            set {
                mCurrentTime = 0;
                mTotalTime = value;
            }
        }

        public void Init() {
            mVelocity = Vector3.zero;
            mTotalTime = mCurrentTime = 0;
        }

        //增量距离
        public Vector3 GetMove(float DeltaTime) {
            // The elapsed time is tested before it is increased, so the last step may run past the
            // duration; with TotalTime 0.5 and steps of 0.2 the checks see 0, 0.2 and 0.4, giving
            // three moves and 0.6 seconds of travel.
            if (this.mCurrentTime >= this.mTotalTime) {
                return Vector3.zero;
            }
            else {
                this.mCurrentTime += DeltaTime;
                return this.mVelocity * DeltaTime;
            }
        }
    }

    private Vector3 mBounding = Vector3.one;
    public Vector3 Bounding {
        get {
            return this.mBounding;
        }
    }

    /// <summary>
    /// True while an action is active and its RotateOnHit value is anything other than 2.
    /// </summary>
    public bool RotateOnHit {
        get {
            return this.mActiveAction != null
                && this.mActiveAction.RotateOnHit != 2;
        }
    }

    public int ActionLevel {
        get {
            // A level of 0 on the action means it has none of its own, so the group's default
            // level is used; this reads mActiveAction without a null check, so it needs an active
            // action.
            if (this.mActiveAction.ActionLevel != 0) {
                return this.mActiveAction.ActionLevel;
            }
            return this.ActiveGroup.DefaultActionLevel;
        }
    }

    public IActionListener AIListener {
        get {
            return this.mAiListener;
        }
    }

    #region 动作控制器数据
    private GameObject mDebugBounding;
    /// <summary>
    /// The action being ticked; mNextAction holds the one chosen by ChangeAction until
    /// _OnChangeAction swaps it in on the next Update.
    /// </summary>
    private ProtoBuf.ActionData mActiveAction;
    private ProtoBuf.ActionData mNextAction;
    private ProtoBuf.ActionGroupData mActiveGroup;
    /// <summary>
    /// Running clock in milliseconds, wrapped at 9,000,000; Update uses its integer part to work
    /// out whole milliseconds per frame.
    /// </summary>
    private float mTotalTime;
    private bool mActionChange;
    /// <summary>
    /// Hit-stop time left in milliseconds; while it is positive TickAction freezes the action.
    /// </summary>
    private int mStraightTime;
    /// <summary>
    /// Milliseconds spent in the current action, running from 0 to AnimTime + PoseTime.
    /// </summary>
    private int mActionTime;
    /// <summary>
    /// An interrupt link that has matched but must wait until mQueuedInterruptTime, in action
    /// milliseconds, before it switches.
    /// </summary>
    private ProtoBuf.ActionInterruptData mQueuedInterrupt;
    private int mQueuedInterruptTime;
    /// <summary>
    /// Bit i is set when entry i of the active action's InterruptList may fire; an int holds bits
    /// for the first 32 entries.
    /// </summary>
    private int mActionInterruptEnabled;
    private ActionCommon.EHeightStatusFlag mHeightState;
    private int mEventIndex;
    private bool mIgnoreMove;
    private int mHitDefIndex;
    /// <summary>
    /// One flag per attack definition of the active action, marking those already created; built
    /// lazily and cleared on each action change.
    /// </summary>
    private bool[] mHitDefActvied;
    private int mCurrentGroupIdx;
    private data_SkillBase mCurrentSkill;
    private GameActor mFTtarget;
    private float mVelocityY;
    private bool mIgnoreGravity;
    private bool ignoreGravityGlobal;
    private bool mStopTimeScaleByAction;
    /// <summary>
    /// Current rush speed in the XZ plane in units per second; mRushDirection holds its unit
    /// direction and mXZAttenuation slows it each second.
    /// </summary>
    private float mRushStrange;
    /// <summary>
    /// Turning speed in radians per second, signed toward the locked target, set by RotateAction
    /// and the SetDirectSpeed event.
    /// </summary>
    private float mDirectSpeed;
    private float mXZAttenuation;
    private GameObject mListFrame;
    private float mListFrameLifeTime;
    private bool mCanHurt;
    private bool mCanControl;
    private bool mIsGod;
    private bool mIsBounce;
    private bool mFaceTarget;
    private bool mIsKnockOutEx;
    private IActionListener mAiListener;
    private bool mMissChecked;
    private bool mTestingQte;
    private GameActor mCachedActor;
    /// <summary>The actor's collider size when it was set up, which each action's ratios scale.</summary>
    private float mBaseRadius;
    private float mBaseHeight;
    private bool mLockOnTarget;
    private int mMoveMode;
    /// <summary>
    /// Key reached on the previous tick; starting at -1 lets key 0 count as progress on the first
    /// tick of an action.
    /// </summary>
    private int mActionKey = -1;
    private ExternVelocity mExternVelocity = new ExternVelocity();
    private Vector3 mMoveVelocity = Vector3.zero;
    /// <summary>
    /// Gravity in units per second squared; Reset replaces it from the group table on every action
    /// change.
    /// </summary>
    private float mGravity = 22.0f;
    private string mActiveActionIndex = string.Empty;
    /// <summary>
    /// Rush velocity in the XZ plane, where the vector's y holds the z part; it is turned by the
    /// actor's orientation only when the move is applied.
    /// </summary>
    private Vector2 mRushVelocity = Vector2.zero;
    private Vector2 mRushDirection = Vector2.zero;
    /// <summary>
    /// Sum of the rush directions added by events, which SetForceStopEvent removes from the rush.
    /// </summary>
    private Vector2 mEventRushDirection = Vector2.zero;
    private bool mCanRotate = true;
    /// <summary>
    /// Per action ID play counts; only IDs registered through AddActionCount are counted, each time
    /// Reset starts an action with that AnimID.
    /// </summary>
    private Dictionary<string, int> mUseCountDict = new Dictionary<string, int>();
    /// <summary>
    /// Effects started by events whose stop mode has bit 0x02 set; ResetActionState stops them all
    /// when the action changes.
    /// </summary>
    private List<PlayEffectEvent> mEffectList = new List<PlayEffectEvent>();
    private bool mUseMove = true;

    public bool InSpecialCameraMode { get; set; }
    #endregion

    public void BindAI(IActionListener listener) {
        mAiListener = listener;
    }

    public void UnBindAI() {
        mAiListener = null;
    }

    //他妈的是击倒 不是击晕 
    public bool IsKnockOutEx {
        get {
            return this.mIsKnockOutEx;
        }
        set {
            // The actor is told only when the flag actually changes, so setting the same value
            // twice sends no second enter or exit call.
            if (IsKnockOutEx == false && value) {
                mCachedActor.OnBeKnockOutExEnter();
            }
            else if (IsKnockOutEx && value == false) {
                mCachedActor.OnBeKnockOutExExit();
            }
            mIsKnockOutEx = value;
        }
    }

    public bool IsBounce {
        get {
            return mIsBounce;
        }
        set {
            mIsBounce = value;
        }
    }

    public bool IgnoreGravity {
        get {
            return this.mIgnoreGravity;
        }
        set {
            this.mIgnoreGravity = value;
        }
    }

    public bool IgnoreGravityGlobal {
        get {
            return ignoreGravityGlobal;
        }
        set {
            ignoreGravityGlobal = value;
        }
    }

    public bool CanHurt {
        get {
            return mCanHurt;
        }
    }

    public Dictionary<string, int> UseCountDict {
        get {
            return mUseCountDict;
        }
    }

    #region 动作状态
    public data_SkillBase CurrentSkill {
        get {
            return mCurrentSkill;
        }
    }

    /// <summary>
    /// Stores the skill first and then hands any non-null one to the actor; a null skill just
    /// clears the current one.
    /// </summary>
    public void SetSkill(data_SkillBase skillBase) {
        this.mCurrentSkill = skillBase;

        if (mCurrentSkill == null) {
            return;
        }

        this.mCachedActor.ProcessSkill(this.mCurrentSkill);
    }

    public bool HasQueuedAction {
        get {
            return this.mQueuedInterrupt != null;
        }
    }

    #region 状态
    public ActionCommon.EHeightStatusFlag HeightState {
        get {
            return this.mHeightState;
        }
    }

    public bool CanRotate {
        get {
            return this.mCanRotate;
        }
    }
    #endregion

    public ProtoBuf.ActionData ActiveAction {
        get {
            return this.mActiveAction;
        }
    }

    public string ActiveActionIndex {
        get {
            return mActiveActionIndex;
        }
        set {
            mActiveActionIndex = value;
        }
    }

    public ProtoBuf.ActionGroupData ActiveGroup {
        get {
            return this.mActiveGroup;
        }
    }
    #endregion

    /// <summary>
    /// Records the actor's collider size at setup so Reset can scale each action's ratios from it
    /// instead of from an already scaled size.
    /// </summary>
    public void Init(GameActor actor) {
        this.mCachedActor = actor;
        if (actor.CController != null) {
            this.mBaseRadius = actor.CController.radius;
            this.mBaseHeight = actor.CController.height;
        }
    }

    /// <summary>
    /// Runs at most once per pending change: the new action becomes active and ResetActionState
    /// rebuilds its state, then the pending flag is cleared.
    /// </summary>
    private void _OnChangeAction() {
        if (this.mActionChange) {
            this.mActiveAction = this.mNextAction;
            this.ResetActionState();

            this.mActionChange = false;
        }
    }

    public void Update() {
        if (this.enabled == false) {
            return;
        }

        #region tick计算
        float deltaTime = Time.deltaTime;
        // Whole milliseconds before and after this frame are compared so fractions of a
        // millisecond carry over; at 60 frames per second, 16.67 ms frames give steps of 16 or 17.
        int preTotalTime = (int)this.mTotalTime;
        // The clock wraps at 9,000,000 ms; from 8,999,990 a 16.6 ms frame gives 6.6, the old value
        // is greater, so the start is reset to 0 and this frame's step becomes 6.
        this.mTotalTime = (this.mTotalTime + deltaTime * 1000.0f) % 9000000.0f;
        if (preTotalTime > this.mTotalTime) {
            preTotalTime = 0;
        }
        int deltaTime2 = (int)this.mTotalTime;
        #endregion

        // A change asked for during the last frame takes effect here, before ticking, so the new
        // action starts from time zero on this frame.
        this._OnChangeAction();

        if (this.mActiveAction != null && this.mCachedActor != null) {
            this.TickAction(deltaTime2 - preTotalTime);
        }

        // When this tick asked for another action the debug box would still show the old one, so
        // it waits until the change is made.
        if (this.mActionChange == false) {
            this.ProcessDebugBounding();
        }

        if (mCachedActor != null && mCachedActor.OwnerHitDefController != null) {
            mCachedActor.OwnerHitDefController.Update();
        }
    }

    public void SetDefaultAction() {
        // Switches to the action with ID "N0000" in the current group; this only records it, and
        // the switch happens on the next Update.
        this.ChangeAction("N0000", 0);
    }

    /// <summary>
    /// Loads the group for an explicit table, starts its startup action and tells the actor about
    /// the new group; an unknown group is logged and leaves mActiveGroup null.
    /// </summary>
    public bool ChangeActionGroup(int tableID, int groupIndex) {
        this.mCurrentGroupIdx = groupIndex;
        this.mActiveGroup = Singleton<ActionSetupController>.instance.GetGroupData(tableID, groupIndex);
        if (this.ActiveGroup == null) {
            SingletonMonoBehavior<Logger>.instance.Error("错误的动作组ID : {0}  {1}!\n", tableID, groupIndex);
            return false;
        }

        if (string.IsNullOrEmpty(this.ActiveGroup.StartupAction)) {
            // An empty startup action is replaced by "N0000" in the group data itself, so later
            // lookups see the same value.
            this.ActiveGroup.StartupAction = "N0000";
        }

        this.ChangeAction(this.ActiveGroup.StartupAction, 0);
        this.mCachedActor.OnActionGroupChange(groupIndex);
        return true;
    }

    /// <summary>
    /// Same as the overload above but takes the table ID from the actor and fails without logging.
    /// </summary>
    public bool ChangeActionGroup(int groupIndex) {
        this.mCurrentGroupIdx = groupIndex;
        this.mActiveGroup = Singleton<ActionSetupController>.instance.GetGroupData(this.mCachedActor.TableID, groupIndex);

        if (this.ActiveGroup == null) {
            return false;
        }

        if (string.IsNullOrEmpty(this.ActiveGroup.StartupAction)) {
            this.ActiveGroup.StartupAction = "N0000";
        }

        this.ChangeAction(this.ActiveGroup.StartupAction, 0);
        this.mCachedActor.OnActionGroupChange(groupIndex);
        return true;
    }

    /// <summary>
    /// Logs and ignores an empty ID; otherwise the skill is stored before the action is queued, so
    /// it stays set even if the action lookup then fails.
    /// </summary>
    public void ChangeAction(string actionId, data_SkillBase skTable, int deltaTime) {
        if (string.IsNullOrEmpty(actionId)) {
            SingletonMonoBehavior<Logger>.instance.Error("空的动作ID, 技能 ID ： {0}!\n", skTable != null ? skTable.baseid : 0);
            return;
        }

        mCurrentSkill = skTable;
        ChangeAction(actionId, 0);
    }

    //直接切换
    public bool ChangeActionImmediately(string id) {
        // The actor can refuse any change, and that check comes before the index lookup.
        if (this.ActiveGroup == null || string.IsNullOrEmpty(id) || this.mCachedActor.CheckActionCanChange(id) == false) {
            return false;
        }

        int actionIndex = GetActionIndex(this.ActiveGroup, id);
        if (actionIndex < 0) {
            if (this.mCachedActor != null) {
                SingletonMonoBehavior<Logger>.instance.Error("动作组找不到动作ID: {0}, 角色： {1}\n", id, this.mCachedActor.TableID);
            }
            return false;
        }

        this.ChangeAction(actionIndex, 0);
        //直接切换到新动作
        this._OnChangeAction();
        return true;
    }

    /// <summary>
    /// Queues a switch to the action with the given AnimID in the active group; it returns false
    /// when there is no group, the actor refuses, or the ID is not found.
    /// </summary>
    public bool ChangeAction(string id, int deltaTime) {
        if (this.ActiveGroup == null || this.mCachedActor.CheckActionCanChange(id) == false) {
            return false;
        }

        int actionIndex = GetActionIndex(this.ActiveGroup, id);
        if (actionIndex < 0) {
            if (this.mCachedActor != null) {
                SingletonMonoBehavior<Logger>.instance.Error("动作组找不到动作ID: {0}, 角色： {1}\n", id, this.mCachedActor.TableID);
            }
            return false;
        }
        this.ChangeAction(actionIndex, deltaTime);
        return true;
    }

    /// <summary>
    /// Only prepares the change: the action is stored as next and the pending flag is set, while
    /// ResetActionState runs later in _OnChangeAction; deltaTime is not used here.
    /// </summary>
    private void ChangeAction(int idx, int deltaTime) {
        ProtoBuf.ActionData preAction = this.mActiveAction;
        ProtoBuf.ActionData action = this.ActiveGroup.ActionDataList[idx];
        
        // With ResetVelocity the external push and the rush, including vertical speed, are cleared
        // now, so the new action starts still.
        if (action.ResetVelocity) {
            this.mExternVelocity.Init();
            this.ResetRush();
        }

        this.mNextAction = action;
        // ProcessEventList walks events in order and stops at the first one with a later key, so
        // the list must be sorted; the sort is done in place on the group's shared data.
        this.mNextAction.EventList.Sort((a, b) => a.TriggerTime.CompareTo(b.TriggerTime));

        if (this.mCachedActor is MainPlayer) {
            ((MainPlayer)this.mCachedActor).ResetActionGroup();
        }

        // The AI listener hears about the change only when the group has AI settings.
        if (mAiListener != null && this.ActiveGroup != null && this.ActiveGroup.AISetting != null) {
            mAiListener.OnActionChanging(preAction, action);
        }

        this.mActionChange = true;
    }

    /// <summary>
    /// Sets mDirectSpeed to turn the actor toward its locked target, the sign of the turn coming
    /// from the cross product of the two horizontal directions.
    /// </summary>
    private void RotateAction() {
        if (this.mCachedActor == null || this.mCachedActor.Done) {
            return;
        }

        GameActor target = this.mCachedActor.LockedTarget;
        if (target == null) {
            return;
        }

        Vector3 toTarget = this.mCachedActor.transform.position - target.transform.position;
        toTarget.y = 0;
        toTarget = toTarget.normalized;
        // After normalizing, the squared length is either 1 or 0, so this stops turning only when
        // the actor and target share the same horizontal position.
        if (toTarget.sqrMagnitude <= 0.01f) { // 很近的距离，及时停止旋转
            this.mDirectSpeed = 0;
            return;
        }

        Vector3 tmp = this.mCachedActor.transform.forward;
        tmp.y = 0;
        Vector3 rotateDir = Vector3.Cross(toTarget, tmp);

        if (rotateDir.y == 0) {
            this.mDirectSpeed = 0;
        }
        else {
            this.mDirectSpeed = this.mActiveAction.RotateSpeed * (rotateDir.y < 0 ? -1 : 1) * Mathf.Deg2Rad;
        }
    }

    /// <summary>
    /// Rebuilds per action state from the newly active action and group; it is called from
    /// ResetActionState after mActiveAction has already been replaced.
    /// </summary>
    private void Reset() {
        this.mEventIndex = 0;
        this.mActionTime = 0;

        this.mQueuedInterrupt = null;

        this.mActionKey = -1;
        this.mHitDefIndex = 0;
        this.mHitDefActvied = null;

        this.mDirectSpeed = 0;

        this.mLockOnTarget = false;
        this.mStopTimeScaleByAction = false;

        // Gravity comes from the group in hundredths, so a table value of 2200 gives 22.0 units
        // per second squared.
        this.mGravity = this.mActiveAction != null ? this.ActiveGroup.Gravtity * 0.01f : 9.8f;
        MoveMode = 0;
        // Attenuation is in hundredths too, so 500 slows the rush by 5 units per second each
        // second.
        this.mXZAttenuation = this.ActiveGroup.XZAttenuation * 0.01f;

        this.mActionInterruptEnabled = 0;
        this.mIgnoreGravity = this.mActiveAction != null ? this.mActiveAction.IgnoreGravity : false;

        this.mCachedActor.ClearFlags();

        this.mMoveVelocity = Vector3.zero;

        if (this.mActiveAction != null) {
            // Group sizes are read in hundredths and action ratios in percent, so 0.0001 converts
            // both at once: width 150 with ratio 100 gives 1.5 units.
            float evalueate = 0.0001f;
            //边界
            float width = this.ActiveGroup.BoundingWidth * this.mActiveAction.BoundingWidthRadio * evalueate;
            float height = this.ActiveGroup.BoundingHeight * this.mActiveAction.BoundingHeightRadio * evalueate;
            float length = this.ActiveGroup.BoundingLength * this.mActiveAction.BoundingLengthRadio * evalueate;

            //攻击技能是否生效
            this.mCanHurt = this.mActiveAction.CanHurt;

            //这里可能需要重新清理下标志位
            this.IsKnockOutEx = false;
            this.TestingQte = false;

            // With the shared bound, the bounding and collision sizes use the same ratios.
            if (this.mActiveAction.UseCommonBound) {
                //碰撞数据与宽度数据是一样
                this.mBounding.x = width;
                this.mBounding.y = height;
                this.mBounding.z = length;
            }
            else {
                this.mBounding.x = this.ActiveGroup.BoundingWidth * this.mActiveAction.CollisionWidthRadio * evalueate;
                this.mBounding.y = this.ActiveGroup.BoundingHeight * this.mActiveAction.CollisionHeightRadio * evalueate;
                this.mBounding.z = this.ActiveGroup.BoundingLength * this.mActiveAction.CollisionLengthRadio * evalueate;
            }

            if (mCachedActor.UnitType == GameDef.EUnitType.MainPlayer || mCachedActor.UnitType == GameDef.EUnitType.Monster) {
                if (mCachedActor.CController != null) {
                    // This scales the collider size the actor was set up with, so repeated action
                    // changes do not compound. A ratio of 100 keeps it unchanged.
                    mCachedActor.CController.radius = mBaseRadius * this.mActiveAction.BoundingWidthRadio * 0.01f;
                    mCachedActor.CController.height = mBaseHeight * this.mActiveAction.BoundingHeightRadio * 0.01f;
                }
            }

            // The table stores a bit position, so HeightStatus 2 becomes the flag value 4.
            this.mHeightState = (EHeightStatusFlag)(1 << this.mActiveAction.HeightStatus);
            this.mCachedActor.CanMove = this.mActiveAction.CanMove;
            // Move speed is given in percent, so 100 means the normal speed of 1.0.
            this.mCachedActor.MoveSpeed = this.mActiveAction.MoveSpeed / 100.0f;
            this.mCanRotate = this.mActiveAction.CanRotate;

            // Interrupts marked InputEnable are open from the start of the action; others open
            // later when the key crosses their EnableBeginTime.
            for (int i = 0; i < this.mActiveAction.InterruptList.Count; i++) {
                ProtoBuf.ActionInterruptData interrupt = this.mActiveAction.InterruptList[i];
                if (interrupt.InputEnable) {
                    this.mActionInterruptEnabled |= (1 << i);
                }
            }

            this.ProcessActiveAnimation(this.ActiveAction);

            // Counts only IDs registered through AddActionCount, so unregistered actions are never
            // added to the dictionary here.
            if (mUseCountDict.ContainsKey(mActiveAction.AnimID)) {
                mUseCountDict[mActiveAction.AnimID] += 1;
            }

        }
    }

    //执行次数记录
    public void AddActionCount(string actionID) {
        // Registers an ID with count 0; registering an ID that is already present keeps its
        // current count.
        if (mUseCountDict.ContainsKey(actionID) == false) {
            mUseCountDict.Add(actionID, 0);
        }
    }

    /// <summary>
    /// Stops counting the ID and drops its count.
    /// </summary>
    public void RemoveActionCount(string actionID) {
        if (mUseCountDict.ContainsKey(actionID)) {
            mUseCountDict.Remove(actionID);
        }
    }

    /// <summary>
    /// Cleans up what the previous action left behind and then rebuilds state for the new one;
    /// Reset must run after the effects are stopped and before the actor is notified, because it
    /// clears actor flags and sets the bounds the actor may read.
    /// </summary>
    private void ResetActionState() {
        StopBGM();

        // A special camera mode entered during the last action is left here, with the camera
        // looking at the battle's enemy again.
        if (InSpecialCameraMode) {
            CameraCon.instance.SetLookAtUnit(Singleton<BattleNormalMgr>.instance.Enemy);
            CameraCon.instance.ResetCameraSetting();
            InSpecialCameraMode = false;
        }

        if (false == mStopTimeScaleByAction)
        {
        }
        else
        {
            // A time scale started by this action's TimeScale event is restored on leaving the
            // action, but only while the battle state is OnGame or Ending.
            if (Singleton<BattleNormalMgr>.instance.State == BattleNormalMgr.EBattleState.OnGame ||
                Singleton<BattleNormalMgr>.instance.State == BattleNormalMgr.EBattleState.Ending) {
                ClientRoot.instance.Client.ResetTimeScale();
            }
            mStopTimeScaleByAction = false;
        }

        for (int i = 0; i < this.mEffectList.Count; ++i) {
            this.mEffectList[i].StopEffect();
        }
        this.mEffectList.Clear();

        this.Reset();

        // Actions with a rotation speed get their turn direction toward the target worked out once
        // at their start.
        if (this.mActiveAction.RotateSpeed != 0) {
            this.RotateAction();
        }

        this.mCachedActor.OnChangeAction(this.mActiveAction);
    }

    public void ProcessActiveAnimation(ProtoBuf.ActionData action, float dirSpeed) {
    }

    public void ProcessActiveAnimation(ProtoBuf.ActionData action) {
        if (action.AnimSlotList.Count == 0 || this.mCachedActor.Get_Animator() == null || this.mCachedActor.Done == false) {
            return;
        }

        // Picks one of the action's animation slots at random for this play.
        ProtoBuf.AnimSlotData animSlot = action.AnimSlotList[UnityEngine.Random.Range(0, action.AnimSlotList.Count - 1)];

        // Blend time and AnimTime are in milliseconds, slot start and end in percent of the clip;
        // with AnimTime 500 over a slot from 0 to 50 the speed is 0.5 / 0.5 = 1.0.
        float blendTime = action.BlendTime * 0.001f;
        float start = animSlot.Start * 0.01f;
        float speed = (action.AnimTime * 0.001f) / ((animSlot.End - animSlot.Start) * 0.01f);

        this.mCachedActor.CrossFade(animSlot.Animation, blendTime, start, speed);
    }

    /// <summary>
    /// Advances the active action by deltaTime milliseconds; interrupts checked every frame,
    /// hit-stop and a due queued link each end the tick early, in that order.
    /// </summary>
    private void TickAction(int deltaTime) {
        if (this.mActiveAction == null) {
            return;
        }

        if (this.ProcessInterruptEveryFrame()) {
            return;
        }

        if (this.ProcessStraighting(ref deltaTime)) {
            return;
        }

        if (this.ProcessQueuedAction(deltaTime)) {
            return;
        }

        int last = 0;
        bool isFinish = false;
        //当前时间大于目标时间
        if (mActionTime + deltaTime > ActionController.GetActionTotalTime(mActiveAction)) {
            last = deltaTime;
            deltaTime = ActionController.GetActionTotalTime(mActiveAction) - mActionTime;
            last -= deltaTime;
            isFinish = true;
        }

        //获取百分比 比如动作时间5s 执行了2秒  2/5 = 0.4
        int nextKey = GetNextKey(deltaTime);

        // Events, attack definitions and interrupt windows are only checked when the key has moved
        // forward, so a step too small to change the key skips them.
        if (nextKey > mActionKey)
        {
            int animTime = 0;
            //循环动作算
            if (nextKey > 100 )
            {
                // In the pose part the key is mapped back over the whole length: with AnimTime
                // 500, PoseTime 300 and key 150 this gives 800 × 150 / 200 = 600 ms.
                animTime = (mActiveAction.AnimTime + mActiveAction.PoseTime) * nextKey / 200;
            }
            else
            { //全程算
                animTime = mActiveAction.AnimTime * nextKey / 100;
            }
            //触发事件Tick
            this.ProcessEventList(nextKey, mActionTime + deltaTime - animTime);
            //触发动作Tick
            this.ProcessHitDefineList(nextKey);
            // An interrupt that links to another action ends the tick here, so time, key and
            // movement are not advanced for the old action.
            if (this.ProcessActionInterruptList(mActionKey, nextKey))
            {
                return;
            }

            // The pose part is entered on the tick that first crosses key 100, and only for
            // actions that have one.
            if (mActiveAction.PoseTime > 0 && mActionKey < 100 && nextKey >= 100 )
            {
                mCachedActor.OnEnterPoseTime();
            }
            mCachedActor.Set_OnHighest(false);
        }

        this.ProcessActionRush(deltaTime * 0.001f);
        // While the LockOnTarget status is on, the actor turns toward its target every tick,
        // smoothed by the action's rotation speed.
        if (mLockOnTarget) {
            this.FaceTargets(0,true);
        }

        if (UseMove) {
            this.ProcessMoving(deltaTime);
        }

        // Time and key are stored only after all checks, so the next tick compares against the
        // values this tick reached.
        this.mActionTime += deltaTime;
        this.mActionKey = nextKey;

        if (isFinish) {
            this.ProcessTickFinish(last);
        }
    }

    private void ProcessIgnoreCollider() {
        // do nothing
    }

    /// <summary>
    /// Chooses what follows a finished action: its default link, or for a dead actor the group's
    /// standing or floor death action unless that is already playing; an empty link leaves the
    /// action in place.
    /// </summary>
    public void ProcessTickFinish(int nextActionTime) {
        if (this.mActiveAction == null || this.mCachedActor == null) {
            return;
        }

        string linkActionID = this.mActiveAction.DefaultLinkActionID;
        string curActionID = this.mActiveAction.AnimID;
        if (this.mCachedActor.IsDead) {
            if (this.HeightState == EHeightStatusFlag.Stand) {
                if (curActionID != mActiveGroup.StandDeath) {
                    linkActionID = this.mActiveGroup.StandDeath;
                }
            }
            else if (this.HeightState == EHeightStatusFlag.Ground) {
                if (curActionID != mActiveGroup.DownDeath) {
                    linkActionID = this.mActiveGroup.DownDeath;
                }
            }
        }
        this.mCachedActor.OnActionCheck(GameActor.EActionCheckEnum.Action_Finish);
        if (string.IsNullOrEmpty(linkActionID) == false) {
            this.ChangeAction(linkActionID, nextActionTime);
        }
    }

    /// <summary>
    /// Builds this tick's local move from the external push, event velocity, rush and vertical
    /// speed, turns it to world space by the actor's orientation and applies it, then updates
    /// vertical speed for gravity.
    /// </summary>
    private bool ProcessMoving(int deltaTime) {
        if (mCachedActor == null) {
            return true;
        }

        if (this.mIgnoreMove) {
            this.mIgnoreMove = false;
            return true;
        }

        // Ticks arrive in milliseconds while velocities are in units per second.
        float dt = deltaTime * 0.001f;

        Vector3 diatance = Vector3.zero;
        diatance += (this.mExternVelocity.GetMove(dt) + this.mMoveVelocity * dt);

        this.ProcessActionMove(ref diatance, dt);

        //角色方向上修正
        float new_x = diatance.x;
        float new_z = diatance.z;

        if (new_x != 0 || new_z != 0) {
            // The XZ move is given relative to the actor's facing, so it is turned by the
            // orientation before being applied.
            Utility.Rotate(ref new_x, ref new_z, mCachedActor.Orientation);
        }

        mCachedActor.Move(new Vector3(new_x, diatance.y, new_z));

        // 竖直：重力
        if (this.mIgnoreGravity == false && ignoreGravityGlobal == false) {
            float G = -this.mGravity * dt;
            // Vertical speed still rising but below one tick of gravity means this tick passes the
            // top of the arc, so the actor is marked as at its highest.
            if (this.mVelocityY > 0 && this.mVelocityY <= -G) {
                this.mCachedActor.Set_OnHighest(true);
            }

            // On the ground vertical speed is reset to a single tick of gravity instead of
            // building up, which keeps a small steady push downward.
            if (this.mCachedActor.OnGround) {
                this.mVelocityY = G;
            }
            else {
                this.mVelocityY += G;
            }
        }

        return true;
    }

    /// <summary>
    /// Moves the actor straight toward its target during a RushToTarget event, at mRushSpd2 for
    /// mRushDuration2 seconds; the tick on which time runs out does not move.
    /// </summary>
    private void ProcessActionRush(float deltaTime) {

        if (this.mRushDuration2 > 0.0f)
        {
            this.mRushDuration2 -=deltaTime;

            if (this.mRushDuration2 > 0.0f)
            {
                Vector3 distance = _GetRushDir2() * mRushSpd2 * deltaTime;

                this.mCachedActor.Move(distance);
            }
        }
    }

    /// <summary>
    /// Adds the rush and vertical parts to the move for one tick, each using constant deceleration
    /// distance v·dt − a·dt²/2.
    /// </summary>
    private void ProcessActionMove(ref Vector3 Distance, float dt) {
        Vector2 rushDistance = Vector2.zero;
        if (mRushStrange > 0) {
            // With speed 5, attenuation 10 and dt 0.1 the tick covers 0.5 − 0.05 = 0.45 units and
            // the speed drops to 4.
            float dist = mRushStrange * dt - mXZAttenuation * dt * dt * 0.5f;
            mRushStrange -= mXZAttenuation * dt;
            mRushStrange = mRushStrange < 0 ? 0 : mRushStrange;
            rushDistance = mRushDirection * dist;

            // When the rush stops, ResetRush also sets vertical speed to zero.
            if (mRushStrange == 0) {
                this.ResetRush();
            }
        }
        Distance.x += rushDistance.x;
        Distance.z += rushDistance.y;

        // Without gravity the vertical move is just speed times time; with gravity the half a·t²
        // term is taken off for this tick.
        if (this.mIgnoreGravity || this.ignoreGravityGlobal) {
            Distance.y += mVelocityY * dt;
        }
        else {
            Distance.y += mVelocityY * dt - this.mGravity * dt * dt * 0.5f;
        }
    }

    /// <summary>
    /// Turns the actor by mDirectSpeed for one tick; it is skipped for bullets and actions with no
    /// rotation speed.
    /// </summary>
    private void ProcessRotating(int deltaTime) {
        if (this.mActiveAction.RotateSpeed == 0 || this.mCachedActor.UnitType == GameDef.EUnitType.Bullet) {
            return;
        }

        this.RotateAction();

        float dt = deltaTime * 0.001f;
        this.mCachedActor.Orientation = this.mCachedActor.Orientation + this.mDirectSpeed * dt;
    }

    /// <summary>
    /// Creates every attack definition whose key has been reached and that has not been created yet
    /// in this action, choosing bullet, warning or normal hit; it returns true when at least one
    /// was created.
    /// </summary>
    private bool ProcessHitDefineList(int nextKey) {
        if (this.mActiveAction.AttackDefList.Count == 0 || this.mHitDefIndex >= this.mActiveAction.AttackDefList.Count) {
            return false;
        }

        bool retValue = false;
        if (this.mHitDefActvied == null) {
            this.mHitDefActvied = new bool[this.mActiveAction.AttackDefList.Count];
        }

        for (int i = 0, max = this.mActiveAction.AttackDefList.Count; i < max; i++) {
            if (this.mHitDefActvied[i]) {
                continue;
            }

            ProtoBuf.AttackDefData data = this.mActiveAction.AttackDefList[i];
            if (data.TriggerTime > nextKey) {
                continue;
            }

            //变量检测
            if (!string.IsNullOrEmpty(data.VariableTypeName) && !CheckVariableType(data)) {
                continue;
            }

            //碰撞实例
            if (data.IsBullet) {
                this.CreateBullet(data, Vector3.zero, this.mActiveAction.AnimID);
            }
            else if (data.IsDodgeEX) {
                this.CreateWarningHitDefine(data, Vector3.zero, this.mActiveAction.AnimID);
            }
            else {
                this.CreateHitDefine(data, Vector3.zero, this.mActiveAction.AnimID);
            }

            this.mHitDefActvied[i] = true;
            retValue = true;
        }

        return retValue;
    }

    /// <summary>
    /// Every variable name reaches the default branch, which logs it and returns false.
    /// </summary>
    private bool CheckVariableType(ProtoBuf.AttackDefData data) {
        bool bRet = true;
        switch (data.VariableTypeName) {
            default: {
                    bRet = false;
                    SingletonMonoBehavior<Logger>.instance.Error("没有处理的攻击定义变量检测 : {0} !\n", data.VariableTypeName);
                    break;
                }
        }
        return bRet;
    }

    //预警伤害
    private bool CreateWarningHitDefine(AttackDefData hit_data, Vector3 position, string action) {
        // Each of these helpers passes the definition, action ID and current skill to the actor's
        // hit definition controller; position is not used.
        this.mCachedActor.OwnerHitDefController.AddWarningHit(hit_data, action, this.CurrentSkill);
        return true;
    }

    //普通伤害
    private bool CreateHitDefine(AttackDefData hit_data, Vector3 position, string action) {
        this.mCachedActor.OwnerHitDefController.AddHit(hit_data, action, this.CurrentSkill);
        return true;
    }

    //弹道伤害
    private bool CreateBullet(AttackDefData hit_data, Vector3 position, string action) {
        this.mCachedActor.OwnerHitDefController.AddBulletHit(hit_data, action, this.CurrentSkill);

        return true;
    }

    /// <summary>
    /// Fires events in order from mEventIndex up to the current key; mEventIndex moves past each
    /// event it reaches, so each event fires at most once per action.
    /// </summary>
    private bool ProcessEventList(int nextKey, int deltaTime) {
        if (this.mActiveAction.EventList.Count == 0 || this.mEventIndex >= this.mActiveAction.EventList.Count) {
            return false;
        }

        bool retValue = false;

        while (this.mEventIndex < this.mActiveAction.EventList.Count) {
            ProtoBuf.ActionEventData data = this.mActiveAction.EventList[this.mEventIndex];
            if (data.TriggerTime > nextKey) {
                break;
            }

            if (this.OnTriggerEvent(data, deltaTime)) {
                this.TriggerEvent(data, deltaTime);

                retValue = true;
            }

            this.mEventIndex++;
        }

        return retValue;
    }

    /// <summary>
    /// The trigger condition check accepts every event.
    /// </summary>
    private bool OnTriggerEvent(ProtoBuf.ActionEventData actionEventData, int deltaTime) {
        //触发条件

        return true;
    }

    /// <summary>
    /// Logs an event type the controller does not carry out, together with the action's ID.
    /// </summary>
    private void UnDoEvent(EEventType eventType) {
        SingletonMonoBehavior<Logger>.instance.Error("没有处理的动作事件 ： {0}  动作： {1}!\n", eventType, this.ActiveAction.AnimID);
    }

    //目标角色动作表里面的  包含特效
    private bool TriggerEvent(ProtoBuf.ActionEventData actionEventData, int deltaTime) {
        // Carries out one timed event of the active action; table values in hundredths are turned
        // into units, and the method always returns false.
        ProtoBuf.EventData data = actionEventData.EventDetailData;

        switch ((EEventType)data.EventType) {
            //特效
            case EEventType.PlayEffect: {
                    SceneArea.EAreaType areaType = (SceneArea.EAreaType)data.AreaTypeID;
                    //区域
                    if (areaType != SceneArea.EAreaType.None && areaType != this.mCachedActor.CurrentAreaType) {
                        break;
                    }

                    Vector3 offset = new Vector3(data.OffsetX * 0.01f, data.OffsetY * 0.01f, data.OffsetZ * 0.01f);
                    Vector3 scale = new Vector3(1f, 1f, 1f) * data.Scale;
                    Vector3 rotate = new Vector3(data.RotateX, data.RotateY, data.RotateZ);

                    int bindMode = data.BindMode;

                    // Effect events come from a pool and are queued to the game event manager
                    // instead of starting here.
                    PlayEffectEvent newEvent = Singleton<GameEventManager>.instance.EffectEventPool.Get();
                    newEvent.Init(data.EffectName, this.mCachedActor, offset, scale, rotate, bindMode, data.StopMode, data.BindGoName);

                    // Stop mode bit 0x02 ties the effect to this action: it is kept so
                    // ResetActionState can stop it when the action ends.
                    if ((data.StopMode & 0x02) == 0x02) {
                        this.mEffectList.Add(newEvent);
                    }
                    Singleton<GameEventManager>.instance.EnQueue(newEvent, true);

                    break;
                }
            //播放特效
            case EEventType.ShowEffect: {
                    SceneArea.EAreaType areaType = (SceneArea.EAreaType)data.AreaTypeID;
                    //区域
                    if (areaType != SceneArea.EAreaType.None && areaType != this.mCachedActor.CurrentAreaType) {
                        break;
                    }

                    Vector3 offset = new Vector3(data.OffsetX * 0.01f, data.OffsetY * 0.01f, data.OffsetZ * 0.01f);
                    Vector3 scale = new Vector3(1f, 1f, 1f) * data.Scale;
                    Vector3 rotate = new Vector3(data.RotateX, data.RotateY, data.RotateZ);

                    int bindMode = data.BindMode;

                    PlayEffectEvent newEvent = Singleton<GameEventManager>.instance.EffectEventPool.Get();
                    // Shown effects always use the bind time stop mode with no bind object name,
                    // whatever the table says.
                    newEvent.Init(data.EffectName, this.mCachedActor, offset, scale, rotate, bindMode, (int)EStopMode.BindTime, string.Empty);

                    Singleton<GameEventManager>.instance.EnQueue(newEvent, true);
                    if ((data.StopMode & 0x02) == 0x02) {
                        this.mEffectList.Add(newEvent);
                    }
                    break;
                }
            case EEventType.HideEffect: {
                    //暂时现在返回特效名和停止类型，一起进行播放
                    this.mCachedActor.RemoveActionCheck(data.EffectName);
                    break;
                }
            //音效
            case EEventType.PlaySound: {
                    SceneArea.EAreaType areaType = (SceneArea.EAreaType)data.AreaTypeID;
                    //区域
                    if (areaType != SceneArea.EAreaType.None && areaType != this.mCachedActor.CurrentAreaType) {
                        break;
                    }

                    this.PlaySound(data.SoundName, data.CheckMatril);
                    break;
                }

            //状态开启
            case EEventType.StatusOn: {
                    this.SwitchStatus(data.StatusName, true);
                    break;
                }
            //状态关闭
            case EEventType.StatusOff: {
                    this.SwitchStatus(data.StatusName, false);
                    break;
                }
            //空间**
            case EEventType.SetVelocity: {
                    // Event velocities replace the current move velocity and clear any external
                    // push; the single axis versions keep the other two axes.
                    this.SetVelocity(data.VelocityX * 0.01f, data.VelocityY * 0.01f, data.VelocityZ * 0.01f);
                    break;
                }
            case EEventType.SetVelocity_X: {
                    this.SetVelocity(data.VelocityX * 0.01f, mMoveVelocity.y, mMoveVelocity.z);
                    break;
                }
            case EEventType.SetVelocity_Y: {
                    this.SetVelocity(mMoveVelocity.x, data.VelocityY * 0.01f, mMoveVelocity.z);
                    break;
                }
            case EEventType.SetVelocity_Z: {
                    this.SetVelocity(mMoveVelocity.x, mMoveVelocity.y, data.VelocityZ * 0.01f);
                    break;
                }
            //角度**
            case EEventType.SetDirection: {
                    this.SetDirection(data.Angle, data.Local);
                    break;
                }
            //脚本**
            case EEventType.ExeScript: {
                    Singleton<ExeScript>.instance.ExeScriptCmd(data.ScriptCmd, this.mCachedActor, null);
                    break;
                }
            //重力**
            case EEventType.SetGravity: {
                    // Gravity set here lasts until the next action change, when Reset reloads it
                    // from the group.
                    this.mGravity = data.Gravity * 0.01f;
                    break;
                }
            //召唤npc**
            case EEventType.AddUnit: {
                    // 召唤怪物暂时不区分战斗内外
                    if (data.UnitID != 0) {
                        // A unit ID of 0 summons nothing; with CheckMatril set the summon is
                        // placed against the locked target instead of the actor.
                        SummonUnitEvent tmpEvent = Singleton<GameEventManager>.instance.SummonUnitEventPool.Get();
                        tmpEvent.Init(data, this.mCachedActor, data.CheckMatril ? this.mCachedActor.LockedTarget : this.mCachedActor, null);
                        Singleton<GameEventManager>.instance.EnQueue(tmpEvent);
                    }
                    break;
                }
            //随机力度方向**
            case EEventType.ForceRushRange: {
                    // Each axis is picked between its minimum and maximum and then the XZ part is
                    // turned by a random angle, so the push goes in a random horizontal direction.
                    float x = UnityEngine.Random.Range(data.MinRushVelocity.Vector3Data_X, data.MaxRushVelocity.Vector3Data_X) * 0.01f;
                    float y = UnityEngine.Random.Range(data.MinRushVelocity.Vector3Data_Y, data.MaxRushVelocity.Vector3Data_Y) * 0.01f;
                    float z = UnityEngine.Random.Range(data.MinRushVelocity.Vector3Data_Z, data.MaxRushVelocity.Vector3Data_Z) * 0.01f;
                    Utility.Rotate(ref x, ref z, UnityEngine.Random.Range(0.0f, 360.0f));
                    this.SetRushVelocity(x, y, z, true);
                    break;
                }
            //移除**
            case EEventType.RemoveMyself: {
                    // Removal is put off to the end of the frame so the current update can finish
                    // before the actor's object is destroyed.
                    ClientRoot.instance.StartCoroutine(RemoveMySelf());
                    break;
                }
            //颜色**
            case EEventType.SetColor: {                    
                    // Colour channels are stored from 0 to 255 and scaled to 0 to 1; the event is
                    // still reported as not carried out.
                    float r = data.ColorRed * 1.0f / 255;
                    float g = data.ColorGreen * 1.0f / 255;
                    float b = data.ColorBlue * 1.0f / 255;
                    Color color = new Color(r, g, b, data.ColorAlpha);
                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            //拾取**
            case EEventType.PickUp: {
                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            //缩放**
            case EEventType.Scale: {
                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            //镜头**
            case EEventType.CameraEffect: {
                    CameraEffectRun(data.CameraID);
                    break;
                }
            case EEventType.ListTargets: {
                    ResetFTtarget();
                    break;
                }
            case EEventType.FaceTargets: {
                    this.FaceTargets(data.FaceType);
                    break;
                }
            case EEventType.Chat: {
                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            case EEventType.SetMaterial: {
                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            case EEventType.FollowParent: {
                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            case EEventType.CameraShake: {
                    if (string.IsNullOrEmpty(data.CameraShakeEffect) == false) {
                        // A named shake effect is played when one is given; otherwise a plain
                        // shake is built from time, frequency and amplitude.
                        Singleton<GameEventManager>.instance.PlayCameraShake(data.CameraShakeEffect, data.LeftTime, data.Amplitude);
                    }
                    else {
                        Singleton<ExeScript>.instance.CameraShake(data.LeftTime, data.Frequence, data.Amplitude);
                    }
                    break;
                }
            case EEventType.SetOutlineSkin: {
                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            case EEventType.ResetNormalSkin: {
                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            case EEventType.ForceRush: {
                    this.SetRushVelocity(data.VelocityX * 0.01f, data.VelocityY * 0.01f, data.VelocityZ * 0.01f, true);
                    break;
                }
            case EEventType.ForceStop: {
                    this.SetForceStopEvent();
                    break;
                }
            case EEventType.NewListTarget: {
                    Vector3 offset = new Vector3();
                    Utility.Vector3_Copy(data.OffsetPoint, ref offset, 0.01f);

                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            case EEventType.ShowSkin: {
                    this.UnDoEvent((EEventType)data.EventType);
                    break;
                }
            //设置杀猪旋转
            case EEventType.SetDirectSpeed: {
                    // Sets a turning speed toward the locked target, with its sign from the cross
                    // product as in RotateAction; without a target nothing changes.
                    GameActor target = this.mCachedActor.LockedTarget;
                    if (target == null) {
                        break;
                    }
                    Vector3 toTarget = this.mCachedActor.Position - target.Position;
                    toTarget.y = 0;
                    toTarget = toTarget.normalized;

                    Vector3 tmp = this.mCachedActor.transform.forward;
                    tmp.y = 0;
                    Vector3 rotateDir = Vector3.Cross(toTarget, tmp);

                    this.mDirectSpeed = data.DirectSpeed * (rotateDir.y < 0 ? -1 : 1) * Mathf.Deg2Rad;

                    break;
                }
            case EEventType.RushToTarget: {
                    //固定时间 0.5秒
                    float velocity = data.VelocityX*0.01f;
                    float d = velocity / 0.5f;
                    mRushSpd2 = d;
                    mRushDuration2 = mRushSpd2 > 0 ? 0.5f : 0;
                    break;
                }
            case EEventType.CameraAnimation: {
                    // Camera table animations run only for the local player's actor.
                    if (this.mCachedActor == Singleton<GameUnitMgr>.instance.Get_LocalPlayer()) {
                        // 启动镜头表动画
                        CameraCon.instance.DoCameraAnimation( data.EffectName, (int)data.ColorTime, true);
                    }
                    break;
                }
            case EEventType.TimeScale:
                {
                    ClientRoot.instance.Client.ScaleTime(data.Scale,data.ScaleTime, data.Level);
                    // AntiCamp marks the time scale as belonging to this action, so it is reset
                    // when the action changes.
                    mStopTimeScaleByAction = data.AntiCamp;
                    break;
                }
            default: {
                    SingletonMonoBehavior<Logger>.instance.Error("Unknow event type : {0}  {1}  {2} !\n", data.EventType, this.ActiveAction.Name, this.mCachedActor.TableID);
                    break;
                }
        }

        return false;
    }

    private FMOD.Studio.EventInstance mAcBgm;
    /// <summary>
    /// Stops any sound already playing, then starts the named event at the actor's position.
    /// </summary>
    public void PlayBGM(string url) {
        StopBGM();

        AcBgm = FMOD_StudioSystem.instance.GetEvent(url);
        if (AcBgm != null && mCachedActor != null) {
            AcBgm.set3DAttributes(FMOD.Studio.UnityUtil.to3DAttributes(mCachedActor.Position));
            AcBgm.start();            
        }
    }

    public void StopBGM() {
        if (AcBgm != null) {
            AcBgm.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            AcBgm.release();
        }
    }

    /// <summary>
    /// Unit direction from the actor's collider center to the target's collider center; centers are
    /// raised by half the box height, and it is zero without a locked target.
    /// </summary>
    private Vector3 _GetRushDir2() {
        GameActor target = this.mCachedActor.LockedTarget;
        if (target == null) {
            return Vector3.zero;
        }

        Vector3 dstTrans = target.Position;
        Vector3 srcTrans = this.mCachedActor.Position;
        dstTrans.y += target.CachedBoxCollider ? target.CachedBoxCollider.size.y * 0.5f : 0;
        srcTrans.y += this.mCachedActor.CachedBoxCollider ? this.mCachedActor.CachedBoxCollider.size.y * 0.5f : 0;
        return (dstTrans - srcTrans).normalized;
    }

    //镜头事件
    private void CameraEffectRun(int CameraID) {
        // An unknown camera ID is ignored.
        ProtoBuf.CameraGroup group = Singleton<ActionSetupController>.instance.GetCameraGroupData(CameraID);
        if (group == null) {
            return;
        }

        CameraCon.instance.AddCameraEffectData(group);
    }

    /// <summary>
    /// Waits until the end of the frame, stops the action's sound and then destroys the actor's
    /// game object.
    /// </summary>
    private IEnumerator RemoveMySelf() {
        yield return new WaitForEndOfFrame();
        this.StopBGM();

        Utility.Destroy(this.mCachedActor.gameObject);
    }

    #region Interrupt

    #region 打断
    #region 受击打断
    //受击打断 主角必须打断 怪物可能不打断 取决于表格
    public bool ProcessHitInterrupt() {
        // Looks for the first enabled interrupt of type Hurted and links to it; OnHit uses a true
        // result to skip its own hit reaction.
        if (this.mActiveAction.InterruptList.Count == 0) {
            return false;
        }

        for (int i = 0, max = this.mActiveAction.InterruptList.Count; i < max; i++) {
            ProtoBuf.ActionInterruptData interrupt = this.mActiveAction.InterruptList[i];

            if (this.GetInterruptEnabled(i) && interrupt.InterruptType == (int)ActionInterruptType.Hurted) {
                this.LinkAction(interrupt);
                return true;
            }
        }

        return false;
    }
    #endregion

    #region 驱动触发打断
    /// <summary>
    /// Links to the first interrupt of the given type whether or not its enabled bit is set.
    /// </summary>
    public bool DoInterrupt(ActionInterruptType interruptType) {
        if (this.mActiveAction.InterruptList.Count == 0) {
            return false;
        }

        for (int i = 0, max = this.mActiveAction.InterruptList.Count; i < max; i++) {
            ProtoBuf.ActionInterruptData interrupt = this.mActiveAction.InterruptList[i];

            if (interrupt.InterruptType == (int)interruptType) {
                this.LinkAction(interrupt);
                return true;
            }
        }

        return false;
    }
    #endregion
    #endregion

    /// <summary>
    /// Returns the linked action of the first interrupt with this skill ID, or an empty string; the
    /// ID is parsed as an integer, so a non-numeric ID throws.
    /// </summary>
    public string CheckSkill(string id) {
        for (int i = 0; i < mActiveAction.InterruptList.Count; ++i) {
            ProtoBuf.ActionInterruptData data = mActiveAction.InterruptList[i];
            if (data.SkillID == int.Parse(id)) {
                return data.ActionID;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Runs when the key moves from preKey to nextKey: it opens and closes interrupt windows that
    /// fall in that range, then tries skill input and condition links; a waiting queued link blocks
    /// all of these.
    /// </summary>
    private bool ProcessActionInterruptList(int preKey, int nextKey) {
        if (this.mQueuedInterrupt != null) {
            return false;
        }

        if (this.mActiveAction.InterruptList.Count == 0) {
            return false;
        }

        for (int i = 0, max = this.mActiveAction.InterruptList.Count; i < max; i++) {
            ProtoBuf.ActionInterruptData interrupt = this.mActiveAction.InterruptList[i];

            //中断开关开启
            if (interrupt.EnableBeginTime != 0 && interrupt.EnableBeginTime > preKey && interrupt.EnableBeginTime <= nextKey) {
                this.mActionInterruptEnabled |= (1 << i);
            }

            //中断开关关闭
            if (interrupt.EnableEndTime != 200 && interrupt.EnableEndTime > preKey && interrupt.EnableEndTime <= nextKey) {
                this.mActionInterruptEnabled &= ~(1 << i);
            }

            //SKTable
            if (interrupt.SkillID != 0 && this.mCachedActor.HasSkillInput(interrupt.SkillID) && this.GetInterruptEnabled(i)) {
                return this.LinkAction(interrupt);
            }
            //按键触发
            if (this.GetInterruptEnabled(i) && interrupt.ConditionInterrupte && this.ProcessActionInterrupt(interrupt)) {
                return true;
            }
        }

        return false;
    }

    //每一桢的检测
    private bool ProcessInterruptEveryFrame() {
        if (this.mQueuedInterrupt != null) {
            return false;
        }

        if (this.mActiveAction.InterruptList.Count == 0) {
            return false;
        }

        for (int i = 0, max = this.mActiveAction.InterruptList.Count; i < max; i++) {
            ProtoBuf.ActionInterruptData interrupt = this.mActiveAction.InterruptList[i];

            if (this.GetInterruptEnabled(i)) {
                if (ProcessActionInterrupt(interrupt)) {
                    return true;
                }
                else if (interrupt.SkillID != 0 && this.mCachedActor.HasSkillInput(interrupt.SkillID)) {
                    return this.LinkAction(interrupt);
                }
            }
        }

        return false;
    }

    //按键生成技能过渡  跨技能的
    private bool ProcessActionInterrupt(ProtoBuf.ActionInterruptData interrupt) {
        // Interrupts that need every condition together with input 1 are not linked by condition
        // checks here.
        if (interrupt.CheckAllCondition && interrupt.IsCheckInput1) {
            return false;
        }

        if (!this.CheckActionInterrupt(interrupt)) {
            return false;
        }

        return this.LinkAction(interrupt);
    }

    #region 动作打断
    /// <summary>
    /// Reads bit idx of the enable mask; entry 3, for example, tests the value 8.
    /// </summary>
    public bool GetInterruptEnabled(int idx) {
        return ((this.mActionInterruptEnabled & (1 << idx)) != 0);
    }

    /// <summary>
    /// In all mode every set flag must hold and a failed scene check returns false; in any mode one
    /// holding flag is enough, and a passing scene check returns true alone, which also happens
    /// when IsSceneCheck is set with none of its sub checks.
    /// </summary>
    public bool CheckActionInterrupt(ProtoBuf.ActionInterruptData interrupt) {
        bool retValue = false;

        if (interrupt.CheckAllCondition) {
            retValue = true;
            retValue = retValue && (!interrupt.CheckHitTarget || this.mCachedActor.OnHitedTarget);
            retValue = retValue && (!interrupt.TouchWall || this.mCachedActor.OnTouchWall);
            retValue = retValue && (!interrupt.TouchGround || this.mCachedActor.OnGround);
            retValue = retValue && (!interrupt.Fall || this.mCachedActor.OnFall);
            retValue = retValue && (!interrupt.OnAir || !this.mCachedActor.OnGround );
            retValue = retValue && (!interrupt.ReachHighest || this.mCachedActor.OnHighest );                       
            retValue = retValue && (!interrupt.DetectVariable || this.DetectVariable(interrupt));
            retValue = retValue && (interrupt.CheckSkillID == 0 || (this.mCurrentSkill != null && this.mCurrentSkill.baseid == interrupt.CheckSkillID));
            retValue = retValue && (interrupt.CheckSkillID == 0 || (this.mCurrentSkill != null && this.mCurrentSkill.baseid == interrupt.CheckSkillID));
            retValue = retValue && (!interrupt.IsCheckGroundDistance || this.mCachedActor.CheckGroundDistance() >= interrupt.CheckOnGroundHeight);
            retValue = retValue && (!interrupt.IsCheckKnockOutEx || this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetInKnockOutEx));
            retValue = retValue && (!interrupt.IsCheckQteInput || this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.CheckQteInput));
            // Character states are passed as a bit flag, so state ID 5 is checked as 32.
            retValue = retValue && (!interrupt.IsCheckSelfState || this.mCachedActor.CheckCharacterState(1<<interrupt.CheckStateID));
            retValue = retValue && (!interrupt.IsCheckRoleSkill || this.mCachedActor.FindRoleSkillID(interrupt.CheckRoleSkillID) != null);
            if(interrupt.IsSceneCheck)
            {
                bool bUse = true;
                bUse = bUse && (interrupt.IsCheckTargetHeight ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetHeight) : true);
                bUse = bUse && (interrupt.IsCheckTargetWorldAngle ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetWorldAngle) : true);
                bUse = bUse && (interrupt.IsCheckTargetDistance ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetDistance) : true);
                bUse = bUse && (interrupt.IsCheckTargetAngle ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetAngle) : true);
                bUse = bUse && (interrupt.IsCheckOwnerAngle ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.OwnerAngle) : true);

                if(bUse == false)
                {
                    return false;
                }
            }
        }
        else {
            retValue = false;
            retValue = retValue || (interrupt.CheckHitTarget && this.mCachedActor.OnHitedTarget);
            retValue = retValue || (interrupt.TouchWall && this.mCachedActor.OnTouchWall);
            retValue = retValue || (interrupt.TouchGround && this.mCachedActor.OnGround);
            retValue = retValue || (interrupt.Fall && this.mCachedActor.OnFall);
            retValue = retValue || (interrupt.ReachHighest && this.mCachedActor.OnHighest);
            retValue = retValue || (interrupt.OnAir && !this.mCachedActor.OnGround);
            retValue = retValue || (interrupt.DetectVariable && this.DetectVariable(interrupt));
            retValue = retValue || (interrupt.CheckSkillID != 0 && this.mCurrentSkill != null && this.mCurrentSkill.baseid == interrupt.CheckSkillID);
            retValue = retValue || (interrupt.IsCheckGroundDistance && this.mCachedActor.CheckGroundDistance() >= interrupt.CheckOnGroundHeight);
            retValue = retValue || (interrupt.IsCheckKnockOutEx && this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetInKnockOutEx));
            retValue = retValue || (interrupt.IsCheckQteInput && this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.CheckQteInput));
            retValue = retValue || (interrupt.IsCheckSelfState && this.mCachedActor.CheckCharacterState(1<<interrupt.CheckStateID));
            retValue = retValue || (interrupt.IsCheckRoleSkill && this.mCachedActor.FindRoleSkillID(interrupt.CheckRoleSkillID) != null);
            if(interrupt.IsSceneCheck)
            {
                bool bUse = true;
                bUse = bUse && (interrupt.IsCheckTargetHeight ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetHeight) : true);
                bUse = bUse && (interrupt.IsCheckTargetWorldAngle ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetWorldAngle) : true);
                bUse = bUse && (interrupt.IsCheckTargetDistance ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetDistance) : true);
                bUse = bUse && (interrupt.IsCheckTargetAngle ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.TargetAngle) : true);
                bUse = bUse && (interrupt.IsCheckOwnerAngle ? this.mCachedActor.SenseTarget(interrupt, (int)ECheckTargetType.OwnerAngle) : true);

                if(bUse)
                {
                    return true;
                }
            }
        }

        return retValue;
    }
    #endregion

    private void ResetFTtarget() {
    }

    /// <summary>
    /// Reads the variable type but accepts every interrupt.
    /// </summary>
    private bool DetectVariable(ProtoBuf.ActionInterruptData interrupt) {
        DetectVariableType detectType = (DetectVariableType)(interrupt.Variable.Variable);

        return true;
    }

    /// <summary>
    /// Switches to the interrupt's action now or queues it until its connect time; it always
    /// returns true, which callers read as having linked, and the BattleRange mode does nothing.
    /// </summary>
    public bool LinkAction(ProtoBuf.ActionInterruptData interrupt) {
        //范围判定
        if (interrupt.ConnectMode == (int)InterruptConnectType.BattleRange) {
        }
        else {
            bool ok = interrupt.ConnectMode == (int)InterruptConnectType.Instantly;
            int curTimeTick = 0;
            if (!ok && ActiveAction != null) {
                //连接时间
                curTimeTick = interrupt.ConnectTime <= 100 ? (ActiveAction.AnimTime * interrupt.ConnectTime / 100) : (ActiveAction.AnimTime + ActiveAction.PoseTime * (interrupt.ConnectTime - 100) / 100);
                if (curTimeTick <= mActionTime) {
                    ok = true;
                }
            }
            this.mCachedActor.OnActionCheck(GameActor.EActionCheckEnum.Action_Interrupt);
            // A new link replaces any link that was already waiting.
            this.mQueuedInterrupt = null;
            if (!ok) {
                mQueuedInterruptTime = curTimeTick;
                mQueuedInterrupt = interrupt;
            }
            else {
                //角色直接使用技能
                if (interrupt.IsCheckRoleSkill) {
                    data_SkillBase sk = this.mCachedActor.FindRoleSkillID(interrupt.CheckRoleSkillID);
                    if (sk != null) {
                        this.ChangeAction(sk.actionId, 0);
                        this.SetSkill(sk);
                    }
                }
                else {
                    this.ChangeAction(interrupt.ActionID, 0);
                    SetSkill(data_SkillBaseManager.instance.Find((uint)interrupt.SkillID));
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Switches to the queued link on the tick that reaches its connect time, passing the time
    /// beyond it to ChangeAction, then clears the queue.
    /// </summary>
    private bool ProcessQueuedAction(int deltaTime) {
        if (this.mQueuedInterrupt == null) {
            return false;
        }

        if (!this.CheckTime(deltaTime)) {
            return false;
        }

        int last = this.mActionTime + deltaTime - mQueuedInterruptTime;
        if (this.mQueuedInterrupt.IsCheckRoleSkill) {
            data_SkillBase sk = this.mCachedActor.FindRoleSkillID(this.mQueuedInterrupt.CheckRoleSkillID);
            if (sk != null) {
                ChangeAction(sk.actionId, last);
                SetSkill(sk);
            }
        }
        else {
            this.ChangeAction(this.mQueuedInterrupt.ActionID, last);
            SetSkill(data_SkillBaseManager.instance.Find((uint)this.mQueuedInterrupt.SkillID));
        }
        this.mQueuedInterrupt = null;
        return true;
    }

    private bool CheckTime(int deltaTime) {
        if (this.mActiveAction == null) {
            return false;
        }

        // True when the tick crosses the connect time, such as time 700 with a 33 ms step against
        // connect time 720, or when the action is at time 0 and the link was queued for 0.
        return (this.mActionTime == 0
                && this.mQueuedInterruptTime == 0) ||
                (this.mActionTime < this.mQueuedInterruptTime
                && (this.mActionTime + deltaTime) >= this.mQueuedInterruptTime);
    }
    #endregion

    #region 顿帧
    /// <summary>
    /// Hit-stop: while time is left the tick does nothing; when it runs out the actor's pitch and
    /// roll are zeroed, the actor is told, and the overshoot becomes this tick's step, so 30 ms
    /// left with a 50 ms step resumes with 20 ms.
    /// </summary>
    private bool ProcessStraighting(ref int deltaTime) {
        if (this.mStraightTime <= 0) {
            return false;
        }

        this.mStraightTime -= deltaTime;
        if (this.mStraightTime > 0) {
            return true;
        }

        Vector3 euler = this.mCachedActor.transform.eulerAngles;
        euler.x = euler.z = 0;

        this.mCachedActor.transform.eulerAngles = euler;
        this.mCachedActor.EndStaight();

        deltaTime = -this.mStraightTime;

        return false;
    }

    /// <summary>
    /// Any running hit-stop is ended first; the new time is scaled by the group's StraightModify,
    /// and a time of 0 or less leaves none running.
    /// </summary>
    public void SetStraightTime(int time) {
        if (this.mStraightTime > 0) {
            this.mCachedActor.EndStaight();
        }

        if (time > 0) {
            this.mStraightTime = (int)(time * this.ActiveGroup.StraightModify);
            if (this.mStraightTime > 0) {
                this.mCachedActor.BeginStaight();
            }
        }
    }
    #endregion

    #region 速度设置
    /// <summary>
    /// The push is scaled per axis by the group's LashModifier and lasts time seconds, replacing
    /// any earlier push.
    /// </summary>
    public void SetExternVelocity(float x, float y, float z, float time) {
        Vector3 coef = new Vector3();
        Utility.Vector3_Copy(this.ActiveGroup.LashModifier, ref coef, 1);

        this.mExternVelocity.mVelocity.Set(x, y, z);
        this.mExternVelocity.mVelocity.Scale(coef);

        this.mExternVelocity.TotalTime = time;
    }

    //增量(X,Z)
    public void SetRushVelocity(float x, float y, float z,bool bEvent) {
        if(x == 0.0f && y == 0.0f && z == 0.0f){
            return;
        }

        this.mRushVelocity.x += x;
        this.mRushVelocity.y += z;
        this.mVelocityY += y;

        this.mRushStrange = Vector2.Distance(this.mRushVelocity, Vector2.zero);
        this.mRushDirection = this.mRushVelocity.normalized;

        SingletonMonoBehavior<Logger>.instance.Log("add rush:({0},{1},{2}), dir:{3}", x, y, z, this.mRushVelocity);

        // Pushes from events are also added to mEventRushDirection so a later ForceStop can take
        // them back out.
        if(bEvent)
        {
            this.mEventRushDirection += this.mRushDirection;
        }
    }

    /// <summary>
    /// Removes the part of the rush that came from events by projecting the current rush velocity
    /// on the difference between the rush direction and the summed event directions; when they
    /// match, the whole rush stops.
    /// </summary>
    public void SetForceStopEvent() {
        if(this.mRushStrange <= 0.0f)
        {
            return;
        }

        Vector2 tmpDir = this.mRushDirection - this.mEventRushDirection;
        if(tmpDir.sqrMagnitude <= 0.00001f)
        {
            this.ResetRush();
            return;
        }

        Vector2 tmpVelocity = this.mRushDirection * this.mRushStrange;
        this.mRushVelocity = tmpDir * Vector2.Dot(tmpVelocity, tmpDir);
        this.mRushStrange = Vector2.Distance(this.mRushVelocity, Vector2.zero);
        this.mRushDirection = this.mRushVelocity.normalized;

        SingletonMonoBehavior<Logger>.instance.Log("dec rush:{0}, dir:{1}", this.mEventRushDirection, this.mRushVelocity);
    }

    private void SetVelocity(float x, float y, float z) {
        this.mExternVelocity.Init();
        this.mMoveVelocity.Set(x, y, z);
    }

    /// <summary>
    /// Clears the XZ rush, the event part and the vertical speed together.
    /// </summary>
    private void ResetRush() {
        this.mRushVelocity = Vector2.zero;
        this.mRushDirection = Vector2.zero;
        this.mEventRushDirection = Vector2.zero;
        this.mRushStrange = 0.0f;
        this.mVelocityY = 0;
    }
    #endregion

    #region 受击
    //这个可能是我被碰撞的
    public bool OnHit(ActionCommon.EHitResultType HitResult, HitDefinition hitdef, bool remoteAttacks = false) {
        string linkActionID = string.Empty;

        bool isForceProcess = true;

        switch (this.mHeightState) {
            case EHeightStatusFlag.None: {
                    isForceProcess = false;
                    break;
                }
            case EHeightStatusFlag.Stand: {
                    switch (HitResult) {
                        case EHitResultType.StandHit: {
                                linkActionID = this.ActiveGroup.StandStandHit;
                                break;
                            }
                        case EHitResultType.KnockBack: {
                                linkActionID = this.ActiveGroup.StandKnockBack;
                                break;
                            }
                        case EHitResultType.DiagUp: {
                                linkActionID = this.ActiveGroup.StandDiagUp;
                                break;
                            }
                        case EHitResultType.KnockOut: {
                                linkActionID = this.ActiveGroup.StandKnockOut;
                                break;
                            }
                        case EHitResultType.KnockDown: {
                                linkActionID = this.ActiveGroup.StandKnockDown;
                                break;
                            }
                        case EHitResultType.KnockOutEx: {
                                linkActionID = this.ActiveGroup.StandKnockOutEx;
                                break;
                            }
                        case EHitResultType.QTEHit: {
                                linkActionID = this.ActiveGroup.QTEStandBehit;
                                break;
                            }
                        default: {
                                break;
                            }
                    }
                    break;
                }
            case EHeightStatusFlag.Ground: {
                    switch (HitResult) {
                        case EHitResultType.StandHit: {
                                linkActionID = this.ActiveGroup.FloorStandHit;
                                break;
                            }
                        case EHitResultType.KnockBack: {
                                linkActionID = this.ActiveGroup.FloorKnockBack;
                                break;
                            }
                        case EHitResultType.DiagUp: {
                                linkActionID = this.ActiveGroup.FloorDiagUp;
                                break;
                            }
                        case EHitResultType.KnockOut: {
                                linkActionID = this.ActiveGroup.FloorKnockOut;
                                break;
                            }
                        case EHitResultType.KnockDown: {
                                linkActionID = this.ActiveGroup.FloorKnockDown;
                                break;
                            }
                        case EHitResultType.KnockOutEx: {
                                linkActionID = this.ActiveGroup.FloorKnockOutEx;
                                break;
                            }
                        case EHitResultType.QTEHit: {
                                linkActionID = this.ActiveGroup.QTEFloorBehit;
                                break;
                            }
                        default: {
                                break;
                            }
                    }
                    break;
                }
            case EHeightStatusFlag.LowAir: {
                    switch (HitResult) {
                        case EHitResultType.StandHit: {
                                linkActionID = this.ActiveGroup.AirStandHit;
                                break;
                            }
                        case EHitResultType.KnockBack: {
                                linkActionID = this.ActiveGroup.AirKnockBack;
                                break;
                            }
                        case EHitResultType.DiagUp: {
                                linkActionID = this.ActiveGroup.AirDiagUp;
                                break;
                            }
                        case EHitResultType.KnockOut: {
                                linkActionID = this.ActiveGroup.AirKnockOut;
                                break;
                            }
                        case EHitResultType.KnockDown: {
                                linkActionID = this.ActiveGroup.AirKnockDown;
                                break;
                            }
                        case EHitResultType.KnockOutEx: {
                                linkActionID = this.ActiveGroup.AirKnockOutEx;
                                break;
                            }
                        case EHitResultType.QTEHit: {
                                linkActionID = this.ActiveGroup.QTEAirBehit;
                                break;
                            }
                        default: {
                                break;
                            }
                    }
                    break;
                }
            default: {
                    break;
                }
        }

        if (this.ProcessHitInterrupt()) {
            return false;
        }

        if (string.IsNullOrEmpty(linkActionID) == false) {
            this.ChangeAction(linkActionID, 0);
        }

        return isForceProcess;
    }

    #region 判定范围
    //Warning 测试用
    public void ShowListTargetRange(float MaxRadius, float ListAngle) {
        // Replaces any earlier debug cylinder; it is scaled to a diameter of twice the radius, 3
        // units high and turned to the actor's facing.
        this.mListFrameLifeTime = 0;
        if (this.mListFrame != null) {
            GameObject.Destroy(this.mListFrame);
        }
        this.mListFrame = Utility.Instantiate(Resources.Load("ListCylinder")) as GameObject;
        this.mListFrame.transform.position = this.mCachedActor.transform.position;
        this.mListFrame.transform.localScale = new Vector3(MaxRadius * 2, 3.0f, MaxRadius * 2);
        this.mListFrame.transform.rotation = Quaternion.Euler(0.0f, this.mCachedActor.Orientation * Mathf.Rad2Deg, 0.0f);
        TriMaker.MakeListTargetTri(this.mListFrame, ListAngle, 0);
    }
    #endregion

    #region 方向
    /// <summary>
    /// Turns the actor toward the locked target, or toward the last remembered target if none is
    /// locked now; dead targets are ignored.
    /// </summary>
    private void FaceTargets(int faceType, bool lerp = false) {
        if (this.mCachedActor.LockedTarget) {
            this.mFTtarget = this.mCachedActor.LockedTarget;
        }

        if (this.mFTtarget && this.mFTtarget.IsDead == false) {
            float x = this.mFTtarget.transform.position.x - this.mCachedActor.transform.position.x;
            float z = this.mFTtarget.transform.position.z - this.mCachedActor.transform.position.z;

            // Atan2 of x over z gives the heading measured from the +z axis, which is how
            // Orientation is stored, in radians.
            float dirTo = Mathf.Atan2(x, z);

            float dirFrom = this.mCachedActor.Orientation * Mathf.Rad2Deg;
            float dirToTarget = dirTo * Mathf.Rad2Deg;

            // The lerp amount is rotation speed times frame time, so speed 10 at 0.02 s goes a
            // fifth of the way each frame; without lerp or speed the actor snaps to face the
            // target.
            float calcDir = Mathf.LerpAngle(dirFrom, dirToTarget, this.mActiveAction.RotateSpeed * Time.deltaTime);
            this.mCachedActor.Orientation = lerp && this.mActiveAction.RotateSpeed > 0 ? calcDir * Mathf.Deg2Rad : dirTo;
        }
    }

    #endregion

    private void PlaySound(string soundName, bool checkMaterial) {
        FMOD_StudioSystem.instance.PlayOneShot(soundName, mCachedActor.Position);
    }
    #endregion

    #region 设置朝向
    /// <summary>
    /// The angle is in degrees; local adds it to the current facing, otherwise it sets the facing
    /// outright.
    /// </summary>
    private void SetDirection(int angle, bool local) {
        float toDir = Mathf.Deg2Rad * angle;
        this.mCachedActor.Orientation = local ? this.mCachedActor.Orientation + toDir : toDir;
    }
    #endregion

    /// <summary>
    /// Sets the named status from an action event; names not listed here are ignored.
    /// </summary>
    public void SwitchStatus(string name, bool checkStatus) {
        switch (name) {
            case @"CanRotate": {
                    this.mCanRotate = checkStatus;
                    break;
                }
            case @"IgnoreGravity": {
                    this.mIgnoreGravity = checkStatus;
                    break;
                }
            case @"CanMove": {
                    Debug.Log("can move :" + checkStatus);
                    this.mCachedActor.CanMove = checkStatus;
                    break;
                }
            case @"CanHurt": {
                    this.mCanHurt = checkStatus;
                    break;
                }
            case @"CanControl": {
                    this.mCanControl = checkStatus;
                    break;
                }
            case @"IsGOD": {
                    this.mIsGod = checkStatus;
                    break;
                }
            case @"FaceTarget": {
                    this.mFaceTarget = checkStatus;
                    break;
                }
            case @"Bounce": {
                    this.IsBounce = checkStatus;
                    break;
                }
            case @"KnockOutEx": {
                    this.IsKnockOutEx = checkStatus;
                    break;
                }
            case @"DodgeEx": {
                    this.IsDodgeEx = checkStatus;
                    break;
                }
            case @"CheckQte": {
                    this.TestingQte = checkStatus;
                    break;
                }
            case @"Qte": {
                    if (checkStatus) {
                        // 修正，调用角色进入qte
                        mCachedActor.EnterMainQTEMode(Vector3.zero,false);
                    }
                    else 
                    {
                        mCachedActor.ExitMainQTEMode();
                    }
                    break;
                }
            case @"LockOnTarget": {
                    this.mLockOnTarget = checkStatus;
                    break;
                }
            case @"CheckMove": {
                    this.UseMove = checkStatus;
                    break;
                }
            default: {
                    break;
                }
        }
    }

    private float mRushDuration2 = 0f;
    private float mRushSpd2 = 0f;

    /// <summary>
    /// Returns the larger magnitude with the sign of a, so a = -2 and b = 3 give -3.
    /// </summary>
    private float GetMaxVelocity(float a, float b) {
        float Max = Mathf.Max(Mathf.Abs(a), Mathf.Abs(b));
        if (a < 0)
            return -Max;
        return Max;
    }

    /// <summary>
    /// Shows or hides a debug box matching the current bounds, based on SHOW_BOUNDING.
    /// </summary>
    private void ProcessDebugBounding() {
        if (this.mActiveAction == null) {
            return;
        }

        if (SHOW_BOUNDING) {
            if (this.mDebugBounding == null) {
                this.mDebugBounding = GameObject.Instantiate(Resources.Load("Bounding")) as GameObject;
                this.mDebugBounding.name = "_DebugBounding";
            }

            if (this.mDebugBounding != null) {
                float offsetX = this.mActiveAction.CollisionOffsetX;
                float offsetY = this.mActiveAction.CollisionOffsetY;
                float offsetZ = this.mActiveAction.CollisionOffsetZ;
                // With the shared bound the collision offsets are used, otherwise the bounding
                // offsets.
                if (!this.mActiveAction.UseCommonBound) {
                    offsetX = this.mActiveAction.BoundingOffsetX;
                    offsetY = this.mActiveAction.BoundingOffsetY;
                    offsetZ = this.mActiveAction.BoundingOffsetZ;
                }

                Vector3 size = new Vector3(this.Bounding.x, this.Bounding.y, this.Bounding.z);
                Vector3 center = new Vector3(offsetX, offsetY, offsetZ) * 0.01f;
                // The box is raised by half its height so it stands on the actor's feet instead of
                // being centered on them.
                center.y += size.y / 2;

                Transform boundingTrans = this.mDebugBounding.transform;
                boundingTrans.parent = this.mCachedActor.transform;
                boundingTrans.localPosition = center;
                boundingTrans.localRotation = Quaternion.identity;
                boundingTrans.localScale = size;
            }
        }
        else if (this.mDebugBounding != null) {
            Utility.Destroy(this.mDebugBounding);
            this.mDebugBounding = null;
        }
    }

    /// <summary>
    /// Turns the time after this step into a key: 0 to 100 through AnimTime, 100 to 200 through
    /// PoseTime, and 200 at or past the end; AnimTime 500 at 200 ms gives 40, and PoseTime 300 at
    /// 650 ms gives 150.
    /// </summary>
    private int GetNextKey(int deltaTime) {
        if (this.mActiveAction == null) {
            return -1;
        }
        int curTime = this.mActionTime + deltaTime;
        if (curTime <= this.mActiveAction.AnimTime)
        {
            //前置动作
            return curTime * 100 / this.mActiveAction.AnimTime;
        }

        if (curTime >= GetActionTotalTime(mActiveAction))
        {
            //模拟Event 表里面那种事件叫EndFinishEvent
            return 200;
        }

        //后置动作
        int post = curTime - this.mActiveAction.AnimTime;
        return 100 + (post * 100 / this.mActiveAction.PoseTime);
    }

    /// <summary>
    /// Linear search of the group's actions by AnimID; it gives -1 for a null group or an unknown
    /// ID.
    /// </summary>
    public static int GetActionIndex(ProtoBuf.ActionGroupData data, string name) {
        if (data == null) {
            return -1;
        }

        for (int i = 0; i < data.ActionDataList.Count; i++) {
            if (data.ActionDataList[i].AnimID == name) {
                return i;
            }
        }
        return -1;
    }

    //总时间
    public static int GetActionTotalTime(ProtoBuf.ActionData data) {
        return data.AnimTime + data.PoseTime;
    }

    //同步后都会乘100
    public static void Decode(int x, int y, int z, short dir, ref Vector3 pos, ref float rotate) {
        pos.x = x * 0.01f;
        pos.y = (y + 1) * 0.01f;
        pos.z = z * 0.01f;
        rotate = DecodeRotate(dir);
    }

    public static float DecodeRotate(short dir) {
        return dir * Mathf.Deg2Rad;

    }

    //Warning四舍五入
    public static void Encode(Vector3 pos, float rotate, ref int x, ref int y, ref int z, ref short dir) {
        // Adding 0.5 before the cast rounds positive values to the nearest hundredth, so 1.236
        // becomes 124.
        x = (int)(pos.x * 100 + 0.5f);
        y = (int)(pos.y * 100 + 0.5f);
        z = (int)(pos.z * 100 + 0.5f);
        dir = EncodeRotate(rotate);
    }

    public static short EncodeRotate(float rotate) {
        // The heading is sent in whole degrees, so 1.0 radian becomes 57.
        return (short)(rotate * Mathf.Rad2Deg + 0.5f);
    }

    #region Pool
    public void Create() {
        this.enabled = true;
    }

    public void New() {
        this.enabled = true;
    }

    public void Delete() {
        this._ResetValue();
    }
    #endregion

    /// <summary>
    /// Returns the instance to its pooled state; the sound is stopped first while its handle is
    /// still held, and the actor link and AI listener are dropped.
    /// </summary>
    private void _ResetValue() {
        StopBGM();
        this.mDebugBounding = null;

        this.mActiveAction = null;
        this.mNextAction = null;
        this.mActiveGroup = null;
        this.mTotalTime = 0;
        this.mActionChange = false;
        this.mStraightTime = 0;
        this.mActionTime = 0;
        this.mActionKey = -1;

        this.mBounding = Vector3.one;

        this.mQueuedInterrupt = null;
        this.mQueuedInterruptTime = 0;
        this.mActionInterruptEnabled = 0;

        this.mHeightState = EHeightStatusFlag.None;


        this.mEventIndex = 0;
        this.mIgnoreMove = false;
        this.mExternVelocity = new ExternVelocity();
        this.mMoveVelocity = Vector3.zero;

        this.mHitDefIndex = 0;
        this.mHitDefActvied = null;

        this.mCurrentGroupIdx = 0;

        this.mCurrentSkill = null;


        this.mFTtarget = null;

        this.mVelocityY = 0.0f;
        this.mGravity = 22.0f;

        this.mIgnoreGravity = false;
        ignoreGravityGlobal = false;

        mStopTimeScaleByAction = false;

        this.mActiveActionIndex = string.Empty;

        this.mRushVelocity = Vector2.zero;
        this.mRushStrange = 0;
        this.mRushDirection = Vector2.zero;
        this.mEventRushDirection = Vector2.zero;
        this.mDirectSpeed = 0;

        this.mXZAttenuation = 0.0f;

        this.mCanRotate = true;

        this.mListFrame = null;
        this.mListFrameLifeTime = 0.0f;

        this.mCanHurt = false;
        this.mCanControl = false;
        this.mIsGod = false;
        this.mIsBounce = false;
        this.mFaceTarget = false;
        this.mIsKnockOutEx = false;

        this.mAiListener = null;

        this.mRushDuration2 = 0.0f;
        this.mRushSpd2 = 0.0f;

        this.mUseCountDict.Clear();

        this.mEffectList.Clear();

        this.mMissChecked = false;

        this.mTestingQte = false;

        this.mCachedActor = null;
        this.mLockOnTarget = false;
        this.mUseMove = true;
        this.mAcBgm = null;
        this.mMoveMode = 0;

        this.enabled = false;
        MoveMode = 0;
        AcBgm = null;
        UseMove = true;
        TestingQte = false;
        IsDodgeEx = false;
        UnBindAI();
        InSpecialCameraMode = false;
        IsKnockOutEx = false;
        IsBounce = false;
        IgnoreGravity = false;
        IgnoreGravityGlobal = false;
        ActiveActionIndex = string.Empty;
    }

    public static bool SHOW_BOUNDING = false;
}
