/*
 * A single-tap prompt. Tapping its button before the lifetime runs out wins, and a fill sprite
 * shows elapsed time.
 */
using UnityEngine;

/// <summary>
/// 单人单击按钮
/// </summary>
public class QTEClickButton : QTEButton
{
    private UISprite mSprTime;

    //------------------------------------------------------------------------
    public QTEClickButton()
    {
    }

    //------------------------------------------------------------------------
    protected override void _SetParam(QTEBase table)
    {
        ControlType = EType.Btn_Click;
        mSprTime = Utility.FindNode<UISprite>(GameObj, "count");

        GameObject btn = Utility.FindNode(GameObj, "button");
        UIEventListener l = Utility.ScriptGet<UIEventListener>(btn);
        // Assigning onClick, rather than adding to it, leaves this lambda as the listener's only
        // click handler.
        l.onClick = (value) =>
        {
            Completed();
        };
    }

    //------------------------------------------------------------------------
    protected override void UpdateTimer(float curTime)
    {
        if (mSprTime == null)
        {
            return;
        }

        // Fill runs from 0 at the start to 1 at timeout; 1.5 seconds into a 3-second lifetime
        // gives 0.5.
        mSprTime.fillAmount = curTime / TotalTime;
    }
}
