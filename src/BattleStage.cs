/*
 * Wraps a battle run by BattleNormalMgr. OnEnter starts it with the selected info, turns on award
 * tracking, shows the loading window and stops ShopManager's timers. OnUpdate forwards loading
 * progress while the battle is loading or switching and ticks the manager. OnExit clears the
 * battle and its guide and rebuilds the shop timers.
 */
using System;
using UnityEngine;

/// <summary>
/// 战场环节
/// </summary>
public class BattleStage : IStage
{
    public BattleStage()
    {
    }

    public bool IsDone()
    {
        return true;
    }

    void IStage.OnEnter()
    {
        Singleton<BattleNormalMgr>.instance.StartBattle(Global.SelectedInfo);
        AwardManage.instance.IsStart = true;


        // Battles are counted only while RateTimes is below 1: with RateTimes 0 the count rises,
        // with 1 it does not.
        if (UserMgr.instance.CurrentUser.RateTimes < 1)
        {
            UserMgr.instance.CurrentUser.BattleTimes++;
        }


        NoticeMgr.instance.PlayKTplayLink(NoticeMgr.EnoticeType.on_battle);
        
        SingletonWindow<LoadingWindow>.Get().Open();
        GameSDK.SendOpenKtMessage(false);

        // Drops the shop countdowns for the battle; ShopManager.Update also skips work in
        // battle_stage, and Initialize in OnExit rebuilds the timers from the stored stock.
        ShopManager.instance.Destory();
        Global.ResetFps();
    }


    void IStage.OnExit()
    {

        Singleton<BattleNormalMgr>.instance.Clear();
        Singleton<BattleNormalMgr>.instance.Guide.Clear();
        GameSDK.SendOpenKtMessage(true);
        AwardManage.instance.IsStart = false;


        CameraCon.instance.Stage = CameraCon.EStage.none;
        ShopManager.instance.Initialize();
    }

    void IStage.OnUpdate(float deltaTime)
    {
        if (Singleton<BattleNormalMgr>.instance.State == BattleNormalMgr.EBattleState.Loading ||
            Singleton<BattleNormalMgr>.instance.State == BattleNormalMgr.EBattleState.switching)
        {
            // Progress is read from the active scene's loader and only while the battle is loading
            // or switching.
            SingletonWindow<LoadingWindow>.Get().Progress = Singleton<BattleNormalMgr>.instance.ActiveScene.Loader.Progress;
        }

        Singleton<BattleNormalMgr>.instance.OnUpdate(deltaTime);
    }

    public void OnGUI()
    {
    }


    public void OnExitClient()
    {
        // Acts only in story mode with an active story event whose target type is Battle.
        if (Singleton<StoryEventManager>.instance.ActiveEvent != null && Global.GameMode == EGameMode.StoryMode)
        {
            StoryEventBase storyEvent = Singleton<StoryEventManager>.instance.ActiveEvent;
            if (storyEvent.StoryTargetType == EStoryTargetType.Battle)
            {
                Singleton<StoryManager>.instance.ExitBattle();
            }
        }
    }
}
