/*
 * Plays data-driven actions for one IActionUnit. An action group is loaded and one action is
 * active at a time; its time in milliseconds maps to a key of 0–100 over the animation phase and
 * 100–200 over the pose phase. Each OnUpdate first applies a change queued by ChangeAction.
 * TickAction then checks interrupts, fires events whose key has been passed, opens and closes
 * interrupt windows, and on reaching the end links to a default action. Init must be called before
 * anything runs.
 */
using System;
using ActionCommon;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

public class SimpleActionController {
    ProtoBuf.ActionData mActiveAction = null;
    public ProtoBuf.ActionData ActiveAction {
        get { return mActiveAction; }
    }
    ProtoBuf.ActionData mNextAction = null;
    ProtoBuf.ActionGroupData mActiveGroup = null;
    public ProtoBuf.ActionGroupData ActiveGroup {
        get { return mActiveGroup; }
    }
    /// <summary>
    /// Running clock in milliseconds, wrapped at 9,000,000 by OnUpdate.
    /// </summary>
    float mTotalTime = 0.0f;
    /// <summary>
    /// Milliseconds played in the active action; mActionKey holds its last processed key, -1 before
    /// the first.
    /// </summary>
    int mActionTime = 0;
    /// <summary>
    /// Next entry in the sorted EventList; entries before it have already fired for this action.
    /// </summary>
    int mEventIndex = 0;
    int mActionKey = -1;
    bool mActionChange = false;
    /// <summary>
    /// Bit i set means InterruptList[i] may currently fire. Reset rebuilds it, and
    /// ProcessActionInterruptList updates it as keys cross window bounds.
    /// </summary>
    int mActionInterruptEnabled = 0;
    int mStraightTime = 0;
    
    IActionUnit mUnit;

    /// <summary>
    /// Effects started with StopMode bit 0x2, which are stopped and returned to the pool when the
    /// action changes or Clear runs.
    /// </summary>
    List<NewPlayEffectEvent> mEffectList = new List<NewPlayEffectEvent>(16);
    
    public void Init(IActionUnit unit) {
        mUnit = unit;
    }

    /// <summary>
    /// Stops and releases the tracked effects and drops the unit, so OnUpdate does nothing until
    /// Init is called again.
    /// </summary>
    public void Clear() {
        mActiveAction = null;
        mNextAction = null;
        mActiveGroup = null;

        mTotalTime = 0.0f;
        mActionTime = 0;
        mEventIndex = 0;
        mActionChange = false;
        mActionInterruptEnabled = 0;
        mActionKey = -1;
        mStraightTime = 0;

        mUnit = null;
        for (int i = 0; i < mEffectList.Count; ++i) {
            mEffectList[i].StopEffect();
            ActionSystemPool.EffectEvtPool.Release(mEffectList[i]);
        }
        mEffectList.Clear();
    }

    public void OnUpdate(float deltaTime) {
        if (mUnit == null) {
            return;
        }

        float timeDelta = deltaTime;

        // Wrap example: at 8,999,990 with a 0.02 s frame the clock becomes 9,000,010 % 9,000,000 =
        // 10. preTime is then above it and is reset to 0, so the tick gets 10 ms instead of 20.
        int preTime = (int)mTotalTime;
        mTotalTime = (mTotalTime + (timeDelta * 1000.0f)) % (9000.0f*1000);

        if (preTime > mTotalTime) {
            preTime = 0;
        }

        int curTime = (int)mTotalTime;

        // Applying a queued change before ticking makes the new action start from time 0 with this
        // frame's delta.
        _OnChangeAction();

        if (mActiveAction != null) {
            TickAction(curTime - preTime);
        }
    }

    public bool ChangeActionGroup(int groupIndex ,int tabid) {
        mActiveGroup = Singleton<ActionSetupController>.instance.GetGroupData(tabid, groupIndex);

        if (ActiveGroup == null) {
            return false;
        }

        // An empty startup action is replaced with "N0000" and written back into the group data
        // object.
        if(string.IsNullOrEmpty(ActiveGroup.StartupAction))
            ActiveGroup.StartupAction = "N0000";

        ChangeAction(ActiveGroup.StartupAction, 0);

        return true;
    }

