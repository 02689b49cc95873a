/*
 * Enemy actor driven by a behavior tree. _InitAttr copies combat stats from the data_Monster row
 * for TableID, and OnCreate loads that row's model. Members tagged with meta-info attributes are
 * the tree's conditions and actions. The movement actions only store a target, distance and flag;
 * _UpdateAIMove, run every frame from _OnUpdate, advances circling and ends each move through
 * StopAiMove, which starts a wait before the next move. Bullet queries read BattleNormalMgr's
 * shared BulletList and pick the bullet nearest this monster.
 */
using System;
using UnityEngine;
using GD.ResouceSystem;
using AvatarSystem;
using behaviac;

[TypeMetaInfo("Monster", "怪物")]
public class Monster : GameActor
{
    int mBulletCount;
    /// <summary>
    /// Progress of the current circle move, in the units added each frame by the circling branch,
    /// compared against mAroundRange.
    /// </summary>
    float totalAngle = 0;
    bool mIsleft = false;
    float mAroundRange = 0;
    float mMoveDistance = 0;
    /// <summary>
    /// Set by StopAiMove; while it is set, mMoveWaitTime counts down each frame before the next
    /// move is allowed.
    /// </summary>
    bool mStartWaitNextMove = false;
    float mMoveWaitTime = 0;
    BulletUnit sceneBullet;

    /// <summary>
    /// latelyDis, tempDis and flag are scratch values for GetLatelyBullet; flag ends as the index
    /// of the nearest bullet.
    /// </summary>
    float latelyDis;
    float tempDis;
    Vector3 mMoveToTarget = new Vector3(0, 0, 0);
    int flag = 0;
    protected override void _InitAttr()
    {

        data_Monster data_monster = data_MonsterManager.instance.Find((uint)TableID);
        Attribute.SetAttribute(GameDef.EAttrType.TypeMoraleAtk, data_monster.moraleAtk);
        Attribute.SetAttribute(GameDef.EAttrType.TypeCriticalPer, data_monster.criticalPer);
        Attribute.SetAttribute(GameDef.EAttrType.TypeCritAttack, data_monster.criticalAtk);
        Attribute.SetAttribute(GameDef.EAttrType.TypeMoraleDefense, data_monster.moraleDef);
        Attribute.SetAttribute(GameDef.EAttrType.TypeCrashAtk, data_monster.crashAtk);
        Attribute.SetAttribute(GameDef.EAttrType.TypeMoraleRes, data_monster.moraleRes);
        Attribute.SetAttribute(GameDef.EAttrType.TypeMaxHp, data_monster.hP);
        Attribute.SetAttribute(GameDef.EAttrType.TypeCurrentHp, data_monster.hP);

        // absorbRange is scaled by 0.01, so 250 becomes 2.5.
        Attribute.SetAttribute(GameDef.EAttrType.TypeEnergeGetDistance, data_monster.absorbRange * 0.01f);
        // Maximum energy is fixed at 10000 for every monster, whatever the table holds.
        Attribute.SetAttribute(GameDef.EAttrType.TypeMaxEnerge, 10000);
        Attribute.SetAttribute(GameDef.EAttrType.TypeEnerge, data_monster.startEnergy);

        Attribute.MaxBaseMorale = Attribute.Morale = data_monster.morale;
        // moraleCharge is a percentage of the maximum: morale 200 with moraleCharge 15 gives 30.
        Attribute.MoraleCharge = Attribute.MaxBaseMorale * data_monster.moraleCharge * 0.01f;

    }

    /// <summary>
    /// Looked up again on every access; null when TableID has no row.
    /// </summary>
    public data_Monster Table
    {
        get { return data_MonsterManager.instance.Find((uint)TableID); }
    }

    public bool HasModel
    {
        get
        {
            if (this.Table == null) { return false; }
            return !String.IsNullOrEmpty(this.Table.model);
        }
    }

    /// <summary>
    /// Does nothing without a model. With a loader, the model is queued and _OnLoadedModel runs
    /// later with the instantiated copy; without one, ChangeModel is used directly.
    /// </summary>
    public override void OnCreate(SceneLoader loader)
    {
        if (!HasModel) { return; }
        if (loader != null)
        {
            loader.Push(this.Table.model, (value) =>
            {
                _OnLoadedModel(value.Instantiate());
            });
        }
        else
        {
            ChangeModel(Table.model);
        }
    }

