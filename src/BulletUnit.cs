/*
 * Drives a bullet actor whose behaviour comes from a BulletBase config row, looked up from
 * Table.linkId on first use. _OnStart converts the row's speeds (times 0.01) and times (times
 * 0.001) into runtime fields. Each _OnUpdate then turns the bullet toward its locked target, moves
 * it along its forward axis and checks whether it has lived too long or flown too far. Hit,
 * collision and wall callbacks pick delete, pass through, rebound or speed change from per-target
 * settings in the row. A rebound by a strong enough attacker of another camp can switch the
 * bullet's camp, target, owner and parent unit.
 */
using UnityEngine;
using behaviac;

// 子弹岔
[TypeMetaInfo("Bullet", "子弹")]
public class BulletUnit : GameActor
{
	public enum EMoveType
	{
		/// <summary>
		/// Only normal and accelerate produce motion in _UpdateMoving; parabola adds none there.
		/// </summary>
		normal     = 0,
		accelerate = 1,
		parabola   = 2,
	}

	public enum EHitResultType
	{
		del          = 0,
		through      = 1,// 穿透
		rebound      = 2,// 反弹
        change_speed = 3,// 减速
	}

    public enum EReboundType
    {
        random      = 0,// 随机方向
        fix         = 1,// 沿着反方向
        track       = 2,// 追踪
    }

    public enum ETrackType
    {
        none        = 0,
        always      = 1,
        limited     = 2,
    }

    // 限制模式
    public enum ELimitTrackMode
    {
        /// <summary>
        /// These are bit flags; _UpdateTracking tests trackMode against the literal masks 1, 2, 4
        /// and 8, in that order.
        /// </summary>
        max_dis         = 1,//有效追踪距离
        max_time        = 2,//追踪时间
        max_player_dis  = 4,//与目标的距离
        max_player_angle= 8,//最大夹角

    }

	private BulletBase mBulletTable;
    private float mCurrentSpeed;
    private float mAcSpeed;
    /// <summary>
    /// Seconds left before an accelerating bullet starts to move.
    /// </summary>
    private float mAcDelayTime; 

    private bool mTrack;

    /// <summary>
    /// Seconds left to live and to track; both count down each update and are only acted on when
    /// bit 2 of liveMode or trackMode is set.
    /// </summary>
    private float mlifeTime;
    private float mTrackTime;

    /// <summary>
    /// Bone on the locked target to aim at; kept until _CheckTrackBone is asked to refresh it.
    /// </summary>
    private Transform mTrackBone;
    /// <summary>
    /// Degrees; a trackMaxAngle string that fails to parse leaves it at 0.
    /// </summary>
    private float mMaxTrackAngle;


    public BulletUnit()
    {
    }

    public bool Track
    {
        get { return mTrack; }
        set { mTrack = value; }
    }

    public float CurrentSpeed
    {
        get { return mCurrentSpeed; }
        // When maxSpeed is positive, any value is clamped to 0..maxSpeed*0.01, so a maxSpeed of
        // 500 caps the speed at 5; a maxSpeed of 0 or less leaves it unclamped.
        set
        {
            mCurrentSpeed = value;
            if (BulletTable != null)
            {
                if (BulletTable.maxSpeed > 0)
                {
                    mCurrentSpeed = Mathf.Clamp(mCurrentSpeed, 0, BulletTable.maxSpeed * 0.01f);
                }
            }
        }
    }

    public BulletBase BulletTable
    {
        get 
        {
            // A null result is not cached, so a missing row is searched for again on every access.
            if (mBulletTable == null)
            {
                mBulletTable = BulletBaseManager.instance.Find(Table.linkId);
            }
            return mBulletTable;
        }
    }

    public EMoveType MoveType
    {
        // The enum properties cast raw config numbers; a number outside an enum matches no case in
        // the hit switches, so such a hit does nothing.
        get { return (EMoveType)BulletTable.moveType; }
    }

    public EHitResultType HitObjectType
    {
        get { return (EHitResultType)BulletTable.triggerTypeObject; }
    }

    public EHitResultType HitPlayerType 
    {
        get { return (EHitResultType)BulletTable.triggerTypeRole; }
    }

    public EHitResultType HitSkillType
    {
        get { return (EHitResultType)BulletTable.triggerTypeSkill; }
    }

