/*
 * Runs one combat actor in a behaviac-scripted battle: its movement and collision, action changes,
 * buffs, skills, morale and energy, QTE and power-max states, scene triggers and swappable avatar
 * parts. _OnStart sets up attributes, the MoveController and AI slots, and _InitModelTransform
 * creates the pooled ActionController and HitDefController once a model exists. Each frame
 * _OnUpdate advances the action controller, skills, morale recovery, collision lock, buffs,
 * power-max drain, ground check and triggers, in that order. State is shared through the bit field
 * mCharacterStateMask, the buff list and the locked target, which many behaviour-tree properties
 * read directly. Hit resolution (OnBeHited) moves morale and HP between attacker and defender and
 * starts morale recovery.
 */
using GD.ResouceSystem;
using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using behaviac;

/// <summary>
/// The behaviac meta attributes on this class and its members register them with the behaviour-tree
/// editor, so trees can read these properties and call these methods by name.
/// </summary>
[behaviac.TypeMetaInfo("GameActor", "GameActor->GameUnit")]
public class GameActor : GameUnit ,IMoveListener
{
	/// <summary>
	/// Values passed to OnActionCheck. Only Finish, Interrupt, hurt and Dead match a StopMode bit
	/// there. LinkFinish and Max stop no effects, and LinkFinish is numbered 5, after Max.
	/// </summary>
	public enum EActionCheckEnum
	{
		Action_Finish = 0,
		Action_LinkFinish = 5,
		Action_Interrupt = 1,
		Action_hurt = 2,
		Action_Dead = 3,
		Action_Max = 4
	}

	private bool mOnGround;

	private bool mIsGrounded;

	private GameDef.EAITriggerType mZoneType;

	private bool mOnFall;

	private bool mOnHighest;

	private bool mOnTouchWall;

	/// <summary>
	/// Exposed to behaviour trees through CanMove; the movement code shown here does not read it.
	/// </summary>
	private bool mCanMove = true;

	/// <summary>
	/// Position in the local space of the capture matrix, set by InitCapturePosition and moved by
	/// MoveCapture.
	/// </summary>
	private UnityEngine.Vector3 mCapturePosition = UnityEngine.Vector3.zero;

	/// <summary>
	/// Unit direction from the capture origin toward the starting local position; MoveCapture pulls
	/// the actor back along it.
	/// </summary>
	private UnityEngine.Vector3 mCaptureVector = UnityEngine.Vector3.zero;

	/// <summary>
	/// Actor's forward in the capture matrix's local space, with translation removed, so
	/// RotateCapture can turn it back into a world yaw.
	/// </summary>
	private UnityEngine.Vector3 mCaptureForward = UnityEngine.Vector3.zero;

	protected float mActionTimeScale = 1f;

	protected UnityEngine.Vector3 mMoveDirection = UnityEngine.Vector3.zero;

	protected int mActiveActionGroup = -1;

	private float mMoveSpeed;

	private UnityEngine.Vector3 mTargetPos = UnityEngine.Vector3.zero;

	/// <summary>
	/// Never below 1; the SpeedScale setter clamps it.
	/// </summary>
	private int mSpeedScale = 1;

	/// <summary>
	/// Skills owned by this actor, taken from ObjectPool; AddSkill keeps at most one per
	/// skill-table baseid.
	/// </summary>
	private System.Collections.Generic.List<GameSkill> mSkills = new System.Collections.Generic.List<GameSkill>();

	private System.Collections.Generic.List<GameActor> mChildUnit = new System.Collections.Generic.List<GameActor>();

	/// <summary>
	/// Buffs local to this actor, pooled objects; global buffs go to UserSettings.GlobalBuffList
	/// instead and are not updated here.
	/// </summary>
	private System.Collections.Generic.List<BattleBuff> mBuffs = new System.Collections.Generic.List<BattleBuff>();

	private UnityEngine.Vector3 mCachedPosition = UnityEngine.Vector3.zero;

	/// <summary>
	/// Avatar part key to the GameObject now in that slot; a null value means the key was
	/// registered but no node existed on the model.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, UnityEngine.GameObject> mAvatarParts = new System.Collections.Generic.Dictionary<string, UnityEngine.GameObject>();

	/// <summary>
	/// Name and parameter text of the last trigger command split by _ApplyFunc.
	/// </summary>
	private string mScriptname = string.Empty;

	private string mParamStr = string.Empty;

	/// <summary>
	/// Countdown in seconds for mOnControllerColliderHitLock; _OnUpdate lowers it and releases the
	/// lock once it goes below zero.
	/// </summary>
	private float mOnControllerColliderHitInterval = 0.1f;

	/// <summary>
	/// Effects started by actions; OnActionCheck, RemoveActionCheck and OnExitExMode stop or drop
	/// them according to StopMode.
	/// </summary>
	protected System.Collections.Generic.List<PlayEffectEvent> mPlayEffectList = new System.Collections.Generic.List<PlayEffectEvent>();

	private bool mDead;

	private bool mIsCapture;

	protected GameUnitAttribute mAttributes = new GameUnitAttribute();

	private bool mIsRecoveryMorale;

	/// <summary>
	/// Seconds to wait before _RecoveryMorale starts adding morale.
	/// </summary>
	private float mRecoveryMoraleDelay;

	/// <summary>
	/// Recovery ends once Attribute.MoraleRecover exceeds this amount.
	/// </summary>
	private float mRecoveryMoraleMax;

	private bool mbHitedTarget;

	private bool mIsBeHited;

	private bool mIsDodge;

	private bool mIsBeBreakDef;

	private bool mInExMode;

	private bool mMaxAdditionLevel;

	/// <summary>
	/// Read through AdditeActionLevel, which reports 1000 instead while mMaxAdditionLevel is set.
	/// </summary>
	private int mAdditeActionLevel;

	private GameActor mLockedTarget;

	private bool mCollisionEnabled;

	/// <summary>
	/// Lazily filled by the Table property.
	/// </summary>
	private data_RoleBase mRoleTable;

	protected InputMgr mInputInstance;

	private bool mIsAccelerate;

	private SceneArea.EAreaType mCurrentAreaType;

	private int mRaycastMaskLayers;

	private GameActor mParentUnit;

	private bool mStartRotateAround;

	private bool mStartRunning;

	private bool mStartAway;

	private MoveController mMoveController;

	private bool mCanSelector;

	/// <summary>
	/// Bit field of character states. This file uses bit 1 immune, 2 stun, 4 silence, 8 shield
	/// damage, 16 shield damage HP, 32 reflect damage, 128 power max, 256 main QTE and 512 sub QTE.
	/// </summary>
	private long mCharacterStateMask = 0L;

	private UnityEngine.Transform mHudBone;

	private UnityEngine.Transform mTrackBone;

	private GameActor mRealOwner;

	private GameDef.ETriggerType mTriggerType;

	private GameDef.ERemoveTriggerType mRemoveType;

	/// <summary>
	/// Trigger row loaded by ApplyTriggerFunc; TriggerFunc and DestroyTriggerFunc read its command
	/// lists.
	/// </summary>
	private SceneTriggerBase mTable;

	private float mDelayTime;

	/// <summary>
	/// True while a delayed waitTransmit coroutine for a non-transmit_point command may still be
	/// pending, so DestroyTriggerFunc knows to stop it.
	/// </summary>
	private bool mIsHavWaitTime;

	/// <summary>
	/// Set after a landing or wall push in _OnControllerColliderHit so further hits are ignored for
	/// 0.1 s instead of pushing every frame.
	/// </summary>
	private bool mOnControllerColliderHitLock;


	public GameActor RealOwner
	{
		get
		{
			return this.mRealOwner;
		}
		set
		{
			this.mRealOwner = value;
		}
	}

	public UnityEngine.Transform TrackBone
	{
		get
		{
			return this.mTrackBone;
		}
	}

	public bool StartRotateAround
	{
		get
		{
			return this.mStartRotateAround;
		}
		set
		{
			this.mStartRotateAround = value;
		}
	}

	public bool StartRunning
	{
		get
		{
			return this.mStartRunning;
		}
		set
		{
			this.mStartRunning = value;
		}
	}

	public bool StartAway
	{
		get
		{
			return this.mStartAway;
		}
		set
		{
			this.mStartAway = value;
		}
	}

	public MoveController OwnMoveController
	{
		get
		{
			return this.mMoveController;
		}
	}

	public UnityEngine.Vector3 CachedPosition
	{
		get
		{
			return this.mCachedPosition;
		}
		set
		{
			this.mCachedPosition = value;
		}
	}

	public long CharacterStateMask
	{
		get
		{
			return this.mCharacterStateMask;
		}
		set
		{
			this.mCharacterStateMask = value;
		}
	}

	public bool InExMode
	{
		get
		{
			return this.mInExMode;
		}
		set
		{
			this.mInExMode = value;
		}
	}

	public UnityEngine.Transform HudBone
	{
		get
		{
			return this.mHudBone;
		}
	}

	/// <summary>
	/// True only when the role row exists and names a model asset; OnCreate loads nothing
	/// otherwise.
	/// </summary>
	public bool HasModel
	{
		get
		{
			return (this.Table != null) ? (!string.IsNullOrEmpty(this.Table.roleModel)) : false;
		}
	}

	public int RaycastMaskLayers
	{
		get
		{
			return this.mRaycastMaskLayers;
		}
		set
		{
			this.mRaycastMaskLayers = value;
		}
	}

	public float MoveSpeed
	{
		get
		{
			return this.mMoveSpeed;
		}
		set
		{
			this.mMoveSpeed = value;
		}
	}

	public System.Collections.Generic.List<GameActor> ChildUnitList
	{
		get
		{
			return this.mChildUnit;
		}
	}

	public bool IsCapture
	{
		get
		{
			return this.mIsCapture;
		}
	}

	public System.Collections.Generic.List<GameSkill> Skills
	{
		get
		{
			return this.mSkills;
		}
	}

	public int SpeedScale
	{
		get
		{
			return this.mSpeedScale;
		}
		set
		{
			// Works as max(value, 1): Clamp with bounds 1 and value returns 1 for a value below 1
			// (0 gives 1) and the value itself otherwise (3 gives 3).
			this.mSpeedScale = Mathf.Clamp(value, 1, value);
		}
	}

	public bool IsAccelerate
	{
		get
		{
			return this.mIsAccelerate;
		}
	}

	public GameUnitAttribute Attribute
	{
		get
		{
			return this.mAttributes;
		}
	}

	public int RoleType
	{
		get
		{
			return this.Table.roleSubtype;
		}
	}

	public InputMgr InputInstance
	{
		get
		{
			return this.mInputInstance;
		}
		set
		{
			this.mInputInstance = value;
		}
	}

	public UnityEngine.Vector3 MoveDirection
	{
		get
		{
			return this.mMoveDirection;
		}
		set
		{
			this.mMoveDirection = value;
		}
	}

	public float ActionTimeScale
	{
		get
		{
			return this.mActionTimeScale;
		}
		set
		{
			// The animation speed hook is called with the new scale before the field is stored.
			this.MultiplyAnimationSpeed(value);
			this.mActionTimeScale = value;
		}
	}

	public data_RoleBase Table
	{
		get
		{
			// The row is looked up by TableID on first access and cached; a failed lookup leaves
			// null, so the next access searches again.
			if (this.mRoleTable == null)
			{
				this.mRoleTable = data_RoleBaseManager.instance.Find((uint)this.TableID);
			}
			return this.mRoleTable;
		}
	}

	public float RecoveryMoraleMax
	{
		get
		{
			return this.mRecoveryMoraleMax;
		}
		set
		{
			this.mRecoveryMoraleMax = value;
		}
	}

	public void Set_OnGround(bool val)
	{
		this.mOnGround = val;
	}

	public void Set_OnFall(bool val)
	{
		this.mOnFall = val;
	}

	public void Set_OnHighest(bool val)
	{
		this.mOnHighest = val;
	}

	public void Set_OnTouchWall(bool val)
	{
		this.mOnTouchWall = val;
	}

	public float RecoveryMoraleDelay
	{
		get
		{
			return this.mRecoveryMoraleDelay;
		}
		set
		{
			this.mRecoveryMoraleDelay = value;
		}
	}

	public bool IsRecoveryMorale
	{
		get
		{
			return this.mIsRecoveryMorale;
		}
		set
		{
			this.mIsRecoveryMorale = value;
		}
	}

	[behaviac.MemberMetaInfo("角色组", "角色组")]
	public uint roleGroup
	{
		get
		{
			return this.Table.roleGroup;
		}
	}

	[behaviac.MemberMetaInfo("需求职业", "需求职业")]
	public uint roleJob
	{
		get
		{
			return this.Table.role;
		}
	}

	[behaviac.MemberMetaInfo("当前激活动作ID", "当前激活动作ID")]
	public string ActiveActionID
	{
		get
		{
			return (this.OwnActionController != null) ? this.OwnActionController.ActiveActionIndex : string.Empty;
		}
	}

	[behaviac.MemberMetaInfo("动作片段Tag", "动作片段Tag")]
	public string HasActionTag
	{
		get
		{
			return this.ActionTag;
		}
	}

	[behaviac.MethodMetaInfo("敌人动作片段Tag", "敌人动作片段Tag")]
	public behaviac.EBTStatus TargetActionTag(string tagID)
	{
		// Reads LockedTarget directly, so a target must be set before a tree evaluates this.
		if (this.LockedTarget.ActionTag.Equals(tagID))
		{
			return behaviac.EBTStatus.BT_SUCCESS;
		}
		return behaviac.EBTStatus.BT_FAILURE;
	}

