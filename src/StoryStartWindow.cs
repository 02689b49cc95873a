using UnityEngine;

/// <summary>
/// Story introduction, shown instead of the story stage on the first entry into story mode (and
/// after a restart). Start enters the story stage and marks the introduction as seen; Close goes
/// back to the mode menu.
/// </summary>
public class StoryStartWindow : SingletonWindow<StoryStartWindow>
{
    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_start");
        RegisterComponent("btn_close");
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        if (path == "btn_start")
        {
            Singleton<UserMgr>.instance.CurrentUser.UserData.FirstTimeEnterStory = false;
            Close();
            Global.ChangeGameStage(GameDef.EGameStage.story_stage);
        }
        else if (path == "btn_close")
        {
            Global.GameMode = EGameMode.None;
            Close();
            SingletonWindow<SelectChallengeModeWindow>.Get().Open();
        }
    }
}
