using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UI window wrapping one instance of its prefab. WindowManager builds it: the prefab instance
/// becomes the window object (hidden), then OnRegisterComponents and OnInit run once. Open shows it
/// and OnUpdate runs each frame while it is open. Clicks and presses on registered nodes arrive at
/// OnClick and OnPress with the path they were registered under.
/// </summary>
public abstract class WindowBase
{
    /// <summary>Seconds a press must be held to count as a hard (3D Touch) press.</summary>
    private const float HARD_PRESS_TIME = 0.5f;

    /// <summary>Panel depth added to a node the guide lifts above its mask.</summary>
    private const int GUIDE_DEPTH = 1000;

    protected GameObject mWindowObject;

    /// <summary>When set, Open no longer replays the window's tweens.</summary>
    protected bool mHideTweeners;

    /// <summary>When set, a press held on a registered node is a hard press (OnClickPressure).</summary>
    protected bool mUse3DTouch;

    /// <summary>Set by the guide once it has hidden the window's once-only children.</summary>
    public bool FirstGuide;

    private bool mIsOpened;
    private float mPressStart;
    private GameObject mHardPressed;

    /// <summary>The nodes registered under a bare name, by that name.</summary>
    private readonly Dictionary<string, GameObject> mBareRegistered = new Dictionary<string, GameObject>();

    /// <summary>Old panel depth of each node lifted by ChangeDepth; int.MinValue when the panel was added.</summary>
    private readonly Dictionary<string, int> mGuideDepths = new Dictionary<string, int>();

    public GameObject WindowObject
    {
        get { return mWindowObject; }
    }

    public bool IsOpened
    {
        get { return mIsOpened; }
    }

    /// <summary>Called by WindowManager with the new prefab instance.</summary>
    internal void Build(GameObject windowObject)
    {
        mWindowObject = windowObject;
        mWindowObject.SetActive(false);
        OnRegisterComponents();
        OnInit();
    }

    /// <summary>Called by WindowManager each frame while the window is open.</summary>
    internal void Tick(float deltaTime)
    {
        OnUpdate(deltaTime);
    }

    public void Open(params object[] parameters)
    {
        if (mWindowObject == null)
        {
            return;
        }
        BeforeOpen();
        mWindowObject.SetActive(true);
        mIsOpened = true;
        if (!mHideTweeners)
        {
            UITweener[] tweeners = mWindowObject.GetComponentsInChildren<UITweener>();
            for (int i = 0; i < tweeners.Length; i++)
            {
                tweeners[i].ResetToBeginning();
                tweeners[i].PlayForward();
            }
        }
        OnOpen(parameters);
    }

    /// <summary>Hides the window; OnClose runs only when it was open.</summary>
    public void Close()
    {
        bool wasOpened = mIsOpened;
        mIsOpened = false;
        if (wasOpened)
        {
            OnClose();
        }
        if (mWindowObject != null)
        {
            mWindowObject.SetActive(false);
        }
    }

    /// <summary>Shows or hides the window object without opening or closing the window.</summary>
    public void Visible(bool show)
    {
        if (mWindowObject == null)
        {
            return;
        }
        mWindowObject.SetActive(show);
        OnVisible(show);
    }

    /// <summary>Destroys the window object and drops the window from WindowManager.</summary>
    public virtual void Destroy()
    {
        if (mWindowObject != null)
        {
            OnDestory();
            Object.Destroy(mWindowObject);
            mWindowObject = null;
        }
        mIsOpened = false;
        if (SingletonMonoBehavior<WindowManager>.instance != null)
        {
            SingletonMonoBehavior<WindowManager>.instance.Forget(this);
        }
    }

    /// <summary>
    /// The node at a path under the window object. A path not found from the root is tried under
    /// each descendant in turn, so bare names ("year") and shortened paths resolve too.
    /// </summary>
    public GameObject GetComponent(string path)
    {
        if (mWindowObject == null)
        {
            return null;
        }
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(mWindowObject.transform);
        while (queue.Count > 0)
        {
            Transform node = queue.Dequeue();
            Transform found = _FindExisting(node, path);
            if (found != null)
            {
                return found.gameObject;
            }
            for (int i = 0; i < node.childCount; i++)
            {
                queue.Enqueue(node.GetChild(i));
            }
        }
        // Only now may a placeholder make the node, so a deeper existing node is not shadowed.
        Transform made = mWindowObject.transform.Find(path);
        return made == null ? null : made.gameObject;
    }