    void _OnChangeAction() {
        if (mActionChange) {
            mActiveAction = mNextAction;
            ResetActionState();
            mActionChange = false;
        }
    }

    /// <summary>
    /// Every-frame interrupts and the stiff time can end the tick before any time passes. Events
    /// fire before interrupt windows are checked for the same key range.
    /// </summary>
    void TickAction(int deltaTime) {
        if (mActiveAction == null) {
            return;
        }

        if (ProcessInterruptEveryFrame()) {
            return;
        }

        if (ProcessStraighting(ref deltaTime)) {
            return;
        }
        
        int deltaTimeOrg = 0;
        bool isnForced = false;
        // Clamps the step to the end of the action and keeps the overflow in deltaTimeOrg for
        // ProcessTickFinish. Example: 690 ms played of 700 and a 20 ms step give deltaTime 10 and
        // deltaTimeOrg 10.
        if (mActionTime + deltaTime > ActionController.GetActionTotalTime(mActiveAction)) {
            deltaTimeOrg = deltaTime;
            deltaTime = ActionController.GetActionTotalTime(mActiveAction) - mActionTime;
            deltaTimeOrg -= deltaTime;
            
            isnForced = true;
        }

        int nextKey = GetNextKey(deltaTime);
        // Events and windows are checked only when the integer key grows; with AnimTime 5000, one
        // key step takes 50 ms.
        if (nextKey > mActionKey) {
            int preTime = 0;
            // preTime converts nextKey back to an action time, and ProcessEventList receives how
            // far the action is past it. Example: AnimTime 500 and key 50 give 250, so at 260 ms
            // it passes 10.
            if (nextKey > 100) {
                preTime = (mActiveAction.AnimTime + mActiveAction.PoseTime) * nextKey / 200;
            } else {
                preTime = mActiveAction.AnimTime * nextKey / 100;
            }

            ProcessEventList(nextKey, mActionTime + deltaTime - preTime);
            // A taken interrupt returns before mActionTime and mActionKey move, because the queued
            // action replaces this one on the next update.
            bool interrupted = ProcessActionInterruptList(mActionKey, nextKey);
            if (interrupted) {
                return;
            } else {
                // Crossing key 100 marks the move from the animation phase into the pose phase.
                if (mActiveAction.PoseTime > 0 && mActionKey < 100 && nextKey >= 100) {
                    mUnit.Animator.OnEnterPoseTime();
                }
            }
        }

        mActionTime += deltaTime;
        mActionKey = nextKey;

        if (isnForced) {
            ProcessTickFinish(deltaTimeOrg);
        }
    }

    /// <summary>
    /// Windows use half-open ranges (preKey, nextKey]. With EnableBeginTime 30, keys going from 25
    /// to 35 set the bit; EnableEndTime 80 clears it on 75 to 85. A begin of 0 and an end of 200
    /// are skipped, so those bounds never change the bit here.
    /// </summary>
    private bool ProcessActionInterruptList(int preKey, int nextKey) {
        if (mActiveAction.InterruptList.Count == 0) {
            return false;
        }

        for (int i = 0, c = mActiveAction.InterruptList.Count; i < c; ++i) {
            ActionInterruptData interrupt = mActiveAction.InterruptList[i];
            if (interrupt.EnableBeginTime != 0 &&
                interrupt.EnableBeginTime > preKey && interrupt.EnableBeginTime <= nextKey) {
                mActionInterruptEnabled |= (1 << i);
            }

            if (interrupt.EnableEndTime != 200 &&
                interrupt.EnableEndTime > preKey && interrupt.EnableEndTime <= nextKey) {
                mActionInterruptEnabled &= ~(1 << i);
            }

            if (!GetInterruptEnabled(i)) {
                continue;
            }

            // Only interrupts marked ConditionInterrupte are tested as keys pass; others are tried
            // only by ProcessInterruptEveryFrame.
            if (interrupt.ConditionInterrupte) {
                if (ProcessActionInterrupt(interrupt)) {
                    return true;
                }
            }
        }

        return false;
    }
    
