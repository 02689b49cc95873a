using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The common prompt: a message with OK, a question with OK and Cancel, or the list of awards just
/// given. A button closes the prompt first and then runs its delegate, so a delegate may show the
/// next prompt.
/// </summary>
public class TipsWindow : SingletonWindow<TipsWindow>
{
    /// <summary>How a prompt is shown; callers pass it as an int ((int)EType.OK gives the plain dialog too).</summary>
    public enum ShowType
    {
        /// <summary>A dialog over a mask that blocks the windows behind it.</summary>
        TipsWindow,
        /// <summary>A dialog without the mask.</summary>
        NoMask,
        /// <summary>No dialog: the message joins the bubble queue.</summary>
        Bubble,
    }

    /// <summary>The buttons of a prompt.</summary>
    public enum EType
    {
        OK,
        OKCancel,
    }

    private UILabel m_lab_content;
    private UILabel m_lab_title;
    private GameObject m_btn_cancel;
    private GameObject m_mask;
    private GameObject m_panel_award;
    private GameObject m_award_item;
    private readonly List<GameObject> m_award_items = new List<GameObject>();
    private Utility.VoidDelegate m_ok;
    private Utility.VoidDelegate m_cancel;

    /// <summary>A message with an OK button.</summary>
    public static void ShowTips(string content, string title = "", int type = (int)ShowType.TipsWindow)
    {
        _Show(content, title, type, EType.OK, null, null, null);
    }

    /// <summary>A question: OK runs ok, Cancel runs cancel (either may be null).</summary>
    public static void ShowTips(string content, Utility.VoidDelegate ok, Utility.VoidDelegate cancel = null, int type = (int)ShowType.TipsWindow)
    {
        _Show(content, string.Empty, type, EType.OKCancel, ok, cancel, null);
    }

    /// <summary>Lists awards (item, count); OK runs handle.</summary>
    public static void ShowTips(List<AwardManage.awardItemData> awards, Utility.VoidDelegate handle)
    {
        _Show(string.Empty, string.Empty, (int)ShowType.TipsWindow, EType.OK, handle, null, awards);
    }

    private static void _Show(string content, string title, int type, EType buttons, Utility.VoidDelegate ok, Utility.VoidDelegate cancel, List<AwardManage.awardItemData> awards)
    {
        if (type == (int)ShowType.Bubble)
        {
            Singleton<AwardManage>.instance.ShowBubble(content);
            return;
        }
        SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.TipsWindow, () =>
        {
            TipsWindow window = Get();
            window.Open();
            window.m_mask.SetActive(type != (int)ShowType.NoMask);
            window.m_lab_title.text = title;
            window._SetAwards(awards);
            window._SetContext(content, buttons, ok, cancel);
        });
    }

    /// <summary>Turns the prompt into a new question, opening it again if a button just closed it.</summary>
    public void SetContext(string content, Utility.VoidDelegate ok, Utility.VoidDelegate cancel)
    {
        if (!IsOpened)
        {
            Open();
        }
        _SetContext(content, EType.OKCancel, ok, cancel);
    }

    private void _SetContext(string content, EType buttons, Utility.VoidDelegate ok, Utility.VoidDelegate cancel)
    {
        m_lab_content.text = content;
        m_btn_cancel.SetActive(buttons == EType.OKCancel);
        m_ok = ok;
        m_cancel = cancel;
    }

    private void _SetAwards(List<AwardManage.awardItemData> awards)
    {
        m_panel_award.SetActive(awards != null);
        for (int i = 0; i < m_award_items.Count; i++)
        {
            m_award_items[i].SetActive(false);
        }
        if (awards == null)
        {
            return;
        }
        for (int i = 0; i < awards.Count; i++)
        {
            if (i == m_award_items.Count)
            {
                m_award_items.Add(NGUITools.AddChild(m_award_item.transform.parent.gameObject, m_award_item));
            }
            data_ItemBase item = data_ItemBaseManager.instance.Find(awards[i].m_ItemID);
            if (item == null)
            {
                continue;
            }
            Transform slot = m_award_items[i].transform;
            slot.gameObject.SetActive(true);
            slot.Find("lab_count").GetComponent<UILabel>().text = string.Format("× {0}", awards[i].m_Count);
            slot.Find("lab_name").GetComponent<UILabel>().text = Utility.GetWordString(item.nameIndex);
            Utility.SetUITex(slot.Find("spr_icon").GetComponent<UITexture>(), item.icon);
        }
        GetComponent<UIGrid>("Panel_award/Grid").Reposition();
    }

    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_ok");
        RegisterComponent("btn_cancel");
    }

    protected override void OnInit()
    {
        m_lab_content = GetComponent<UILabel>("lab_content");
        m_lab_title = GetComponent<UILabel>("lab_title");
        m_btn_cancel = GetComponent("btn_cancel");
        m_mask = GetComponent("mask");
        m_panel_award = GetComponent("Panel_award");
        m_award_item = GetComponent("Panel_award/Grid/item");
        m_award_item.SetActive(false);
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        Utility.VoidDelegate handle = path == "btn_ok" ? m_ok : m_cancel;
        m_ok = null;
        m_cancel = null;
        Close();
        if (handle != null)
        {
            handle();
        }
    }
}
