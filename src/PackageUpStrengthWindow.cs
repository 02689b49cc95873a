/*
 * Shows the enhancement panel for a weapon or a cloak. The role's strength level for that sub type
 * picks an enhancement row from EquipPackage, and the row's material list fills pooled
 * StrengthItemIcon slots with owned/needed counts. InitPanel must run first to cache the nodes and
 * wire the confirm button. The button strengthens the equipment, refreshes the main bag window and
 * reopens this panel with the stored item, so the costs are reread for the role's current level.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装备强化面板
/// </summary>
public class PackageUpStrengthWindow
{

    private GameObject parent;
    private GameObject m_strength_icon;
    private GameObject m_strength_sure_btn;
    private UIGrid m_strength_grid;
    private UILabel m_strength_money_cost;
    private UILabel m_strength_item_cost;
    private Equipment equip;
    private int equipLevel;


    //強化所需物品
    private List<StrengthItemIcon> m_strength_go_list = new List<StrengthItemIcon>();


    public void InitPanel(GameObject parent)
    {
        this.parent = parent;
        m_strength_icon = Utility.FindNode(parent, "icon");
        m_strength_sure_btn = Utility.FindNode(parent, "qianghua_sure");
        m_strength_grid = Utility.FindNode<UIGrid>(parent, "item_grid");
        m_strength_money_cost = Utility.FindNode<UILabel>(parent, "money_cost");

        // The handler checks and strengthens with the same sub type, level and role that the last
        // OpenPanel used. equip is read without a null check, so OpenPanel must have run with an
        // Equipment.
        UIEventListener.Get(m_strength_sure_btn).onClick = (value) =>
        {
            if (Singleton<EquipPackage>.instance.CheckCanStrength(equip.table.subType, equipLevel, equip.table.role))
            {

                Singleton<EquipPackage>.instance.StrtengthEquip(equip.table.subType, equipLevel, equip.table.role);
                SingletonWindow<MainPackageWindow>.Get().UpStrengthRefresh(m_compare_item);
                this.OpenPanel(m_compare_item);
            }
        };
    }

    /// <summary>
    /// Destroys each pooled slot's GameObject, skipping entries whose Parent is already null.
    /// </summary>
    public void ClearGameObject()
    {
        for (int i = 0; i < m_strength_go_list.Count; i++)
        {
            if (m_strength_go_list[i].Parent != null)
            {
                Utility.Destroy(m_strength_go_list[i].Parent);
            }
        }
    }


    /// <summary>
    /// 刷新界面
    /// </summary>
    private Item m_compare_item;
    /// <summary>
    /// Only items with table.mainType 2 are drawn. The stored item and equip are still replaced
    /// before that check, so the confirm handler uses the new item even when this returns early.
    /// </summary>
    public void OpenPanel(Item equip)
    {
        m_compare_item = equip;
        this.equip = equip as Equipment;
        if (equip.table.mainType != 2)
        {
            return;
        }
        Role curRole = Singleton<UserMgr>.instance.CurRole;
        equipLevel = 0;
        // Sub type 1 reads the weapon level. Any other sub type reads the cloak level.
        if (equip.table.subType == 1)
        {
            equipLevel = Singleton<UserMgr>.instance.CurRole.WeaponStrengthLevel;
        }
        else
        {
            //披风
            equipLevel = Singleton<UserMgr>.instance.CurRole.CloakStrengthLevel;
        }
        // When there is no enhancement row for this sub type, level and role, the method returns
        // and the earlier slots stay as they were.
        data_EquipEnhance table_enchance = Singleton<EquipPackage>.instance.GetEquipEnhanceTable(equip.table.subType, equipLevel, equip.table.role);
        if (table_enchance == null)
            return;
        // All pooled slots are hidden, and only the rows filled below are reactivated by Refresh.
        for (int i = 0; i < m_strength_go_list.Count; i++)
        {
            m_strength_go_list[i].Parent.SetActive(false);
        }

        data_EquipEnhance.CostItemData cost_data;
        data_ItemBase base_table;
        // Rows whose item has no item-base entry are skipped. Slot i is reused when it exists;
        // otherwise the hidden template is cloned into the grid.
        for (int i = 0; i < table_enchance.costItemLs.list.Count; i++)
        {
            cost_data = table_enchance.costItemLs.list[i];
            base_table = data_ItemBaseManager.instance.Find(cost_data.itemID);
            if (base_table == null)
            {
                continue;
            }
            if (i < m_strength_go_list.Count)
            {
                m_strength_go_list[i].Refresh(base_table, cost_data);
            }
            else
            {
                GameObject go = NGUITools.AddChild(m_strength_grid.gameObject, m_strength_icon);
                go.SetActive(true);
                StrengthItemIcon item = new StrengthItemIcon(go, base_table, cost_data);
                m_strength_go_list.Add(item);
            }
        }
        // Reposition runs after the visibility changes, so hidden slots leave no gaps.
        m_strength_grid.Reposition();
    }

}

/// <summary>
/// 只用在强化的材料JICON显示上
/// </summary>
public struct StrengthItemIcon
{
    private GameObject _parent;
    private data_ItemBase _item;
    private data_EquipEnhance.CostItemData _table;
    private UILabel item_cost;
    private UITexture item_icon;
    private UILabel item_name;

    public GameObject Parent
    {
        get { return _parent; }
    }

    /// <summary>
    /// Finds the three child widgets by name under the cloned slot and fills them straight away
    /// through Init.
    /// </summary>
    public StrengthItemIcon(GameObject parent, data_ItemBase item, data_EquipEnhance.CostItemData table)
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
        Utility.SetUITex(item_icon, _item.icon, false);
        int iconCount = Singleton<MainPackage>.instance.GetItemCount(_item.baseID);
        // Shows owned versus required, for example "2 / 4".
        item_cost.text = string.Format("{0} / {1}", iconCount, _table.count.ToString());
        item_name.text = Utility.GetWordString(_item.nameIndex);
    }

    public void Refresh(data_ItemBase item, data_EquipEnhance.CostItemData table)
    {
        // Reactivates the slot, which OpenPanel hid before refreshing.
        _parent.SetActive(true);
        _item = item;
        _table = table;
        Init();
    }

}
