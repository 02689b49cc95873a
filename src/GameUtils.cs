/// <summary>Layout helpers' enums.</summary>
public static class GameUtils
{
    /// <summary>Which edge of a label its x position stands for.</summary>
    public enum ECoorType
    {
        Left = 1,
        Both = 2,
        Right = 3,
    }
}
