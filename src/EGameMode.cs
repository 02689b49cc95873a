/// <summary>
/// The current play mode (Global.GameMode). The numbers equal Item.GetWayType, which gear takes
/// its acquisition way from.
/// </summary>
public enum EGameMode
{
    None = 0,
    GuideMode = 1,
    StoryMode = 2,
    ChallengeMode = 3,
    ArenaMode = 4,
    RaceMode = 5,
    /// <summary>The mode menu, where the mode is None.</summary>
    CrusadeMode = None,
}
