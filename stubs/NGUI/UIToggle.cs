// Replacement for NGUI: a checkbox or radio button, switched by clicks, exclusive within its group.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An on/off option. A click flips it; toggles sharing a non-zero group are exclusive, and a checked
/// one in a group is unchecked by a click only when <see cref="optionCanBeNone"/> is set.
/// </summary>
public class UIToggle : MonoBehaviour
{
    private static readonly List<UIToggle> sActive = new List<UIToggle>();

    /// <summary>The toggle whose onChange list is running.</summary>
    public static UIToggle current;

    /// <summary>Radio group: toggles with the same non-zero group are exclusive.</summary>
    public int group;

    /// <summary>Whether a click may uncheck the checked toggle of a group.</summary>
    public bool optionCanBeNone;

    /// <summary>Delegates run when the value changes.</summary>
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mIsActive;

    /// <summary>Checked state; checking one unchecks the others of its group. A change runs onChange.</summary>
    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            if (value && group != 0)
            {
                foreach (UIToggle other in sActive.ToArray())
                {
                    if (other != this && other.group == group)
                    {
                        other.value = false;
                    }
                }
            }
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    private void OnEnable()
    {
        sActive.Add(this);
    }

    private void OnDisable()
    {
        sActive.Remove(this);
    }

    private void OnClick()
    {
        if (enabled && (!mIsActive || group == 0 || optionCanBeNone))
        {
            value = !mIsActive;
        }
    }
}
