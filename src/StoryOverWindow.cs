using UnityEngine;

/// <summary>
/// End of a story run, opened by the win-or-lose event with Open(bool win). Its button ends the
/// run: story progress is wiped (the next entry starts a new story), which also drops the finished
/// event from the event queue, and the player returns to the mode menu.
/// </summary>
public class StoryOverWindow : SingletonWindow<StoryOverWindow>
{
    private GameObject m_win;
    private GameObject m_lose;

    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_sure");
    }

    protected override void OnInit()
    {
        m_win = GetComponent("win");
        m_lose = GetComponent("lose");
    }

    protected override void OnOpen(params object[] parameters)
    {
        bool win = (bool)parameters[0];
        m_win.SetActive(win);
        m_lose.SetActive(!win);
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        if (path == "btn_sure")
        {
            Close();
            // The event has no table row, so it cannot end through EndEvent; ClearGame removes it.
            Singleton<StoryManager>.instance.ClearGame();
            Singleton<StoryManager>.instance.Exit();
        }
    }
}
