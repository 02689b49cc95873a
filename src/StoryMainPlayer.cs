/*
 * Drives the main character on the story map as a pooled object. Attach binds a root GameObject,
 * and ChangeRoleID looks up the role table and loads its model by prefab name. _OnLoadedModel then
 * parents the model, copies its collider shape onto the root and wires up a StoryMoveController
 * that points back to this player. MoveTo blocks further moves until MoveEnd re-enables them,
 * plays idle and fires a one-shot callback. The arrival methods spend turns and may auto-visit a
 * city, and Delete destroys the model and root through Reset.
 */
using System;
using UnityEngine;

using static Utility;

/// <summary>
/// 表示一个主角。
/// </summary>
public class StoryMainPlayer : IPoolable, IActionUnit, IAnimator
{
    /// <summary>
    /// 角色的模型。
    /// </summary>
    [NonSerialized]
    public GameObject Model;

    /// <summary>
    /// 对应的角色表格。
    /// </summary>
    [NonSerialized]
    public data_RoleBase RoleTable;

    /// <summary>
    /// Unity 动画状态机。
    /// </summary>
    [NonSerialized]
    public Animator UnityAnimator;

    /// <summary>
    /// 角色控制器。
    /// </summary>
    [NonSerialized]
    public CharacterController UnityCharacterController;

    /// <summary>
    /// 行动控制器。
    /// </summary>
    [NonSerialized]
    public SimpleActionController ActionControl;

    /// <summary>
    /// 对应的实体。
    /// </summary>
    [NonSerialized]
    public GameObject gameObject;

    /// <summary>
    /// 移动结束后的回调函数。
    /// </summary>
    private Utility.VoidDelegate _owner_MoveEndCallback;

    /// <summary>
    /// 缓存的 transform。
    /// </summary>
    private Transform _cachedTransform;

    /// <summary>
    /// 移动控制器。
    /// </summary>
    [NonSerialized]
    public StoryMoveController MoveControl;

    /// <summary>
    /// 表格的 ID。
    /// </summary>
    [NonSerialized]
    public int TableId = -1;

    /// <summary>
    /// 是否可以点击。
    /// </summary>
    private bool _canClick = true;

    /// <summary>
    /// CrossFade plays these two states: idle once a model is set and after each move, run while
    /// moving. A state the controller lacks is skipped without error.
    /// </summary>
    private const string IdleAnim = "idle_ground";
    private const string RunAnim = "run";

    /// <summary>
    /// 行走速度。
    /// </summary>
    public float MoveSpeed { get; set; }
    /// <summary>
    /// Shares its backing field with MoveTo's endCallback, so assigning it between MoveTo and
    /// MoveEnd replaces the callback MoveTo stored.
    /// </summary>
    public Utility.VoidDelegate MoveEndCallback
    {
        get { return _owner_MoveEndCallback; }
        set { _owner_MoveEndCallback = value; }
    }

    #region IPoolable

    /// <summary>
    /// 创建。
    /// </summary>
    public void Create()
    {

    }

    /// <summary>
    /// 新建。
    /// </summary>
    public void New()
    {

    }

    /// <summary>
    /// 销毁。
    /// </summary>
    public void Delete()
    {
        // Returning to the pool tears everything down, so a reused instance must be attached and
        // given a role again.
        Reset();
    }

    /// <summary>
    /// 附加对象。
    /// </summary>
    /// <param name="go">要附加的对象.</param>
    public void Attach(GameObject go)
    {
        // Must come before ChangeRoleID, because _SetModel writes this transform's scale and
        // _OnLoadedModel uses gameObject. Every attach also resets MoveSpeed to 10.
        gameObject = go;
        _cachedTransform = go.transform;
        MoveSpeed = 10;
    }

    #endregion

    /// <summary>
    /// 重置。
    /// </summary>
    private void Reset()
    {
        _cachedTransform = null;
        RoleTable = null;
        UnityAnimator = null;
        UnityCharacterController = null;
        ActionControl = null;

        Utility.Destroy(Model);
        Utility.Destroy(gameObject);

        gameObject = null;
        MoveControl = null;
    }

