// Replacement for NGUI: a drawn element keeping its colour, size and depth (nothing is rendered).
using UnityEngine;

/// <summary>A widget: colour (its alpha is the widget's alpha), size in UI units and draw depth.</summary>
public class UIWidget : UIRect
{
    /// <summary>Tint of the widget.</summary>
    public Color color = Color.white;

    /// <summary>Width in UI units.</summary>
    public int width = 100;

    /// <summary>Height in UI units.</summary>
    public int height = 100;

    /// <summary>Draw order within the panel: higher draws on top.</summary>
    public int depth;

    /// <summary>The alpha of <see cref="color"/>.</summary>
    public override float alpha
    {
        get { return color.a; }
        set { color.a = Mathf.Clamp01(value); }
    }
}
