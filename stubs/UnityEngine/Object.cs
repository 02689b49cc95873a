// Stand-in for UnityEngine.Object: base of engine objects (name, id, null-when-destroyed, clone, destroy, find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object. A destroyed object compares equal to null.</summary>
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objectName;
        internal bool destroyed;

        /// <summary>The object's name (a component answers its GameObject's name).</summary>
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>Editor/save flags; kept only.</summary>
        public HideFlags hideFlags { get; set; }

        /// <summary>A number unique to this object.</summary>
        public int GetInstanceID()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && (object)o == null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return id;
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : (object)a == (object)b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.ScheduleDestroy(obj, 0f);
        }

        /// <summary>Destroys the object at once (OnDisable/OnDestroy are sent now).</summary>
        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.DestroyNow(obj);
        }

        /// <summary>Keeps the object's GameObject (a root) alive when another scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.keepOnLoad = true;
            }
        }

        /// <summary>Returns the components (or GameObjects) of type T on active scene objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.FindAll<T>(false).ToArray();
        }

        /// <summary>Copies an object. A GameObject (or a component's GameObject) is copied with its whole
        /// tree and components into the scene; references inside the tree point at the copies.</summary>
        public static Object Instantiate(Object original)
        {
            if (original is Component comp)
            {
                Dictionary<Object, Object> m = new Dictionary<Object, Object>();
                CloneTree(comp.gameObject, m);
                return m[comp];
            }
            if (original is GameObject go)
            {
                return CloneTree(go, new Dictionary<Object, Object>());
            }
            Object copy = (Object)original.MemberwiseClone();
            copy.id = ++lastId;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject root;
            EngineLoop.hold++;
            try
            {
                root = CopyNode(src, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
            }
            finally
            {
                EngineLoop.hold--;
            }
            root.name = src.name + "(Clone)";
            EngineLoop.Refresh(root);
            return root;
        }

        static GameObject CopyNode(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.layer = src.layer;
            go.isPlaceholder = src.isPlaceholder;
            go.bareName = src.bareName;
            go.active = src.active;
            Transform t = go.transform, st = src.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parent != null)
            {
                t.SetParent(parent, false);
            }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                }
            }
            foreach (Transform child in st.children.ToArray())
            {
                CopyNode(child.gameObject, t, map);
            }
            return go;
        }

        /// <summary>Copies the instance fields below the engine base classes (delegates, readonly and
        /// [NonSerialized] fields keep the copy's own values); arrays and lists are copied, not shared.</summary>
        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b)
            {
                ((Behaviour)dst).enabledFlag = b.enabledFlag;
            }
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            IList list = null;
            if (v is Array arr)
            {
                list = (IList)arr.Clone();
            }
            else if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                list = (IList)Activator.CreateInstance(v.GetType(), v);
            }
            if (list == null)
            {
                return v;
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is Object e && map.TryGetValue(e, out Object m))
                {
                    list[i] = m;
                }
            }
            return list;
        }
    }
}
