/*
 * Runs the challenge-mode screen: a row of challenge cards that the player picks from, then a
 * fight panel or a box panel for the picked card, and a settlement panel when the run ends. On
 * open, the icons for the current challenge list are loaded through a SceneLoader. Its callback
 * builds the card buttons, and if nothing is selected yet it starts a timed shuffle that OnUpdate
 * drives frame by frame. Clicking a card stores it as
 * ChallengeDataManage.instance.CurChallengeData and, after a short delay counted in OnUpdate,
 * shows the matching panel. Fighting, bribing, giving up, opening a box or quitting then changes
 * that shared manager state, rebuilds the cards through ResetCard, or leaves for another game
 * stage.
 */
using data;
using UnityEngine;
using System.Collections.Generic;
using System;
using GD.ResouceSystem;
using UI.Misc;
using UI.Integral;
public class ChallengeModeWindow : SingletonWindow<ChallengeModeWindow>
{
    private GameObject m_panel_fight;
    private GameObject m_panel_box;
    /// <summary>
    /// Cards on screen, each pairing its button object with the challenge it stands for. The order
    /// follows ChallengeDataList when the cards are built. OnClose destroys these buttons, and
    /// CloneBtn and ReviveMode rebuild them.
    /// </summary>
    private List<BtnInfo> m_btn_list = new List<BtnInfo>();
    private List<GameObject> m_spr_award_icon_list = new List<GameObject>();
    private List<GameObject> m_spr_award_lab_list = new List<GameObject>();
    private Vector3 m_center_pos;
    /// <summary>
    /// Reveal countdown in seconds, set to 2 on a card click and to 1 after a revive; OnUpdate
    /// counts it down and shows the selected card's panel once it drops below 1.8.
    /// </summary>
    private float m_select_deck_time = 0f;
    /// <summary>
    /// Card picked most recently, read by the reveal step in OnUpdate and by ChangePos.
    /// </summary>
    private BtnInfo m_selectTarget;
    /// <summary>
    /// The four "Panel_close/pos_N" slot nodes; CloneBtn parents card i under slot i, and RandomPos
    /// swaps cards between slots.
    /// </summary>
    private List<GameObject> m_pos_list = new List<GameObject>();
    /// <summary>
    /// Seconds left before the chest advert can be used again, read from AdvMgr on open and after a
    /// reward, and counted down in OnUpdate.
    /// </summary>
    private float m_adv_challenge_cd_time = 0f;

    private UILabel m_lab_adv_challenge_cd;
    private GameObject m_obj1_adv_challenge_cd;
    private GameObject m_obj2_adv_challenge_cd;

    /// <summary>
    /// Animator on "Panel_close" that plays the shuffle animation; it is enabled only while a
    /// shuffle plays and is disabled and rebound by ResetAnimator.
    /// </summary>
    private Animator m_shuffle_card_animator;

    private GameObject m_guanggao_btn;
    private GameObject _exitPanel;
    private UILabel _exitCount;
    private UILabel _exit_lab_tips;
    private UILabel _lab_num;
    private UILabel _lab_store;

    //醒魂退出金币显示UI控制
    private GameObject _exitAwakePanel;
    private UILabel mAP_exitCount;
    private UILabel mAP_exit_lab_tips;
    private UILabel mAP_lab_num;
    private UILabel mAP_lab_store;
    List<GameObject> mAwakeEquipObjList = new List<GameObject>();//醒魂显示
    /// <summary>
    /// Pooled reward slots under the fight panel's award grid. They are reused across refreshes and
    /// only grow.
    /// </summary>
    private List<GameObject> mReWardObjList = new List<GameObject>();
    private List<Vector3> posList = new List<Vector3>();

    private GameObject m_box_model;
    /// <summary>
    /// Delay in seconds between the box-opening effect and the OpenBox call, counted down in
    /// OnUpdate.
    /// </summary>
    float m_open_box_effect_time = 0f;

    private GameObject _boxFxGo;       //魂石开箱特效
    /// <summary>
    /// Two separate loaders: _loader1 serves OnOpen and _loader2 serves ResetCard, so a reshuffle
    /// does not reset a load started by opening. OnUpdate advances both every frame.
    /// </summary>
    private readonly SceneLoader _loader1 = new SceneLoader();
    private readonly SceneLoader _loader2 = new SceneLoader();

    /// <summary>
    /// Links a card button to its challenge row; a struct, so copies from m_btn_list still point to
    /// the same GameObject.
    /// </summary>
    struct BtnInfo
    {
        public data_Challenge challengeInfo;
        public GameObject btnObj;
    }

    /// <summary>
    /// Caches the panels, labels and slot nodes by path once. The fight, box and both settlement
    /// panels start hidden until a selection or the end of a run shows them.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        m_panel_fight = GetComponent("Panel_fight");
        m_panel_fight.SetActive(false);
        m_panel_box = GetComponent("Panel_box");
        m_panel_box.SetActive(false);

        m_lab_adv_challenge_cd = GetComponent<UILabel>("Panel_box/btn_advert/lab_time");
        m_obj1_adv_challenge_cd = GetComponent("Panel_box/btn_advert/Background (1)");
        m_obj2_adv_challenge_cd = GetComponent("Panel_box/btn_advert/Background (2)");

        // Exactly four slot nodes are looked up; CloneBtn indexes this list by card index, so the
        // challenge list must not hold more than four entries.
        for (int i = 0; i < 4; i++)
            m_pos_list.Add(GetComponent("Panel_close/pos_" + i));

        m_shuffle_card_animator = GetComponent<Animator>("Panel_close");

        _exitPanel = GetComponent("Panel_count");
        _exitPanel.SetActive(false);
        _exitCount = GetComponent<UILabel>("Panel_count/lab_count");
        _exit_lab_tips = GetComponent<UILabel>("Panel_count/lab_tips");
        _lab_num = GetComponent<UILabel>("Panel_count/gold/lab_num");
        _lab_store = GetComponent<UILabel>("Panel_count/hunshi/lab_num3");

        _exitAwakePanel = GetComponent("Panel_count_awake");
        _exitAwakePanel.SetActive(false);
        mAP_exitCount = GetComponent<UILabel>("Panel_count_awake/lab_count");
        mAP_exit_lab_tips = GetComponent<UILabel>("Panel_count_awake/lab_tips2");
        mAP_lab_num = GetComponent<UILabel>("Panel_count_awake/gold/lab_num");
        mAP_lab_store = GetComponent<UILabel>("Panel_count_awake/hunshi/lab_num3");