    /// <summary>The node at the path under the node, without making placeholder children.</summary>
    private static Transform _FindExisting(Transform node, string path)
    {
        foreach (string part in path.Split('/'))
        {
            Transform next = null;
            for (int i = 0; i < node.childCount && next == null; i++)
            {
                if (node.GetChild(i).name == part)
                {
                    next = node.GetChild(i);
                }
            }
            if (next == null)
            {
                return null;
            }
            node = next;
        }
        return node;
    }

    public T GetComponent<T>(string path)
    {
        GameObject go = GetComponent(path);
        return go == null ? default(T) : go.GetComponent<T>();
    }

    /// <summary>Routes the node's clicks and presses to this window under the given path.</summary>
    protected GameObject RegisterComponent(string path)
    {
        // A name registered both bare and under a path names two nodes: a placeholder made for the
        // bare name stays where it is rather than becoming the other.
        int slash = path.LastIndexOf('/');
        GameObject bare;
        if (slash >= 0 && mBareRegistered.TryGetValue(path.Substring(slash + 1), out bare))
        {
            bare.bareName = false;
        }
        GameObject go = GetComponent(path);
        if (go == null)
        {
            return null;
        }
        if (slash < 0)
        {
            mBareRegistered[path] = go;
        }
        UIEventListener listener = UIEventListener.Get(go);
        listener.onClick = (obj) => _OnClick(path, obj);
        listener.onPress = (obj, pressed) => _OnPress(path, obj, pressed);
        return go;
    }

    private void _OnClick(string path, GameObject go)
    {
        // The release that ended a hard press is not also a click.
        if (mHardPressed != null && mHardPressed == go)
        {
            mHardPressed = null;
            return;
        }
        OnClick(path, go);
    }

    private void _OnPress(string path, GameObject go, bool pressed)
    {
        OnPress(path, go, pressed);
        if (!mUse3DTouch)
        {
            return;
        }
        if (pressed)
        {
            mPressStart = Time.realtimeSinceStartup;
            mHardPressed = null;
        }
        else if (Time.realtimeSinceStartup - mPressStart >= HARD_PRESS_TIME)
        {
            mHardPressed = go;
            OnClickPressure(path, go);
        }
    }

    /// <summary>Shows or hides a child for the guide.</summary>
    public void ShowOrHideChild(string childName, bool show)
    {
        GameObject go = GetComponent(childName);
        if (go != null)
        {
            go.SetActive(show);
        }
    }

    /// <summary>Lifts a child's panel above the guide mask; ResetDepth undoes it.</summary>
    public void ChangeDepth(string childName)
    {
        GameObject go = GetComponent(childName);
        if (go == null || mGuideDepths.ContainsKey(childName))
        {
            return;
        }
        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel == null)
        {
            panel = go.AddComponent<UIPanel>();
            mGuideDepths[childName] = int.MinValue;
        }
        else
        {
            mGuideDepths[childName] = panel.depth;
        }
        panel.depth += GUIDE_DEPTH;
    }

    public void ResetDepth(string childName)
    {
        int depth;
        if (!mGuideDepths.TryGetValue(childName, out depth))
        {
            return;
        }
        mGuideDepths.Remove(childName);
        UIPanel panel = GetComponent<UIPanel>(childName);
        if (panel == null)
        {
            return;
        }
        if (depth == int.MinValue)
        {
            Object.Destroy(panel);
        }
        else
        {
            panel.depth = depth;
        }
    }

    protected virtual void OnRegisterComponents()
    {
    }

    /// <summary>Runs once, after the window object is built.</summary>
    protected virtual void OnInit()
    {
    }

    protected virtual void BeforeOpen()
    {
    }

    protected virtual void OnOpen(params object[] parameters)
    {
    }

    protected virtual void OnClose()
    {
    }

    protected virtual void OnVisible(bool isShow)
    {
    }

    protected virtual void OnUpdate(float deltaTime)
    {
    }

    protected virtual void OnDestory()
    {
    }

    protected virtual void OnClick(string path, GameObject gameObj)
    {
    }

    protected virtual void OnPress(string path, GameObject gameObj, bool bPress)
    {
    }

    protected virtual void OnClickPressure(string path, GameObject gameObj)
    {
    }
}
