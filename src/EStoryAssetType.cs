/// <summary>Story assets: gold and troops.</summary>
public enum EStoryAssetType
{
    none,
    gold,
    solider,
}