    enum EDirectionType
    {
        front,
        back,
        right,
        left
    }

    protected override void _SetType()
    {
        UnitType = GameDef.EUnitType.Monster;
        Camp = GameDef.EUnitCamp.EUC_ENEMY;
    }

    [MemberMetaInfoAttribute("战斗结束", "战斗结束")]
    public EBTStatus EndBattle
    {
        get
        {
            // Success once the battle is won, lost or ending; failure while it is still running.
            if (Singleton<BattleNormalMgr>.instance.State == BattleNormalMgr.EBattleState.Win ||
                Singleton<BattleNormalMgr>.instance.State == BattleNormalMgr.EBattleState.Lose ||
                Singleton<BattleNormalMgr>.instance.State == BattleNormalMgr.EBattleState.Ending)
            {
                return EBTStatus.BT_SUCCESS;
            }
            return EBTStatus.BT_FAILURE;
        }
    }

    [MemberMetaInfoAttribute("气力回复最大值", "气力回复最大值")]
    public float MonsterRecoveryMoraleMax
    {
        get { return RecoveryMoraleMax; }
        set { RecoveryMoraleMax = value; }
    }

    [MemberMetaInfoAttribute("气力回复延迟时间", "气力回复延迟时间 秒")]
    public float MonsterRecoveryMoraleDelay
    {
        get { return RecoveryMoraleDelay; }
        set { RecoveryMoraleDelay = value; }
    }

    [MemberMetaInfoAttribute("在恢复气力", "是否在恢复气力")]
    public bool IsRecovery
    {
        get { return IsRecoveryMorale; }
        set { IsRecoveryMorale = value; }
    }
    [MemberMetaInfoAttribute("移动速度", "移动速度")]
    public float Speed
    {
        get { return MoveSpeed; }
        set { MoveSpeed = value; }
    }

    [MethodMetaInfoAttribute("相对位置检测", "相对位置检测")]
    public bool CheckPosition(string angle)
    {
        // Expects "distance,angle1,angle2". Fewer parts return false, and non-numeric parts make
        // float.Parse throw. The points distance units ahead after turning the yaw by angle1 and
        // by angle2 form a triangle with this monster's position, so "5,-30,30" gives a 60-degree
        // wedge 5 units deep. The locked target must lie inside that triangle.
        string[] arr = angle.Split(',');
        if (arr.Length < 3){ return false; }
        float dis = float.Parse(arr[0]);
        float angle1 = float.Parse(arr[1]);
        float angle2 = float.Parse(arr[2]);

        Quaternion qua = transform.rotation;
        Vector3 pos = transform.position + qua * Vector3.forward * dis;
        Quaternion quaTemp1 = Quaternion.Euler(transform.rotation.eulerAngles.x,
           transform.rotation.eulerAngles.y + angle1, transform.rotation.eulerAngles.z);
        Quaternion quaTemp2 = Quaternion.Euler(transform.rotation.eulerAngles.x,
           transform.rotation.eulerAngles.y + angle2, transform.rotation.eulerAngles.z);

        Vector3 pos1 = transform.position + quaTemp1 * Vector3.forward * dis;
        Vector3 pos2 = transform.position + quaTemp2 * Vector3.forward * dis;
        Vector3 point = LockedTarget.transform.position;

        return isINTriangle(point, transform.position, pos1, pos2);
    }

    [MethodMetaInfoAttribute("计时器时间", "计时器时间")]
    public float GetTimes(int id)
    {
        // Returns 0 when no timer exists for this id.
        if(Get_Timer(id) != null)
        {
            return Get_Timer(id).GetCurTime();
        }
        return 0;
    }

    /// <summary>
    /// Scratch shared by the three bullet properties below; each of them re-runs the nearest-bullet
    /// search.
    /// </summary>
    BulletUnit tempBullet;
    [MemberMetaInfoAttribute("检测子弹距离", "检测子弹距离")]
    public float BulletDistance
    {
        get
        {
            tempBullet = GetLatelyBullet;
            if(tempBullet == null) { return 0; }
            return tempBullet.CheckDistance;
        }
    }

