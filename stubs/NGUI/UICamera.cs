// Replacement for NGUI: the event camera component; input comes from the host as messages, so it casts no rays.
using UnityEngine;

/// <summary>Marks a camera that delivers NGUI events and says which objects it targets.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>Which objects the camera sends events to.</summary>
    public enum EventType
    {
        UI_3D,
        UI_2D,
    }

    /// <summary>Which objects the camera sends events to.</summary>
    public EventType eventType = EventType.UI_3D;
}
