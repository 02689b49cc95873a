/*
 * Prepares the challenge-select screen through a LoginScene, which both switches to the configured
 * start scene and owns the loader that OnUpdate drives. On entry it resets the game mode, sets a
 * default battle role and destroys any update or start window still alive. If a loading window
 * exists, it is opened and then closed by the switch callback. Otherwise the scene switches
 * without it. In both paths the callback opens the select window only when no animator is playing
 * and the window is not already open.
 */
using System;
using UnityEngine;

public class ChallengeSelectModeStage : IStage
{
    /// <summary>
    /// Owns scene switching, model loading and the loader whose progress OnUpdate reports.
    /// </summary>
    private LoginScene _scene = new LoginScene();

    public ChallengeSelectModeStage()
    {
    }

    /// <summary>
    /// Delegates to the scene so other code can rebuild the models without re-entering the stage.
    /// </summary>
    public void DoReLoadModel()
    {
        this._scene.DoLoadModel();
    }

    public bool IsDone()
    {
        // Always true, so a queued stage change takes effect on the next manager update.
        return true;
    }

    void IStage.OnEnter()
    {
        Global.SetFps(30);
        // Cleared to None on entry, so mode-specific code from an earlier stage does not act on
        // this screen.
        Global.GameMode = EGameMode.None;
        Singleton<UserMgr>.instance.DoSetDefaultBattleRoleID();
        if (((SingletonMonoBehavior<GameUpdateWindow>.instance != null) || (GameStartWindow.instance != null)))
        {
            if (SingletonMonoBehavior<GameUpdateWindow>.instance != null)
            {
                Utility.Destroy(SingletonMonoBehavior<GameUpdateWindow>.instance.gameObject);
            }
            if (GameStartWindow.instance != null)
            {
                Utility.Destroy(GameStartWindow.instance.gameObject);
            }
        }
        // The branch decides whether loading is shown; the scene is switched in either case.
        if (SingletonWindow<LoadingWindow>.Get() != null)
        {
            SingletonWindow<LoadingWindow>.Get().Open(new object[0]);
            this._scene.Switch(Singleton<GameSetupXmlClass>.instance.select.startscene, delegate {
                if (SingletonWindow<LoadingWindow>.Get() != null)
                {
                    SingletonWindow<LoadingWindow>.Get().Close();
                }
                // This path also requires that the window's skip-animation flag is unset, and it
                // activates the panel before opening.
                if (!Global.IsPlayAnimator && !SingletonWindow<SelectChallengeModeWindow>.Get().IsOpened && !SingletonWindow<SelectChallengeModeWindow>.Get().mIsHasSkipAni)
                {
                    SingletonWindow<SelectChallengeModeWindow>.Get().DoSetPanelActive(true);
                    SingletonWindow<SelectChallengeModeWindow>.Get().Open(new object[0]);
                }
            });
        }
        else
        {
            this._scene.Switch(Singleton<GameSetupXmlClass>.instance.select.startscene, delegate {
                // Without a loading window the skip-animation flag is not consulted and the panel
                // is not explicitly activated.
                if (!Global.IsPlayAnimator && !SingletonWindow<SelectChallengeModeWindow>.Get().IsOpened)
                {
                    SingletonWindow<SelectChallengeModeWindow>.Get().Open(new object[0]);
                }
            });
        }
    }

    void IStage.OnExit()
    {
        Global.ResetFps();
        // The scene is cleared before the windows are destroyed.
        this._scene.Clear();
        if (SingletonWindow<SelectRoleModelWindow>.Get() != null)
        {
            SingletonWindow<SelectRoleModelWindow>.Get().Destroy();
        }
        if (SingletonWindow<StartGuideWindow>.Get() != null)
        {
            SingletonWindow<StartGuideWindow>.Get().Destroy();
        }
        if (SingletonWindow<SelectLevelWindow>.Get() != null)
        {
            SingletonWindow<SelectLevelWindow>.Get().Destroy();
        }
        if (SingletonWindow<MainPackageWindow>.Get() != null)
        {
            SingletonWindow<MainPackageWindow>.Get().Destroy();
        }
        if (SingletonWindow<SelectChallengeModeWindow>.Get() != null)
        {
            SingletonWindow<SelectChallengeModeWindow>.Get().Destroy();
        }
        if (SingletonWindow<StoryStartWindow>.Get() != null)
        {
            SingletonWindow<StoryStartWindow>.Get().Destroy();
        }
    }

    void IStage.OnUpdate(float deltaTime)
    {
        if ((SingletonWindow<LoadingWindow>.Get() != null) && SingletonWindow<LoadingWindow>.Get().IsOpened)
        {
            SingletonWindow<LoadingWindow>.Get().Progress = this._scene.Loader.Progress;
        }
        // The scene's loader is advanced before the scene's own per-frame update runs.
        this._scene.Loader.Update();
        this._scene.OnUpdate(deltaTime);
    }

    public void OnGUI()
    {
    }

    public void OnExitClient()
    {
    }
}
