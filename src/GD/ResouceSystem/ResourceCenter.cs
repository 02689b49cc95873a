using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace GD.ResouceSystem
{
    /// <summary>
    /// The asset and data-file loader. Assets are requested by name and handed over on the next
    /// frame, as an asset bundle load would; the originals stay cached until removed. Assets come
    /// from the engine's Resources.Load (a placeholder where no art exists). Data files are read from
    /// the patch folder first, then from the shipped resources.
    /// </summary>
    public class ResourceCenter : SingletonMonoBehavior<ResourceCenter>
    {
        /// <summary>The kinds of cached asset.</summary>
        public enum AssetType
        {
            prefab,
            texture,
            audio,
        }

        private readonly Dictionary<string, Object>[] m_assets =
        {
            new Dictionary<string, Object>(),
            new Dictionary<string, Object>(),
            new Dictionary<string, Object>(),
        };

        private readonly Queue<Action> m_requests = new Queue<Action>();

        /// <summary>
        /// Full path of a data file given relative to the resource root ("table/x.tbl"), or null when
        /// no copy exists. table, xml and map live in resources_0, everything else in resources_1;
        /// persistentDataPath/patchable_resources_N wins over streamingAssetsPath/resources_N.
        /// </summary>
        public static string GetFilePath(string path)
        {
            string folder = path.Split('/')[0];
            string index = folder == "table" || folder == "xml" || folder == "map" ? "0" : "1";
            string patched = Application.persistentDataPath + "/patchable_resources_" + index + "/" + path;
            if (File.Exists(patched))
            {
                return patched;
            }
            string shipped = Application.streamingAssetsPath + "/resources_" + index + "/" + path;
            return File.Exists(shipped) ? shipped : null;
        }

        /// <summary>Reads a protobuf-net message from a data file; null when the file is absent.</summary>
        public T LoadProtoFile<T>(string path)
        {
            return _ReadProto<T>(GetFilePath(path));
        }

        /// <summary>Reads a message saved in persistentDataPath; null when none was saved.</summary>
        public T LoadSavedProtoFile<T>(string name)
        {
            string file = Application.persistentDataPath + "/" + name;
            return _ReadProto<T>(File.Exists(file) ? file : null);
        }

        private static T _ReadProto<T>(string file)
        {
            if (file == null)
            {
                return default(T);
            }
            using (FileStream stream = File.OpenRead(file))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }

        /// <summary>The cached original of a prefab loaded earlier, or null.</summary>
        public Object GetOriginalObject(string name)
        {
            Object asset;
            m_assets[(int)AssetType.prefab].TryGetValue(name, out asset);
            return asset;
        }

        /// <summary>Hands a new instance of the prefab to onLoaded (null for an empty name).</summary>
        public void LoadPrefab(string name, Action<GameObject> onLoaded)
        {
            _Request(name, AssetType.prefab, asset => onLoaded(asset == null ? null : Object.Instantiate(asset) as GameObject));
        }

        /// <summary>Hands the original of the prefab to onLoaded.</summary>
        public void LoadObject(string name, Action<Object> onLoaded)
        {
            _Request(name, AssetType.prefab, onLoaded);
        }

        /// <summary>Hands the Texture2D to onLoaded.</summary>
        public void LoadTexture(string name, Action<Object> onLoaded)
        {
            _Request(name, AssetType.texture, onLoaded);
        }

        /// <summary>Hands the AudioClip to onLoaded.</summary>
        public void LoadAudio(string name, Action<Object> onLoaded)
        {
            _Request(name, AssetType.audio, onLoaded);
        }

        /// <summary>
        /// Loads the scene on the next frame; a scene load ends with its frame, so onLoaded gets null
        /// on the frame after.
        /// </summary>
        public void LoadScene(string name, Action<Object> onLoaded)
        {
            m_requests.Enqueue(() =>
            {
                SceneManager.LoadScene(name);
                m_requests.Enqueue(() => onLoaded(null));
            });
        }

        /// <summary>Forgets every cached asset of that name; instances already made stay.</summary>
        public void RemoveBundle(string name)
        {
            for (int i = 0; i < m_assets.Length; i++)
            {
                m_assets[i].Remove(name);
            }
        }

        /// <summary>
        /// Forgets one cached asset; with unloadAllLoadedObjects the asset itself is destroyed too.
        /// </summary>
        public void RemoveAsset(string name, AssetType type, bool unloadAllLoadedObjects)
        {
            Object asset;
            if (!m_assets[(int)type].TryGetValue(name, out asset))
            {
                return;
            }
            m_assets[(int)type].Remove(name);
            if (unloadAllLoadedObjects)
            {
                Object.Destroy(asset);
            }
        }

        /// <summary>Drops every cached asset so that unused ones can be unloaded.</summary>
        public void AutoRelease()
        {
            for (int i = 0; i < m_assets.Length; i++)
            {
                m_assets[i].Clear();
            }
        }

        private void _Request(string name, AssetType type, Action<Object> onLoaded)
        {
            m_requests.Enqueue(() => onLoaded(string.IsNullOrEmpty(name) ? null : _Load(name, type)));
        }

        private Object _Load(string name, AssetType type)
        {
            Dictionary<string, Object> cache = m_assets[(int)type];
            Object asset;
            if (cache.TryGetValue(name, out asset) && asset != null)
            {
                return asset;
            }
            if (type == AssetType.texture)
            {
                asset = Resources.Load<Texture2D>(name);
            }
            else if (type == AssetType.audio)
            {
                asset = Resources.Load<AudioClip>(name);
            }
            else
            {
                asset = Resources.Load<GameObject>(name);
            }
            cache[name] = asset;
            return asset;
        }

        /// <summary>Finishes the requests made before this frame; newer ones wait for the next.</summary>
        private void Update()
        {
            for (int count = m_requests.Count; count > 0; count--)
            {
                m_requests.Dequeue()();
            }
        }
    }
}
