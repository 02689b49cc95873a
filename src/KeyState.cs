using System;
using UnityEngine;

/// <summary>
/// 输入类型
/// </summary>
public class KeyState{
    
    /// <summary>
    /// 当前为轴状态，只按下时间
    /// </summary>
    
    public float PressedTime  = 10;
    /// <summary>
    /// 获得轴状态，抬起时间
    /// </summary>
    
    public float ReleasedTime = 10;
    /// <summary>
    /// 轴命名
    /// </summary>
    public String AxisName;
    /// <summary>
    /// 是否按下
    /// </summary>
    public int Pressed;
    /// <summary>
    /// 按键状态
    /// </summary>
    public int Operation;

    public bool isForUI = false;

    /// <summary>
    /// Resets every field except AxisName and isForUI to its initial value, with both times back at
    /// 10.
    /// </summary>
    public void Reset()
	{
                PressedTime = 10;
                ReleasedTime = 10;

                Pressed = 0;
                Operation = 0;

	}
}