    public EReboundType ReboundType
    {
        get { return (EReboundType)BulletTable.reboundType; }
    }

    public ETrackType TrackType
    {
        get { return (ETrackType)BulletTable.trackType; }
    }

    public uint TrackMaxDis
    {
        get { return BulletTable.trackMaxDis; }
    }

    public bool CanRebound 
    {
        get { return BulletTable.canRebound == 1; }
    }

	#region base override

    protected override void _SetType()
    {
        UnitType = GameDef.EUnitType.Bullet;
        CanCapture = false;
    }

	protected override void _OnStart()
	{
        // Without a config row the bullet gets no speed, attributes or controllers.
        if (BulletTable == null)
        {
            return;
        }

        // Config values are integers: a speed of 800 becomes 8, and an acDelayTime of 500 becomes
        // 0.5 seconds.
        CurrentSpeed = BulletTable.speed * 0.01f;
        mAcSpeed   = BulletTable.acSpeed * 0.01f;
        mAcDelayTime = BulletTable.acDelayTime * 0.001f;

        Track = TrackType != ETrackType.none;
        mlifeTime = BulletTable.lifeTime * 0.001f;
        mTrackTime = BulletTable.trackMaxTime * 0.001f;

        float.TryParse(BulletTable.trackMaxAngle, out mMaxTrackAngle);

		Attribute.Init(this);

        // The five layers are combined and then inverted, so raycasts from this bullet test every
        // layer except these.
        RaycastMaskLayers = 1 << GameDef.UI_LAYER | 
							1 << GameDef.UIDIALOG_LAYER | 
							1 << GameDef.WALL_LAYER | 
							1 << GameDef.UNIT_LAYER | 
							1 << GameDef.OBSTACLE_LAYER;

        RaycastMaskLayers = ~RaycastMaskLayers;

        // A bullet with a model is set up by ChangeModel; one without a model creates its action
        // and hit controllers here, marks itself done and starts its default action group if no
        // action is active.
        if (HasModel)
        {
            ChangeModel(Table.roleModel);
        }
        else
        {
            mActionController = ObjectPool.New<ActionController>();
            mActionController.Init(this);

            mHitDefController = ObjectPool.New<HitDefController>();
            mHitDefController.Init(this);

            m_done = true;
            if (OwnActionController.ActiveAction == null)
            {
                StartDefaultActionGroup();
            }

            if (OnLoadedCallback != null)
            {
                OnLoadedCallback();
            }
        }
	}
    protected override void _OnDestroy()
    {
        base._OnDestroy();
    }

    protected override void _OnUpdate(float deltaTime)
    {
        // While dead or not yet loaded, only the action controller keeps ticking, so actions can
        // finish without the bullet moving.
        if (this.IsDead || !Done)
        {
            if (OwnActionController != null)
            {
                OwnActionController.Update();
            }
            return;
        }
        base._OnUpdate(deltaTime);

        // Tracking runs first so this frame's motion uses the new heading; the life check comes
        // after the move.
        _UpdateTracking(deltaTime);
        _UpdateMoving(deltaTime);
        _UpdateLive(deltaTime);

        Debug.DrawRay(transform.position, transform.forward);
    }

    protected override void _OnLockTargetChanged()
    {
        base._OnLockTargetChanged();
        _CheckTrackBone(true);
    }

    protected override void _DoMoving(Vector3 v)
    {
        transform.position += v;
    }

    /// <summary>
    /// Without update the cached bone is kept; with update it is looked up again, and a failed
    /// lookup keeps the previous bone.
    /// </summary>
    private void _CheckTrackBone(bool update = false)
    {
        if (BulletTable == null ||
            LockedTarget == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(BulletTable.trackBone))
        {
            return;
        }

        if (mTrackBone != null &&
            !update)
        {
            return;
        }

        Transform t = LockedTarget.transform.FindTransform(BulletTable.trackBone);
        if (t != null)
        {
            mTrackBone = t;
        }
    }

    protected override void _ResetCollider()
    {
        if (!HasModel)
        {
            BoxCollider col = this.AddComponentIfMissing<BoxCollider>();
            col.center = Vector3.zero;
            col.size = Vector3.zero;
        }
        else
        {
            base._ResetCollider();
        }
    }

