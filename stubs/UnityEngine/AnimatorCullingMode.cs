// Stand-in for UnityEngine.AnimatorCullingMode: when an off-screen Animator still runs.
namespace UnityEngine
{
    /// <summary>Off-screen behaviour of an Animator.</summary>
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0
    }
}
