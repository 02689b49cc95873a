/// <summary>
/// Story event that changes a global asset. It reads the asset type, change type and amount from
/// its parameters and looks up matching text. Its success is whatever
/// StoryManager.ChangeGlobalAsset returns.
/// </summary>
public class StoryAssetEvent : StoryEventBase
{
	public override EStoryTargetType StoryTargetType
	{
		get
		{
			return EStoryTargetType.Asset;
		}
	}

	protected override void _DoEvent()
	{
		data_StoryEvent.TargetTypeData targetTypeDt = base.EventTable.targetTypeDt;
		EStoryAssetType type = (EStoryAssetType)targetTypeDt.paramLs.list[0];
		EStoryChangeType change = (EStoryChangeType)targetTypeDt.paramLs.list[1];
		SingletonMonoBehavior<Logger>.instance.Log("事件执行 : 改变资源", new object[0]);
        // The last part of the text id is 0 for a positive amount and 1 otherwise. For example,
        // type 3, change 1 and amount -5 give 2*1000000 + 3*10000 + 1*100 + 1 = 2030101.
        data_StoryEventString text = base.GetRewardText(2, targetTypeDt.paramLs.list[0], targetTypeDt.paramLs.list[1], (targetTypeDt.paramLs.list[2] > 0) ? 0 : 1);
		this.Success = Singleton<StoryManager>.instance.ChangeGlobalAsset(type, change, targetTypeDt.paramLs.list[2], text);
	}

	protected override void _UpdateEvent(float deltaTime)
	{
	}

	protected override void _EndEvent()
	{
	}
}
