/*
 * Runs story events one at a time. Push appends to the queue, Insert puts an event at the front,
 * and Update advances the active event. When that event is Done, Update deletes it and opens the
 * front event of the queue. Exit and Destory hand the queued events to DeleteEvent, and Exit also
 * hands over the active event.
 */
using System.Collections.Generic;

public class StoryEventManager : Singleton<StoryEventManager>, IManager
{
	private readonly List<StoryEventBase> _eventQueue = new List<StoryEventBase>(16);

	public List<StoryEventBase> EventQueue
	{
		get
		{
			return this._eventQueue;
		}
	}

	public StoryEventBase ActiveEvent
	{
		get;
		set;
	}

	public void Initialize()
	{
		this._eventQueue.Clear();
	}

	public void Destory()
	{
		for (int i = 0; i < this._eventQueue.Count; i++)
		{
			StoryEventBase evt = this._eventQueue[i];
			this.DeleteEvent(evt);
		}
		this._eventQueue.Clear();
	}

	public void Exit()
	{
		for (int i = 0; i < this._eventQueue.Count; i++)
		{
			this.DeleteEvent(this._eventQueue[i]);
		}
		this._eventQueue.Clear();
		// Unlike Destory, Exit also deletes the active event and clears ActiveEvent.
		this.DeleteEvent(this.ActiveEvent);
		this.ActiveEvent = null;
	}

	public void Push(StoryEventBase evt)
	{
		this._eventQueue.Add(evt);
	}

	public void Insert(StoryEventBase evt)
	{
		this._eventQueue.Insert(0, evt);
	}

	/// <summary>
	/// Null returns at once; each listed subclass is handed to ObjectPool.Delete with its own
	/// concrete type.
	/// </summary>
	public void DeleteEvent(StoryEventBase evt)
	{
		if (evt == null)
		{
			return;
		}
		if (evt is StoryAssetEvent)
		{
			ObjectPool.Delete<StoryAssetEvent>((StoryAssetEvent)evt);
		}
		else if (evt is StoryBattleEvent)
		{
			ObjectPool.Delete<StoryBattleEvent>((StoryBattleEvent)evt);
		}
		else if (evt is StoryChestEvent)
		{
			ObjectPool.Delete<StoryChestEvent>((StoryChestEvent)evt);
		}
		else if (evt is StoryDialogEvent)
		{
			ObjectPool.Delete<StoryDialogEvent>((StoryDialogEvent)evt);
		}
		else if (evt is StoryShopEvent)
		{
			ObjectPool.Delete<StoryShopEvent>((StoryShopEvent)evt);
		}
		else if (evt is StoryAssetCompareEvent)
		{
			ObjectPool.Delete<StoryAssetCompareEvent>((StoryAssetCompareEvent)evt);
		}
		else if (evt is StoryHasParnerEvent)
		{
			ObjectPool.Delete<StoryHasParnerEvent>((StoryHasParnerEvent)evt);
		}
		else if (evt is StoryCounterCompareEvent)
		{
			ObjectPool.Delete<StoryCounterCompareEvent>((StoryCounterCompareEvent)evt);
		}
	}

	public void Update(float deltaTime)
	{
		// Set when a new event may start this frame.
		bool canStartNext = false;
		if (this.ActiveEvent != null)
		{
			this.ActiveEvent.UpdateEvent(deltaTime);
			if (this.ActiveEvent.Done)
			{
				this.DeleteEvent(this.ActiveEvent);
				this.ActiveEvent = null;
				canStartNext = true;
			}
		}
		else
		{
			canStartNext = true;
		}
		// When nothing is active, or the active event finished this frame, the front event is
		// dequeued and its window opened. The next event therefore starts in the same frame the
		// previous one ends.
		if (canStartNext && this._eventQueue.Count > 0)
		{
			StoryEventBase activeEvent = this._eventQueue[0];
			this.ActiveEvent = activeEvent;
			this._eventQueue.RemoveAt(0);
			activeEvent.OpenEventWindow();
		}
	}
}
