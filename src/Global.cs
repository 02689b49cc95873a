/*
 * Holds the game's shared static state, such as the chosen battle, game mode and stage, pause and
 * guide flags, recharge prices, language names and log reasons, and runs stage changes.
 * ChangeGameStage refuses to start while a change is in progress, records the new stage, resets
 * the time scale, then calls _OnChangeStage either from the loading window's creation callback or
 * directly. _OnChangeStage clears tips, tweens and the camera's stage state, then asks
 * StageManager to activate the stage. On the loading path it also frees unused resources.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime;
using System.Security.Cryptography;
using System.IO;
using GD;
using ProtoBuf;
using ProtoSerializer;
using LitJson;
using DaikonForge.Tween;

//全局变量类
public static class Global
{


    public static float PassTime = 0.0f;

    public static float SizeModifiy = 0.01f;
    /// <summary>
    /// Default selection used until a battle is chosen elsewhere.
    /// </summary>
    public static BattleInfo SelectedInfo = new BattleInfo() { EnemyCharacterID = 10001, SelectedSceneID = 101, };
    //选中的玩家ID
    static private uint mSelectRoleId = 0;

    //当前游戏模式
    public static EGameMode GameMode = EGameMode.None;
    //当前游戏阶段
    public static GameDef.EGameStage GameState = GameDef.EGameStage.startup_stage;
    //当前角色模型
    public static GameObject CurRoleModel;
    //是否正在播放角色动画
    public static bool IsPlayAnimator = false;

    public static GameDef.EActivityStage RaceActivityStage = GameDef.EActivityStage.UnOpen;

    //转场中
    static private bool mChangingStage = false;

    //暂停游戏
    public static bool PauseGame = false;

    public static Dictionary<string, float> Recharge_dict = new Dictionary<string, float>();
    public static string Recharge_sign = "￥";
    /// <summary>
    /// Language names for the SDK messages, indexed by GameDef.ELanguage.
    /// </summary>
    public static List<string> LanguageList = new List<string>()
    {
        string.Empty,
        "中文简体",
        "中文繁体",
        "英文",
        "俄文",
        "日文",
        "越南文",
        "印地文",
        "印尼文",
        "泰文",
        "马来文"
    };

    /// <summary>
    /// 给新手用的临时锁
    /// </summary>
    public static bool GuideEnd = true;
    public static bool ReplayGuild = false;
    /// <summary>
    /// 日志列表
    /// </summary>
    public static List<string> LogMessageList = new List<string>
    {
        "充值获得",
        "观看广告或其他奖励",
        "战斗结算获得",
        "使用扣除",
        "道具获得",
        "解锁消耗魂石",
        "复活消耗魂石",
        "充值返利或其他奖励"
    };

    /// <summary>
    /// 全局设置
    /// </summary>
    public static data_GlobalSetup GlobalSetup
    {
        // Returns the first row of the setup table; if that list is empty, the List indexer throws
        // ArgumentOutOfRangeException.
        get { return data_GlobalSetupManager.instance.List[0]; }
    }

	/// <summary>
	/// 改变游戏状态
	/// </summary>
	public static void ChangeGameStage( GameDef.EGameStage stateType, bool showLoading = true, Utility.VoidDelegate OnChangedCallBack = null )
	{
		// A request made during a change is dropped, and its callback is never run.
		if( mChangingStage == true )
			return;

        #region Shader紧急处理
        if (CameraCon.mainCam != null)
        {
            CameraCon.mainCam.clearFlags = CameraClearFlags.SolidColor;
        }
        #endregion


        // Set before the loading window opens, so code that runs during loading already sees the
        // target stage.
        GameState = stateType;

		//确保时间流速正常
		Time.timeScale = 1.0f;

		// Cleared at the end of _OnChangeStage, once SetActiveState has been called.
		mChangingStage = true;

        if (showLoading)
        {
            SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.LoadingWindow, () =>
            {
                _OnChangeStage(stateType);
                if (OnChangedCallBack != null)
                {
                    // OnChangedCallBack runs after the stage switch has been requested.
                    OnChangedCallBack();
                }
            });
        }
        else
        {
            // Passing false skips the loading window and the resource release in the stage
            // callback.
            _OnChangeStage(stateType, false);
            if (OnChangedCallBack != null)
            {
                OnChangedCallBack();
            }
        }

    }


    private static void _OnChangeStage(GameDef.EGameStage stateType,bool showLoading = true)
    {
        Singleton<AwardManage>.instance.ClearTips();
        TweenManager.Instance.Stop();
        CameraCon.instance.ExitInStage();

        if (showLoading)
        {
            // The order in the callback matters: the resource center releases its holds first, so
            // UnloadUnusedAssets can free those assets before GC.Collect runs.
            SingletonWindow<LoadingWindow>.Get().Open();
            Singleton<StageManager>.instance.SetActiveState((int)stateType, () =>
            {
                Singleton<FModAudioManager>.instance.StopBgm();
                SingletonMonoBehavior<WindowManager>.instance.ClearInStage();
                GD.ResouceSystem.ResourceCenter.instance.AutoRelease();
                Resources.UnloadUnusedAssets();
                GC.Collect();
            });
        }
        else
        {
            Singleton<StageManager>.instance.SetActiveState((int)stateType, () =>
            {
                Singleton<FModAudioManager>.instance.StopBgm();
            });
        }


        // Later ChangeGameStage calls are accepted again from this point.
        mChangingStage = false;
    }

	public static void SetFps(int fps)
	{
		Application.targetFrameRate = fps;
	}

	public static void ResetFps()
	{
		// 45 is the default rate that SetFps overrides.
		Application.targetFrameRate = 45;
	}
}
