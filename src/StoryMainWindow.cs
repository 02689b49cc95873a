/*
 * Drives the story-mode HUD window: it caches its UI nodes once, then fills them from the story
 * manager, the user data and config tables. OnOpen shows the HUD panel, fills the role slots and
 * raises three refresh flags. OnUpdate then runs every frame: it redraws the gold and troop counts
 * when they change, handles each raised flag once and lowers it, and reconciles the buff icons
 * with the story's two buff lists. Clicks are routed by node path in OnClick to story-manager
 * actions. The move and stay confirm panels share one pair of stored callbacks and one loaded city
 * model, so whichever panel was filled last owns them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GD.ResouceSystem;
using ProtoBuf;


public class StoryMainWindow : SingletonWindow<StoryMainWindow>
{
    // 基础UI对象
    GameObject Hud_panelGo  = null;
    GameObject manageGo     = null;

    GameObject move_confirmGo = null;
    UILabel lab_year;
    UILabel lab_force_num;
    UILabel lab_gold_num;

    GameObject ac_manageGo = null;
    GameObject ac_stayGo = null;
    GameObject ac_visitGo = null;

    GameObject btn_bag;

    /// <summary>
    /// Shared by the move and stay confirm panels. Each RefreshMovePanel or RefreshStayPanel call
    /// overwrites them, and OnClick sets a callback back to null after running it, so one button
    /// press runs a stored callback at most once.
    /// </summary>
    Utility.VoidDelegate _moveYesCallback = null;
    Utility.VoidDelegate _moveNoCallback = null;
    UILabel lab_destination = null;
    UILabel lab_time_cost_num = null;
    UILabel lab_resource1 = null;
    UILabel lab_resource2 = null;
    UILabel lab_mov_camp = null;
    UILabel lab_mov_type = null;
    Transform mode_point = null;    
    /// <summary>
    /// The one city preview model shared by both confirm panels. Each finished prefab load destroys
    /// the previous model before storing the new one, and OnDestory destroys whatever is left.
    /// </summary>
    GameObject cityModel = null;
    UILabel lab_mov_function = null;
    GameObject btn_mov_ok = null;
    GameObject time_cost = null;
    GameObject time_info = null;

    // stay_confirm UI
    GameObject stay_confirmGo = null;
    UILabel lab_stay_destination = null;   
    UILabel lab_stay_resource1 = null;
    UILabel lab_stay_resource2 = null;
    UILabel lab_stay_camp = null;
    UILabel lab_stay_type = null;
    Transform stay_mode_point = null;
    UILabel lab_stay_function = null;

    // manager UI
    UILabel lab_1_resource1 = null;
    UILabel lab_1_resource2 = null;
    UILabel lab_1_resource1_num = null;
    UILabel lab_1_resource2_num = null;

    UILabel lab_2_resource1 = null;
    UILabel lab_2_resource2 = null;
    UILabel lab_2_resource1_num = null;
    UILabel lab_2_resource2_num = null;

    UILabel lab_3_resource1 = null;
    UILabel lab_3_resource2 = null;
    UILabel lab_3_resource1_num = null;
    UILabel lab_3_resource2_num = null;


    // 进度条
    UILabel lab_add_num1;
    UILabel lab_add_num2;

    UISprite _processBar = null;
    UILabel _labPcBar = null;

    // 刷新标志
    public bool RefreshBuffUI { get; set; }
    public bool RefreshTimeUI { get; set; }
    public bool RefreshCityTypeUI { get; set; }

    //-------------------
    //|功能: BuffUI结构
    //-------------------
    public struct BuffUIData {
        public GameObject Go;
        public UILabel labText;
        public uint BuffId;

        // 设置数据
        public void SetData(uint buffid,GameObject go,GameObject root) {
            // BuffId is stored before the table lookup. If the buff has no table row or the
            // instance is null, the entry keeps its id but has no Go or label, and _FindBuffUIData
            // still matches it, so RefreshBuffInfo does not add it again.
            BuffId = buffid;
            BuffBase basedata = BuffBaseManager.instance.Find(buffid);
            if (basedata == null)
                return;
            if (go == null)
                return;

            // 初始化节点相关
            Go = go;
            // The child node is looked up under the name "lable" as it stands in the prefab.
            labText = Utility.FindNode<UILabel>(Go, "lable");
            if (labText)
                labText.text = Utility.GetWordString(basedata.describeIndex);
            // Re-parents the new instance under the grid root through Utility.SetIdentityChild,
            // then activates it, because the template under the grid may be inactive.
            if(root)
                Utility.SetIdentityChild(root, go);
            if (go)
                go.SetActive(true);
        } 
    }
    // BuffUI数据
    readonly System.Collections.Generic.List<BuffUIData> _buffUiDatas = new System.Collections.Generic.List<BuffUIData>();    
    
    // buff列表
    UIGrid _buffGrid = null;
    GameObject _buffGo = null;

    //-------------------
    //|功能: 角色UI类型
    //-------------------
    public struct RoleSlot
    {
        public GameObject gameObj;
        public UILabel labName;
        public UISprite sprHead;
        public UISprite hpBar;
        public UILabel hpNum;
        public GameObject main_selected;

        // 初始化
        public void Init(GameObject Root) {
            if (Root == null)
                return;
            // Caches the child widgets by fixed paths under the slot root. A null root leaves
            // every field null, and SetData then skips all of its widget updates.
            gameObj = Root;
            labName = Utility.FindNode<UILabel>(Root, "icon_1/name_1");
            sprHead = Utility.FindNode<UISprite>(Root, "icon_1");
            hpBar = Utility.FindNode<UISprite>(Root, "icon_1/hp");
            hpNum = Utility.FindNode<UILabel>(Root, "icon_1/hp/hp_num");
            main_selected = Utility.FindNode(Root, "main_selected");
            // Each slot starts hidden. SetData reactivates it only when the role data and its role
            // table row are both found.
            Root.SetActive(false);
        }

        public void SetData(RoleProto data) {
            if (data == null)
                return;
            // A role missing from the role table leaves the slot as it was, so RefreshRoleInfo's
            // earlier hide keeps it invisible.
            data_RoleBase roleBase = data_RoleBaseManager.instance.Find(data.roleID);
            if (roleBase == null)
                return;

            // 名字
            if(labName)
                labName.text = Utility.GetWordString(roleBase.nameIndex);
            // 头像
            if(sprHead)
            sprHead.spriteName = "role_" + roleBase.headPic;
            // 血量
            if (hpBar)
            {
                // The bar fill is the current HP over the max HP. For example, 750 / 1000 gives
                // 0.75, and the label then shows FloorToInt(75) = "75%"; 0.999 would show "99%".
                float curHp = data.AttrArray[(int)EBaseAttributeType.curHP];
                float maxHp = data.AttrArray[(int)EBaseAttributeType.maxHP];
                hpBar.fillAmount = curHp / maxHp;
                if (hpNum)
                    hpNum.text = Mathf.FloorToInt(hpBar.fillAmount * 100).ToString()+"%";
            }

            // 标志
            if (main_selected)
            {
                // The selection marker is shown only on the slot whose roleID equals the story
                // manager's MainPartnerID, and it is hidden on every other slot.
                if (Singleton<StoryManager>.instance.MainPartnerID == data.roleID)
                    main_selected.SetActive(true);
                else
                    main_selected.SetActive(false);
            }
            // 开启显示
            if(gameObj && !gameObj.activeSelf)
                gameObj.SetActive(true);
        }
    }
    // 角色列表UI数据
    RoleSlot[] _roleSlots = new RoleSlot[3];

    /// <summary>
    /// The last troop and gold values written to the HUD, starting at -1. RefreshInfo rewrites a
    /// label only when the live value differs from these, so the first frame writes both unless a
    /// live value is itself -1.
    /// </summary>
    int _tmpStoryTroops = -1;
    int _tmpStoryGold = -1;


    //-------------------
    //|功能: 面板类型
    //-------------------
    public enum EPanelType {
        /// <summary>
        /// Values left unset continue the sequence, so move is 3 and stay is 4. OpenPanel shows no
        /// panel for none or any unmatched value.
        /// </summary>
        none=0,
        hud = 1,
        manager = 2,
        move,
        stay,
    }

    //-------------------
    //|功能: 控制菜单类型
    //-------------------
    public enum EActionType {
        /// <summary>
        /// The values are 0, 1, 2 and 4, and a city's operation field is cast straight to this
        /// enum. OpenActionButton shows a button only for an exact match, so any other value, such
        /// as 3, leaves all three action buttons hidden.
        /// </summary>
        error=0,
        visit=1,
        stay=2,
        manager=4,
    }

    /// <summary>
    /// Each path registered here is a clickable node. OnClick compares the incoming path to these
    /// same strings, so a renamed node must change in both places.
    /// </summary>
    protected override void OnRegisterComponents()
    {
        // action
        RegisterComponent("Hud_panel/action/manage");
        RegisterComponent("Hud_panel/action/stay");
        RegisterComponent("Hud_panel/action/visit");

        // role
        RegisterComponent("Hud_panel/role/slot1");
        RegisterComponent("Hud_panel/role/slot2");
        RegisterComponent("Hud_panel/role/slot3");

        // confirm        
        btn_mov_ok = RegisterComponent("move_confirm/move_confirm_button/m_comfirm");
        RegisterComponent("move_confirm/move_confirm_button/m_cancel");

        // manage 
        RegisterComponent("manage_panel/build/army");
        RegisterComponent("manage_panel/build/farm");
        RegisterComponent("manage_panel/build/trade");
        RegisterComponent("manage_panel/build/cancle");

        // main package
        btn_bag = RegisterComponent("Hud_panel/bag");

        // exit
        RegisterComponent("Hud_panel/exit/exit");

        // stay
        RegisterComponent("stay_confirm/move_confirm_button/m_comfirm");
        RegisterComponent("stay_confirm/move_confirm_button/m_cancel");

    }

    protected override void OnInit()
    {
        // hud panel
        Hud_panelGo = GetComponent("Hud_panel");
        manageGo = GetComponent("manage_panel");

        lab_year = GetComponent<UILabel>("year");
        lab_force_num = GetComponent<UILabel>("force_num");
        lab_gold_num = GetComponent<UILabel>("gold_num");
        ac_manageGo = GetComponent("Hud_panel/action/manage");
        ac_stayGo = GetComponent("Hud_panel/action/stay");
        ac_visitGo = GetComponent("Hud_panel/action/visit");

        // 剧情时间
        lab_time_cost_num = GetComponent<UILabel>("move_confirm/time_cost/time_cost_num");

        // 进度条
        _processBar = GetComponent<UISprite>("Hud_panel/state/progressbar/progress");
        _labPcBar = GetComponent<UILabel>("Hud_panel/state/progressbar/progress_num");
        // 加成
        lab_add_num1 = GetComponent<UILabel>("Hud_panel/state/force/add_num");
        lab_add_num2 = GetComponent<UILabel>("Hud_panel/state/gold/add_num");



        // move confirm panel
        move_confirmGo = GetComponent("move_confirm");

        lab_destination = GetComponent<UILabel>("move_confirm/move/destionation");
        lab_resource1 = GetComponent<UILabel>("move_confirm/city_info/gain/resource1");
        lab_resource2 = GetComponent<UILabel>("move_confirm/city_info/gain/resource2");
        lab_mov_camp = GetComponent<UILabel>("move_confirm/city_info/camp");
        lab_mov_type = GetComponent<UILabel>("move_confirm/city_info/type");
        lab_mov_function = GetComponent<UILabel>("move_confirm/city_info/gain/function");
        mode_point = GetComponent<Transform>("move_confirm/city_info/mode_point");
        time_cost = GetComponent("move_confirm/time_cost");
        time_info = GetComponent("move_confirm/move/lable1");


        stay_confirmGo = GetComponent("stay_confirm");
        lab_stay_destination = GetComponent<UILabel>("stay_confirm/city_name");
        lab_stay_resource1 = GetComponent<UILabel>("stay_confirm/city_info/gain/resource1");
        lab_stay_resource2 = GetComponent<UILabel>("stay_confirm/city_info/gain/resource2");
        lab_stay_camp = GetComponent<UILabel>("stay_confirm/city_info/camp");
        lab_stay_type = GetComponent<UILabel>("stay_confirm/city_info/type");
        stay_mode_point = GetComponent<Transform>("stay_confirm/city_info/mode_point");
        lab_stay_function = GetComponent<UILabel>("stay_confirm/city_info/gain/function");


        // 初始化角色面板
        for (int i = 0; i < _roleSlots.Length; ++i)
        {
            // RoleSlot is a struct, so Init is called on the array element itself. Calling it on a
            // local copy would leave the stored slot's fields null.
            _roleSlots[i] = new RoleSlot();
        }
        _roleSlots[0].Init(GetComponent("Hud_panel/role/slot1"));
        _roleSlots[1].Init(GetComponent("Hud_panel/role/slot2"));
        _roleSlots[2].Init(GetComponent("Hud_panel/role/slot3"));


        GameObject uiGo;

        // 初始化Manager面板
        // 屯田
        uiGo = GetComponent("manage_panel/build/farm");
        lab_1_resource1 = Utility.FindNode<UILabel>(uiGo, "farm_info/gain/resource1");
        lab_1_resource2 = Utility.FindNode<UILabel>(uiGo, "farm_info/gain/resource2");
        lab_1_resource1_num = Utility.FindNode<UILabel>(uiGo, "farm_info/cost/lable_resource1/resource1_num");
        lab_1_resource2_num = Utility.FindNode<UILabel>(uiGo, "farm_info/cost/lable_resource2/resource2_num");

        // 训练
        uiGo = GetComponent("manage_panel/build/army");
        lab_2_resource1 = Utility.FindNode<UILabel>(uiGo, "army_info/gain/resource1");
        lab_2_resource2 = Utility.FindNode<UILabel>(uiGo, "army_info/gain/resource2");
        lab_2_resource1_num = Utility.FindNode<UILabel>(uiGo, "army_info/cost/lable_resource1/resource1_num");
        lab_2_resource2_num = Utility.FindNode<UILabel>(uiGo, "army_info/cost/lable_resource2/resource2_num");
        // 交易
        uiGo = GetComponent("manage_panel/build/trade");
        lab_3_resource1 = Utility.FindNode<UILabel>(uiGo, "trade_info/gain/resource1");
        lab_3_resource2 = Utility.FindNode<UILabel>(uiGo, "trade_info/gain/resource2");
        lab_3_resource1_num = Utility.FindNode<UILabel>(uiGo, "trade_info/cost/lable_resource1/resource1_num");
        lab_3_resource2_num = Utility.FindNode<UILabel>(uiGo, "trade_info/cost/lable_resource2/resource2_num");


        // buff列表
        _buffGrid = GetComponent<UIGrid>("Hud_panel/buff_show/buff_grid");
        // The hidden template that _AddBuffUIData clones once for each buff shown.
        _buffGo = GetComponent("Hud_panel/buff_show/buff_grid/buff_temp");
    }

    protected override void OnOpen(params object[] Parameters)
    {
        // 打开显示面板
        OpenPanel(EPanelType.hud);

        // The role slots are filled once per open. Later role changes show only when
        // RefreshRoleInfo is called again.
        RefreshRoleInfo();

        // Raising the flags here defers the year, action-button and buff redraws to the first
        // OnUpdate after opening.
        RefreshTimeUI = true;
        RefreshCityTypeUI = true;
        RefreshBuffUI = true;
    }

    const string DEC_STRING = "-";

    //-------------------
    //|功能: 刷新界面信息
    //-------------------
    protected override void OnUpdate(float deltaTime)
    {
        // Runs every frame. Its troop and gold checks are cheap comparisons that write a label
        // only on change.
        RefreshInfo();

        // 刷新buff显示，初始化时刷新标志一次
        if (RefreshBuffUI)
        {
            // The flag is lowered after the refresh, so a buff change shows only when some caller
            // raises RefreshBuffUI again.
            RefreshBuffInfo();
            RefreshBuffUI = false;
        }
    }

    //-------------------
    //|功能: 刷新Buff信息
    //-------------------
    public void RefreshBuffInfo()
    {
        StoryDataProto data = Singleton<StoryManager>.instance.StoryData;
        if (data == null)
            return;

        // Set whenever an entry is added or removed, so the grid relayout further down runs only
        // when the set of shown buffs changed.
        bool change = false;

        // 战斗胜利buff
        for (int i = 0; i < data.SelfBuffList.Count; ++i)
        {
            // Buff ids are cast to uint so they can be compared with the BuffId stored in each UI
            // entry.
            uint bid = (uint)data.SelfBuffList[i].BuffId;

            // Searching before each add also collapses duplicates. An id that appears twice, or in
            // both lists, gets one icon, because the first add makes the later searches find it.
            int index = _FindBuffUIData(bid);
            if (index == -1)
            {
                _AddBuffUIData(bid);
                change = true;
            }
        }

        // 及时性buff
        for (int i = 0; i < data.TimelinessBuff.Count; ++i)
        {
            uint bid = (uint)data.TimelinessBuff[i].BuffId;

            int index = _FindBuffUIData(bid);
            if (index == -1)
            {
                _AddBuffUIData(bid);
                change = true;
            }
        }

        // Entries whose buff is no longer held are removed.
        for (int i = _buffUiDatas.Count - 1; i >= 0; --i)
        {
            // The list is walked backwards so that RemoveAt does not shift an unvisited entry into
            // the index just checked.
            if (_HasBuff(data, _buffUiDatas[i].BuffId))
                continue;
            Utility.Destroy(_buffUiDatas[i].Go);
            _buffUiDatas.RemoveAt(i);
            change = true;
        }

        // The grid is repositioned only when something was added or removed, and only once per
        // call however many entries changed.
        if (change && _buffGrid)
            _buffGrid.repositionNow = true;
    }

    protected override void OnDestory()
    {
        // Destroys the instantiated buff icons and the preview model that this window created and
        // owns.
        _ClearAllBuffUI();

        Utility.Destroy(cityModel);
    }

    //-------------------
    //|功能: 清理所有BUFF
    //-------------------
    void _ClearAllBuffUI()
    {
        for (int i = 0; i < _buffUiDatas.Count; ++i)
        {
            Utility.Destroy(_buffUiDatas[i].Go);
        }
        // The list is emptied after the loop, so a later refresh rebuilds every icon from the buff
        // lists.
        _buffUiDatas.Clear();
    }

    void _AddBuffUIData(uint bid)
    {
        // BuffUIData is a struct and the list stores a copy, so SetData must run on the local
        // before Add. Filling it after Add would leave the stored entry empty.
        BuffUIData data = new BuffUIData();

        // Each add clones _buffGo and parents the clone under the grid. _buffGrid must be set
        // here, because its gameObject is read without a check.
        data.SetData(bid, Utility.Instantiate(_buffGo), _buffGrid.gameObject);

        _buffUiDatas.Add(data);
    }

    bool _HasBuff(StoryDataProto data, uint bid)
    {
        // The same two lists that RefreshBuffInfo adds from. An id found in either one keeps its
        // icon.
        for (int i = 0; i < data.SelfBuffList.Count; ++i)
        {
            if ((uint)data.SelfBuffList[i].BuffId == bid)
                return true;
        }
        for (int i = 0; i < data.TimelinessBuff.Count; ++i)
        {
            if ((uint)data.TimelinessBuff[i].BuffId == bid)
                return true;
        }
        return false;
    }

    int _FindBuffUIData(uint bufid)
    {
        // A linear scan that returns the index of the first match, or -1 when nothing matches.
        // RefreshBuffInfo treats -1 as "not shown yet".
        for (int i = 0; i < _buffUiDatas.Count; ++i)
        {
            if (_buffUiDatas[i].BuffId == bufid)
                return i;
        }

        return -1;
    }

    public void RefreshProcess()
    {
         // The fill is the story progress over the configured maximum. For example, 30 / 120 gives
         // 0.25, which shows as "25%". The float division means a maximum of 0 gives an infinite
         // or NaN fill instead of throwing.
         float value =  (float)Singleton<StoryManager>.instance.StoryData.Progress / (float)Global.GlobalSetup.storyModeMaxProgress;
         if (_processBar != null)
         { 
            _processBar.fillAmount = value;
         }

         if (_labPcBar)
         {
             _labPcBar.text = Mathf.FloorToInt(value * 100).ToString()+"%";
         }
         // Progress updates also refresh the income labels, so callers need not call
         // RefreshAddValue separately.
         RefreshAddValue();
    }

    public void RefreshAddValue()
    {
        // 收入
        int sGold, sTroops;
        // CalcTotalAssets returns the gold first and the troops second. Troops go to the force
        // label and gold to the gold label, the reverse of the out-parameter order.
        Singleton<StoryManager>.instance.CalcTotalAssets(out sGold, out sTroops);

        if (lab_add_num1 != null)
            lab_add_num1.text = sTroops.ToString();
        if (lab_add_num2 != null)
            lab_add_num2.text = sGold.ToString();
    }

    void RefreshInfo()
    {
        if (RefreshCityTypeUI)
        {
            // The action buttons change only when a stronghold is being stayed at and its city
            // table is found. Otherwise the buttons from the previous refresh stay as they were.
            if (Singleton<StoryManager>.instance.StayStronghold != null)
            {
                data_StoryCityParam sp = Singleton<StoryManager>.instance.GetStoryCityParamTable(Singleton<StoryManager>.instance.StayStronghold);
                if (sp != null)
                    OpenActionButton((EActionType)sp.operation);
            }

            // 刷新加成数据
            RefreshAddValue();

            // Cleared only after the income labels are updated, so one raised flag redraws both
            // the action buttons and the income labels.
            RefreshCityTypeUI = false;
        }

        if (RefreshTimeUI)
        {
            if (lab_year != null)
                lab_year.text = Utility.GetWordString(Singleton<StoryManager>.instance.StoryModeTable.nameIndex);

            RefreshTimeUI = false;
        }

        // Compared with the cached value, so the label string is rebuilt only when the troop count
        // changes. For example, cache -1 and live 50 write "50" and store 50, and later frames at
        // 50 do nothing.
        if (lab_force_num != null && _tmpStoryTroops != Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops)
        {
            lab_force_num.text = Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops.ToString();
            _tmpStoryTroops = Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops;
        }

        if (lab_gold_num != null && _tmpStoryGold != Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold)
        {
            lab_gold_num.text = Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold.ToString();
            _tmpStoryGold = Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold;
        }
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        // 打开功能菜单
        if (path == "Hud_panel/action/manage")
        {
            // Opens the build menu, then fills its costs and gains for the stronghold currently
            // stayed at.
            OpenPanel(EPanelType.manager);
            RefreshManagerPanel(Singleton<StoryManager>.instance.StayStronghold);
        }
        // 返回菜单
        else if (path == "manage_panel/build/cancle")
        {
            OpenPanel(EPanelType.hud);
        }
        // 查访
        else if (path == "Hud_panel/action/visit")
        {
            // Visiting and staying act on the current StayStronghold. Their results come back
            // through the story manager, not through this window.
            Singleton<StoryManager>.instance.VisitCity(Singleton<StoryManager>.instance.StayStronghold);
        }
        // 驻留
        else if (path == "Hud_panel/action/stay")
        {
            Singleton<StoryManager>.instance.StayCity(Singleton<StoryManager>.instance.StayStronghold);
        }
        // 剧情背包
        else if (path == "Hud_panel/bag")
        {
            // The bag opens only when the team has roles. It switches the game mode, opens the
            // package window, disables the story camera script and closes this window, in that
            // order.
            if (Singleton<StoryManager>.instance.StoryData.TeamData.RoleList.Count > 0)
            {
                Global.GameMode = EGameMode.StoryMode;
                SingletonWindow<MainPackageWindow>.Get().Open();
                Singleton<StoryManager>.instance.CameraRoot.CameraMono.enabled = false;
                this.Close();
            }
        }
        // 确定离开剧本
        else if (path == "Hud_panel/exit/exit")
        {
            // The exit runs only from the yes callback of the confirmation tip, and the tip gets
            // no callback for no.
            Utility.VoidDelegate yse = delegate()
            {
                Singleton<StoryManager>.instance.Exit();
            };

            TipsWindow.ShowTips(Utility.GetWordString(317), yse, null);
        }
        // 交换主角
        else if (path == "Hud_panel/role/slot1")
        {
            // The three slot paths map to partner indices 0, 1 and 2, which match the slot order
            // RefreshRoleInfo fills from roleAttrList.
            Singleton<StoryManager>.instance.ChangePartner(0);
        }
        else if (path == "Hud_panel/role/slot2")
        {
            Singleton<StoryManager>.instance.ChangePartner(1);
        }
        else if (path == "Hud_panel/role/slot3")
        {
            Singleton<StoryManager>.instance.ChangePartner(2);
        }
        else if (path == "move_confirm/move_confirm_button/m_comfirm")
        {
            // The move and stay confirm buttons run the same stored callbacks, so the panel filled
            // last decides what a press does.
            if (_moveYesCallback != null)
            {
                _moveYesCallback();
                _moveYesCallback = null;
            }
        }
        else if (path == "move_confirm/move_confirm_button/m_cancel")
        {
            if (_moveNoCallback != null)
            {
                _moveNoCallback();
                _moveNoCallback = null;
            }
        }
        // stay button
        else if (path == "stay_confirm/move_confirm_button/m_comfirm")
        {
            // The stay panel's buttons share the move panel's callback fields, so filling either
            // panel replaces the other's callbacks.
            if (_moveYesCallback != null)
            {
                _moveYesCallback();
                _moveYesCallback = null;
            }
        }
        else if (path == "stay_confirm/move_confirm_button/m_cancel")
        {
            if (_moveNoCallback != null)
            {
                _moveNoCallback();
                _moveNoCallback = null;
            }
        }

        // 建造
        else if (path == "manage_panel/build/army")
        {
            // The build runs only when CheckCanBuild allows it. The view then returns to the HUD,
            // and a refused build leaves the manager panel open.
            bool bl = Singleton<StoryManager>.instance.CheckCanBuild(Singleton<StoryManager>.instance.StayStronghold, EStrongholdType.army);
            if (bl)
            {
                Singleton<StoryManager>.instance.BuildCity(Singleton<StoryManager>.instance.StayStronghold, EStrongholdType.army);
                OpenPanel(EPanelType.hud);
            }
            
        }
        else if (path == "manage_panel/build/farm")
        {
            bool bl = Singleton<StoryManager>.instance.CheckCanBuild(Singleton<StoryManager>.instance.StayStronghold, EStrongholdType.farm);
            if (bl)
            {
                Singleton<StoryManager>.instance.BuildCity(Singleton<StoryManager>.instance.StayStronghold, EStrongholdType.farm);
                OpenPanel(EPanelType.hud);
            }
        }
        else if (path == "manage_panel/build/trade")
        {
            // The trade button builds the market stronghold type.
            bool bl = Singleton<StoryManager>.instance.CheckCanBuild(Singleton<StoryManager>.instance.StayStronghold, EStrongholdType.market);
            if (bl)
            {
                Singleton<StoryManager>.instance.BuildCity(Singleton<StoryManager>.instance.StayStronghold, EStrongholdType.market);
                OpenPanel(EPanelType.hud);
            }
        }
    }

    //-------------------
    //|功能: 打开面板 
    //-------------------
    public void OpenPanel(EPanelType type) {
        // close all first
        if (Hud_panelGo)
            Hud_panelGo.SetActive(false);
        if (manageGo)
            manageGo.SetActive(false);
        if (move_confirmGo)
            move_confirmGo.SetActive(false);
        if (stay_confirmGo)
            stay_confirmGo.SetActive(false);

        // Every panel was hidden above, so at most one is visible afterwards. An unmatched type
        // leaves all four hidden.
        GameObject obj = null;
        if (type == EPanelType.hud) {
            obj = Hud_panelGo;
        }
        else if (type == EPanelType.manager) {
            obj = manageGo;
        }
        else if (type == EPanelType.move) {
            obj = move_confirmGo;
        }
        else if (type == EPanelType.stay) {
            obj = stay_confirmGo;
        }

        // UI tweeners are reset after the panel is activated so that its open animation replays on
        // each switch.
        if (obj) {
            obj.SetActive(true);
            Utility.ResetUITweeners(obj);
        }
    }

    public void RefreshManagerPanel(Stronghold hold)
    {
        // Costs are shown with the "-" prefix and gains without it. For example, costGold 200
        // shows "-200" and awardGold 50 shows "50".
        data_StoryCityParam sp = Singleton<StoryManager>.instance.GetStoryCityParamTable(hold, (int)EStrongholdType.farm);
        if (sp == null)
            return;

        if (lab_1_resource1_num != null)
            lab_1_resource1_num.text = DEC_STRING + sp.constructionDt.costGold.ToString();
        if (lab_1_resource2_num != null)
            lab_1_resource2_num.text = DEC_STRING + sp.constructionDt.costSoldier.ToString();
        if (lab_1_resource1 != null)
            lab_1_resource1.text = sp.constructionDt.awardGold.ToString();
        if (lab_1_resource2 != null)
            lab_1_resource2.text = sp.constructionDt.awardSoldier.ToString();


        sp = Singleton<StoryManager>.instance.GetStoryCityParamTable(hold, (int)EStrongholdType.army);
        // A missing table for one build type stops the method, so that group and any later ones
        // keep their previous texts.
        if (sp == null)
            return;

        if (lab_2_resource1_num != null)
            lab_2_resource1_num.text = DEC_STRING + sp.constructionDt.costGold.ToString();
        if (lab_2_resource2_num != null)
            lab_2_resource2_num.text = DEC_STRING + sp.constructionDt.costSoldier.ToString();
        if (lab_2_resource1 != null)
            lab_2_resource1.text = sp.constructionDt.awardGold.ToString();
        if (lab_2_resource2 != null)
            lab_2_resource2.text = sp.constructionDt.awardSoldier.ToString();


        // The market table fills the trade labels, the third group.
        sp = Singleton<StoryManager>.instance.GetStoryCityParamTable(hold, (int)EStrongholdType.market);
        if (sp == null)
            return;

        if (lab_3_resource1_num != null)
            lab_3_resource1_num.text = DEC_STRING + sp.constructionDt.costGold.ToString();
        if (lab_3_resource2_num != null)
            lab_3_resource2_num.text = DEC_STRING + sp.constructionDt.costSoldier.ToString();
        if (lab_3_resource1 != null)
            lab_3_resource1.text = sp.constructionDt.awardGold.ToString();
        if (lab_3_resource2 != null)
            lab_3_resource2.text = sp.constructionDt.awardSoldier.ToString();
    }

    //-------------------
    //|功能: 刷新停留界面
    //-------------------
    public void RefreshStayPanel(Stronghold hold, Utility.VoidDelegate YesCallback, Utility.VoidDelegate NoCallback)
    {
        // A null stronghold or city table returns before the callbacks are stored, so the previous
        // callbacks stay in place.
        if (hold == null)
            return;

        // 查表
        data_StoryCityParam sptable = hold.CityParamTable;
        if (sptable == null)
            return;

        // 回调函数
        _moveYesCallback = YesCallback;
        // Stored before any label is filled, so the buttons work even if a later step returns
        // early.
        _moveNoCallback = NoCallback;

        if (lab_stay_destination)
        {
            lab_stay_destination.text = Utility.GetWordString(hold.CityTable.nameIndex);
            data_Color _color = data_ColorManager.instance.Find(sptable.nameColorID);
            if (_color == null)
                return;

            lab_stay_destination.color = Utility.hexToColor(_color.hexColor);
        }

        if (lab_stay_resource1)
            lab_stay_resource1.text = hold.AwardGold.ToString();
        if (lab_stay_resource2)
            lab_stay_resource2.text = hold.AwardSolder.ToString();
        if (lab_stay_camp)
            lab_stay_camp.text = hold.CampString;

        if (lab_stay_type)
            lab_stay_type.text = hold.CityTypeString;

        if (lab_stay_function)
            lab_stay_function.text = Utility.GetWordString(sptable.infoIndex);


        // load model
        if (stay_mode_point)
        {
            // The preview prefab name is the table's model name plus "_show". When the model is
            // empty nothing loads and the current cityModel is kept.
            string resName = String.IsNullOrEmpty(sptable.model) ? string.Empty : sptable.model + "_show";
            if (!string.IsNullOrEmpty(resName))
                ResourceCenter.instance.LoadPrefab(resName, (value) =>
                {
                    // The load completes through a callback. The previous model is destroyed
                    // there, not when the load is requested, and the new one is parented under the
                    // stay panel's mode point.
                    Utility.Destroy(cityModel);
                    cityModel = value;
                    if (cityModel)
                    {
                        Utility.SetIdentityChild(stay_mode_point, cityModel.transform);
                    }
                });
        }
    }

    //-------------------
    //|功能: 刷新进出兵面板
    //-------------------
    public void RefreshMovePanel(Stronghold hold, bool showMoveBtn, Utility.VoidDelegate YesCallback, Utility.VoidDelegate NoCallback)
    {
        if (hold == null)
            return;

        // 查表
        data_StoryCityParam sptable = hold.CityParamTable;
        if (sptable == null)
            return;

        // When showMoveBtn is false, the confirm button, the time cost and its caption are hidden,
        // which leaves the panel as a city info view with only cancel.
        if (btn_mov_ok)
            btn_mov_ok.SetActive(showMoveBtn);
        if (time_cost)
            time_cost.SetActive(showMoveBtn);
        if (time_info)
            time_info.SetActive(showMoveBtn);

        // 回调函数
        _moveYesCallback = YesCallback;
        // These overwrite any callbacks left by a stay panel, which shares the same two fields.
        _moveNoCallback = NoCallback;

        if (lab_destination)
        {
            lab_destination.text = Utility.GetWordString(hold.CityTable.nameIndex);
            data_Color _color = data_ColorManager.instance.Find(sptable.nameColorID);
            if (_color == null)
                return;

            lab_destination.color = Utility.hexToColor(_color.hexColor);
        }

        if (lab_time_cost_num)
        {
            lab_time_cost_num.enabled = showMoveBtn;
            // A stronghold with Clearup set costs "0" time. Otherwise the cost shown is the global
            // storyMoveCityCostTime setting.
            lab_time_cost_num.text = hold.Clearup ? "0" : Global.GlobalSetup.storyMoveCityCostTime.ToString();
        }
        // @ 配置的不是资源类型，而是资源量
        if (lab_resource1)
            lab_resource1.text = hold.AwardGold.ToString();
        if (lab_resource2)
            lab_resource2.text = hold.AwardSolder.ToString();
        if (lab_mov_camp)
            lab_mov_camp.text = hold.CampString;

        if (lab_mov_type)
            lab_mov_type.text = hold.CityTypeString;

        if (lab_mov_function)
            lab_mov_function.text = Utility.GetWordString(sptable.infoIndex);


        // load model
        if (mode_point)
        {
            // The same naming and load path as the stay panel, but the model is parented under the
            // move panel's mode point.
            string resName = String.IsNullOrEmpty(sptable.model) ? string.Empty : sptable.model + "_show";
            if (!string.IsNullOrEmpty(resName))
                ResourceCenter.instance.LoadPrefab(resName, (value) =>
                {
                    Utility.Destroy(cityModel);
                    cityModel = value;
                    if (cityModel)
                    {
                        Utility.SetIdentityChild(mode_point, cityModel.transform);
                    }
                });
        }
    }

    //-------------------
    //|功能: 刷新角色信息
    //-------------------
    public void RefreshRoleInfo()
    {
        // 先关闭所有显示
        for (int i = 0; i < _roleSlots.Length; ++i)
        {
            // Every slot is hidden first, so slots with no matching role stay hidden after the
            // fill below.
            if (_roleSlots[i].gameObj)
                _roleSlots[i].gameObj.SetActive(false);
        }

        for (int j = 0; j < Singleton<StoryManager>.instance.StoryData.roleAttrList.Count; ++j)
        {
            // Only the first three roles get a slot. Any role beyond the slot count is skipped.
            if (j >= _roleSlots.Length)
                continue;

            _roleSlots[j].SetData(Singleton<StoryManager>.instance.StoryData.roleAttrList[j]);
        }

        // The bag button is shown only when roleAttrList is non-empty, while the bag click itself
        // checks the team's RoleList instead.
        if (btn_bag)
            btn_bag.SetActive(Singleton<StoryManager>.instance.StoryData.roleAttrList.Count > 0);
    }

    //-------------------
    //|功能: 打开操作菜单
    //-------------------
    public void OpenActionButton(EActionType type)
    {
        // 关闭
        if (ac_manageGo)
            ac_manageGo.SetActive(false);
        if (ac_stayGo)
            ac_stayGo.SetActive(false);
        if (ac_visitGo)
            ac_visitGo.SetActive(false);

        // All three buttons were hidden above, so at most one is shown. The error value only logs,
        // and an unlisted value shows nothing.
        GameObject go = null;
        if (type == EActionType.stay)
        {
            go = ac_stayGo;
        }
        else if (type == EActionType.visit)
        {
            go = ac_visitGo;
        }
        else if (type == EActionType.manager)
        {
            go = ac_manageGo;
        }
        else if (type == EActionType.error)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误的操作类型参数 0!\n");
        }

        if (go)
            go.SetActive(true);
    }
}
