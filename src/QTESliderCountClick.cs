/*
 * A slider prompt that only records its kind. With no input wired, its outcome comes from the base
 * timer, which fails it at timeout.
 */
using UnityEngine;

/// <summary>
/// 单人多击滑动条
/// </summary>
public class QTESliderCountClick : QTEButton
{
    //------------------------------------------------------------------------
    public QTESliderCountClick()
    {
    }

    //------------------------------------------------------------------------
    protected override void _SetParam(QTEBase table)
    {
        ControlType = EType.Sld_Count;
    }
}
