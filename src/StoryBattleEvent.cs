/*
 * Battle story event. It picks one scene from the configured scene group by weighted random
 * choice, and on its first run applies any configured buff or attribute change to the team, the
 * enemies or both. It then switches to story mode and enters battle with the current stronghold's
 * battle scene and the picked scene's monster. It fails without a battle when the team is empty,
 * the group has no scenes, or the scene id comes out negative.
 */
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

		// An empty team fails the event before any scene is picked or any effect is applied.
		if (Singleton<StoryManager>.instance.StoryData.TeamData.RoleList.Count == 0)
		{
			this.Success = false;
			this.SetSuccess = true;
			return;
		}

		int id = base.EventTable.targetTypeDt.paramLs.list[0];
		// Every scene whose groupId equals the first parameter is collected into a pooled list,
		// with its weight filled in below.
		List<StoryBattleEvent.StoryEventScenetData> list = GD.ResouceSystem.ListPool<StoryBattleEvent.StoryEventScenetData>.Get();
		for (int i = 0; i < data_StoryEventSceneManager.instance.Size; i++)
		{
			data_StoryEventScene scene = data_StoryEventSceneManager.instance.Get(i);
			if (scene.groupId == id)
			{
				StoryBattleEvent.StoryEventScenetData item;
				item.Data = scene;
				item.Weight = 0u;
				list.Add(item);
			}
		}

		// Each entry's Weight becomes the running total. Weights 10, 30 and 60 become 10, 40 and
		// 100, so each scene owns the range from the previous total up to its own.
		uint totalWeight = 0u;
		for (int j = 0; j < list.Count; j++)
		{
			StoryBattleEvent.StoryEventScenetData entry = list[j];
			totalWeight += entry.Data.weight;
			entry.Weight = totalWeight;
			list[j] = entry;
		}

		// Range with int arguments excludes the upper bound, so roll is 0 to totalWeight-1. With
		// totals 10, 40 and 100, a roll of 25 falls in [10, 40) and picks the second scene.
		int roll = UnityEngine.Random.Range(0, (int)totalWeight);
		if (list.Count == 0)
		{
			SingletonMonoBehavior<Logger>.instance.Error("没有战斗场景组数据, 组ID ：{0}!\n", new object[]{id});
			this.Success = false;
			this.SetSuccess = true;
			return;
		}

		// The first scene is the default, because the loop starts at k = 1 and never tests the
		// rolls below the first total.
		data_StoryEventScene pickedScene = list[0].Data;
		if (list.Count > 1)
		{
			for (int k = 1; k < list.Count; k++)
			{
				StoryBattleEvent.StoryEventScenetData previous = list[k - 1];
				StoryBattleEvent.StoryEventScenetData current = list[k];
				if (roll >= previous.Weight && roll < current.Weight)
				{
					pickedScene = current.Data;
					break;
				}
			}
		}

		SingletonMonoBehavior<Logger>.instance.Log("战斗场景随机结果 ID : {0}!\n", new object[]{pickedScene.id});
		// With no stay stronghold, uint.MaxValue cast to int becomes -1, which the check below
		// rejects.
		int sceneId = (int)(Singleton<StoryManager>.instance.StayStronghold == null ? uint.MaxValue : Singleton<StoryManager>.instance.StayStronghold.CityTable.battleSence);
		if (sceneId < 0)
		{
			SingletonMonoBehavior<Logger>.instance.Error("错误的战斗场景ID {0} ！\n", new object[]{sceneId});
			this.Success = false;
			this.SetSuccess = true;
			return;
		}

		int monster = (int)pickedScene.monsterID;
		GD.ResouceSystem.ListPool<StoryBattleEvent.StoryEventScenetData>.Release(list);
		data_StoryEvent.TargetTypeData targetTypeDt = base.EventTable.targetTypeDt;
		EStoryBattleEffect battleEffect = (EStoryBattleEffect)targetTypeDt.paramLs.list[1];
		EEffectTargetType effectTarget = (EEffectTargetType)targetTypeDt.paramLs.list[2];
		EEffectTriggerType effectTrigger = (EEffectTriggerType)targetTypeDt.paramLs.list[3];
		int buffOrAttr = targetTypeDt.paramLs.list[4];
		int countOrChange = targetTypeDt.paramLs.list[5];
		int attrValue = targetTypeDt.paramLs.list[6];
		// Processed is set only after _DoEvent returns, so these effects apply on an instance's
		// first run and are skipped on any later run.
		if (!this.Processed)
		{
			if (battleEffect == EStoryBattleEffect.buff)
			{
				// For buffs, the bool passed to AddRoleBuff is true for the enemy side and false
				// for the team; "all" calls it once for each side.
				if (effectTarget == EEffectTargetType.all)
				{
					Singleton<StoryManager>.instance.AddRoleBuff(buffOrAttr, countOrChange, false, null);
					Singleton<StoryManager>.instance.AddRoleBuff(buffOrAttr, countOrChange, true, null);
				}
				else
				{
					Singleton<StoryManager>.instance.AddRoleBuff(buffOrAttr, countOrChange, effectTarget == EEffectTargetType.enemy, null);
				}
			}
			else if (battleEffect == EStoryBattleEffect.attribute)
			{
				if (effectTarget == EEffectTargetType.all)
				{
					SingletonMonoBehavior<Logger>.instance.Log("改变自己和敌人属性 {0} {1} {2}", new object[]{buffOrAttr, countOrChange, attrValue});
					Singleton<StoryManager>.instance.AddEnemyAttribute(buffOrAttr, (EStoryChangeType)countOrChange, attrValue);
					Singleton<StoryManager>.instance.ChangeRoleAttribute(buffOrAttr, (EStoryChangeType)countOrChange, attrValue, EChangeCityType.Active, null);
				}
				else if (effectTarget == EEffectTargetType.enemy)
				{
					SingletonMonoBehavior<Logger>.instance.Log("改变敌人属性 {0} {1} {2}", new object[]{buffOrAttr, countOrChange, attrValue});
					Singleton<StoryManager>.instance.AddEnemyAttribute(buffOrAttr, (EStoryChangeType)countOrChange, attrValue);
				}
				else if (effectTarget == EEffectTargetType.self)
				{
					SingletonMonoBehavior<Logger>.instance.Log("改变自己属性 {0} {1} {2}", new object[]{buffOrAttr, countOrChange, attrValue});
					Singleton<StoryManager>.instance.ChangeRoleAttribute(buffOrAttr, (EStoryChangeType)countOrChange, attrValue, EChangeCityType.Active, null);
				}
			}
		}

		// The game mode is switched to story mode before the manager enters the chosen battle
		// scene with the monster.
		Global.GameMode = EGameMode.StoryMode;
		Singleton<StoryManager>.instance.EnterBattle(sceneId, monster);
	}

	protected override void _UpdateEvent(float deltaTime)
	{
	}

	protected override void _EndEvent()
	{
	}

	/// <summary>
	/// One candidate scene paired with the upper bound of its cumulative weight range.
	/// </summary>
	public struct StoryEventScenetData
	{
		public data_StoryEventScene Data;

		public uint Weight;
	}
}
