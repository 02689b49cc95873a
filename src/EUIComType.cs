/// <summary>The widget AutoFilledAmount fills.</summary>
public enum EUIComType
{
    Type_UISprite,
    Type_UITexture,
}
