/*
 * Shows one of four shops (item, race, gold, soldier) as a paged grid of ShopItemIcon cells plus a
 * shared buy panel. OnOpen takes the item list and shop type from its parameters, sets page
 * labels, currency text and, for the item shop, refresh count and cost, then InitItemGoodsData
 * redraws the grid. New data later arrives through RefreshItemShopData or RefreshRaceShopData,
 * which redraw the same way. m_cur_page holds the index of the first shown item rather than a page
 * number, and the arrows move it by ShopManager.MAXSHOPGRID. Cells register countdown labels
 * through AddLabel, OnUpdate rewrites them each frame, and purchases go through a click closure
 * rebuilt each time the buy panel opens.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
using System;

public class ShopWindow : SingletonWindow<ShopWindow>
{
    private UIGrid m_good_grid; //商品列表框架
    private GameObject m_good_go;   //商品Icon预设
    private UILabel m_refresh_time_lab; //商店刷新时间显示
    private GameObject m_buy_panel; //商品详情面板
    private GameObject m_buy_go;    //商品详情克隆模板
    private UILabel m_renovate_time_lab;    //商店刷新次数显示
    private UILabel m_gold_lab; //玩家金额显示
    private UITexture m_gold_ui;    //玩家货币种类的UI
    private GameObject m_item_refresh_panel;    //道具商店刷新面板
    private UITexture m_spr_icon;   //商品详情页面-物品 icon贴图
    private UILabel m_lab_name; //商品详情页面-物品 名字 
    private UILabel m_lab_count;    //商品详情页面-物品 数量
    private UILabel m_lab_miaoshu;  //商品详情页面-物品 描述
    private GameObject m_buy_btn_sure;  //商品详情页面-确定购买按钮
    private UITexture m_buy_tex;    //商品详情页面-货币种类UI  
    private UILabel m_buy_price;    //商品详情页面-货币价格
    private GameObject m_btn_zuo;   //点击左按钮
    private GameObject m_btn_you;   //点击右按钮
    private UILabel m_lab_least;    //当前页码
    private UILabel m_lab_max;  //最大页码
    private GameObject m_refresh_need_panel;    //刷新图标物品
    private UITexture m_refresh_ui; //刷新图标物品-贴图
    private UILabel m_refresh_num_lab;  //刷新需要物品的数量

    /// <summary>
    /// Only the list for the current shop type is used; the others keep whatever was last assigned.
    /// </summary>
    private List<ShopItemProto> m_item_list;    //道具商人数据列表
    private List<RaceItemProto> m_race_list;    //竞技场商店数据列表
    private List<RaceItemProto> m_soldier_list; //军资商店数据列表
    private List<RaceItemProto> m_gold_list;    //军勇商店数据列表

    private ShopManager.ShopType m_shop_type;   //商店类型
    /// <summary>
    /// Index of the first shown item, a multiple of MAXSHOPGRID: the second page starts at
    /// MAXSHOPGRID, not at 1.
    /// </summary>
    private int m_cur_page; //界面当前页
    /// <summary>
    /// Item count of the current type's list; it bounds paging and decides which slots are filled.
    /// </summary>
    private int list_count; //当前序列里面最多有的道具个数

    /// <summary>
    /// Countdown labels keyed by item id, added by cells during a redraw and rewritten each frame
    /// in OnUpdate.
    /// </summary>
    private Dictionary<uint, UILabel> m_race_refresh_time_list = new Dictionary<uint, UILabel>();    //购买次数恢复倒计时List
    /// <summary>
    /// Cells are created on demand and reused across pages and shop types; index i is grid slot i.
    /// </summary>
    private List<ShopItemIcon> m_shop_item_icon_list = new List<ShopItemIcon>();    //商店物品List

    /// <summary>
    /// Invoked once on close and then cleared, so it has to be set again for each opening.
    /// </summary>
    public Utility.VoidDelegate OnCloseCallback { get; set; }


    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitItemGoodsData()
    {
        if (m_shop_type != ShopManager.ShopType.item_shop)
        {
            // Cleared before the redraw because each visible cell registers its label again, and
            // AddLabel would otherwise hit duplicate keys.
            m_race_refresh_time_list.Clear();
        }
     
        DisplayItemList();
        // Repositioning after cells are shown or hidden packs the active ones together.
        m_good_grid.Reposition();
    }

    /// <summary>
    /// 显示商店列表
    /// </summary>
    private void DisplayItemList()
    {
        // Declared outside the loop; the item-shop branch never sets _race_item, so item-shop
        // cells get null.
        RaceItemProto _race_item = null;
        data_ShoplItem _data = null;
        bool _sell_out = false;
        // Slot i shows item m_cur_page + i; with offset 12 and list_count 15, slots 0 to 2 show
        // items 12 to 14 and existing later slots are hidden.
        for (int i = 0; i < ShopManager.MAXSHOPGRID; i++)
        {
            if (i + m_cur_page < list_count)
            {
                if (m_shop_type == ShopManager.ShopType.item_shop)
                {
                    _data = data_ShoplItemManager.instance.Find(m_item_list[i + m_cur_page].itemId);
                    _sell_out = m_item_list[i + m_cur_page].isSellOut;
                }
                else if (m_shop_type == ShopManager.ShopType.race_shop)
                {
                    _data = data_ShoplItemManager.instance.Find(m_race_list[i + m_cur_page].itemId);
                    _race_item = m_race_list[i + m_cur_page];
                    _sell_out = false;
                }
                else if (m_shop_type == ShopManager.ShopType.gold_shop)
                {
                    _data = data_ShoplItemManager.instance.Find(m_gold_list[i + m_cur_page].itemId);
                    _race_item = m_gold_list[i + m_cur_page];
                    _sell_out = false;
                }
                else if (m_shop_type == ShopManager.ShopType.soldier_shop)
                {
                    _data = data_ShoplItemManager.instance.Find(m_soldier_list[i + m_cur_page].itemId);
                    _race_item = m_soldier_list[i + m_cur_page];
                    _sell_out = false;
                }

                // Icons are indexed by grid slot, so slot i always maps to
                // m_shop_item_icon_list[i]. A missing shop table entry hides the slot's icon.
                if (i >= m_shop_item_icon_list.Count)
                {
                    // New cells are cloned from the shop_1 template under the grid and are
                    // afterwards only hidden, never removed.
                    GameObject _go = NGUITools.AddChild(m_good_grid.gameObject, m_good_go);
                    m_shop_item_icon_list.Add(new ShopItemIcon(_go));
                }
                m_shop_item_icon_list[i].SetActive(_data != null);
                if (_data == null) continue;
                // 底部货币图标
                if (i == 0)
                {
                    // The bottom currency icon is taken from the first slot's price item on each
                    // redraw.
                    data_ItemBase _data_base = data_ItemBaseManager.instance.Find(_data.itemId);
                    if (_data_base != null)
                    {
                        Utility.SetUITex(m_gold_ui, _data_base.icon, true);
                    }
                }

                // Refresh also re-registers this cell's countdown label for non-item shops.
                m_shop_item_icon_list[i].Refresh(_data, _race_item, m_shop_type, _sell_out);
            }
            else if (i < m_shop_item_icon_list.Count)
            {
                // Only slots that already have a cell need hiding; uncreated slots do not exist
                // yet.
                m_shop_item_icon_list[i].SetActive(false);
            }

        }

    }

    /// <summary>
    /// 检查当前页数是否合格
    /// </summary>
    /// <param name="Count">页数</param>
    /// <returns></returns>
    private bool CheckPage(int Count)
    {
        // An offset above Count shows one message and returns false; a negative offset is reset to
        // 0 with another message and also returns false.
        if (m_cur_page > Count)
        {
            AwardManage.instance.ShowBubble(Utility.GetWordString(311));
            return false;
        }

        if (m_cur_page < 0)
        {
            m_cur_page = 0;
            AwardManage.instance.ShowBubble(Utility.GetWordString(312));
            return false;
        }

        return true;
    }

    /// <summary>
    /// 打开购买面板
    /// </summary>
    /// <param name="data"></param>
    /// <param name="exchangeNumber"></param>
    /// <param name="isSellOut"></param>
    public void ShowOrCloseBuyPanel(data_ShoplItem data, int exchangeNumber, bool isSellOut)
    {
        // Opens the panel and fills it from the goods item (goodsID) and the price item (itemId);
        // if the goods item is missing it returns before the buy button is rebound.
        m_buy_panel.SetActive(true);
        data_ItemBase _data = data_ItemBaseManager.instance.Find(data.goodsID);
        if (_data == null) return;
        m_lab_count.text = " x " + data.num;
        m_lab_name.text = Utility.GetWordString(_data.nameIndex);
        m_lab_miaoshu.text = Utility.GetWordString(_data.itemTipsIndex);
        m_buy_price.text = data.price.ToString();
        Utility.SetUITex(m_spr_icon, _data.icon, false);
        data_ItemBase _buy_base = data_ItemBaseManager.instance.Find(data.itemId);
        if (_buy_base != null)
        {
            Utility.SetUITex(m_buy_tex, _buy_base.icon, false);
        }
        else
        {
            // Clearing the texture keeps a previous item's price icon from showing.
            m_buy_tex.mainTexture = null;
        }

        // Copies captured by the closure act as counters for this panel opening, so repeated
        // clicks are refused before new data arrives: with a limit of 3 and 2 used, one buy is
        // sent and the next click shows the limit message.
        int _exchangeNumber = exchangeNumber;
        bool _isSellOut = isSellOut;

        // Assignment replaces the previous opening's handler, so only the item shown last can be
        // bought.
        UIEventListener.Get(m_buy_btn_sure).onClick = (value) =>
        {
            // Reads m_shop_type at click time, not when the panel opened.
            switch (m_shop_type)
            {
                // Each branch first checks the price with CheckCanBuyItem; the item shop then
                // checks the sold-out flag, the other shops the exchange count against the row's
                // exchangeNum, and each shop has its own shortage message.
                case ShopManager.ShopType.item_shop:
                    if (ShopManager.instance.CheckCanBuyItem(data.price,m_shop_type))
                    {
                        if (!_isSellOut)
                        {
                            _isSellOut = true;
                            ShopManager.instance.BuyItem(data.goodsID, data.num, data.price, m_shop_type, data.id);
                        }
                        else
                        {
                            AwardManage.instance.ShowBubble(Utility.GetWordString(306));
                        }
                    }
                    else
                    {
                        AwardManage.instance.ShowBubble(Utility.GetWordString(308));
                    }
                    break;
                case ShopManager.ShopType.race_shop:
                    if (ShopManager.instance.CheckCanBuyItem(data.price, m_shop_type))
                    {
                        if (_exchangeNumber < data.exchangeNum)
                        {
                            _exchangeNumber++;
                            ShopManager.instance.BuyItem(data.goodsID, data.num, data.price, m_shop_type, data.id);
                        }
                        else
                        {
                            AwardManage.instance.ShowBubble(Utility.GetWordString(307));
                        }
                    }
                    else
                    {
                        AwardManage.instance.ShowBubble(Utility.GetWordString(305));
                    }
                    break;
                case ShopManager.ShopType.soldier_shop:
                    if (ShopManager.instance.CheckCanBuyItem(data.price, m_shop_type))
                    {
                        if (_exchangeNumber < data.exchangeNum)
                        {
                            _exchangeNumber++;
                            ShopManager.instance.BuyItem(data.goodsID, data.num, data.price, m_shop_type, data.id);
                        }
                        else
                        {
                            AwardManage.instance.ShowBubble(Utility.GetWordString(307));
                        }
                    }
                    else
                    {
                        AwardManage.instance.ShowBubble(Utility.GetWordString(304));
                    }
                    break;
                // Covers gold_shop and any other type, with the same exchange-limit logic as race
                // and soldier shops.
                default:
                    if (ShopManager.instance.CheckCanBuyItem(data.price, m_shop_type))
                    {
                        if (_exchangeNumber < data.exchangeNum)
                        {
                            _exchangeNumber++;
                            ShopManager.instance.BuyItem(data.goodsID, data.num, data.price, m_shop_type, data.id);
                        }
                        else
                        {
                            AwardManage.instance.ShowBubble(Utility.GetWordString(307));
                        }
                    }
                    else
                    {
                        AwardManage.instance.ShowBubble(Utility.GetWordString(313));
                    }
                    break;
            }
        };
    }

    /// <summary>
    /// Caches widgets by path; m_good_go is the cell template DisplayItemList clones, and buy-panel
    /// children are searched under Panel_buy.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        m_good_grid = GetComponent<UIGrid>("shop");
        m_good_go = GetComponent("shop_1");
        m_refresh_time_lab = GetComponent<UILabel>("F5/Label");
        m_buy_panel = GetComponent("Panel_buy");
        m_buy_go = GetComponent("Panel_buy/GameObject2/GameObject");
        m_renovate_time_lab = GetComponent<UILabel>("F5/btn_sure/renovate_time");
        m_gold_lab = GetComponent<UILabel>("gold/txt");
        m_gold_ui = GetComponent<UITexture>("gold/ui");
        m_item_refresh_panel = GetComponent("F5");

        m_spr_icon = Utility.FindNode<UITexture>(m_buy_panel, "spr_icon");
        m_lab_name = Utility.FindNode<UILabel>(m_buy_panel, "lab_Name");
        m_lab_count = Utility.FindNode<UILabel>(m_buy_panel, "lab_count");
        m_lab_miaoshu = Utility.FindNode<UILabel>(m_buy_panel, "lab_miaoshu");
        m_buy_btn_sure = Utility.FindNode(m_buy_panel, "btn_buy");
        m_buy_tex = Utility.FindNode<UITexture>(m_buy_panel, "tex_icon");
        m_buy_price = Utility.FindNode<UILabel>(m_buy_panel, "lab_money");

        m_btn_you = GetComponent("btn_you");
        m_btn_zuo = GetComponent("btn_zuo");
        m_lab_least = GetComponent<UILabel>("page_number/lab_least");
        m_lab_max = GetComponent<UILabel>("page_number/lab_max");
        m_refresh_need_panel = GetComponent("F5_need");
        m_refresh_ui = Utility.FindNode<UITexture>(m_refresh_need_panel, "tex_icon");
        m_refresh_num_lab = Utility.FindNode<UILabel>(m_refresh_need_panel, "lab_num");
    }

    /// <summary>
    /// Registers back, page arrows, buy-panel close and item-shop refresh buttons so OnClick
    /// receives their paths.
    /// </summary>
    protected override void OnRegisterComponents()
    {
        base.OnRegisterComponents();
        RegisterComponent("btn_up");
        RegisterComponent("btn_zuo");
        RegisterComponent("btn_you");
        RegisterComponent("Panel_buy/btn_close");
        RegisterComponent("F5/btn_sure");
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        m_cur_page = 0;
        // Parameters[0] is the item list and Parameters[1] the ShopType; the list must be
        // List<ShopItemProto> for the item shop and List<RaceItemProto> otherwise, or the cast
        // throws.
        m_shop_type = (ShopManager.ShopType)Parameters[1];
        m_item_refresh_panel.SetActive(m_shop_type == ShopManager.ShopType.item_shop);
        m_refresh_need_panel.SetActive(m_shop_type == ShopManager.ShopType.item_shop);

        //道具商店需设置刷新图标和刷新道具所需数量
        if (m_shop_type == ShopManager.ShopType.item_shop)
        {
            m_item_list = (List<ShopItemProto>)Parameters[0];
            list_count = m_item_list.Count;
            if (m_renovate_time_lab != null)
            {
                m_renovate_time_lab.text = "(" + UserMgr.instance.CurrentUser.RefreshShopNum + "/" + ShopManager.instance.MaxRefreshNum + ")";
            }
            // Looks up the cost of the next refresh by count + 1; after 2 refreshes it shows the
            // cost of refresh 3.
            data_Shop _item_shop_table = ShopManager.instance.GetShopTable(UserMgr.instance.CurrentUser.RefreshShopNum + 1);

            if (_item_shop_table != null)
            {
                data_ItemBase _table = data_ItemBaseManager.instance.Find(_item_shop_table.itemId);
                if (_table != null)
                {
                    Utility.SetUITex(m_refresh_ui, _table.icon, true);
                }
                m_refresh_num_lab.text = _item_shop_table.itemCount.ToString();
            }
        }
        else if (m_shop_type == ShopManager.ShopType.race_shop)
        {
            m_race_list = (List<RaceItemProto>)Parameters[0];
            list_count = m_race_list.Count;
        }
        else if (m_shop_type == ShopManager.ShopType.soldier_shop)
        {
            m_soldier_list = (List<RaceItemProto>)Parameters[0];
            list_count = m_soldier_list.Count;
        }
        else if (m_shop_type == ShopManager.ShopType.gold_shop)
        {
            m_gold_list = (List<RaceItemProto>)Parameters[0];
            list_count = m_gold_list.Count;
        }

        //设置界面翻页数
        m_lab_least.text = "1";
        // An empty shop still shows one page.
        if (list_count == 0)
        {
            m_lab_max.text = "1";
        }
        else
        {
            // Ceiling division: MAXSHOPGRID + 1 items give 2 pages.
            m_lab_max.text = Math.Ceiling((double)list_count / ShopManager.MAXSHOPGRID).ToString();
        }

        //设置界面左右按钮消失与否
        m_btn_you.SetActive(list_count > ShopManager.MAXSHOPGRID);
        // Hidden because the offset starts at 0.
        m_btn_zuo.SetActive(false);

        // The currency shown depends on m_shop_type, so this runs after the type is set above.
        RefreshGoldText();
        InitItemGoodsData();
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        base.OnClick(path, gameObj);
        if (path == "btn_up")
        {
            Close();
            // Returns to the race main window in race mode and to challenge selection in other
            // modes except story mode, where nothing is opened.
            if (Global.GameMode == EGameMode.RaceMode)
            {
                SingletonWindow<RaceMainWindow>.Get().Open();
            }
            else if(Global.GameMode != EGameMode.StoryMode)
            {
                SingletonWindow<SelectChallengeModeWindow>.Get().Open();
            }
        
        }
        else if (path == "btn_you")
        {
            // Advances only when the next page has at least one item, then hides the right arrow
            // if no page follows.
            if (m_cur_page + ShopManager.MAXSHOPGRID < list_count)
            {
                {
                    m_cur_page+= ShopManager.MAXSHOPGRID;
                    InitItemGoodsData();
                    m_btn_you.SetActive(m_cur_page + ShopManager.MAXSHOPGRID < list_count);
                    m_btn_zuo.SetActive(true);
                }
            }
            // Page label is offset / MAXSHOPGRID + 1, written even when the offset did not change.
            m_lab_least.text = ((m_cur_page + ShopManager.MAXSHOPGRID) / ShopManager.MAXSHOPGRID).ToString();
        }
        else if (path == "btn_zuo")
        {
            if (m_cur_page >= ShopManager.MAXSHOPGRID)
            { 
                // Written before the decrement: the old offset divided by MAXSHOPGRID equals the
                // new page number, e.g. leaving offset 2 * MAXSHOPGRID shows 2.
                m_lab_least.text = (m_cur_page/ ShopManager.MAXSHOPGRID).ToString();
                {
                    m_cur_page -= ShopManager.MAXSHOPGRID;
                    InitItemGoodsData();
                    m_btn_you.SetActive(true);
                    m_btn_zuo.SetActive(m_cur_page > 0);
                }
            }
        }
        else if (path == "Panel_buy/btn_close")
        {
            m_buy_panel.SetActive(false);
        }
        else if (path == "F5/btn_sure")
        {
            // Only asks ShopManager to refresh; the new list comes back through
            // RefreshItemShopData.
            if (ShopManager.instance.CheckRefreshItemShop())
            {
                ShopManager.instance.RefreshItemShop();        
            }
            else
            {
                AwardManage.instance.ShowBubble(Utility.GetWordString(309));
            }
        }
    }

    /// <summary>
    /// Runs every frame: non-item shops rewrite each registered countdown from GetRaceCDTime for
    /// its item id, and the item shop shows its shop refresh timer after a localized prefix.
    /// </summary>
    protected override void OnUpdate(float deltaTime)
    {
        if (m_shop_type != ShopManager.ShopType.item_shop)
        {
            foreach (KeyValuePair<uint, UILabel> item in m_race_refresh_time_list)
            {
                item.Value.text = Utility.FormatTime(ShopManager.instance.GetRaceCDTime(item.Key, m_shop_type), Utility.FormatTimeFlags.All);
            }
        }
        else
        {
            m_refresh_time_lab.text = string.Format("{0}{1}", Utility.GetWordString(310), Utility.FormatTime(ShopManager.instance.ShopRefreshTimes, Utility.FormatTimeFlags.All));
        }

    }

    /// <summary>
    /// Clearing the labels means the next open starts with no labels left from old cells.
    /// </summary>
    protected override void OnClose()
    {
        if (OnCloseCallback != null)
        {
            OnCloseCallback.Invoke();
            OnCloseCallback = null;
        }
        m_race_refresh_time_list.Clear();
    }

    /// <summary>
    /// 刷新道具商店界面
    /// </summary>
    /// <param name="list"></param>
    /// <param name="type"></param>
    public void RefreshItemShopData(List<ShopItemProto> list, ShopManager.ShopType type)
    {
        // Resets to the first page and updates the refresh count and cost text, but not the cost
        // icon, before redrawing and resetting page labels and arrows as OnOpen does.
        m_cur_page = 0;
        m_item_list = list;
        list_count = list.Count;
        m_shop_type = type;
        if (m_renovate_time_lab != null)
        {
            m_renovate_time_lab.text = "(" + UserMgr.instance.CurrentUser.RefreshShopNum + "/" + ShopManager.instance.MaxRefreshNum + ")";
        }
        data_Shop _item_shop_table = ShopManager.instance.GetShopTable(UserMgr.instance.CurrentUser.RefreshShopNum + 1);
        if (_item_shop_table != null)
        {
            m_refresh_num_lab.text = _item_shop_table.itemCount.ToString();
        }

        InitItemGoodsData();

        //设置界面翻页数
        m_lab_least.text = "1";
        if (list_count == 0)
        {
            m_lab_max.text = "1";
        }
        else
        {
            m_lab_max.text = Math.Ceiling((double)list_count / ShopManager.MAXSHOPGRID).ToString();
        }

        //设置界面左右按钮消失与否
        m_btn_you.SetActive(list_count > ShopManager.MAXSHOPGRID);
        m_btn_zuo.SetActive(false);
    }

    /// <summary>
    /// 刷新竞技场商店界面
    /// </summary>
    /// <param name="list"></param>
    /// <param name="type"></param>
    public void RefreshRaceShopData(List<RaceItemProto> list, ShopManager.ShopType type)
    {
        // Keeps the current offset, and page labels and arrows are not recomputed; any type other
        // than gold or race is stored as the soldier list.
        list_count = list.Count;
        m_shop_type = type;

        if (type == ShopManager.ShopType.gold_shop)
        {
            m_gold_list = list;
        }
        else if(type == ShopManager.ShopType.race_shop)
        {
            m_race_list = list;
        }
        else
        {
            m_soldier_list = list;
        }

        InitItemGoodsData();
    }

    /// <summary>
    /// 刷新货币金额显示
    /// </summary>
    public void RefreshGoldText()
    {
        // Picks the user balance by shop type: Currency for the item shop, StoryGold, StoryTroops
        // or RacePoints for the others; an unknown type leaves the text unchanged.
        if (m_gold_lab != null)
        {
            switch (m_shop_type)
            {
                case ShopManager.ShopType.item_shop:
                    m_gold_lab.text = UserMgr.instance.CurrentUser.Currency.ToString();
                    break;
                case ShopManager.ShopType.gold_shop:
                    m_gold_lab.text = UserMgr.instance.CurrentUser.UserData.StoryGold.ToString();
                    break;
                case ShopManager.ShopType.soldier_shop:
                    m_gold_lab.text = UserMgr.instance.CurrentUser.UserData.StoryTroops.ToString();
                    break;
                case ShopManager.ShopType.race_shop:
                    m_gold_lab.text = UserMgr.instance.CurrentUser.RacePoints.ToString();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 添加次数恢复倒计时组件
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="label"></param>
    public void AddLabel(uint itemId, UILabel label)
    {
        // Dictionary.Add throws on a repeated itemId, so the map must be cleared before cells
        // register again, as InitItemGoodsData does for non-item shops.
        m_race_refresh_time_list.Add(itemId, label);
    }

}
