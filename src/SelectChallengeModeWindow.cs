/*
 * Drives the game mode selection screen. Its buttons pick arena, challenge, story or race mode, or
 * open the role, bag and name list windows. For arena, challenge and race a confirmation tip
 * appears first. Confirming hides the window's children and plays the role's enter animation;
 * OnUpdate then starts the camera and door animations. When the door animation ends, OnAnimatorEnd
 * switches to the stage for the button stored in clickName. aniPlayingRole and aniPlayingDoor
 * drive OnUpdate and block clicks during this sequence. OnOpen also fills the race time label,
 * offers to resume an interrupted challenge run, and sets UI events to 2D until the window closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class SelectChallengeModeWindow : SingletonWindow<SelectChallengeModeWindow>
{
    /// <summary>
    /// Cooldown in seconds: the mode buttons ignore clicks while it is positive, OnUpdate counts it
    /// down and OnOpen resets it to zero.
    /// </summary>
    private float _tempTime;
    /// <summary>
    /// Set when the skip button is pressed; OnInit resets it to false.
    /// </summary>
    public bool mIsHasSkipAni { get; set; }

    protected override void OnRegisterComponents()
    {
        base.OnRegisterComponents();

        RegisterComponent("challenge_btn");
        RegisterComponent("common_btn");
        RegisterComponent("btn_guide");
        RegisterComponent("story_btn");
        RegisterComponent("race_btn");
        RegisterComponent("btn_role");
        RegisterComponent("btn_bag");
        RegisterComponent("btn_kt");
        RegisterComponent("btn_share");

        RegisterComponent("btn_skip_ani");

        RegisterComponent("btn_list");
    }

    private UIGrid grid;
    private GameObject btn_kt;
    private GameObject btn_share;
    private GameObject btn_list;
    GameObject m_effect_ui_zhujiemian;
	UILabel raceTimeLab;
    protected override void OnInit()
    {
        base.OnInit();
        // The UI camera whose event type DoSetEventType switches between 2D and 3D.
        uiCamera = 
        ClientRoot.instance.uiCamera.GetComponent<UICamera>();
        m_effect_ui_zhujiemian = GetComponent("effect_ui_zhujiemian");
        m_effect_ui_zhujiemian.SetActive(false);
        raceTimeLab = GetComponent<UILabel>("Panel1/race_btn/Label");
        // With animations turned off the main screen effect is destroyed; ShowEffect checks the
        // reference before it uses it.
        if (!Global.IsPlayAnimator)
        {
            Utility.Destroy(m_effect_ui_zhujiemian);
        }
        mPanelCon = GetComponent("Panel");
        grid = Utility.FindNode<UIGrid>(mPanelCon, "Grid");
        btn_kt = Utility.FindNode(mPanelCon, "btn_kt");
        btn_share = Utility.FindNode(mPanelCon, "btn_share");
        btn_list = Utility.FindNode(mPanelCon, "btn_list");
        mBtnSkipAni = GetComponent("btn_skip_ani");
        
        // The skip button is shown after init, and OnOpen hides it again.
        if (mBtnSkipAni)
        {
            mBtnSkipAni.SetActive(true);
        }
        mIsHasSkipAni = false;
    }

    protected override void BeforeOpen()
    {
        // With animations turned off, every TweenAlpha under the window is removed before opening
        // and mHideTweeners is set, so no alpha tween runs on these panels.
        if (!Global.IsPlayAnimator)
        {
            //删除所有子节点动画
            TweenAlpha[] objs = WindowObject.transform.GetComponentsInChildren<TweenAlpha>();
            for (int i = 0; i < objs.Length; ++i)
            {
                Utility.Destroy(objs[i]);
            }
            mHideTweeners = true;
        }
        
       
    }

    public void ShowEffect()
    {
        if (m_effect_ui_zhujiemian)
        {
            m_effect_ui_zhujiemian.SetActive(true);
        }
    }

    protected override void OnOpen(params object[] Parameters)
    {
        // The KT, share and list buttons are hidden on every open, so the grid is laid out again
        // after the change.
        btn_kt.SetActive(false);
        btn_share.SetActive(false);
        btn_list.SetActive(false);
        grid.Reposition();

        if (mBtnSkipAni)
        {
            mBtnSkipAni.SetActive(false);
        }

        // Switches UI input to 2D events; OnClose and OnDestory switch it back to 3D.
        DoSetEventType();

        _tempTime = 0f;

        //新手指引和kt
        Singleton<NoticeMgr>.instance.PlayKTplayLink(NoticeMgr.EnoticeType.select_type);

        //打开的时候相对应的动画
        GameObject obj_tem = GameObject.Find("level_login");
        // The door animator and its light are looked up only when a level_login object exists;
        // otherwise the fields keep their values, and OnUpdate skips the door step while aniDoor
        // is null.
        if (obj_tem != null)
        {
            aniDoor = Utility.FindNode(obj_tem,"tianqiao_wujian_02").GetComponent<Animator>();
            aniDoorLight = Utility.FindNode(obj_tem, "effect_login_zjm_a");
            aniDoorLight.SetActive(false);
        }

        // OnUpdate plays this animator's C state once the role's enter animation has finished.
        aniCamera = GameObject.Find("Camera").GetComponent<Animator>();

        //错时开赛活动提示
        var acTime = Singleton<ActivityManager>.instance.RaceTime;
        // Each cycle slot is added as its own bracketed range with no separator; two slots give,
        // for example, (9:05-10:30)(20:00-21:00).
        StringBuilder tempShow = new StringBuilder();
        tempShow.Length = 0;

        // Minutes under 10 get a leading zero, so 9:5–10:30 is shown as "(9:05-10:30)". A slot
        // where both minutes are 10 or more is shown without any padding.
        for (int i = 0; i < acTime.CycleTime.Count; ++i)
        {
            if (acTime.CycleTime[i].beginTime.minute < 10 && acTime.CycleTime[i].endTime.minute < 10)
            {
                tempShow.Append("(")
                    .Append(acTime.CycleTime[i].beginTime.hour).Append(":").Append("0").Append(acTime.CycleTime[i].beginTime.minute)
                    .Append("-")
                    .Append(acTime.CycleTime[i].endTime.hour).Append(":").Append("0").Append(acTime.CycleTime[i].endTime.minute)
                    .Append(")");
            }
            else if (acTime.CycleTime[i].beginTime.minute < 10 && acTime.CycleTime[i].endTime.minute >= 10)
            {
                tempShow.Append("(")
                    .Append(acTime.CycleTime[i].beginTime.hour).Append(":").Append("0").Append(acTime.CycleTime[i].beginTime.minute)
                    .Append("-")
                    .Append(acTime.CycleTime[i].endTime.hour).Append(":").Append(acTime.CycleTime[i].endTime.minute)
                    .Append(")");
            }
            else if (acTime.CycleTime[i].endTime.minute < 10 && acTime.CycleTime[i].beginTime.minute >= 10)
            {
                tempShow.Append("(")
                    .Append(acTime.CycleTime[i].beginTime.hour).Append(":").Append(acTime.CycleTime[i].beginTime.minute)
                    .Append("-")
                    .Append(acTime.CycleTime[i].endTime.hour).Append(":").Append("0").Append(acTime.CycleTime[i].endTime.minute)
                    .Append(")");
            }
            else
            {
                tempShow.Append("(")
                    .Append(acTime.CycleTime[i].beginTime.hour).Append(":").Append(acTime.CycleTime[i].beginTime.minute)
                    .Append("-")
                    .Append(acTime.CycleTime[i].endTime.hour).Append(":").Append(acTime.CycleTime[i].endTime.minute)
                    .Append(")");
            }
        }
        raceTimeLab.text = tempShow.ToString();

        // If the saved challenge data marks an interrupted run, the player is asked whether to
        // continue it.
        if (Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData != null && Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsException)
        {
            TipsWindow.ShowTips(Utility.GetWordString("是否继续上一次异常"), () =>
            {
                // Continuing restores the saved run and goes back to the challenge stage in arena
                // mode.
                Global.GameMode = EGameMode.ArenaMode;
                Singleton<ChallengeDataManage>.instance.InitExceptionData();
                Global.ChangeGameStage(GameDef.EGameStage.challenge_stage);
                Close();
                return;
            }, () =>
            {
                // Declining restores only the money part of the run. If any equipment or stones
                // are still to be settled, the challenge stage reopens with IsNeedCancelRevive
                // set, so ReviveWindow.OnOpen, if it opens, goes straight to the count panel.
                Singleton<ChallengeDataManage>.instance.InitExceptionDataForMoney();
                int catchCount = Singleton<ChallengeDataManage>.instance.GetAddStone(true);
                List<Equipment> equips = Singleton<MainPackage>.instance.DoGetArenaWayAwakeEquip();
                if (equips.Count > 0 || catchCount > 0)
                {
                    Singleton<ChallengeDataManage>.instance.IsNeedCancelRevive = true;
                    Singleton<ChallengeDataManage>.instance.IsShowRevive = true;
                    Global.ChangeGameStage(GameDef.EGameStage.challenge_stage);
                }
                else
                {
                    // With nothing to settle, the exception flag is cleared and the run data, HP
                    // and game mode are reset.
                    Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsException = false;
                    Singleton<ChallengeDataManage>.instance.ResetData();
                    Singleton<ChallengeDataManage>.instance.DoResetHp();
                    Global.GameMode = EGameMode.None;
                }

                return;
            }, (int)TipsWindow.ShowType.TipsWindow);
        }
    }

    protected override void OnUpdate(float deltaTime)
    {
        if (_tempTime > 0)
        {
            _tempTime -= deltaTime;
        }

        // Role phase: once the enter state on layer 0 has passed normalizedTime 1, the camera
        // plays C and the door opens with its sound and light.
        if (aniPlayingRole)
        {
            AnimatorStateInfo animatorInfo = Global.CurRoleModel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            if (animatorInfo.normalizedTime > 1.0f && animatorInfo.IsName("Base Layer.enter"))
            {
                aniPlayingRole = false;

                if (aniCamera != null)
                {
                    aniCamera.Play("C");
                }
                if (aniDoor != null)
                {
                    aniPlayingDoor = true;
                    aniDoor.Play("open");
                    FMOD_StudioSystem.instance.PlayOneShot(data_GlobalSetupManager.instance.Find(0).doorOpenSound, mWindowObject.transform.position);
                    aniDoorLight.SetActive(true);
                }
            }

        }

        // Door phase: once the open state passes normalizedTime 1, OnAnimatorEnd ends the sequence
        // and clears both flags.
        if (aniPlayingDoor)
        {
            AnimatorStateInfo animatorInfo = aniDoor.GetCurrentAnimatorStateInfo(0);
            if (animatorInfo.normalizedTime > 1.0f && animatorInfo.IsName("Base Layer.open"))
            {
                OnAnimatorEnd();
                
            }
        }
    }

    private bool aniPlayingRole;//角色是否正在播放进入动画
    private bool aniPlayingDoor;//选择模式之门是否正在播放打开动画
    private Animator aniDoor;
    private Animator aniCamera;
    private UICamera uiCamera;
    private GameObject aniDoorLight;
    private string clickName = string.Empty; //用户操作点击的模式Path

    private GameObject mPanelCon;
    private GameObject mBtnSkipAni;
    protected override void OnClick(string path, GameObject gameObj)
    {
        base.OnClick(path, gameObj);

        // Skipping shows the panel and the effect and calls Open again. The click then continues
        // below, but btn_skip_ani matches no mode branch, and OnAnimatorEnd ignores it.
        if (path == "btn_skip_ani")
        {
            mIsHasSkipAni = true;
            DoSetPanelActive(true);
            ShowEffect();

           
            Open();
        }

        // Clicks are dropped before clickName is overwritten, so OnAnimatorEnd still acts on the
        // button that started the sequence.
        if (aniPlayingRole || aniPlayingDoor) return;//多次点击问题

        clickName = path;

        // GameMode is set before ShowModeTips because GetModeName reads Global.GameMode to name
        // the mode.
        if (path == "challenge_btn")
        {
            if (_tempTime > 0) return;

            Global.GameMode = EGameMode.ArenaMode;
            ShowModeTips(EGameMode.ArenaMode);
        }
        else if (path == "common_btn")
        {
            if (_tempTime > 0) return;

            Global.GameMode = EGameMode.ChallengeMode;
            ShowModeTips(EGameMode.ChallengeMode);
        }
        else if (path == "btn_guide")
        {
            if (_tempTime > 0) return;
            //关闭全部界面
            SingletonMonoBehavior<WindowManager>.instance.CloseAllWindow();

            //进入剧情关卡
            Global.ReplayGuild = true;
            Global.ChangeGameStage(GameDef.EGameStage.guide_stage);

            Close();
        }
        else if (path == "story_btn")
        {
            // The battle role ID is cached on every story path, before the branch below.
            Singleton<StoryManager>.instance.CachedRoleID = (int)Singleton<UserMgr>.instance.BattleRoleID;
            // A first-time player goes straight to the story start window. Saved StoryData brings
            // a resume prompt, and declining it asks a second question about clearing the story
            // and starting over.
            if (Singleton<UserMgr>.instance.CurrentUser.UserData.FirstTimeEnterStory)
            {
                Global.GameMode = EGameMode.StoryMode;
                SingletonWindow<StoryStartWindow>.Get().Open();
                Close();
            }
            else if (Singleton<UserMgr>.instance.CurrentUser.UserData.StoryData != null)
            {
                //弹窗询问是否继续上次的剧情没有走完的关卡
                TipsWindow.ShowTips(Utility.GetWordString(1082), () =>
                {
                    Global.GameMode = EGameMode.StoryMode;
                    Close();
                    TipsWindow.Get().Close();
                    Global.ChangeGameStage(GameDef.EGameStage.story_stage);
                    //重新初始化上次的武器
                    Singleton<EquipPackage>.instance.InitStoryEquip();
                    return;
                }, () =>
                {

                    // SetContext reuses the tips window that is already open for the second
                    // question; that question has no cancel action.
                    TipsWindow.Get().SetContext(Utility.GetWordString(318), () =>
                    {
                        Global.GameMode = EGameMode.StoryMode;
                        Singleton<StoryManager>.instance.ClearGame();
                        SingletonWindow<StoryStartWindow>.Get().Open();
                        Close();
                        return;
                    }, null);
                    return;
                },(int)TipsWindow.ShowType.NoMask);
            }
            else
            {
                Global.GameMode = EGameMode.StoryMode;
                Singleton<StoryManager>.instance.ClearGame();
                SingletonWindow<StoryStartWindow>.Get().Open();
                Close();
            }
        }
        else if (path == "race_btn")
        {
            if (_tempTime > 0) return;
            // Race is blocked with a bubble while the activity has not started; the role is cached
            // only after this check.
            if (Global.RaceActivityStage == GameDef.EActivityStage.AS_NotStart)
            {
                Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(1104));
                return;
            }
            Singleton<RaceManager>.instance.CachedRoleID = Singleton<UserMgr>.instance.BattleRoleID;
            Global.GameMode = EGameMode.RaceMode;
            ShowModeTips(EGameMode.RaceMode);
        }
        else if (path == "btn_role")
        {
            SingletonWindow<SelectRoleModelWindow>.Get().Open();
            Close();
        }
        else if (path == "btn_bag")
        {
            SingletonWindow<MainPackageWindow>.Get().Open();
            Close();
        }
        else if (path == "btn_kt")
        {
            GameSDK.SendShowKTplayMessage();
        }
        else if (path == "btn_share")
        {
            GameSDK.SendShareMessage("1");
        }
        else if(path == "btn_list")
        {
            SingletonWindow<NameListWindow>.Get().Open();
            Close();
        }
    }

    /// <summary>
    /// Builds the confirmation text. Race against an assigned opponent (FightRoleId greater than 0)
    /// uses word string 54 with that opponent's name; every other case uses word string 45 with the
    /// player's role name and the mode name. Confirm starts the animated sequence, and cancel
    /// resets GameMode to None.
    /// </summary>
    private void ShowModeTips(EGameMode modeType)
    {
        //插入将要前往的模式提示
        data_RoleBase rb = data_RoleBaseManager.instance.Find(Singleton<UserMgr>.instance.CurRole.RoleID);
        // An unknown role skips the prompt and calls OnAnimatorEnd directly, which still switches
        // to the stage for clickName.
        if (rb == null)
        {
            OnAnimatorEnd();
            SingletonMonoBehavior<Logger>.instance.Error("错误的角色ID : {0}!\n", Singleton<UserMgr>.instance.CurRole.RoleID);
            return;
        }
		//对战竞技时如果已经被pk，则显示被pk的对方，否则显示自己默认的
		string str = string.Empty;
		if (modeType == EGameMode.RaceMode)
		{
            
			if (Singleton<RaceManager>.instance.FightRoleId <= 0)
			{
				str = Utility.GetWordString(45, Utility.GetWordString(rb.nameIndex), GetModeName(modeType));
			}
			else
			{
               
				data_RoleBase rv = data_RoleBaseManager.instance.Find(Singleton<RaceManager>.instance.FightRoleId);
                str = Utility.GetWordString(54, Utility.GetWordString(rv.nameIndex));
            }
		}
		else
		{
            str = Utility.GetWordString(45, Utility.GetWordString(rb.nameIndex), GetModeName(modeType));
		}
        TipsWindow.ShowTips(str, () =>
        {
            // Without a role model there is nothing to animate, so the stage changes at once.
            if (Global.CurRoleModel == null)
            {
                OnAnimatorEnd();
                return;
            }

            //隐藏所有界面
            for (int i = 0; i < WindowObject.transform.childCount; ++i)
            {
                // Hiding every direct child removes the selection UI while the role and door
                // animations play.
                WindowObject.transform.GetChild(i).gameObject.SetActive(false);
            }

            Animator anim = Global.CurRoleModel.GetComponent<Animator>();
            // This flag makes OnUpdate watch for the end of the enter state, and it blocks further
            // clicks in OnClick.
            aniPlayingRole = true;
            anim.Play("enter");

            FMOD_StudioSystem.instance.PlayOneShot(rb.roleEnterSound, mWindowObject.transform.position);
        }, () =>
        {
            Global.GameMode = EGameMode.None;
            return;
        }, (int)TipsWindow.ShowType.TipsWindow);

    }

    protected override void OnClose()
    {
        base.OnClose();
        DoSetEventType(false);
    }

    protected override void OnDestory()
    {
        DoSetEventType(false);
    }

    /// <summary>
    /// The name comes from Global.GameMode, which each caller sets to the same mode just before
    /// calling ShowModeTips; an unlisted mode gives an empty string.
    /// </summary>
    private string GetModeName(EGameMode mode)
    {
        switch (Global.GameMode)
        {
            case EGameMode.StoryMode:
                return Utility.GetWordString(46);
            case EGameMode.ArenaMode:
                return Utility.GetWordString(47);
            case EGameMode.ChallengeMode:
                return Utility.GetWordString(48);
            case EGameMode.RaceMode:
                return Utility.GetWordString(49);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Ends the selection sequence. It turns off the door light, clears both animation flags, then
    /// changes stage according to the stored clickName.
    /// </summary>
    private void OnAnimatorEnd()
    {
        aniDoorLight.SetActive(false);
        aniPlayingDoor = false;
        aniPlayingRole = false;

        switch (clickName)
        {
            case "challenge_btn":
                Global.GameMode = EGameMode.ArenaMode;
                
                // Arena checks again for an interrupted run: continuing restores it in the
                // challenge stage, and declining resets the data and enters the arena stage.
                if (Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData != null && Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsException)
                {
                    TipsWindow.ShowTips(Utility.GetWordString("是否继续上一次异常"), () =>
                    {
                        Singleton<ChallengeDataManage>.instance.InitExceptionData();
                        Global.ChangeGameStage(GameDef.EGameStage.challenge_stage);
                        Close();
                        return;
                    }, () => {
                        Singleton<ChallengeDataManage>.instance.ResetData();

                        Global.ChangeGameStage(GameDef.EGameStage.arena_stage);
                        Close();
                        return;
                    }, (int)TipsWindow.ShowType.TipsWindow);
                }
                else
                {
                    Singleton<ChallengeDataManage>.instance.ResetData();
                    Global.ChangeGameStage(GameDef.EGameStage.arena_stage);
                    Close();
                }
                break;
            case "common_btn":
                Global.GameMode = EGameMode.ChallengeMode;

                Global.ChangeGameStage(GameDef.EGameStage.arena_stage);
                Close();
                break;
            case "story_btn":
                Global.GameMode = EGameMode.StoryMode;
                if (Singleton<UserMgr>.instance.CurrentUser.UserData.FirstTimeEnterStory)
                {
                    SingletonWindow<StoryStartWindow>.Get().Open();
                }
                else
                {
                    Global.ChangeGameStage(GameDef.EGameStage.story_stage);
                }
                Close();
                break;
            case "race_btn":
                Global.GameMode = EGameMode.RaceMode;
               
                Global.ChangeGameStage(GameDef.EGameStage.race_stage);
                Close();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置面板是否显示
    /// </summary>
    /// <param name="isShow"></param>
    public void DoSetPanelActive(bool isShow)
    {
        // Panel is looked up once in OnInit; if it was not found, the call logs an error and does
        // nothing.
        if (null == mPanelCon)
        {
            Debug.LogError("null == mPanelCon???");
            return;
        }

        Utility.SetActiveObject(mPanelCon, isShow);
    }

    /// <summary>
    /// The default true selects 2D UI events; OnClose and OnDestory pass false to select 3D.
    /// </summary>
    public void DoSetEventType(bool is2D = true)
    {
        uiCamera.eventType = is2D ? UICamera.EventType.UI_2D : UICamera.EventType.UI_3D;
    }
}
