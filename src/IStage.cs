/// <summary>
/// A game stage run by StageManager: entered, ticked every frame and left.
/// </summary>
public interface IStage
{
    /// <summary>True once the stage is ready to be left for the next one.</summary>
    bool IsDone();

    void OnEnter();

    void OnExit();

    void OnUpdate(float deltaTime);

    void OnGUI();

    /// <summary>Called when the client quits while this stage is active.</summary>
    void OnExitClient();
}