        // Particle root for the box-opening effect, played by OpenBoxPlayEffect.
        _boxFxGo = Utility.FindNode(m_panel_box, "box_show/boxNode/effect_xiangzi_a_ui");
    }

    /// <summary>
    /// Registers the fixed buttons so their clicks reach OnClick by path; card buttons are
    /// registered later in CloneBtn under "template_btn_N".
    /// </summary>
    protected override void OnRegisterComponents()
    {
        base.OnRegisterComponents();
        RegisterComponent("btn_close");
        RegisterComponent("btn_fight");
        RegisterComponent("btn_bribe");
        RegisterComponent("btn_giveup");
        RegisterComponent("btn_open");
        RegisterComponent("btn_equip");
        RegisterComponent("btn_recharge");
        RegisterComponent("btn_advert");
        RegisterComponent("Panel_count/btn_sure");
        RegisterComponent("Panel_count/btn_close");
        RegisterComponent("Panel_count_awake/btn_sure");
        RegisterComponent("Panel_count_awake/btn_close");
    }

    /// <summary>
    /// One-shot entry sound, played from the window's position with a sound name taken from global
    /// setup row 0.
    /// </summary>
    void ComeInSound()
    {
        FMOD_StudioSystem.instance.PlayOneShot(data_GlobalSetupManager.instance.Find(0).openChallengeWinSound, mWindowObject.transform.position);
    }

    /// <summary>
    /// Plays the shuffle sound once per shuffle, called from ShuffleDeck.
    /// </summary>
    void ShuffleSound()
    {
        FMOD_StudioSystem.instance.PlayOneShot(data_GlobalSetupManager.instance.Find(0).challengeShuffleSound, mWindowObject.transform.position);
    }

    /// <summary>
    /// Destroys every card button and empties m_btn_list, so the next CloneBtn or ReviveMode has no
    /// old objects to reuse and instantiates new ones from the template.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        while (m_btn_list.Count > 0)
        {
            Utility.Destroy(m_btn_list[0].btnObj);
            m_btn_list.RemoveAt(0);
        }
    }

    /// <summary>
    /// Whether the run ends as a voluntary exit; OpenCountPanel passes it to GetAddStone and copies
    /// it into the saved challenge data and the manager, and OnQuit passes it to CalculateGetGold.
    /// </summary>
    bool _isWinExit;
    public bool IsWinExit { get { return _isWinExit; } set { _isWinExit = value; } }

    /// <summary>
    /// Set when the settlement panel opens because the run was lost; OnQuit then reports the loss
    /// first, and closing the panel opens the revive window.
    /// </summary>
    bool _Lose;
    /// <summary>
    /// Adds num clones of the hidden "equip" template to the awake settlement grid. The grid is
    /// repositioned after each clone, so the layout stays correct even if a later step fails. Zero
    /// or negative num adds nothing.
    /// </summary>
    private void DoAddCountPanelEquipListObj(int num = 0)
    {
        if (num <= 0)
        {
            return;
        }

        GameObject moObj_Item = GetComponent("Panel_count_awake/panel_grid/equip");
        moObj_Item.SetActive(false);
        GameObject moObj_Grid = moObj_Item.transform.parent.gameObject;

        GameObject moObj_Clone_Item;
        for (int i = 0; i < num; i++)
        {
            moObj_Clone_Item = GameObject.Instantiate(moObj_Item) as GameObject;
            moObj_Clone_Item.SetActive(true);

            Utility.SetIdentityChild(moObj_Grid, moObj_Clone_Item);
            mAwakeEquipObjList.Add(moObj_Clone_Item);
            moObj_Grid.GetComponent<UIGrid>().Reposition();
        }
    }
    /// <summary>
    /// Fills and shows one of two settlement panels. The awake panel is used when the arena awake
    /// equipment list is non-empty, otherwise the plain one. Both show the gold gathered this run
    /// and the stones it converts to. The exit flags are written first so saved data and the
    /// manager agree before the player confirms.
    /// </summary>
    public void OpenCountPanel(bool isWinExit, bool lose)
    {
        _isWinExit = isWinExit;
        _Lose = lose;

        if (UserMgr.instance.CurrentUser.UserData.ChallengeModeleData != null)
        {
            UserMgr.instance.CurrentUser.UserData.ChallengeModeleData.IsWinExit = _isWinExit;
        }

        if (ChallengeDataManage.instance != null)
        {
            ChallengeDataManage.instance.IsWinExit = _isWinExit;
        }

        // A null list counts as empty, so it selects the plain panel and the equipment branch
        // below never reads it.
        bool isAwake = false;
        List<Equipment> EquipList = MainPackage.instance.DoGetArenaWayAwakeEquip();
        if (EquipList != null)
        {
            isAwake = EquipList.Count > 0;
        }

        if (_exitPanel != null)
        {
            _exitPanel.SetActive(!isAwake);
        }
        if (null != _exitAwakePanel)
        {
            _exitAwakePanel.SetActive(isAwake);
        }

        // Stone count depends on the exit kind, so the same gold can show a different stone amount
        // for a win exit than for a loss.
        int nStoneCount = ChallengeDataManage.instance.GetAddStone(isWinExit);

        if (isAwake == true)
        {
            if (mAP_exitCount != null)
            {
                mAP_exitCount.text = string.Format(Utility.GetWordString("你获得{0}金币确认结算后将转换为{1}魂石"), ChallengeDataManage.instance.SingleCumulativeGold, nStoneCount);
            }
            if (mAP_lab_num != null)
            {
                mAP_lab_num.text = ChallengeDataManage.instance.SingleCumulativeGold.ToString();
            }
            if (mAP_lab_store != null)
            {
                mAP_lab_store.text = nStoneCount.ToString();
            }
            if (mAP_exit_lab_tips != null)
            {
                mAP_exit_lab_tips.text = Utility.GetWordString(1014);
                SetFlagPosition("Panel_count_awake/spr_dian2", "Panel_count_awake/spr_dian", "Panel_count_awake/lab_tips", 10, 2);
            }

            // Pool resize: surplus slots are hidden from the end. With 5 pooled slots and 3 items,
            // slots 4 and 3 are hidden and nItemObjCount ends at 3.
            int nItemObjCount = mAwakeEquipObjList.Count;
            while (nItemObjCount > EquipList.Count)
            {
                nItemObjCount--;
                mAwakeEquipObjList[nItemObjCount].SetActive(false);
            }
            // With 1 pooled slot and 3 items, 2 more clones are added, making the pool size match
            // the item count.
            if (nItemObjCount < EquipList.Count)
            {
                DoAddCountPanelEquipListObj(EquipList.Count - nItemObjCount);
            }

            Equipment TempEquip = null;
            // A null equipment entry is logged and its slot left as it was, possibly hidden.
            for (int i = 0; i < EquipList.Count; i++)
            {
                if (i >= mAwakeEquipObjList.Count)
                {
                    break;
                }
                TempEquip = EquipList[i];
                if (TempEquip == null)
                {
                    Debug.LogError("equip is null ??? i== " + i);
                    continue;
                }
                mAwakeEquipObjList[i].SetActive(true);
                Utility.FindNode<UILabel>(mAwakeEquipObjList[i], "lab_equip_name").text = TempEquip.EquipName;
                UITexture equip_icon = Utility.FindNode<UITexture>(mAwakeEquipObjList[i], "tex_equip");
                Utility.SetUITex(equip_icon, TempEquip.Icon, false);
                Utility.FindNode<UISprite>(mAwakeEquipObjList[i], "spr_quality").spriteName = "i_quality_" + TempEquip.quality;
                Utility.FindNode<UILabel>(mAwakeEquipObjList[i], "lab_number").text = TempEquip.Count + "";
            }
        }
        else
        {
            if (_exitCount != null)
            {
                _exitCount.text = string.Format(Utility.GetWordString("你获得{0}金币确认结算后将转换为{1}魂石"), ChallengeDataManage.instance.SingleCumulativeGold, nStoneCount);
            }
            if (_lab_num != null)
            {
                _lab_num.text = ChallengeDataManage.instance.SingleCumulativeGold.ToString();
            }
            if (_lab_store != null)
            {
                _lab_store.text = nStoneCount.ToString();
            }
            if (_exit_lab_tips != null)
            {
                _exit_lab_tips.text = Utility.GetWordString(1014);
                SetFlagPosition("Panel_count/spr_dian2", "Panel_count/spr_dian", "Panel_count/lab_tips", 10, 2);
            }
        }
    }

    /// <summary>
    /// Ends the run after the player confirms settlement. The loss is reported, the window closes
    /// (destroying the card buttons), gold is settled with the exit flag, arena equipment is reset
    /// for the current role, and the manager data is reset. The game mode is then cleared before
    /// switching to the challenge select stage.
    /// </summary>
    public void OnQuit()
    {
        if (_Lose)
        {
            BattleNormalMgr.instance.OnLose();
        }
        Close();

        // Gold settlement is called before ResetData, while the manager still holds the values
        // shown on the settlement panel.
        ChallengeDataManage.instance.CalculateGetGold(_isWinExit);

        EquipPackage.instance.ResetArenaEquip(UserMgr.instance.CurRole);

        ChallengeDataManage.instance.ResetData();

        Global.GameMode = EGameMode.None;
        Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage, true);
    }
    /// <summary>
    /// Shuffle timing state. mTimes counts seconds since the shuffle started. The three counters
    /// grow by one each frame after their thresholds, and each step fires only on the frame its
    /// counter reaches exactly 1. ResetCard zeroes them.
    /// </summary>
    bool mStartOutDeck = false;//开始洗牌
    float mTimes = 0;
    int mFanPai = 0;
    int mRandom = 0;
    int mStartPlaySoundTime = 0;
    /// <summary>
    /// Routes every registered click by its path; card clicks reach the final branch by matching
    /// the clicked object against m_btn_list.
    /// </summary>
    protected override void OnClick(string path, GameObject gameObj)
    {
        // While a shuffle plays, all clicks are ignored, so no card can be picked before the cards
        // are face down and shuffled.
        if (mStartOutDeck) return;
        if (path == "btn_close")
        {
            // The close button settles as a win exit that is not a loss, and clears the exception
            // flag so a later open does not resume this run.
            OpenCountPanel(true, false);
            if (UserMgr.instance.CurrentUser.UserData.ChallengeModeleData != null)
            {
                UserMgr.instance.CurrentUser.UserData.ChallengeModeleData.IsException = false;
            }
        }
        else if (path == "Panel_count/btn_sure" || path == "Panel_count_awake/btn_sure")
        {
            // Both settlement panels share the confirm path.
            OnQuit();
            if (UserMgr.instance.CurrentUser.UserData.ChallengeModeleData != null)
            {
                UserMgr.instance.CurrentUser.UserData.ChallengeModeleData.IsException = false;
            }
        }
        else if (path == "Panel_count/btn_close" || path == "Panel_count_awake/btn_close")
        {
            // In the exception state, closing the settlement panel leaves straight to challenge
            // selection without settling gold.
            if (UserMgr.instance.CurrentUser.UserData.ChallengeModeleData != null && UserMgr.instance.CurrentUser.UserData.ChallengeModeleData.IsException == true)
            {
                Close();
                Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage, true);
                Global.GameMode = EGameMode.None;
                return;
            }

            // Otherwise closing just hides the settlement panels and returns to the cards, unless
            // the run was lost; a loss opens the revive window instead.
            if (_exitPanel != null)
            {
                _exitPanel.SetActive(false);
            }
            if (null != _exitAwakePanel)
            {
                _exitAwakePanel.SetActive(false);
            }
            if (_Lose)
            {
                _exitPanel.SetActive(false);

                if (null != _exitAwakePanel)
                {
                    _exitAwakePanel.SetActive(false);
                }

                _exitAwakePanel.SetActive(false);
                SingletonWindow<ReviveWindow>.Get().Open();
            }
        }
        else if (path == "btn_fight")
        {
            // The fight setup reads the selected challenge. typeTargetID is the enemy monster
            // whose AI tree and fight scene are copied into Global.SelectedInfo before the stage
            // changes to battle.
            Global.GameMode = EGameMode.ArenaMode;
            Global.SelectedInfo.EnemyCharacterID = (int)ChallengeDataManage.instance.CurChallengeData.typeTargetID;
            data_Monster monster = data_MonsterManager.instance.Find((uint)Global.SelectedInfo.EnemyCharacterID);
            Global.SelectedInfo.EnemyAITreeName = monster.aI;
            Global.SelectedInfo.SelectedSceneID = (int)ChallengeDataManage.instance.CurChallengeData.fightSceneID;
            Global.ChangeGameStage(GameDef.EGameStage.battle_stage, true);
            // SpecialEvent runs for the chosen challenge after the stage change is requested and
            // before the window closes.
            ChallengeDataManage.instance.SpecialEvent(ChallengeDataManage.instance.CurChallengeData);

            // IsWinExit is set to true both in saved data and in the manager for the coming
            // battle.
            if (UserMgr.instance.CurrentUser.UserData.ChallengeModeleData != null)
            {
                 UserMgr.instance.CurrentUser.UserData.ChallengeModeleData.IsWinExit = true;
            }

            if (ChallengeDataManage.instance != null)
            {
                ChallengeDataManage.instance.IsWinExit = true;
            }
            Close();
        }
        else if (path == "btn_bribe")//收买
        {
            // Any running shuffle animation is stopped and rebound before the bribe prompt.
            ResetAnimator();
            // Bribing needs enough run gold to cover the challenge cost; a gold total equal to the
            // cost is enough.
            if (CheckIsCanBribe())
            {
                string str = string.Format(Utility.GetWordString(4), ChallengeDataManage.instance.CurChallengeData.costItemDt.count);
                // On confirmation the cost comes out of run gold. The skipped fight still counts
                // as a win through AccumulateWinTimes, and ResetCard deals a new set of cards.
                TipsWindow.ShowTips(str, delegate()
                {
                    ChallengeDataManage.instance.SingleCumulativeGold -= (int)ChallengeDataManage.instance.CurChallengeData.costItemDt.count;
                    AwardManage.instance.ShowBubble(Utility.GetWordString(22, (int)ChallengeDataManage.instance.CurChallengeData.costItemDt.count, Utility.GetWordString(29)));
                    ChallengeDataManage.instance.AccumulateWinTimes();
                    ResetCard();
                });
            }
            else
            {
                TipsWindow.ShowTips(Utility.GetWordString(70));
            }
        }
        else if (path == "btn_giveup")//舍弃
        {
            // Giving up spends nothing and adds no win; it only deals a new set of cards.
            ResetAnimator();
            ResetCard();
        }
        else if (path == "btn_open")//开启箱子
        {
            // The box name for the prompt comes from the item row that typeTargetID points to.
            data_ItemBase data = data_ItemBaseManager.instance.Find(ChallengeDataManage.instance.CurChallengeData.typeTargetID);
            TipsWindow.ShowTips(string.Format(Utility.GetWordString(23), ChallengeDataManage.instance.CurChallengeData.costItemDt.count, Utility.GetWordString(data.nameIndex)), () =>
            {
                // Affordability is checked only after the player confirms the prompt; gold is
                // taken later in OpenBox.
                if (CheckIsCanBribe())
                {
                    OpenBoxPlayEffect();
                    // OpenBox runs 2 seconds later from OnUpdate, giving the effect and box
                    // animation time to play before the result.
                    m_open_box_effect_time = 2f;
                }
                else
                {
                    TipsWindow.ShowTips(Utility.GetWordString(70), string.Empty, 2);
                }
            });
        }
        else if (path == "btn_equip")//装备
        {
            // The window is only hidden, not closed, so the cards and selection stay when the
            // package window returns to it.
            Visible(false);
            SingletonWindow<MainPackageWindow>.Get().Open();
        }
        else if (path == "btn_advert")//!广告按钮
        {
            // While the advert cooldown runs, a bubble is shown instead.
            if (m_adv_challenge_cd_time > 0f)
            {
                AwardManage.instance.ShowBubble(Utility.GetWordString(44));
                return;
            }

            // The advert plays only when AdvMgr reports the chest reward as available; its reward
            // reaches this window through RefreshChallengeAdvReward.
            if (Singleton<AdvMgr>.instance.GetReward(AdvMgr.CHESTADVINDEX))
                Singleton<AdvMgr>.instance.PlayAdv(AdvMgr.CHESTADVINDEX);
        }
        else if (path == "btn_recharge")//充值
        {
            // This window is stored as PreWindow before hiding, so the recharge flow can return to
            // it.
            SingletonMonoBehavior<WindowManager>.instance.PreWindow = this;
            Visible(false);
            ChallengeDataManage.instance.OpenRechargeWindow();
        }
        else
        {
            // Any other click is matched against the card buttons; the first card clicked becomes
            // the selection.
            for (int i = 0; i < m_btn_list.Count; i++)
            {
                if (m_btn_list[i].btnObj == gameObj)
                {
                    // Once a challenge is selected, further card clicks do nothing until ResetCard
                    // clears the selection.
                    if (ChallengeDataManage.instance.CurChallengeData != null) return;//已经选择
                    if (mStartOutDeck) return;
                    ChallengeDataManage.instance.CurChallengeData = m_btn_list[i].challengeInfo;
                    FMOD_StudioSystem.instance.PlayOneShot(ChallengeDataManage.instance.CurChallengeData.openCardSound, mWindowObject.transform.position);
                    // Press scaling is turned off before the tween in SetScale enlarges the picked
                    // card.
                    EnableAutoScale(false);
                    SetScale(m_btn_list[i].btnObj);
                    // Starts the reveal: after about 0.2 s OnUpdate turns this card face up and
                    // shows its panel.
                    m_select_deck_time = 2f;
                    m_selectTarget = m_btn_list[i];
                    // The shuffle animator is turned off, and the animator on the card's parent
                    // slot is enabled and rebound, so that slot's animation starts from its first
                    // frame.
                    m_shuffle_card_animator.enabled = false;
                    Animator animtor_itmes = gameObj.transform.parent.transform.GetComponent<Animator>();
                    animtor_itmes.enabled = true;
                    animtor_itmes.Rebind();
                }
            }
        }
    }


    /// <summary>
    /// Resolves a bought or advert box. Gold is taken only when useGold is true, the default used
    /// by the timed call from OnUpdate. RefreshChallengeAdvReward passes false, so an advert reward
    /// costs nothing. The special event, box attribute and award calculation then run in that order
    /// before the result tips.
    /// </summary>
    public void OpenBox(bool useGold = true)
    {
        if (useGold)
        {
            ChallengeDataManage.instance.SingleCumulativeGold -=(int)ChallengeDataManage.instance.CurChallengeData.costItemDt.count;
            AwardManage.instance.ShowBubble(Utility.GetWordString(22, (int)ChallengeDataManage.instance.CurChallengeData.costItemDt.count, Utility.GetWordString(29)));
        }
        // The shuffle animator is returned to its default pose before the result.
        ResetAnimator();
        ChallengeDataManage.instance.SpecialEvent(ChallengeDataManage.instance.CurChallengeData);
        ChallengeDataManage.instance.OpenBoxAttribute();
        ChallengeDataManage.instance.CalculateCurGetAward(false);

        ChallengeDataManage.instance.ShowTips();
    }

    /// <summary>
    /// True when run gold is at least the cost: gold 100 with cost 100 is true, gold 99 is false.
    /// </summary>
    bool CheckIsCanBribe()
    {
        if (ChallengeDataManage.instance.SingleCumulativeGold >= ChallengeDataManage.instance.CurChallengeData.costItemDt.count)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Type 1 shows the fight panel and type 2 the box panel. Any other type shows neither, yet is
    /// still filled as a box by OnRefreshBox.
    /// </summary>
    void RefreshCurSelect(data_Challenge info)
    {
        m_panel_fight.SetActive(info.type == 1);
        m_panel_box.SetActive(info.type == 2);

        // Panel contents are filled after the matching panel is activated.
        if (info.type == 1)
            OnRefresh(info);
        else
            OnRefreshBox(info);
    }

    /// <summary>
    /// Fills the fight panel from the challenge row and its monster. The monster's characterType
    /// picks the quality and difficulty art, and its prestigeType picks the fame texture.
    /// </summary>
    void OnRefresh(data_Challenge info)
    {
        data_Monster mdt = data_MonsterManager.instance.Find(info.typeTargetID);
        UILabel lab_stunt_name = Utility.FindNode<UILabel>(m_panel_fight, "Panel_lab/stunt/lab_stunt_name");
        lab_stunt_name.text = Utility.GetWordString(info.nameIndex);
        UILabel lab_stunt = Utility.FindNode<UILabel>(m_panel_fight, "Panel_lab/stunt/lab_stunt");
        // Text tables hold a literal backslash-n, so it is turned into a real line break for
        // display.
        lab_stunt.text = Utility.GetWordString(info.infoIndex).Replace("\\n", "\n");
        UITexture tex_fame = Utility.FindNode<UITexture>(m_panel_fight, "show/tex_fame");
        Utility.SetUITex(tex_fame, "mingsheng" + mdt.prestigeType, false);
        UILabel lab_character = Utility.FindNode<UILabel>(m_panel_fight, "character/lab_character");
        lab_character.text = ChallengeDataManage.instance.GetCharacterStr(mdt.characterType);
        UISprite sp_character = Utility.FindNode<UISprite>(m_panel_fight, "character/Sprite");
        sp_character.spriteName = "diff_" + mdt.characterType;
        UILabel money = Utility.FindNode<UILabel>(m_panel_fight, "btn_bribe/lab_money");
        money.text = string.Format("X {0}", info.costItemDt.count);

        UITexture bg = Utility.FindNode<UITexture>(m_panel_fight, "map/Texture");
        Utility.SetUITex(bg, info.fightScnIcon, false);

        UILabel lab_name = Utility.FindNode<UILabel>(m_panel_fight, "map/lab_map_name");
        lab_name.text = Utility.GetWordString(SceneBaseManager.instance.Find(info.fightSceneID).nameIndex);
        // Places the two marker sprites on either side of the centred map name, 5 units away from
        // its edges.
        SetFlagPosition("Panel_fight/map/spr_dian", "Panel_fight/map/spr_dian2", "Panel_fight/map/lab_map_name", 5, 2);

        UITexture tex_role = Utility.FindNode<UITexture>(m_panel_fight, "show/tex_role");
        Utility.SetUITex(tex_role, info.iconDt.icon, false);
        UITexture tex_quality = Utility.FindNode<UITexture>(m_panel_fight, "show/tex_quality");
        tex_quality.gameObject.SetActive(true);
        Utility.SetUITex(tex_quality, "c_quality_" + mdt.characterType, false);

        UITexture tex_fame_2 = Utility.FindNode<UITexture>(m_panel_fight, "show/tex_fame");
        Utility.SetUITex(tex_fame_2, "mingsheng" + mdt.prestigeType, false);

        // The rewards are the AllAwardDic entry whose key equals this challenge's iD; with no
        // match the list stays null and all reward slots are hidden.
        List<AwardManage.awardItemData> listAward = null;
        foreach (KeyValuePair<uint, List<AwardManage.awardItemData>> pair in ChallengeDataManage.instance.AllAwardDic)
        {
            if (pair.Key == info.iD)
            {
                listAward = pair.Value;
            }
        }
        DoUpdateReWardCon(listAward);
    }

    /// <summary>
    /// Shows a reward list in the pooled slots. Extra slots are hidden, missing slots are cloned,
    /// and each shown slot gets the item's icon and an "X count" label.
    /// </summary>
    public void DoUpdateReWardCon(List<AwardManage.awardItemData> reWardList)
    {//更新奖励子物体内容
        GameObject moItemObj = null;
        // A null or empty list hides every pooled slot and leaves the pool as it is.
        if (reWardList == null || reWardList.Count <= 0)
        {//初始化清空ui
            for (int i = 0; i < mReWardObjList.Count; i++)
            {
                moItemObj = mReWardObjList[i];
                if (null != moItemObj)
                {
                    moItemObj.SetActive(false);
                }
            }
            return;
        }

        //扩展物体
        int nCount = mReWardObjList.Count;

        // Hides pooled slots beyond the list length, counting down from the end.
        while (nCount > reWardList.Count)
        {
            nCount--;
            mReWardObjList[nCount].SetActive(false);
        }

        // Grows the pool by the shortfall: 2 slots and 5 rewards clone 3 more.
        if (reWardList.Count > mReWardObjList.Count)
        {
            DoAddReWardListUIObj(reWardList.Count - mReWardObjList.Count);
        }

        data_ItemBase tmpItemBase = null;
        UITexture tmpTexture = null;
        UILabel tmpLabel = null;
        // The index guard stops at the pool size if cloning produced fewer slots than rewards.
        for (int i = 0; i < reWardList.Count; i++)
        {
            if (i >= mReWardObjList.Count)
            {
                break;
            }
            moItemObj = mReWardObjList[i];
            if (null == moItemObj)
            {
                continue;
            }
            // A reward whose item id has no item row hides its slot instead of showing an empty
            // one.
            tmpItemBase = data_ItemBaseManager.instance.Find(reWardList[i].m_ItemID);
            if (tmpItemBase == null)
            {
                moItemObj.SetActive(false);
                continue;
            }
            moItemObj.SetActive(true);
            tmpTexture = Utility.FindNode<UITexture>(moItemObj, "tex_award_icon");
            if (null != tmpTexture)
            {
                Utility.SetUITex(tmpTexture, tmpItemBase.icon, false);
            }

            tmpLabel = Utility.FindNode<UILabel>(moItemObj, "lab_award");
            if (null != tmpLabel)
            {
                tmpLabel.text = string.Format("X {0}", reWardList[i].m_Count);
            }
        }
    }

    /// <summary>
    /// Same pooling as DoAddCountPanelEquipListObj, for the fight panel's award grid. The template
    /// "award_item" is kept hidden and only its clones are shown.
    /// </summary>
    private void DoAddReWardListUIObj(int num = 0)
    {
        if (num <= 0)
        {
            return;
        }

        GameObject moObj_Item = GetComponent("Panel_fight/Panel_lab/award/grid/award_item");
        moObj_Item.SetActive(false);

        GameObject moObj_Grid = moObj_Item.transform.parent.gameObject;
        GameObject moObj_Clone_Item;
        for (int i = 0; i < num; i++)
        {
            moObj_Clone_Item = GameObject.Instantiate(moObj_Item) as GameObject;
            moObj_Clone_Item.SetActive(true);

            Utility.SetIdentityChild(moObj_Grid, moObj_Clone_Item);
            mReWardObjList.Add(moObj_Clone_Item);
            // The grid is repositioned after each clone, lining up the new slot with the others.
            moObj_Grid.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// Clears the textures on the role and fame images of the fight panel when the window is
    /// destroyed.
    /// </summary>
    protected override void OnDestory()
    {
        UITexture tex_role = Utility.FindNode<UITexture>(m_panel_fight, "show/tex_role");
        if (tex_role != null) tex_role.mainTexture = null;
        UITexture tex_fame = Utility.FindNode<UITexture>(m_panel_fight, "show/tex_fame");
        if (tex_fame != null) tex_fame.mainTexture = null;
    }


    /// <summary>
    /// 刷新当前宝箱info
    /// </summary>
    void OnRefreshBox(data_Challenge info)
    {
        // Fills the box panel. Item data for typeTargetID gives the quality art and the interface
        // model, and the previous box model is destroyed before a new one loads.
        UILabel lab_tips = Utility.FindNode<UILabel>(m_panel_box, "box_show/lab_tips");
        lab_tips.text = Utility.GetWordString(info.nameIndex).Replace("\\n", "\n");
        UILabel money = Utility.FindNode<UILabel>(m_panel_box, "btn_open/lab_money");
        money.text = string.Format("X {0}", info.costItemDt.count);
        UILabel des = Utility.FindNode<UILabel>(m_panel_box, "box_show/des");
        des.text = Utility.GetWordString(info.infoIndex).Replace("\\n", "\n");

        UITexture tex_role = Utility.FindNode<UITexture>(m_panel_box, "box_show/tex_role");
        Utility.SetUITex(tex_role, info.iconDt.icon, false);
        UITexture tex_quality = Utility.FindNode<UITexture>(m_panel_box, "box_show/tex_quality");
        // Built from typeTargetID each refresh, to read quality and the model prefab name.
        Item toy = new Item(info.typeTargetID);
        Utility.SetUITex(tex_quality, "c_quality_" + toy.quality, false);

        if (m_box_model != null) GameObject.Destroy(m_box_model);
        GameObject modelNode = Utility.FindNode(m_panel_box, "box_show/boxNode/modelNode");

        // The model loads by callback. It is put on the unit layer and parented under modelNode,
        // and only then becomes m_box_model, which OpenBoxPlayEffect animates.
        ResourceCenter.instance.LoadPrefab(toy.InterfaceModel, model =>
        {
            Utility.SetObjectLayer(model, GameDef.UNIT_LAYER);
            Utility.SetIdentityChild(modelNode, model);
            m_box_model = model;
            return;
        });
        
    }

    /// <summary>
    /// Plays the open-box sound, every particle system under the box effect node, and the box
    /// model's animator from layer 0. Each part is skipped when its object is missing.
    /// </summary>
    private void OpenBoxPlayEffect()
    {
        FMOD_StudioSystem.instance.PlayOneShot(ChallengeDataManage.instance.CurChallengeData.openBoxSound, mWindowObject.transform.position);
        if (_boxFxGo)
        {
            // Child particle systems include the root's own, and each is started separately.
            ParticleSystem[] pss = _boxFxGo.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in pss)
                if (ps) ps.Play();
        }

        if (m_box_model)
        {
            Animator anim = m_box_model.GetComponent<Animator>();
            anim.enabled = true;
            anim.Play(0);
        }
    }
    /// <summary>
    /// 重置卡牌
    /// </summary>
    public void ResetCard()
    {
        // Deals a new set of cards. The selection and shuffle counters are cleared, the manager
        // builds a new random challenge list, and its face and back icons load through _loader2.
        // When loading completes the cards are rebuilt, and with no selection CloneBtn starts a
        // new shuffle.
        ChallengeDataManage.instance.CurChallengeData = null;
        mStartOutDeck = false;
        mTimes = 0f;
        mFanPai = 0;
        mRandom = 0;
        mStartPlaySoundTime = 0;

        // The old list is cleared before RandomChallengeDatas fills it again.
        ChallengeDataManage.instance.ChallengeDataList.Clear();
        ChallengeDataManage.instance.RandomChallengeDatas();

        // Reset drops anything queued by an earlier ResetCard before the new icons are pushed;
        // null rows are skipped.
        _loader2.Reset();
        for (int i = 0; i < ChallengeDataManage.instance.ChallengeDataList.Count; i++)
        {
            data_Challenge data = ChallengeDataManage.instance.ChallengeDataList[i];
            if (data == null) continue;
            _loader2.Push(data.iconDt.icon);
            _loader2.Push(data.iconDt.deficon);
        }

        // The selection is cleared again inside the callback, so a pick made while icons loaded
        // cannot survive into the new cards.
        _loader2.CompletedCallBack = () =>
        {
            ChallengeDataManage.instance.CurChallengeData = null;//随机完成后 再进入选择状态
            WinTimes();
            CloneBtn();
            SetHp();
        };
        _loader2.StartDownload();
    }
    /// <summary>
    /// Shows remaining and maximum HP as "remaining/" and "max" labels and fills the bar by their
    /// ratio: 30 of 120 gives a fill of 0.25.
    /// </summary>
    void SetHp()
    {
        float all_hp = 0;
        float less_hp = 0;
        less_hp = ChallengeDataManage.instance.LessAllHp;
        all_hp = ChallengeDataManage.instance.MaxAllHp;
        UILabel lab_hp = GetComponent<UILabel>("back/Panel/lab_hp");
        lab_hp.text = string.Format("{0}/", (int)less_hp);
        UILabel lab_hp2 = GetComponent<UILabel>("back/Panel/lab_hp2");
        lab_hp2.text = string.Format("{0}", (int)all_hp);
        UISprite sp_xuetiao = GetComponent<UISprite>("back/Panel/sp_xuetiao");
        sp_xuetiao.fillAmount = less_hp / all_hp;
    }
    /// <summary>
    /// Updates the win streak, best record and run gold labels. It also moves the best value so it
    /// follows the record label's current text width.
    /// </summary>
    void WinTimes()
    {
        UILabel time = Utility.FindNode<UILabel>(WindowObject, "Panel_now/lab_1");
        time.text = ChallengeDataManage.instance.winningStreakCount.ToString();
        UILabel record = Utility.FindNode<UILabel>(WindowObject, "Panel_best/lab_2");
        record.text = Utility.GetWordString(1006);
        UILabel value = Utility.FindNode<UILabel>(WindowObject, "Panel_best/lab_best");
        value.text = UserMgr.instance.CurrentUser.MaxWinTimes.ToString();
        GameObject best = GetComponent("Panel_best/lab_best");
        GameObject info = GetComponent("Panel_best/lab_2");
        // New x = record label x + record width + half the value width + 10: with x 0, record
        // width 80 and value width 40, the value centre lands at 110.
        best.transform.localPosition = new Vector3(info.transform.localPosition.x + record.width + value.width / 2 + 10, best.transform.localPosition.y);//文字的长度变化
        UILabel all_hp = GetComponent<UILabel>("back/btn_recharge/all_gold_lab");
        UILabel label_gold = GetComponent<UILabel>("lab_short_time_gold");
        label_gold.text = string.Format("X {0}", ChallengeDataManage.instance.SingleCumulativeGold);

        RefreshHunShi();
    }

    /// <summary>
    /// Shows the user's total currency, refreshed on open, on visibility changes and from outside
    /// this class.
    /// </summary>
    public void RefreshHunShi()
    {
        GetComponent<UILabel>("all_gold_lab").text = string.Format("X {0}", UserMgr.instance.CurrentUser.Currency);
    }

    /// <summary>
    /// Showing the window refreshes HP and flips every card image horizontally; hiding it only
    /// stops the shuffle animator.
    /// </summary>
    protected override void OnVisible(bool isShow)
    {
        if (isShow)
        {
            SetHp();
            ChangeCardFlip(false);
        }
        else
        {
            m_shuffle_card_animator.enabled = false;
        }
        RefreshHunShi();
        base.OnVisible(isShow);
    }


    /// <summary>
    /// 打开窗口，传递数据
    /// </summary>
    protected override void OnOpen(params object[] Parameters)
    {
        // Opens in one of three ways. After a revive, the cards are rebuilt at once with the saved
        // selection. In the exception state that is not showing a revive, icons load and then the
        // saved selection is restored, or new cards are dealt. Otherwise icons load and the cards
        // are rebuilt. The common steps after the branches run right away, before any icon load
        // finishes.
        base.OnOpen(Parameters);

        // With a cooldown of 0, the countdown label and its second background are hidden; the
        // first background is hidden in every case.
        m_adv_challenge_cd_time = Singleton<AdvMgr>.instance.GetCDTime(AdvMgr.CHESTADVINDEX);
        if (m_lab_adv_challenge_cd != null)
        {
            m_obj1_adv_challenge_cd.SetActive(false);
            m_obj2_adv_challenge_cd.SetActive(m_adv_challenge_cd_time > 0.0f);
            m_lab_adv_challenge_cd.gameObject.SetActive(m_adv_challenge_cd_time > 0.0f);
        }

        // ReviveMode rebuilds the cards without starting a shuffle, and the Revive flag is cleared
        // so the next open takes a normal branch.
        if (ChallengeDataManage.instance.Revive)//处理复活后的信息
        {
            ReviveMode();
            WinTimes();
            SetHp();
            ChallengeDataManage.instance.Revive = false;
        }
        else if (UserMgr.instance.CurrentUser.UserData.ChallengeModeleData != null && UserMgr.instance.CurrentUser.UserData.ChallengeModeleData.IsException && !ChallengeDataManage.instance.IsShowRevive)
        {
            //退出游戏
            _loader1.Reset();
            for (int i = 0; i < ChallengeDataManage.instance.ChallengeDataList.Count; i++)
            {
                data_Challenge data = ChallengeDataManage.instance.ChallengeDataList[i];
                if (data == null) continue;
                _loader1.Push(data.iconDt.icon);
                _loader1.Push(data.iconDt.deficon);
            }

            // A saved selection is shown again without a shuffle. Without one, ResetCard deals a
            // new set, which loads through _loader2 after this load.
            _loader1.CompletedCallBack = () =>
            {
                SetHp();
                if(ChallengeDataManage.instance.CurChallengeData!=null)
                {
                    WinTimes();
                    CloneBtn();
                    RefreshCurSelect(ChallengeDataManage.instance.CurChallengeData);
                }
                else
                {
                    ResetCard();
                }
                return;

            };
            _loader1.StartDownload();
        }
        else
        {
            //其他情况
            _loader1.Reset();
            for (int i = 0; i < ChallengeDataManage.instance.ChallengeDataList.Count; i++)
            {
                data_Challenge data = ChallengeDataManage.instance.ChallengeDataList[i];
                if (data == null) continue;
                _loader1.Push(data.iconDt.icon);
                _loader1.Push(data.iconDt.deficon);
            }

            // In the normal case CloneBtn itself decides whether to shuffle, based on whether a
            // challenge is already selected.
            _loader1.CompletedCallBack = () =>
            {
                WinTimes();
                CloneBtn();
                SetHp();
                return;
            };
            _loader1.StartDownload();
        }

        // MaxCountEnvent runs after the cards are queued; when the run has hit its maximum it
        // opens the loss settlement panel at once.
        NoticeMgr.instance.PlayKTplayLink(NoticeMgr.EnoticeType.on_challenge);

        SetPlayerHead();
        ComeInSound();
        MaxCountEnvent();
        RefreshHunShi();
    }


    /// <summary>
    /// Sets the head image from the challenge role row of the current role; with no row, the image
    /// is left unchanged.
    /// </summary>
    void SetPlayerHead()
    {
        data_ChallengeRole roleData = data_ChallengeRoleManager.instance.Find(UserMgr.instance.CurRole.RoleID);
        if (roleData == null) return;
        UITexture back_head = GetComponent<UITexture>("back/tex_role");
        Utility.SetUITex(back_head, roleData.storyRoleIcon, false);
    }
    /// <summary>
    /// 改变卡片翻转类型和坐标
    /// </summary>
    void ChangeCardFlip(bool isNormal)
    {
        // false flips each card image horizontally, true restores it; every card's "Texture" child
        // is affected.
        for (int i = 0; i < m_btn_list.Count; i++)
        {
            UITexture tex = Utility.FindNode<UITexture>(m_btn_list[i].btnObj, "Texture");
            tex.flip = isNormal ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;
        }
    }

    /// <summary>
    /// Rebuilds the cards after a revive, like CloneBtn, but without a shuffle. Old buttons are
    /// reused in reverse order, and cards sit in a row under the template's parent, not in the slot
    /// nodes. The saved selection is enlarged and revealed again.
    /// </summary>
    void ReviveMode()
    {
        m_panel_fight.SetActive(false);
        m_panel_box.SetActive(false);
        GameObject go = GetComponent("Panel_close/template_btn");

        // Card spacing comes from the back sprite width minus 30, plus a 10 gap: a width of 150
        // gives a step of 130, so card 2 sits 260 right of the template.
        int firstX = Utility.FindNode<UISprite>(go, "spr_back").width - 30;
        go.SetActive(false);

        int Count = m_btn_list.Count;
        List<GameObject> list = new List<GameObject>();
        EnableAutoScale(true);
        // Old buttons are collected from the end of the list, so the last old card is reused for
        // index 0.
        while (Count > 0)
        {
            Count--;
            m_btn_list[Count].btnObj.SetActive(false);
            list.Add(m_btn_list[Count].btnObj);
        }
        m_btn_list.Clear();
        for (int i = 0; i < ChallengeDataManage.instance.ChallengeDataList.Count; i++)
        {
            GameObject obj;
            if (i < list.Count)
            {
                obj = list[i];
            }
            else
            {
                obj = GameObject.Instantiate(go) as GameObject;
            }
            obj.SetActive(true);
            obj.name = "template_btn_" + i;
            Utility.SetIdentityChild(go.transform.parent.gameObject, obj);

            // Cards are placed along x only; y comes from the template and z is 0.
            Vector3 pos = new Vector3(go.transform.localPosition.x + i * (firstX + 10), go.transform.localPosition.y, 0);
            obj.transform.localPosition = pos;

            data_Challenge info = ChallengeDataManage.instance.ChallengeDataList[i];
            BtnInfo moInfo = new BtnInfo();
            moInfo.btnObj = obj;
            moInfo.challengeInfo = info;
            m_btn_list.Add(moInfo);

            Refresh(obj, ChallengeDataManage.instance.ChallengeDataList[i]);

            // The centre position is that of card Count / 2: index 1 of 3 cards, index 2 of 4.
            if (i == ChallengeDataManage.instance.ChallengeDataList.Count / 2)
            {
                m_center_pos = pos;
            }
        }

        // The saved selection is found by reference among the rebuilt cards. Its reveal delay of 1
        // is already below 1.8, so on the next frame OnUpdate only refreshes its panel and does
        // not set its icon again.
        if (ChallengeDataManage.instance.CurChallengeData != null)
        {
            for (int i = 0; i < m_btn_list.Count; i++)
            {
                if (ChallengeDataManage.instance.CurChallengeData == m_btn_list[i].challengeInfo)//当前翻卡就好
                {
                    RefreshCurSelect(m_btn_list[i].challengeInfo);
                    EnableAutoScale(false);
                    SetScale(m_btn_list[i].btnObj);
                    m_select_deck_time = 1f;
                    m_selectTarget = m_btn_list[i];
                }
            }
        }
        else
        {
            SingletonMonoBehavior<Logger>.instance.Error("没有保存上一次选择的角色!!!\n");
        }
    }

    /// <summary>
    /// Builds the card buttons for the current challenge list. Old buttons are reused and clones of
    /// the hidden template added as needed, and card i is parented under slot i. Each card is
    /// registered for clicks and drawn face up. With no selection, the shuffle starts.
    /// </summary>
    void CloneBtn()
    {
        m_panel_fight.SetActive(false);
        m_panel_box.SetActive(false);
        GameObject go = GetComponent("Panel_close/template_btn");

        // Same spacing rule as ReviveMode; here it only sets m_center_pos, because the slot nodes
        // decide where cards appear.
        int firstX = Utility.FindNode<UISprite>(go, "spr_back").width - 30;
        go.SetActive(false);

        int Count = m_btn_list.Count;

        // The pooled list holds the old buttons only during this call and goes back to the pool at
        // the end.
        List<GameObject> deleteList = ListPool<GameObject>.Get();

        EnableAutoScale(true);
        while (Count > 0)
        {
            Count--;
            m_btn_list[Count].btnObj.SetActive(false);
            deleteList.Add(m_btn_list[Count].btnObj);
        }
        m_btn_list.Clear();
        for (int i = 0; i < ChallengeDataManage.instance.ChallengeDataList.Count; i++)
        {
            GameObject obj;
            if (i < deleteList.Count)
            {
                obj = deleteList[i];
            }
            else
            {
                obj = GameObject.Instantiate(go) as GameObject;
            }
            obj.SetActive(true);
            obj.name = "template_btn_" + i;
            // Card i needs slot i, so the challenge list may hold at most as many entries as
            // m_pos_list.
            Utility.SetIdentityChild(m_pos_list[i], obj);

            Vector3 pos = new Vector3(go.transform.localPosition.x + i * (firstX + 10), go.transform.localPosition.y, 0);
            // The name set above must match this registered path for OnClick to receive the card's
            // clicks.
            RegisterComponent("template_btn_" + i);

            BtnInfo moInfo = new BtnInfo();
            moInfo.btnObj = obj;
            moInfo.challengeInfo = ChallengeDataManage.instance.ChallengeDataList[i];
            m_btn_list.Add(moInfo);

            Refresh(obj, ChallengeDataManage.instance.ChallengeDataList[i]);
            // With no selection, the shuffle flag is set and the animation started; this repeats
            // for each card, so the animation is restarted each time.
            if (ChallengeDataManage.instance.CurChallengeData == null)
            {
                mStartOutDeck = true;
                PlayAnimator();
            }
            if (i == ChallengeDataManage.instance.ChallengeDataList.Count / 2)
            {
                m_center_pos = pos;
            }
        }

        ListPool<GameObject>.Release(deleteList);
    }

    /// <summary>
    /// Draws a card face up. Quality art comes from the monster's characterType for fight cards
    /// (type 1), and from the item's quality for every other type.
    /// </summary>
    void Refresh(GameObject go, data_Challenge data)
    {
        UITexture bg = Utility.FindNode<UITexture>(go, "Texture");
        bg.flip = UIBasicSprite.Flip.Nothing;
        Utility.SetUITex(bg, data.iconDt.icon, false);

        int color = 0;
        UITexture tex = Utility.FindNode<UITexture>(go, "spr_quality");
        if (data.type == 1)
        {
            data_Monster monster = data_MonsterManager.instance.Find(data.typeTargetID);
            color = monster.characterType;
        }
        else
        {
            data_ItemBase item = data_ItemBaseManager.instance.Find(data.typeTargetID);
            color = item.quality;
        }
        tex.gameObject.SetActive(true);
        Utility.SetUITex(tex, "c_quality_" + color, false);
    }

    void AddTween(GameObject obj, Vector3 pos)
    {
        TweenPosition.Begin(obj, 0.5f, pos);
    }

    /// <summary>
    /// Enlarges the picked card by 10% over 0.3 s, from scale 1 to 1.1. It raises every widget
    /// under it, inactive ones included, by 15 depth so the card draws above its neighbours.
    /// </summary>
    void SetScale(GameObject obj)
    {
        TweenScale.Begin(obj, 0.3f, obj.transform.localScale * 1.1f);
        UIWidget[] uis = obj.GetComponentsInChildren<UIWidget>(true);

        for (int i = 0; i < uis.Length; i++)
        {
            uis[i].depth += 15;
        }
    }

    /// <summary>
    /// Turns press scaling on or off for every card; CloneBtn and ReviveMode turn it on, and
    /// picking a card turns it off.
    /// </summary>
    void EnableAutoScale(bool isEnable)
    {
        for (int i = 0; i < m_btn_list.Count; i++)
        {
            m_btn_list[i].btnObj.GetComponent<UIButtonScale>().enabled = isEnable;
        }
    }

    /// <summary>
    /// true shows each card's back icon and hides its quality art; false shows the face icon and
    /// quality art.
    /// </summary>
    void SetCardIcon(bool back)
    { 
        for (int i = 0; i < m_btn_list.Count; i++)
        {
            UITexture bg = Utility.FindNode<UITexture>(m_btn_list[i].btnObj, "Texture");
            if (back)
            {
                Utility.SetUITex(bg, m_btn_list[i].challengeInfo.iconDt.deficon, false);
                Utility.FindNode(m_btn_list[i].btnObj, "spr_quality").SetActive(false);
            }
            else
            {
                Utility.SetUITex(bg, m_btn_list[i].challengeInfo.iconDt.icon, false);
                Utility.FindNode(m_btn_list[i].btnObj, "spr_quality").SetActive(true);
            }

        }
    }

    /// <summary>
    /// Turns only the selected card face up during the reveal, leaving the others on their backs.
    /// </summary>
    void OpenCurSelectCardAndSetIcon()
    {
        UITexture bg = Utility.FindNode<UITexture>(m_selectTarget.btnObj, "Texture");
        Utility.SetUITex(bg, m_selectTarget.challengeInfo.iconDt.icon, false);
        Utility.FindNode(m_selectTarget.btnObj, "spr_quality").SetActive(true);
    }

    /// <summary>
    /// Swaps the selected card with the card standing at m_center_pos using 0.3 s tweens. The
    /// centre card is found by exact position equality; if none matches, only the selected card
    /// moves.
    /// </summary>
    void ChangePos()
    {
        GameObject destNode = null;
        for (int i = 0; i < m_btn_list.Count; i++)
        {
            if (m_btn_list[i].btnObj.transform.localPosition == m_center_pos)
            {
                destNode = m_btn_list[i].btnObj;
            }
        }
        // The selected card's position is captured before its tween starts, so the other card
        // moves to where it was.
        Vector3 olod = m_selectTarget.btnObj.transform.localPosition;
        TweenPosition.Begin(m_selectTarget.btnObj, 0.3f, m_center_pos);
        if (destNode != null)
        {
            TweenPosition.Begin(destNode, 0.3f, olod);
        }
    }

    void FlipCARDS(bool back)
    {
    }

    /// <summary>
    /// Called each frame while the shuffle runs. Past 1.1 s the shuffle sound plays, past 1.5 s all
    /// cards turn face down, and past 2 s the cards are shuffled among the slots. Each of these
    /// happens once, on the frame its counter reaches 1. Past 3 s the cards return to normal scale
    /// and the shuffle ends.
    /// </summary>
    void ShuffleDeck()
    {
        //洗牌
        if (!mStartOutDeck) return;
        // At 60 frames per second, the first frame after 1.1 s makes the counter 1 and plays the
        // sound; on the next frame it is 2, so the sound is not repeated.
        if (mTimes > 1.1)
            mStartPlaySoundTime++;

        if (mStartPlaySoundTime == 1)
        {
            ShuffleSound();
        }

        if (mTimes > 1.5f)
        {
            mFanPai++;
        }

        if (mFanPai == 1)
        {
            SetCardIcon(true);
        }
        if (mTimes > 2f)
        {
            mRandom++;
        }
        if (mRandom == 1)
        {
            RandomPos();
        }

        //弹出洗牌
        if (mTimes > 3)
        {
            // Scale is reset because the shuffle animation may have left the cards scaled;
            // clearing the flag lets clicks through again.
            for (int i = 0; i < m_btn_list.Count; i++)
            {
                m_btn_list[i].btnObj.transform.localScale = Vector3.one;
            }
            mStartOutDeck = false;
            mTimes = 0;
        }
    }

    /// <summary>
    /// Runs one random swap per card. The swap moves a randomly chosen card into a slot node and
    /// moves that slot's first child back to where the card was, so every slot keeps one card.
    /// </summary>
    void RandomPos()//卡牌UI 进行随机
    {
        for (int i = 0; i < m_btn_list.Count; i++)
        {
            // The same card can be chosen more than once in a pass.
            int Index = UnityEngine.Random.Range(0, m_btn_list.Count);

            for (int j = 0; j < m_pos_list.Count; j++)
            {
                // The first slot that passes this parent check is used for the swap, and then the
                // search for this pass stops.
                if (m_btn_list[Index].btnObj.transform.parent != m_pos_list[j])
                {
                    Utility.SetIdentityChild(m_btn_list[Index].btnObj.transform.parent.gameObject, m_pos_list[j].transform.GetChild(0).gameObject);
                    Utility.SetIdentityChild(m_pos_list[j], m_btn_list[Index].btnObj);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Turns the card images back to normal, then starts the named shuffle animation on the enabled
    /// animator.
    /// </summary>
    void PlayAnimator()
    {
        ChangeCardFlip(true);
        m_shuffle_card_animator.enabled = true;
        m_shuffle_card_animator.Play("effect_ui_animation_qiepai");
    }

    /// <summary>
    /// Disabling the animator and rebinding it puts the animated objects back in their default
    /// pose.
    /// </summary>
    void ResetAnimator()
    {
        m_shuffle_card_animator.enabled = false;
        if (!m_shuffle_card_animator.enabled)
            m_shuffle_card_animator.Rebind();
    }

    List<int> indexList = new List<int>();
    /// <summary>
    /// Picks an index other than i among 0, 1 and 2, each with an even chance from a roll of 0 to
    /// 9. If the pick is in indexList it tries the other one, and if both are taken it returns i.
    /// For i = 0 and a roll of 7 it picks 1; with 1 taken it gives 2; with 2 also taken it gives 0.
    /// Any i outside 0..2 returns 0. The result is added to the list if it is new.
    /// </summary>
    int RandIndex(int i, List<int> indexList)
    {
        int rand = UnityEngine.Random.Range(0, 10);
        int result = 0;

        if (i == 0)
        {
            result = rand >= 5 ? 1 : 2;

            if (indexList.Contains(result))
            {
                result = result == 1 ? 2 : 1;

                if (indexList.Contains(result))
                {
                    result = i;
                }
            }
        }
        else if (i == 1)
        {
            result = rand >= 5 ? 0 : 2;

            if (indexList.Contains(result))
            {
                result = result == 0 ? 2 : 0;

                if (indexList.Contains(result))
                {
                    result = i;
                }
            }
        }
        else if (i == 2)
        {
            result = rand >= 5 ? 0 : 1;

            if (indexList.Contains(result))
            {
                result = result == 0 ? 1 : 0;

                if (indexList.Contains(result))
                {
                    result = i;
                }
            }
        }

        if (!indexList.Contains(result))
        {
            indexList.Add(result);
        }

        return result;
    }

    /// <summary>
    /// Drives all timed behaviour: the icon loaders, the shuffle, the delayed reveal of a picked
    /// card, the advert cooldown label and the delayed box opening.
    /// </summary>
    protected override void OnUpdate(float deltaTime)
    {
        // The loaders are advanced here, so their completion callbacks need this window to keep
        // updating.
        _loader1.Update();
        _loader2.Update();
        if (mStartOutDeck)
        {
            mTimes += deltaTime;
            ShuffleDeck();
        }
        // Starting from 2, the first frame below 1.8 both reveals the card and refreshes its
        // panel. The countdown is then zeroed, so the reveal happens once.
        if (m_select_deck_time > 0f)
        {
            m_select_deck_time -= deltaTime;
            if (m_select_deck_time < 1.8f && m_select_deck_time > 1.5f)
            {
                OpenCurSelectCardAndSetIcon();
            }
            if (m_select_deck_time < 1.8f)
            {
                RefreshCurSelect(m_selectTarget.challengeInfo);
                m_select_deck_time = 0;
            }
        }

        // Counts the advert cooldown down, showing the time left each frame. At zero it hides the
        // label and both backgrounds.
        if (m_adv_challenge_cd_time > 0f)
        {
            m_adv_challenge_cd_time -= deltaTime;
            if (m_adv_challenge_cd_time <= 0f)
            {
                m_adv_challenge_cd_time = 0f;
                m_lab_adv_challenge_cd.gameObject.SetActive(false);
                m_obj1_adv_challenge_cd.SetActive(false);
                m_obj2_adv_challenge_cd.SetActive(false);
            }
            else
            {
                m_lab_adv_challenge_cd.text = Utility.FormatTime(m_adv_challenge_cd_time, Utility.FormatTimeFlags.All);
                m_obj1_adv_challenge_cd.SetActive(false);
                m_obj2_adv_challenge_cd.SetActive(true);
            }
        }

        // Fires OpenBox with gold deduction once the 2 s delay set by the open button drops below
        // zero.
        if (m_open_box_effect_time > 0f)
        {
            m_open_box_effect_time -= deltaTime;
            if (m_open_box_effect_time < 0.0f)
                OpenBox();
        }
    }

    /// <summary>
    /// Reward path for the chest advert. The cooldown display is refreshed from AdvMgr, then the
    /// box opens without taking gold.
    /// </summary>
    public void RefreshChallengeAdvReward(int index)
    {
        m_adv_challenge_cd_time = Singleton<AdvMgr>.instance.GetCDTime(AdvMgr.CHESTADVINDEX);
        m_lab_adv_challenge_cd.gameObject.SetActive(m_adv_challenge_cd_time > 0.0f);
        m_obj1_adv_challenge_cd.SetActive(false);
        m_obj2_adv_challenge_cd.SetActive(m_adv_challenge_cd_time > 0.0f);

        OpenBox(false);
    }

    /// <summary>
    /// When the manager reports the maximum count, the loss settlement panel opens. That panel's
    /// close button is then hidden, so the player can only confirm and leave.
    /// </summary>
    void MaxCountEnvent()
    {
        bool bo = ChallengeDataManage.instance.IsMaxCount();
        if (bo)
        {
            OpenCountPanel(false, true);
        }
        GetComponent("Panel_count/btn_close").SetActive(!bo);
    }

    /// <summary>
    /// Places two marker sprites beside a text label, iVal units from it. Type 1 treats the label x
    /// as its left edge, type 2 as its centre, type 3 as its right edge. Any other type moves
    /// nothing. Integer halving rounds down.
    /// </summary>
    void SetFlagPosition(string strFlagUIName1 , string strFlagUIName2 , string strTxtUIName , int iVal = 0, int iType = 2)
    {
        GameObject go1 = GetComponent(strFlagUIName1);
        GameObject go2 = GetComponent(strFlagUIName2);
        UISprite sp1 = go1.GetComponent<UISprite>();
        UISprite sp2 = go2.GetComponent<UISprite>();
        if (iType == 1)
        {
            go1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - sp1.width / 2 - iVal, go1.transform.localPosition.y);
            go2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + GetComponent<UILabel>(strTxtUIName).width + sp2.width / 2 + iVal, go2.transform.localPosition.y);
        }
        else if (iType == 2)
        {
            // Centred: label at x 0 with width 100, sprites of width 20 and iVal 10 put the first
            // marker at -70 and the second at 70.
            go1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - GetComponent<UILabel>(strTxtUIName).width / 2 - sp1.width / 2 - iVal, go1.transform.localPosition.y);
            go2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + GetComponent<UILabel>(strTxtUIName).width / 2 + sp2.width / 2 + iVal, go2.transform.localPosition.y);
        }
        else if (iType == 3)
        {
            // Right-anchored: the first marker goes a full label width plus half its own width
            // left of x, and the second sits just right of x.
            go1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - GetComponent<UILabel>(strTxtUIName).width - sp1.width / 2 - iVal, go1.transform.localPosition.y);
            go2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + sp2.width / 2 + iVal, go2.transform.localPosition.y);
        }
    }
}
