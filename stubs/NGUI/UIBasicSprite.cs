// Replacement for NGUI: the shared part of sprites and textures (fill amount, flip).
using UnityEngine;

/// <summary>A widget drawing an image: how much of it is filled and how it is mirrored.</summary>
public abstract class UIBasicSprite : UIWidget
{
    /// <summary>Mirroring of the image.</summary>
    public enum Flip
    {
        Nothing,
        Horizontally,
    }

    /// <summary>How the image is mirrored.</summary>
    public Flip flip = Flip.Nothing;

    private float mFillAmount = 1f;

    /// <summary>Filled part of the image, kept between 0 and 1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
