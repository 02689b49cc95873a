// Replacement for NGUI: a button running its onClick list when clicked.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Runs <see cref="onClick"/> on NGUI's click message while enabled.</summary>
public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick list is running.</summary>
    public static UIButton current;

    /// <summary>Delegates run on click.</summary>
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private void OnClick()
    {
        if (!enabled)
        {
            return;
        }
        UIButton previous = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = previous;
    }
}
