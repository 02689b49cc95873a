/// <summary>
/// Partner-check story event. It succeeds when the story data has a team with at least one role,
/// and EndEvent then routes to the matching finish or loss follow-up.
/// </summary>
public class StoryHasParnerEvent : StoryEventBase
{
	public override EStoryTargetType StoryTargetType
	{
		get
		{
			return EStoryTargetType.HasParner;
		}
	}

	protected override void _DoEvent()
	{
		this.Success = (Singleton<StoryManager>.instance.StoryData.TeamData != null && Singleton<StoryManager>.instance.StoryData.TeamData.RoleList.Count > 0);
		SingletonMonoBehavior<Logger>.instance.Log("事件执行 : 是否有伙伴 {0} !\n", new object[]{this.Success});
	}

	protected override void _UpdateEvent(float deltaTime)
	{
	}

	protected override void _EndEvent()
	{
	}
}
