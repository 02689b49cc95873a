// Replacement for NGUI: a panel keeping the alpha and depth of the widgets under it.
using UnityEngine;

/// <summary>A group of widgets drawn together: shared alpha and a depth that orders panels.</summary>
public class UIPanel : UIRect
{
    /// <summary>Draw order among panels: higher draws on top.</summary>
    public int depth;

    private float mAlpha = 1f;

    /// <summary>Opacity of the whole panel, kept between 0 and 1.</summary>
    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