    private bool ProcessActionInterrupt(ActionInterruptData interrupt) {

        // Interrupts that need all conditions plus IsCheckInput1 are never taken through this
        // path.
        if (interrupt.CheckAllCondition && interrupt.IsCheckInput1) {
            return false;
        }

        if (!CheckActionInterrupt(interrupt)) {
            return false;
        }

        bool ret = LinkAction(interrupt);

        return ret;
    }
    
    /// <summary>
    /// Returns true for every connect mode. EACM_NONE queues nothing but still counts as handled,
    /// so the caller ends the tick.
    /// </summary>
    public bool LinkAction(ActionInterruptData interrupt) {
        if (interrupt.ConnectMode == (int)EActionConnectMode.EACM_NONE) {
            return true;
        }

        bool needImmediate = interrupt.ConnectMode == (int)EActionConnectMode.EACM_IMMEDIATE;
        int curTime = 0;

        if (!needImmediate && mActiveAction != null) {
            curTime = interrupt.ConnectTime <= 100 ?
                mActiveAction.AnimTime * interrupt.ConnectTime / 100 :
                mActiveAction.AnimTime + mActiveAction.PoseTime * (interrupt.ConnectTime - 100) / 100;
            if (curTime <= mActionTime) {
                needImmediate = true;
            }
        }

        ChangeAction(interrupt.ActionID, 0);

        return true;
    }
    
    /** 动作正常播放完成，即将开始重播或播放默认动作
    */
    public void ProcessTickFinish(int nextActionTime) {
        if (mActiveAction == null || mUnit == null) {
            return;
        }
        // A dead unit is sent to the group's StandDeath unless the current AnimID already equals
        // it. With no target, the action holds at its end and this runs again on each later tick
        // with positive time.
        string deafultTo = mActiveAction.DefaultLinkActionID;
        string anim = mActiveAction.AnimID;
        if (mUnit.StateDetector.IsDead && anim != mActiveGroup.StandDeath) {
            deafultTo = mActiveGroup.StandDeath;
        }

        if (!string.IsNullOrEmpty(deafultTo)) {
            ChangeAction(deafultTo, nextActionTime);
        }
    }
    
    /// <summary>
    /// Looks the ID up in the active group and returns false, queuing nothing, when no group is
    /// loaded or the ID is not found.
    /// </summary>
    public bool ChangeAction(string id, int deltaTime) {
        if (ActiveGroup == null) {
            return false;
        }
        int index = ActionController.GetActionIndex(ActiveGroup, id);
        if (index < 0) {
            return false;
        }

        ChangeAction(index, deltaTime);
        return true;
    }

    void ChangeAction(int idx, int deltaTime) {
        ProtoBuf.ActionData next = ActiveGroup.ActionDataList[idx];

        mNextAction = next;
        // Sorting by TriggerTime lets ProcessEventList stop at the first event past the key.
        // List.Sort is unstable, so events with equal TriggerTime have no fixed order.
        mNextAction.EventList.Sort((ActionEventData a, ActionEventData b) => { return a.TriggerTime.CompareTo(b.TriggerTime); });
        mActionChange = true;
    }