	[behaviac.MemberMetaInfo("检测是否一击必杀", "检测是否一击必杀")]
	public bool CheckSecKill
	{
		get
		{
			// Compares this actor's morale attack with the target's current HP: true when one
			// hit's worth of morale attack is at least the HP left.
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeMoraleAtk) >= this.LockedTarget.Attribute.GetAttribute(GameDef.EAttrType.TypeCurrentHp);
		}
	}

	[behaviac.MemberMetaInfo("敌人动作状态", "敌人动作状态")]
	public int TargetActionStatus
	{
		get
		{
			return this.LockedTarget.ActionStatus;
		}
	}

	[behaviac.MemberMetaInfo("暴击率", "当前暴击率")]
	public float CurrentCriticalPer
	{
		get
		{
			return this.Attribute.CriticalPer;
		}
	}

	[behaviac.MemberMetaInfo("暴击伤害", "当前暴击伤害")]
	public float CurrentCritAttack
	{
		get
		{
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeCritAttack);
		}
	}

	[behaviac.MemberMetaInfo("当前能量值", "当前能量值")]
	public float CurrentEnerge
	{
		get
		{
			return this.Attribute.Energe;
		}
	}

	[behaviac.MemberMetaInfo("能量百分比", "能量百分比")]
	public float EnergeProp
	{
		get
		{
			// Percent from 0 to 100, unlike the HP and morale ratios below: 250 energy of 1000
			// gives 25.
			return this.Attribute.Energe / this.Attribute.MaxEnerge * 100f;
		}
	}

	[behaviac.MemberMetaInfo("血量检测", "血量检测")]
	public float CheckHP
	{
		get
		{
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeCurrentHp);
		}
	}

	[behaviac.MemberMetaInfo("血量百分比", "血量百分比")]
	public float CheckHPProp
	{
		get
		{
			// Fraction from 0 to 1, not a percent: 300 of 1200 HP gives 0.25.
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeCurrentHp) / this.Attribute.GetAttribute(GameDef.EAttrType.TypeMaxHp);
		}
	}

	[behaviac.MethodMetaInfo]
	public float SkillSelectRandom()
	{
		// Draws from 0 to 0.9 and rounds to one decimal, giving one of 0.0, 0.1 … 0.9; 0.46
		// becomes 0.5. The two end values cover half-width ranges, so they come up about half as
		// often as the others.
		return (float)Math.Round((double)UnityEngine.Random.RandomRange(0f, 0.9f), 1);
	}

	[behaviac.MemberMetaInfo("当前攻击力", "当前攻击力")]
	public float CheckCurrentAttack
	{
		get
		{
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeMoraleAtk);
		}
	}

	[behaviac.MemberMetaInfo("攻击力百分比", "攻击力百分比")]
	public float CheckTartgetAttackProp
	{
		get
		{
			// Ratio of this actor's morale attack to the locked target's: 150 against 100 gives
			// 1.5.
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeMoraleAtk) / this.LockedTarget.Attribute.GetAttribute(GameDef.EAttrType.TypeMoraleAtk);
		}
	}

	[behaviac.MemberMetaInfo("当前防御力", "当前防御力")]
	public float CurrentDefense
	{
		get
		{
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeMoraleDefense);
		}
	}

	[behaviac.MemberMetaInfo("防御力百分比", "防御力百分比")]
	public float DefenseProp
	{
		get
		{
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeMoraleDefense) / this.LockedTarget.Attribute.GetAttribute(GameDef.EAttrType.TypeMoraleDefense);
		}
	}

	[behaviac.MemberMetaInfo("当前士气值", "当前士气值")]
	public float CurrentMorale
	{
		get
		{
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeMorale);
		}
	}

	[behaviac.MemberMetaInfo("当前士气百分比", "当前士气百分比")]
	public float MoraleProp
	{
		get
		{
			// Current morale as a fraction of max base morale: 400 of 1000 gives 0.4.
			return this.Attribute.GetAttribute(GameDef.EAttrType.TypeMorale) / this.Attribute.GetAttribute(GameDef.EAttrType.TypeMaxBaseMorale);
		}
	}

	[behaviac.MemberMetaInfo("敌人接触地面", "敌人是否接触地面")]
	public bool OnGroundTarget
	{
		get
		{
			return this.LockedTarget.IsGrounded;
		}
	}

	[behaviac.MemberMetaInfo("是否曝气状态", "是否曝气状态")]
	public bool IsPowerMaxState
	{
		get
		{
			// Power-max state is bit 128 of the state mask, set by EnterPowerMaxState and cleared
			// by ExitPowerMaxState.
			return Utility.CheckMask(this.CharacterStateMask, 128);
		}
	}

	[behaviac.MemberMetaInfo("LockedTarget", "当前锁定角色")]
	public GameActor LockedTarget
	{
		get
		{
			return this.mLockedTarget;
		}
		set
		{
			// The change hook runs before the field is written, so an override still sees the old
			// target in mLockedTarget; assigning the same target again does not call it.
			if (this.mLockedTarget != value)
			{
				this._OnLockTargetChanged();
			}
			this.mLockedTarget = value;
		}
	}

	[behaviac.MemberMetaInfo("额外攻击等级", "额外攻击等级")]
	public int AdditeActionLevel
	{
		get
		{
			// While mMaxAdditionLevel is set, the stored level is ignored and 1000 is reported.
			if (this.mMaxAdditionLevel)
			{
				return 1000;
			}
			return this.mAdditeActionLevel;
		}
		set
		{
			this.mAdditeActionLevel = value;
		}
	}

	[behaviac.MethodMetaInfo("设置死亡", "设置死亡")]
	public virtual void Set_Dead(bool val)
	{
		this.mDead = val;
		if (this.mDead)
		{
			// Buffs with bit 2 of RemoveMask are returned to the pool on death; the index steps
			// back after each RemoveAt so the next buff is not skipped. Other buffs stay.
			for (int i = 0; i < this.mBuffs.Count; i++)
			{
				BattleBuff battleBuff = this.mBuffs[i];
				if ((battleBuff.RemoveMask & 2) == 2)
				{
					ObjectPool.Delete<BattleBuff>(battleBuff);
					this.mBuffs.RemoveAt(i);
					i--;
				}
			}
			// Runs after the buff purge, stopping every effect whose StopMode has bit 4.
			this.OnActionCheck(GameActor.EActionCheckEnum.Action_Dead);
		}
	}

	[behaviac.MemberMetaInfo("是否死亡", "是否死亡")]
	public bool IsDead
	{
		get
		{
			return this.mDead;
		}
	}

	[behaviac.MemberMetaInfo("当前激活动作组ID", "当前激活动作组ID")]
	public int ActiveActionGroup
	{
		get
		{
			return this.mActiveActionGroup;
		}
	}

	[behaviac.MemberMetaInfo("当前所在区域类型", "当前所在区域类型")]
	public SceneArea.EAreaType CurrentAreaType
	{
		get
		{
			return this.mCurrentAreaType;
		}
		set
		{
			this.mCurrentAreaType = value;
		}
	}

	[behaviac.MemberMetaInfo("动作状态", "动作状态")]
	public int ActionStatus
	{
		get
		{
			// Reports 0 when there is no controller or no active action, so trees can read it
			// before a model is set up.
			if (this.mActionController != null && this.mActionController.ActiveAction != null)
			{
				return this.mActionController.ActiveAction.ActionStatus;
			}
			return 0;
		}
	}

	[behaviac.MemberMetaInfo("动作等级", "动作等级")]
	public int ActionLevel
	{
		get
		{
			// Unlike ActionStatus, this has no guard, so it needs an active action.
			return this.mActionController.ActiveAction.ActionLevel;
		}
	}

	[behaviac.MemberMetaInfo("被破防", "是否被破防")]
	public bool IsBeBreakDef
	{
		get
		{
			return this.mIsBeBreakDef;
		}
		set
		{
			// Only the change from broken to not broken tells the battle window to end the break
			// display; setting true, or false twice, does nothing extra.
			if (this.mIsBeBreakDef && !value)
			{
				SingletonWindow<BattleWindow>.Get().OutBreak(this);
			}
			this.mIsBeBreakDef = value;
		}
	}

	[behaviac.MemberMetaInfo("闪避", "是否闪避")]
	public bool IsDodge
	{
		get
		{
			return this.mIsDodge;
		}
		set
		{
			this.mIsDodge = value;
		}
	}

	[behaviac.MemberMetaInfo("被击中", "是否被击中")]
	public bool IsBeHited
	{
		get
		{
			return this.mIsBeHited;
		}
		set
		{
			this.mIsBeHited = value;
		}
	}

	[behaviac.MemberMetaInfo("接触地面", "是否接触地面")]
	public bool IsGrounded
	{
		get
		{
			return this.mIsGrounded;
		}
		set
		{
			this.mIsGrounded = value;
		}
	}

	[behaviac.MemberMetaInfo("在特殊区域", "在特殊区域")]
	public GameDef.EAITriggerType ZoneType
	{
		get
		{
			return this.mZoneType;
		}
		set
		{
			this.mZoneType = value;
		}
	}

	public bool OnGround
	{
		get
		{
			return this.mOnGround;
		}
	}

	[behaviac.MemberMetaInfo("碰墙", "是否碰墙")]
	public bool OnTouchWall
	{
		get
		{
			return this.mOnTouchWall;
		}
	}

	[behaviac.MemberMetaInfo("到达最高点", "是否到达最高点")]
	public bool OnHighest
	{
		get
		{
			return this.mOnHighest;
		}
	}

	[behaviac.MemberMetaInfo("下落", "是否下落")]
	public bool OnFall
	{
		get
		{
			return this.mOnFall;
		}
	}

	[behaviac.MemberMetaInfo("能否移动", "设置能否移动")]
	public bool CanMove
	{
		get
		{
			return this.mCanMove;
		}
		set
		{
			this.mCanMove = value;
		}
	}

	[behaviac.MemberMetaInfo("ParentUnit", "父单位")]
	public GameActor ParentUnit
	{
		get
		{
			return this.mParentUnit;
		}
		set
		{
			this.mParentUnit = value;
		}
	}

	[behaviac.MemberMetaInfo("命中对方", "是否命中对方")]
	public bool OnHitedTarget
	{
		get
		{
			return this.mbHitedTarget;
		}
		set
		{
			this.mbHitedTarget = value;
		}
	}

	[behaviac.MethodMetaInfo("动作执行次数", "动作执行次数")]
	public int ActionPlayCount(string actionID)
	{
		// Returns 0 for actions never played instead of failing on a missing key.
		if (!this.mActionController.UseCountDict.ContainsKey(actionID))
		{
			return 0;
		}
		return this.mActionController.UseCountDict[actionID];
	}

	public bool HasBulletLeft
	{
		get
		{
			return false;
		}
	}

	[behaviac.MemberMetaInfo("距离检测", "距离检测")]
	public float CheckDistance
	{
		get
		{
			// Full 3D distance including height, unlike SenseTarget's distance test, which
			// flattens both positions.
			return UnityEngine.Vector3.Distance(this.transform.position, this.LockedTarget.transform.position);
		}
	}

	[behaviac.MethodMetaInfo("改变动作", "改变动作")]
	public behaviac.EBTStatus ChangeAction(string idStr, bool isForce = true)
	{
		// A forced change clears the three movement flags even when the later checks leave the
		// action unchanged.
		if (isForce)
		{
			this.mStartRotateAround = false;
			this.mStartRunning = false;
			this.mStartAway = false;
		}
		// While the current action's status is 3, the request is ignored but still reported as
		// success.
		if (this.ActionStatus == 3)
		{
			return behaviac.EBTStatus.BT_SUCCESS;
		}
		// idStr is "actionId" or "actionId,skillId": "A01,1005" gives action "A01" and skill 1005;
		// with no comma the skill id is 0 and no skill is set.
		string[] parts = idStr.Split(new char[]
		{
			','
		});
		string actionId = parts[0];
		uint skillId = (parts.Length >= 2) ? uint.Parse(parts[1]) : 0u;
		int actionIndex = ActionController.GetActionIndex(this.mActionController.ActiveGroup, actionId);
		// An id that is not in the active group is ignored.
		if (actionIndex < 0 || actionIndex >= this.mActionController.ActiveGroup.ActionDataList.Count)
		{
			return behaviac.EBTStatus.BT_SUCCESS;
		}
		// A lower-level action cannot replace a higher-level one that is running; equal levels
		// may.
		if (this.mActionController.ActiveGroup.ActionDataList[actionIndex].ActionLevel < this.mActionController.ActiveAction.ActionLevel)
		{
			return behaviac.EBTStatus.BT_SUCCESS;
		}
		// Asking for the action already playing does not restart it. Every path returns
		// BT_SUCCESS, so trees cannot tell whether a change happened.
		if (this.mActionController.ActiveAction.AnimID != actionId)
		{
			if (skillId != 0u)
			{
				this.mActionController.SetSkill(data_SkillBaseManager.instance.Find(skillId));
			}
			this.mActionController.ChangeAction(actionId, 0);
		}
		return behaviac.EBTStatus.BT_SUCCESS;
	}

	[behaviac.MethodMetaInfo("改变动作组", "改变动作组")]
	public bool ChangeActionGroup(int idx)
	{
		// The index is recorded even when there is no controller or the switch fails, and the
		// return value reports only the switch.
		this.mActiveActionGroup = idx;
		return this.OwnActionController != null && this.OwnActionController.ChangeActionGroup(idx);
	}

	[behaviac.MethodMetaInfo("朝向目标", "朝向目标")]
	public behaviac.EBTStatus LookAtTarget(int angle = 0)
	{
		// Turns straight to the target without pathing (NoNav), then adds the extra angle: 90
		// degrees adds about 1.5708 radians to the orientation.
		this.FaceTarget(this.LockedTarget.Position, true);
		if (angle != 0)
		{
			float extraRadians = Mathf.Deg2Rad * (float)angle;
			base.Orientation = this.Get_GameActor().Orientation + extraRadians;
		}
		return behaviac.EBTStatus.BT_SUCCESS;
	}

	protected override void _SetType()
	{
		base.UnitType = GameDef.EUnitType.Actor;
	}

	protected override void _OnStart()
	{
		base._OnStart();
		// Attribute.Init runs before _InitAttr, which fills the attributes from the role table.
		this.Attribute.Init(this);
		this._InitAttr();
		// The actor listens to its own MoveController; the IMoveListener callbacks below do
		// nothing here and can be overridden.
		this.mMoveController = this.AddComponentIfMissing<MoveController>();
		this.mMoveController.AddListener(this);
		this.m_timeDict = new System.Collections.Generic.Dictionary<int, ITimer>();
		// Seven AI value slots, all starting at V0.
		this.AiTypeArray = new GameDef.EAIValue[7];
		this.AiTypeArray[0] = GameDef.EAIValue.V0;
		this.AiTypeArray[1] = GameDef.EAIValue.V0;
		this.AiTypeArray[2] = GameDef.EAIValue.V0;
		this.AiTypeArray[3] = GameDef.EAIValue.V0;
		this.AiTypeArray[4] = GameDef.EAIValue.V0;
		this.AiTypeArray[5] = GameDef.EAIValue.V0;
		this.AiTypeArray[6] = GameDef.EAIValue.V0;
		this.Init();
	}

	public override void OnCreate(SceneLoader loader)
	{
		// With no model named in the role row, nothing is loaded and no model callbacks follow.
		if (!this.HasModel)
		{
			return;
		}
		if (loader != null)
		{
			// With a scene loader the model is queued as part of scene loading and instantiated in
			// the callback; otherwise ChangeModel loads it directly.
			loader.Push(this.Table.roleModel, delegate(AssetBundleData value)
			{
				this._OnLoadedModel(value.Instantiate());
			});
		}
		else
		{
			this.ChangeModel(this.Table.roleModel);
		}
	}

	protected override void _OnUpdate(float deltaTime)
	{
		base._OnUpdate(deltaTime);
		// Per-frame order: actions first, then skills, morale recovery, the collision-push
		// cooldown, buffs, power-max drain, ground check and triggers.
		if (this.OwnActionController != null)
		{
			this.OwnActionController.Update();
		}
		this._UpdateAllSkill(deltaTime);
		this._RecoveryMorale(deltaTime);
		if (this.mOnControllerColliderHitLock)
		{
			this.mOnControllerColliderHitInterval -= deltaTime;
			if (this.mOnControllerColliderHitInterval < 0f)
			{
				this.mOnControllerColliderHitLock = false;
			}
		}
		this._UpdateBuff(deltaTime);
		this._UpdatePowerMaxState(deltaTime);
		this._CheckOnGround();
		this._UpdateTrigger(deltaTime);
	}

	protected override void _OnDestroy()
	{
		base._OnDestroy();
		if (this.OwnActionController != null)
		{
			// The pooled controller is returned before the buffs and effects are cleared, and the
			// actor then detaches from its parent's child list.
			ObjectPool.Delete<ActionController>(this.mActionController);
		}
		this.ClearAllBuff();
		this.mPlayEffectList.Clear();
		this.mAvatarParts.Clear();
		if (this.ParentUnit != null)
		{
			this.ParentUnit.DestroyChildUnit(this);
		}
		if (ResourceCenter.instance != null)
		{
			// Releases the asset bundle of the active model when the resource center still exists.
			ResourceCenter.instance.RemoveBundle(this.ActiveModelName);
		}
	}

	protected override void _InitModelTransform()
	{
		base._InitModelTransform();
		// The HUD and tracking anchors are both looked up by the same spine node name, so both
		// refer to the same transform when it exists.
		this.mHudBone = Utility.FindNode<UnityEngine.Transform>(base.Get_Model(), "Bip001_Spine1");
		this.mTrackBone = Utility.FindNode<UnityEngine.Transform>(base.Get_Model(), "Bip001_Spine1");
		// The action and hit controllers come from ObjectPool and only exist once a model
		// transform is set up; _OnDestroy returns the action controller.
		this.mActionController = ObjectPool.New<ActionController>();
		this.mActionController.Init(this);
		this.mHitDefController = ObjectPool.New<HitDefController>();
		this.mHitDefController.Init(this);
		// Non-player units start their default action group here; main-player units are not
		// started by this method.
		if (base.UnitType != GameDef.EUnitType.MainPlayer)
		{
			this.StartDefaultActionGroup();
		}
	}

	public virtual void StartDefaultActionGroup()
	{
		uint actionGroupId = 0u;
		// Monsters take the group id from their own table type (actionID); other actors use the
		// role table's actionId.
		if (this is Monster)
		{
			Monster monster = this as Monster;
			actionGroupId = monster.Table.actionID;
		}
		else
		{
			actionGroupId = this.Table.actionId;
		}
		// A non-zero id goes straight to the controller and leaves mActiveActionGroup unchanged;
		// id 0 goes through ChangeActionGroup(0), which records it.
		if (actionGroupId != 0u)
		{
			ActionController ownActionController = this.OwnActionController;
			if (ownActionController != null)
			{
				ownActionController.ChangeActionGroup((int)actionGroupId, 0);
			}
		}
		else
		{
			this.ChangeActionGroup(0);
		}
	}

	protected void _CheckPhysicsHit()
	{
		// Collects colliders within Radius of the actor's position on RaycastMaskLayers and passes
		// them to OnColliderOthers only when there is at least one.
		UnityEngine.Collider[] colliders = UnityEngine.Physics.OverlapSphere(this.Position, this.Radius, this.RaycastMaskLayers);
		if (colliders.Length > 0)
		{
			this.OnColliderOthers(colliders);
		}
	}

	protected override void _OnControllerColliderHit(UnityEngine.ControllerColliderHit hit)
	{
		// A push in the last 0.1 s blocks further handling, including the terrain check below.
		if (this.mOnControllerColliderHitLock)
		{
			return;
		}
		if (hit.collider.Get_GameActor() != null)
		{
			GameActor gameActor = hit.collider.Get_GameActor();
			// Landing on another actor (standing higher, or moving straight down onto it) pushes
			// this actor forward by twice the other's radius: radius 0.5 pushes 1 unit.
			if (this.Position.y > gameActor.Position.y || hit.moveDirection == new UnityEngine.Vector3(0f, -1f, 0f))
			{
				this.mOnControllerColliderHitLock = true;
				this.mOnControllerColliderHitInterval = 0.1f;
				UnityEngine.Vector3 pushOffset = this.transform.forward * gameActor.Radius * 2f;
				UnityEngine.RaycastHit raycastHit = default(UnityEngine.RaycastHit);
				UnityEngine.Ray ray = new UnityEngine.Ray(this.transform.position, pushOffset);
				// If a wall lies within that push, the push is turned along the wall normal and
				// lengthened by the hit distance: radius 0.5 with a wall at 0.3 gives normal ×
				// 1.3.
				if (UnityEngine.Physics.Raycast(ray, out raycastHit, pushOffset.magnitude, 1 << GameDef.WALL_LAYER))
				{
					pushOffset = raycastHit.normal * (gameActor.Radius * 2f + raycastHit.distance);
				}
				this.Move(pushOffset);
			}
		}
		// Terrain contact sets OnGround back to true after _DoMoving cleared it.
		if (hit.collider.gameObject.layer == GameDef.TERRAIN_LAYER)
		{
			this.Set_OnGround(true);
		}
		else if (hit.collider.gameObject.layer == GameDef.WALL_LAYER && hit.moveDirection == new UnityEngine.Vector3(0f, -1f, 0f))
		{
			// Sliding straight down a wall pushes the actor out along the wall normal and starts
			// the same 0.1 s lock.
			this.mOnControllerColliderHitLock = true;
			this.mOnControllerColliderHitInterval = 0.1f;
			this.Move(hit.normal);
		}
	}

	public virtual void OnColliderOthers(UnityEngine.Collider[] cols)
	{
	}

	public void OnBeginMove()
	{
	}

	public void OnStopMove()
	{
	}

	public void OnPauseMove()
	{
	}

	public void OnResumeMove()
	{
	}

	public void OnReachedNextNode()
	{
	}

	public void OnTargetReached()
	{
	}

	public void SetmAccelerateState(bool isAccelerate)
	{
		this.mIsAccelerate = isAccelerate;
		if (this.mIsAccelerate)
		{
			// Acceleration doubles SpeedScale, turns off the CanHurt status and moves the object
			// to the NoCollide layer.
			this.SpeedScale = 2;
			this.OwnActionController.SwitchStatus("CanHurt", false);
			NGUITools.SetLayer(base.gameObject, UnityEngine.LayerMask.NameToLayer("NoCollide"));
		}
		else
		{
			this.SpeedScale = 1;
			// Leaving acceleration restores CanHurt from the controller's own CanHurt value and
			// returns the object to the Default layer.
			this.OwnActionController.SwitchStatus("CanHurt", this.OwnActionController.CanHurt);
			NGUITools.SetLayer(base.gameObject, UnityEngine.LayerMask.NameToLayer("Default"));
		}
	}

	public void EnableCollision(bool enable)
	{
		// Toggles the CharacterController and the base collider together; either may be absent.
		this.mCollisionEnabled = enable;
		if (this.CController != null)
		{
			this.CController.enabled = enable;
		}
		if (this.BaseCollider != null)
		{
			this.BaseCollider.enabled = enable;
		}
	}

	public void Move(UnityEngine.Vector3 v)
	{
		// A zero vector returns before any wall or area check.
		if (v == UnityEngine.Vector3.zero)
		{
			return;
		}
		// Order: the wall probe runs on the requested vector, then the move, then the area check
		// at the new position.
		this._CheckTouchWall(v);
		this._DoMoving(v);
		this._CheckWalkingArea();
	}

	protected virtual void _DoMoving(UnityEngine.Vector3 v)
	{
		if (this.CController != null)
		{
			// OnGround is cleared before every controller move, so it stays true only if a terrain
			// contact in _OnControllerColliderHit sets it again.
			this.Set_OnGround(false);
			// A disabled CharacterController (see EnableCollision) would not move, so the
			// transform is moved directly instead, with no collision.
			if (this.CController.enabled)
			{
				this.CController.Move(v);
			}
			else
			{
				this.transform.position += v;
			}
		}
		else
		{
			this.transform.position += v;
		}
	}

	protected void _CheckTouchWall(UnityEngine.Vector3 trans)
	{
		// Only horizontal motion is probed; a purely vertical move leaves OnTouchWall as it was.
		if (trans.x != 0f || trans.z != 0f)
		{
			this.Set_OnTouchWall(false);
			UnityEngine.Vector3 moveDir = new UnityEngine.Vector3(trans.x, 0f, trans.z);
			float moveDistance = moveDir.magnitude;
			moveDir /= moveDistance;
			float backOff = 0.05f;
			float radius = this.Radius;
			// The ray starts radius high and 0.05 behind the actor and reaches the move distance
			// plus radius plus that back-off. For a 0.2 move with radius 0.5 it is 0.75 long.
			UnityEngine.Vector3 rayOrigin = new UnityEngine.Vector3(this.Position.x, this.Position.y + radius, this.Position.z) - moveDir * backOff;
			float rayLength = moveDistance + radius + backOff;
			UnityEngine.RaycastHit raycastHit = default(UnityEngine.RaycastHit);
			int mask = 1 << GameDef.WALL_LAYER;
			if (UnityEngine.Physics.Raycast(rayOrigin, moveDir, out raycastHit, rayLength, mask))
			{
				// Room left before the body touches the wall: a hit at 0.6 with radius 0.5 leaves
				// 0.1, and zero or less means no room.
				float allowedStep = raycastHit.distance - radius;
				if (allowedStep > 0f)
				{
					trans.x = moveDir.x * allowedStep;
					trans.z = moveDir.z * allowedStep;
				}
				else
				{
					trans.x = 0f;
					trans.z = 0f;
				}
				// Any wall hit in reach marks OnTouchWall and calls OnWallTouchEnter, even when
				// there is still room to move.
				this.Set_OnTouchWall(true);
				this.OnWallTouchEnter(raycastHit);
			}
		}
	}

	public virtual float CheckGroundDistance()
	{
		UnityEngine.Ray ray = new UnityEngine.Ray(this.Position, UnityEngine.Vector3.down);
		UnityEngine.RaycastHit raycastHit = default(UnityEngine.RaycastHit);
		// Searches terrain up to 100 units below; 0 is returned both when nothing is found and
		// when the ray hits at distance zero.
		if (UnityEngine.Physics.Raycast(ray, out raycastHit, 100f, 1 << GameDef.TERRAIN_LAYER))
		{
			return raycastHit.distance;
		}
		return 0f;
	}

	protected void _CheckTouchOtherActor()
	{
		UnityEngine.Vector3 position = this.Position;
		// The sphere cast starts one radius above the feet and sweeps a sphere of radius 1 down by
		// 1 on the unit layer.
		position.y += this.Radius;
		UnityEngine.Ray ray = new UnityEngine.Ray(position, UnityEngine.Vector3.down);
		UnityEngine.RaycastHit raycastHit = default(UnityEngine.RaycastHit);
		if (UnityEngine.Physics.SphereCast(ray, 1f, out raycastHit, 1f, 1 << GameDef.UNIT_LAYER) && raycastHit.collider.Get_GameActor() != null)
		{
			GameActor gameActor = raycastHit.collider.Get_GameActor();
			if (gameActor == this)
			{
				return;
			}
			// When standing above another actor, slides forward at 20 units per second, using
			// unscaled time so slow motion does not change the speed.
			if (this.Position.y > gameActor.Position.y)
			{
				this.Move(this.transform.forward * 20f * UnityEngine.Time.unscaledDeltaTime);
			}
		}
	}

	protected void _CheckOnGround()
	{
		UnityEngine.Ray ray = new UnityEngine.Ray(this.Position, UnityEngine.Vector3.down);
		UnityEngine.RaycastHit raycastHit = default(UnityEngine.RaycastHit);
		// Grounded means terrain within 0.1 directly below the position, checked every frame.
		if (UnityEngine.Physics.Raycast(ray, out raycastHit, 0.1f, 1 << GameDef.TERRAIN_LAYER))
		{
			this.IsGrounded = true;
		}
		else
		{
			this.IsGrounded = false;
		}
	}

	protected void _CheckWalkingArea()
	{
		UnityEngine.Ray ray = new UnityEngine.Ray(this.Position, UnityEngine.Vector3.down);
		UnityEngine.RaycastHit raycastHit = default(UnityEngine.RaycastHit);
		// Only updates the area when terrain is within 0.1 below; in the air the last area type is
		// kept.
		if (UnityEngine.Physics.Raycast(ray, out raycastHit, 0.1f, 1 << GameDef.TERRAIN_LAYER))
		{
			SceneArea sceneArea = null;
			if (Singleton<BattleNormalMgr>.instance.ActiveScene != null)
			{
				sceneArea = Singleton<BattleNormalMgr>.instance.ActiveScene.GetAreaScriptByObject(raycastHit.collider.gameObject);
			}
			// Terrain without an area script, or no active scene, gives area type none.
			this.CurrentAreaType = ((!sceneArea) ? SceneArea.EAreaType.none : sceneArea.AreaType);
		}
	}

	public virtual void OnWallTouchEnter(UnityEngine.RaycastHit hit)
	{
		ActionController ownActionController = this.OwnActionController;
		// While the active action is H0301, touching a wall turns the actor to face along the wall
		// normal.
		if (ownActionController != null && ownActionController.ActiveAction.AnimID == "H0301")
		{
			this.transform.forward = hit.normal;
		}
	}

	public virtual void OnGroundTouchEnter(UnityEngine.RaycastHit hit)
	{
	}

	public virtual void OnAreaEnter(SceneArea.EAreaType type)
	{
		this.CurrentAreaType = type;
	}

	public virtual void OnAreaExit(SceneArea.EAreaType type)
	{
		this.CurrentAreaType = SceneArea.EAreaType.none;
	}

	public bool AddPlayerEffectEvent(PlayEffectEvent effectEvent)
	{
		// An effect with StopMode exactly 16 is refused when one with the same resource name is
		// already listed, so it plays once at a time. All other effects are always added.
		if (effectEvent.StopMode == 16 && this.mPlayEffectList.Count > 0 && this.mPlayEffectList.FindIndex((PlayEffectEvent eff) => eff.StopMode == 16 && eff.Resname == effectEvent.Resname) != -1)
		{
			return false;
		}
		this.mPlayEffectList.Add(effectEvent);
		return true;
	}

	public void RemoveActionCheck(string strAction)
	{
		// Finds the first listed effect whose StopMode is exactly 16 and stops and removes only
		// that one.
		int index = this.mPlayEffectList.FindIndex((PlayEffectEvent eff) => eff.StopMode == 16);
		if (index == -1)
		{
			return;
		}
		this.mPlayEffectList[index].StopEffect();
		this.mPlayEffectList.RemoveAt(index);
	}

	public void OnActionCheck(GameActor.EActionCheckEnum actionType)
	{
		if (actionType == GameActor.EActionCheckEnum.Action_Finish)
		{
			// A finished action also clears the hit flag and the action tag.
			this.OnHitedTarget = false;
			this.ActionTag = string.Empty;
		}
		for (int i = 0; i < this.mPlayEffectList.Count; i++)
		{
			PlayEffectEvent playEffectEvent = this.mPlayEffectList[i];
			// StopMode bits: 2 stops on finish, 8 on interrupt, 4 on hurt or death. A StopMode of
			// 6 stops on finish, hurt or death, and a StopMode of 16 matches none of them.
			if (((playEffectEvent.StopMode & 2) != 0 && actionType == GameActor.EActionCheckEnum.Action_Finish) || ((playEffectEvent.StopMode & 8) != 0 && actionType == GameActor.EActionCheckEnum.Action_Interrupt) || ((playEffectEvent.StopMode & 4) != 0 && (actionType == GameActor.EActionCheckEnum.Action_hurt || actionType == GameActor.EActionCheckEnum.Action_Dead)))
			{
				playEffectEvent.StopEffect();
				this.mPlayEffectList.RemoveAt(i);
				i--;
			}
		}
	}

	public virtual bool CheckTargetType(GameActor other, data_SkillBase skill, HitDefinition definition)
	{
		return true;
	}

	public bool HasSkillInput(int iSkillId)
	{
		return false;
	}

	public void ProcessSkill(data_SkillBase skillbase)
	{
	}

	public void AddBuff(int bufid)
	{
		// Checks in order: unknown id, immunity, rejection by a buff already held, same-caster
		// refusal, removal of the buffs it pushes out, stacking, then creation.
		BuffBase buffBase = BuffBaseManager.instance.Find((uint)bufid);
		if (buffBase == null)
		{
			SingletonMonoBehavior<Logger>.instance.Error("错误的buff id ： {0} !\n", new object[]
			{
				bufid
			});
			return;
		}
		// Immunity (state bit 1) blocks buffs of type 1 only.
		if ((this.CharacterStateMask & 1L) == 1L && buffBase.type == 1)
		{
			SingletonMonoBehavior<Logger>.instance.Log("00ffff", string.Format("BUFF {0} 被排斥, 因为角色 {1} 处于免疫状态\n", buffBase.buffId, this.Name));
			return;
		}
		for (int i = 0; i < this.mBuffs.Count; i++)
		{
			BattleBuff battleBuff = this.mBuffs[i];
			// An existing buff matching this buff's beRejectedDt id, or its group when that group
			// is not empty, keeps the new buff out.
			if (battleBuff.Table.buffId == buffBase.beRejectedDt.id || (battleBuff.Table.buffGroup == buffBase.beRejectedDt.buffGroup && !string.IsNullOrEmpty(buffBase.beRejectedDt.buffGroup)))
			{
				SingletonMonoBehavior<Logger>.instance.Log("00ffff", string.Format("BUFF {0} 被排斥!\n", buffBase.buffId));
				return;
			}
		}
		// With sameCaster 1, a buff with the same id already present wins and the new one is
		// dropped.
		if (buffBase.sameCaster == 1)
		{
			for (int j = 0; j < this.mBuffs.Count; j++)
			{
				BattleBuff battleBuff = this.mBuffs[j];
				if (battleBuff.Table.buffId == buffBase.buffId)
				{
					SingletonMonoBehavior<Logger>.instance.Log("00ffff", string.Format("BUFF {0} 被顶掉!\n", buffBase.buffId));
					return;
				}
			}
		}
		for (int k = 0; k < this.mBuffs.Count; k++)
		{
			BattleBuff battleBuff = this.mBuffs[k];
			// Existing buffs with a group that match the new buff's rejectDt id or group are
			// removed, each firing its end effect, but only when canRemove is above 0.
			if (!string.IsNullOrEmpty(battleBuff.Table.buffGroup))
			{
				if (battleBuff.Table.buffId == buffBase.rejectDt.id || battleBuff.Table.buffGroup == buffBase.rejectDt.buffGroup)
				{
					if (battleBuff.Table.canRemove > 0)
					{
						this.mBuffs.RemoveAt(k);
						k--;
						battleBuff.ActiveEffect(null, GameDef.EBuffEffectActiveType.TypeEnd);
						ObjectPool.Delete<BattleBuff>(battleBuff);
					}
				}
			}
		}
		// With sameCaster 2, an existing copy gains a layer through AddReset instead of a second
		// copy being added. With addNum 3 a copy at level 3 refuses more.
		if (buffBase.sameCaster == 2)
		{
			for (int l = 0; l < this.mBuffs.Count; l++)
			{
				BattleBuff battleBuff = this.mBuffs[l];
				if (battleBuff.Table.buffId == buffBase.buffId)
				{
					if (battleBuff.AddtiveLevel >= buffBase.addNum)
					{
						SingletonMonoBehavior<Logger>.instance.Log("00ffff", string.Format("BUFF {0} 层数达上限!\n", buffBase.buffId));
						return;
					}
					battleBuff.AddReset();
					SingletonMonoBehavior<Logger>.instance.Log("00ffff", string.Format("BUFF {0} 叠加，当前层数 {1} !\n", buffBase.buffId, battleBuff.AddtiveLevel));
					return;
				}
			}
		}
		// Reached when nothing rejected, refused or stacked the buff.
		this.AddBuffInternal(bufid, false);
	}

	public BattleBuff AddBuffInternal(int bufid, bool global)
	{
		BattleBuff battleBuff = ObjectPool.New<BattleBuff>();
		battleBuff.Init(bufid, this);
		// Global buffs go to UserSettings.GlobalBuffList and are not ticked or removed by this
		// actor's buff methods.
		if (global)
		{
			UserSettings.GlobalBuffList.Add(battleBuff);
		}
		else
		{
			this.mBuffs.Add(battleBuff);
		}
		return battleBuff;
	}

	public bool HasBuff(int bufid)
	{
		// Linear scans by buff table id or group; the first match decides.
		for (int i = 0; i < this.mBuffs.Count; i++)
		{
			BattleBuff battleBuff = this.mBuffs[i];
			if (battleBuff.Table.buffId == bufid)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasBuffByType(string buff_group)
	{
		for (int i = 0; i < this.mBuffs.Count; i++)
		{
			BattleBuff battleBuff = this.mBuffs[i];
			if (battleBuff.Table.buffGroup == buff_group)
			{
				return true;
			}
		}
		return false;
	}

	public BattleBuff FindBuff(int bufid)
	{
		for (int i = 0; i < this.mBuffs.Count; i++)
		{
			BattleBuff battleBuff = this.mBuffs[i];
			if (battleBuff.Table.buffId == bufid)
			{
				return battleBuff;
			}
		}
		return null;
	}

	public void RemoveBuff(int bufid)
	{
		for (int i = 0; i < this.mBuffs.Count; i++)
		{
			BattleBuff battleBuff = this.mBuffs[i];
			// Removes only the first buff with the id, firing its end effect before returning it
			// to the pool.
			if (battleBuff.Table.buffId == bufid)
			{
				this.mBuffs.RemoveAt(i);
				battleBuff.ActiveEffect(null, GameDef.EBuffEffectActiveType.TypeEnd);
				ObjectPool.Delete<BattleBuff>(battleBuff);
				break;
			}
		}
	}

	public void RemoveBuffByType(string buff_group)
	{
		for (int i = 0; i < this.mBuffs.Count; i++)
		{
			BattleBuff battleBuff = this.mBuffs[i];
			// Removes every buff in the group; the index steps back after each RemoveAt.
			if (battleBuff.Table.buffGroup == buff_group)
			{
				this.mBuffs.RemoveAt(i);
				i--;
				battleBuff.ActiveEffect(null, GameDef.EBuffEffectActiveType.TypeEnd);
				ObjectPool.Delete<BattleBuff>(battleBuff);
			}
		}
	}

	public void ClearAllBuff()
	{
		// Returns buffs to the pool without firing end effects, unlike RemoveBuff.
		for (int i = 0; i < this.mBuffs.Count; i++)
		{
			BattleBuff battleBuff = this.mBuffs[i];
			ObjectPool.Delete<BattleBuff>(battleBuff);
		}
		this.mBuffs.Clear();
	}

	public void _UpdateBuff(float deltaTime)
	{
		for (int i = 0; i < this.mBuffs.Count; i++)
		{
			BattleBuff battleBuff = this.mBuffs[i];
			battleBuff.OnUpdate(deltaTime);
			// Each buff is ticked first, and ones that report OutOfData are ended, pooled and
			// removed in the same pass.
			if (battleBuff.OutOfData)
			{
				battleBuff.End();
				ObjectPool.Delete<BattleBuff>(battleBuff);
				this.mBuffs.RemoveAt(i);
				i--;
			}
		}
	}

	public virtual void ActiveBuffEffect(GameActor other, GameDef.EBuffEffectActiveType type)
	{
		for (int i = 0; i < this.mBuffs.Count; i++)
		{
			this.mBuffs[i].ActiveEffect(other, type);
		}
	}

	public void SetImmune(bool val)
	{
		GameActor gameActor = this;
		long characterStateMask;
		if (val)
		{
			// Sets or clears bit 1; clearing ANDs with -2, which is ~1. Mask 3 becomes 2.
			characterStateMask = (gameActor.mCharacterStateMask |= 1L);
		}
		else
		{
			characterStateMask = (gameActor.mCharacterStateMask &= -2L);
		}
		gameActor.mCharacterStateMask = characterStateMask;
	}

	public void SetStun(bool val)
	{
		GameActor gameActor = this;
		long characterStateMask;
		if (val)
		{
			// Bit 2; clearing 7 with -3 (~2) leaves 5.
			characterStateMask = (gameActor.mCharacterStateMask |= 2L);
		}
		else
		{
			characterStateMask = (gameActor.mCharacterStateMask &= -3L);
		}
		gameActor.mCharacterStateMask = characterStateMask;
	}

	public void SetSilence(bool val)
	{
		GameActor gameActor = this;
		long characterStateMask;
		if (val)
		{
			// Bit 4; -5 is ~4.
			characterStateMask = (gameActor.mCharacterStateMask |= 4L);
		}
		else
		{
			characterStateMask = (gameActor.mCharacterStateMask &= -5L);
		}
		gameActor.mCharacterStateMask = characterStateMask;
	}

	public void SetShieldDamage(bool val)
	{
		GameActor gameActor = this;
		long characterStateMask;
		if (val)
		{
			// Bit 8; -9 is ~8.
			characterStateMask = (gameActor.mCharacterStateMask |= 8L);
		}
		else
		{
			characterStateMask = (gameActor.mCharacterStateMask &= -9L);
		}
		gameActor.mCharacterStateMask = characterStateMask;
	}

	public void SetShieldDamageHp(bool val)
	{
		GameActor gameActor = this;
		long characterStateMask;
		if (val)
		{
			// Bit 16; -17 is ~16.
			characterStateMask = (gameActor.mCharacterStateMask |= 16L);
		}
		else
		{
			characterStateMask = (gameActor.mCharacterStateMask &= -17L);
		}
		gameActor.mCharacterStateMask = characterStateMask;
	}

	public void SetReflectDamage(bool val)
	{
		GameActor gameActor = this;
		long characterStateMask;
		if (val)
		{
			// Bit 32; -33 is ~32.
			characterStateMask = (gameActor.mCharacterStateMask |= 32L);
		}
		else
		{
			characterStateMask = (gameActor.mCharacterStateMask &= -33L);
		}
		gameActor.mCharacterStateMask = characterStateMask;
	}

	public virtual void EnterMainQTEMode(UnityEngine.Vector3 qtePos, bool focusPos)
	{
		// Only during active play, and only once: bit 256 marks main-QTE mode and a second call
		// returns early.
		if (Singleton<BattleNormalMgr>.instance.State != BattleNormalMgr.EBattleState.OnGame)
		{
			return;
		}
		if (Utility.CheckMask(this.CharacterStateMask, 256))
		{
			return;
		}
		// ExMode is left before bit 256 is set, because OnExitExMode returns early while 256 is
		// set.
		this.OnExitExMode();
		long characterStateMask;
		this.CharacterStateMask = (characterStateMask = (this.CharacterStateMask | 256L));
		this.CharacterStateMask = characterStateMask;
		// Positions are cached so ExitMainQTEMode can put both actors back, and energy drops to 0.
		this.CachedPosition = this.Position;
		this.Attribute.Energe = 0f;
		// A scene with exactly three QTE coordinates overrides qtePos unless focusPos is set;
		// values are hundredths, so [150, 0, -300] gives (1.5, 0, -3).
		if (Singleton<BattleNormalMgr>.instance.CurrentScene.qtePosLs.list.Count == 3 && !focusPos)
		{
			this.Position = new UnityEngine.Vector3((float)Singleton<BattleNormalMgr>.instance.CurrentScene.qtePosLs.list[0] * 0.01f, (float)Singleton<BattleNormalMgr>.instance.CurrentScene.qtePosLs.list[1] * 0.01f, (float)Singleton<BattleNormalMgr>.instance.CurrentScene.qtePosLs.list[2] * 0.01f);
		}
		else
		{
			this.Position = qtePos;
		}
		// The target is frozen: position cached, sub-QTE mode, movement stopped, action movement
		// and AI off.
		this.LockedTarget.CachedPosition = this.LockedTarget.Position;
		this.LockedTarget.EnterSubQTEMode();
		if (this.LockedTarget.OwnMoveController != null)
		{
			this.LockedTarget.OwnMoveController.Stop();
		}
		if (this.LockedTarget.OwnActionController != null)
		{
			this.LockedTarget.OwnActionController.UseMove = false;
		}
		this.LockedTarget.aiEnabled = false;
		UnityEngine.Transform hurtSlot = Utility.FindTransform(this.transform, "hurt_slot");
		// The target is attached to this actor's hurt_slot node when the model has one.
		if (hurtSlot != null)
		{
			Utility.SetIdentityChild(hurtSlot, this.LockedTarget.transform);
		}
		SingletonWindow<BattleWindow>.Get().EnterQTEMode();
		SingletonWindow<BattleQteControlWindow>.Get().Open(this);
		SingletonWindow<BattleQteTipsWindow>.Get().Close();
	}

	public virtual void ExitMainQTEMode()
	{
		long characterStateMask;
		// Bit 256 is cleared first so the OnExitExMode at the end is not blocked by its own guard.
		this.CharacterStateMask = (characterStateMask = (this.CharacterStateMask & -257L));
		this.CharacterStateMask = characterStateMask;
		this.Position = this.CachedPosition;
		this.LockedTarget.transform.parent = null;
		this.LockedTarget.Position = this.LockedTarget.CachedPosition;
		this.LockedTarget.ExitSubQTEMode();
		this.LockedTarget.aiEnabled = true;
		if (this.LockedTarget.OwnActionController != null)
		{
			this.LockedTarget.OwnActionController.UseMove = true;
		}
		// Resets the TypeSha attribute to 0 on exit.
		this.Attribute.SetAttribute(GameDef.EAttrType.TypeSha, 0f);
		SingletonWindow<BattleWindow>.Get().ExitQTEMode();
		SingletonWindow<BattleQteControlWindow>.Get().Close();
		SingletonWindow<BattleQteTipsWindow>.Get().Close();
		this.OnExitExMode();
	}

	public virtual void EnterSubQTEMode()
	{
		long characterStateMask;
		// Sets bit 512 and hides the actor with SetActive(false).
		this.CharacterStateMask = (characterStateMask = (this.CharacterStateMask | 512L));
		this.CharacterStateMask = characterStateMask;
		this.OnExitExMode();
		this.SetActive(false);
	}

	public virtual void ExitSubQTEMode()
	{
		long characterStateMask;
		// Clears bit 512 before showing the actor again.
		this.CharacterStateMask = (characterStateMask = (this.CharacterStateMask & -513L));
		this.CharacterStateMask = characterStateMask;
		this.SetActive(true);
		this.OnExitExMode();
	}

	public virtual void EnterPowerMaxState()
	{
		// Sets bit 128, read by IsPowerMaxState and used by _UpdatePowerMaxState to drain energy
		// each frame.
		this.CharacterStateMask = Utility.AddMask(this.CharacterStateMask, 128);
		SingletonWindow<BattleWindow>.Get().ShowSuperMaxEffect2(base.UnitType == GameDef.EUnitType.Monster, true);
		SingletonWindow<BattleWindow>.Get().ShowSuperMaxEffect(base.UnitType == GameDef.EUnitType.Monster, false);
		if (this.OwnActionController != null)
		{
			// Switches at once to the active group's power-max action.
			this.OwnActionController.ChangeActionImmediately(this.OwnActionController.ActiveGroup.PowerMaxAction);
		}
	}

	public virtual void ExitPowerMaxState()
	{
		this.CharacterStateMask = Utility.DelMask(this.CharacterStateMask, 128);
		// Leaving power max removes every buff in the super group.
		this.RemoveBuffByType("super");
		SingletonWindow<BattleWindow>.Get().ShowSuperMaxEffect2(base.UnitType == GameDef.EUnitType.Monster, false);
		if (SingletonWindow<BattleQteTipsWindow>.Get() != null)
		{
			SingletonWindow<BattleQteTipsWindow>.Get().Close();
		}
	}

	public void _UpdatePowerMaxState(float deltaTime)
	{
		if (!this.IsPowerMaxState)
		{
			return;
		}
		// Drains 1000 × max(1 − supertimeAdd/100, 0) energy per second: supertimeAdd 20 and
		// deltaTime 0.02 drain 16. At 100 or more nothing drains.
		float energyDrain = 1000f * Mathf.Max(1f - (float)this.Table.supertimeAdd * 0.01f, 0f) * deltaTime;
		this.Attribute.Energe -= energyDrain;
		// Exits when energy reaches 0, but not during main QTE (bit 256), where energy was already
		// set to 0 on entry.
		if (this.Attribute.Energe <= 0f && !this.CheckCharacterState(256))
		{
			this.ExitPowerMaxState();
		}
	}

	public void SimpleChangeAction(string action)
	{
		if (string.IsNullOrEmpty(action))
		{
			return;
		}
		ActionController ownActionController = this.OwnActionController;
		if (ownActionController != null)
		{
			ownActionController.ChangeAction(action, 0);
		}
	}

	public void AddChildUnit(GameActor unit)
	{
		// Links both ways; the child's _OnDestroy calls DestroyChildUnit on this parent.
		unit.ParentUnit = this;
		this.mChildUnit.Add(unit);
	}

	public void DestroyChildUnit(GameActor unit)
	{
		this.mChildUnit.Remove(unit);
	}

	public void InitCapturePosition(ref UnityEngine.Matrix4x4 Mat)
	{
		UnityEngine.Matrix4x4 inverse = Mat.inverse;
		this.mIsCapture = true;
		// Stores the position in the capture matrix's local space and the unit direction from its
		// origin to that point.
		this.mCapturePosition = inverse.MultiplyPoint(base.Position);
		this.mCaptureVector = this.mCapturePosition.normalized;
		// With the translation column zeroed, MultiplyPoint only rotates and scales, so the
		// forward vector is carried as a direction.
		inverse.m03 = (inverse.m13 = (inverse.m23 = 0f));
		this.mCaptureForward = inverse.MultiplyPoint(this.transform.forward);
	}

	public void MoveCapture(ref UnityEngine.Matrix4x4 Mat, float vUpSpeed, float vCenterSpeed)
	{
		if (vUpSpeed != 0f)
		{
			// Rises in local y at vUpSpeed per second.
			this.mCapturePosition.y = this.mCapturePosition.y + vUpSpeed * UnityEngine.Time.deltaTime;
		}
		if (vCenterSpeed != 0f && UnityEngine.Vector3.zero != this.mCapturePosition)
		{
			UnityEngine.Vector3 previousPosition = this.mCapturePosition;
			// Pulls toward the local origin at vCenterSpeed per second; if a step passes the
			// origin, the dot product of old and new positions turns negative and the position
			// snaps to zero. (2,0,0) minus (3,0,0) gives dot −2, so it snaps.
			this.mCapturePosition -= this.mCaptureVector * UnityEngine.Time.deltaTime * vCenterSpeed;
			if (UnityEngine.Vector3.Dot(previousPosition, this.mCapturePosition) < 0f)
			{
				this.mCapturePosition = UnityEngine.Vector3.zero;
			}
		}
		UnityEngine.Vector3 v = Mat.MultiplyPoint(this.mCapturePosition);
		// The local point is turned back into world space and reached through Move, so wall
		// probing and area checks still run.
		this.Move(v - this.Position);
	}

	public void RotateCapture(ref UnityEngine.Matrix4x4 Mat)
	{
		UnityEngine.Matrix4x4 matrix = Mat;
		matrix.m03 = (matrix.m13 = (matrix.m23 = 0f));
		UnityEngine.Vector3 forward = matrix.MultiplyPoint(this.mCaptureForward);
		// Yaw in radians from the transformed forward, where 0 faces +z: forward (1,0,1) gives
		// π/4.
		float orientation = Mathf.Atan2(forward.x, forward.z);
		base.Orientation = orientation;
	}

	public void EndCapture()
	{
		this.mIsCapture = false;
	}

	public void FaceTarget(UnityEngine.Vector3 vTargetPos, bool NoNav = false)
	{
		if (!NoNav)
		{
			// Without NoNav the actor is sent to the point through the MoveController; with it,
			// only the yaw changes.
			if (this.OwnMoveController)
			{
				this.OwnMoveController.MoveTo(vTargetPos, false);
			}
		}
		else
		{
			float x = vTargetPos.x - this.Position.x;
			float z = vTargetPos.z - this.Position.z;
			float orientation = Mathf.Atan2(x, z);
			base.Orientation = orientation;
		}
	}

	public void MultiplyAnimationSpeed(float timeScale)
	{
	}

	public void CheckActionInput(float deltaTime)
	{
		// Nothing is checked while an action is already queued, so one link is handled at a time.
		if (this.OwnActionController == null || this.OwnActionController.ActiveAction == null || this.OwnActionController.HasQueuedAction)
		{
			return;
		}
		ActionData activeAction = this.OwnActionController.ActiveAction;
		// Interrupts are tried in list order and the first one that links ends the loop, so
		// earlier entries win.
		for (int i = 0; i < this.OwnActionController.ActiveAction.InterruptList.Count; i++)
		{
			if (this.OwnActionController.GetInterruptEnabled(i))
			{
				ActionInterruptData actionInterruptData = activeAction.InterruptList[i];
				bool inputPassed = false;
				if (actionInterruptData.NoInput)
				{
					inputPassed = true;
				}
				else
				{
					inputPassed = this._CheckInterruptInput(actionInterruptData, deltaTime);
				}
				if (inputPassed)
				{
					// Full conditions are checked only when the interrupt asks for them.
					if (!actionInterruptData.CheckAllCondition || this.OwnActionController.CheckActionInterrupt(actionInterruptData))
					{
						if (this.OwnActionController.LinkAction(actionInterruptData))
						{
							break;
						}
					}
				}
			}
		}
	}

	public virtual void OnChangeAction(ActionData actionData)
	{
		this.OnHitedTarget = false;
	}

	public virtual bool CheckActionCanChange(string strActionId)
	{
		return true;
	}

	public virtual void ClearFlags()
	{
	}

	public virtual void OnDodgeEx(GameActor attacker, HitDefinition hitDefinition)
	{
		if (base.UnitType == GameDef.EUnitType.MainPlayer)
		{
			Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_miss, Singleton<GameSetupXmlClass>.instance.settlement.f);
		}
		Singleton<UIDamageInfoMgr>.instance.ShowDamage(this, 0f, UIDamageInfo.EDamageType.miss);
	}

	public virtual void OnBeKnockOutExEnter()
	{
		if (Singleton<BattleNormalMgr>.instance.State != BattleNormalMgr.EBattleState.OnGame)
		{
			return;
		}
		SingletonWindow<BattleChaseWindow>.Get().Open(new object[]
		{
			base.UnitType != GameDef.EUnitType.MainPlayer
		});
		if (base.UnitType != GameDef.EUnitType.MainPlayer)
		{
			Singleton<BattleNormalMgr>.instance.Score.BeginKnockOutExTimer = true;
			Singleton<BattleNormalMgr>.instance.Score.KnockOutExTime = 0f;
		}
	}

	public virtual void OnBeKnockOutExExit()
	{
		SingletonWindow<BattleChaseWindow>.Get().Close();
		Singleton<BattleNormalMgr>.instance.Score.BeginKnockOutExTimer = false;
	}

	public data_SkillBase FindRoleSkillID(int skType)
	{
		// Returns null when the role has no skill row or skType is outside 1 to 24.
		role_skill role_skill = role_skillManager.instance.Find((uint)this.TableID);
		if (role_skill == null)
		{
			return null;
		}
		switch (skType)
		{
		case 1:
			return data_SkillBaseManager.instance.Find(role_skill.skill1);
		case 2:
			return data_SkillBaseManager.instance.Find(role_skill.skill2);
		case 3:
			return data_SkillBaseManager.instance.Find(role_skill.skill3);
		case 4:
			return data_SkillBaseManager.instance.Find(role_skill.skill4);
		case 5:
			return data_SkillBaseManager.instance.Find(role_skill.skill5);
		case 6:
			return data_SkillBaseManager.instance.Find(role_skill.skill6);
		case 7:
			return data_SkillBaseManager.instance.Find(role_skill.skill7);
		case 8:
			return data_SkillBaseManager.instance.Find(role_skill.skill8);
		case 9:
			return data_SkillBaseManager.instance.Find(role_skill.skill9);
		case 10:
			return data_SkillBaseManager.instance.Find(role_skill.skill10);
		case 11:
			return data_SkillBaseManager.instance.Find(role_skill.skill11);
		case 12:
			return data_SkillBaseManager.instance.Find(role_skill.skill12);
		case 13:
			return data_SkillBaseManager.instance.Find(role_skill.skill13);
		case 14:
			return data_SkillBaseManager.instance.Find(role_skill.skill14);
		case 15:
			return data_SkillBaseManager.instance.Find(role_skill.skill15);
		case 16:
			return data_SkillBaseManager.instance.Find(role_skill.skill16);
		case 17:
			return data_SkillBaseManager.instance.Find(role_skill.skill17);
		case 18:
			return data_SkillBaseManager.instance.Find(role_skill.skill18);
		case 19:
			return data_SkillBaseManager.instance.Find(role_skill.skill19);
		case 20:
			return data_SkillBaseManager.instance.Find(role_skill.skill20);
		case 21:
			return data_SkillBaseManager.instance.Find(role_skill.skill21);
		case 22:
			return data_SkillBaseManager.instance.Find(role_skill.skill22);
		case 23:
			return data_SkillBaseManager.instance.Find(role_skill.skill23);
		case 24:
			return data_SkillBaseManager.instance.Find(role_skill.skill24);
		default:
			return null;
		}
	}

	public bool CheckCharacterState(int stateID)
	{
		// All bits of stateID must be set: 3 needs both 1 and 2.
		return (this.mCharacterStateMask & stateID) == stateID;
	}

	public virtual bool SenseTarget(ActionInterruptData interrupt, int type)
	{
		// Every test needs a locked target that reports Done.
		if (this.LockedTarget == null || !this.LockedTarget.Done)
		{
			return false;
		}
		if (type == 0)
		{
			// The interrupt's stored height is one lower than the controller's HeightState value:
			// stored 0 matches HeightState 1.
			if (interrupt.CheckTargetHeight + 1 == (int)this.LockedTarget.OwnActionController.HeightState)
			{
				return true;
			}
		}
		else if (type == 1)
		{
			UnityEngine.Vector3 fromTarget = this.Position - this.LockedTarget.Position;
			// Angle in degrees (57.29578 per radian) of this actor as seen from the target, where
			// 0 is +z and values run from −180 to 180; both bounds are inclusive.
			float worldAngle = Mathf.Atan2(fromTarget.x, fromTarget.z) * 57.29578f;
			if (worldAngle >= interrupt.TargetWorldAngleMin && worldAngle <= interrupt.TargetWorldAngleMax)
			{
				return true;
			}
		}
		else if (type == 2)
		{
			// Distances are stored in hundredths (300 means 3.0) and compared squared on the flat
			// plane, with both bounds inclusive.
			float minDistance = (float)interrupt.MinTargetDistance * 0.01f;
			float maxDistance = (float)interrupt.MaxTargetDistance * 0.01f;
			UnityEngine.Vector3 ownPosition = this.Position;
			ownPosition.y = 0f;
			UnityEngine.Vector3 targetPosition = this.LockedTarget.Position;
			targetPosition.y = 0f;
			float minDistanceSqr = minDistance * minDistance;
			float maxDistanceSqr = maxDistance * maxDistance;
			float distanceSqr = UnityEngine.Vector3.SqrMagnitude(targetPosition - ownPosition);
			if (distanceSqr >= minDistanceSqr && distanceSqr <= maxDistanceSqr)
			{
				return true;
			}
		}
		else if (type == 3)
		{
			UnityEngine.Vector3 forward = this.transform.forward;
			forward.y = 0f;
			UnityEngine.Vector3 ownPosition = this.Position;
			ownPosition.y = 0f;
			UnityEngine.Vector3 targetPosition = this.LockedTarget.Position;
			targetPosition.y = 0f;
			// The target must be in a cone MaxTargetAngle wide centred on this actor's facing: 90
			// gives cos 45° ≈ 0.707, and the comparison is strict.
			float cosHalfAngle = Mathf.Cos((float)interrupt.MaxTargetAngle * 0.5f * Mathf.Deg2Rad);
			UnityEngine.Vector3 toTarget = (targetPosition - ownPosition).normalized;
			float dot = UnityEngine.Vector3.Dot(toTarget, forward);
			if (dot > cosHalfAngle)
			{
				return true;
			}
		}
		else
		{
			if (type == 4)
			{
				return this.LockedTarget.OwnActionController.IsKnockOutEx;
			}
			if (type == 5)
			{
				UnityEngine.Vector3 targetForward = this.LockedTarget.transform.forward;
				targetForward.y = 0f;
				UnityEngine.Vector3 targetPosition = this.LockedTarget.Position;
				targetPosition.y = 0f;
				UnityEngine.Vector3 ownPosition = this.Position;
				ownPosition.y = 0f;
				// Mirror of type 3: this actor must be in a cone OwnerWorldAngleMax wide in front
				// of the target.
				float cosHalfAngle = Mathf.Cos((float)interrupt.OwnerWorldAngleMax * 0.5f * Mathf.Deg2Rad);
				UnityEngine.Vector3 fromTarget = (ownPosition - targetPosition).normalized;
				float dot = UnityEngine.Vector3.Dot(fromTarget, targetForward);
				if (dot > cosHalfAngle)
				{
					return true;
				}
			}
			else if (type == 6)
			{
				return this.LockedTarget.OwnActionController.TestingQte;
			}
		}
		return false;
	}

	public virtual bool ListTargetsNew(bool IsEvent, float MinRadius, float MaxRadius, float ListAngle, UnityEngine.Vector3 OffsetPoint, bool SecondCheck)
	{
		UnityEngine.Vector3 forward = this.transform.forward;
		forward.y = 0f;
		float minRadiusSqr = MinRadius * MinRadius;
		float maxRadiusSqr = MaxRadius * MaxRadius;
		UnityEngine.Vector3 origin = this.Position;
		origin += OffsetPoint;
		origin.y = 0f;
		// Only LockedTarget is tested. ListAngle is used whole as the half-angle, unlike
		// SenseTarget, which halves it: 60 gives cos 0.5, so 60° either side.
		float cosHalfAngle = Mathf.Cos(ListAngle * Mathf.Deg2Rad);
		GameActor coneTarget = null;
		GameActor nearestTarget = null;
		float coneDistanceSqr = float.MaxValue;
		float nearestDistanceSqr = float.MaxValue;
		UnityEngine.Vector3 targetPosition = this.LockedTarget.Position;
		targetPosition.y = 0f;
		float distanceSqr = UnityEngine.Vector3.SqrMagnitude(targetPosition - origin);
		// The ring test is flat and inclusive, measured from the position plus OffsetPoint.
		if (distanceSqr >= minRadiusSqr && distanceSqr <= maxRadiusSqr)
		{
			UnityEngine.Vector3 toTarget = (targetPosition - origin).normalized;
			float dot = UnityEngine.Vector3.Dot(toTarget, forward);
			if (dot > cosHalfAngle && distanceSqr < coneDistanceSqr)
			{
				coneDistanceSqr = distanceSqr;
				coneTarget = this.LockedTarget;
			}
			if (distanceSqr < nearestDistanceSqr)
			{
				nearestTarget = this.LockedTarget;
				nearestDistanceSqr = distanceSqr;
			}
		}
		GameActor foundTarget = null;
		// A target in the cone always counts; with SecondCheck, a target in the ring but outside
		// the cone also counts.
		if (coneTarget != null)
		{
			foundTarget = coneTarget;
		}
		else if (SecondCheck)
		{
			foundTarget = nearestTarget;
		}
		return foundTarget != null;
	}

	private bool _CheckInterruptInput(ActionInterruptData interrupt, float deltaTime)
	{
		// With both inputs flagged and only input 1 held, OR mode passes and AND mode fails; with
		// no input flagged it always fails.
		if (!interrupt.IsCheckInput1 && !interrupt.IsCheckInput2)
		{
			return false;
		}
		if (!interrupt.AndCondition)
		{
			// OR mode needs either checked input and AND mode needs every checked one.
			if ((!interrupt.IsCheckInput1 || !InputMgr.Instance.HasInput(interrupt.CheckInput1.InputKey, interrupt.CheckInput1.InputType, deltaTime)) && (!interrupt.IsCheckInput2 || !InputMgr.Instance.HasInput(interrupt.CheckInput2.InputKey, interrupt.CheckInput2.InputType, deltaTime)))
			{
				return false;
			}
		}
		else if ((interrupt.IsCheckInput1 && !InputMgr.Instance.HasInput(interrupt.CheckInput1.InputKey, interrupt.CheckInput1.InputType, deltaTime)) || (interrupt.IsCheckInput2 && !InputMgr.Instance.HasInput(interrupt.CheckInput2.InputKey, interrupt.CheckInput2.InputType, deltaTime)))
		{
			return false;
		}
		return true;
	}

	public virtual void OnActionGroupChange(int GrpIdx)
	{
	}

	protected virtual void _InitAttr()
	{
		this.Attribute.InitFromTable();
	}

	public void AddMorale(float addVal, float delay = 0f)
	{
		// The UI is refreshed only when the battle window exists, with the bar update delayed by
		// delay seconds.
		this.Attribute.Morale += addVal;
		if (SingletonWindow<BattleWindow>.Get() != null)
		{
			SingletonWindow<BattleWindow>.Get().UpdateSPUI(this, this.Attribute.Morale, delay);
		}
	}

	public void AddEnerge(float addVal, float delay = 0f)
	{
		// The old value is kept so CheckEnergeMax can see whether this change crossed the maximum.
		float energe = this.Attribute.Energe;
		this.Attribute.Energe += addVal;
		if (SingletonWindow<BattleWindow>.Get() != null)
		{
			if (addVal > 0f)
			{
				// Only gains show the add effect; losses change energy silently.
				SingletonWindow<BattleWindow>.Get().ShowMpAddEffect(base.UnitType == GameDef.EUnitType.Monster);
			}
			this.CheckEnergeMax(energe, this.Attribute.Energe);
		}
	}

	public void CheckEnergeMax(float old, float current)
	{
		// Fires only when a change crosses max from below outside power max: with max 1000, 950 to
		// 1010 fires and 1010 to 1050 does not. The super button appears for the main player only.
		if (old < this.Attribute.MaxEnerge && current >= this.Attribute.MaxEnerge && !this.IsPowerMaxState)
		{
			SingletonWindow<BattleWindow>.Get().ShowSuperMaxEffect(base.UnitType == GameDef.EUnitType.Monster, true);
			if (base.UnitType == GameDef.EUnitType.MainPlayer)
			{
				SingletonWindow<BattleWindow>.Get().ShowSuperButton(true);
			}
		}
	}

	public void SetMorale(float val)
	{
		this.Attribute.Morale = val;
		if (SingletonWindow<BattleWindow>.Get() != null)
		{
			SingletonWindow<BattleWindow>.Get().UpdateSPUI(this, this.Attribute.Morale, 0f);
		}
	}

	public virtual bool ProcessNormalHitResult(GameActor attacker)
	{
		return true;
	}

	protected virtual void _OnLockTargetChanged()
	{
	}

	private void _RecoveryMorale(float deltaTime)
	{
		if (!this.IsRecoveryMorale)
		{
			return;
		}
		// Waits out the delay first; the frame that reaches zero adds nothing.
		if (this.RecoveryMoraleDelay > 0f)
		{
			this.RecoveryMoraleDelay -= deltaTime;
			return;
		}
		// Stops after more than RecoveryMoraleMax has been recovered, and ends the break state,
		// which tells the battle window to clear it.
		if (this.Attribute.MoraleRecover > this.RecoveryMoraleMax)
		{
			this.IsRecoveryMorale = false;
			this.IsBeBreakDef = false;
			return;
		}
		// Charge grows by AcMoraleCharge per second and morale grows by charge per second: with
		// acceleration 100 and 0.1 s frames, charge goes 10, 20 and the gains 1, 2.
		this.Attribute.MoraleCharge += this.Attribute.AcMoraleCharge * UnityEngine.Time.deltaTime;
		float moraleGain = this.Attribute.MoraleCharge * UnityEngine.Time.deltaTime;
		this.Attribute.MoraleRecover += moraleGain;
		this.AddMorale(moraleGain, 0f);
	}

	public virtual void OnBeBreakDefense(GameActor attacker, float damage, float addVal)
	{
		// Shows the break, marks the actor broken and switches to the group's break action; score
		// is added only when the main player broke it.
		SingletonWindow<BattleWindow>.Get().Break(this, attacker, damage, addVal);
		this.IsBeBreakDef = true;
		ActionController ownActionController = this.OwnActionController;
		if (ownActionController != null && ownActionController.ActiveGroup != null)
		{
			ownActionController.ChangeAction(ownActionController.ActiveGroup.BreakAction, null, 0);
		}
		if (attacker.UnitType == GameDef.EUnitType.MainPlayer)
		{
			Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_break, Singleton<GameSetupXmlClass>.instance.settlement.g);
		}
	}

	public virtual void OnBounce(GameActor other, HitDefinition hitDef)
	{
		ActionController ownActionController = this.OwnActionController;
		if (ownActionController != null && ownActionController.ActiveGroup != null)
		{
			ownActionController.ChangeAction(ownActionController.ActiveGroup.Bounce, null, 0);
		}
	}

	public virtual void OnBlock(GameActor other, HitDefinition hitDef)
	{
		if (base.UnitType == GameDef.EUnitType.MainPlayer)
		{
			// Blocking as main player starts the counter timer that OnBeHited reads to award
			// counter-attack score.
			Singleton<BattleNormalMgr>.instance.Score.BeginBouneTimer = true;
			Singleton<BattleNormalMgr>.instance.Score.BouneTime = 0f;
		}
		Singleton<UIDamageInfoMgr>.instance.ShowDamage(this, 0f, UIDamageInfo.EDamageType.bounce);
	}

	public virtual bool CheckHit(GameActor defender)
	{
		return true;
	}

	public virtual void OnEnterExMode()
	{
		// Skipped during main or sub QTE (bits 256 and 512) or when already in ExMode.
		if ((this.CharacterStateMask & 256L) == 256L || (this.CharacterStateMask & 512L) == 512L || this.InExMode)
		{
			return;
		}
		this.InExMode = true;
		Utility.SetObjectLayer(base.gameObject, GameDef.EXCAMERA_LAYER);
		// Scene objects among the hit units that have an ExFlag follow the actor into ExMode.
		for (int i = 0; i < Singleton<GameUnitMgr>.instance.HitUnits.Count; i++)
		{
			GameUnit gameUnit = Singleton<GameUnitMgr>.instance.HitUnits[i];
			if (gameUnit.UnitType == GameDef.EUnitType.SceneObject)
			{
				SceneObject sceneObject = (SceneObject)gameUnit;
				if (sceneObject.ExFlag != null)
				{
					sceneObject.OnEnterExMode();
				}
			}
		}
	}

	public virtual void OnExitExMode()
	{
		if ((this.CharacterStateMask & 256L) == 256L || (this.CharacterStateMask & 512L) == 512L || !this.InExMode)
		{
			return;
		}
		this.InExMode = false;
		Utility.SetObjectLayer(base.gameObject, GameDef.UNIT_LAYER);
		for (int i = 0; i < this.mPlayEffectList.Count; i++)
		{
			PlayEffectEvent playEffectEvent = this.mPlayEffectList[i];
			// Effects that were moved to the ExMode layer return to their own layer; those with
			// StopMode 0 or 1 are dropped from the list without calling StopEffect.
			if (playEffectEvent.InExMode)
			{
				playEffectEvent.ResetLayer();
			}
			if (playEffectEvent.StopMode == 0 || playEffectEvent.StopMode == 1)
			{
				this.mPlayEffectList.RemoveAt(i);
				i--;
			}
		}
		for (int j = 0; j < Singleton<GameUnitMgr>.instance.HitUnits.Count; j++)
		{
			GameUnit gameUnit = Singleton<GameUnitMgr>.instance.HitUnits[j];
			if (gameUnit.UnitType == GameDef.EUnitType.SceneObject)
			{
				SceneObject sceneObject = (SceneObject)gameUnit;
				if (sceneObject.ExFlag != null)
				{
					sceneObject.OnExitExMode();
				}
			}
		}
	}

	public virtual void OnHited(GameActor defender, HitDefinition hitDefinition)
	{
		// Called on the attacker, so its buffs fire attack effects.
		this.ActiveBuffEffect(null, GameDef.EBuffEffectActiveType.TypeAttack);
	}

	public GameActor GetRealParentUnit(GameActor srcActor)
	{
		// Starts at the source's parent, not the source, and skips bullet parents: bullet → bullet
		// → hero returns the hero, and a chain of only bullets returns null.
		GameActor gameActor = srcActor.ParentUnit;
		while (gameActor != null && gameActor.UnitType == GameDef.EUnitType.Bullet)
		{
			gameActor = gameActor.ParentUnit;
		}
		return gameActor;
	}

	public virtual void OnBeHited(GameActor attacker, HitDefinition hitDefinition, out bool crited)
	{
		// Bullets are credited to their RealOwner for score and morale; attacker itself is still
		// used for some reads below.
		GameActor creditedActor = (attacker.UnitType != GameDef.EUnitType.Bullet) ? attacker : attacker.RealOwner;
		if (creditedActor.UnitType == GameDef.EUnitType.MainPlayer)
		{
			Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_hit, Singleton<GameSetupXmlClass>.instance.settlement.a1);
			// Hits during an active knock-out chase or block-counter window add bonus score and
			// extend those timers.
			if (Singleton<BattleNormalMgr>.instance.Score.BeginKnockOutExTimer)
			{
				Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_zuijilianji, Singleton<GameSetupXmlClass>.instance.settlement.c2);
				Singleton<BattleNormalMgr>.instance.Score.KnockOutExTime += Singleton<GameSetupXmlClass>.instance.settlement.c2AddTime;
			}
			if (Singleton<BattleNormalMgr>.instance.Score.BeginBouneTimer)
			{
				Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_gedangfanji, Singleton<GameSetupXmlClass>.instance.settlement.d2);
				Singleton<BattleNormalMgr>.instance.Score.BouneTime += Singleton<GameSetupXmlClass>.instance.settlement.d2AddTime;
			}
		}
		attacker.OnHitedTarget = true;
		// A skill of type 1 spends morale as HP damage; any other hit, or no skill, deals morale
		// damage.
		if (hitDefinition.Skill != null && hitDefinition.Skill.type == 1)
		{
			if (base.UnitType == GameDef.EUnitType.MainPlayer)
			{
				Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_hpbeiji, Singleton<GameSetupXmlClass>.instance.settlement.j2);
			}
			if (creditedActor.UnitType == GameDef.EUnitType.MainPlayer)
			{
				float moraleRatio = creditedActor.Attribute.Morale / creditedActor.Attribute.MaxBaseMorale;
				if (moraleRatio <= Singleton<GameSetupXmlClass>.instance.settlement.h2Val)
				{
					Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_kuaishuhuifu, Singleton<GameSetupXmlClass>.instance.settlement.h2);
				}
			}
			crited = false;
			// The attacker's current morale becomes HP damage, or 0 if the attacker is broken; the
			// credited actor's morale is then emptied.
			float spentMorale = (!attacker.IsBeBreakDef) ? attacker.Attribute.Morale : 0f;
			creditedActor.SetMorale(0f);
			this.Attribute.Hp -= spentMorale;
			SingletonWindow<BattleWindow>.Get().ShowDamage(spentMorale);
			// Recovery after spending: with max 1000, spent 500 and moraleCharge 10, the ratio is
			// 2 and the base 100, so acceleration is max(200, Acm); the share 0.5 gives delay
			// min(0.5 × T, Tm). Spending less recovers faster and sooner.
			float maxToSpentRatio = attacker.Attribute.MaxBaseMorale / Mathf.Max(spentMorale, 1f);
			float spentShare = spentMorale / attacker.Attribute.MaxBaseMorale;
			int moraleChargePercent = 0;
			if (attacker is Monster)
			{
				Monster monster = attacker as Monster;
				moraleChargePercent = monster.Table.moraleCharge;
			}
			else
			{
				moraleChargePercent = attacker.Table.moraleCharge;
			}
			float moraleChargeBase = attacker.Attribute.MaxBaseMorale * (float)moraleChargePercent * 0.01f;
			float chargeAcceleration = Mathf.Max(maxToSpentRatio * moraleChargeBase, Singleton<GameSetupXmlClass>.instance.combat.Acm);
			float recoveryDelay = Mathf.Min(spentShare * Singleton<GameSetupXmlClass>.instance.combat.T, Singleton<GameSetupXmlClass>.instance.combat.Tm);
			creditedActor.Attribute.MoraleRecover = 0f;
			creditedActor.Attribute.MoraleCharge = 0f;
			creditedActor.Attribute.AcMoraleCharge = chargeAcceleration;
			creditedActor.IsRecoveryMorale = true;
			creditedActor.RecoveryMoraleMax = attacker.Attribute.MaxBaseMorale;
			creditedActor.RecoveryMoraleDelay = recoveryDelay;
			// The attacker's break ends after the spend.
			attacker.IsBeBreakDef = false;
		}
		else
		{
			if (base.UnitType == GameDef.EUnitType.MainPlayer)
			{
				Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_shiqibeiji, Singleton<GameSetupXmlClass>.instance.settlement.j1);
			}
			if (creditedActor.UnitType == GameDef.EUnitType.MainPlayer)
			{
				float moraleRatio = creditedActor.Attribute.Morale / creditedActor.Attribute.MaxBaseMorale;
				if (moraleRatio <= Singleton<GameSetupXmlClass>.instance.settlement.h1Val)
				{
					Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_weixiangongji, Singleton<GameSetupXmlClass>.instance.settlement.h1);
				}
			}
			float moraleAttack = attacker.Attribute.GetAttribute(GameDef.EAttrType.TypeMoraleAtk);
			float moraleDefense = this.Attribute.GetAttribute(GameDef.EAttrType.TypeMoraleDefense);
			float num12 = 0f;
			// Morale damage is morale attack × sPAP/100; with no skill the scale is 0 and only the
			// floor of 1 applies.
			float skillScale = (hitDefinition.Skill == null) ? 0f : ((float)hitDefinition.Skill.sPAP * 0.01f);
			float d = 0f;
			float baseDamage = moraleAttack * (1f + num12) * skillScale * (1f - d);
			float d2 = 0f;
			float num15 = 0f;
			float critBonus = attacker.Attribute.GetAttribute(GameDef.EAttrType.TypeCritAttack) * 0.001f;
			float critScale = 0f;
			float skillCritRate = (hitDefinition.Skill == null) ? 1f : ((float)hitDefinition.Skill.baojiJilv * 0.001f);
			float skillCritMultiplier = (hitDefinition.Skill == null) ? 1f : ((float)hitDefinition.Skill.baojiBeilv * 0.001f);
			// Crit chance is CriticalPer × baojiJilv/1000 × baojiBeilv/1000, with factors of 1
			// when there is no skill.
			crited = (UnityEngine.Random.Range(0f, 1f) <= attacker.Attribute.CriticalPer * skillCritRate * skillCritMultiplier);
			if (crited)
			{
				// A crit multiplies by 1 + CritAttack/1000: 500 gives ×1.5.
				critScale = (1f + num15) * (1f + critBonus);
				if (creditedActor.UnitType == GameDef.EUnitType.MainPlayer)
				{
					Singleton<BattleNormalMgr>.instance.Score.AddScore(BattleScore.EScoreType.st_crite, Singleton<GameSetupXmlClass>.instance.settlement.a2);
				}
			}
			else
			{
				critScale = 1f + num15;
			}
			float a = Singleton<GameSetupXmlClass>.instance.combat.A;
			// The reduction is defense over combat.A. When defense is at least A, defenseFactor is
			// zero or negative, so the damage falls to the floor of 1.
			float defenseReduction = d + moraleDefense / a;
			float defenseFactor = 1f - defenseReduction;
			float minMoraleDamage = 1f;
			// Worked example: attack 200, sPAP 150 gives 300; a crit with CritAttack 500 gives
			// 450; defense 50 with A 200 leaves factor 0.75, so 337.5 morale is lost. Never less
			// than 1.
			float moraleDamage = Mathf.Max(baseDamage * critScale * defenseFactor, minMoraleDamage);
			this.AddMorale(-moraleDamage, 0f);
			SingletonWindow<BattleWindow>.Get().PlayMoraleShakeEffect(this);
			SingletonWindow<BattleWindow>.Get().ShowDamageUIEffect(-moraleDamage, this, false);
			if (base.UnitType == GameDef.EUnitType.MainPlayer)
			{
				Singleton<UIDamageInfoMgr>.instance.ShowDamage(this, moraleDamage, UIDamageInfo.EDamageType.player);
			}
			else
			{
				Singleton<UIDamageInfoMgr>.instance.ShowDamage(this, moraleDamage, (!crited) ? UIDamageInfo.EDamageType.normal : UIDamageInfo.EDamageType.crit);
			}
			// The defender breaks once, when morale reaches 0 and it is not already broken.
			if (this.Attribute.Morale <= 0f && !this.IsBeBreakDef)
			{
				this.OnBeBreakDefense(creditedActor, moraleDamage, Singleton<BattleNormalMgr>.instance.MoraleAward);
				this.IsRecoveryMorale = true;
				int moraleChargePercent = 0;
				if (this is Monster)
				{
					Monster monster = this as Monster;
					moraleChargePercent = monster.Table.moraleCharge;
				}
				else
				{
					moraleChargePercent = this.Table.moraleCharge;
				}
				// While broken, charge is fixed at max × moraleCharge% × BreakX and acceleration
				// is 0, so morale returns at a steady rate, with no delay, until max base morale
				// has been recovered.
				this.Attribute.MoraleCharge = this.Attribute.MaxBaseMorale * (float)moraleChargePercent * 0.01f * Singleton<GameSetupXmlClass>.instance.combat.BreakX;
				this.Attribute.AcMoraleCharge = 0f;
				this.IsRecoveryMorale = true;
				this.RecoveryMoraleMax = this.Attribute.MaxBaseMorale;
				this.RecoveryMoraleDelay = 0f;
				this.Attribute.MoraleRecover = 0f;
				// The pending award goes to the credited actor after BreakTimeX and is reset; the
				// battle manager starts its own recovery, with a delay of awardX/100 and a charge
				// of awardY percent of max.
				float moraleAward = Singleton<BattleNormalMgr>.instance.MoraleAward;
				creditedActor.AddMorale(moraleAward, Singleton<GameSetupXmlClass>.instance.combat.BreakTimeX);
				Singleton<BattleNormalMgr>.instance.MoraleAward = 0f;
				Singleton<BattleNormalMgr>.instance.IsRecoveryMorale = true;
				Singleton<BattleNormalMgr>.instance.RecoveryMoraleDelay = float.Parse(Singleton<BattleNormalMgr>.instance.CurrentScene.awardX) * 0.01f;
				Singleton<BattleNormalMgr>.instance.MoraleCharge = this.RecoveryMoraleMax * float.Parse(Singleton<BattleNormalMgr>.instance.CurrentScene.awardY) * 0.01f;
			}
			// The credited actor gains exactly the morale the defender lost, shown after spTime.
			creditedActor.AddMorale(moraleDamage, Singleton<GameSetupXmlClass>.instance.combat.spTime);
			SingletonWindow<BattleWindow>.Get().ShowDamageUIEffect(moraleDamage, creditedActor, false);
		}
		// Both branches end with the defender's buffs firing their be-hit effects.
		this.ActiveBuffEffect(null, GameDef.EBuffEffectActiveType.TypeBehit);
	}

	public virtual void OnDodge(GameActor attacker, HitDefinition hitDefinition)
	{
	}

	private void _UpdateAllSkill(float deltaTime)
	{
		for (int i = 0; i < this.mSkills.Count; i++)
		{
			this.mSkills[i].Update(deltaTime);
		}
	}

	public void AddSkill(int skID)
	{
		// Skills are unique by table baseid; adding one that exists does nothing.
		GameSkill gameSkill = this.FindSkill(skID);
		if (gameSkill != null)
		{
			return;
		}
		GameSkill newSkill = ObjectPool.New<GameSkill>();
		newSkill.Init(skID, this);
		this.mSkills.Add(newSkill);
	}

	public void RemoveSkill(int skID)
	{
		GameSkill gameSkill = this.FindSkill(skID);
		if (gameSkill != null)
		{
			this.mSkills.Remove(gameSkill);
			// The skill is removed from the list before being returned to the pool.
			ObjectPool.Delete<GameSkill>(gameSkill);
		}
	}

	public GameSkill FindSkill(int skID)
	{
		for (int i = 0; i < this.mSkills.Count; i++)
		{
			data_SkillBase skillTable = this.mSkills[i].SkillTable;
			// Skills whose table is missing are logged and skipped, not matched.
			if (skillTable == null)
			{
				SingletonMonoBehavior<Logger>.instance.Log(string.Format("{0} skill is null :{1}", this.TableID, this.mSkills[i].SkillId));
			}
			else if (skillTable.baseid == skID)
			{
				return this.mSkills[i];
			}
		}
		return null;
	}

	public virtual bool CheckSkillSwitch(string actionId)
	{
		return this.CheckActionCanChange(actionId);
	}

	[behaviac.MethodMetaInfo("设置当前行为树", "设置当前行为树")]
	public void SetCurrentBTTree(string fileName, bool isReLoad = false)
	{
		btsetcurrent(fileName);
	}

	public void BindAIListener(int iGroup = -1, AIEvent evn = null)
	{
	}

	public void UnBindListenner()
	{
	}

	public void ApplyTriggerFunc(uint triggerID, GameDef.ETriggerEventType eventType)
	{
		this.mTable = SceneTriggerBaseManager.instance.Find(triggerID);
		// Stores trigger and removal types; only trigger type 0 runs its commands at once.
		this.mTriggerType = (GameDef.ETriggerType)this.mTable.triggerType;
		this.mRemoveType = (GameDef.ERemoveTriggerType)this.mTable.destroyType;
		if (this.mTable.triggerType == 0)
		{
			this.TriggerFunc();
		}
	}

	private void TriggerFunc()
	{
		for (int i = 0; i < this.mTable.triggerFunc.list.Count; i++)
		{
			// Delays are in milliseconds, matched to commands by index; commands beyond the delay
			// list, or with delay 0, run at once.
			if (this.mTable.delayTime.list.Count > i)
			{
				this.mDelayTime = (float)this.mTable.delayTime.list[i];
				if (this.mDelayTime > 0f)
				{
					string[] parts = this.mTable.triggerFunc.list[i].ToString().Split(new char[]
					{
						'('
					});
					// A transmit_point command stops all pending waitTransmit coroutines before
					// starting its own and clears mIsHavWaitTime; other delayed commands set it.
					if (parts[0] == "transmit_point")
					{
						this.mIsHavWaitTime = false;
						base.StopCoroutine("waitTransmit");
					}
					else
					{
						this.mIsHavWaitTime = true;
					}
					// Passes "seconds*command" as one string: delay 1500 with "foo(1,2)" gives
					// "1.5*foo(1,2)". Starting by name lets StopCoroutine("waitTransmit") cancel
					// it.
					base.StartCoroutine("waitTransmit", this.mDelayTime * 0.001f + "*" + this.mTable.triggerFunc.list[i]);
				}
				else
				{
					this._ApplyFunc(this.mTable.triggerFunc.list[i]);
				}
			}
			else
			{
				this._ApplyFunc(this.mTable.triggerFunc.list[i]);
			}
		}
	}

	private void _ApplyFunc(string scriptCmd)
	{
		if (string.IsNullOrEmpty(scriptCmd))
		{
			return;
		}
		// Commands are "name(params)": "spawn(3,4)" gives name "spawn" and params "3,4" once the
		// last character is dropped. A command without "(" has no parameter part.
		string[] parts = scriptCmd.Split(new char[]
		{
			'('
		});
		this.mScriptname = parts[0];
		string paramText = parts[1];
		this.mParamStr = paramText.Remove(paramText.Length - 1);
		Singleton<ExeScript>.instance.ExeScriptCmd(this.mScriptname, this.mParamStr, this, null);
	}

	private IEnumerator waitTransmit(string timeAndFuncName)
	{
		// Splits on "*", so the seconds come before the first "*" and only the text between the
		// first and second "*" is run as the command.
		string[] strs = timeAndFuncName.Split(new char[]
		{
			'*'
		});
		yield return new WaitForSeconds(float.Parse(strs[0]));
		this._ApplyFunc(strs[1]);
		yield break;
	}

	public void StopTroggerFunc(GameDef.ERemoveTriggerType type)
	{
		// Destroy commands run only for the removal type stored from the trigger row.
		if (type == this.mRemoveType)
		{
			this.DestroyTriggerFunc();
		}
	}

	private void DestroyTriggerFunc()
	{
		for (int i = 0; i < this.mTable.destroyFunc.list.Count; i++)
		{
			this._ApplyFunc(this.mTable.destroyFunc.list[i]);
		}
		// A pending delayed command is cancelled only if one was flagged as waiting.
		if (this.mIsHavWaitTime)
		{
			base.StopCoroutine("waitTransmit");
			this.mIsHavWaitTime = false;
		}
	}

	protected void _UpdateTrigger(float deltaTime)
	{
	}

	public void ChangeAvatarPart(string partkey, string assetName)
	{
		// Needs a loaded model; the part is swapped in the asset load callback, not at call time.
		if (this.Get_Model() == null)
		{
			return;
		}
		ResourceCenter.instance.LoadPrefab(assetName, delegate(GameObject value)
		{
			// On first use of a key, the node of that name on the model is taken as the current
			// part, or null if the model has none.
			if (!this.mAvatarParts.ContainsKey(partkey))
			{
				UnityEngine.Transform partTransform = Utility.FindTransform(this.Get_Model().transform, partkey);
				if (partTransform == null)
				{
					SingletonMonoBehavior<Logger>.instance.Log("模型 {0} 添加新部位: {1}!\n", new object[]
					{
						this.Get_Model().name,
						partkey
					});
					this.mAvatarParts.Add(partkey, null);
				}
				else
				{
					this.mAvatarParts.Add(partkey, partTransform.gameObject);
				}
			}
			// The old part is destroyed and its key removed before the new asset is checked, so an
			// asset without BoneInfo leaves the slot empty.
			GameObject oldPart = this.mAvatarParts[partkey];
			Utility.Destroy(oldPart);
			this.mAvatarParts.Remove(partkey);
			GameObject newPart = value;
			BoneInfo boneInfo = newPart.GetComponent<BoneInfo>();
			if (boneInfo == null)
			{
				SingletonMonoBehavior<Logger>.instance.Error("非法部件资源: {0}!\n", new object[]
				{
					assetName
				});
			}
			else
			{
				System.Collections.Generic.List<UnityEngine.Transform> bones = new System.Collections.Generic.List<UnityEngine.Transform>();
				// The new mesh is bound to the model's bones named in its BoneInfo, parented to
				// the model, then placed at local (0,1,0), and kept updating while off screen.
				Utility.FindBones(this.Get_Model().transform, boneInfo.BoneArray, ref bones);
				Utility.SetIdentityChild(this.Get_Model(), newPart);
				newPart.transform.localPosition = new UnityEngine.Vector3(0f, 1f, 0f);
				SkinnedMeshRenderer skinnedMesh = newPart.GetComponent<SkinnedMeshRenderer>();
				skinnedMesh.bones = bones.ToArray();
				skinnedMesh.updateWhenOffscreen = true;
				this.mAvatarParts.Add(partkey, newPart);
			}
		});
	}

	public GameObject FindAvatarPart(string partKey)
	{
		GameObject result = null;
		// Returns null for unknown keys and for keys registered with no node.
		this.mAvatarParts.TryGetValue(partKey, out result);
		return result;
	}

	public void RemoveAvatarPart(string partKey)
	{
		GameObject part = null;
		this.mAvatarParts.TryGetValue(partKey, out part);
		if (part == null)
		{
			SingletonMonoBehavior<Logger>.instance.Warning("改部位没有资源! : {0}\n", new object[]
			{
				partKey
			});
			return;
		}
		// Destroys the part but keeps its entry in mAvatarParts.
		Utility.Destroy(part);
	}
}
