/*
 * Gift pack purchase window. On first open it picks the recharge row whose money is 1, then shows
 * that row's price and its award items. Award slots come from a pool: CloneAwardItemObj builds
 * four from a template before base init, and each open hides extra slots or clones more to match
 * the award count. Each slot is then filled with count, name and icon. Buy sends the row's product
 * to GameSDK, and close simply closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftWindow : SingletonWindow<GiftWindow>
{
    // 0 商品ID  1 商品名字  2商品icon  3商品价格
    data_Recharge m_table;
    UILabel m_lab_miaoshu;
    GameObject m_obj_gift;
    UITable m_grid_parent;

    List<GameObject> m_ObjList = new List<GameObject>();
  
    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_buy");
        RegisterComponent("btn_close");
    }

    protected override void OnInit()
    {
        // The slot pool is built before base.OnInit runs.
        CloneAwardItemObj();
        base.OnInit();
    }
    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        // The row is looked up only once and then kept. The scan does not stop early, so the last
        // row with money 1 wins. If no row matches, m_table stays null and the price step below
        // throws NullReferenceException.
        if(m_table == null)
        {
            for (int i = 0; i < data_RechargeManager.instance.Size; ++i)
            {
                if (data_RechargeManager.instance.Get (i).money == 1)
                {
                    m_table = data_RechargeManager.instance.Get(i);
                }
            }
        }       

        m_lab_miaoshu = this.GetComponent<UILabel>("lab_miaoshu");
        float cost = 0;
        // With no store prices in Global.Recharge_dict, the table's money is shown. Otherwise the
        // price is looked up by the trimmed product ID, and a missing key leaves cost at 0.
        if (Global.Recharge_dict.Count <= 0)
        {
            cost = m_table.money;
            m_lab_miaoshu.text = Utility.GetWordString(13, Global.Recharge_sign, cost);
        }
        else
        {
            Global.Recharge_dict.TryGetValue(m_table.productID.Trim(),out cost);
            m_lab_miaoshu.text = Utility.GetWordString(13, Global.Recharge_sign, cost);
        }

        List<AwardManage.awardItemData> m_ItemList = AwardManage.instance.FindAward(m_table.conditionDt.awardID);

        data_ItemBase itemBase = null;
        // Sizes the pool to the award count. Example: 4 slots and 2 awards hides slots 3 and 2 and
        // leaves index at 2. With 6 awards, nothing is hidden and two template clones are added,
        // taking index to 6.
        int index = m_ObjList.Count;
        while (index > m_ItemList.Count)
        {
            index--;
            m_ObjList[index].SetActive(false);
        }
        GetComponent<UILabel>("GameObject/lab_name").text = Utility.GetWordString(1019);
        SetFlagPosition("GameObject/spr_dian1", "GameObject/spr_dian2", "GameObject/lab_name", 5, 2);
        while (m_ItemList.Count > index)
        {
            index++;
            GameObject NewObj = GetComponent("GameObject2/GameObject");
            GameObject child = Utility.Instantiate(NewObj) as GameObject;
            child.SetActive(true);
            Utility.SetIdentityChild(NewObj.transform.parent.gameObject, child);
            m_ObjList.Add(child);
            GetComponent<UIGrid>("GameObject2").Reposition();
        }

        for (int i = 0; i < m_ItemList.Count; i++)
        {
            // An award whose item ID is not in the item table is skipped, and its slot keeps
            // whatever active state it already had.
            itemBase = data_ItemBaseManager.instance.Find(m_ItemList[i].m_ItemID);
            if (itemBase == null)
            {
                continue;
            }
            UILabel lab_count = Utility.FindNode<UILabel>(m_ObjList[i], "lab_count");
            UILabel lab_Name = Utility.FindNode<UILabel>(m_ObjList[i], "lab_Name");
            lab_count.text = string.Format("× {0}", m_ItemList[i].m_Count);
            lab_Name.text = Utility.GetWordString(itemBase.nameIndex);
            UITexture icon = Utility.FindNode<UITexture>(m_ObjList[i], "spr_icon");
            Utility.SetUITex(icon,itemBase.icon);
            m_ObjList[i].SetActive(true);
        }
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        if (path == "btn_close")
        {
            Close();
        }
        else if (path == "btn_buy")
        {
            // The order string is the row's iD joined by an underscore to the value of
            // Utility.ConvertDateTimeInt(), and the price sent is the table's money, not the store
            // price shown.
            GameSDK.SendRecharge(m_table.productID.Trim(), m_table.iD + "_" + Utility.ConvertDateTimeInt(), m_table.money.ToString());
        }
    }

    void CloneAwardItemObj()
    {
        // Only the first call builds slots: the template itself plus 3 clones, all parented under
        // the template's parent, giving 4.
        if (m_ObjList.Count == 0)
        {
            GameObject filtObj = GetComponent("GameObject2/GameObject");
            Utility.SetIdentityChild(filtObj.transform.parent.gameObject, filtObj);
            m_ObjList.Add(filtObj);
            for (int j = 0; j < 3; j++)
            {
                GameObject child = Utility.Instantiate(filtObj) as GameObject;
                Utility.SetIdentityChild(filtObj.transform.parent.gameObject, child);
                m_ObjList.Add(child);
            }
            GetComponent<UIGrid>("GameObject2").Reposition();
        }
    }

    /// <summary>
    /// 设置文字两侧标记的位置
    /// </summary>
    /// <param name="strFlagUIName1">左侧标记游戏物体名</param>
    /// <param name="strFlagUIName2">右侧标记游戏物体名</param>
    /// <param name="strTxtUIName">UILabel游戏物体名</param>
    /// <param name="iVal">标记与文字的间距</param>
    /// <param name="iType">类型：类型1文字坐标为左边界；类型2文字坐标为中心；类型3文字坐标为右边界。</param>
    void SetFlagPosition(string strFlagUIName1, string strFlagUIName2, string strTxtUIName, int iVal = 0, int iType = 2)
    {
        GameObject FlagUI1 = GetComponent(strFlagUIName1);
        GameObject FlagUI2 = GetComponent(strFlagUIName2);
        UISprite SpriteFlag1 = FlagUI1.GetComponent<UISprite>();
        UISprite SpriteFlag2 = FlagUI2.GetComponent<UISprite>();
        // With iType 2 (centred text), example: text x 0, label width 100 and sprite widths 20
        // with gap 5 put the left flag at 0 - 50 - 10 - 5 = -65 and the right flag at +65. Any
        // iType other than 1–3 leaves the flags where they are.
        if (iType == 1)
        {
            // Each flag keeps its own y, and the two-argument Vector3 constructor sets z to 0.
            FlagUI1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - SpriteFlag1.width / 2 - iVal, FlagUI1.transform.localPosition.y);
            FlagUI2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + GetComponent<UILabel>(strTxtUIName).width + SpriteFlag2.width / 2 + iVal, FlagUI2.transform.localPosition.y);
        }
        else if (iType == 2)
        {
            FlagUI1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - GetComponent<UILabel>(strTxtUIName).width / 2 - SpriteFlag1.width / 2 - iVal, FlagUI1.transform.localPosition.y);
            FlagUI2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + GetComponent<UILabel>(strTxtUIName).width / 2 + SpriteFlag2.width / 2 + iVal, FlagUI2.transform.localPosition.y);
        }
        else if (iType == 3)
        {
            FlagUI1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - GetComponent<UILabel>(strTxtUIName).width - SpriteFlag1.width / 2 - iVal, FlagUI1.transform.localPosition.y);
            FlagUI2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + SpriteFlag2.width / 2 + iVal, FlagUI2.transform.localPosition.y);

        }
    }

}
