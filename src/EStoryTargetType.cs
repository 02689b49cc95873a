/// <summary>Story event kinds (data_StoryEvent.targetTypeDt.type), in StoryManager.CreateEvent order.</summary>
public enum EStoryTargetType
{
    None,
    Dialog,
    Shop,
    Battle,
    Asset,
    Chest,
    AssetCompare,
    HasParner,
    WinOrLose,
    CounterCompare,
}
