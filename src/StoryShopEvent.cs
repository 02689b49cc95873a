/// <summary>
/// Merchant story event. It opens the shop window of the type given by the first parameter and sets
/// Success and SetSuccess at once, with no per-frame or end work.
/// </summary>
public class StoryShopEvent : StoryEventBase
{
	public override EStoryTargetType StoryTargetType
	{
		get
		{
			return EStoryTargetType.Shop;
		}
	}

	protected override void _DoEvent()
	{
		SingletonMonoBehavior<Logger>.instance.Log("事件执行 : 商人", new object[0]);
		Singleton<ShopManager>.instance.OpenShopWindow((ShopManager.ShopType)base.EventTable.targetTypeDt.paramLs.list[0]);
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