    /// <summary>
    /// With CheckAllCondition, every flagged condition must hold and unflagged ones are ignored.
    /// Otherwise any single flagged condition is enough, and with no flag set the result is false.
    /// Scene checks are combined separately in each branch.
    /// </summary>
    public bool CheckActionInterrupt(ActionInterruptData interrupt) {
        if (mUnit == null) {
            return false;
        }
        bool check = false;

        if (interrupt.CheckAllCondition) {
            check = true;
            check = check && (!interrupt.CheckHitTarget || mUnit.MotionDetector.OnHitedTarget);
            check = check && (!interrupt.TouchWall || mUnit.MotionDetector.OnTouchWall);
            check = check && (!interrupt.TouchGround || mUnit.MotionDetector.OnGround);
            check = check && (!interrupt.Fall || mUnit.MotionDetector.OnFall);
            check = check && (!interrupt.OnAir || !mUnit.MotionDetector.OnGround);
            check = check && (!interrupt.ReachHighest || mUnit.MotionDetector.OnHighest);
            check = check && (!interrupt.IsCheckGroundDistance || mUnit.MotionDetector.DistanceFromGround() >= interrupt.CheckOnGroundHeight);

            check = check && (!interrupt.DetectVariable || mUnit.StateDetector.DetectVariable(interrupt));

            // CheckStateID is a bit position and the detector receives the mask; for example, ID 3
            // gives 8.
            check = check && (!interrupt.IsCheckSelfState || (mUnit.StateDetector.CheckUnitState(1 << interrupt.CheckStateID)));

            check = check && ((interrupt.CheckSkillID == 0) || mUnit.SkillDetector.ActiveSkillId == interrupt.CheckSkillID);
            check = check && ((interrupt.CheckSkillID == 0) || mUnit.SkillDetector.ActiveSkillId == interrupt.CheckSkillID);
            check = check && (!interrupt.IsCheckRoleSkill || mUnit.SkillDetector.HasSkill(interrupt.CheckRoleSkillID));
            check = check && (!interrupt.IsCheckKnockOutEx || mUnit.SenseDetector.SenseTarget(interrupt, 4));
            check = check && (!interrupt.IsCheckQteInput || mUnit.SenseDetector.SenseTarget(interrupt, 6));
            // In this mode, a failing scene check rejects the interrupt outright.
            if (interrupt.IsSceneCheck) {
                bool chk2 = true;
                chk2 = chk2 && (interrupt.IsCheckTargetHeight ? mUnit.SenseDetector.SenseTarget(interrupt, 0) : true);
                chk2 = chk2 && (interrupt.IsCheckTargetWorldAngle ? mUnit.SenseDetector.SenseTarget(interrupt, 1) : true);
                chk2 = chk2 && (interrupt.IsCheckTargetDistance ? mUnit.SenseDetector.SenseTarget(interrupt, 2) : true);
                chk2 = chk2 && (interrupt.IsCheckTargetAngle ? mUnit.SenseDetector.SenseTarget(interrupt, 3) : true);
                chk2 = chk2 && (interrupt.IsCheckOwnerAngle ? mUnit.SenseDetector.SenseTarget(interrupt, 5) : true);

                if (!chk2) {
                    return false;
                }
            }
        } else {
            check = false;

            check = check || (interrupt.CheckHitTarget && mUnit.MotionDetector.OnHitedTarget);
            check = check || (interrupt.TouchWall && mUnit.MotionDetector.OnTouchWall);
            check = check || (interrupt.TouchGround && mUnit.MotionDetector.OnGround);
            check = check || (interrupt.Fall && mUnit.MotionDetector.OnFall);
            check = check || (interrupt.ReachHighest && mUnit.MotionDetector.OnHighest);
            check = check || (interrupt.OnAir && !mUnit.MotionDetector.OnGround);
            check = check || (interrupt.IsCheckGroundDistance && mUnit.MotionDetector.DistanceFromGround() >= interrupt.CheckOnGroundHeight);

            check = check || (interrupt.DetectVariable && mUnit.StateDetector.DetectVariable(interrupt));

            check = check || (interrupt.IsCheckSelfState && mUnit.StateDetector.CheckUnitState(1 << interrupt.CheckStateID));

            check = check || ((interrupt.CheckSkillID != 0) && mUnit.SkillDetector.ActiveSkillId == interrupt.CheckSkillID);
            check = check || (interrupt.IsCheckRoleSkill && mUnit.SkillDetector.HasSkill(interrupt.CheckRoleSkillID));
            check = check || (interrupt.IsCheckKnockOutEx && mUnit.SenseDetector.SenseTarget(interrupt, 4));
            check = check || (interrupt.IsCheckQteInput && mUnit.SenseDetector.SenseTarget(interrupt, 6));

            // In this mode, passing scene checks accept the interrupt by themselves, even when no
            // other condition holds or none of the five scene flags is set.
            if (interrupt.IsSceneCheck) {
                bool chk2 = true;
                chk2 = chk2 && (interrupt.IsCheckTargetHeight ? mUnit.SenseDetector.SenseTarget(interrupt, 0) : true);
                chk2 = chk2 && (interrupt.IsCheckTargetWorldAngle ? mUnit.SenseDetector.SenseTarget(interrupt, 1) : true);
                chk2 = chk2 && (interrupt.IsCheckTargetDistance ? mUnit.SenseDetector.SenseTarget(interrupt, 2) : true);
                chk2 = chk2 && (interrupt.IsCheckTargetAngle ? mUnit.SenseDetector.SenseTarget(interrupt, 3) : true);
                chk2 = chk2 && (interrupt.IsCheckOwnerAngle ? mUnit.SenseDetector.SenseTarget(interrupt, 5) : true);

                if (chk2) {
                    return true;
                }
            }
        }

        return check;
    }
    
