/*
 * Supply fixed-answer implementations of the animator and detector interfaces. The animator calls
 * do nothing, each query returns false, 0 or -1, and no struct holds any state.
 */
using UnityEngine;
using ActionCommon;
using ProtoBuf;

public struct DefaultAnimator : IAnimator
{
    public void OnEnterPoseTime()
{
}

    public void EndStaight()
{
}

    public void CrossFade(string name, float blendtime = 0.3f, float normalizedTime = 0f, float curAnimTime = 0f)
{
}
}

public struct DefaultSkllDetector : ISkillDetector
{
    /// <summary>
    /// Returns -1, so an interrupt's CheckSkillID test in CheckActionInterrupt passes only when
    /// that ID is itself -1.
    /// </summary>
    public int ActiveSkillId
    {
        get { return -1; }
    }

    public bool HasSkill(int skId)
    {
        return false;
    }

    public bool HasSkillInput(int skillId)
    {
        return false;
    }
}

public struct DefaultMotionDetector : IMotionDetector
{
    public int StayAreaTag
    {
        get { return 0; }
    }

    public bool OnHitedTarget
    {
        get { return false; }
    }

    public bool OnTouchWall
    {
        get { return false; }
    }


    /// <summary>
    /// Because OnGround is false, an interrupt's OnAir condition in CheckActionInterrupt is met
    /// while its TouchGround condition is not.
    /// </summary>
    public bool OnGround
    {
        get { return false; }
    }


    public bool OnFall
    {
        get { return false; }
    }

    public bool OnHighest
    {
        get { return false; }
    }

    public int DistanceFromGround()
    {
        return 0;
    }
}

public struct DefaultSenseDetector : ISenseDetector
{
    public bool SenseTarget(ActionInterruptData interrupt, int type)
    {
        return false;
    }
}

public struct DefaultStateDetector : IStateDetector
{
    /// <summary>
    /// With IsDead false, ProcessTickFinish never redirects to the group's StandDeath action.
    /// </summary>
    public bool IsDead
    {
        get { return false; }
    }

    public bool CheckUnitState(int stateId)
    {
        return false;
    }

    public bool DetectVariable(ActionInterruptData interrupt)
    {
        return false;
    }
}
