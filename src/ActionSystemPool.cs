/*
 * Holds shared static object pools and default detector and animator fields for the action system.
 */
using GD.ResouceSystem;

internal static class ActionSystemPool
{
    /// <summary>
    /// Each pool gets a callback that calls Clear on the pooled object, so instances are reset
    /// through it.
    /// </summary>
    public static readonly ObjectPool<NewPlayEffectEvent> EffectEvtPool = new ObjectPool<NewPlayEffectEvent>(null, (l) => { l.Clear(); });
    
    public static readonly ObjectPool<SimpleActionController> SimpleActionCompPool = new ObjectPool<SimpleActionController>(null, (l) => { l.Clear(); });

    /// <summary>
    /// 空检测器(技能，
    /// </summary>
    public static readonly DefaultSkllDetector EmptySkllDetector;
    
    //move
    public static readonly DefaultMotionDetector EmptyMotionDetector;

    /// <summary>
    /// The Empty fields have no initializer here, so they hold their types' default values.
    /// </summary>
    public static readonly DefaultSenseDetector EmptySenseDetector;

    public static readonly DefaultStateDetector EmptyStateDetector;

    public static readonly DefaultAnimator EmptyAnimator;
}
