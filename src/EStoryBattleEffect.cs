/// <summary>What a story battle changes before the fight.</summary>
public enum EStoryBattleEffect
{
    buff,
    attribute,
}