    /// <summary>
    /// 改变玩家的角色ID。
    /// </summary>
    /// <param name="tableId">表格id.</param>
    public void ChangeRoleID(uint tableId)
    {
        // An unknown id only logs an error, and the previous TableId, RoleTable and animator stay
        // as they were.
        data_RoleBase table = data_RoleBaseManager.instance.Find(tableId);

        if (table == null)
        {
            Logger.instance.Error("错误的角色ID ：{0}!\n", tableId);
            return;
        }

        TableId = (int)tableId;
        RoleTable = table;
        // Until _SetModel supplies a new animator, CrossFade does nothing. With an empty roleModel
        // the animator stays null.
        UnityAnimator = null;

        if (string.IsNullOrEmpty(table.roleModel))
            return;

        GD.ResouceSystem.ResourceCenter.instance.LoadPrefab(
            table.roleModel, _OnLoadedModel
        );
    }

    /// <summary>
    /// 每帧更新。
    /// </summary>
    public void OnUpdate(float deltaTime)
    {
        // With no ActionControl assigned, the per-frame update does nothing.
        if (ActionControl != null) ActionControl.OnUpdate(deltaTime);
    }

    /// <summary>
    /// 模型加载完毕后的处理。
    /// </summary>
    private void _OnLoadedModel(GameObject model)
    {
        _SetModel(model);
        // _SetModel ignores a null prefab, so Model is null here only if no model has ever been
        // set. In that case the controller, layer and move setup is skipped and MoveTo stays
        // disabled.
        if (Model == null) return;
        _SetCharacterController();
        Utility.SetObjectLayer(gameObject, LayerMask.NameToLayer("Unit"));
        MoveControl = Utility.ScriptGet<StoryMoveController>(gameObject);
        // This back-reference lets the move controller reach the player.
        MoveControl.Player = this;
    }

    /// <summary>
    /// 开始默认的动作组。
    /// </summary>
    private void StartDefaultActionGroup()
    {
        uint id = 0;

        // Example: actionId 5 gives ChangeActionGroup(5, roleId), and actionId 0 gives
        // ChangeActionGroup(0, roleId).
        id = RoleTable.actionId;

        if (id != 0) ActionControl.ChangeActionGroup((int)id, (int)RoleTable.roleId);
        else ActionControl.ChangeActionGroup(0, (int)RoleTable.roleId);
    }

    /// <summary>
    /// 设置模型。
    /// </summary>
    /// <param name="model">模型.</param>
    private void _SetModel(GameObject model)
    {
        // A null or identical model returns early, so passing the current model again never
        // destroys it.
        if (model == null) return;

        if (model == Model) return;

        if (Model != null)
        {
            // The old model is destroyed before being replaced, so only one model hangs under the
            // root.
            Utility.Destroy(Model);
        }

        Model = model;
        // 缩放
        _cachedTransform.localScale = Model.transform.localScale;
        // IndentityChild必须在缩放值还原之后调用。
        Utility.SetIdentityChild(_cachedTransform, Model.transform);
        // 动画状态机
        UnityAnimator = Model. GetComponent<Animator>();
        // Every new model starts in idle with a 0.3 s blend.
        CrossFade(IdleAnim, blendtime: 0.3f, normalizedTime: 0, curAnimTime: 0);
    }

    /// <summary>
    /// 设置角色控制器。
    /// </summary>
    private void _SetCharacterController()
    {
        CharacterController modelController = Model.GetComponent<CharacterController>();
        CharacterController selfController = Utility.ScriptGet<CharacterController>(gameObject);

        if (modelController != null)
        {
            // The model's own controller is disabled so that only the root's controller collides.
            // Its shape is copied to the root, and without one the root keeps its existing
            // settings.
            modelController.enabled = false;

            selfController.center = modelController.center;
            selfController.radius = modelController.radius;
            selfController.height = modelController.height;
            selfController.skinWidth = modelController.skinWidth;
            selfController.stepOffset = modelController.stepOffset;
            selfController.slopeLimit = modelController.slopeLimit;
        }

        UnityCharacterController = selfController;
    }

    #region IActionUnit

    // 变换.
    public Transform transform { get { return _cachedTransform; } }

    /// <summary>
    /// The player acts as its own IAnimator, so animation requests from the action system go
    /// through CrossFade.
    /// </summary>
    public IAnimator Animator { get { return this; } }

    // 攻击检测器
    public ISkillDetector SkillDetector
    {
        get
        {

            // Shared empty detectors are returned, while MotionDetector returns null, so callers
            // must handle null there.
            return ActionSystemPool.EmptySkllDetector;
        }
    }

    // 运动检测器.
    public IMotionDetector MotionDetector
    {
        get { return null; }
    }

