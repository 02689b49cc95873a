/*
 * Starts race mode. On entry it loads "clear_scene", sets RaceMode and chooses the race role,
 * falling back to the user's current battle role when none is set. It then opens the loading
 * window and registers the race and shop windows with a SceneLoader. On completion it places the
 * camera from setup data and opens the race main window, but only while GameMode is still
 * RaceMode.
 */
using System;
using UnityEngine;

public class RaceStage : IStage
{
    private SceneLoader mLoader = new SceneLoader();

    public bool IsDone()
    {
        return true;
    }

    public void OnEnter()
    {
        Global.SetFps(30);
		UnityEngine.SceneManagement.SceneManager.LoadScene("clear_scene");
        Global.GameMode = EGameMode.RaceMode;
        // Ids of zero or below count as unset. For example, FightRoleId 0 with BattleRoleID 12
        // stores 12, which is then selected.
        if (Singleton<RaceManager>.instance.FightRoleId <= 0)
        {
            Singleton<RaceManager>.instance.FightRoleId = Singleton<UserMgr>.instance.BattleRoleID;
        }
        Singleton<UserMgr>.instance.SelectedBattleRole((uint) Singleton<RaceManager>.instance.FightRoleId, true, true);
        Time.timeScale = 1f;
        SingletonWindow<LoadingWindow>.Get().Open(new object[0]);
        // Reset comes after the role is chosen and before window registration, so this entry's
        // windows go into a clean loader.
        this.mLoader.Reset();
        if (GameStartWindow.instance != null)
        {
            GameStartWindow.instance.gameObject.SetActive(false);
            Utility.Destroy(GameStartWindow.instance.gameObject);
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.RaceWindow, null, this.mLoader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.ShopWindow, null, this.mLoader);
        this.mLoader.CompletedCallBack = delegate {
            SingletonWindow<LoadingWindow>.Get().Close();
            CameraCon.mainCam = ClientRoot.instance.mainCamera;
            CameraCon.instance.Init(true);
            CameraCon.mainCam.transform.position = Utility.StringToVector3(Singleton<GameSetupXmlClass>.instance.select.campos);
            CameraCon.mainCam.transform.rotation = Quaternion.Euler(Utility.StringToVector3(Singleton<GameSetupXmlClass>.instance.select.camrot));
            CameraCon.mainCam.fieldOfView = Singleton<GameSetupXmlClass>.instance.select.camfov;
            // The mode was set at the start of OnEnter; a later change before completion
            // suppresses the race window.
            if (Global.GameMode == EGameMode.RaceMode)
            {
                SingletonWindow<RaceMainWindow>.Get().Open(new object[0]);
            }
        };
        this.mLoader.StartDownload();
    }

    public void OnExit()
    {
        Global.ResetFps();
    }

    public void OnUpdate(float deltaTime)
    {
        if ((SingletonWindow<LoadingWindow>.Get() != null) && SingletonWindow<LoadingWindow>.Get().IsOpened)
        {
            // Progress is only pushed while the loading window is open; the loader is advanced
            // regardless.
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
