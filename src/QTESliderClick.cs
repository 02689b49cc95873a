/*
 * A slider prompt that wins once the player drags the slider to its end before the lifetime runs
 * out.
 */
using UnityEngine;

/// <summary>
/// 单人单击滑动条
/// </summary>
public class QTESliderClick : QTEButton
{
    private UISlider mSlider;

    //------------------------------------------------------------------------
    public QTESliderClick()
    {
    }

    //------------------------------------------------------------------------
    protected override void _SetParam(QTEBase table)
    {
        ControlType = EType.Sld_Click;
        mSlider = Utility.FindNode<UISlider>(GameObj, "slider");

        if (mSlider != null)
        {
            // Clearing first leaves this as the slider's only change handler. Any value below 1 is
            // ignored.
            mSlider.onChange.Clear();
            mSlider.onChange.Add(new EventDelegate(() =>
            {
                float value = mSlider.value;
                if (value >= 1.0f)
                {
                    Completed();
                }
            }));
        }
    }
}
