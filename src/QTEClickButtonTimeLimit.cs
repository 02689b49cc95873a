/*
 * A timed-tap prompt. A tap wins only inside a window set by the table, and a tap outside that
 * window ends the prompt as a failure. A mark sprite, set from the table's hint fill and rotation,
 * shows the window, and a fill sprite shows elapsed time.
 */
using UnityEngine;

/// <summary>
/// 在指定时间内单击按钮
/// </summary>
public class QTEClickButtonTimeLimit : QTEButton
{
    private float mStartTime;
    private float mEndTime;
    private bool mInTime = false;
    private UISprite mSprTime;
    private UISprite mMark;

    //------------------------------------------------------------------------
    public QTEClickButtonTimeLimit()
    {
    }

    //------------------------------------------------------------------------
    protected override void _SetParam(QTEBase table)
    {
        // Window bounds come in milliseconds: effectiveTimeS 1000 and effectiveTimeE 1500 give a
        // window from 1 to 1.5 seconds.
        mStartTime = table.effectiveTimeS * 0.001f;
        mEndTime = table.effectiveTimeE * 0.001f;
        mInTime = false;
        ControlType = EType.Btn_TimeLimit;

        mSprTime = Utility.FindNode<UISprite>(GameObj, "count");
        mMark = Utility.FindNode<UISprite>(GameObj, "mark");

        if (mMark != null)
        {
            mMark.fillAmount = float.Parse(table.hintFill);
            // hintFill is text parsed as a float. hintRot turns the mark about the z axis in
            // degrees.
            mMark.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, table.hintRot));
        }

        GameObject btn = Utility.FindNode(GameObj, "button");
        UIEventListener l = Utility.ScriptGet<UIEventListener>(btn);
        l.onClick = (value) =>
        {
            if (mInTime)
            {
                Completed();
            }
            else
            {
                End();
            } 
        };
    }

    //------------------------------------------------------------------------
    protected override void UpdateTimer(float curTime)
    {
        // mInTime is refreshed on each update from elapsed time, inclusive at both ends, so a tap
        // is judged by the time of the last update.
        if (curTime >= mStartTime && curTime <= mEndTime)
        {
            mInTime = true;
        }
        else
        {
            mInTime = false;
        }

        if (mSprTime != null)
        {
            mSprTime.fillAmount = curTime / TotalTime;
        }
    }
}
