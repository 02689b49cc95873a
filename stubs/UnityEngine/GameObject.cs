// Stand-in for UnityEngine.GameObject: a named node holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A node of the scene: a Transform, components, active state and layer.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keepOnLoad;
        internal bool asset;

        /// <summary>Extra (not Unity): true for a stand-in made because no scene or asset file provides
        /// the object. Under it, Transform.Find makes missing children and GetComponent adds a missing T.</summary>
        public bool isPlaceholder;

        /// <summary>Extra (not Unity): true for a placeholder made at the top of its tree for a bare-name
        /// lookup, which the first path that places the name elsewhere moves there (see Transform.Find).</summary>
        public bool bareName;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>True when the object belongs to an asset (a loaded prefab), not to the scene.</summary>
        internal bool IsAsset
        {
            get { return transform.root.gameObject.asset; }
        }

        /// <summary>Activates or deactivates the object; behaviours get Awake/OnEnable/OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                EngineLoop.Refresh(this);
            }
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Add(mb);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component (and those its [RequireComponent] names); Awake/OnEnable run at
        /// once when the object is active in the scene and no scene is being built.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && Find(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component c = Attach((Component)Activator.CreateInstance(componentType, true));
            InitSerialised(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.Apply(mb);
            }
            return c;
        }

        /// <summary>As Unity's serialiser does, a serialised string, array or List field of the game's own
        /// components starts empty rather than null.</summary>
        static void InitSerialised(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    bool serialised = f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), false);
                    if (!serialised || f.IsInitOnly || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                    {
                        f.SetValue(c, string.Empty);
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(ft));
                    }
                }
            }
        }

        internal Component Find(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>Adds a missing component to a placeholder when the type can be added.</summary>
        internal Component PlaceholderAdd(Type type)
        {
            if (!isPlaceholder || type.IsAbstract || type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            return AddComponent(type);
        }

        /// <summary>The first component of type T (interfaces too); on a placeholder a missing T is added.</summary>
        public T GetComponent<T>()
        {
            return GetComponent(typeof(T)) is T t ? t : default(T);
        }

        public Component GetComponent(Type type)
        {
            return Find(type) ?? PlaceholderAdd(type);
        }

        /// <summary>Depth-first search of this object and its children (active ones unless includeInactive);
        /// on a placeholder a missing T is added to the object itself.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, true, found);
            if (found.Count > 0)
            {
                return found[0];
            }
            return PlaceholderAdd(typeof(T)) is T t ? t : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, false, found);
            return found.ToArray();
        }

        static bool Collect<T>(GameObject go, bool includeInactive, bool firstOnly, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (Collect(child.gameObject, includeInactive, firstOnly, found))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Finds an active object by name or by slash path ("A/B/C"; a leading '/' means A is a
        /// root), the scene's own objects before those kept by DontDestroyOnLoad. In a scene no builder
        /// provides (a placeholder), a path whose first name no object has is made under its root, as
        /// the scene's file would hold it.</summary>
        public static GameObject Find(string name)
        {
            GameObject kept = null;
            bool named = false;
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.destroyed || go.IsAsset || go.name != parts[0])
                {
                    continue;
                }
                named = true;
                if (!go.activeInHierarchy || (rootOnly && go.transform.parent != null))
                {
                    continue;
                }
                Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    if (!go.transform.root.gameObject.keepOnLoad)
                    {
                        return t.gameObject;
                    }
                    kept = kept ?? t.gameObject;
                }
            }
            GameObject scene = SceneManagement.SceneManager.placeholderRoot;
            if (!named && scene != null && !scene.destroyed && scene.activeInHierarchy)
            {
                return scene.transform.Find(name.TrimStart('/')).gameObject;
            }
            return kept;
        }

        /// <summary>Calls the method of that name (public or not, no parameter) on every component.</summary>
        public void SendMessage(string methodName)
        {
            Send(methodName, false, null);
        }

        /// <summary>Calls the method of that name on every component, with value when it takes one argument.</summary>
        public void SendMessage(string methodName, object value)
        {
            Send(methodName, true, value);
        }

        void Send(string methodName, bool hasArg, object value)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || c is Transform)
                {
                    continue;
                }
                MethodInfo m = hasArg ? EngineLoop.FindMethod(c.GetType(), methodName, value, true) : null;
                if (m == null)
                {
                    m = EngineLoop.FindMethod(c.GetType(), methodName, null, false);
                }
                if (m != null)
                {
                    EngineLoop.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
        }
    }
}
