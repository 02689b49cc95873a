// Stand-in for UnityEngine.Animator: records the state played and when (no controller asset exists).
using System.Text;

namespace UnityEngine
{
    /// <summary>Plays animation states by name. No controller asset exists: every state is accepted,
    /// the current one is recorded with its start, and every clip counts as 1 s long.</summary>
    public class Animator : Behaviour
    {
        int fullHash, shortHash;
        double played, mark;
        float speedValue = 1f;

        public AnimatorCullingMode cullingMode { get; set; }

        /// <summary>Playback speed; the state's time runs at this rate.</summary>
        public float speed
        {
            get { return speedValue; }
            set
            {
                played = Elapsed;
                mark = Time.now;
                speedValue = value;
            }
        }

        double Elapsed
        {
            get { return played + (Time.now - mark) * speedValue; }
        }

        /// <summary>CRC-32 of the UTF-8 name.</summary>
        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320u : c >> 1;
                }
            }
            return (int)~c;
        }

        /// <summary>True: with no controller asset every state is taken to exist.</summary>
        public bool HasState(int layerIndex, int stateID)
        {
            return true;
        }

        /// <summary>Starts a state by name ("state" or "Base Layer.state") from its beginning.</summary>
        public void Play(string stateName)
        {
            SetState(stateName, 0f);
        }

        /// <summary>Starts a state by hash from its beginning; 0 restarts the current state.</summary>
        public void Play(int stateNameHash)
        {
            if (stateNameHash != 0)
            {
                fullHash = shortHash = stateNameHash;
            }
            Restart(0f);
        }

        /// <summary>Switches to a state (at once: no blend is modelled), starting at normalizedTimeOffset.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            SetState(stateName, float.IsInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
        }

        /// <summary>Back to no state played.</summary>
        public void Rebind()
        {
            fullHash = shortHash = 0;
            Restart(0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(fullHash, shortHash, (float)Elapsed);
        }

        void SetState(string stateName, float offset)
        {
            int dot = stateName.LastIndexOf('.');
            fullHash = StringToHash(dot < 0 ? "Base Layer." + stateName : stateName);
            shortHash = StringToHash(stateName.Substring(dot + 1));
            Restart(offset);
        }

        void Restart(float offset)
        {
            played = offset;
            mark = Time.now;
        }
    }
}
