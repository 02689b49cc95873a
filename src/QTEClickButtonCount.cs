/*
 * A multi-tap prompt. It wins when the button has been tapped table.count times before the
 * lifetime ends, and a fill sprite shows elapsed time.
 */
using UnityEngine;

/// <summary>
/// 单人多击按钮
/// </summary>
public class QTEClickButtonCount : QTEButton
{
    private int mCount = 0;
    private int mTotalCount = 0;
    private UISprite mSprTime;

    //------------------------------------------------------------------------
    public QTEClickButtonCount()
    {
    }

    //------------------------------------------------------------------------
    protected override void _SetParam(QTEBase table)
    {
        mTotalCount = table.count;
        mCount = 0;
        ControlType = EType.Btn_ClickCount;
        mSprTime = Utility.FindNode<UISprite>(GameObj, "count");

        GameObject btn = Utility.FindNode(GameObj, "button");
        UIEventListener l = Utility.ScriptGet<UIEventListener>(btn);
        l.onClick = (value) =>
        {
            // mCount is reset in _SetParam, so on a reused pooled instance it
            // starts again from zero.
            ++mCount;
            // With count 3, the third tap calls Completed. A count of zero or less wins on the
            // first tap.
            if (mCount >= mTotalCount)
            {
                Completed();
            }
        };
    }

    //------------------------------------------------------------------------
    protected override void UpdateTimer(float curTime)
    {
        if (mSprTime == null)
        {
            return;
        }

        // Same elapsed-time fill as the single-tap prompt: elapsed seconds over TotalTime.
        mSprTime.fillAmount = curTime / TotalTime;
    }
}
