// Stand-in for UnityEngine.AnimatorStateInfo: the current state of an Animator layer.
namespace UnityEngine
{
    /// <summary>Which state plays and how far (in clip lengths) it has run.</summary>
    public struct AnimatorStateInfo
    {
        readonly int fullHash, shortHash;

        internal AnimatorStateInfo(int fullHash, int shortHash, float normalizedTime)
        {
            this.fullHash = fullHash;
            this.shortHash = shortHash;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        /// <summary>True for the state's full name ("Base Layer.x") or its short name.</summary>
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h != 0 && (h == fullHash || h == shortHash);
        }
    }
}
