// Replacement for NGUI: a sprite widget keeping the name of its atlas sprite.
/// <summary>A widget showing a sprite of an atlas, by name.</summary>
public class UISprite : UIBasicSprite
{
    /// <summary>Name of the sprite shown.</summary>
    public string spriteName;
}
