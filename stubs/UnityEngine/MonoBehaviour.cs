// Stand-in for UnityEngine.MonoBehaviour: a script component whose Unity messages are found by name, with coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of game scripts. Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy
    /// (public or not) are called by the EngineLoop when declared.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onState;
        internal bool started;

        /// <summary>Starts a coroutine: it runs at once up to its first yield, then from the frame loop.
        /// Returns null (and logs an error) when the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        /// <summary>Starts the coroutine method of that name with one argument.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value, true);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = EngineLoop.Invoke(this, m, new[] { value }) as IEnumerator;
            return routine == null ? null : StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine, methodName);
            EngineLoop.coroutines.Add(co);
            EngineLoop.Step(co);
            return co;
        }

        /// <summary>Stops every coroutine of this behaviour started by that method name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in EngineLoop.coroutines)
            {
                if (co.owner == this && co.methodName == methodName)
                {
                    co.done = true;
                }
            }
        }
    }
}
