using System;
using System.Collections.Generic;
using GD.ResouceSystem;
using UnityEngine;

/// <summary>
/// Builds windows from WindowFact's catalogue (class and prefab) under the NGUI root, keeps one
/// window per EWindowType, and runs OnUpdate of the open ones every frame. Catalogue entries with
/// Popup off belong to a stage and go in ClearInStage; popups live on until destroyed.
/// </summary>
public class WindowManager : SingletonMonoBehavior<WindowManager>
{
    private readonly Dictionary<EWindowType, WindowBase> mWindows = new Dictionary<EWindowType, WindowBase>();

    /// <summary>Callbacks of Create calls waiting for their prefab, by type.</summary>
    private readonly Dictionary<EWindowType, Utility.VoidDelegate> mPending = new Dictionary<EWindowType, Utility.VoidDelegate>();

    /// <summary>The window hidden while another is shown over it; shown again when that one closes.</summary>
    public WindowBase PreWindow;

    /// <summary>Builds the window unless it exists, then runs onCreated (always, also for an existing window).</summary>
    public void Create(EWindowType type, Utility.VoidDelegate onCreated)
    {
        if (mWindows.ContainsKey(type))
        {
            if (onCreated != null)
            {
                onCreated();
            }
            return;
        }
        if (mPending.ContainsKey(type))
        {
            mPending[type] += onCreated;
            return;
        }
        mPending.Add(type, onCreated);
        ResourceCenter.instance.LoadPrefab(_Data(type).AssetName, (GameObject go) =>
        {
            Utility.VoidDelegate callbacks = mPending[type];
            mPending.Remove(type);
            _OnLoaded(type, go, null);
            if (callbacks != null)
            {
                callbacks();
            }
        });
    }

    /// <summary>
    /// Queues the window's prefab on the scene loader; the window is built when the loader hands the
    /// prefab over. Nothing is queued for a window that exists. parent: a GameObject to build the
    /// window under, or null for the NGUI root.
    /// </summary>
    public void CreateWindowInScene(EWindowType type, object parent, SceneLoader loader)
    {
        if (mWindows.ContainsKey(type))
        {
            return;
        }
        loader.Push(_Data(type).AssetName, (AssetBundleData asset) => _OnLoaded(type, asset.Instantiate(), parent));
    }

    public T GetWindow<T>(EWindowType type) where T : WindowBase
    {
        WindowBase window;
        mWindows.TryGetValue(type, out window);
        return window as T;
    }

    /// <summary>Destroys the windows of the stage being left (catalogue entries with Popup off).</summary>
    public void ClearInStage()
    {
        List<KeyValuePair<EWindowType, WindowBase>> windows = _Snapshot(false);
        for (int i = 0; i < windows.Count; i++)
        {
            if (!_Data(windows[i].Key).Popup)
            {
                windows[i].Value.Destroy();
            }
        }
    }

    public void CloseAllWindow()
    {
        List<KeyValuePair<EWindowType, WindowBase>> windows = _Snapshot(true);
        for (int i = 0; i < windows.Count; i++)
        {
            windows[i].Value.Close();
        }
    }

    /// <summary>Sets the alpha of the window's top panel; a missing window is ignored.</summary>
    public void ChangePanelAlpha(WindowBase window, float alpha)
    {
        if (window == null || window.WindowObject == null)
        {
            return;
        }
        UIPanel panel = window.WindowObject.GetComponentInChildren<UIPanel>(true);
        if (panel != null)
        {
            panel.alpha = alpha;
        }
    }

    /// <summary>Drops a destroyed window.</summary>
    internal void Forget(WindowBase window)
    {
        foreach (KeyValuePair<EWindowType, WindowBase> pair in mWindows)
        {
            if (pair.Value == window)
            {
                mWindows.Remove(pair.Key);
                break;
            }
        }
        if (PreWindow == window)
        {
            PreWindow = null;
        }
    }

    private void Update()
    {
        List<KeyValuePair<EWindowType, WindowBase>> windows = _Snapshot(true);
        for (int i = 0; i < windows.Count; i++)
        {
            WindowBase window = windows[i].Value;
            // A window closed by one ticked before it this frame is skipped.
            if (window.IsOpened)
            {
                window.Tick(_Data(windows[i].Key).IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }

    /// <summary>The first copy of a prefab to arrive becomes the window; a later copy is dropped.</summary>
    private void _OnLoaded(EWindowType type, GameObject go, object parent)
    {
        if (mWindows.ContainsKey(type))
        {
            Destroy(go);
            return;
        }
        WindowBase window = (WindowBase)Activator.CreateInstance(_Data(type).ClassType);
        mWindows.Add(type, window);
        GameObject root = parent as GameObject;
        Utility.SetIdentityChild(root != null ? root : ClientRoot.instance.nguiRoot.gameObject, go);
        window.Build(go);
    }

    /// <summary>A copy of the windows (or of the open ones), safe to walk while windows come and go.</summary>
    private List<KeyValuePair<EWindowType, WindowBase>> _Snapshot(bool openOnly)
    {
        List<KeyValuePair<EWindowType, WindowBase>> windows = new List<KeyValuePair<EWindowType, WindowBase>>();
        foreach (KeyValuePair<EWindowType, WindowBase> pair in mWindows)
        {
            if (!openOnly || pair.Value.IsOpened)
            {
                windows.Add(pair);
            }
        }
        return windows;
    }

    private static WindowData _Data(EWindowType type)
    {
        return Singleton<WindowFact>.instance.sWindowTypeMap[type];
    }
}
