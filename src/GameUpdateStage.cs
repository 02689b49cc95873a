/// <summary>
/// Runs the asset updater: on entry it initialises the updater and requests its index file, then
/// advances the updater every frame; IsDone is always true.
/// </summary>
public class GameUpdateStage : IStage
{
    public bool IsDone()
    {
        return true;
    }

    public void OnEnter()
    {
        Singleton<GameUpdater.AssetsUpdater>.instance.Initialize();
        Singleton<GameUpdater.AssetsUpdater>.instance.RequstIndexFile();
    }

    public void OnExit()
    {
    }

    public void OnUpdate(float deltaTime)
    {
        Singleton<GameUpdater.AssetsUpdater>.instance.OnUpdate();
    }

    public void OnGUI()
    {
    }

    public void OnExitClient()
    {
    }
}
