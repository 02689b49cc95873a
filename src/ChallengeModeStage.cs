/*
 * Loads the challenge-mode screen. On entry it opens the loading window, loads "clear_scene" and
 * removes any leftover start window. It then registers seven windows with one SceneLoader and
 * starts the download. While the loading window is open, OnUpdate copies the loader's progress
 * into it each frame. When loading completes, a callback closes the loading window, opens the
 * challenge window and any pending tips or revive window, and places the main camera from setup
 * data. OnExit destroys the same seven window types again.
 */
using System;
using UnityEngine;

public class ChallengeModeStage : IStage
{
    /// <summary>
    /// Shared by OnEnter, which fills and starts it, and OnUpdate, which drives it and reads its
    /// Progress; it is reused on every entry.
    /// </summary>
    private SceneLoader mLoader = new SceneLoader();

    public ChallengeModeStage()
    {
    }

    /// <summary>
    /// Always true, so StageManager.OnUpdate leaves this stage as soon as another stage is queued,
    /// even in the middle of loading.
    /// </summary>
    public bool IsDone()
    {
        return true;
    }

    void IStage.OnEnter()
    {
        Global.SetFps(30);
        Time.timeScale = 1f;
        // Opened before any loading starts so the progress copy in OnUpdate has a visible target
        // from the first frame.
        SingletonWindow<LoadingWindow>.Get().Open(new object[0]);
		UnityEngine.SceneManagement.SceneManager.LoadScene("clear_scene");
        // Unused assets are unloaded and a collection is forced only when a start window actually
        // existed to be destroyed.
        if (GameStartWindow.instance != null)
        {
            GameStartWindow.instance.gameObject.SetActive(false);
            Utility.Destroy(GameStartWindow.instance.gameObject);
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
        // Clears the previous entry's state before this entry's windows are registered on the
        // reused loader.
        this.mLoader.Reset();
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.ChallengeModeWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.SelectChallengeModeWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.MainPackageWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.ChallengeTipsWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.RechargeWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.ReviveWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.SelectRoleModelWindow, null, this.mLoader);
        // Assigned after all window registrations and before StartDownload, so the handler for
        // this entry is in place when loading starts.
        this.mLoader.CompletedCallBack = delegate {
            SingletonWindow<LoadingWindow>.Get().Close();
            SingletonWindow<ChallengeModeWindow>.Get().Open(new object[0]);
            // The tips and revive flags are one-shot: each is cleared here so a later entry does
            // not show the window again unless the flag is set anew.
            if (Singleton<ChallengeDataManage>.instance.IsShowTips)
            {
                Singleton<ChallengeDataManage>.instance.ShowTips();
                Singleton<ChallengeDataManage>.instance.IsShowTips = false;
            }
            if (Singleton<ChallengeDataManage>.instance.IsShowRevive)
            {
                Singleton<ChallengeDataManage>.instance.IsShowRevive = false;
                Singleton<NoticeMgr>.instance.PlayKTplayLink(NoticeMgr.EnoticeType.challenge_fail_type);
                SingletonWindow<ReviveWindow>.Get().Open(new object[0]);
            }
            // Camera position and rotation are parsed from setup strings; the rotation string
            // holds Euler angles that Quaternion.Euler converts.
            CameraCon.mainCam = ClientRoot.instance.mainCamera;
            CameraCon.instance.Init(true);
            CameraCon.mainCam.transform.position = Utility.StringToVector3(Singleton<GameSetupXmlClass>.instance.select.campos);
            CameraCon.mainCam.transform.rotation = Quaternion.Euler(Utility.StringToVector3(Singleton<GameSetupXmlClass>.instance.select.camrot));
            CameraCon.mainCam.fieldOfView = Singleton<GameSetupXmlClass>.instance.select.camfov;
        };
        this.mLoader.StartDownload();
    }

    void IStage.OnExit()
    {
        Global.ResetFps();
        // Each window type registered in OnEnter is destroyed here only if its singleton currently
        // exists; the loading window is left alone.
        if (SingletonWindow<ChallengeModeWindow>.Get() != null)
        {
            SingletonWindow<ChallengeModeWindow>.Get().Destroy();
        }
        if (SingletonWindow<SelectChallengeModeWindow>.Get() != null)
        {
            SingletonWindow<SelectChallengeModeWindow>.Get().Destroy();
        }
        if (SingletonWindow<MainPackageWindow>.Get() != null)
        {
            SingletonWindow<MainPackageWindow>.Get().Destroy();
        }
        if (SingletonWindow<ChallengeTipsWindow>.Get() != null)
        {
            SingletonWindow<ChallengeTipsWindow>.Get().Destroy();
        }
        if (SingletonWindow<ReviveWindow>.Get() != null)
        {
            SingletonWindow<ReviveWindow>.Get().Destroy();
        }
        if (SingletonWindow<RechargeWindow>.Get() != null)
        {
            SingletonWindow<RechargeWindow>.Get().Destroy();
        }
        if (SingletonWindow<SelectRoleModelWindow>.Get() != null)
        {
            SingletonWindow<SelectRoleModelWindow>.Get().Destroy();
        }
    }

    void IStage.OnUpdate(float deltaTime)
    {
        // Progress is pushed only while the loading window exists and is open; after the callback
        // closes it, the loader is still updated but not shown.
        if ((SingletonWindow<LoadingWindow>.Get() != null) && SingletonWindow<LoadingWindow>.Get().IsOpened)
        {
            SingletonWindow<LoadingWindow>.Get().Progress = this.mLoader.Progress;
        }
        this.mLoader.Update();
    }

    public void OnGUI()
    {
    }

    public void OnExitClient()
    {
    }
}
