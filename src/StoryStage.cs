/*
 * Runs story mode by handing initialisation, per-frame updates, saving and teardown to
 * StoryManager. It also raises the shadow distance from 50 to 300 while the stage is active and
 * restores 50 on exit.
 */
using UnityEngine;

public class StoryStage : IStage
{
    public bool IsDone()
    {
        return true;
    }

    public void OnEnter()
    {
        Global.GameMode = EGameMode.StoryMode;
        Singleton<StoryManager>.instance.Initialize();
        // Raised for this mode only; OnExit sets it back to 50.
        QualitySettings.shadowDistance = 300f;
        Global.SetFps(30);
    }

    public void OnExit()
    {
        Singleton<StoryManager>.instance.Destory();
        QualitySettings.shadowDistance = 50f;
        Global.ResetFps();
    }

    public void OnUpdate(float deltaTime)
    {
        Singleton<StoryManager>.instance.Update(deltaTime);
    }

    public void OnGUI()
    {
    }

    public void OnExitClient()
    {
        // Saves story progress when the client exits while this stage is active.
        Singleton<StoryManager>.instance.Save();
    }
}
