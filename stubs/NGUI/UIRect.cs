// Replacement for NGUI: the base of widgets and panels, anything with an alpha.
using UnityEngine;

/// <summary>An NGUI element with an alpha (a widget or a panel).</summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>Opacity from 0 to 1.</summary>
    public abstract float alpha { get; set; }
}