    protected override void _InitModelTransform()
    {
        if (HasModel)
        {
            base._InitModelTransform();
        }

        _CheckTrackBone(true);
    }

    // 正常击中,判断机率
    public override bool ProcessNormalHitResult(GameActor attacker)
    {
        return false;
    }

    /// <summary>
    /// Targets farther than 30 units are rejected before the base check; a target that passes the
    /// base check is still refused when it is the parent unit or shares this bullet's camp.
    /// </summary>
    public override bool CheckTargetType(GameActor other, data_SkillBase skill, HitDefinition definition)
    {
        // 距离检测
        float dis = Vector3.Distance(Position, other.Position);
        if (dis > 30)
        {
            return false;
        }

        bool ret = base.CheckTargetType(other, skill, definition);

        if (ret)
        {
            if (other == ParentUnit)
            {
                return false;
            }

            if (other.Camp == Camp)
            {
                return false;
            }
        }

        return ret;
    }

    // 判断机率
    public override void OnHited(GameActor defender, HitDefinition hitDefinition)
    {
        // The setting used depends on what was hit: HitObjectType for scene objects, HitPlayerType
        // for players and monsters, where a rebound setting just destroys the bullet, and
        // HitSkillType for other bullets.
        switch (defender.UnitType)
        {
            // 建筑物
            case GameDef.EUnitType.SceneObject:
                {
                    switch (HitObjectType)
                    {
						case EHitResultType.del:
							{
								Set_Dead(true);
								break;
							}
						case EHitResultType.through:
							{
								break;
							}
						case EHitResultType.rebound:
							{
                                if (!_ReboundByObject(defender, hitDefinition))
                                {
                                    Set_Dead(true);
                                }

								break;
							}
                    }

                    break;
                }
            // 玩家
            case GameDef.EUnitType.MainPlayer:
            case GameDef.EUnitType.Monster:
                {
                    switch (HitPlayerType)
                    {
						case EHitResultType.del:
							{
								Set_Dead(true);
								break;
							}
						case EHitResultType.through:
							{
								break;
							}
						case EHitResultType.rebound:
							{
                                Set_Dead(true);
								break;
							}
						case EHitResultType.change_speed:
							{
								// change_speed replaces the speed outright, still subject to the
								// maxSpeed clamp; a changeSpeed of 200 sets 2.
								CurrentSpeed = BulletTable.changeSpeed * 0.01f;
								break;
							}
                    }
                    break;
                }
            //子弹
            case GameDef.EUnitType.Bullet:
                {
                    switch (HitSkillType)
                    {
						case EHitResultType.del:
							{
								Set_Dead(true);
								break;
							}
						case EHitResultType.through:
							{
								break;
							}
						case EHitResultType.rebound:
							{
                                if (!_ReboundByPlayer(defender, hitDefinition))
                                {
                                    Set_Dead(true);
                                }
								break;
							}
						case EHitResultType.change_speed:
							{
								Set_Dead(true);
								break;
							}
                    }
                    break;
                }
        }
    }

    public override void Set_Dead(bool val)
    {
        // Whatever val is, the bullet is also removed from the battle's bullet list and
        // ProcessTickFinish is called on its action controller.
        base.Set_Dead(val);
        Singleton<BattleNormalMgr>.instance.RemoveBulletList(this);
        OwnActionController.ProcessTickFinish(0);
    }

    //判断命中率
    public override void OnBeHited(GameActor attacker, HitDefinition hitDefinition, out bool crited)
    {
        crited = false;
        // A bullet attacker is traced back to its RealOwner, so rebound strength is judged from
        // the owner's action level; the camp check still uses the attacker itself.
        GameActor p = attacker.UnitType == GameDef.EUnitType.Bullet ? attacker.RealOwner : attacker;
        if (Camp == attacker.Camp)
        {
            return;
        }

        switch (p.UnitType)
        {
            case GameDef.EUnitType.MainPlayer:
            case GameDef.EUnitType.Monster:
			case GameDef.EUnitType.Bullet:
                {
                    switch (HitSkillType)
                    {
						case EHitResultType.del:
							{
								Set_Dead(true);
								break;
							}
						case EHitResultType.through:
							{
								break;
							}
						case EHitResultType.rebound:
							{
                                if (!_ReboundByPlayer(p, hitDefinition))
                                {
                                    Set_Dead(true);
                                }

								break;
							}
						case EHitResultType.change_speed:
							{
								Set_Dead(true);
								break;
							}
                    }
                    break;
                }
        }
    }

