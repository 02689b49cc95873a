/// <summary>Bits of GameActor.CharacterStateMask.</summary>
public static class CharacterState
{
    /// <summary>In the main QTE sequence.</summary>
    public const int QTE = 256;
}
