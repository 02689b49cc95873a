using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named pools of GameObjects, grouped by flag so that a group can be cleared at once. Pooled
/// objects wait inactive; Spawn hands one out (still inactive) or clones the template.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    public enum PoolFlag
    {
        property_ui,
        temp_ui,
        actor,
        effect,
    }

    private readonly Dictionary<PoolFlag, Dictionary<string, List<GameObject>>> m_pools =
        new Dictionary<PoolFlag, Dictionary<string, List<GameObject>>>();
    private GameObject m_root;

    /// <summary>
    /// Puts count clones of template in the pool under key. With underRoot they are moved under the
    /// pool's root object; otherwise they stay where they were made.
    /// </summary>
    public void PreSpawn(PoolFlag flag, string key, Object template, int count, bool underRoot)
    {
        if (template == null)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            Despawn(flag, key, Object.Instantiate(template) as GameObject, underRoot);
        }
    }

    /// <summary>A pooled object of key, or a new clone of template when the pool is empty.</summary>
    public GameObject Spawn(PoolFlag flag, string key, Object template)
    {
        List<GameObject> pool = _GetPool(flag, key);
        while (pool.Count > 0)
        {
            GameObject go = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            if (go != null)
            {
                return go;
            }
        }
        return template == null ? null : Object.Instantiate(template) as GameObject;
    }

    /// <summary>
    /// Deactivates the object and keeps it under key; with underRoot it is also moved under the
    /// pool's root object.
    /// </summary>
    public void Despawn(PoolFlag flag, string key, GameObject go, bool underRoot = true)
    {
        if (go == null)
        {
            return;
        }
        go.SetActive(false);
        if (underRoot)
        {
            if (m_root == null)
            {
                m_root = new GameObject("PoolManager");
            }
            go.transform.parent = m_root.transform;
        }
        List<GameObject> pool = _GetPool(flag, key);
        if (!pool.Contains(go))
        {
            pool.Add(go);
        }
    }

    /// <summary>Destroys the pooled objects of one flag.</summary>
    public void ClearPool(PoolFlag flag)
    {
        Dictionary<string, List<GameObject>> pools;
        if (!m_pools.TryGetValue(flag, out pools))
        {
            return;
        }
        foreach (List<GameObject> pool in pools.Values)
        {
            for (int i = 0; i < pool.Count; i++)
            {
                if (pool[i] != null)
                {
                    Object.Destroy(pool[i]);
                }
            }
        }
        m_pools.Remove(flag);
    }

    /// <summary>Destroys the pooled objects of every flag.</summary>
    public void ClearAll()
    {
        foreach (PoolFlag flag in new List<PoolFlag>(m_pools.Keys))
        {
            ClearPool(flag);
        }
    }

    private List<GameObject> _GetPool(PoolFlag flag, string key)
    {
        Dictionary<string, List<GameObject>> pools;
        if (!m_pools.TryGetValue(flag, out pools))
        {
            pools = new Dictionary<string, List<GameObject>>();
            m_pools.Add(flag, pools);
        }
        List<GameObject> pool;
        if (!pools.TryGetValue(key, out pool))
        {
            pool = new List<GameObject>();
            pools.Add(key, pool);
        }
        return pool;
    }
}
