using System;
using System.Collections.Generic;
using GD.ResouceSystem;

/// <summary>
/// Loads a batch of named assets through ResourceCenter. Update hands each loaded asset to the
/// callbacks pushed with it, then fires CompletedCallBack once when all have arrived.
/// </summary>
public class SceneLoader
{
    private class Entry
    {
        public string Name;
        public Action<AssetBundleData> OnLoaded;
        public bool Requested;
        public AssetBundleData Data;
    }

    private readonly List<Entry> m_entries = new List<Entry>();
    private int m_loaded;
    private bool m_started;
    private bool m_done;
    // Bumped by Reset so that loads requested before it are ignored.
    private int m_batch;

    /// <summary>Called from Update once every pushed asset has loaded.</summary>
    public Utility.VoidDelegate CompletedCallBack;

    /// <summary>True once every pushed asset has loaded and CompletedCallBack has run.</summary>
    public bool Done
    {
        get { return m_done; }
    }

    /// <summary>Share of the pushed assets loaded so far, 0 to 1.</summary>
    public float Progress
    {
        get
        {
            if (m_entries.Count == 0)
            {
                return m_done ? 1f : 0f;
            }
            return (float)m_loaded / m_entries.Count;
        }
    }

    /// <summary>Empties the batch and drops CompletedCallBack.</summary>
    public void Reset()
    {
        m_entries.Clear();
        m_loaded = 0;
        m_started = false;
        m_done = false;
        m_batch++;
        CompletedCallBack = null;
    }

    /// <summary>
    /// Adds an asset to the batch; a name pushed twice loads once and serves both callbacks. An empty
    /// name names no asset and is skipped.
    /// </summary>
    public void Push(string name, Action<AssetBundleData> onLoaded = null)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        Entry entry = m_entries.Find(e => e.Name == name);
        if (entry == null)
        {
            entry = new Entry();
            entry.Name = name;
            m_entries.Add(entry);
            m_done = false;
            if (m_started)
            {
                _Request(entry);
            }
        }
        entry.OnLoaded += onLoaded;
    }

    /// <summary>Starts loading the pushed assets.</summary>
    public void StartDownload()
    {
        m_started = true;
        for (int i = 0; i < m_entries.Count; i++)
        {
            _Request(m_entries[i]);
        }
    }

    /// <summary>
    /// Runs the callbacks of the assets that have arrived and, when all have, CompletedCallBack.
    /// Starts the batch when StartDownload was not called.
    /// </summary>
    public void Update()
    {
        if (!m_started)
        {
            StartDownload();
        }
        int batch = m_batch;
        for (int i = 0; i < m_entries.Count && batch == m_batch; i++)
        {
            Entry entry = m_entries[i];
            if (entry.Data != null && entry.OnLoaded != null)
            {
                Action<AssetBundleData> onLoaded = entry.OnLoaded;
                entry.OnLoaded = null;
                onLoaded(entry.Data);
            }
        }
        if (!m_done && batch == m_batch && m_loaded == m_entries.Count)
        {
            m_done = true;
            if (CompletedCallBack != null)
            {
                CompletedCallBack();
            }
        }
    }

    private void _Request(Entry entry)
    {
        if (entry.Requested)
        {
            return;
        }
        entry.Requested = true;
        int batch = m_batch;
        ResourceCenter.instance.LoadObject(entry.Name, (UnityEngine.Object asset) =>
        {
            if (batch != m_batch)
            {
                return;
            }
            entry.Data = new AssetBundleData(asset);
            m_loaded++;
        });
    }
}
