/*
 * Name list screen with one close button that closes this window and returns to the challenge mode
 * selection window. Its update and close hooks are empty.
 */
using UnityEngine;

public class NameListWindow : SingletonWindow<NameListWindow>
{
    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnRegisterComponents()
    {
        base.OnRegisterComponents();
        RegisterComponent("btn_close");
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        base.OnClick(path, gameObj);
        switch (path)
        {
            case "btn_close":
                Close();
                // Opening the mode selection right after Close hands control back to the screen
                // that precedes this list.
                SingletonWindow<SelectChallengeModeWindow>.Get().Open();
                break;
            default:
                break;
        }
    }

    protected override void OnUpdate(float deltaTime)
    {
       
    }

    protected override void OnClose()
    {
        
    }
}