    /// <summary>
    /// Fires every event with a TriggerTime up to nextKey and advances mEventIndex, so each event
    /// fires once per action.
    /// </summary>
    private bool ProcessEventList(int nextKey, int deltaTime) {
        if (mActiveAction.EventList.Count == 0 || mEventIndex >= mActiveAction.EventList.Count) {
            return false;
        }

        bool ret = false;
        while (mEventIndex < mActiveAction.EventList.Count) {
            ActionEventData ed = mActiveAction.EventList[mEventIndex];
            if (ed.TriggerTime > nextKey) {
                break;
            }

            if (OnTriggerEvent(ed, deltaTime)) {
                TriggerEvent(ed, deltaTime);
                ret = true;
            }

            ++mEventIndex;
        }

        return ret;
    }

    private bool OnTriggerEvent(ActionEventData actionEventData, int deltaTime) {
        return true;
    }

    private bool TriggerEvent(ActionEventData actionEventData, int deltaTime) {
        EventData ed = actionEventData.EventDetailData;
        switch((EEventType)ed.EventType) {
            case EEventType.PlayEffect: {
                // An AreaTypeID of 0 or less plays anywhere; a positive value must match the
                // unit's current area tag.
                if ( ed.AreaTypeID > 0 && ed.AreaTypeID != mUnit.MotionDetector.StayAreaTag) {
                    return false;
                }
                // Offsets are in hundredths, so an OffsetX of 150 becomes 1.5.
                Vector3 offset = new Vector3(ed.OffsetX * 0.01f, ed.OffsetY * 0.01f, ed.OffsetZ * 0.01f);
                Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f) * ed.Scale;
                Vector3 rotate = new Vector3(ed.RotateX, ed.RotateY, ed.RotateZ);
                int bindMode = ed.BindMode;
                
                NewPlayEffectEvent evtPlayEffect = ActionSystemPool.EffectEvtPool.Get();
                
                evtPlayEffect.Init(ed.EffectName, mUnit, offset, scale, rotate, (int)bindMode, ed.StopMode, ed.BindGoName);

                //绑有特效的动作需要存储
                if ((ed.StopMode & 0x2) == 2) {
                    mEffectList.Add(evtPlayEffect);
                }

                Singleton<GameEventManager>.instance.EnQueue(evtPlayEffect, true);
            }
            break;
            case EEventType.PlaySound: {
                if ( ed.AreaTypeID > 0 && ed.AreaTypeID != mUnit.MotionDetector.StayAreaTag) {
                    return false;
                }
                FMOD_StudioSystem.instance.PlayOneShot(ed.SoundName, mUnit == null ? Vector3.zero : mUnit.transform.position);
            }
            break;
            default: {
                SingletonMonoBehavior<Logger>.instance.Error("Unknow event type : {0}  {1}  {2} !\n", ed.EventType, ActiveAction.Name, mActiveGroup.GroupName);

            }
            break;
        }
        return false;
    }

    public bool GetInterruptEnabled(int idx) {
        return !((mActionInterruptEnabled & (1 << idx)) == 0);
    }
    
    /// <summary>
    /// Example with AnimTime 500 and PoseTime 200: 250 ms gives key 50 and 600 ms gives 150. At or
    /// past the total time it returns 200.
    /// </summary>
    private int GetNextKey(int deltaTime) {
        if (mActiveAction == null) {
            return -1;
        }

        int time = mActionTime + deltaTime;
        if (time <= mActiveAction.AnimTime) {
            return time * 100 / mActiveAction.AnimTime;
        }

        if (time >= ActionController.GetActionTotalTime(mActiveAction)) {
            return 200;
        }

        int poseTime = time - mActiveAction.AnimTime;
        return 100 + poseTime * 100 / mActiveAction.PoseTime;
    }

    /// <summary>
    /// Runs each tick before time advances. Every enabled interrupt is tried regardless of
    /// ConditionInterrupte, and an enabled one with a SkillID links as soon as the skill detector
    /// reports input for it.
    /// </summary>
    private bool ProcessInterruptEveryFrame() {
        if (mActiveAction.InterruptList.Count == 0) {
            return false;
        }

        for (int i = 0, c = mActiveAction.InterruptList.Count; i < c; ++i) {
            ActionInterruptData interrupt = mActiveAction.InterruptList[i];
            if (GetInterruptEnabled(i)) {
                if (ProcessActionInterrupt(interrupt)) {
                    return true;
                }

                if (interrupt.SkillID != 0 && mUnit.SkillDetector.HasSkillInput(interrupt.SkillID)) {
                    return LinkAction(interrupt);
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// While stiff time remains, ticks only use it up and the action stays frozen. When it runs
    /// out, pitch and roll are zeroed, the animator is told, and the leftover returns through
    /// deltaTime: 30 ms left and a 50 ms step give 20.
    /// </summary>
    private bool ProcessStraighting(ref int deltaTime) {
        if (mStraightTime <= 0 || mUnit == null) {
            return false;
        }

        mStraightTime -= deltaTime;

        if (mStraightTime > 0) {
            return true;
        } else {
            Quaternion qa = mUnit.transform.rotation;
            Vector3 qaa = qa.eulerAngles;
            qaa.x = qaa.z = 0;
            qa.eulerAngles = qaa;
            mUnit.transform.rotation = qa;
            mUnit.Animator.EndStaight();
            deltaTime = -mStraightTime;
            return false;
        }
    }

    private void ResetActionState() {
        for (int i = 0; i < mEffectList.Count; ++i) {
            mEffectList[i].StopEffect();
            ActionSystemPool.EffectEvtPool.Release(mEffectList[i]);
        }
        mEffectList.Clear();

        Reset();
    }

    /// <summary>
    /// Interrupts with InputEnable start enabled; others wait for their EnableBeginTime key. The
    /// animation restarts whenever an action becomes active.
    /// </summary>
    private void Reset() {
        mEventIndex = 0;
        mActionTime = 0;
        mActionKey = -1;
        mActionInterruptEnabled = 0;
        
        if (mActiveAction != null) {
            for (int i = 0; i < mActiveAction.InterruptList.Count; ++i) {
                ActionInterruptData interrupt = mActiveAction.InterruptList[i];
                if (interrupt.InputEnable) {
                    mActionInterruptEnabled |= (1 << i);
                }
            }

            ProcessActiveAnimation(ActiveAction);
        }

    }

    public void ProcessActiveAnimation(ProtoBuf.ActionData action) {

        if (action.AnimSlotList.Count == 0 || mUnit == null) {
            return;
        }
        // Random.Range with int arguments excludes the upper bound, so any slot can be picked.
        AnimSlotData anim = action.AnimSlotList[UnityEngine.Random.Range(0, action.AnimSlotList.Count)];
        float blendtime = action.BlendTime * 0.001f;
        float normalizedTime = anim.Start * 0.01f;

        // Ratio of the action length to the slot's share of the clip: AnimTime 1000 with Start 0
        // and End 50 gives 1.0 / 0.5 = 2, passed as CrossFade's last argument.
        float speed = (action.AnimTime * 0.001f) / ((anim.End - anim.Start) * 0.01f);

        mUnit.Animator.CrossFade(anim.Animation, blendtime, normalizedTime, speed);
    }
}
