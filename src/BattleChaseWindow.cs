/*
 * Shows a dodge button during chase battles and forwards presses and releases on it to the input
 * manager as dodge key-down and key-up. Opening the window with a bool first parameter shows or
 * hides the button.
 */
using UnityEngine;

public class BattleChaseWindow : SingletonWindow<BattleChaseWindow>
{
    private GameObject mbutton;

    protected override void OnRegisterComponents()
    {
        RegisterComponent("button_dodge");
    }

    protected override void OnInit()
    {
        base.OnInit();
        mbutton = GetComponent("button_dodge");
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        if (mbutton != null)
        {
            // Throws if no parameter is passed or the first one is not a bool.
            mbutton.SetActive((bool)Parameters[0]);
        }
    }

    protected override void OnPress(string path, UnityEngine.GameObject gameObj, bool bPress)
    {
        if (path == "button_dodge")
        {
            if (bPress)
            {
                InputMgr.Instance.OnKeyDown(EKeyList.KL_Dodge);
            }
            else
            {
                InputMgr.Instance.OnKeyUp(EKeyList.KL_Dodge);
            }
        }
    }
}
