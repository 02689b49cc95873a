// Stand-in for UnityEngine.WaitForSeconds: a coroutine wait of scaled seconds.
namespace UnityEngine
{
    /// <summary>Yielded from a coroutine: resumes once Time.time has advanced by the given seconds.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
