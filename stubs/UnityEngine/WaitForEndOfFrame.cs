// Stand-in for UnityEngine.WaitForEndOfFrame: a coroutine wait until the end of the frame.
namespace UnityEngine
{
    /// <summary>Yielded from a coroutine: resumes after LateUpdate of the current frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
