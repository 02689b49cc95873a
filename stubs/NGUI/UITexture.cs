// Replacement for NGUI: a widget showing a whole texture.
using UnityEngine;

/// <summary>A widget showing one texture.</summary>
public class UITexture : UIBasicSprite
{
    /// <summary>The texture shown, or null.</summary>
    public Texture mainTexture;
}
