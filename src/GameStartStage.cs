/*
 * Runs the first stage after startup. It loads client files, resets the default battle role, sorts
 * awards and duels, and initialises the shop and activity managers. It then registers four windows
 * with a SceneLoader and starts the download. No completion callback is set. Instead IsDone stays
 * false until the stage has been entered and the loader reports Done, so StageManager holds any
 * queued stage until loading finishes.
 */
using System;

public class GameStartStage : IStage
{
    /// <summary>
    /// Created lazily on the first OnEnter and reused afterwards; OnUpdate dereferences it, so
    /// OnEnter must run first.
    /// </summary>
    private SceneLoader mLoader;
    private bool mEnter;

    public bool IsDone()
    {
        // mEnter is checked first, so before the first OnEnter the null loader is never read and
        // the result is false.
        return (this.mEnter && this.mLoader.Done);
    }

    public void OnEnter()
    {
        Global.SetFps(30);
        this.mEnter = true;
        ClientRoot.instance.Client.InitClientFiles();
        Singleton<UserMgr>.instance.DoSetDefaultBattleRoleID();
        string[] strArray = Singleton<GameSetupXmlClass>.instance.select.characterIDs.Split(new char[] { ',' });
        Singleton<AwardManage>.instance.SortOut();
        if (this.mLoader == null)
        {
            this.mLoader = new SceneLoader();
        }
        // Reset on each entry so a reused loader starts from a clean state before windows are
        // registered.
        this.mLoader.Reset();
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.SelectChallengeModeWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.LoadingWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.SelectRoleModelWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.TipsWindow, null, this.mLoader);
        Singleton<ShopManager>.instance.Initialize();
        Singleton<ActivityManager>.instance.Initialize();
        Singleton<DuelManager>.instance.SortOut();
        this.mLoader.StartDownload();
    }

    public void OnExit()
    {
        Global.ResetFps();
        // Clearing the flag makes IsDone false again after exit, even if the loader is still Done.
        this.mEnter = false;
    }

    public void OnUpdate(float deltaTime)
    {
        this.mLoader.Update();
    }

    public void OnGUI()
    {
    }

    public void OnExitClient()
    {
    }
}
