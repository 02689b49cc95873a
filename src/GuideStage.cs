/*
 * Starts the tutorial. On entry it opens the loading window, removes any start window, registers
 * the guide window with a SceneLoader and fills the global selection with the guide's role, scene
 * and enemy from setup data. When loading completes, the callback places the camera and opens the
 * guide window, but only if the game mode is still GuideMode. OnUpdate mirrors loader progress
 * into the loading window while it is open.
 */
using System;
using UnityEngine;

public class GuideStage : IStage
{
    /// <summary>
    /// Reused on each entry and reset at the start of OnEnter.
    /// </summary>
    private SceneLoader mLoader = new SceneLoader();

    public bool IsDone()
    {
        return true;
    }

    public void OnEnter()
    {
        Global.SetFps(30);
        Time.timeScale = 1f;
        SingletonWindow<LoadingWindow>.Get().Open(new object[0]);
        this.mLoader.Reset();
        if (GameStartWindow.instance != null)
        {
            GameStartWindow.instance.gameObject.SetActive(false);
            Utility.Destroy(GameStartWindow.instance.gameObject);
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.StartGuideWindow, null, this.mLoader);
        // Runs before loading starts, so GameMode is already GuideMode when the completion
        // callback checks it.
        this.SetGuideCharacterData();
        this.mLoader.CompletedCallBack = delegate {
            SingletonWindow<LoadingWindow>.Get().Close();
            CameraCon.mainCam = ClientRoot.instance.mainCamera;
            CameraCon.instance.Init(true);
            CameraCon.mainCam.transform.position = Utility.StringToVector3(Singleton<GameSetupXmlClass>.instance.select.campos);
            CameraCon.mainCam.transform.rotation = Quaternion.Euler(Utility.StringToVector3(Singleton<GameSetupXmlClass>.instance.select.camrot));
            CameraCon.mainCam.fieldOfView = Singleton<GameSetupXmlClass>.instance.select.camfov;
            // If another stage changes GameMode before loading completes, the guide window is not
            // opened.
            if (Global.GameMode == EGameMode.GuideMode)
            {
                SingletonWindow<StartGuideWindow>.Get().Open(new object[0]);
            }
        };
        this.mLoader.StartDownload();
    }

    public void SetGuideCharacterData()
    {
        // Marks the guide as unfinished; SelectSceneStage later sets this back to true.
        Global.GuideEnd = false;
        Global.GameMode = EGameMode.GuideMode;
        int guideCharacterID = Singleton<GameSetupXmlClass>.instance.select.guideCharacterID;
        Singleton<UserMgr>.instance.SelectedBattleRole((uint) guideCharacterID, false, true);
        Global.SelectedInfo.SelectedSceneID = Singleton<GameSetupXmlClass>.instance.select.guideSceneID;
        Global.SelectedInfo.EnemyCharacterID = Singleton<GameSetupXmlClass>.instance.select.guideEnemyID;
        // The enemy id from setup is used twice: as the selected enemy and to look up the monster
        // record whose aI field names the enemy's behaviour tree.
        data_Monster monster = data_MonsterManager.instance.Find((uint) Singleton<GameSetupXmlClass>.instance.select.guideEnemyID);
        Global.SelectedInfo.EnemyAITreeName = monster.aI;
    }

    public void OnExit()
    {
        Global.ResetFps();
    }

    public void OnUpdate(float deltaTime)
    {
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
