/*
 * Runs the inventory window. It clones eighteen item slots into three NGUI wrap-content columns
 * and fills them from the package's item list, filtered by the selected tab. When a slot is
 * picked, it opens a compare panel with the worn weapon or cloak on the left and the selected item
 * on the right. UIItemObject is a struct that wraps one slot's child widgets, so any field change
 * to a stored slot has to be written back into mItemObjects. OnOpen builds the helper windows and
 * the slot grid before binding data, and OnClose destroys both, so every click handler depends on
 * a prior open. Equip, wake-up, decompose and discard actions call the package singletons, then
 * rebind the current tab and repaint the worn-equipment header and role model.
 */
using GD.ResouceSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainPackageWindow : SingletonWindow<MainPackageWindow>
{
    /// <summary>
    /// Tab filters for BindingData. none is only the starting value set in OnOpen and has no case
    /// in BindingData's switch, so binding it would leave the page list unchanged.
    /// </summary>
    public enum PageType
    {
        all,
        weapon,
        cloak,
        other,
        none,
    };

    /// <summary>
    /// Selects which tool the left compare node shows. ChangeLeftPanel keys its panel toggles on
    /// this value. wakeup has no case there, so the wake-up window is opened directly by the
    /// juexing buttons instead.
    /// </summary>
    private enum LeftFunType
    {
        none,
        strength,
        info,
        upgrade,
        wakeup,
    };

    // Only use move GameObject as child ,will recalc grid.
	public struct UIItemObject
	{
		/// <summary>
		/// Background sprite for blank slots. OnRefreshItem builds the same bg_quality_ prefix from
		/// the item's quality, so here the blank look reuses the first quality background.
		/// </summary>
		private const string EMPTY_BG_SPRITE = "bg_quality_1";

        /// <summary>
        /// Once _OnRefreshItemSlot has run, Index is the bound item's position in
        /// m_cur_page_item_list. CloneGrid first seeds it with a per-column counter from 0 to 5.
        /// Col is the column number, 0 to 2.
        /// </summary>
        public int Index;
        public int Col;
	    public GameObject Root;
		public UILabel UiItemName;
        public UISprite SprQuality;
        public GameObject SprAwake;
        public GameObject SprJuexing;
		public UISprite SprBg;
		public GameObject SprNumbg;
        public UILabel LabNum;
        public UITexture TexEquip;
        public GameObject SprJing;
        public GameObject SprNew;
        /// <summary>
        /// Item currently painted in the slot. It is null after Init and for slots past the end of
        /// the page list. OnClickPressure reads it to find what was pressed.
        /// </summary>
        public Item BindItemData;
        public GameObject CheckmarkGo;
        public BoxCollider Collider;

        /// <summary>
        /// Destroys the slot's root object only. The struct keeps references to the destroyed
        /// widgets, which is why OnClose clears the whole list right after calling this on each
        /// entry.
        /// </summary>
        public void Clear()
        {
            Utility.Destroy(Root);
        }

	    /// <summary>
	    /// Caches the slot's child widgets by name under obj. A null obj sets only Root and leaves
	    /// the other fields at their defaults. The setters below test each widget before use, so a
	    /// template that lacks a child still works.
	    /// </summary>
	    public void Init(GameObject obj)
	    {
	        Root = obj;
	        if (obj == null)
	        {
	            return;
	        }
	        UiItemName = Utility.FindNode<UILabel>(obj, "lab_equip_name");
            SprQuality = Utility.FindNode<UISprite>(obj, "spr_quality");
            SprAwake = Utility.FindNode(obj, "spr_awake");
            SprJuexing = Utility.FindNode(obj, "spr_juexing");
			SprBg = Utility.FindNode<UISprite>(obj, "Background");
	        SprNumbg = Utility.FindNode(obj, "spr_num_di");
	        TexEquip = Utility.FindNode<UITexture>(obj, "tex_equip");
	        SprJing = Utility.FindNode(obj, "spr_jing");
            CheckmarkGo = Utility.FindNode(obj, "Checkmark");

	        LabNum = Utility.FindNode<UILabel>(obj, "lab_num");
	        SprNew = Utility.FindNode(obj, "spr_new");
            // The collider sits on the root itself, not on a child. SetChildShow toggles it so
            // that blank slots stop receiving clicks.
            Collider = Root.GetComponent<BoxCollider>();
		    BindItemData = null;
	    }

		/// <summary>
		/// Sets the new badge from the bound item's IsNew flag. With nothing bound it does nothing,
		/// so a blank slot keeps whatever state SetChildShow left it in.
		/// </summary>
		public void SetNewFlg()
		{
			if (SprNew && BindItemData != null)
			{
				SprNew.SetActive(BindItemData.IsNew);
			}
		}

        /// <summary>
        /// Shows or hides every content widget together, collider included. The background sprite
        /// and the root are left alone, so a hidden slot still draws its frame.
        /// </summary>
        public void SetChildShow(bool show)
        {
            if (UiItemName)              UiItemName.gameObject.SetActive(show);
            if (CheckmarkGo)             CheckmarkGo.SetActive(show);
            if (SprQuality)              SprQuality.gameObject.SetActive(show);
            if (TexEquip)                TexEquip.gameObject.SetActive(show);
            if (SprNumbg)                SprNumbg.SetActive(show);
            if (LabNum)                  LabNum.gameObject.SetActive(show);
            if (SprNew)                  SprNew.SetActive(show);
            if (SprJing)                 SprJing.SetActive(show);
            if (SprAwake)                SprAwake.SetActive(show);
            if (SprJuexing)              SprJuexing.SetActive(show);
            if (Collider)                Collider.enabled = show;
        }

		/// <summary>
		/// Turns the slot into a blank frame: hides content and collider, then resets the
		/// background to the empty sprite. BindItemData is not touched here; callers clear it
		/// themselves when needed.
		/// </summary>
		public void SetEmptySlot()
		{
            SetChildShow(false);
			if (SprBg)
			{
				SprBg.spriteName = EMPTY_BG_SPRITE;
			}
		}

        /// <summary>
        /// Paints the slot from item and binds it. If there is no root or no item it returns before
        /// binding, so BindItemData keeps its previous value in that case.
        /// </summary>
        public void OnRefreshItem(Item item)
        {
            if (!Root || item == null)
            {
                return;
            }

			BindItemData = item;
            if (SprQuality)
            {
                SprQuality.spriteName = "i_quality_" + item.quality;
            }
            if (SprBg)
            {
                SprBg.spriteName = "bg_quality_" + item.quality;
            }

            if (UiItemName)
            {
                // The name is first wrapped in the legend colour and closed with [-]. Only
                // equipment that is not awakened falls back to the plain name, so ordinary items
                // and awakened equipment both show coloured.
                UiItemName.text = string.Format("{0}{1}[-]", data_ColorManager.instance.Find((uint)GameDef.EItemQuality.EIQ_Legend).hexColor, Utility.GetWordString(item.table.nameIndex));
                if (!Singleton<MainPackage>.instance.isAwaken(item) && item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip)
                {
                    UiItemName.text = Utility.GetWordString(item.table.nameIndex);
                }
            }

            if (SprAwake)
            {
                // Both the awake and the juexing marks appear only for awakened equipment; any
                // non-equipment item hides them.
                SprAwake.SetActive(item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip && Singleton<MainPackage>.instance.isAwaken(item));
            }

            if (SprJuexing)
            {
                SprJuexing.SetActive(item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip && Singleton<MainPackage>.instance.isAwaken(item));
            }

            if (SprNumbg)
            {
                // The stack count shows only for counts above one. For a count of 1 the label text
                // is cleared and its backing sprite hidden.
                SprNumbg.SetActive(item.Count > 1);
            }

            if (LabNum)
            {
                if (item.Count > 1)
                {
                    LabNum.text = item.Count.ToString();
                }
                else
                {
                    LabNum.text = string.Empty;
                }
            }

            if (TexEquip)
            {
                Utility.SetUITex(TexEquip, item.table.icon, false);
            }
            if (SprJing)
            {
                // Marks items bound to a role other than the current role. Role 0 is treated as
                // usable by every role, so it never gets the mark.
                SprJing.SetActive(item.table.role != Singleton<UserMgr>.instance.CurRole.getRoleBase.role && item.table.role != 0);
            }
        }
    };

	// IMPORTANT!!!
	// Please Ensure That Each three of it's child only contains the same
	// column grid. Proper implement is used to add new grid in the sequence.
    private List<Item> m_cur_page_item_list = new List<Item>();
    /// <summary>
    /// Whole package list, reloaded from MainPackage.allItems by SetAllItems each time BindingData
    /// runs. RefreshOther uses its Count for the capacity text.
    /// </summary>
    private List<Item>  m_all_items = new List<Item>();
	
    /// <summary>
    /// Tab last bound. Equip, discard and decompose actions rebind this same tab so the list stays
    /// on the page the user was viewing.
    /// </summary>
    private PageType m_page_type;
    private GameObject m_show_btn_temp;
    /// <summary>
    /// The three wrap-content columns, left to right. CloneGrid parents six slots to each, and
    /// _OnRefreshItemSlot turns a column number plus a row index into an item index.
    /// </summary>
    private UIWrapContent m_Panel_show1;
    private UIWrapContent m_Panel_show2;
    private UIWrapContent m_Panel_show3;
    private GameObject m_compare_panel;

    /// <summary>
    /// Item picked from the bag. After a successful equip it is set to the piece that was worn
    /// before. The right node, the use button, discard/decompose and wake-up-from-bag all act on
    /// it.
    /// </summary>
    private Item m_cur_item;
    /// <summary>
    /// Worn equipment of the same kind, set by RefreshLeftNode and just before an equip. Strength,
    /// upgrade and wake-up-from-worn act on it.
    /// </summary>
    private Equipment m_compare_item;
    private int m_compare_equip_index;

    /// <summary>
    /// Role model built by RefreshCurEquip's load callback. It is destroyed before each rebuild and
    /// again in OnClose.
    /// </summary>
    private GameObject m_monster_model;
    private GameObject m_modleParent;

	/// <summary>
	/// Holds struct values, so indexing returns a copy. Any field change, such as Index or
	/// BindItemData, must be assigned back by index to persist.
	/// </summary>
	private readonly List<UIItemObject> mItemObjects = new List<UIItemObject>();

    private int m_attributestrs_ui_count = 4;               // 基础属性条数UI节点数量
    private int m_add_attributestrs_ui_count = 5;           // 附加属性条数UI节点数量
    private int m_awaken_pro_ui_count = 2;                  // 觉醒属性条数UI节点数量
    private float m_adv_main_cd_time = 0;                   // 广告主显示时间
    /// <summary>
    /// Resting Y positions of the left node's panels, read once in OnInit. RefreshLeftNode moves
    /// panels onto these slots so that hidden sections leave no gap.
    /// </summary>
    private float m_left_pos_pro2Y;
    private float m_left_pos_pro3Y;
    private float m_left_pos_infoY;

    /// <summary>
    /// Same layout anchors for the right node, plus pro1. RefreshRightNode uses pro1 for
    /// non-equipment, where all attribute panels are hidden.
    /// </summary>
    private float m_right_pos_pro1Y;
    private float m_right_pos_pro2Y;
    private float m_right_pos_pro3Y;
    private float m_right_pos_infoY;

    private GameObject m_guanggao_btn;                      // 广告主显示按钮
    private GameObject m_panel_btn;
    private GameObject m_panel_fujia;
    private GameObject m_panel_awaken;
    private GameObject m_panel_shuoming;
    private GameObject m_leftNode;                          // 左侧物品节点面板
    private GameObject m_rightNode;                         // 右侧物品节点面板
    private GameObject m_useBtn;
    private GameObject m_changeBtn;
    private GameObject m_right_btn_juexing;
    private GameObject m_right_btn_fenjie;
    private GameObject m_fenjie_panel;
    private GameObject m_buildinglight;

    /// <summary>
    /// Set when the select-role window opened this one. In crusade mode, btn_close hands control
    /// back to that window once and then clears the flag.
    /// </summary>
    private bool m_IsNeedOpenSelectRoleModel;

    #region 属性
    private GameObject m_attribute_panel;
    private PackageAttriWindow m_attribute_window;
    #endregion

    #region 升品
    private GameObject m_panel_shengpin;
    private PackageUpGradeWindow m_up_grade_window;
    private GameObject m_info_attr_grid;
    private GameObject m_info_attr_title;
    #endregion

    #region 强化
    private GameObject m_panel_qianghua;
    private PackageUpStrengthWindow m_up_strength_window;
    #endregion 

    #region 觉醒
    private GameObject m_wakeup_panel;
    private PackageWakeUpWindow m_wake_up_window;
    /// <summary>
    /// true when the wake-up panel was opened for the worn item (m_compare_item), false for the bag
    /// item (m_cur_item). The panel's btn_sure picks its target from this flag.
    /// </summary>
    private bool m_wake_up_type;
    #endregion

    /// <summary>
    /// Starts at none. OnClose never resets it, so after a reopen it can still read info, and
    /// ChangeLeftPanel(info) in OnOpen then returns early.
    /// </summary>
    private LeftFunType m_cur_fun_type = LeftFunType.none;

    /// <summary>
    /// Award rows for the last decompose id that RefreshDecPanel looked up. It is overwritten for
    /// each id in the loop.
    /// </summary>
    private List<data_Award> m_des_award_list;
    private UILabel m_blank_lab;
    private UILabel m_hunshi_lab;
    private UILabel m_dec_item_lab;

    /// <summary>
    /// Batches the three model resources for RefreshCurEquip. OnUpdate steps it every frame.
    /// </summary>
    private readonly SceneLoader _loader = new SceneLoader();

    public MainPackageWindow()
    {
    }

    /// <summary>
    /// Caches the window's fixed nodes by path. It hides the item template and the compare,
    /// decompose, upgrade, strength and wake-up panels, so OnOpen starts with only the bag list and
    /// model visible.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        m_show_btn_temp = GetComponent("Panel_Btn/show_btn_temp");
        // The template stays inactive. CloneGrid copies it and activates each copy.
        m_show_btn_temp.SetActive(false);

        m_Panel_show1 = this.GetComponent<UIWrapContent>("Panel_Btn/Panel_show1");
        m_Panel_show2 = this.GetComponent<UIWrapContent>("Panel_Btn/Panel_show2");
        m_Panel_show3 = this.GetComponent<UIWrapContent>("Panel_Btn/Panel_show3");

        m_compare_panel = GetComponent("Panel");
        m_compare_panel.SetActive(false);

        m_modleParent = GetComponent("back/monsterNode");

        m_hunshi_lab = GetComponent<UILabel>("back/btn_recharge/all_gold_lab");

        m_panel_btn = GetComponent("Panel_Btn");
        m_panel_shuoming = GetComponent("Panel/Panel_inuse/panel_info");

        // Compare node
        m_leftNode = Utility.FindNode(m_compare_panel, "Panel_inuse");
        // Left node is the worn piece and right node is the bag piece. The right node's buttons
        // are looked up under it so RefreshCompareItem and RefreshRightNode can toggle them.
        m_rightNode = Utility.FindNode(m_compare_panel, "Panel_inbag");

        m_useBtn = Utility.FindNode(m_rightNode, "btn_ues");
        m_changeBtn = Utility.FindNode(m_rightNode, "btn_change");
        m_right_btn_juexing = Utility.FindNode(m_rightNode, "btn_juexing");
        m_right_btn_fenjie = Utility.FindNode(m_rightNode, "btn_fenjie");

        m_panel_fujia = Utility.FindNode(m_leftNode, "panel_pro2");
        m_panel_awaken = Utility.FindNode(m_leftNode, "panel_pro3");
        m_fenjie_panel = Utility.FindNode(m_compare_panel, "Panel_fenjie");
        m_fenjie_panel.SetActive(false);
        mUse3DTouch = true;

        // These Y values are read before any refresh runs, because the layout code later
        // overwrites the same localPositions and the original resting spots would otherwise be
        // lost.
        m_left_pos_pro2Y = Utility.FindNode(m_leftNode, "panel_pro2").gameObject.transform.localPosition.y;
        m_left_pos_pro3Y = Utility.FindNode(m_leftNode, "panel_pro3").gameObject.transform.localPosition.y;
        m_left_pos_infoY = Utility.FindNode(m_leftNode, "panel_info").gameObject.transform.localPosition.y;

        m_right_pos_pro1Y = Utility.FindNode(m_rightNode, "panel_pro1").gameObject.transform.localPosition.y;
        m_right_pos_pro2Y = Utility.FindNode(m_rightNode, "panel_pro2").gameObject.transform.localPosition.y;
        m_right_pos_pro3Y = Utility.FindNode(m_rightNode, "panel_pro3").gameObject.transform.localPosition.y;
        m_right_pos_infoY = Utility.FindNode(m_rightNode, "panel_info").gameObject.transform.localPosition.y;

        // 属性
        this.m_attribute_panel = this.GetComponent("Panel_statebar");

        // 升品
        this.m_panel_shengpin = this.GetComponent("Panel/Panel_inuse/Panel_shengpin");
        this.m_panel_shengpin.SetActive(false);

        // 强化
        this.m_panel_qianghua = this.GetComponent("Panel/Panel_inuse/Panel_qianghua");
        this.m_panel_qianghua.SetActive(false);

        // 觉醒
        this.m_wakeup_panel = Utility.FindNode(m_compare_panel, "Panel_juexing");
        this.m_wakeup_panel.SetActive(false);

        // 左侧节点信息
        this.m_info_attr_grid = Utility.FindNode(m_leftNode, "attr_grid");
        this.m_info_attr_title = Utility.FindNode(m_leftNode, "lab_attribute_title");

        // 右侧节点信息
        this.m_dec_item_lab = Utility.FindNode<UILabel>(m_rightNode, "Panel_btn/btn_fenjie/lab_change");

        // Capacity label filled by RefreshOther with the used and total package size.
        this.m_blank_lab = this.GetComponent<UILabel>("back/lab_blank");
    }

    /// <summary>
    /// Creates fresh helper windows over the cached panels. OnClose sets all four references to
    /// null, so this must run on every open before anything calls OpenPanel on them.
    /// </summary>
    private void InitWindows()
    {
        // 属性
        this.m_attribute_window = new PackageAttriWindow();
        this.m_attribute_window.InitPanel(this.m_attribute_panel);

        // 升品
        this.m_up_grade_window = new PackageUpGradeWindow();
        this.m_up_grade_window.InitPanel(this.m_panel_shengpin);

        // 强化
        this.m_up_strength_window = new PackageUpStrengthWindow();
        this.m_up_strength_window.InitPanel(this.m_panel_qianghua);

        // 觉醒
        this.m_wake_up_window = new PackageWakeUpWindow();
        this.m_wake_up_window.InitPanel(this.m_wakeup_panel);
    }

    /// <summary>
    /// 刷新分解面板
    /// </summary>
    /// <param name="open"> 是否打开 </param>
    private void RefreshDecPanel(bool open)
    {
        // Closing only hides the panel. Opening rebuilds the reward list for the selected item's
        // decompose ids and needs m_cur_item to have an equip table row.
        this.m_fenjie_panel.SetActive(open);
        if (!open)
        {
            return;
        }

        data_Equip Table = data_EquipManager.instance.Find(m_cur_item.table.baseID);

        UIGrid grid = Utility.FindNode<UIGrid>(m_fenjie_panel, "Panel/GameObject");
        GameObject temp = Utility.FindNode(m_fenjie_panel, "Panel/icon");

        // DestroyImmediate is required here. Object.Destroy is deferred to the end of the frame,
        // so childCount would never drop and this loop would not end.
        while (grid.transform.childCount > 0)
        {
            UnityEngine.Object.DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }

        // For each decompose id, every award entry whose item exists in the item table gets its
        // own copy of the hidden icon template. Two ids that list the same item therefore show two
        // icons.
        foreach (uint ID in Table.decomposeLs.list)
        {
            this.m_des_award_list = Singleton<AwardManage>.instance.SearchBingData(ID);
            foreach (data_Award award in this.m_des_award_list)
            {
                foreach (data_Award.AwardItemData item in award.awardItemLs.list)
                {
                    // Rows whose item id has no item table entry are skipped instead of drawing an
                    // empty icon.
                    var item_table = data_ItemBaseManager.instance.Find(item.itemID); if (null == item_table) continue;
                    GameObject objTemp = NGUITools.AddChild(grid.gameObject, temp);
                    objTemp.SetActive(true);

                    Utility.SetUITex(Utility.FindNode<UITexture>(objTemp, "item_icon"), item_table.icon);
                    Utility.FindNode<UILabel>(objTemp, "lab_amount").text = Singleton<MainPackage>.instance.GetItemColorName(item_table);
                }
            }
        }

        // Lays out the freshly added icons. Without this call they would stay stacked at the
        // template position.
        grid.Reposition();
    }

    #region 核心控制

    /// <summary>
    /// The paths registered here are the exact strings OnClick compares against. Renaming a node
    /// means changing both places.
    /// </summary>
    protected override void OnRegisterComponents()
    {
        base.OnRegisterComponents();

        RegisterComponent("all_btn");
        RegisterComponent("wuqi_btn");
        RegisterComponent("pifeng_btn");
        RegisterComponent("zawu_btn");
        RegisterComponent("btn_close");

        RegisterComponent("equip_btn");
        RegisterComponent("cloak_btn");
        RegisterComponent("CloseButton");
        RegisterComponent("btn_change");
        RegisterComponent("Panel/Panel_inbag/btn_ues");

        //快速分解
        RegisterComponent("Panel/Panel_inbag/Panel_btn/btn_fenjie");

        //觉醒
        RegisterComponent("Panel/Panel_inbag/Panel_btn/btn_juexing");
        RegisterComponent("Panel/Panel_inuse/Panel_btn/btn_juexing");

        //强化
        RegisterComponent("Panel/Panel_inuse/Panel_btn/btn_qianghua");

        //升品
        RegisterComponent("Panel/Panel_inuse/Panel_btn/btn_shengpin");

        //信息
        RegisterComponent("Panel/Panel_inuse/Panel_btn/btn_xinxi");

        //道具分解
        RegisterComponent("Panel/Panel_fenjie/Panel/btn_cancel");
        RegisterComponent("Panel/Panel_fenjie/Panel/btn_sure");

        //觉醒
        RegisterComponent("Panel/Panel_juexing/Panel/btn_cancel");
        RegisterComponent("Panel/Panel_juexing/Panel/btn_sure");
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        // Order matters. The helpers and slots are rebuilt first because OnClose destroyed them.
        // Then the all tab is bound, the worn header, model and currency are painted, and the left
        // node is put into info mode.
        this.InitWindows();

        m_page_type = PageType.none;
        this.CloneGrid();
        BindingData(PageType.all);
        RefreshCurEquip();
        RefreshOther();
        ChangeLeftPanel(LeftFunType.info);

        // Plays the open sound at the window's position, using global setup row 0.
        FMOD_StudioSystem.instance.PlayOneShot(data_GlobalSetupManager.instance.Find(0).openWeaponWinSound, this.mWindowObject.transform.position);

        // Hides the login scene's building light while the window is open. OnClose and OnDestory
        // switch it back on.
        GameObject level_login = GameObject.Find("level_login");
        if (level_login != null)
        {
            m_buildinglight = Utility.FindNode(level_login, "buildinglight");
            m_buildinglight.SetActive(false);
        }

        // In story mode the camera's drag, scroll and touch input are disabled so gestures on the
        // window do not move the scene. OnClose restores all three.
        if (Global.GameMode == EGameMode.StoryMode && Singleton<StoryManager>.instance.CameraRoot && Singleton<StoryManager>.instance.CameraRoot.RtsCamera)
        {
            Singleton<StoryManager>.instance.CameraRoot.RtsCamera.MouseDragControl(false);
            Singleton<StoryManager>.instance.CameraRoot.RtsCamera.MouseScrollControl(false);
            Singleton<StoryManager>.instance.CameraRoot.RtsCamera.TouchControl(false);
        }

        // Opens the attribute side panel last, after the worn equipment has been painted.
        this.m_attribute_window.OpenPanel();
    }

    #endregion

    #region 显示UI

    protected override void OnVisible(bool isShow)
    {
        // Refreshes the currency and capacity text each time the window becomes visible again,
        // because another window may have changed them.
        base.OnVisible(isShow);
        if (isShow)
        {
            RefreshOther();
        }
    }

    protected override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
        // Steps the model loader once per frame. The loader is filled by RefreshCurEquip.
        this._loader.Update();
    }

    private void CloneGrid()
    {
        // index cycles 1, 2, 3 over the eighteen copies. The three counters give each column its
        // own slot count, 0 to 5.
        var index = 0;
        var index_bak1 = 0;
        var index_bak2 = 0;
        var index_bak3 = 0;
		mItemObjects.Clear();
        for (int i = 0; i < 18; i++)
        {
            var go = Utility.Instantiate(this.m_show_btn_temp) as GameObject;
            if (go == null)
            {
                continue;
            }
            ++index;
            // Wraps index back to 1 after 3, so every group of three copies fills columns 0, 1 and
            // 2 in that order.
            if (index > 3)
            {
                index = 1;
            }

			UIItemObject ui_item;
		    ui_item = new UIItemObject();
		    ui_item.Init(go);
            // index 3 goes to column 2, index 2 to column 1 (3 is not even), and index 1 to column
            // 0. The first copy becomes column 0 slot 0, the fourth becomes column 0 slot 1, and
            // so on.
            if (index % 3 == 0)
            {
                ui_item.Index = index_bak1;
                ui_item.Col = 2;
                Utility.SetIdentityChild(m_Panel_show3.gameObject, go);
                index_bak1++;
            }
            else if(index % 2 == 0)
            {
                ui_item.Index = index_bak2;
                ui_item.Col = 1;
                Utility.SetIdentityChild(m_Panel_show2.gameObject, go);
                index_bak2++;
            }
            else
            {
                ui_item.Index = index_bak3;
                ui_item.Col = 0;
                Utility.SetIdentityChild(m_Panel_show1.gameObject, go);
                index_bak3++;
            }
			
			go.SetActive(true);
			// Every slot starts blank, with its collider off, until BindingData or a wrap refresh
			// binds an item to it.
			ui_item.SetEmptySlot();
			mItemObjects.Add(ui_item);
            var evt_listener = Utility.ScriptGet<UIEventListener>(go);
            // Slot clicks go to _OnClickItemObject, which maps the clicked GameObject back to its
            // struct entry.
            evt_listener.onClick = _OnClickItemObject;
        }

        // Init on refresh item slot callback
        m_Panel_show1.onInitializeItem = (GameObject go, int idx, int ridx) => _OnRefreshItemSlot(go, (int)0, idx, ridx);
        m_Panel_show2.onInitializeItem = (GameObject go, int idx, int ridx) => _OnRefreshItemSlot(go, (int)1, idx, ridx);
        m_Panel_show3.onInitializeItem = (GameObject go, int idx, int ridx) => _OnRefreshItemSlot(go, (int)2, idx, ridx);

        // Sorting runs after the callbacks are set, so any slot refresh it triggers is already
        // routed to _OnRefreshItemSlot.
        m_Panel_show1.SortBasedOnScrollMovement();
        m_Panel_show2.SortBasedOnScrollMovement();
        m_Panel_show3.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// 刷新物品条目 
    /// </summary>
    /// <param name="go"> iterater by UIWrapContent </param>
    /// <param name="col"> Which column grid; 0,1,2 </param>
    /// <param name="idx"> Index by iterater UIWrapContent , Maybe it's UIWrapContent iterate index</param>
    /// <param name="ridx"> Origianl index by component </param>
	private void _OnRefreshItemSlot(GameObject go, int col, int idx, int ridx)
	{
        // Only slots created by CloneGrid are handled. A GameObject that is not in mItemObjects is
        // ignored.
        var item_idx = _FindUIItemObjByGameObj(go);
        if (item_idx < 0)
        {
            return;
        }

		var ui_item = mItemObjects[item_idx];
        // The item index is row times three plus column. For example, ridx -2 in column 1 gives
        // 2*3+1 = 7, the eighth item of the page. Math.Abs makes negative row indexes count
        // downward the same way as positive ones.
        var item_real_index = Math.Abs(ridx) * 3 + col;

		// Update by real index
		ui_item.Index = item_real_index;
		// Index is written back before the bounds check, so a slot that goes blank still remembers
		// which position it stands for.
		mItemObjects[item_idx] = ui_item;
        // Past the end of the page list the slot is unbound and blanked. For example, 7 items
        // leave the positions 7 and up blank.
        if (item_real_index >= m_cur_page_item_list.Count)
        {
            ui_item.BindItemData = null;
			mItemObjects[item_idx] = ui_item;
			ui_item.SetEmptySlot();
            return;
        }

        // Get find real index
        var item_data = m_cur_page_item_list[item_real_index];
        ui_item.SetChildShow(true);
		ui_item.OnRefreshItem(item_data);
		// OnRefreshItem set BindItemData on the local copy, so the copy is stored back by index.
		mItemObjects[item_idx] = ui_item;
	}

	// When item clicked
	private void _OnClickItemObject(GameObject go)
	{
		var item_idx = _FindUIItemObjByGameObj(go);
		if (item_idx >= 0)
		{
            _OnClickItemObject(mItemObjects[item_idx]);
		}
	}

    private void _OnClickItemObject(UIItemObject obj)
    {
        // obj.Index has to be the real page index here, which _OnRefreshItemSlot provides. The
        // selected item is then cleared of its new mark.
        this.m_cur_item = m_cur_page_item_list[obj.Index];
        m_cur_item.IsNew = false;

        // also dig the storage
        if (m_cur_item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip)
        {
            Singleton<MainPackage>.instance.ChangeEquipNew(m_cur_item.ID, m_cur_item.EquipIndex);           
        }
        else
        {
            Singleton<MainPackage>.instance.ChangeItemNew(m_cur_item.ID);
        }
        obj.SetNewFlg();
        // Opens the compare view for the pick. The tweeners are then reset so the panels replay
        // their entry animation on every pick.
        this.RefreshCompareItem(m_cur_item);
        if (this.m_rightNode)
        {
            Utility.ResetUITweeners(this.m_rightNode);
        }

        if (this.m_leftNode)
        {
            Utility.ResetUITweeners(this.m_leftNode);
        }
    }

	private int _FindUIItemObjByGameObj(GameObject go)
	{ 
        // Linear search over the eighteen slots. It returns -1 when go is not a slot root, and
        // every caller skips that case.
        for (int i = 0; i < mItemObjects.Count; i++)
        {
            if (mItemObjects[i].Root.Equals(go))
            {
                return i;
            }
        }
        return -1;
	}

	private int _FindUIItemObjByIndex(int realIndex)
	{
        // Returns the first slot whose Index equals realIndex, or -1 if none does.
        for (int i = 0; i < mItemObjects.Count; i++)
        {
            if (mItemObjects[i].Index == realIndex)
            {
                return i;
            }
        }
        return -1;   
	}
	
	/// <summary>
	/// 绑定数据
	/// </summary>
	private void _RefreshItems()
	{
        // Only the first min(page count, 18) items are placed here. With 20 items, items 18 and 19
        // appear only when scrolling triggers _OnRefreshItemSlot.
        var min_count = Math.Min(m_cur_page_item_list.Count, mItemObjects.Count);
        for (int i = 0; i < mItemObjects.Count; i++)
        {
            // Blanks every slot first, so slots beyond the new page's length do not keep items
            // from the previous tab.
            mItemObjects[i].SetEmptySlot();
        }

        for (int i = 0; i < min_count; i++)
        {
            var item = m_cur_page_item_list[i];
            var obj_equip_index = _FindUIItemObjByIndex(i);
            if (obj_equip_index < 0)
            {
                continue;
            }
            var ui_item = mItemObjects[obj_equip_index];
            ui_item.Root.SetActive(true);
            ui_item.SetChildShow(true);
            ui_item.OnRefreshItem(item);
			ui_item.SetNewFlg();
			// OnRefreshItem changed BindItemData on the copy, so it is stored back by index.
			mItemObjects[obj_equip_index] = ui_item;
        }
	}

    public void RefreshOther()
    {
        // 元宝
        m_hunshi_lab.text = string.Format("X {0}", Singleton<UserMgr>.instance.CurrentUser.Currency);

        // 文字提示当前背包已使用空间28/128 (原容量/现容量)
        m_blank_lab.text = string.Format(Utility.GetWordString(15), m_all_items.Count, data_PackageManager.instance.Size);
    }

    /// <summary>
    /// Performs the same painting as UIItemObject.OnRefreshItem, but looks up each child by name on
    /// every call without testing it. obj must therefore have every one of these children.
    /// </summary>
    private void OnRefreshItem(GameObject obj, Item item)
    {
        UILabel label_name = Utility.FindNode<UILabel>(obj, "lab_equip_name");
        Utility.FindNode<UISprite>(obj, "spr_quality").spriteName = "i_quality_" + item.quality;

        GameObject goSprAwake = Utility.FindNode(obj, "spr_awake");
        GameObject goSprJuexing = Utility.FindNode(obj, "spr_juexing");

        UISprite goSprBg = Utility.FindNode<UISprite>(obj, "Background");
        goSprBg.spriteName = "bg_quality_" + item.quality;

        label_name.text = string.Format("{0}{1}[-]", data_ColorManager.instance.Find((uint)GameDef.EItemQuality.EIQ_Legend).hexColor, Utility.GetWordString(item.table.nameIndex));

        if (!Singleton<MainPackage>.instance.isAwaken(item) &&  item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip)
        {
            label_name.text = Utility.GetWordString(item.table.nameIndex);
        }

        goSprAwake.SetActive(item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip && Singleton<MainPackage>.instance.isAwaken(item));

        goSprJuexing.SetActive(item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip && Singleton<MainPackage>.instance.isAwaken(item));

        GameObject goSprNumDi = Utility.FindNode(obj, "spr_num_di");
        goSprNumDi.SetActive(item.Count > 1);

        if (item.Count > 1)
        {
            Utility.FindNode<UILabel>(obj, "lab_num").text = item.Count.ToString();
        }
        else
        {
            Utility.FindNode<UILabel>(obj, "lab_num").text = string.Empty;
        }

        UITexture tex = Utility.FindNode<UITexture>(obj, "tex_equip");
        Utility.SetUITex(tex, item.table.icon);

        GameObject objSprJing = Utility.FindNode(obj, "spr_jing");
        objSprJing.SetActive(item.table.role != Singleton<UserMgr>.instance.CurRole.getRoleBase.role && item.table.role != 0);
    }

    public void RefreshCurEquip()
    {
        // Paints the header buttons for the worn weapon and cloak. An awakened piece gets a
        // legend-coloured name, as in the bag slots.
        UILabel label_weapon_name = GetComponent<UILabel>("back/equip_btn/lab_equip_name");
        UITexture tex_weapon = GetComponent<UITexture>("back/equip_btn/tex_equip");
        Utility.SetUITex(tex_weapon, Singleton<EquipPackage>.instance.CurWeaponEquip.Icon);

        GetComponent<UISprite>("back/equip_btn/spr_quality").spriteName = "i_quality_" + Singleton<EquipPackage>.instance.CurWeaponEquip.quality;
        GetComponent<UISprite>("back/equip_btn/Background").spriteName = string.Format("bg_quality_{0}", Singleton<EquipPackage>.instance.CurWeaponEquip.quality);

        if (Singleton<MainPackage>.instance.isAwaken(Singleton<EquipPackage>.instance.CurWeaponEquip))
        {
            label_weapon_name.text = string.Format("{0}{1}[-]", data_ColorManager.instance.Find((uint)GameDef.EItemQuality.EIQ_Legend).hexColor, Singleton<EquipPackage>.instance.CurWeaponEquip.EquipName);
        }
        else
        {
            label_weapon_name.text = Singleton<EquipPackage>.instance.CurWeaponEquip.EquipName;
        }

        UILabel label_cloak_name = GetComponent<UILabel>("back/cloak_btn/lab_equip_name");
        UITexture tex_cloak = GetComponent<UITexture>("back/cloak_btn/tex_equip");
        Utility.SetUITex(tex_cloak, Singleton<EquipPackage>.instance.CurCloakEquip.Icon);

        GetComponent<UISprite>("back/cloak_btn/spr_quality").spriteName = "i_quality_" + Singleton<EquipPackage>.instance.CurCloakEquip.quality;
        GetComponent<UISprite>("back/cloak_btn/Background").spriteName = string.Format("bg_quality_{0}", Singleton<EquipPackage>.instance.CurCloakEquip.quality);

        if (Singleton<MainPackage>.instance.isAwaken(Singleton<EquipPackage>.instance.CurCloakEquip))
        {
            label_cloak_name.text = string.Format("{0}{1}[-]", data_ColorManager.instance.Find((uint)GameDef.EItemQuality.EIQ_Legend).hexColor, Singleton<EquipPackage>.instance.CurCloakEquip.EquipName);
        }
        else
        {
            label_cloak_name.text = Singleton<EquipPackage>.instance.CurCloakEquip.EquipName;
        }

        // The previous model is destroyed before a new load, so a refresh never leaves two role
        // models under the node.
        if (m_monster_model != null)
        {
            Utility.Destroy(m_monster_model);
        }

        data_RoleBase role_data = Singleton<UserMgr>.instance.CurRole.getRoleBase;
        // Reset clears the previous batch. Then the role model and the two interface models of the
        // worn equipment are queued together.
        this._loader.Reset();
        _loader.Push(role_data.roleModel);
        _loader.Push(Singleton<EquipPackage>.instance.CurWeaponEquip.table.interfaceModel);
        _loader.Push(Singleton<EquipPackage>.instance.CurCloakEquip.table.interfaceModel);

        // Runs once the loader finishes. The role prefab is instantiated, put on the unit layer,
        // parented under modelNode, dressed via LoadEquip and set to the idle_ground animation.
        this._loader.CompletedCallBack = () =>
        {
            GD.ResouceSystem.ResourceCenter.instance.LoadPrefab(role_data.roleModel, (GameObject model) =>
            {
                Utility.SetObjectLayer(model, GameDef.UNIT_LAYER);

                if(model != null && m_modleParent != null)
                {
                    Utility.SetIdentityChild(Utility.FindNode(m_modleParent, "modelNode"), model);
                }

                Singleton<EquipPackage>.instance.LoadEquip(model);
                m_monster_model = model;
                Animator animator = m_monster_model.GetComponent<Animator>();

                if (animator)
                {
                    animator.Play("idle_ground");
                }
            });

            // The scene's current role model, if any, is re-dressed as well, so it matches the
            // newly worn equipment.
            if (Global.CurRoleModel != null)
            {
                Singleton<EquipPackage>.instance.LoadEquip(Global.CurRoleModel);
            }
        };
    }

    ///  绑定数据，分类
    private void SetAllItems()
    {
        // Reloads the package list reference. BindingData calls this first so every filter works
        // on current data.
        this.m_all_items = Singleton<MainPackage>.instance.allItems;
    }

    /// <summary>
    /// 绑定数据，分类
    /// 
    /// 点击页签按钮的时候触发刷新
    /// </summary>
    /// <param name="type"></param>
    public void BindingData(PageType type)
    {
        // Scrolls the bag back to the top before the contents change, so a shorter page does not
        // open mid-scroll.
        m_panel_btn.GetComponent<UIScrollView>().ResetPosition();
        m_page_type = type;
        SetAllItems();
        switch (type)
        {
            case PageType.all:
                // The all tab uses the same list instance as m_all_items, not a filtered copy.
                m_cur_page_item_list = m_all_items;
                break;
            case PageType.weapon:
                // Weapon and cloak tabs keep only equipment whose equipType matches. Non-equipment
                // always fails the test.
                m_cur_page_item_list = m_all_items.FindAll((Item item) =>
                {
                    if (item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip)
                    {
                        Equipment equipment = item as Equipment;
                        return equipment.equipType == (byte)GameDef.EItemSubType.EIST_Equip_Weapon;
                    }
                    return false;
                });
                break;
            case PageType.cloak:
                m_cur_page_item_list = m_all_items.FindAll((Item item) =>
                {
                    if (item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip)
                    {
                        Equipment equipment = item as Equipment;
                        return equipment.equipType == (byte)GameDef.EItemSubType.EIST_Equip_Cloak;
                    }
                    return false;
                });
                break;
            case PageType.other:
                // The other tab keeps only entries whose main type is a plain item, so equipment
                // never appears there.
                m_cur_page_item_list = m_all_items.FindAll(item =>
                {
                    return item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Item; 
                });
                break;
        }

		// Repaints the slots from the new page list, whichever tab was chosen.
		_RefreshItems();
    }

    #endregion

    #region 点击
    protected override void OnClickPressure(string path, GameObject gameObj)
    {
	    // A long press on a bag slot equips the pressed item directly, without opening the compare
	    // view. Presses that do not land on a slot are ignored.
	    var item_idx = _FindUIItemObjByGameObj(gameObj);
		if (item_idx >= 0)
		{
            UIItemObject ui_item = mItemObjects[item_idx];
			this.m_cur_item = ui_item.BindItemData;

			// 3DTouch View!
			m_cur_item.IsNew = false;
			// Clears the pressed item's new flag in memory, in storage and on the slot badge.
			Singleton<MainPackage>.instance.ChangeItemNew(m_cur_item.ID);
			ui_item.SetNewFlg();

			// Equipment bound to another role is rejected with word-table tip 14 before anything
			// changes.
			if (m_cur_item.table.role != Singleton<UserMgr>.instance.CurRole.getRoleBase.role)
			{
				TipsWindow.ShowTips(Utility.GetWordString(14), string.Empty, (int)TipsWindow.EType.OK);
				return;
			}

			// The same-kind worn piece is captured before equipping, so it can be shown
			// afterwards. Anything that is not a weapon is treated as a cloak.
			Equipment equipment = m_cur_item as Equipment;
			if (equipment.equipType == (byte)GameDef.EItemSubType.EIST_Equip_Weapon)
			{
				m_compare_item = Singleton<EquipPackage>.instance.CurWeaponEquip;
			}
			else 
			{
				m_compare_item = Singleton<EquipPackage>.instance.CurCloakEquip;
			}

			// 穿戴该装备
			if (Singleton<EquipPackage>.instance.CurEquip(equipment))
			{
				// After a successful equip, the selection moves to the piece that was worn before.
				// The header, model, current tab and attribute panel are all repainted.
				m_cur_item = m_compare_item;
				ChangeLeftPanel(LeftFunType.info);
				RefreshCurEquip();
				BindingData(m_page_type);
				this.m_attribute_window.OpenPanel();
				FMOD_StudioSystem.instance.PlayOneShot(data_GlobalSetupManager.instance.Find(0).useWeaponSound, this.mWindowObject.transform.position);
			}
		}
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        // Each tab resets the three columns' child positions before rebinding, so all slots start
        // from the top of the new list.
        if (path == "all_btn")
        {
            this.m_Panel_show1.ResetChildPositions();
            this.m_Panel_show2.ResetChildPositions();
            this.m_Panel_show3.ResetChildPositions();
            BindingData(PageType.all);
            return;
        }
        else if (path == "wuqi_btn")
        {
            this.m_Panel_show1.ResetChildPositions();
            this.m_Panel_show2.ResetChildPositions();
            this.m_Panel_show3.ResetChildPositions();
            BindingData(PageType.weapon);
            return;
        }
        else if (path == "pifeng_btn")
        {
            this.m_Panel_show1.ResetChildPositions();
            this.m_Panel_show2.ResetChildPositions();
            this.m_Panel_show3.ResetChildPositions();
            BindingData(PageType.cloak);
            return;
        }
        else if (path == "zawu_btn")
        {
            this.m_Panel_show1.ResetChildPositions();
            this.m_Panel_show2.ResetChildPositions();
            this.m_Panel_show3.ResetChildPositions();
            BindingData(PageType.other);
            return;
        }
        else if (path == "btn_close")
        {
            // The window closes first. Then control returns according to the game mode: story mode
            // reopens the story window and re-enables its camera script; crusade and arena modes
            // reopen their own screens.
            this.Close();
            
            if (Global.GameMode == EGameMode.StoryMode)
            {
                SingletonWindow<StoryMainWindow>.Get().Open();
                Singleton<StoryManager>.instance.CameraRoot.CameraMono.enabled = true;
                return;
            }
            if (Global.GameMode == EGameMode.CrusadeMode)
            {                
                // When the select-role window opened this one, closing hands back to that window
                // once instead of opening challenge mode selection.
                if (SingletonWindow<SelectRoleModelWindow>.Get() != null && m_IsNeedOpenSelectRoleModel == true)
                {
                    m_IsNeedOpenSelectRoleModel = false;
                    SingletonWindow<SelectRoleModelWindow>.Get().DoP2UpdateRoleEquip();
                    return;
                }            
                SingletonWindow<SelectChallengeModeWindow>.Get().Open();
                return;
            }
            if (Global.GameMode == EGameMode.ArenaMode)
            {
                // In arena mode an existing challenge window is shown again. Only if none exists
                // does the game change to the challenge stage.
                if (SingletonWindow<ChallengeModeWindow>.Get() != null)
                {
                    SingletonWindow<ChallengeModeWindow>.Get().Visible(true);
                    return;
                }
                Global.ChangeGameStage(GameDef.EGameStage.challenge_stage, true, null);
                return;
            }
            return;
        }
        else if (path == "equip_btn")
        {
			// Header buttons show the worn piece on the left only. With showRight false,
			// RefreshCompareItem also switches the bag to the matching tab.
			this.RefreshCompareItem(Singleton<EquipPackage>.instance.CurWeaponEquip,false);
			if (this.m_leftNode)
			{
				Utility.ResetUITweeners(this.m_leftNode);
			}
            return;
        }
        else if (path == "cloak_btn")
        {
            this.RefreshCompareItem(Singleton<EquipPackage>.instance.CurCloakEquip, false);
			if (this.m_leftNode)
			{
				Utility.ResetUITweeners(this.m_leftNode);
			}
            return;
        }
        else if (path == "CloseButton")
        {
            // Leaves the compare view: shows the model again, returns the left node to info mode
            // and rebinds the all tab.
            this.m_compare_panel.SetActive(false);
            this.m_modleParent.SetActive(true);
            ChangeLeftPanel(LeftFunType.info);

            this.BindingData(PageType.all);
            return;
        }
        else if (path == "btn_change")
        {
            // Equipping from the compare view follows the same role check and compare capture as
            // the long-press path. It also repaints the compare panel with the newly worn piece.
            if (m_cur_item.table.role != Singleton<UserMgr>.instance.CurRole.getRoleBase.role)
            {
                TipsWindow.ShowTips(Utility.GetWordString(14), string.Empty, (int)TipsWindow.EType.OK);
                return;
            }

            Equipment equipment = m_cur_item as Equipment;
            if (equipment.equipType == (byte)GameDef.EItemSubType.EIST_Equip_Weapon)
            {
                m_compare_item = Singleton<EquipPackage>.instance.CurWeaponEquip;
            }
            else
            {
                m_compare_item = Singleton<EquipPackage>.instance.CurCloakEquip;
            }

            // 穿戴该装备
            if (Singleton<EquipPackage>.instance.CurEquip(equipment))
            {
                m_cur_item = m_compare_item;
                this.ChangeLeftPanel(LeftFunType.info);

                // At this point m_compare_item is the piece that was worn before.
                // RefreshCompareItem shows it on the right against the new worn piece on the left.
                this.RefreshCompareItem(m_compare_item);
                this.RefreshCurEquip();
                this.BindingData(m_page_type);
                this.m_attribute_window.OpenPanel();
                FMOD_StudioSystem.instance.PlayOneShot(data_GlobalSetupManager.instance.Find(0).useWeaponSound, this.mWindowObject.transform.position);
            }
            return;
        }
        else if (path == "Panel/Panel_inuse/Panel_btn/btn_qianghua")
        {
            ChangeLeftPanel(LeftFunType.strength);
            return;
        }
        else if (path == "Panel/Panel_inuse/Panel_btn/btn_shengpin")
        {
            ChangeLeftPanel(LeftFunType.upgrade);
            return;
        }
        else if (path == "Panel/Panel_inuse/Panel_btn/btn_juexing")
        {
            // Wake-up from the worn side targets m_compare_item. The flag tells btn_sure which
            // item to wake.
            m_wake_up_window.OpenPanel(m_compare_item);
            m_wake_up_type = true;
            return;
        }
        else if (path == "Panel/Panel_inuse/Panel_btn/btn_xinxi")
        {
            ChangeLeftPanel(LeftFunType.info);
            return;
        }
        else if (path == "Panel/Panel_inbag/btn_ues")
        {
            // Uses one unit of the selected item, looked up by its table's base ID.
            Singleton<MainPackage>.instance.UseItemByItemID(m_cur_item.table.baseID, 1);
            return;
        }

        else if (path == "Panel/Panel_inbag/Panel_btn/btn_juexing")
        {
            // Wake-up from the bag side targets m_cur_item.
            m_wake_up_window.OpenPanel(m_cur_item);      
            m_wake_up_type = false;
            return;
        }
        else if (path == "Panel/Panel_inbag/Panel_btn/btn_fenjie")
        {           
            // 未觉醒
            if (!m_cur_item.IsWake)
            {
                // An item that is not awakened is discarded after a confirmation tip. Plain items
                // lose one unit. Equipment is removed from the package and from the user's
                // equipment by ID and EquipIndex.
                TipsWindow.ShowTips(string.Format(Utility.GetWordString("确认丢弃物品{0}?"), Utility.GetWordString(m_cur_item.table.nameIndex)), delegate
                {
                    // 丢弃物品
                    if (m_cur_item.table.mainType == (int)GameDef.EItemMainType.EIMT_Item)
                    {
                        Singleton<MainPackage>.instance.DecItem(m_cur_item.ID, 1);
                    }
                    else 
                    {
                        Singleton<MainPackage>.instance.RemoveItems(m_cur_item);
                        Singleton<UserMgr>.instance.CurrentUser.RemoveEquip(m_cur_item.ID, m_cur_item.EquipIndex);
                    }

                    // After discarding, the compare view closes, info mode is restored, and the
                    // current tab and capacity text are refreshed.
                    m_compare_panel.SetActive(false);
                    m_modleParent.SetActive(true);
                    ChangeLeftPanel(LeftFunType.info);

                    BindingData(m_page_type);
                    RefreshOther();
                }, null);
            }
            else
            {
                /// 已觉醒的界面
                if (!Singleton<EquipPackage>.instance.CheckDecompose(m_cur_item))
                {
                    // An awakened piece that fails CheckDecompose shows bubble text 61 and stops.
                    // Otherwise the decompose panel opens with its reward preview.
                    Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(61));
                    return;
                }

                RefreshDecPanel(true);

                if (m_fenjie_panel)
                {
                    Utility.ResetUITweeners(m_fenjie_panel);
                }
            }
            return;
        }

        else if (path == "Panel/Panel_fenjie/Panel/btn_cancel")
        {
            // Cancel only hides the decompose panel. The selection and the compare view stay as
            // they were.
            RefreshDecPanel(false);
            return;
        }
        else if (path == "Panel/Panel_fenjie/Panel/btn_sure")
        {
            // Confirm hides both the decompose panel and the compare view and resets to info mode
            // before DoDecEquip runs. The bag and capacity text are then rebound.
            RefreshDecPanel(false);
            m_compare_panel.SetActive(false);
            m_modleParent.SetActive(true);
            this.ChangeLeftPanel(LeftFunType.info);
            Singleton<EquipPackage>.instance.DoDecEquip(m_cur_item);

            BindingData(m_page_type);
            RefreshOther();
            return;
        }
        else if (path == "Panel/Panel_juexing/Panel/btn_cancel")
        {
            this.m_wake_up_window.ClosePanel();
            return;
        }
            
        else if (path == "Panel/Panel_juexing/Panel/btn_sure")
        {
            Item todo_item = null;
            // The target is chosen by which juexing button opened the panel: the worn piece if
            // true, the bag piece if false.
            if (this.m_wake_up_type)
            {
                todo_item = this.m_compare_item;
            }
            else
            {
                todo_item = this.m_cur_item;
            }           

            // Nothing happens when CheckWakeUp fails. On success, the awakened item is redrawn,
            // success bubble 63 is shown, and in story mode the item's ID and EquipIndex are
            // recorded.
            if (Singleton<EquipPackage>.instance.CheckWakeUp(todo_item))
            {
                Singleton<EquipPackage>.instance.WakeUpEquip(todo_item, this.m_wake_up_type);

                // If the right node was hidden, the redraw keeps it hidden, so a worn-only view
                // stays worn-only.
                if (!this.m_rightNode.activeInHierarchy)
                {
                    this.RefreshCompareItem(todo_item,false);
                }
                else
                {
                    this.RefreshCompareItem(todo_item);
                }

                // The wake-up panel is refreshed with the new state and then closed.
                this.m_wake_up_window.OpenPanel(todo_item);
                this.m_attribute_window.OpenPanel();
                Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(63));
                if (Global.GameMode == EGameMode.StoryMode)
                {
                    Singleton<StoryManager>.instance.AddWakeEquipId((int)todo_item.ID, todo_item.EquipIndex);
                }
                this.m_wake_up_window.ClosePanel();
            }

            return;
        }
    }

    #endregion

    private void ChangeLeftPanel(LeftFunType type)
    {
        // Same-type calls return at once, so the chosen sub-window is opened only on a real change
        // of mode.
        if (this.m_cur_fun_type == type)
        {
            return;
        }

        this.m_cur_fun_type = type;
        // Strength and upgrade each show their own panel. Info shows the extra-attribute, awaken
        // and description panels.
        this.m_panel_qianghua.SetActive(type == LeftFunType.strength);
        this.m_panel_fujia.SetActive(type == LeftFunType.info);
        this.m_panel_awaken.SetActive(type == LeftFunType.info);
        this.m_panel_shuoming.SetActive(type == LeftFunType.info);
        this.m_panel_shengpin.SetActive(type == LeftFunType.upgrade);

        // The base attribute grid and its title stay visible in every mode except upgrade.
        this.m_info_attr_grid.SetActive((type != LeftFunType.upgrade));
        this.m_info_attr_title.SetActive(type != LeftFunType.upgrade);

        // Each mode refreshes its content against m_compare_item, so that field must be set before
        // switching.
        switch (type)
        {
            case LeftFunType.strength:
                m_up_strength_window.OpenPanel(m_compare_item);
                break;

            case LeftFunType.upgrade:
                m_up_grade_window.OpenPanel(m_compare_item);
                break;

            case LeftFunType.info:
                RefreshLeftNode(m_leftNode, m_compare_item);
                break;
        }
    }

    protected override void OnClose()
    {
        base.OnClose();

        // Destroys the role model. RefreshCurEquip builds a new one on the next open.
        Utility.Destroy(this.m_monster_model);

        if (this.m_buildinglight != null)
        {
            this.m_buildinglight.SetActive(true);
        }

        // Wrap-content callbacks are detached before the slots are destroyed, so no later refresh
        // reaches _OnRefreshItemSlot with stale slots.
        if (this.m_Panel_show1)    m_Panel_show1.onInitializeItem = null;
        if (this.m_Panel_show2)    m_Panel_show2.onInitializeItem = null;
        if (this.m_Panel_show3)    m_Panel_show3.onInitializeItem = null;
        
        if (Global.GameMode == EGameMode.StoryMode && Singleton<StoryManager>.instance.CameraRoot && Singleton<StoryManager>.instance.CameraRoot.RtsCamera)
        {
            Singleton<StoryManager>.instance.CameraRoot.RtsCamera.MouseDragControl(true);
            Singleton<StoryManager>.instance.CameraRoot.RtsCamera.MouseScrollControl(true);
            Singleton<StoryManager>.instance.CameraRoot.RtsCamera.TouchControl(true);
        }
        
        // 关闭窗口是需清空临时数据
        if (this.m_attribute_window != null)
        {
            this.m_attribute_window = null;
        }

        if (this.m_up_grade_window != null)
        {
            this.m_up_grade_window.ClearGameObject();
            this.m_up_grade_window = null;
        }
        
        if (this.m_up_strength_window != null)
        {
            this.m_up_strength_window.ClearGameObject();
            this.m_up_strength_window = null;
        }

        if (this.m_wake_up_window != null)
        {
            this.m_wake_up_window.ClearGameObject();
            this.m_wake_up_window = null;
        }

        // Destroys every cloned slot and empties the list. CloneGrid rebuilds eighteen on the next
        // OnOpen.
        for (int i = 0; i < mItemObjects.Count; i++)
        {
			mItemObjects[i].Clear();
        }
		mItemObjects.Clear();
    }

    protected override void OnDestory()
    {
        base.OnDestory();

        // Also restores the building light on destroy, for a window that is torn down without
        // going through OnClose.
        if (this.m_buildinglight != null)
        {
            this.m_buildinglight.SetActive(true);
        }
    }

    #region 物品信息  信息面板
    private void RefreshCompareItem(Item item, bool showRight = true)
    {
        // Hides the model and shows the compare panel. The left, worn-equipment node appears only
        // for equipment.
        this.m_modleParent.SetActive(false);
        this.m_compare_panel.SetActive(true);
        this.m_leftNode.SetActive(item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip);

        if (item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip)
        {
            Equipment equipment = item as Equipment;
            if (equipment.equipType == (byte)GameDef.EItemSubType.EIST_Equip_Weapon)
            {
                // The right node always shows m_cur_item, not the item parameter. item decides
                // only the branch and which worn piece goes on the left.
                this.m_rightNode.SetActive(showRight);
                if (showRight)
                {
                    RefreshRightNode(m_rightNode, this.m_cur_item);
                }
                else
                {
                    // With the right node hidden, the bag is switched to the same equipment kind
                    // so the user can pick a replacement.
                    BindingData(PageType.weapon);
                }

                RefreshLeftNode(m_leftNode, Singleton<EquipPackage>.instance.CurWeaponEquip);
            }
            else if (equipment.equipType == (byte)GameDef.EItemSubType.EIST_Equip_Cloak)
            {
                this.m_rightNode.SetActive(showRight);
                if (showRight)
                {
                    RefreshRightNode(m_rightNode, this.m_cur_item);
                }
                else
                {
                    BindingData(PageType.cloak);
                }
                RefreshLeftNode(m_leftNode, Singleton<EquipPackage>.instance.CurCloakEquip);
            }
        }
        else
        {
            // Non-equipment shows only the right node, with the equipment-only panels and buttons
            // hidden.
            this.m_rightNode.SetActive(true);
            RefreshRightNode(m_rightNode, this.m_cur_item, false);
        }

        // The change button appears only when the right node is shown for equipment. The use
        // button is always hidden here.
        this.m_changeBtn.SetActive(this.m_rightNode.activeSelf && item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip);
        this.m_useBtn.SetActive(false);
    }

    private void RefreshRightNode(GameObject Node, Item item, bool isEquip = true)
    {
        // Header first: name, type, icon and count. Then the attribute, awaken and description
        // panels below it.
        RefreshNodeAllTip(Node, item);

        GameObject nodePanel = Utility.FindNode(Node, "Panel_xinxi2");
        GameObject panel_pro1 = Utility.FindNode(nodePanel, "panel_pro1");
        GameObject panel_pro2 = Utility.FindNode(nodePanel, "panel_pro2");
        GameObject panel_pro3 = Utility.FindNode(nodePanel, "panel_pro3");
        GameObject panel_info = Utility.FindNode(nodePanel, "panel_info");

        UIGrid attrGrid = Utility.FindNode<UIGrid>(panel_pro1, "shuxing");
        UIGrid addAttrGrid = Utility.FindNode<UIGrid>(panel_pro2, "shuxing2");
        UIGrid awakenGrid = Utility.FindNode<UIGrid>(panel_pro3, "awaken_pro_grid");

        UILabel lab_desc = Utility.FindNode<UILabel>(panel_info, "lab_des");
        UISprite bg_Sprite = Utility.FindNode<UISprite>(Node, "icon_inuse/Background");
        
        bool isEnAddAttr = false;
        bool isEnAwaken = false;

        // The decompose/discard button reads decompose for awakened items and discard otherwise,
        // matching the branch the button takes in OnClick.
        this.m_dec_item_lab.text = item.IsWake ? Utility.GetWordString("分解") : Utility.GetWordString("丢弃");
        nodePanel.SetActive(true);
        panel_pro1.SetActive(isEquip);
        panel_pro2.SetActive(isEquip);
        panel_pro3.SetActive(isEquip);

        this.m_right_btn_fenjie.SetActive(isEquip);
        this.m_right_btn_juexing.SetActive(isEquip);
        bg_Sprite.spriteName = string.Format("bg_quality_{0}", item.quality);
        
        if (isEquip)
        {
            GameObject line_object = Utility.FindNode(panel_pro2, "Sprite_line2");
            GameObject add_tip_object = Utility.FindNode(Node, "lab_add_tips");
            line_object.SetActive(false);
            add_tip_object.SetActive(false);

            // The strength level comes from the current role's weapon or cloak slot, not from the
            // item. Every weapon in the bag therefore shows the same bonus level.
            Equipment equipment = item as Equipment;
            int strengthlv = 0;
            GetStrengthLv(equipment, ref strengthlv);
            data_EquipEnhance strength_data = Singleton<EquipPackage>.instance.GetEquipEnhanceTable(item.table.subType, strengthlv, item.table.role);

            // 基础属性
            GameObject lab_attribute_title_obj = Utility.FindNode(Node, "lab_attribute_title");

            int attr_index = 0;
            if (lab_attribute_title_obj)
            {
                // All base-attribute labels are hidden first, so labels left over from a previous
                // item do not remain on screen.
                for (int i = 0; i < m_attributestrs_ui_count; i++)
                {
                    GameObject temp = Utility.FindNode(attrGrid.gameObject, "lab_attribute_tips_" + i);
                    temp.SetActive(false);
                }

                GameObject line1_object = Utility.FindNode(panel_pro1, "Sprite_line1");
                lab_attribute_title_obj.SetActive(true);
                line1_object.SetActive(true);

                // Base attributes fill the labels in order. Entries without a matching label node
                // are skipped without using up an index.
                foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item_pair in equipment.GetBaseAttribute)
                {
                    Item.AttributsArrClass temp = item_pair.Value;
                    if (!temp.IsBase)
                    {
                        continue;
                    }

                    GameObject temp_obj = Utility.FindNode(attrGrid.gameObject, "lab_attribute_tips_" + attr_index);
                    if (temp_obj != null)
                    {
                        temp_obj.SetActive(true);

                        if (strength_data == null)
                        {
                            temp_obj.GetComponent<UILabel>().text = String.Format("{0} + {1}", Utility.GetAttributeStr(item_pair.Key), temp.AttriValue);
                        }
                        else
                        {
                            // The bonus is proAddRate parts per 10000 of the base value, but at
                            // least the strength level. For value 250, rate 1200 and level 3:
                            // 250*1200/10000 = 30, shown as + 250 (+30). For value 10: 1 is below
                            // 3, so +3 is shown.
                            int add_value = Math.Max((int)strength_data.level, (temp.AttriValue * strength_data.proAddRate) / 10000);
                            temp_obj.GetComponent<UILabel>().text = String.Format("{0} + {1} (+{2})", Utility.GetAttributeStr(item_pair.Key), temp.AttriValue, add_value);
                        }

                        attr_index++;
                    }
                }

                attrGrid.Reposition();
            }

            // 附加属性
            attr_index = 0;
            // Additional attributes are the entries where IsBase is false. Their tip and divider
            // appear only if at least one exists, and missing label nodes are logged as errors.
            if (add_tip_object)
            {
                for (int i = 0; i < m_add_attributestrs_ui_count; ++i)
                {
                    GameObject temp = Utility.FindNode(addAttrGrid.gameObject, "lab_add_attribute_" + i);
                    // 兼容处理
                    if (temp)
                    {
                        temp.SetActive(false);
                    } else {
                        SingletonMonoBehavior<Logger>.instance.Error("找不到UI：lab_add_attribute_" + i);
                    }

                }

                foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item_pair in equipment.GetBaseAttribute)
                {
                    Item.AttributsArrClass temp = item_pair.Value;
                    if (temp.IsBase)
                    {
                        continue;
                    }
                    
                    // isEnAddAttr records that this section has content. The layout step at the
                    // end uses it.
                    isEnAddAttr = true;
                    add_tip_object.SetActive(true);
                    line_object.SetActive(true);
                    GameObject temp_obj = Utility.FindNode(addAttrGrid.gameObject, "lab_add_attribute_" + attr_index);
                    if (temp_obj != null)
                    {
                        temp_obj.SetActive(true);
                        if (strength_data == null)
                        {
                            temp_obj.GetComponent<UILabel>().text = String.Format("{0} + {1}", Utility.GetAttributeStr(item_pair.Key), temp.AttriValue);
                        }
                        else
                        {
                            int add_value = Math.Max((int)strength_data.level, (temp.AttriValue * strength_data.proAddRate) / 10000);
                            temp_obj.GetComponent<UILabel>().text = String.Format("{0} + {1} (+{2})", Utility.GetAttributeStr(item_pair.Key), temp.AttriValue, add_value);
                        }
                        attr_index++;
                    }
                }
            } else {
                SingletonMonoBehavior<Logger>.instance.Error("找不到UI：lab_add_tips");
            }
            addAttrGrid.Reposition();

            // 觉醒属性
            UILabel lab_awaken_title_obj = Utility.FindNode<UILabel>(panel_pro3, "lab_awaken_title");

            // isEnAwaken is set whenever the awaken title exists, whether or not the item is
            // awakened. The unawakened text fills the same space.
            if (lab_awaken_title_obj)
            {
                isEnAwaken = true;

                for (int i = 0; i < m_awaken_pro_ui_count; ++i)
                {
                    GameObject temp = Utility.FindNode(awakenGrid.gameObject, "lab_awaken_pro_" + i);

                    // 容错处理
                    if (temp)
                    {
                        temp.SetActive(false);
                    } else {
                        SingletonMonoBehavior<Logger>.instance.Error("找不到UI：lab_awaken_pro_" + i);
                    }
                }

                GameObject line3_object = Utility.FindNode(panel_pro3, "Sprite_line3");

                // An awakened item lists one label per wake-up buff found in the buff table.
                // Unknown buff ids are skipped without using up a label.
                if (Singleton<MainPackage>.instance.isAwaken(item))
                {
                    lab_awaken_title_obj.text = Utility.GetWordString(50);
                    attr_index = 0;
                    BuffBase buffTable = null;

                    foreach (var wakeUp in equipment.WakeUpBuff)
                    {
                        buffTable = BuffBaseManager.instance.Find(wakeUp);

                        if (buffTable != null)
                        {
                            GameObject temp_obj = Utility.FindNode(awakenGrid.gameObject, "lab_awaken_pro_" + attr_index);
                            temp_obj.SetActive(true);
                            temp_obj.GetComponent<UILabel>().text = Utility.GetWordString(buffTable.describeIndex);
                            attr_index++;
                        }
                    }
                }
                else
                {
                    // An unawakened item shows title word 51 and two fixed explanation lines in
                    // the first two labels.
                    lab_awaken_title_obj.text = Utility.GetWordString(51);

                    GameObject temp_obj = Utility.FindNode(awakenGrid.gameObject, "lab_awaken_pro_0");
                    if (temp_obj)
                    {
                        temp_obj.SetActive(true);
                        temp_obj.GetComponent<UILabel>().text = Utility.GetWordString("未觉醒说明1");
                    }

                    GameObject temp_obj2 = Utility.FindNode(awakenGrid.gameObject, "lab_awaken_pro_1");
                    if (temp_obj2)
                    {
                        temp_obj2.SetActive(true);
                        temp_obj2.GetComponent<UILabel>().text = Utility.GetWordString("未觉醒说明2");
                    }
                }
            } else {
                SingletonMonoBehavior<Logger>.instance.Error("找不到UI：lab_awaken_title");
            }

            // Lower panels move up to cover sections without content. With neither section, info
            // moves to pro2's Y. With awaken but no additional attributes, pro3 moves to pro2's Y
            // and info to pro3's Y.
            if (!isEnAddAttr && !isEnAwaken)
            {
                panel_info.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_right_pos_pro2Y);
            }
            else if (!isEnAddAttr)
            {
                // pro3 takes panel_info's x together with the anchor Y.
                panel_pro3.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_right_pos_pro2Y);
                panel_info.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_right_pos_pro3Y);
            }
            else if (!isEnAwaken)
            {
                panel_info.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_right_pos_pro3Y); ;
            }
            else
            {
                panel_pro3.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_right_pos_pro3Y);
                panel_info.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_right_pos_infoY);
            }

            // Equipment uses the narrower 230 description width beside the attribute columns.
            // Non-equipment uses 330 and moves info up to pro1's Y.
            lab_desc.width = 230;
        }
        else
        {
            panel_info.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_right_pos_pro1Y);
            lab_desc.width = 330;
        }

        // When Flg is false, word 20 is appended to the item's tip text.
        lab_desc.text = item.Flg ?
            Utility.GetWordString(item.table.itemTipsIndex) :
            string.Format("{0}{1}", Utility.GetWordString(item.table.itemTipsIndex), Utility.GetWordString(20));
    }
	
	public void RefreshNodeAllTip(GameObject Node, Item item)
	{
        // The header colour comes from the item's quality row. Equipment adds the current role's
        // strength level after the name and its subtype word, 300 plus subType, to the type line.
        data_Color table_color = data_ColorManager.instance.Find((uint)item.quality);
	    if (item.table.mainType == (byte)GameDef.EItemMainType.EIMT_Equip)
		{
			int strengthlv = 0;
			GetStrengthLv(item as Equipment, ref strengthlv);
			Utility.FindNode<UILabel>(Node, "icon_inuse/inuse_name").text = string.Format("{0}{1} + {2}[-]", table_color.hexColor, Utility.GetWordString(item.table.nameIndex), strengthlv.ToString());
			Utility.FindNode<UILabel>(Node, "icon_inuse/eq_type").text = string.Format(Utility.GetWordString("道具说明职业类型"), table_color.hexColor, Utility.GetWordString(item.table.roleIndex), Utility.GetWordString(300 + item.table.subType));
		}
        else
        {
            Utility.FindNode<UILabel>(Node, "icon_inuse/inuse_name").text = string.Format("{0}{1}[-]", table_color.hexColor, Utility.GetWordString(item.table.nameIndex));
            Utility.FindNode<UILabel>(Node, "icon_inuse/eq_type").text = string.Format(Utility.GetWordString("道具说明职业类型"), table_color.hexColor, Utility.GetWordString(item.table.roleIndex), string.Empty);
        }

        if (item.table.role == 0 || Singleton<UserMgr>.instance.CurRole.getRoleBase.role == item.table.role)
        {
            table_color = data_ColorManager.instance.Find((uint)GameDef.EItemQuality.EIQ_Normal);
        }
        else
        {
            table_color = data_ColorManager.instance.Find((uint)GameDef.EItemQuality.EIQ_Magic);
        }

        UITexture tex = Utility.FindNode<UITexture>(Node, "icon_inuse/tex_equip");
        Utility.SetUITex(tex, item.Icon);

        UISprite spr_quality = Utility.FindNode<UISprite>(Node, "icon_inuse/spr_quality");
        spr_quality.spriteName = "i_quality_" + item.quality;
        // Moves the quality sprite just past the right end of the name label, 5 units out, using
        // the Left rule in SetFlagPosition. The path is built from Node's name, so it matches only
        // nodes directly under Panel.
        SetFlagPosition(string.Empty, "Panel/" + Node.name + "/icon_inuse/spr_quality", "Panel/" + Node.name + "/icon_inuse/inuse_name", 5, (int)GameUtils.ECoorType.Left);
        
        GameObject objSprNumDi = Utility.FindNode(Node, "icon_inuse/spr_num_di");
		if (objSprNumDi != null) {
			objSprNumDi.SetActive(item.Count > 1);
		}
	    // As in the slots, the count shows only above one.
	    Utility.FindNode<UILabel>(Node, "icon_inuse/lab_num").text = item.Count > 1 ? item.Count.ToString() : string.Empty;
	}

    private void RefreshLeftNode(GameObject Node, Item item)
    {
        // A null item leaves the left node as it is.
        if (item == null)
        {
            return;
        }

        // The shown item becomes m_compare_item, so later strength, upgrade and worn-side wake-up
        // actions apply to whatever is on the left.
        m_compare_item = item as Equipment;
        RefreshNodeAllTip(Node, item);

        GameObject panel_pro1 = Utility.FindNode(Node, "panel_pro1");
        GameObject panel_pro2 = Utility.FindNode(Node, "panel_pro2");
        GameObject panel_pro3 = Utility.FindNode(Node, "panel_pro3");
        GameObject panel_info = Utility.FindNode(Node, "panel_info");

        UIGrid attrGrid = Utility.FindNode<UIGrid>(panel_pro1, "attr_grid");
        UIGrid addAttrGrid = Utility.FindNode<UIGrid>(panel_pro2, "add_attr_grid");
        UIGrid awakenGrid = Utility.FindNode<UIGrid>(panel_pro3, "awaken_pro_grid");

        UILabel lab_desc = Utility.FindNode<UILabel>(panel_info, "lab_des");

        int strengthlv = 0;
        GetStrengthLv(item as Equipment, ref strengthlv);

        // Bonus row looked up by subtype, the role's strength level and the item's role. A null
        // result means labels show the plain value without a bonus.
        data_EquipEnhance strength_data = Singleton<EquipPackage>.instance.GetEquipEnhanceTable(item.table.subType, strengthlv, item.table.role);
        Equipment equipment = item as Equipment;

        bool isEnAddAttr = false;
        bool isEnAwaken = false;

        // 基础属性
        for (int i = 0; i < m_attributestrs_ui_count; i++)
        {
            GameObject temptemp = Utility.FindNode(attrGrid.gameObject, "lab_attribute_tips_" + i);
            temptemp.SetActive(false);
        }

        GameObject line_object = Utility.FindNode(Node, "lab_add_tips");
        GameObject line2_object = Utility.FindNode(panel_pro2, "Sprite_line2");
        line2_object.SetActive(false);
        line_object.SetActive(false);

        int attr_index = 0;
        int awaken_index = 0;

        // Fills base-attribute labels in order. Unlike the right node, a missing label node is not
        // tested here, so the grid needs one label per base attribute.
        foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item_pair in equipment.GetBaseAttribute)
        {
            Item.AttributsArrClass temp = item_pair.Value;
            if (!temp.IsBase)
            {
                continue;
            }

            GameObject temptemp = Utility.FindNode(attrGrid.gameObject, "lab_attribute_tips_" + attr_index);
            temptemp.SetActive(true);
            int add_value = temp.AttriValue;
            if (strength_data == null)
            {
                temptemp.GetComponent<UILabel>().text = String.Format("{0} + {1}", Utility.GetAttributeStr(item_pair.Key), temp.AttriValue);
            }
            else
            {
                // Same bonus rule as the right node: max(level, value*proAddRate/10000) with
                // integer division. This side formats it without a space before the bracket.
                add_value = Math.Max((int)strength_data.level, (temp.AttriValue * strength_data.proAddRate) / 10000);
                temptemp.GetComponent<UILabel>().text = String.Format("{0} + {1}(+{2})", Utility.GetAttributeStr(item_pair.Key), temp.AttriValue, add_value);
            }

            attr_index++;
        }

        attrGrid.Reposition();

        // 附加属性
        if (line_object)
        {
            // Clears the additional labels and refills them only with entries where IsBase is
            // false. A missing node is logged, not treated as an error.
            for (int i = 0; i < m_add_attributestrs_ui_count; ++i)
            {
                GameObject temptemp = Utility.FindNode(addAttrGrid.gameObject, "lab_add_attribute_" + i);
                if (temptemp)
                {
                    temptemp.SetActive(false);
                }
                else
                {
                    SingletonMonoBehavior<Logger>.instance.Log("找不到UI：lab_add_attribute_" + i);
                }

            }
            attr_index = 0;
            foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item_pair in equipment.GetBaseAttribute)
            {
                Item.AttributsArrClass temp = item_pair.Value;
                if (temp.IsBase)
                {
                    continue;
                }
                isEnAddAttr = true;
                line_object.SetActive(true);
                line2_object.SetActive(true);
                GameObject temptemp = Utility.FindNode(addAttrGrid.gameObject, "lab_add_attribute_" + attr_index);
                if (temptemp != null)
                {
                    temptemp.SetActive(true);
                    if (strength_data == null)
                    {
                        temptemp.GetComponent<UILabel>().text = String.Format("{0} + {1}", Utility.GetAttributeStr(item_pair.Key), temp.AttriValue);
                    }
                    else
                    {
                        int add_value = Math.Max((int)strength_data.level, (temp.AttriValue * strength_data.proAddRate) / 10000);
                        temptemp.GetComponent<UILabel>().text = String.Format("{0} + {1} (+{2})", Utility.GetAttributeStr(item_pair.Key), temp.AttriValue, add_value);
                    }

                    attr_index++;
                }
            }
        }
        else
        {
            SingletonMonoBehavior<Logger>.instance.Log("找不到UI：lab_add_tips");
        }

        // 觉醒属性
        UILabel lab_awaken_title_obj = Utility.FindNode<UILabel>(Node, "lab_awaken_title");
        // Awaken section works as on the right node: buff descriptions for awakened items, two
        // fixed lines otherwise.
        if (lab_awaken_title_obj)
        {
            isEnAwaken = true;
            for (int i = 0; i < m_awaken_pro_ui_count; ++i)
            {
                GameObject temptemp = Utility.FindNode(awakenGrid.gameObject, "lab_awaken_pro_" + i);
                if (temptemp)
                {
                    temptemp.SetActive(false);
                }
                else
                {
                    SingletonMonoBehavior<Logger>.instance.Log("找不到UI：lab_awaken_pro_" + i);
                }
            }

            GameObject line3_object = Utility.FindNode(panel_pro3, "Sprite_line3");
            if (Singleton<MainPackage>.instance.isAwaken(item))
            {
                lab_awaken_title_obj.text = Utility.GetWordString(50);
                awaken_index = 0;
                BuffBase buffTable = null;
                foreach (var wakeUp in equipment.WakeUpBuff)
                { 
                    buffTable = BuffBaseManager.instance.Find(wakeUp);
                    if (buffTable != null)
                    {
                        GameObject temptemp = Utility.FindNode(awakenGrid.gameObject, "lab_awaken_pro_" + awaken_index);
                        temptemp.SetActive(true);
                        temptemp.GetComponent<UILabel>().text = Utility.GetWordString(buffTable.describeIndex);
                        awaken_index++;
                    }
                } 
            }
            else
            {
                lab_awaken_title_obj.text = Utility.GetWordString(51);
                GameObject temptemp = Utility.FindNode(awakenGrid.gameObject, "lab_awaken_pro_0");
                if (temptemp)
                {
                    temptemp.SetActive(true);
                    temptemp.GetComponent<UILabel>().text = Utility.GetWordString("未觉醒说明1");
                }
                GameObject temptemp2 = Utility.FindNode(awakenGrid.gameObject, "lab_awaken_pro_1");
                if (temptemp2)
                {
                    temptemp2.SetActive(true);
                    temptemp2.GetComponent<UILabel>().text = Utility.GetWordString("未觉醒说明2");
                }
            }
        }
        else
        {
            SingletonMonoBehavior<Logger>.instance.Log("找不到UI：lab_awaken_title");
        }

        // Description uses the item's itemTips. Word 20 is appended when Flg is false.
        lab_desc.text = item.Flg ?
            Utility.GetWordString(item.itemTips) :
            string.Format("{0}{1}", Utility.GetWordString(item.itemTips), Utility.GetWordString(20));

        // Same gap-closing layout as the right node, using the left node's anchors.
        if (!isEnAddAttr && !isEnAwaken)
        {
            panel_info.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_left_pos_pro2Y);
        }
        else if (!isEnAddAttr)
        {
            panel_pro3.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_left_pos_pro2Y);
            panel_info.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_left_pos_pro3Y);
        }
        else if (!isEnAwaken)
        {
            panel_info.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_left_pos_pro3Y); ;
        }
        else
        {
            panel_pro3.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_left_pos_pro3Y);
            panel_info.transform.localPosition = new Vector3(panel_info.transform.localPosition.x, m_left_pos_infoY);
        }
    }
    #endregion

    #region 外部接口

    public void DoOpenEuqipPanelFromSelectRoleWin(bool isWeapon = true)
    {
        // Opened from the select-role window. Setting the flag makes btn_close return there, and
        // only the chosen worn piece is shown, with the bag switched to its kind.
        this.m_IsNeedOpenSelectRoleModel = true;
        if (isWeapon)
        {
            this.RefreshCompareItem(Singleton<EquipPackage>.instance.CurWeaponEquip,false);
        }
        else
        {
            this.RefreshCompareItem(Singleton<EquipPackage>.instance.CurCloakEquip, false);
        }
    }

    #endregion

    /// <summary>
    /// 设置旗帜
    /// </summary>
    /// <param name="strFlagUIName1">左侧完整UI路径</param>
    /// <param name="strFlagUIName2">右侧完整UI路径</param>
    /// <param name="strTxtUIName">文本UI路径</param>
    /// <param name="iVal">偏移值</param>
    /// <param name="iType">类型</param>
    private void SetFlagPosition(string strFlagUIName1, string strFlagUIName2, string strTxtUIName, int iVal = 0, int iType = (int)GameUtils.ECoorType.Both)
    {
        // An empty path leaves that side's flag untouched. RefreshNodeAllTip passes an empty first
        // path, so only the right-hand flag moves.
        GameObject temp1 = null;
        GameObject temp2 = null;
        if (strFlagUIName1 != Utility.stringEmpty)
        {
            temp1 = GetComponent(strFlagUIName1);
        }
        if (strFlagUIName2 != Utility.stringEmpty)
        {
            temp2 = GetComponent(strFlagUIName2);
        }

        // The three types read the label's x as its left edge (Left), its centre (Both) or its
        // right edge (Right). The left flag sits half a sprite width plus iVal beyond that edge.
        // Widths are integers, so halves round down.
        if (temp1 != null)
        {
            UISprite sprite = temp1.GetComponent<UISprite>();
            if (iType == (int)GameUtils.ECoorType.Left)
            {
                temp1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - (sprite.width / 2) - iVal, temp1.transform.localPosition.y);
            }
            else if (iType == (int)GameUtils.ECoorType.Both)
            {
                temp1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - (this.GetComponent<UILabel>(strTxtUIName).width / 2) - (sprite.width / 2) - iVal, temp1.transform.localPosition.y);
            }
            else if (iType == (int)GameUtils.ECoorType.Right)
            {
                temp1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - (this.GetComponent<UILabel>(strTxtUIName).width) - (sprite.width / 2) - iVal, temp1.transform.localPosition.y);
            }
        }

        if (temp2 != null)
        {
            UISprite sprite = temp2.GetComponent<UISprite>();
            if (iType == (int)GameUtils.ECoorType.Left)
            {
                // Left: the right flag goes at x + label width + sprite width/2 + iVal. For x 0,
                // width 120, sprite 24 and iVal 5, that is 0+120+12+5 = 137.
                temp2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + (this.GetComponent<UILabel>(strTxtUIName).width) + (sprite.width / 2) + iVal, temp2.transform.localPosition.y);
            }
            else if (iType == (int)GameUtils.ECoorType.Both)
            {
                temp2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + (this.GetComponent<UILabel>(strTxtUIName).width / 2) + (sprite.width / 2) + iVal, temp2.transform.localPosition.y);
            }
            else if (iType == (int)GameUtils.ECoorType.Right)
            {
                temp2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + (sprite.width / 2) + iVal, temp2.transform.localPosition.y);
            }
        }
    }

    #region 升品
    public void UpGradeRefresh(Item item)
    {
        // Called after an upgrade. It repaints the left header only, then rebinds the all tab and
        // refreshes the attribute panel.
        RefreshNodeAllTip(this.m_leftNode, item);
        BindingData(PageType.all);
        this.m_attribute_window.OpenPanel();
    }
    #endregion

    #region 强化
    public void UpStrengthRefresh(Item item)
    {
        // Called after strengthening. The full left node is repainted so the new bonus values
        // appear, then the all tab and attribute panel are refreshed.
        RefreshNodeAllTip(this.m_leftNode, item);
        RefreshLeftNode(this.m_leftNode, item);
        BindingData(PageType.all);
        this.m_attribute_window.OpenPanel();
    }
    #endregion	

    #region 道具信息 

    private void GetStrengthLv(Equipment equip, ref int strengthLv)
    {
        // The level belongs to the current role's weapon or cloak slot. Any equipType other than
        // weapon reads the cloak level.
        if (equip.equipType == (byte)GameDef.EItemSubType.EIST_Equip_Weapon)
        {
            strengthLv = Singleton<UserMgr>.instance.CurRole.WeaponStrengthLevel;
        }
        else
        {
            strengthLv = Singleton<UserMgr>.instance.CurRole.CloakStrengthLevel;
        }
    }
    
    #endregion
}
