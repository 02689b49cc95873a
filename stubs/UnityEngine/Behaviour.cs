// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    /// <summary>A component with an enabled flag; a MonoBehaviour gets OnEnable/OnDisable when it changes.</summary>
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    if (this is MonoBehaviour mb && gameObject != null)
                    {
                        EngineLoop.Apply(mb);
                    }
                }
            }
        }
    }
}