	public override void OnBeBreakDefense(GameActor attacker, float damage, float addVal)
	{
	}

    public override void OnDodge(GameActor attacker, HitDefinition hitDefinition)
    {
    }

    public override bool CheckHit(GameActor defender)
    {
        return true;
    }

    #endregion

    // 碰撞到其他对象
    public override void OnColliderOthers(Collider[] cols)
    {
        base.OnColliderOthers(cols);

        for (int i = 0; i < cols.Length; ++i)
        {
            Collider col = cols[i];
            GameActor target = col.Get_GameActor();
            if (target!=null && target == ParentUnit)
            {
                continue;
            }

            switch (HitObjectType)
            {
                case EHitResultType.del:
                    {
                        Set_Dead(true);
                        break;
                    }
                case EHitResultType.through:
                    {
                        break;
                    }
                case EHitResultType.rebound:
                    {
                        if (!_ReboundByObject(null, null))
                        {
                            Set_Dead(true);
                        }
                        break;
                    }
            }
            // This break leaves the loop, so only the first collider that is not the parent unit
            // is handled.
            break;
        }
    }

    /// <summary>
    /// Wall rebounds change direction or turn tracking on without interrupting the action, unlike
    /// _ReboundByObject.
    /// </summary>
    public override void OnWallTouchEnter(RaycastHit hit)
    {
        switch (HitObjectType)
        {
				case EHitResultType.del:
				{
                    Set_Dead(true);
					break;
				}
				case EHitResultType.through:
				{
					break;
				}
				case EHitResultType.rebound:
				{
                    switch (ReboundType)
                    {
                        case EReboundType.random:
                            {
                                // 随机方向
                                _SetRandomReboundDir();
                                break;
                            }
                        case EReboundType.fix:
                            {
                                
                                transform.forward = -transform.forward;
                                break;
                            }
                        case EReboundType.track:
                            {
                                Track = true;
                                break;
                            }
                    }
						
					break;
				}
        }
    }

    private void _UpdateLive(float deltaTime)
    {
        mlifeTime -= deltaTime;

        bool bDel = false;
        if (ParentUnit!=null)
        {
            float dis = Vector3.Distance(ParentUnit.Position, Position);
            // liveMode bit 1 limits the distance from the parent unit, and bit 2 limits lifetime;
            // a maxDis of 1500 means 15 units. Distance is only checked while a parent unit
            // exists.
            if ((BulletTable.liveMode & 1) != 0)
            {
                bDel = dis >= BulletTable.maxDis * 0.01f;
            }
        }

        if (!bDel)
        {
            if ((BulletTable.liveMode & 2) != 0)
            {
                bDel = mlifeTime <= 0;
            }
        }

        if (bDel)
        {
            Set_Dead(true);
        }
    }

    private void _UpdateMoving(float deltaTime)
    {
        if (transform == null)
        {
            return;
        }
        Vector3 motion = Vector3.zero;

        if (MoveType == EMoveType.normal)
        {
            motion = transform.forward * CurrentSpeed * deltaTime;
        }
        else if (MoveType == EMoveType.accelerate)
        {
            // While the delay runs no motion is produced, so the bullet stays where it is; the
            // delay counts down with Time.deltaTime rather than the deltaTime argument.
            if (mAcDelayTime > 0)
            {
                mAcDelayTime -= Time.deltaTime;
            }
            else
            {
                CurrentSpeed += mAcSpeed * deltaTime;
                // Speed grows by acSpeed per second, never drops below minSpeed*0.01 and is still
                // capped by the setter; a negative acSpeed slows the bullet down to that floor.
                CurrentSpeed = Mathf.Max(BulletTable.minSpeed * 0.01f, CurrentSpeed);
                motion = transform.forward * CurrentSpeed * deltaTime;
            }
        }

        if (motion != Vector3.zero)
        {
            // Wall and physics checks run against the intended motion before the position changes;
            // no checks run in a frame without motion.
            _CheckTouchWall(motion);
            _CheckPhysicsHit();

            Position += motion;
        }
    }

