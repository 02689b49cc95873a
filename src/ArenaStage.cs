/*
 * Runs the stage that sets up the arena and challenge screens. On entry it loads clear_scene,
 * frees the start screen and queues mode-specific windows on a SceneLoader, and OnUpdate feeds
 * that loader's progress to the loading window. When the loader finishes, its completion callback
 * places the main camera from the select entry of the game setup data. It then either opens the
 * duel window (challenge mode) or rolls new challenge data and moves to challenge_stage (arena
 * mode). OnExit restores the frame rate and destroys whichever of the listed windows still exist.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 战场环节
/// </summary>
public class ArenaStage : IStage
{
	/// <summary>
	/// Shared by OnEnter, which resets it, queues windows on it and starts it, and by OnUpdate,
	/// which ticks it and reads its progress each frame.
	/// </summary>
	private SceneLoader mLoader = new SceneLoader();
    /// <summary>
    /// 兼容老的战斗进入
    /// </summary>
    static Utility.VoidDelegate legacyBattleEnter;

    public ArenaStage()
    {
    }
    public bool IsDone()
    {
        return true;
    }
    void IStage.OnEnter()
    {
        // Puts time back to normal speed whatever scale an earlier stage left, so loading and
        // camera setup run at normal speed.
        Time.timeScale = 1;
        SingletonWindow<LoadingWindow>.Get().Open();        
        Global.SetFps(30);
        // A non-additive load, so the current scene is replaced by clear_scene before the windows
        // below are created in it.
        UnityEngine.SceneManagement.SceneManager.LoadScene("clear_scene");
                
        mLoader.Reset();

        //清除无用内存      
        if (GameStartWindow.instance != null)
        {
           
            // The start window is hidden and destroyed, then unused assets are unloaded and a
            // garbage collection is forced, so its memory is freed before the new windows load.
            GameStartWindow.instance.gameObject.SetActive(false);
            Utility.Destroy(GameStartWindow.instance.gameObject);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        // Arena mode queues AlertDialogueWindow and challenge mode queues SelectLevelWindow; any
        // other mode queues neither and gets only FilterWindow.
        if (Global.GameMode == EGameMode.ArenaMode)
        {

            SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.AlertDialogueWindow, null, mLoader);
        }
        else if (Global.GameMode == EGameMode.ChallengeMode)
        {
            SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.SelectLevelWindow, null, mLoader);
        }

        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.FilterWindow, null, mLoader);

        //下载完成后的回调
        mLoader.CompletedCallBack = () =>
        {            
            SingletonWindow<LoadingWindow>.Get().Close();
            CameraCon.mainCam = ClientRoot.instance.mainCamera;
            CameraCon.instance.Init(true);
            // Camera position, rotation (as Euler angles) and field of view come from the select
            // entry of the setup data, with the strings parsed as vectors.
            CameraCon.mainCam.transform.position = Utility.StringToVector3(Singleton<GameSetupXmlClass>.instance.select.campos);
            CameraCon.mainCam.transform.rotation = Quaternion.Euler(Utility.StringToVector3(Singleton<GameSetupXmlClass>.instance.select.camrot));
            CameraCon.mainCam.fieldOfView = Singleton<GameSetupXmlClass>.instance.select.camfov;

            if (Global.GameMode == EGameMode.ChallengeMode)
            {
                SingletonWindow<DuelModelWindow>.Get().Open();
            }
            else if (Global.GameMode == EGameMode.ArenaMode)
            {

                // The old challenge list is cleared before random ones are rolled, and control
                // then moves straight on to challenge_stage.
                ChallengeDataManage.instance.ChallengeDataList.Clear();
                ChallengeDataManage.instance.RandomChallengeDatas();

                Global.ChangeGameStage(GameDef.EGameStage.challenge_stage);
            }
        };
        // The completion callback is assigned before StartDownload, so it is in place when loading
        // ends.
        mLoader.StartDownload();
    }

    /// <summary>
    /// Each listed window is destroyed only if it exists, so exit works whichever subset was
    /// created; the start window is destroyed again if it is still present.
    /// </summary>
    void IStage.OnExit()
    {
        Global.ResetFps();

        if (GameStartWindow.instance != null)
        {
            Utility.Destroy(GameStartWindow.instance.gameObject);
        }

        if (SingletonWindow<DuelModelWindow>.Get() != null)
        {
            SingletonWindow<DuelModelWindow>.Get().Destroy();
        }

        if (SingletonWindow<StartGuideWindow>.Get() != null)
        {
            SingletonWindow<StartGuideWindow>.Get().Destroy();
        }

        if (SingletonWindow<FilterWindow>.Get() != null)
        {
            SingletonWindow<FilterWindow>.Get().Destroy();
        }

        if (SingletonWindow<GuideWindow>.Get() != null)
        {
            SingletonWindow<GuideWindow>.Get().Destroy();
        }

        if (SingletonWindow<AlertDialogueWindow>.Get() != null)
        {
            SingletonWindow<AlertDialogueWindow>.Get().Destroy();
        }

        if (SingletonWindow<ChallengeModeWindow>.Get() != null)
        {
            SingletonWindow<ChallengeModeWindow>.Get().Destroy();
        }

        if (SingletonWindow<SelectChallengeModeWindow>.Get() != null)
        {
            SingletonWindow<SelectChallengeModeWindow>.Get().Destroy();
        }

        if (SingletonWindow<FunctionWindow>.Get() != null)
        {
            SingletonWindow<FunctionWindow>.Get().Destroy();
        }
    }

    void IStage.OnUpdate(float deltaTime)
    {

        // Progress is pushed only while the loading window exists and is open, but the loader is
        // ticked every frame regardless.
        if (SingletonWindow<LoadingWindow>.Get() != null && SingletonWindow<LoadingWindow>.Get().IsOpened)
        {
            SingletonWindow<LoadingWindow>.Get().Progress = mLoader.Progress;
        }
        mLoader.Update();
    }

    public void OnGUI()
    {
    }

    public void OnExitClient()
    {
        
    }
}
