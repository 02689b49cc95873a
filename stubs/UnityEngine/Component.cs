// Stand-in for UnityEngine.Component: something attached to a GameObject.
namespace UnityEngine
{
    /// <summary>Base of everything attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go?.transform; }
        }

        /// <summary>The GameObject's name.</summary>
        public override string name
        {
            get { return go?.name; }
            set { go.name = value; }
        }

        /// <summary>
        /// On a placeholder object a missing T gets added, unlike Unity, which returns null.
        /// </summary>
        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }
    }
}
