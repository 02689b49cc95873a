// Replacement for NGUI: turns the input messages sent to an object into delegates.
using UnityEngine;

/// <summary>Receives NGUI's input messages on its object and calls the matching delegate with the object.</summary>
public class UIEventListener : MonoBehaviour
{
    /// <summary>An event without a value.</summary>
    public delegate void VoidDelegate(GameObject go);

    /// <summary>An event with a state (pressed).</summary>
    public delegate void BoolDelegate(GameObject go, bool state);

    /// <summary>Called on a click.</summary>
    public VoidDelegate onClick;

    /// <summary>Called on a double click.</summary>
    public VoidDelegate onDoubleClick;

    /// <summary>Called on press (true) and release (false).</summary>
    public BoolDelegate onPress;

    /// <summary>The listener of an object, added when missing.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    private void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    private void OnDoubleClick()
    {
        if (onDoubleClick != null)
        {
            onDoubleClick(gameObject);
        }
    }

    private void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }
}