    // 环境感知.
    public ISenseDetector SenseDetector
    {
        get
        {

            return ActionSystemPool.EmptySenseDetector;
        }
    }

    public IStateDetector StateDetector
    {
        get
        {

            return ActionSystemPool.EmptyStateDetector;
        }
    }

    // 动作插值时间结束.
    public void OnEnterPoseTime() { }

    // 直线移动结束.
    public void EndStaight() { }

    #endregion // IActionUnit


    /// <summary>
    /// 播放指定的动画
    /// </summary>
    /// <param name="name">动画名.</param>
    /// <param name="blendtime">插值时间.</param>
    /// <param name="normalizedTime">播放的动画被归一化时间.</param>
    /// <param name="curAnimTime">当前动作切换时间.</param>
    public void CrossFade(string name, float blendtime = 0.3f, float normalizedTime = 0f, float curAnimTime = 0f)
    {
        // Calls made before a model is loaded are ignored.
        if (UnityAnimator == null) return;

        int hashVal = UnityEngine.Animator.StringToHash(name);

        // Only base layer 0 is checked and played, and normalizedTime sets where the target state
        // starts.
        if (UnityAnimator.HasState(0, hashVal))
        {
            UnityAnimator.CrossFade(name, blendtime, 0, normalizedTime);
        }
    }

    /// <summary>
    /// 玩家到点。
    /// </summary>
    public void ArriveToStronghold(Stronghold hold)
    {
        // This overload does not update StayStronghold. The unclear path therefore reads the city
        // params of the current StayStronghold while visiting hold.
        if (!hold.Clearup)
        {
            _ArriveToUnClearStronghold(hold);
        }
        else
        {
            _ArriveToClearupStronghold(hold);
        }
    }

    public void ArriveToTargetStronghold(Stronghold hold)
    {
        // StayStronghold is set first so that the arrival handling below reads hold's own params.
        StoryManager.instance.StayStronghold = hold;
        if (!hold.Clearup)
        {
            _ArriveToUnClearStronghold(hold);
        }
        else
        {
            _ArriveToClearupStronghold(hold);
        }

    }

    /// <summary>
    /// 移动结束后的处理。
    /// </summary>
    public void MoveEnd()
    {
        // Clearing this flag lets MoveTo accept the next move.
        _canClick = true;
        CrossFade(IdleAnim, blendtime: 0.3f, normalizedTime: 0, curAnimTime: 0);
        if (_owner_MoveEndCallback != null)
        {
            Utility.VoidDelegate callback = _owner_MoveEndCallback;
            // Cleared before invoking so the callback fires once per move and a later MoveEnd
            // without a new MoveTo does not repeat it.
            MoveEndCallback = null;
            callback();
        }
    }


    /// <summary>
    /// 到达未清扫的据点的处理。
    /// </summary>
    /// <param name="hold">据点.</param>
    private void _ArriveToUnClearStronghold(Stronghold hold)
    {
        // 花费指定的回合数
        StoryManager.instance.DoTurn(Global.GlobalSetup.storyMoveCityCostTime);
        // 根据“到达时自动访问”参数的值执行到达后的动作。
        data_StoryCityParam paramTable = StoryManager.instance.GetStoryCityParamTable(StoryManager.instance.StayStronghold, -1);
        // The turn cost is always spent, but a visit happens only when a param row exists and its
        // autoVisit is above 0.
        if (paramTable != null && paramTable.autoVisit > 0)
            StoryManager.instance.VisitCity(hold);
    }

    /// <summary>
    /// 到达已清扫的据点的处理。
    /// </summary>
    /// <param name="hold">据点.</param>
    private void _ArriveToClearupStronghold(Stronghold hold)
    {
    }


    /// <summary>
    /// 向目标据点移动。
    /// </summary>
    /// <param name="hold">目标据点.</param>
    public void MoveTo(Stronghold hold, Utility.VoidDelegate endCallback = null)
    {
        // Returns early when no model has loaded, a move is in progress, or the target is the
        // current stronghold. In those cases endCallback is not stored and will never fire.
        if (MoveControl == null || _canClick == false || hold == StoryManager.instance.StayStronghold) return;

        _canClick = false;
        // Replaces any callback left over from an earlier move.
        _owner_MoveEndCallback = endCallback;
        MoveControl.MoveTo(hold.transform.position);
        // Run plays for the whole move, and MoveEnd switches back to idle.
        CrossFade(RunAnim, blendtime: 0.3f, normalizedTime: 0, curAnimTime: 0);
    }
}
