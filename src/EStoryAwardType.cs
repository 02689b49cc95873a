/// <summary>Story reward kinds (data_StoryEvent rewardPunish type), in StoryEventBase.ProcessReward order.</summary>
public enum EStoryAwardType
{
    None,
    AddPartner,
    ChangeAsset,
    ChangeCityAttr,
    AddBuff,
    AddItem,
    ChangeRoleAttr,
    TimeBuff,
    DelPartner,
    DelTimeEvent,
    TimeEvent,
    Win,
    Lose,
    Counter,
}
