/*
 * A timed slider prompt. Reaching the slider's end wins only while elapsed time lies inside the
 * table's window, with bounds given in milliseconds as for the timed button.
 */
using UnityEngine;

/// <summary>
/// 在指定时间内滑动滑动条
/// </summary>
public class QTESliderTimeLimit : QTEButton
{
    private UISlider mSlider;
    private float mStartTime;
    private float mEndTime;
    private bool mInTime = false;

    //------------------------------------------------------------------------
    public QTESliderTimeLimit()
    {
    }

    //------------------------------------------------------------------------
    protected override void _SetParam(QTEBase table)
    {
        mStartTime = table.effectiveTimeS * 0.001f;
        mEndTime = table.effectiveTimeE * 0.001f;
        mInTime = false;
        ControlType = EType.Sld_TimeLimit;
        mSlider = Utility.FindNode<UISlider>(GameObj, "slider");

        if (mSlider != null)
        {
            mSlider.onChange.Clear();
            mSlider.onChange.Add(new EventDelegate(() =>
            {
                float value = mSlider.value;
                // A full slider outside the window is ignored rather than failed, unlike a tap
                // outside the window on the timed button. The check runs only when the slider's
                // value changes.
                if (value >= 1.0f && mInTime)
                {
                    Completed();
                }
            }));
        }
    }

    //------------------------------------------------------------------------
    protected override void UpdateTimer(float curTime)
    {
        // Both bounds are inclusive, as for the timed button.
        mInTime = curTime >= mStartTime && curTime <= mEndTime;
    }
}