    /// <summary>
    /// Returns Vector3.zero when no target is locked; otherwise the tracked bone's position if one
    /// is found, else the target's own position.
    /// </summary>
    private Vector3 _GetTrackPosition()
    {
        if (LockedTarget == null)
        {
            return Vector3.zero;
        }

        _CheckTrackBone();

        return mTrackBone != null ? mTrackBone.position : LockedTarget.Position;
    }

    private void _UpdateTracking(float deltaTime)
    {
        if (!Track || LockedTarget == null)
        {
            return;
        }

        mTrackTime -= deltaTime;

        Vector3 com = _GetTrackPosition() - Position;
        Quaternion dir = Quaternion.LookRotation(com);

        // The active action's RotateSpeed sets the turn speed, and 3 is used when there is no
        // action or the value is not positive.
        float speed = OwnActionController.ActiveAction != null ? OwnActionController.ActiveAction.RotateSpeed : 3;
        if (speed <= 0)
        {
            speed = 3;
        }

        // Slerp covers a fraction speed*fixedDeltaTime of the remaining angle each update: speed 3
        // at a fixed step of 0.02 turns the bullet 6 percent of the way.
        transform.rotation = Quaternion.Slerp(transform.rotation, dir, speed * Time.fixedDeltaTime);

        // 判断 取消追踪
        bool bFinish = false;
        // Each enabled limit overwrites bFinish, so when several bits are set the last enabled
        // check decides. Only limited mode can stop tracking here.
        if (TrackType == ETrackType.limited)
        {
            // Bit 1 ends tracking once the bullet is trackMaxDis*0.01 or farther from its parent
            // unit.
            if ((BulletTable.trackMode & 1) != 0)
            {
                float dis = Vector3.Distance(ParentUnit.Position, Position);
                bFinish = dis >= BulletTable.trackMaxDis * 0.01f;
            }
            if ((BulletTable.trackMode & 2) != 0)
            {
                bFinish = mTrackTime <= 0;
            }
            // Bit 4 ends tracking once the bullet is within trackMaxPlayerDis*0.01 of the tracked
            // point.
            if ((BulletTable.trackMode & 4) != 0)
            {
                float dis = Vector3.Distance(_GetTrackPosition(), Position);
                bFinish = dis <= BulletTable.trackMaxPlayerDis * 0.01f;
                if (Track && bFinish)
                {
                    // When the bullet is also inside the dodge hint range and the target's current
                    // action can dodge bullets, a miss label is shown for the parent unit.
                    if (dis <= Singleton<GameSetupXmlClass>.instance.combat.Dodge_hint_Range)
                    {
                        // 检测需不需要飞字
                        if (LockedTarget.OwnActionController != null &&
                            LockedTarget.OwnActionController.ActiveAction != null &&
                            LockedTarget.OwnActionController.ActiveAction.CanDodageBullet)
                        {
                            Singleton<UIDamageInfoMgr>.instance.ShowDamage(ParentUnit, 0, UIDamageInfo.EDamageType.miss);
                        }
                    }
                }
                SingletonMonoBehavior<Logger>.instance.Log("{0} 追踪距离 {1} !\n", Name, dis);
            }
            // Bit 8 ends tracking once the target is mMaxTrackAngle degrees or more off the
            // bullet's heading; with a limit of 60, a target 75 degrees off stops it.
            if ((BulletTable.trackMode & 8) != 0)
            {
                Vector3 com1 = _GetTrackPosition() - Position;
                float diff = Vector3.Angle(transform.forward, com1.normalized);
                bFinish = diff >= mMaxTrackAngle;
                SingletonMonoBehavior<Logger>.instance.Log("{0} 夹角 {1} !\n", Name, diff);
            }

            // Within this class, tracking only resumes through a track-type rebound, which sets
            // Track again.
            Track = !bFinish;
        }
    }

    // 碰撞到墙壁,判断是否反弹
    private bool _ReboundByObject(GameActor sceneObj, HitDefinition hitDefinition)
    {
        // Returns true for every rebound type after turning the bullet and interrupting its
        // action.
        switch (ReboundType)
        {
            case EReboundType.random:
                {
                    // 随机方向
                    _SetRandomReboundDir();
                    break;
                }
            case EReboundType.fix:
                {
                    transform.forward = -transform.forward;
                    break;
                }
            case EReboundType.track:
                {
                    Track = true;
                    break;
                }
        }
        if (OwnActionController != null)
        {
            OwnActionController.DoInterrupt(ActionController.ActionInterruptType.Rebound);
        }

        return true;
    }

