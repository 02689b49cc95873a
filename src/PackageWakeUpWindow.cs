/*
 * Shows the awakening materials for an item. OpenPanel activates the panel, finds the item's equip
 * row by base id, and fills pooled WakeUpItemIcon slots under the grid with owned/needed counts.
 * InitPanel must run first to locate the grid and the template icon. ClosePanel only hides the
 * root.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 觉醒面板
/// </summary>
public class PackageWakeUpWindow
{

    private GameObject parent;
    private UIGrid m_wake_up_grid;
    private GameObject m_wake_up_icon;
    private List<WakeUpItemIcon> m_wake_up_go_list = new List<WakeUpItemIcon>();

    public void InitPanel(GameObject parent)
    {
        this.parent = parent;
        // Both paths are relative to the parent passed in: the grid holds the clones, and the icon
        // is the template they are copied from.
        m_wake_up_grid = Utility.FindNode<UIGrid>(parent, "Panel/GameObject");
        m_wake_up_icon = Utility.FindNode(parent, "Panel/icon");
    }

    public void ClosePanel()
    {
        parent.SetActive(false);
    }

    /// <summary>Destroys the cloned material icons, as the other panels do when the bag closes.</summary>
    public void ClearGameObject()
    {
        // This walks the grid's children directly rather than the pool list.
        for (int i = 0; i < m_wake_up_grid.transform.childCount; i++)
        {
            Utility.Destroy(m_wake_up_grid.transform.GetChild(i).gameObject);
        }
    }

    public void OpenPanel(Item curItem)
    {
        parent.SetActive(true);
        // data_equip is used without a null check, so the item's base id must have an equip row.
        data_Equip data_equip = data_EquipManager.instance.Find(curItem.table.baseID);

        data_ItemBase base_table = null;
        data_Equip.AwakenCostData table = null;
        // Hides every child of the grid, including any that the pool list does not track.
        foreach (Transform child in m_wake_up_grid.transform)
        {
            child.gameObject.SetActive(false);
        }
        // Rows whose item has no item-base entry are skipped. For other rows, slot i is refreshed
        // when i is within the pool size; otherwise the template is cloned.
        for (int i = 0; i < data_equip.awakenCostLs.list.Count; i++)
        {
            base_table = data_ItemBaseManager.instance.Find(data_equip.awakenCostLs.list[i].itemID);
            if (base_table == null)
            {
                continue;
            }
            table = data_equip.awakenCostLs.list[i];
            // Pooled icons are hidden above and reactivated when refreshed, so slots from a longer
            // earlier list are not shown.
            if (i < m_wake_up_go_list.Count)
            {
                m_wake_up_go_list[i].Refresh(base_table, table);
            }
            else
            {
                // The clone is activated explicitly, because the template itself may be inactive.
                GameObject go_item = NGUITools.AddChild(m_wake_up_grid.gameObject, m_wake_up_icon);
                go_item.SetActive(true);
                WakeUpItemIcon item = new WakeUpItemIcon(go_item, base_table, table);
                m_wake_up_go_list.Add(item);
            }

        }
        m_wake_up_grid.Reposition();
    }



}

/// <summary>
/// 只用在觉醒的材料JICON显示上
/// </summary>
public struct WakeUpItemIcon
{
    private GameObject _parent;
    private data_ItemBase _item;
    private data_Equip.AwakenCostData _table;
    private UILabel item_cost;
    private UITexture item_icon;
    private UILabel item_name;

    /// <summary>
    /// The amount label is found as "lab_amount", not "item_cost", so the awakening template must
    /// have a child with that name.
    /// </summary>
    public WakeUpItemIcon(GameObject parent, data_ItemBase item, data_Equip.AwakenCostData table)
    {
        _parent = parent;
        _item = item;
        _table = table;
        item_cost = Utility.FindNode<UILabel>(parent, "lab_amount");
        item_icon = Utility.FindNode<UITexture>(parent, "item_icon");
        item_name = Utility.FindNode<UILabel>(parent, "item_name");
        Init();
    }

    private void Init()
    {
        Utility.SetUITex(item_icon, _item.icon, true);
        int iconCount = Singleton<MainPackage>.instance.GetItemCount(_item.baseID);
        // Owned count, then required count, for example "0 / 2".
        item_cost.text = string.Format("{0} / {1}", iconCount, _table.count.ToString());
        item_name.text = Utility.GetWordString(_item.nameIndex);
    }

    /// <summary>
    /// Like the other icon types this reactivates the object.
    /// </summary>
    public void Refresh(data_ItemBase item, data_Equip.AwakenCostData table)
    {
        _parent.SetActive(true);
        _item = item;
        _table = table;
        Init();
    }

}
