/// <summary>
/// Win/lose story event created by the Win and Lose reward types. It always succeeds, and when the
/// story-over window can be obtained it opens it with the Win flag.
/// </summary>
public class StoryWinOrLoseEvent : StoryEventBase
{
	public override EStoryTargetType StoryTargetType
	{
		get
		{
			return EStoryTargetType.WinOrLose;
		}
	}

	public bool Win
	{
		get;
		set;
	}

	protected override void _DoEvent()
	{
		SingletonMonoBehavior<Logger>.instance.Log("事件执行 : 是否胜利 {0}", new object[]{this.Win});
		this.Success = true;
		this.SetSuccess = true;
		if (SingletonWindow<StoryOverWindow>.Get() != null)
		{
			SingletonWindow<StoryOverWindow>.Get().Open(new object[]{this.Win});
		}
	}

	protected override void _UpdateEvent(float deltaTime)
	{
	}

	protected override void _EndEvent()
	{
	}
}
