using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryBattleEvent : StoryEventBase
{
	public override EStoryTargetType StoryTargetType
	{
		get
		{
			return EStoryTargetType.Battle;
		}
	}

	protected override void _DoEvent()
	{
		SingletonMonoBehavior<Logger>.instance.Log("事件执行 : 战斗", new object[0]);

		// With no team members the battle fails at once and never enters combat.
		if (Singleton<StoryManager>.instance.StoryData.TeamData.RoleList.Count == 0)
		{
			this.Success = false;
			this.SetSuccess = true;
			return;
		}

		int id = base.EventTable.targetTypeDt.paramLs.list[0];
		// The pooled list is returned only on the path that reaches the battle; the early returns
		// below keep it.
		List<StoryBattleEvent.StoryEventScenetData> list = GD.ResouceSystem.ListPool<StoryBattleEvent.StoryEventScenetData>.Get();
		for (int i = 0; i < data_StoryEventSceneManager.instance.Size; i++)
		{
			data_StoryEventScene data_StoryEventScene = data_StoryEventSceneManager.instance.Get(i);
			if ((long)((ulong)data_StoryEventScene.groupId) == (long)id)
			{
				StoryBattleEvent.StoryEventScenetData item;
				item.Data = data_StoryEventScene;
				item.Weight = 0u;
				list.Add(item);
			}
		}

		// Turns each weight into a running total, so weights 5, 3, 2 become 5, 8, 10.
		uint num = 0u;
		for (int j = 0; j < list.Count; j++)
		{
			StoryBattleEvent.StoryEventScenetData storyEventScenetData = list[j];
			num += storyEventScenetData.Data.weight;
			storyEventScenetData.Weight = num;
			list[j] = storyEventScenetData;
		}

		// Roll falls in [0, total); with totals 5, 8, 10 a roll of 6 picks the second scene.
		int num2 = UnityEngine.Random.Range(0, (int)num);
		if (list.Count == 0)
		{
			SingletonMonoBehavior<Logger>.instance.Error("没有战斗场景组数据, 组ID ：{0}!\n", new object[]{id});
			this.Success = false;
			this.SetSuccess = true;
			return;
		}

		// Defaults to the first scene, which covers rolls below its own running total.
		data_StoryEventScene data_StoryEventScene2 = list[0].Data;
		if (list.Count > 1)
		{
			for (int k = 1; k < list.Count; k++)
			{
				StoryBattleEvent.StoryEventScenetData storyEventScenetData2 = list[k - 1];
				StoryBattleEvent.StoryEventScenetData storyEventScenetData3 = list[k];
				// Picks entry k when the roll lies between the previous and current running
				// totals.
				if ((long)((ulong)num2) >= (long)((ulong)storyEventScenetData2.Weight) && (long)((ulong)num2) < (long)((ulong)storyEventScenetData3.Weight))
				{
					data_StoryEventScene2 = storyEventScenetData3.Data;
					break;
				}
			}
		}

		SingletonMonoBehavior<Logger>.instance.Log("战斗场景随机结果 ID : {0}!\n", new object[]{data_StoryEventScene2.id});
		// Without a current stronghold the scene id becomes uint.MaxValue, which casts to -1 and
		// is caught below.
		int num3 = (int)((!(Singleton<StoryManager>.instance.StayStronghold != null)) ? uint.MaxValue : Singleton<StoryManager>.instance.StayStronghold.CityTable.battleSence);
		if (num3 < 0)
		{
			SingletonMonoBehavior<Logger>.instance.Error("错误的战斗场景ID {0} ！\n", new object[]{num3});
			this.Success = false;
			this.SetSuccess = true;
			return;
		}

		int monster = (int)data_StoryEventScene2.monsterID;
		GD.ResouceSystem.ListPool<StoryBattleEvent.StoryEventScenetData>.Release(list);
		data_StoryEvent.TargetTypeData targetTypeDt = base.EventTable.targetTypeDt;
		EStoryBattleEffect estoryBattleEffect = (EStoryBattleEffect)targetTypeDt.paramLs.list[1];
		EEffectTargetType eeffectTargetType = (EEffectTargetType)targetTypeDt.paramLs.list[2];
		EEffectTriggerType eeffectTriggerType = (EEffectTriggerType)targetTypeDt.paramLs.list[3];
		int num4 = targetTypeDt.paramLs.list[4];
		int num5 = targetTypeDt.paramLs.list[5];
		int num6 = targetTypeDt.paramLs.list[6];
		// Effects are applied only on the first run, so re-running the event does not stack buffs
		// or attributes.
		if (!this.Processed)
		{
			if (estoryBattleEffect == EStoryBattleEffect.buff)
			{
				if (eeffectTargetType == EEffectTargetType.all)
				{
					// The all target applies the buff twice, once to own roles and once to
					// enemies.
					Singleton<StoryManager>.instance.AddRoleBuff(num4, num5, false, null);
					Singleton<StoryManager>.instance.AddRoleBuff(num4, num5, true, null);
				}
				else
				{
					Singleton<StoryManager>.instance.AddRoleBuff(num4, num5, eeffectTargetType == EEffectTargetType.enemy, null);
				}
			}
			else if (estoryBattleEffect == EStoryBattleEffect.attribute)
			{
				if (eeffectTargetType == EEffectTargetType.all)
				{
					SingletonMonoBehavior<Logger>.instance.Log("改变自己和敌人属性 {0} {1} {2}", new object[]{num4, num5, num6});
					Singleton<StoryManager>.instance.AddEnemyAttribute(num4, (EStoryChangeType)num5, num6);
					Singleton<StoryManager>.instance.ChangeRoleAttribute(num4, (EStoryChangeType)num5, num6, EChangeCityType.Active, null);
				}
				else if (eeffectTargetType == EEffectTargetType.enemy)
				{
					SingletonMonoBehavior<Logger>.instance.Log("改变敌人属性 {0} {1} {2}", new object[]{num4, num5, num6});
					Singleton<StoryManager>.instance.AddEnemyAttribute(num4, (EStoryChangeType)num5, num6);
				}
				else if (eeffectTargetType == EEffectTargetType.self)
				{
					SingletonMonoBehavior<Logger>.instance.Log("改变自己属性 {0} {1} {2}", new object[]{num4, num5, num6});
					Singleton<StoryManager>.instance.ChangeRoleAttribute(num4, (EStoryChangeType)num5, num6, EChangeCityType.Active, null);
				}
			}
		}

		// Game mode must be set before EnterBattle so the battle starts in story mode.
		Global.GameMode = EGameMode.StoryMode;
		Singleton<StoryManager>.instance.EnterBattle(num3, monster);
	}

	protected override void _UpdateEvent(float deltaTime)
	{
	}

	protected override void _EndEvent()
	{
	}

	public struct StoryEventScenetData
	{
		public data_StoryEventScene Data;

		public uint Weight;
	}
}
