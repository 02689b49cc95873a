/*
 * Loads the level-select window through a SceneLoader without opening a loading window itself.
 * When loading completes, it closes any loading window that is open, marks the guide as finished
 * and opens the duel window. OnExit destroys several challenge, function, revive, recharge and
 * duel windows if they exist, not only the one loaded here.
 */
using System;
using UnityEngine;

public class SelectSceneStage : IStage
{
    private SceneLoader mLoader = new SceneLoader();

    public bool IsDone()
    {
        return true;
    }

    void IStage.OnEnter()
    {
        this.mLoader.Reset();
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.SelectLevelWindow, null, this.mLoader);
        // Assigned before StartDownload so it is in place when the loader finishes.
        this.mLoader.CompletedCallBack = delegate {
            if (SingletonWindow<LoadingWindow>.Get() != null)
            {
                SingletonWindow<LoadingWindow>.Get().Close();
            }
            // Leaves GuideEnd true whatever it was before, which ends the tutorial state set by
            // GuideStage.
            if (!Global.GuideEnd)
            {
                Global.GuideEnd = true;
            }
            SingletonWindow<DuelModelWindow>.Get().Open(new object[0]);
        };
        this.mLoader.StartDownload();
    }

    void IStage.OnExit()
    {
        // Each destroy is guarded, so windows that were never created on this path are skipped.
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
        if (SingletonWindow<DuelModelWindow>.Get() != null)
        {
            SingletonWindow<DuelModelWindow>.Get().Destroy();
        }
    }

    void IStage.OnUpdate(float deltaTime)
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