    /// <summary>
    /// Decides whether an attacker can knock the bullet back and, when the camps differ, hands the
    /// bullet over to the other side.
    /// </summary>
    private bool _ReboundByPlayer(GameActor attacker, HitDefinition hitDefinition)
    {
        // 大招才能打子弹
        bool ret = BulletTable.reboundLevel <= (attacker.OwnActionController != null ? attacker.OwnActionController.ActionLevel :-1);
        // The attacker's action level must reach reboundLevel: a reboundLevel of 2 passes for
        // level 2 or 3 but not 1, and an attacker without an action controller counts as level -1.
        // A same-camp attacker passes without changing anything.
        if (ret)
        {
            if (Camp != attacker.Camp)
            {
                // 反向攻击
                Camp = (Camp == GameDef.EUnitCamp.EUC_ENEMY) ? GameDef.EUnitCamp.EUC_FRIEND : GameDef.EUnitCamp.EUC_ENEMY;

                // Camp has already been flipped, from enemy to friend and from anything else to
                // enemy, so target and owner follow the new side: an enemy bullet targets the
                // local player and is owned by the battle enemy, and a friendly one the reverse.
                LockedTarget = (Camp == GameDef.EUnitCamp.EUC_ENEMY) ? 
					Singleton<GameUnitMgr>.instance.Get_LocalPlayer() as GameActor : 
					Singleton<BattleNormalMgr>.instance.Enemy as GameActor;

				RealOwner = (Camp == GameDef.EUnitCamp.EUC_ENEMY) ? 
					Singleton<BattleNormalMgr>.instance.Enemy as GameActor : 
					Singleton<GameUnitMgr>.instance.Get_LocalPlayer() as GameActor;

                Attribute.Copy(Camp == GameDef.EUnitCamp.EUC_ENEMY ? Singleton<GameUnitMgr>.instance.Get_LocalPlayer().Attribute : Singleton<BattleNormalMgr>.instance.Enemy.Attribute);

                _CheckTrackBone(true);

                if (OwnActionController != null)
                {
                    OwnActionController.DoInterrupt(ActionController.ActionInterruptType.Rebound);
                }

                // The bullet leaves its old parent and joins the attacker, or the attacker
                // bullet's parent when a bullet did the knocking back.
                if (ParentUnit != null)
                {
                    ParentUnit.DestroyChildUnit(this);
                }

                if (attacker.UnitType == GameDef.EUnitType.Bullet)
                {
                    if (attacker.ParentUnit != null)
                    {
                        attacker.ParentUnit.AddChildUnit(this);
                    }
                }
                else
                {
                    attacker.AddChildUnit(this);
                }

                switch (ReboundType)
                {
                    case EReboundType.random:
                        {
                            // 随机方向
                            _SetRandomReboundDir();
                            break;
                        }
                    case EReboundType.fix:
                        {
                            transform.forward = -transform.forward;
                            break;
                        }
                    case EReboundType.track:
                        {
                            Track = true;
                            break;
                        }
                }

                // A bullet now targeting the battle enemy is added to BattleNormalMgr.BulletList;
                // otherwise it is removed from it.
                if (LockedTarget == Singleton<BattleNormalMgr>.instance.Enemy)
                {
                    Singleton<BattleNormalMgr>.instance.BulletList.Add(this);
                    
                }
                else
                {
                    Singleton<BattleNormalMgr>.instance.RemoveBulletList(this);
                }
            }
        }

        return ret;
    }

    private void _SetRandomReboundDir()
    {
        // 随机方向
        Vector3 rdir = -transform.forward;
        // Reverses the heading, then rotates it by a random whole number of degrees from 0 to 179
        // about each axis, so the new direction is not limited to the reverse side.
        Quaternion drot = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(0, 180), UnityEngine.Random.Range(0, 180), UnityEngine.Random.Range(0, 180)));

        transform.forward = drot * rdir;
    }
}
