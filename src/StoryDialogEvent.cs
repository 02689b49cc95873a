/// <summary>
/// Dialog story event. It logs, then sets both Success and SetSuccess at once; it does nothing per
/// frame or at its end.
/// </summary>
public class StoryDialogEvent : StoryEventBase
{
	public override EStoryTargetType StoryTargetType
	{
		get
		{
			return EStoryTargetType.Dialog;
		}
	}

	protected override void _DoEvent()
	{
		SingletonMonoBehavior<Logger>.instance.Log("事件执行 : 对话", new object[0]);
		this.Success = true;
		this.SetSuccess = true;
	}

	protected override void _UpdateEvent(float deltaTime)
	{
	}

	protected override void _EndEvent()
	{
	}
}
