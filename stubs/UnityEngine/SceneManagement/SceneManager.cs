// Stand-in for UnityEngine.SceneManagement.SceneManager: loads a scene by running the root-object builder the host registered.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    /// <summary>Scene loading. A scene is whatever its registered builder creates.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;

        /// <summary>The root of the loaded scene when no builder provides it, else null.</summary>
        internal static GameObject placeholderRoot;

        /// <summary>Extra (not Unity): registers the code that creates the root objects of a scene.</summary>
        public static void RegisterBuilder(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>Destroys the scene's objects (not those kept by DontDestroyOnLoad) and runs the builder
        /// of that name; a name with no builder gives one placeholder root named after the scene. As in
        /// Unity, the load happens at the end of the frame (the next one when called outside a frame), and
        /// a load asked for while a scene loads waits for the end of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            string name = pending;
            pending = null;
            if (name != null)
            {
                Load(name);
            }
        }

        internal static void Clear()
        {
            builders.Clear();
            pending = null;
            placeholderRoot = null;
        }

        static void Load(string name)
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (!go.destroyed && !go.asset && !go.keepOnLoad && go.transform.parent == null)
                {
                    EngineLoop.DestroyNow(go);
                }
            }
            HashSet<GameObject> before = new HashSet<GameObject>(EngineLoop.objects);
            EngineLoop.hold++;
            try
            {
                placeholderRoot = null;
                if (builders.TryGetValue(name, out Action build))
                {
                    build();
                }
                else
                {
                    placeholderRoot = new GameObject(name);
                    placeholderRoot.isPlaceholder = true;
                }
            }
            finally
            {
                EngineLoop.hold--;
            }
            List<GameObject> created = EngineLoop.objects.FindAll(o => !before.Contains(o) && !o.destroyed && !o.IsAsset);
            EngineLoop.hold++;
            try
            {
                foreach (GameObject go in created)
                {
                    FillFields(go);
                }
            }
            finally
            {
                EngineLoop.hold--;
            }
            HashSet<GameObject> set = new HashSet<GameObject>(created);
            foreach (GameObject go in created)
            {
                Transform p = go.transform.parent;
                if (p == null || !set.Contains(p.gameObject))
                {
                    EngineLoop.Refresh(go);
                }
            }
        }

        /// <summary>Fills the null serialised reference fields (public or [SerializeField], of GameObject
        /// or component type) of the game's own components with placeholder children named after the field.</summary>
        static void FillFields(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool serialised = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
                        bool reference = f.FieldType == typeof(GameObject) || (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract);
                        if (!serialised || !reference || f.IsInitOnly || (Object)f.GetValue(c) != null)
                        {
                            continue;
                        }
                        GameObject child = new GameObject(f.Name);
                        child.isPlaceholder = true;
                        child.transform.SetParent(go.transform, false);
                        f.SetValue(c, f.FieldType == typeof(GameObject) ? child : (object)child.GetComponent(f.FieldType));
                    }
                }
            }
        }
    }
}
