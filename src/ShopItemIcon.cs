/*
 * Binds one shop grid cell to a shop table row and, for shops other than the item shop, to a
 * purchase record. Refresh stores the row, record, shop type and sold-out flag, then Init fills
 * the cell: item shops show a gold price, while other shops show exchange count, cost and a
 * countdown label handed to ShopWindow for per-frame updates. Clicking the cell opens ShopWindow's
 * buy panel with the stored values, and SetSellOut marks the cell when its row id matches.
 */
using UnityEngine;
using ProtoBuf;

/// <summary>
/// 商店Item Icon
/// </summary>
public class ShopItemIcon
{
    private GameObject _parent;
    private data_ShoplItem _table;
    /// <summary>
    /// Purchase record for race, gold or soldier shops; null for the item shop.
    /// </summary>
    private RaceItemProto _proto;
    private ShopManager.ShopType _shop_type;
    /// <summary>
    /// Kept so a click passes the current sold-out state, including one set later by SetSellOut, to
    /// the buy panel.
    /// </summary>
    private bool _isSellOut;

    private UITexture item_txt;     //物品icon贴图
    private UILabel item_name;      //物品名字
    private UILabel item_num;       //物品数量

    private GameObject gold_go;     //购买品为道具小金币UI的父游戏物体
    private GameObject exchange_go; //非道具的其它商品父游戏物体
    private UILabel gold_text;      //小金币标签
    private UITexture gold_ui;      //小金币贴图
    private UILabel exchange_text;  //兑换次数Lable
    private UILabel exchange_time;  //CD倒计时条
    private UILabel exchange_cost;  //非道具商品消耗价格
    private UITexture exchange_ui;  //非道具商品消耗类型贴图
    private GameObject sellout_go;  //已售罄标记
    private GameObject huifu_go;    //物品恢复次数


    /// <summary>
    /// Looks up all child widgets once; the gold and exchange children are searched under their own
    /// nodes, so the prefab must contain both.
    /// </summary>
    public ShopItemIcon(GameObject parent)
    {
        this._parent = parent;
        item_txt = Utility.FindNode<UITexture>(parent, "Texture");
        item_name = Utility.FindNode<UILabel>(parent, "lab_name");
        item_num = Utility.FindNode<UILabel>(parent, "lab_num");
        gold_go = Utility.FindNode(parent, "gold");
        exchange_go = Utility.FindNode(parent, "exchange");
        gold_text = Utility.FindNode<UILabel>(gold_go, "txt");
        gold_ui = Utility.FindNode<UITexture>(gold_go, "ui");
        exchange_text = Utility.FindNode<UILabel>(exchange_go, "txt");
        exchange_time = Utility.FindNode<UILabel>(exchange_go, "time");
        exchange_cost = Utility.FindNode<UILabel>(exchange_go,"lab_cost");
        exchange_ui = Utility.FindNode<UITexture>(exchange_go, "ui");
        sellout_go = Utility.FindNode(parent, "sellout");
        huifu_go = Utility.FindNode(parent, "huifu");
    }

    /// <summary>
    /// 购买按钮方法
    /// </summary>
    /// <param name="obj"></param>
    private void OnBuy(GameObject obj)
    {
        // The item shop has no record, so it sends 0 exchanges.
        int _exchangeNumber = _proto == null?0:_proto.exchangeNumber;
        ShopWindow.Get().ShowOrCloseBuyPanel(_table, _exchangeNumber, _isSellOut);   
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void Init()
    {
        // Assignment replaces any earlier handler, so reusing the cell for another row does not
        // stack clicks.
        UIEventListener.Get(_parent).onClick = OnBuy;
        // Item named by the row's itemId, whose icon is shown as the price icon; the goods
        // themselves come from goodsID below.
        data_ItemBase _base = data_ItemBaseManager.instance.Find(_table.itemId);

        if (_shop_type == ShopManager.ShopType.item_shop)
        {
            gold_go.SetActive(true);
            exchange_go.SetActive(false);
            huifu_go.SetActive(false);
            gold_text.text = _table.price.ToString();
            if (_base != null)
            {
                Utility.SetUITex(gold_ui, _base.icon, true);
            }
        }
        else
        {
            gold_go.SetActive(false);
            exchange_go.SetActive(true);
            // This branch needs a record; the countdown label is registered under the record's
            // itemId, and AddLabel throws on a repeated key unless ShopWindow cleared its map
            // first.
            ShopWindow.Get().AddLabel(_proto.itemId, exchange_time);
            // Shows a localized prefix, then bought count over the row's limit, e.g. "2 / 5".
            exchange_text.text = Utility.GetWordString(314) + _proto.exchangeNumber + " / " + _table.exchangeNum;
            exchange_cost.text = _table.price.ToString();
            if (_base != null)
            {
                Utility.SetUITex(exchange_ui, _base.icon , true);
            }
            // The countdown and recovery marker show only after at least one exchange has been
            // used.
            if (_proto.exchangeNumber > 0)
            {
                huifu_go.SetActive(true);
                exchange_time.gameObject.SetActive(true);
            }
            else
            {
                huifu_go.SetActive(false);
                exchange_time.gameObject.SetActive(false);
            }
        }

        item_num.text = "X" + _table.num;
        // The goods item supplies name and main icon; if it is missing, both keep the values from
        // the cell's previous row.
        data_ItemBase _table_item = data_ItemBaseManager.instance.Find(_table.goodsID);  //商品
        if (_table_item == null) return;
        item_name.text = Utility.GetWordString(_table_item.nameIndex);
        Utility.SetUITex(item_txt, _table_item.icon, false);
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="table"></param>
    /// <param name="proto"></param>
    /// <param name="shopType"></param>
    /// <param name="isSellOut"></param>
    public void Refresh(data_ShoplItem table, RaceItemProto proto = null, ShopManager.ShopType shopType = ShopManager.ShopType.none, bool isSellOut = false)
    {
        _table = table;
        _proto = proto;
        _shop_type = shopType;
        _isSellOut = isSellOut;

        // The sold-out marker is set before Init, so it matches the new row.
        sellout_go.SetActive(_isSellOut);

        Init();
    }

    public void SetActive(bool b)
    {
        _parent.SetActive(b);
    }

    //设置售罄状态
    public void SetSellOut(uint id)
    {
        // Only an active cell whose row id matches is marked; the next Refresh replaces the flag.
        if (_parent.activeSelf && _table.id == id)
        {
            _isSellOut = true;
            sellout_go.SetActive(true);
        }
    }
}
