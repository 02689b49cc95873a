using UnityEngine;

/// <summary>
/// A light unit that a SimpleActionController drives: its transform, animator and detectors.
/// </summary>
public interface IActionUnit
{
    /// <summary>The unit's transform, where effects bind.</summary>
    Transform transform { get; }

    /// <summary>Plays the action animations.</summary>
    IAnimator Animator { get; }

    /// <summary>Answers the skill checks of interrupts.</summary>
    ISkillDetector SkillDetector { get; }

    /// <summary>Answers the motion checks of interrupts.</summary>
    IMotionDetector MotionDetector { get; }

    /// <summary>Answers the target checks of interrupts.</summary>
    ISenseDetector SenseDetector { get; }

    /// <summary>Answers the state checks of interrupts.</summary>
    IStateDetector StateDetector { get; }
}
