/*
 * Base class for pooled story events. OpenEventWindow shows the event window, or calls DoEvent
 * directly for win/lose events. DoEvent runs the subclass's _DoEvent and marks the event
 * Processed, UpdateEvent runs each frame, and EndEvent triggers the follow-up event or event group
 * from the table for success or failure. ProcessReward applies the table's reward and punishment
 * entries through the StoryManager and feeds results into the event window. Delete clears all
 * per-run state through Reset.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public abstract class StoryEventBase : IPoolable
{
	[NonSerialized]
	public int EventId;

	/// <summary>
	/// Set after the first DoEvent; StoryBattleEvent reads it to apply its battle effects only
	/// once.
	/// </summary>
	[NonSerialized]
	public bool Processed;

	/// <summary>
	/// Cleared by DoEvent and set by EndEvent; StoryEventManager deletes the active event once it
	/// is true.
	/// </summary>
	[NonSerialized]
	public bool Done;

	[NonSerialized]
	public EStoryExeType ExecuteType;

	/// <summary>
	/// Chooses EndEvent's branch: the finish follow-up on true, or the return-to-city step and the
	/// loss follow-up on false.
	/// </summary>
	[NonSerialized]
	public bool Success;

	[NonSerialized]
	public Utility.VoidDelegate EndCallback;

	[NonSerialized]
	public data_StoryEvent EventTable;

	[NonSerialized]
	public int Months;

	/// <summary>
	/// -1 means no city; City resolves the id through the StoryManager on every access.
	/// </summary>
	[NonSerialized]
	public int CityID = -1;

	public abstract EStoryTargetType StoryTargetType
	{
		get;
	}

	public bool GotReward
	{
		get;
		set;
	}

	public bool SetSuccess
	{
		get;
		set;
	}

	public Stronghold City
	{
		get
		{
			return Singleton<StoryManager>.instance.GetStronghold(this.CityID);
		}
	}

	public void Create()
	{
	}

	public void New()
	{
	}

	public void Delete()
	{
		this.Reset();
	}

	/// <summary>
	/// All other event types open StoryEventWindow with the table and this event. WinOrLose events
	/// skip the window and run DoEvent at once.
	/// </summary>
	public void OpenEventWindow()
	{
		if (this.StoryTargetType != EStoryTargetType.WinOrLose)
		{
			SingletonWindow<StoryEventWindow>.Get().Open(new object[]
			{
				this.EventTable,
				this
			});
		}
		else
		{
			this.DoEvent();
		}
	}

	public void DoEvent()
	{
		// Clearing Done first means a rerun starts unfinished, even if an earlier run ended the
		// event.
		this.Done = false;
		SingletonMonoBehavior<Logger>.instance.Log("执行故事事件 {0}!\n", new object[]
		{
			this.EventId
		});
		this._DoEvent();
		// Processed is set only after _DoEvent returns, so a subclass still sees false during its
		// first run.
		this.Processed = true;
	}

	public void UpdateEvent(float deltaTime)
	{
		this._UpdateEvent(deltaTime);
		// Done is checked after the subclass update, so an update that sets it ends the event in
		// the same frame.
		if (this.Done)
		{
			this.EndEvent();
		}
	}

	public void EndEvent()
	{
		// Done is set before anything else, so the manager's next update deletes the event.
		this.Done = true;
		this._EndEvent();
		if (this.Success)
		{
			// A follow-up runs only when its param is positive. Type Normal processes a single
			// event and any other type processes an event group, both at this event's city.
			if (this.EventTable.finishAddEventDt.param > 0)
			{
				EEventIDType type = (EEventIDType)this.EventTable.finishAddEventDt.type;
				uint param = (uint)this.EventTable.finishAddEventDt.param;
				SingletonMonoBehavior<Logger>.instance.Log("成功事件 {0} {1}\n", new object[]
				{
					type,
					param
				});
				if (type == EEventIDType.Normal)
				{
					Singleton<StoryManager>.instance.ProcessEvent(param, this.City, true);
				}
				else
				{
					Singleton<StoryManager>.instance.ProcessStoryEventGroup(param, this.City, true);
				}
			}
		}
		else
		{
			// On failure, unless isReturn is positive, the party moves back to the previous
			// stronghold. This happens only when it is not staying in a stronghold of camp Self.
			if (Singleton<StoryManager>.instance.PrevStronghold != null && this.EventTable.isReturn <= 0)
			{
				if (Singleton<StoryManager>.instance.StayStronghold == null || Singleton<StoryManager>.instance.StayStronghold.StrongholdData.Camp != EStrongholdCamp.Self)
				{
					Singleton<StoryManager>.instance.MoveToCity(Singleton<StoryManager>.instance.PrevStronghold);
				}
			}

			if (this.EventTable.lossAddEventDt.param > 0)
			{
				EEventIDType lossType = (EEventIDType)this.EventTable.lossAddEventDt.type;
				uint lossParam = (uint)this.EventTable.lossAddEventDt.param;
				SingletonMonoBehavior<Logger>.instance.Log("失败事件 {0} {1}\n", new object[]
				{
					lossType,
					lossParam
				});
				if (lossType == EEventIDType.Normal)
				{
					Singleton<StoryManager>.instance.ProcessEvent(lossParam, this.City, true);
				}
				else
				{
					Singleton<StoryManager>.instance.ProcessStoryEventGroup(lossParam, this.City, true);
				}
			}
		}

		// The callback runs last, after any follow-up event or group has been processed.
		if (this.EndCallback != null)
		{
			this.EndCallback();
		}
	}

	protected abstract void _DoEvent();

	protected abstract void _UpdateEvent(float deltaTime);

	protected abstract void _EndEvent();

	/// <summary>
	/// Restores every per-run field to its default, including CityID back to -1.
	/// </summary>
	protected virtual void Reset()
	{
		this.EventId = 0;
		this.ExecuteType = EStoryExeType.Normal;
		this.Done = false;
		this.Success = false;
		this.Processed = false;
		this.Months = 0;
		this.EventTable = null;
		this.EndCallback = null;
		this.GotReward = false;
		this.SetSuccess = false;
		this.CityID = -1;
	}

	public data_StoryEventString GetRewardText(int type, int p1 = 0, int p2 = 0, int p3 = 0)
	{
		// The id packs its inputs in decimal. Type 2, p1 3, p2 1 and p3 0 give 2000000 + 30000 +
		// 100 + 0 = 2030100. The parts stay distinct only while p1, p2 and p3 are below 100. A
		// missing string is logged and null is returned.
		int textId = type * 1000000 + p1 * 10000 + p2 * 100 + p3;
		data_StoryEventString textConf = data_StoryEventStringManager.instance.Find((uint)textId);
		if (textConf == null)
		{
			SingletonMonoBehavior<Logger>.instance.Error("找不到 data_StoryEventString id {0}\n", new object[]{textId});
		}
		return textConf;
	}

	public data_StoryEventString GetRewardText(data_StoryEvent.RewardPunishData data, int p1 = 0, int p2 = 0, int p3 = 0)
	{
		// Same decimal packing, with the reward entry's type as the leading part.
		int textId = data.type * 1000000 + p1 * 10000 + p2 * 100 + p3;
		data_StoryEventString textConf = data_StoryEventStringManager.instance.Find((uint)textId);
		if (textConf == null)
		{
			SingletonMonoBehavior<Logger>.instance.Error("找不到 data_StoryEventString id {0}\n", new object[]{textId});
		}
		return textConf;
	}

	/// <summary>
	/// Without an event table it returns without setting GotReward. Otherwise it marks the reward
	/// taken before applying each entry in list order.
	/// </summary>
	public void ProcessReward()
	{
		if (this.EventTable == null)
		{
			return;
		}
		this.GotReward = true;
		for (int i = 0; i < this.EventTable.rewardPunishLs.list.Count; i++)
		{
			data_StoryEvent.RewardPunishData rewardPunishData = this.EventTable.rewardPunishLs.list[i];
			EStoryAwardType awardType = (EStoryAwardType)rewardPunishData.type;
			data_StoryEventString textConf = null;
			switch (awardType)
			{
			case EStoryAwardType.None:
				break;
			case EStoryAwardType.AddPartner:
			{
				int roleID = 0;
				textConf = this.GetRewardText(rewardPunishData, 0, 0, 0);
				// AddPartner returns through out the role id involved. When the window exists, a
				// success is recorded as an added role and a failure as a replaced role.
				bool added = Singleton<StoryManager>.instance.AddPartner(rewardPunishData, textConf, out roleID);
				SingletonMonoBehavior<Logger>.instance.Log("添加伙伴 {0} {1}", new object[]
				{
					roleID,
					added
				});
				if (added)
				{
					if (SingletonWindow<StoryEventWindow>.Get() != null)
					{
						SingletonWindow<StoryEventWindow>.Get().AddRoleID = roleID;
					}
				}
				else if (SingletonWindow<StoryEventWindow>.Get() != null)
				{
					SingletonWindow<StoryEventWindow>.Get().ReplaceRoleID = roleID;
				}
				break;
			}
			case EStoryAwardType.ChangeAsset:
				SingletonMonoBehavior<Logger>.instance.Log("资源改变", new object[0]);
				// As in the asset event, the text's last part is 0 for a positive amount and 1
				// otherwise.
				textConf = this.GetRewardText(rewardPunishData, rewardPunishData.paramLs.list[0], rewardPunishData.paramLs.list[1], (rewardPunishData.paramLs.list[2] > 0) ? 0 : 1);
				Singleton<StoryManager>.instance.ChangeGlobalAsset((EStoryAssetType)rewardPunishData.paramLs.list[0], (EStoryChangeType)rewardPunishData.paramLs.list[1], rewardPunishData.paramLs.list[2], textConf);
				break;
			case EStoryAwardType.ChangeCityAttr:
				SingletonMonoBehavior<Logger>.instance.Log("城市属性改变 {0}", new object[]{this.CityID});
				textConf = this.GetRewardText(rewardPunishData, rewardPunishData.paramLs.list[0], rewardPunishData.paramLs.list[1], (rewardPunishData.paramLs.list[2] > 0) ? 0 : 1);
				// The city attribute change applies to this event's city, resolved through CityID.
				Singleton<StoryManager>.instance.ChangeCityAttribute((EChangeCityType)rewardPunishData.paramLs.list[0], (EChangeCityAttrType)rewardPunishData.paramLs.list[1], rewardPunishData.paramLs.list[2], rewardPunishData.paramLs.list[3], textConf, this.City);
				break;
			case EStoryAwardType.AddBuff:
				SingletonMonoBehavior<Logger>.instance.Log("添加buff", new object[0]);
				textConf = this.GetRewardText(rewardPunishData, 0, 0, 0);
				Singleton<StoryManager>.instance.AddRoleBuff(rewardPunishData.paramLs.list[0], rewardPunishData.paramLs.list[1], false, textConf);
				break;
			case EStoryAwardType.AddItem:
			{
				textConf = this.GetRewardText(rewardPunishData, 0, 0, 0);
				uint id = (uint)rewardPunishData.paramLs.list[0];
				SingletonMonoBehavior<Logger>.instance.Log("添加奖励 {0}\n", new object[]{id});
				// The item text and awards are combined only when both exist. Each awarded item
				// with a known definition has its quality-colored name and count formatted into
				// the text and added to the window with its icon. Awakened items are also recorded
				// as wake equipment.
				List<AwardManage.awardItemData> award = Singleton<AwardManage>.instance.GetAward(id, false, null);
				if (textConf != null && award.Count > 0)
				{
					string format = Utility.GetWordString(textConf.textIndex);
					for (int j = 0; j < award.Count; j++)
					{
						AwardManage.awardItemData awardItemData = award[j];
						if (awardItemData.m_IsAwaken)
						{
							Singleton<StoryManager>.instance.AddWakeEquipId((int)awardItemData.m_ItemID, awardItemData.Index);
						}
						data_ItemBase itemBase = data_ItemBaseManager.instance.Find(awardItemData.m_ItemID);
						if (itemBase != null)
						{
							string text = string.Format(format, Singleton<MainPackage>.instance.GetItemColorName(itemBase, awardItemData.Quality), awardItemData.m_Count);
							if (SingletonWindow<StoryEventWindow>.Get() != null)
							{
								SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, text, itemBase.icon, StoryEventWindow.RewardUIData.Type.Item, awardItemData.m_ItemID);
							}
						}
					}
				}
				break;
			}
			case EStoryAwardType.ChangeRoleAttr:
				SingletonMonoBehavior<Logger>.instance.Log("角色属性改变", new object[0]);
				// The text id's first part here comes from parameter 3, the EChangeCityType, not
				// parameter 0.
				textConf = this.GetRewardText(rewardPunishData, rewardPunishData.paramLs.list[3], rewardPunishData.paramLs.list[1], (rewardPunishData.paramLs.list[2] > 0) ? 0 : 1);
				Singleton<StoryManager>.instance.ChangeRoleAttribute(rewardPunishData.paramLs.list[0], (EStoryChangeType)rewardPunishData.paramLs.list[1], rewardPunishData.paramLs.list[2], (EChangeCityType)rewardPunishData.paramLs.list[3], textConf);
				break;
			case EStoryAwardType.TimeBuff:
				SingletonMonoBehavior<Logger>.instance.Log("时效性", new object[0]);
				textConf = this.GetRewardText(rewardPunishData, 0, 0, 0);
				Singleton<StoryManager>.instance.AddRoleTimeBuff(rewardPunishData.paramLs.list[0], rewardPunishData.paramLs.list[1], textConf);
				break;
			case EStoryAwardType.DelPartner:
				SingletonMonoBehavior<Logger>.instance.Log("删除伙伴", new object[0]);
				textConf = this.GetRewardText(rewardPunishData, 0, 0, 0);
				// The table's partner index is one-based, so 1 removes the partner at index 0.
				Singleton<StoryManager>.instance.DelPartnerByIndex(rewardPunishData.paramLs.list[0] - 1, textConf);
				break;
			case EStoryAwardType.DelTimeEvent:
				textConf = this.GetRewardText(rewardPunishData, 0, 0, 0);
				SingletonMonoBehavior<Logger>.instance.Log("删除事件 {0}", new object[]{rewardPunishData.paramLs.list[0]});
				Singleton<StoryManager>.instance.DelTimeEvent(rewardPunishData.paramLs.list[0], textConf);
				break;
			// No text is looked up in this case, so textConf is still null when passed on.
			case EStoryAwardType.TimeEvent:
				SingletonMonoBehavior<Logger>.instance.Log("添加时效事件 {0} , {1}", new object[]
				{
					rewardPunishData.paramLs.list[0],
					rewardPunishData.paramLs.list[1]
				});
				Singleton<StoryManager>.instance.AddTimeEvent(rewardPunishData.paramLs.list[0], rewardPunishData.paramLs.list[1], textConf);
				break;
			// Win and Lose create a WinOrLose event and insert it at the front of the queue, so it
			// is the next event to start.
			case EStoryAwardType.Win:
			{
				SingletonMonoBehavior<Logger>.instance.Log("胜利事件", new object[0]);
				StoryWinOrLoseEvent winEvent = (StoryWinOrLoseEvent)Singleton<StoryManager>.instance.CreateEvent(EStoryTargetType.WinOrLose);
				winEvent.Win = true;
				Singleton<StoryEventManager>.instance.Insert(winEvent);
				break;
			}
			case EStoryAwardType.Lose:
			{
				SingletonMonoBehavior<Logger>.instance.Log("失败事件", new object[0]);
				StoryWinOrLoseEvent loseEvent = (StoryWinOrLoseEvent)Singleton<StoryManager>.instance.CreateEvent(EStoryTargetType.WinOrLose);
				loseEvent.Win = false;
				Singleton<StoryEventManager>.instance.Insert(loseEvent);
				break;
			}
			case EStoryAwardType.Counter:
				SingletonMonoBehavior<Logger>.instance.Log("添加计数器 {0} {1}!", new object[]
				{
					rewardPunishData.paramLs.list[0],
					rewardPunishData.paramLs.list[1]
				});
				Singleton<StoryManager>.instance.AddCounter(rewardPunishData.paramLs.list[0], rewardPunishData.paramLs.list[1]);
				break;
			// Unknown types are logged as errors, and the loop goes on to the next entry.
			default:
				SingletonMonoBehavior<Logger>.instance.Error("没有处理的奖励类型 {0}!\n", new object[]{awardType});
				break;
			}
		}
	}
}
