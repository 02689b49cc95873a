// Stand-in for UnityEngine.Resources: asset loading gives placeholders (no asset files exist), object lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Loads assets by path. No asset files exist: a GameObject (or component) path gives a
    /// placeholder prefab named after the last path segment, other types a blank asset. The same path
    /// and type give the same asset.</summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        static Object Load(string path, Type type)
        {
            if (type == typeof(Object))
            {
                type = typeof(GameObject);
            }
            if (loaded.TryGetValue((path, type), out Object asset) && asset != null)
            {
                return asset;
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name);
                prefab.asset = true;
                prefab.isPlaceholder = true;
                asset = type == typeof(GameObject) ? prefab : (Object)prefab.GetComponent(type);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
            }
            loaded[(path, type)] = asset;
            return asset;
        }

        /// <summary>Nothing to free: loaded placeholders stay.</summary>
        public static void UnloadUnusedAssets()
        {
        }

        /// <summary>Every GameObject or component of the type, inactive ones and loaded prefabs included.
        /// The array has the asked element type.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> all = EngineLoop.FindAll(type, true);
            Object[] result = (Object[])Array.CreateInstance(type, all.Count);
            all.CopyTo(result);
            return result;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return EngineLoop.FindAll<T>(true).ToArray();
        }

        internal static void Clear()
        {
            loaded.Clear();
        }
    }
}
