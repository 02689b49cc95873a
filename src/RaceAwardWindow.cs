/*
 * Fills the race reward panel's three gift slots and handles the claim button. InitPanel finds the
 * slots by name, fills each one from RaceManager.AwardList by its index, and wires the button.
 * InitPanel appends three entries on every call, and Close empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceAwardWindow
{
    private GameObject parent;
    private GameObject m_get_btn;

    private List<GameObject> m_gift_go_list = new List<GameObject>();

    public void InitPanel(GameObject parent)
    {
        this.parent = parent;

        m_gift_go_list.Add(Utility.FindNode(parent, "gift"));
        m_gift_go_list.Add(Utility.FindNode(parent, "gift2"));
        m_gift_go_list.Add(Utility.FindNode(parent, "gift3"));

        for(int i=0;i<m_gift_go_list.Count;i++)
            InitGift(m_gift_go_list[i],i);

        m_get_btn = Utility.FindNode(parent, "btn_get");
        // ChampionAward runs only when Rank is 1 and CanAward is false. Any other rank shows one
        // bubble, and rank 1 with CanAward true shows another.
        UIEventListener.Get(m_get_btn).onClick = (value) =>
        {
            if (Singleton<RaceManager>.instance.Rank != 1)
            {
                Singleton<AwardManage>.instance.ShowBubble(67);
                return;
            }
            if (Singleton<RaceManager>.instance.CanAward)
            {
                Singleton<AwardManage>.instance.ShowBubble(68);
                return;
            }
            Singleton<RaceManager>.instance.ChampionAward();
        };
    }
    /// <summary>
    /// 初始化奖励
    /// </summary>
    /// <param name="go"></param>
    /// <param name="index"></param>
    private void InitGift(GameObject go,int index)
    {
        data_ItemBase item=null;
        uint count=0;
        // AwardList returns the count and item through ref for this slot index. A null item leaves
        // the slot's widgets untouched.
        Singleton<RaceManager>.instance.AwardList(index, ref count, ref item);

        if (item == null)
            return;

        UILabel lab_name = Utility.FindNode<UILabel>(go, "lab_name");
        UITexture tex = Utility.FindNode<UITexture>(go, "Texture");
        UILabel lab_num = Utility.FindNode<UILabel>(go, "lab_num");
        lab_name.text = Utility.GetWordString(item.nameIndex);
        Utility.SetUITex(tex,item.icon, false);
        lab_num.text=count.ToString();
    }
    
    public void Close()
    {
        m_gift_go_list.Clear();
    }
}
