/*
 * Drives the equipment quality-upgrade confirmation panel. It shows the item's current and next
 * quality with their bonus rates, pooled material slots with owned/needed counts, and the currency
 * cost. InitPanel caches the nodes and wires the confirm button. OpenPanel fills everything for
 * one item, and the confirm handler calls it again after an upgrade to redraw in place. The item,
 * its Equipment cast and its quality are kept between calls, because the handler reads them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 商品升级二次确认
/// </summary>
public class PackageUpGradeWindow  {

    private GameObject parent;
    private UIButton m_sure_btn;
    private GameObject m_icon;
    private UIGrid m_grid;
    private UILabel m_money_cost;
    private UILabel m_item_cost;
    private UILabel m_attribute_before;
    private UILabel m_attribute_after;
    private UISprite m_quality_before;
    private UISprite m_quality_after;
    private UISprite m_sure_bg;

    /// <summary>
    /// Pool of material slots reused across OpenPanel calls. Slots are only ever added, never
    /// removed from the list.
    /// </summary>
    private List<UpGradeItemIcon> m_up_grade_go_list = new List<UpGradeItemIcon>();
    private int m_quality;
    private Equipment equip;

    /// <summary>
    /// Destroys each pooled slot's GameObject, skipping entries whose Parent is already null.
    /// </summary>
    public void ClearGameObject()
    {
        for (int i = 0; i < m_up_grade_go_list.Count; i++)
        {
            if (m_up_grade_go_list[i].Parent != null)
            {
                Utility.Destroy(m_up_grade_go_list[i].Parent);
            }
        }
    }

    public void InitPanel(GameObject parent)
    {
        this.parent = parent;
        m_sure_btn = Utility.FindNode<UIButton>(parent, "shengpin_sure");
        m_icon = Utility.FindNode(parent, "icon");
        m_grid = Utility.FindNode<UIGrid>(parent, "item_grid");
        m_money_cost = Utility.FindNode<UILabel>(parent, "money_cost");
        m_item_cost = Utility.FindNode<UILabel>(parent, "item_cost");
        m_attribute_before = Utility.FindNode<UILabel>(parent, "attribute_before");
        m_attribute_after = Utility.FindNode<UILabel>(parent, "attribute_after");
        m_quality_before = Utility.FindNode<UISprite>(parent, "quality_before");
        m_quality_after = Utility.FindNode<UISprite>(parent, "quality_after");
        m_sure_bg = Utility.FindNode<UISprite>(m_sure_btn.gameObject, "Background");

        // The upgrade runs only when EquipPackage allows it for the stored quality and equipment.
        // OpenPanel then rereads comItem.quality, so any change made by AddQuailtyAttri shows here
        // before the main bag window refreshes.
        UIEventListener.Get(m_sure_btn.gameObject).onClick = (value) =>
        {
            if(Singleton<EquipPackage>.instance.CheckCanUpGrade(m_quality, equip))
			{
                Singleton<EquipPackage>.instance.AddQuailtyAttri(equip);
                OpenPanel(equip);
                SingletonWindow<MainPackageWindow>.Get().UpGradeRefresh(m_item);
                SingletonWindow<MainPackageWindow>.Get().RefreshCurEquip();
            }
        };

    }

    /// <summary>
    /// Item from the last OpenPanel call. The confirm handler passes it to the main window's
    /// UpGradeRefresh.
    /// </summary>
    private Item m_item;

    public void OpenPanel(Item comItem)
    {
        m_item = comItem;
        // comItem must be an Equipment, because equip.IsWake is read below without a null check.
        equip = comItem as Equipment;
        m_icon.SetActive(false);
        // The button is clickable, and its background tinted, according to equip.IsWake.
        m_sure_btn.enabled = equip.IsWake;
        m_sure_bg.color = (equip.IsWake) ? new Color(255, 255, 255) : new Color(0, 0, 0);
        m_quality = comItem.quality;
        // A negative quality or a missing quality row returns early and leaves the labels and
        // slots from the previous call on screen.
        if (m_quality < 0)
            return;
        data_EquipQuality data_quality = data_EquipQualityManager.instance.Find((byte)m_quality);
        if (data_quality == null)
            return;
        m_quality_before.spriteName = "i_quality_" + m_quality.ToString();
        // proAddRate is divided by 100 before the percent sign is added, so a rate of 1500 shows
        // as "15%".
        m_attribute_before.text = (data_quality.proAddRate / 100).ToString()+"%";
        // The next quality is previewed only up to quality 6. Above that, the "after" sprite and
        // label keep whatever the previous call set.
        if(m_quality <= 6)
        {
            data_EquipQuality data_quality_after = data_EquipQualityManager.instance.Find((byte)(m_quality+1));
            if (data_quality_after != null)
            {
                m_quality_after.gameObject.SetActive(true);
                m_quality_after.spriteName = "i_quality_" + (m_quality + 1).ToString();
                m_attribute_after.text = (data_quality_after.proAddRate / 100).ToString()+"%";
            }
            else
            {
                m_attribute_after.text = string.Empty;
                m_quality_after.gameObject.SetActive(false);
            }
        }
        // Every pooled slot is hidden first. Refresh reactivates only the slots used this time, so
        // extra slots from a longer earlier cost list stay hidden.
        for (int i = 0; i < m_up_grade_go_list.Count; i++)
        {
            m_up_grade_go_list[i].Parent.SetActive(false);
        }

        data_ItemBase base_table = null;
        // Rows with no item-base entry are skipped. For any other row, if index i is within the
        // pool size, slot i is refreshed; otherwise the template is cloned and the new slot is
        // appended.
        for (int i = 0; i < data_quality.costItemLs.list.Count;i++ )
        {
            base_table = data_ItemBaseManager.instance.Find(data_quality.costItemLs.list[i].itemID);
            if (base_table == null)
            {
                continue;
            }
            if (i < m_up_grade_go_list.Count)
            {
                m_up_grade_go_list[i].Refresh(base_table, data_quality.costItemLs.list[i]);
            }
            else
            {
                // m_icon is the template, hidden at the start of OpenPanel. The clone under the
                // grid is activated explicitly.
                GameObject ico_go = NGUITools.AddChild(m_grid.gameObject, m_icon);
                ico_go.SetActive(true);
                UpGradeItemIcon item_icon = new UpGradeItemIcon(ico_go, base_table, data_quality.costItemLs.list[i]);
                m_up_grade_go_list.Add(item_icon);
            }
        }

        // Reposition runs after slots are shown or hidden, so the grid lays out only the active
        // children.
        m_grid.Reposition();
        // The currency count is followed by a localized word string.
        m_money_cost.text = data_quality.costCurrencyCount + Utility.GetWordString(29);
    }

}


/// <summary>
/// Wraps one cloned material slot: the item-base row, the cost row and the three child widgets
/// found by name. Because this is a struct, calling Refresh through a list indexer works on a copy.
/// The stored entry keeps its original rows, and only the shared widgets change.
/// </summary>
public struct UpGradeItemIcon
{
    private GameObject _parent;
    private data_ItemBase _item;
    private data_EquipQuality.CostItemData _table;
    private UILabel item_cost;
    private UITexture item_icon;
    private UILabel item_name;

    public GameObject Parent
    {
        get { return _parent; }
    }

    public UpGradeItemIcon(GameObject parent, data_ItemBase item, data_EquipQuality.CostItemData table)
    {
        _parent = parent;
        _item = item;
        _table = table;
        item_cost = Utility.FindNode<UILabel>(parent, "item_cost");
        item_icon = Utility.FindNode<UITexture>(parent, "item_icon");
        item_name = Utility.FindNode<UILabel>(parent, "item_name");
        Init();
    }

    private void Init()
    {
        Utility.SetUITex(item_icon, _item.icon, true);
        int iconCount = Singleton<MainPackage>.instance.GetItemCount(_item.baseID);
        // Owned count first, then the required count: owning 3 of 5 needed shows "3 / 5".
        item_cost.text = string.Format("{0} / {1}", iconCount, _table.count.ToString());
        item_name.text = Utility.GetWordString(_item.nameIndex);
    }

    public void Refresh(data_ItemBase item, data_EquipQuality.CostItemData table)
    {
        // Reactivation is needed because OpenPanel hides every pooled slot before refreshing.
        _parent.SetActive(true);
        _item = item;
        _table = table;
        Init();
    }

}