    [MemberMetaInfoAttribute("子弹类型", "子弹类型")]
    public uint BulletType
    {
        get
        {
            tempBullet = GetLatelyBullet;
            if (tempBullet == null) { return 0; }
            return tempBullet.roleGroup;
        }
    }

    [MemberMetaInfoAttribute("子弹追踪状态", "子弹追踪状态")]
    public bool BulletTrackType
    {
        get
        {
            tempBullet = GetLatelyBullet;
            if (tempBullet == null) { return false; }
            return tempBullet.Track;
        }
    }

    [MemberMetaInfoAttribute("是否有子弹", "是否有子弹")]
    public bool HasBullet
    {
        get
        {
            // Checks only element 0. A null first entry is removed from the shared list and
            // reported as no bullet, even if others follow; the next call then looks at the new
            // first entry.
            if(Singleton<BattleNormalMgr>.instance.BulletList.Count <= 0)
            {
                return false;
            }
            if(Singleton<BattleNormalMgr>.instance.BulletList[0] == null)
            {
                Singleton<BattleNormalMgr>.instance.BulletList.RemoveAt(0);
                return false;
            }
            return true;
        }
    }

    [MethodMetaInfoAttribute("启动计数器", "启动计数器")]
    public EBTStatus BeginActionCount(string actionID,bool isReplace)
    {
        // With isReplace, an existing counter is reset to 0; otherwise, or when no counter exists,
        // AddActionCount is called. Always reports success.
        if (isReplace && OwnActionController.UseCountDict.ContainsKey(actionID))
        {
            OwnActionController.UseCountDict[actionID] = 0;
            return EBTStatus.BT_SUCCESS;
        }
        OwnActionController.AddActionCount(actionID);
        return EBTStatus.BT_SUCCESS;
    }

    [MethodMetaInfoAttribute("停止计数器", "停止计数器")]
    public void EndActionCount(string actionID)
    {
        OwnActionController.RemoveActionCount(actionID);
    }
    [MethodMetaInfoAttribute("开启定时器", "开启定时器")]
    public EBTStatus StartTimer(int id,bool reset)
    {
        // Registers the listener on every call; reset restarts the timer only when one exists for
        // id.
        addTimeUpdateListener(id);
        if(reset && Get_Timer(id) != null)
        {
            Get_Timer(id).Restart();
        }
        return EBTStatus.BT_SUCCESS;
    }
    [MethodMetaInfoAttribute("移动到某点","移动到某点")]
    public EBTStatus MoveTo(string pointStr)
    {
        string[] arr = pointStr.Split(',');
        // Expects "x,y,z". Fewer parts still report success without moving, and so does a missing
        // move controller.
        if (arr.Length < 3){ return EBTStatus.BT_SUCCESS; }
        mMoveToTarget.x = float.Parse(arr[0]);
        mMoveToTarget.y = float.Parse(arr[1]);
        mMoveToTarget.z = float.Parse(arr[2]);

        if (OwnMoveController)
        {
            OwnMoveController.MoveTo(mMoveToTarget,false);
        }
        return EBTStatus.BT_SUCCESS; 
    }

    [MethodMetaInfoAttribute("停止定时器", "停止定时器")]
    public EBTStatus StopTimer(int id)
    {
        removeTimeUpdateListener(id);
        return EBTStatus.BT_SUCCESS;
    }

    [MethodMetaInfoAttribute("向后退", "向后退")]
    public EBTStatus MoveAway(string actionID,float dis)
    {
        // While circling, running or moving away, report running so the tree waits.
        if (StartRotateAround || StartRunning || StartAway)
        {
            return EBTStatus.BT_RUNNING;
        }
        // Sets the yaw to the negative of the target's yaw, then takes a point 30 units along that
        // new forward as the destination, before LookAtTarget(180) changes the facing.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, -LockedTarget.transform.eulerAngles.y, transform.eulerAngles.z);
        Vector3 werewolfVector3 = new Vector3(0.0f, 0.0f, 30.0f);
        werewolfVector3 = transform.position + transform.TransformDirection(werewolfVector3);
        ChangeAction(actionID);
        this.LookAtTarget(180);
        OwnMoveController.MoveTo(werewolfVector3,false);
        // _UpdateAIMove ends this move once CheckDistance exceeds dis.
        StartAway = true;
        mMoveDistance = dis;
        return EBTStatus.BT_SUCCESS; 
    }

