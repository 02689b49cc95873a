/*
 * Holds three store and rating UI classes. RateWindow takes a rating config as its first open
 * parameter and, on confirm, opens its URL and counts the rating. RechargeWindow clones a hidden
 * template button into a grid for each recharge table row, and each clone is wrapped in a
 * RechargeChild that fills in price, currency amount and icons and sends the purchase on click.
 * Closing destroys the clones, so the next open rebuilds them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ProtoModel;
public class RateWindow : SingletonWindow<RateWindow>
{
    GameSetupXmlClass.RateSystem rated;
    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_close");
        RegisterComponent("btn_sure");
        RegisterComponent("btn_cancel");
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        // OnOpen needs at least one parameter, a GameSetupXmlClass.RateSystem, whose url btn_sure
        // opens.
        rated = (GameSetupXmlClass.RateSystem)Parameters[0];
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        if (path.Equals("btn_close"))
        {
            Close();
        } 
        if(path.Equals("btn_sure"))
        {
            Application.OpenURL(rated.url);
            // RateTimes rises only on confirm; close and cancel leave it unchanged.
            Singleton<UserMgr>.instance.CurrentUser.RateTimes++;
            Close();
        } 
        if(path.Equals("btn_cancel"))
        {
            Close();
        } 
    }
}
public class RechargeWindow : SingletonWindow<RechargeWindow>
{
    private GameObject m_btn_recharge;
    private UIGrid m_recharge_grid;
    private data_Recharge m_table;
    private UILabel hunshi_lab;
    private List<RechargeChild> m_child_list = new List<RechargeChild>();
    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_close");
        RegisterComponent("btn_recharge");
        RegisterComponent("btn_ad");
    }

    protected override void OnInit()
    {
        base.OnInit();
        // The template is a child of the grid and stays there, hidden, while the clones are added
        // beside it.
        m_btn_recharge = GetComponent("Panel1/btn_recharge");
        m_recharge_grid = GetComponent<UIGrid>("Panel1");
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        InitData();
    }

    private void InitData()
    {
        hunshi_lab = GetComponent<UILabel>("back/hunshi/all_gold_lab");
        m_btn_recharge.SetActive(false);
        // maxPerLine equals the table size, so no line fills up before every row has a cell.
        m_recharge_grid.maxPerLine = data_RechargeManager.instance.Size;
        // Clones are named by table index and sorted as strings, so with ten or more rows "10"
        // comes before "2".
        m_recharge_grid.sorting = UIGrid.Sorting.Alphabetic;
        for (int i = 0; i < data_RechargeManager.instance.Size; i++)
        {
            m_table = data_RechargeManager.instance.Get(i);
            // Rows priced at exactly 1 get no button.
            if (m_table.money == 1u)
            {
                continue;
            }
            GameObject go = NGUITools.AddChild(m_recharge_grid.gameObject, m_btn_recharge);
            go.SetActive(true);
            // RechargeChild parses this name to pick its icon, so the name must stay a plain
            // integer.
            go.name = i + "";
            RechargeChild child = new RechargeChild(go, m_table);
            m_child_list.Add(child);
        }
        m_recharge_grid.Reposition();
        RefreshHunShi();
    }
    public void RefreshHunShi()
    {
        // Shows the currency as "X 250" for 250; hunshi_lab is looked up in InitData, so this
        // works only after the window has opened.
        hunshi_lab.text = string.Format("X {0}", Singleton<UserMgr>.instance.CurrentUser.Currency);
    }
    protected override void OnClose()
    {
        base.OnClose();
        // Destroying the clones and clearing the list keeps the next InitData from stacking a
        // second set of buttons.
        foreach (RechargeChild child in m_child_list)
        {
            Utility.Destroy(child.Go);
        }
        m_child_list.Clear();
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        if (path.Equals("btn_close"))
        {
            Close();
            // After closing, the window manager's previous window, if there is one, is made
            // visible again.
            if (SingletonMonoBehavior<WindowManager>.instance.PreWindow != null)
            {
                SingletonMonoBehavior<WindowManager>.instance.PreWindow.Visible(true);
            }
        }
        else if (path.Equals("btn_ad"))
        {
            // The ad for CHALLENGLEADVINDEX plays only when GetReward returns true for that index.
            if (Singleton<AdvMgr>.instance.GetReward(AdvMgr.CHALLENGLEADVINDEX))
                Singleton<AdvMgr>.instance.PlayAdv(AdvMgr.CHALLENGLEADVINDEX);
        }

    }
}
public class RechargeChild
{
    private UILabel m_lab_recharge_money;
    private UILabel m_lab_recharge_hunshi;
    private data_Recharge m_table;
    private GameObject m_lab_money_tips;
    private GameObject m_lab_hunshi_tips;
    private UISprite m_spr_icon;
    private UISprite m_spr_shang;
    private UISprite m_spr_backgroud;
    public GameObject Go;
    private float m_money;

    private List<int> m_numbers = new List<int>();

    /// <summary>
    /// Binds one cloned row: parent is the clone, named with its table index, and table holds that
    /// row's data.
    /// </summary>
    public RechargeChild(GameObject parent, data_Recharge table)
    {
        Go = parent;
        m_table = table;
        m_lab_money_tips = Utility.FindNode(parent, "lab_money_tips");
        m_lab_hunshi_tips = Utility.FindNode(parent, "lab_hunshi_tips");
        m_lab_recharge_hunshi = Utility.FindNode<UILabel>(parent, "lab_hunshi");
        m_lab_recharge_money = Utility.FindNode<UILabel>(parent, "lab_money");

        m_spr_icon = Utility.FindNode<UISprite>(parent, "spr_icon");
        m_spr_shang = Utility.FindNode<UISprite>(parent, "spr_shang");
        m_lab_recharge_hunshi.text = m_table.gameCurrencyDt.count.ToString();
        // With an empty Global.Recharge_dict the table's own money is shown; otherwise the price
        // is looked up by trimmed productID, and a missing key leaves m_money at 0 because
        // TryGetValue sets its out value to the default.
        if (Global.Recharge_dict.Count <= 0)
        {

            m_money = (float)m_table.money;
            m_lab_recharge_money.text = m_money.ToString();
        }
        else
        {
            Global.Recharge_dict.TryGetValue(m_table.productID.Trim(), out m_money);
            m_lab_recharge_money.text = m_money.ToString();
        }
        // For example, a row named "3" gets sprite "hunshi4".
        m_spr_icon.spriteName = "hunshi" + (int.Parse(parent.name) + 1);
        m_spr_backgroud = Utility.FindNode<UISprite>(parent, "backgroud");
        m_spr_backgroud.spriteName = table.icon;
        string shangStr = string.Empty;
        // None and any language not listed fall back to the simplified Chinese icon name; an empty
        // name hides the sprite below.
        switch (UserSettings.LanguageType)
        {
            case GameDef.ELanguage.None:
                shangStr = table.moneyIconDt.chineseSimplified;
                break;
            case GameDef.ELanguage.ChineseSimplified:
                shangStr = table.moneyIconDt.chineseSimplified;
                break;
            case GameDef.ELanguage.ChineseTraditional:
                shangStr = table.moneyIconDt.chineseTraditional;
                break;
            case GameDef.ELanguage.English:
                shangStr = table.moneyIconDt.english;
                break;
            case GameDef.ELanguage.Russian:
                shangStr = table.moneyIconDt.japanese;
                break;
            default:
                shangStr = table.moneyIconDt.chineseSimplified;
                break;
        }
        if (!shangStr.Equals(string.Empty))
        {
            m_spr_shang.spriteName = shangStr;
        }
        else
        {
            m_spr_shang.gameObject.SetActive(false);
        }

        // Moves the currency sign right by the width of all but one character of the price text.
        // Example: "6.99" has 4 characters, so with a label width of 80 itemW is 20 and the sign
        // moves 60; a one-character price keeps n at 0.
        char[] C = m_money.ToString().ToCharArray();
        int n = 0;
        if (C.Length > 1)
        {
            int itemW = m_lab_recharge_money.width / C.Length;
            n = (C.Length - 1) * itemW;
        }

        m_lab_money_tips.GetComponent<UILabel>().text = Global.Recharge_sign;
        m_lab_money_tips.transform.localPosition = new Vector3(m_lab_money_tips.transform.localPosition.x + n, m_lab_money_tips.transform.localPosition.y, m_lab_money_tips.transform.localPosition.z);
        // The currency tip is placed at the amount label's x plus its width plus 4.
        m_lab_hunshi_tips.transform.localPosition = new Vector3(m_lab_recharge_hunshi.transform.localPosition.x + m_lab_recharge_hunshi.width + 4, m_lab_hunshi_tips.transform.localPosition.y, m_lab_hunshi_tips.transform.localPosition.z);

        UIEventListener.Get(parent).onClick = (GameObject value) =>
        {
            // The order id joins the table iD and Utility.ConvertDateTimeInt() with an underscore,
            // and the price goes out as the same string that is displayed.
            GameSDK.SendRecharge(m_table.productID.Trim(), m_table.iD + "_" + Utility.ConvertDateTimeInt(), m_money.ToString());
        };
    }
}
