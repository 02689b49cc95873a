/*
 * Story event that compares a counter. It reads a counter id and a signed threshold from its
 * parameters and stores the comparison result as Success, which later decides EndEvent's follow-up
 * branch.
 */
using System;
using ProtoBuf;
using UnityEngine;

public class StoryCounterCompareEvent : StoryEventBase
{
	public override EStoryTargetType StoryTargetType
	{
		get
		{
			return EStoryTargetType.CounterCompare;
		}
	}

	protected override void _DoEvent()
	{
		data_StoryEvent.TargetTypeData targetTypeDt = base.EventTable.targetTypeDt;
		int id = targetTypeDt.paramLs.list[0];
		int val = targetTypeDt.paramLs.list[1];
		this.Success = this._CheckCounter(id, val);
		SingletonMonoBehavior<Logger>.instance.Log("事件执行 : 计数器对比 id : {0}  num : {1}  {2} !\n", new object[]{id, val, this.Success});
	}

	/// <summary>
	/// The sign of val picks the comparison and its magnitude is the threshold. A val of 5 needs
	/// Count &gt;= 5, and -5 or 0 needs Count &lt;= 5 or &lt;= 0. A counter the manager cannot find
	/// always fails.
	/// </summary>
	private bool _CheckCounter(int id, float val)
	{
		float threshold = Mathf.Abs(val);
		CounterDataProto counter = Singleton<StoryManager>.instance.GetCounter(id);
		if (counter != null)
		{
			if (val > 0f)
			{
				return counter.Count >= threshold;
			}
			return counter.Count <= threshold;
		}
		else
		{
			return false;
		}
	}

	protected override void _UpdateEvent(float deltaTime)
	{
	}

	protected override void _EndEvent()
	{
	}
}