    [MethodMetaInfoAttribute("圆周运动", "圆周运动")]
    public EBTStatus MoveAround(bool left,float range,string actionID,float waitTime)
    {
        // Also blocked during the wait after a move, while mMoveWaitTime is positive.
        if(StartRotateAround || StartRunning || StartAway || mMoveWaitTime > 0)
        {
            return EBTStatus.BT_RUNNING;
        }
        ChangeAction(actionID);
        // range is compared against totalAngle, and waitTime becomes the pause after the circle
        // ends.
        mAroundRange = range;
        StartRotateAround = true;
        mMoveWaitTime = waitTime;
        mIsleft = left;
        return EBTStatus.BT_SUCCESS; 
    }
    [MethodMetaInfoAttribute("向目标移动", "向目标移动")]
    public EBTStatus MoveToTarget(string actionID,float dis,float waitTime)
    {
        // Not blocked by StartRunning, so calling again retargets a move that is already running.
        if (StartRotateAround || StartAway)
        {
            return EBTStatus.BT_RUNNING;
        }
        mMoveDistance = dis;
        StartRunning = true;
        mStartWaitNextMove = false;
        mMoveWaitTime = waitTime;
        this.LookAtTarget(0);
        ChangeAction(actionID);
        // The target position is copied at call time, so the destination does not follow the
        // target.
        OwnMoveController.MoveTo(LockedTarget.Position,false);
        return EBTStatus.BT_SUCCESS;
    }

    [MethodMetaInfoAttribute("喊话", "喊话")]
    public void StartTalk(string str)
    {
        Debug.Log(str);
    }

    //面积法(判断三角形内部)
    bool isINTriangle(Vector3 point,Vector3 v0,Vector3 v1,Vector3 v2)
    {
        // Uses only X and Z. The point is inside or on an edge when the three sub-triangle areas
        // add up to the whole within 0.01. For corners (0,0), (4,0), (0,4) with area 8, point
        // (1,1) gives 2 + 2 + 4 = 8 (inside), and (4,4) gives 8 + 8 + 8 = 24 (outside).
        float x = point.x;
        float z = point.z;
        float x0 = v0.x;
        float z0 = v0.z;
        float x1 = v1.x;
        float z1 = v1.z;
        float x2 = v2.x;
        float z2 = v2.z;
        float ABC = triangleArea(x0, z0, x1, z1, x2, z2);
        float ABP = triangleArea(x0, z0, x1, z1, x, z);
        float APC = triangleArea(x0, z0, x, z, x2, z2);
        float BPC = triangleArea(x, z, x1, z1, x2, z2);
        float sum = ABP + APC + BPC;
        
        return Mathf.Abs(ABC - sum) <= 0.01f;
    }

    /// <summary>
    /// With a single bullet, that entry is returned as is, even if null. Otherwise element 0 is the
    /// first candidate, and the rest are scanned by distance to this monster.
    /// </summary>
    BulletUnit GetLatelyBullet
    {
        get
        {
            mBulletCount = Singleton<BattleNormalMgr>.instance.BulletList.Count;
            if (mBulletCount <= 0){ return null; }
            if (mBulletCount <= 1)
            {
                return Singleton<BattleNormalMgr>.instance.BulletList[0];
            }
            flag = 0;
            sceneBullet = Singleton<BattleNormalMgr>.instance.BulletList[0];
            latelyDis = sceneBullet == null ? float.MaxValue : Vector3.Distance(this.transform.position, sceneBullet.transform.position);
            for (int i = 1; i < mBulletCount; ++i)
            {
                sceneBullet = Singleton<BattleNormalMgr>.instance.BulletList[i];
                // Null bullets or bullets with a null transform are skipped, and a null element 0
                // counts as farthest.
                if (sceneBullet == null || sceneBullet.transform == null)
                { 
                    continue;
                }
                tempDis = Vector3.Distance(this.transform.position, sceneBullet.transform.position);
                if (tempDis < latelyDis)
                {
                    latelyDis = tempDis;
                    flag = i;
                }
            }
            if(flag <= mBulletCount)
            {
                return Singleton<BattleNormalMgr>.instance.BulletList[flag];
            }
            return null;
        }
    }

