/*
 * Runs the main race-activity window: the select scene, the champion popup and five sub-panels,
 * each driven by a helper object created in OnInit. OnOpen hides the sub-panels, fills the award
 * panel, loads the role's display model with its weapon and cloak, shows the points and champion
 * popup, and sets the head icon. OnClick either leaves the window or hides the choose panel and
 * opens a sub-panel. Sub-panels call CloseChildCallBack to restore the view, and OnUpdate ticks
 * the loader and three helpers every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceMainWindow : SingletonWindow<RaceMainWindow>
{
    private GameObject m_main_panel;
    private GameObject m_role_model;//自选模型节点
    private GameObject m_monster_model;//模型
    private GameObject m_choose_panel;
    private GameObject m_champion_panel;
    private UILabel m_champion_name_lab;
    private UISprite m_champion_name_spr;
    private UILabel m_point_lab;//积分文本
    private UISprite m_head_spr;
    private List<GameObject> m_txt_bg_list = new List<GameObject>();//上下背景

    private GameObject m_rule_panel;//规则面板
    private GameObject m_award_panel;//奖励面板
    private GameObject m_team_panel;//队伍面板
    private GameObject m_schedule_panel;//赛程面板
    private GameObject m_vs_panel;//vs面板

    private RaceRuleWindow m_rule_window;
    private RaceAwardWindow m_award_window;
    private RaceTeamWindow m_team_window;
    private RaceScheduleWindow m_schedule_window;
    private RaceVsWindow m_vs_windows;

    private SceneLoader _loader = new SceneLoader();//动态加载物体 

    /// <summary>
    /// OnClick compares against these exact path strings, so a renamed node has to be changed in
    /// both places.
    /// </summary>
    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_close");
        RegisterComponent("btn_exchange");
        RegisterComponent("btn_rule");
        RegisterComponent("btn_start");
        RegisterComponent("btn_saicheng");
        RegisterComponent("Panel_champion/btn_close");
    }
    protected override void OnInit()
    {
        base.OnInit();

        m_main_panel = GetComponent("panel_select_scene");
        m_role_model = GetComponent("choose/monsterNode/modelNode");
        m_point_lab = GetComponent<UILabel>("panel_select_scene/score/txt");
        m_award_panel = GetComponent("panel_select_scene/Panel");
        m_rule_panel = GetComponent("Panel_rule");
        m_choose_panel = GetComponent("choose");
        m_team_panel = GetComponent("team");
        m_schedule_panel = GetComponent("Panel_schedule");
        m_vs_panel = GetComponent("Panel_vs");
        m_head_spr = GetComponent<UISprite>("panel_select_scene/btn_head/head");
        // These three background objects are shown and hidden together by ShowBg.
        m_txt_bg_list.Add(GetComponent("panel_select_scene/tex_bg2"));
        m_txt_bg_list.Add(GetComponent("panel_select_scene/tex_bg3"));
        m_txt_bg_list.Add(GetComponent("panel_select_scene/tex_bg4"));
        m_champion_panel = GetComponent("Panel_champion");
        m_champion_name_lab = GetComponent<UILabel>("Panel_champion/head/lab_name");
        m_champion_name_spr = GetComponent<UISprite>("Panel_champion/head/Sprite");

        // The helpers are created once here. Each one binds to its panel only when its InitPanel
        // is called.
        m_rule_window = new RaceRuleWindow();
        m_award_window = new RaceAwardWindow();
        m_team_window = new RaceTeamWindow();
        m_schedule_window = new RaceScheduleWindow();
        m_vs_windows = new RaceVsWindow();
    }
    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        
        m_vs_panel.SetActive(false);
        m_schedule_panel.SetActive(false);
        m_team_panel.SetActive(false);
        m_rule_panel.SetActive(false);

        // Runs on every open, so the award helper adds three gifts each time. OnClose calls its
        // Close, which empties that list again.
        m_award_window.InitPanel(m_award_panel);

        ShowModel();
        RefreshPoint();
        ShowChampionPanel();

        // data is used without a null check, so FightRoleId must exist in the challenge role
        // table.
        var data = data_ChallengeRoleManager.instance.Find(Singleton<RaceManager>.instance.FightRoleId);
        m_head_spr.spriteName = data.headIcon;
    }
    protected override void OnDestory()
    {
        Utility.Destroy(m_monster_model);

        m_rule_window = null;
        m_txt_bg_list.Clear();
    }
    protected override void OnClick(string path, GameObject gameObj)
    {
        if(path == "btn_close")
        {
            // Closing the window reselects the cached battle role and returns to the challenge
            // select stage.
            Close();
            Singleton<UserMgr>.instance.SelectedBattleRole(Singleton<RaceManager>.instance.CachedRoleID, true, true);
            Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage, true);
        }
        else if(path == "btn_exchange")
        { 
            Singleton<ShopManager>.instance.OpenShopWindow(ShopManager.ShopType.race_shop);
            Close();
        }
        else if(path == "btn_rule")
        {
            m_choose_panel.SetActive(false);
            m_rule_window.InitPanel(m_rule_panel);
            ShowBg(false);
        }
        else if(path == "btn_start")
        {
            // Checks run in this order: activity not open, auto out, race finished (a different
            // bubble for rank 1), then pending fight info. Pending fights open the vs panel with a
            // wait time parsed by int.Parse from global setup row 0, which throws if that text is
            // not an integer. Otherwise the team panel opens.
            if(Global.RaceActivityStage == GameDef.EActivityStage.UnOpen)
            {
                Singleton<AwardManage>.instance.ShowBubble(69);
                return;
            }
            if(Singleton<RaceManager>.instance.IsAutoOut)
            {
                Singleton<AwardManage>.instance.ShowBubble(66);
                return;
            }
            if(Singleton<RaceManager>.instance.IsRaceFinish())
            {
                if(Singleton<RaceManager>.instance.Rank == 1)
                    Singleton<AwardManage>.instance.ShowBubble(64);
                else
                    Singleton<AwardManage>.instance.ShowBubble(66);
                return;
            }
            if (Singleton<RaceManager>.instance.FightInfo.Count > 0)
            {
                m_choose_panel.SetActive(false);
                m_vs_windows.InitPanel(m_vs_panel,int.Parse(data_GlobalSetupManager.instance.Find(0).competitiveModeWaitTime));
            }
            else
            {            
                m_choose_panel.SetActive(false);
                m_team_window.InitPanel(m_team_panel);
            }
        }
        else if (path == "btn_saicheng")
        {
            if (Global.RaceActivityStage == GameDef.EActivityStage.UnOpen)
            {
                Singleton<AwardManage>.instance.ShowBubble(69);
                return;
            }
            // The schedule opens only after the activity is open and RaceTypeData is non-zero.
            if (Singleton<RaceManager>.instance.RaceTypeData == 0)
            {
                Singleton<AwardManage>.instance.ShowBubble(71);
                return;
            }
            ShowBg(false); 
            m_choose_panel.SetActive(false);
            m_schedule_window.InitPanel(m_schedule_panel, 0);
        }
        else if(path == "Panel_champion/btn_close")
        {
            // The choose panel and backgrounds are restored before the champion popup is hidden.
            CloseChildCallBack();
            m_champion_panel.SetActive(false);
        }
    }
    protected override void OnUpdate(float deltaTime)
    {
        // Ticking the loader here is what eventually fires ShowModel's CompletedCallBack. The
        // helpers are ticked whether or not their panels are showing.
        _loader.Update();

        if(m_team_window != null)
            m_team_window.OnUpdate(deltaTime);
        if (m_schedule_window != null)
            m_schedule_window.OnUpdate(deltaTime);
        if (m_vs_windows != null)
            m_vs_windows.OnUpdate(deltaTime);
    }
    /// <summary>
    /// Lets the rule and award helpers release state. The award helper's emptied list lets the next
    /// OnOpen start again from three gifts.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        if (m_rule_window != null)
        {
            m_rule_window.Close();
        }
        if (m_award_window != null)
        {
            m_award_window.Close();
        }
        m_txt_bg_list.Clear();
    }
    /// <summary>
    /// 暂时用挑战模型显示节点来
    /// </summary>
    private void ShowModel()
    {
        // Any model from an earlier open is destroyed before loading, so reopening does not stack
        // models.
        if (m_monster_model != null)
        {
            Utility.Destroy(m_monster_model);
        }     

        var role_data = Singleton<UserMgr>.instance.CurRole.getRoleBase;

        // Reset clears the loader before the role, weapon and cloak resources are queued. The role
        // prefab is loaded only in the completion callback. CurWeaponEquip and CurCloakEquip are
        // read without null checks.
        _loader.Reset();
        _loader.Push(role_data.roleModel);
        _loader.Push(Singleton<EquipPackage>.instance.CurWeaponEquip.table.interfaceModel);
        _loader.Push(Singleton<EquipPackage>.instance.CurCloakEquip.table.interfaceModel);
        _loader.CompletedCallBack = () =>
        {
            GD.ResouceSystem.ResourceCenter.instance.LoadPrefab(role_data.roleModel, (GameObject model) =>
            {
                // Whatever model is current when the prefab arrives is destroyed, so only the
                // newest one stays under the node.
                Utility.Destroy(m_monster_model);
                Utility.SetObjectLayer(model, GameDef.UNIT_LAYER);
                if (model != null && m_role_model != null)
                {
                    // The model is attached under the role node, and the node is put on the unit
                    // layer so it shows on the same layer as the model.
                    Utility.SetIdentityChild(m_role_model, model);
                    m_role_model.layer = GameDef.UNIT_LAYER;
                }
                Singleton<EquipPackage>.instance.LoadEquip(model, null);
                var animator = model.GetComponent<Animator>();
                if (animator)
                {
                    animator.Play("idle_ground");
                }
                m_monster_model = model;
            });
        };
    }
    /// <summary>
    /// 展示背景文字
    /// </summary>
    /// <param name="isShow"></param>
    private void ShowBg(bool isShow)
    {
        // Toggles every background in m_txt_bg_list to the same state.
        for(int i=0;i<m_txt_bg_list.Count;i++)
        {
            m_txt_bg_list[i].SetActive(isShow);
        }
    }
    /// <summary>
    /// //刷新积分
    /// </summary>
    public void RefreshPoint()
    {
        // Does nothing when the label was not found.
        if(m_point_lab != null)
            m_point_lab.text = Singleton<RaceManager>.instance.Points.ToString();
    }
    /// <summary>
    /// 子面板关闭回调
    /// </summary>
    public void CloseChildCallBack()
    {
        m_choose_panel.SetActive(true);
        // The layer is reset together with the choose panel and backgrounds, which restores the
        // select-scene view after a sub-panel closes.
        m_role_model.layer = GameDef.UNIT_LAYER;
        ShowBg(true);
    }
    /// <summary>
    /// 展示冠军面板
    /// </summary>
    public void ShowChampionPanel()
    {
        // The popup is visible only when Rank is 1 and the flag is set. The first call that sees
        // the flag clears it, so later opens skip the popup.
        m_champion_panel.SetActive(Singleton<RaceManager>.instance.Rank == 1 && Singleton<RaceManager>.instance.IsShowChampionPanel);
        if(!Singleton<RaceManager>.instance.IsShowChampionPanel)
            return;
        Singleton<RaceManager>.instance.IsShowChampionPanel = false;
        m_choose_panel.SetActive(false);
        var data_role = data_ChallengeRoleManager.instance.Find(Singleton<RaceManager>.instance.FightRoleId);
        if (data_role == null)
            return;

        m_champion_name_lab.text = Utility.GetWordString(data_role.roleNameIndex);
        m_champion_name_spr.spriteName = data_role.headIcon;
    }
}
