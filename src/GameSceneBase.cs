using GD.ResouceSystem;

/// <summary>
/// Base of the game's scenes. Switch takes a scenebase row, lets the subclass queue its windows and
/// assets on the loader, loads them and then the scene itself, starts the scene's music and calls
/// the subclass and the caller back.
/// </summary>
public abstract class GameSceneBase
{
    private SceneBase mtable;
    private bool mDone;
    protected SceneLoader mloader = new SceneLoader();

    /// <summary>The scenebase row of the scene last switched to.</summary>
    public SceneBase table
    {
        get { return mtable; }
    }

    public SceneLoader Loader
    {
        get { return mloader; }
    }

    /// <summary>True once the scene of the last Switch has loaded.</summary>
    public bool Done
    {
        get { return mDone; }
    }

    /// <summary>
    /// Loads the scene of scenebase row sceneId with everything _OnSceneInit queues; onLoaded runs
    /// after _OnSceneWasLoaded. An unknown id is logged and nothing happens.
    /// </summary>
    public void Switch(int sceneId, Utility.VoidDelegate onLoaded)
    {
        SceneBase tb = SceneBaseManager.instance.Find((uint)sceneId);
        if (tb == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("Scene {0} is not in the scene table!\n", sceneId);
            return;
        }
        mtable = tb;
        mDone = false;
        mloader.Reset();
        _OnSceneInit();
        mloader.Push(tb.name);
        mloader.CompletedCallBack = delegate
        {
            ResourceCenter.instance.LoadScene(tb.name, delegate (UnityEngine.Object obj)
            {
                Singleton<FModAudioManager>.instance.PlayBgm(tb.bgm);
                _OnSceneWasLoaded();
                mDone = true;
                if (onLoaded != null)
                {
                    onLoaded();
                }
            });
        };
        mloader.StartDownload();
    }

    /// <summary>Advances the loader, then the subclass.</summary>
    public void OnUpdate(float deltaTime)
    {
        mloader.Update();
        _OnUpdate(deltaTime);
    }

    public void Clear()
    {
        _OnClear();
    }

    /// <summary>Queues the scene's windows and assets on mloader; table is already set.</summary>
    protected virtual void _OnSceneInit()
    {
    }

    /// <summary>Runs once the scene and everything queued have loaded.</summary>
    protected virtual void _OnSceneWasLoaded()
    {
    }

    protected virtual void _OnUpdate(float deltaTime)
    {
    }

    protected virtual void _OnClear()
    {
    }
}
