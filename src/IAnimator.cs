/// <summary>
/// Animation side of an action unit.
/// </summary>
public interface IAnimator
{
    /// <summary>Called once when an action leaves its animated part for its pose part.</summary>
    void OnEnterPoseTime();

    /// <summary>Called when a hit-stop ends.</summary>
    void EndStaight();

    /// <summary>Cross-fades to the animation state <paramref name="name"/>.</summary>
    void CrossFade(string name, float blendtime = 0.3f, float normalizedTime = 0f, float curAnimTime = 0f);
}
