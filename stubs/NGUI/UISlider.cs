// Replacement for NGUI: a slider keeping a 0..1 value, reporting changes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A 0..1 value; a change runs onChange.</summary>
public class UISlider : MonoBehaviour
{
    /// <summary>The slider whose onChange list is running.</summary>
    public static UISlider current;

    /// <summary>Delegates run when the value changes.</summary>
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float mValue = 1f;

    /// <summary>Position of the slider, kept between 0 and 1.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float clamped = Mathf.Clamp01(value);
            if (clamped == mValue)
            {
                return;
            }
            mValue = clamped;
            UISlider previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}