    /// <summary>
    /// Shoelace formula: half the absolute cross product of two edges.
    /// </summary>
    float triangleArea(float v0x, float v0y, float v1x, float v1y, float v2x, float v2y)
    {
        return Mathf.Abs((v0x * v1y + v1x * v2y + v2x * v0y - v1x * v0y - v2x * v1y - v0x * v2y) / 2.0F);
    }
    public void _UpdateAIMove(float deltaTime)
    {
        // While caught, circling and the pending wait are cancelled and the move controller is
        // stopped; running and moving away are left to their own checks.
        if (OwnActionController != null && OwnActionController.ActiveAction != null && ActionStatus == (Byte)GameDef.EActionStatus.CATCH)
        {
            mAroundRange = 0;
            StartRotateAround = false;
            OwnMoveController.Stop();
            mMoveWaitTime = 0;
        }
        if (StartRotateAround)
        {
            if(totalAngle >= mAroundRange)
            {
                totalAngle = 0;
                StopAiMove();
            }
            else
            {
                // Degrees per frame equal speed * 0.01 divided by CheckDistance, so farther
                // targets turn more slowly: speed 300 at distance 3 gives 1 degree.
                float score = OwnActionController.ActiveAction.MoveSpeed * 0.01f / CheckDistance;
                if (mIsleft)
                {
                    // Vector3.up and Vector3.down give the two turning directions, with
                    // LookAtTarget given -90 or 90 to match.
                    this.transform.RotateAround(LockedTarget.transform.position, Vector3.up, score);
                    this.LookAtTarget(-90);
                }
                else
                {
                    this.transform.RotateAround(LockedTarget.transform.position, Vector3.down, score);
                    this.LookAtTarget(90);
                }
                if(OwnActionController.ActiveAction.MoveSpeed <= 0)
                {
                    ChangeAction("N0003");
                }

                // Progress grows by speed * 0.001 per frame, not by degrees turned and not by
                // deltaTime: speed 300 with range 30 ends after 100 frames.
                totalAngle += OwnActionController.ActiveAction.MoveSpeed * 0.001f;
            }
        }
        
        if (StartRunning)
        {
            // Running ends within dis of the target, when off the ground, or when no waypoints
            // remain.
            if (CheckDistance <= mMoveDistance || !OnGround)
            {
                StopAiMove();
            }
            else if(OwnMoveController.Waypoints.Count <= 0)
            {
                StopAiMove();
            }
        }
        if (StartAway)
        {
            if (CheckDistance > mMoveDistance)
            {
                StopAiMove();
            }
        }
        // StopAiMove sets mStartWaitNextMove again, so the flag must be cleared after it; in the
        // other order, the wait would never end.
        if (mStartWaitNextMove)
        {
            if (mMoveWaitTime > 0)
            {
                mMoveWaitTime -= deltaTime;
            }
            else 
            {
                StopAiMove();
                mStartWaitNextMove = false;
            }
        }
    }

    /// <summary>
    /// Ends every AI move: clears the movement flags, stops the controller and starts the wait
    /// phase, which lasts whatever mMoveWaitTime still holds.
    /// </summary>
    public void StopAiMove()
    {
        mMoveDistance = 0;
        mStartWaitNextMove = true;
        OwnMoveController.Stop();
        this.LookAtTarget(0);
        ChangeAction("N0001");
        StartRunning = false;
        StartRotateAround = false;
        StartAway = false;
    }

    protected override void _OnUpdate(float deltaTime)
    {
        // Base update runs first, then the AI movement.
        base._OnUpdate(deltaTime);
        _UpdateAIMove(deltaTime);
    }

    public override void StartDefaultActionGroup()
    {
        // A nonzero actionID switches the action controller to that group, and nothing changes
        // without a controller; zero calls ChangeActionGroup(0) instead.
        if (Table.actionID != 0)
        {
            ActionController ac = this.OwnActionController;
            if (ac != null)
            {
                ac.ChangeActionGroup((int)Table.actionID, 0);
            }
        }
        else
        {
            ChangeActionGroup(0);
        }
        
        
    }

    protected override void _OnLoadedModel(GameObject asset)
    {
        base._OnLoadedModel(asset);
        // After the base model load, avatar parts "1" and "2" take the table's weapon and cloak.
        ChangeAvatarPart("1", Table.equipModelDt.weapon);
        ChangeAvatarPart("2", Table.equipModelDt.cloak);
    }
}
