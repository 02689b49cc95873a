/*
 * Holds the stages a story event window steps through. Each StoryEventStageBase subclass drives
 * one step: it finds its widgets in OnInit, sets up panels in OnEnter, and reacts to clicks by
 * calling Window.ChangeStage or closing the window. Shop hands off to Process, which runs the
 * event and grants its reward once. Process then routes to ChangePartner, Comfirm or Settlement.
 * Comfirm and ChangePartner both end in Settlement, which closes the event or first plays a
 * RoleDialog. State is shared through the Window: EventLink flags, AddRoleID, ReplaceRoleID and
 * the reward list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for every stage. OnInit reads Window, so Window has to be set before it is called; Stage
/// names the enum value the window uses for this stage.
/// </summary>
public abstract class StoryEventStageBase
{
    public StoryEventWindow Window { get; set; }
    public abstract StoryEventWindow.EStage Stage { get; }

    public abstract void OnInit();
    public abstract void OnEnter();
    public abstract void OnUpdate(float deltaTime);
    public abstract void OnExit();
    public abstract void OnClick(string path);
}

//  展示说明
public class NoteStoryEventStage : StoryEventStageBase
{
    public override StoryEventWindow.EStage Stage { get { return StoryEventWindow.EStage.Note; } }
    UILabel _tileLabel;
    UILabel _descLabel;
    UITexture _teximage;
    GameObject _ccGo;
    public override void OnInit()
    {
        _tileLabel = Utility.FindNode<UILabel>(Window.WindowObject, "event_panel/common_event/event_name");
        _descLabel = Utility.FindNode<UILabel>(Window.WindowObject, "event_panel/common_event/event_text");
        _teximage = Utility.FindNode<UITexture>(Window.WindowObject, "event_panel/common_event/image/Texture");
        _ccGo = Utility.FindNode(Window.WindowObject, "event_panel/common_event/event_confirm_button (1)");
    }

    public override void OnEnter()
    {
        // The confirm button group sits inside the note layout; only the Comfirm stage shows it.
        if (_ccGo)
            _ccGo.SetActive(false);

        for (int i = 0; i < Window.Panels.Length; ++i)
            Window.Panels[i].SetActive(false);

        Window.GetPanel(StoryEventWindow.EPanelType.Click).SetActive(true);
        Window.GetPanel(StoryEventWindow.EPanelType.Note).SetActive(true);

        if (_tileLabel)
            _tileLabel.text = Utility.GetWordString(Window.EventTable.nameIndex);

        if (_descLabel)
        {
            // A camera event tied to a city fills the description's format slot with that city's
            // name; otherwise the text is used as is.
            if (Window.EventTable.isCamera > 0 && Window.EventLink.CityID > 0)
                _descLabel.text = string.Format(Utility.GetWordString(Window.EventTable.infoIndex),
                    Utility.GetWordString(Window.EventLink.City.CityTable.nameIndex));
            else
                _descLabel.text = Utility.GetWordString(Window.EventTable.infoIndex);
        }
        // Only the first entry of bGLs is shown; an empty list leaves the texture untouched.
        if (_teximage && Window.EventTable.bGLs.list.Count > 0)
            Utility.SetUITex(_teximage, Window.EventTable.bGLs.list[0], false);
    }

    public override void OnUpdate(float deltaTime)
    {

    }

    public override void OnExit()
    {

    }

    public override void OnClick(string path)
    {
        if (path == "clickPanel/clicksprite")
        {
            // A nonzero storyDialog means a dialog group follows the note; otherwise the window
            // picks the next stage itself.
            if (Window.EventTable.storyDialog > 0)
                Window.ChangeStage(StoryEventWindow.EStage.Dialog);
            else
                Window.CheckAndChangeStage();
        }
    }
}

//  展示play
public class DialogStoryEventStage : StoryEventStageBase
{
    /// <summary>
    /// Cast directly from the table's contentPos and iconPos integers, so 0 is None, 1 Left, 2
    /// Right and 3 Middle.
    /// </summary>
    public enum EPos
    {
        None,
        Left,
        Right,
        Middle,
    }
    int _Index = 0;
    /// <summary>
    /// Dialog lines of the current group, in table order.
    /// </summary>
    List<data_StoryDialog> _dialogs = new List<data_StoryDialog>(16);
    /// <summary>
    /// Texture names set during this dialog, kept without repeats so OnExit can remove each bundle
    /// once.
    /// </summary>
    List<string> _loadedTexAssets = new List<string>(16);
    UILabel _text_left;
    GameObject _leftGo;
    UILabel _name_left;
    UITexture _leftTexture;

    UILabel _text_right;
    GameObject _rightGo;
    UILabel _name_right;
    UITexture _rightTexture;

    UILabel _text_middle;
    public override StoryEventWindow.EStage Stage { get { return StoryEventWindow.EStage.Dialog; } }
    public override void OnInit()
    {
        GameObject Panel = Window.GetPanel(StoryEventWindow.EPanelType.Dialog);

        _leftGo = Utility.FindNode(Panel, "btn_mask_left");
        _rightGo = Utility.FindNode(Panel, "btn_mask_right");
        _leftTexture = Utility.FindNode<UITexture>(Panel, "btn_mask_left/left");
        _rightTexture = Utility.FindNode<UITexture>(Panel, "btn_mask_right/right");
        _name_left = Utility.FindNode<UILabel>(Panel, "text_left/name_left");
        _name_right = Utility.FindNode<UILabel>(Panel, "text_right/name_right");
        _text_left = Utility.FindNode<UILabel>(Panel, "text_left");
        _text_right = Utility.FindNode<UILabel>(Panel, "text_right");
        _text_middle = Utility.FindNode<UILabel>(Panel, "text_middle");
    }

    public override void OnEnter()
    {
        _dialogs.Clear();
        _loadedTexAssets.Clear();
        _Index = 0;

        uint groupid = GetGroupId();

        for (int i = 0; i < data_StoryDialogManager.instance.Size; ++i)
        {
            var temp = data_StoryDialogManager.instance.List[i];
            if (temp == null)
                continue;
            // The group field is text and is parsed as an int for comparison with the uint id. A
            // group such as "12" is selected when GetGroupId returns 12.
            var testInt = int.Parse(temp.group);
            if (testInt == groupid)
                _dialogs.Add(temp);
        }

        Window.GetPanel(StoryEventWindow.EPanelType.Click).SetActive(true);
        var dialog = Window.GetPanel(StoryEventWindow.EPanelType.Dialog);
        if (dialog)
            dialog.SetActive(true);

        // When no line matches, SetPage(0) shows nothing and the first click goes straight to
        // EndDialog.
        SetPage(0);
    }


    public override void OnUpdate(float deltaTime)
    {

    }

    public override void OnExit()
    {
        // Releases every texture bundle this dialog loaded through SetTex.
        for (int i = 0; i < _loadedTexAssets.Count; ++i)
        {
            string bundlepath = _loadedTexAssets[i];
            GD.ResouceSystem.ResourceCenter.instance.RemoveBundle(bundlepath);
        }

        var dialog = Window.GetPanel(StoryEventWindow.EPanelType.Dialog);
        if (dialog)
            dialog.SetActive(false);
    }

    public override void OnClick(string path)
    {
        if (path == "clickPanel/clicksprite")
        {
            // Clicking past the last line calls EndDialog. The SetPage that follows then returns
            // at once, because the index is out of range.
            _Index++;
            if (_Index >= _dialogs.Count)
                EndDialog();

            SetPage(_Index);
        }
    }

    protected virtual uint GetGroupId()
    {
        return Window.EventTable.storyDialog;
    }

    protected virtual void EndDialog()
    {
        // If either confirm button is configured, the player chooses next; otherwise the window
        // decides.
        if (Window.EventTable.btnOKDt.isShow > 0 || Window.EventTable.btnCancelDt.isShow > 0)
        {
            Window.ChangeStage(StoryEventWindow.EStage.Comfirm);
        }
        else
            Window.CheckAndChangeStage();
    }

    void SetPage(int idx)
    {
        if (idx < 0 || idx >= _dialogs.Count)
            return;

        var temp = _dialogs[idx];

        // Left and Middle text have their own labels. Any other value, Right or None, uses the
        // right label with a name.
        EPos textpos = (EPos)temp.contentPos;
        if (textpos == EPos.Left)
        {
            if (_text_right) _text_right.gameObject.SetActive(false);
            if (_text_middle) _text_middle.gameObject.SetActive(false);

            if (_text_left)
            {
                _text_left.gameObject.SetActive(true);
                _text_left.text = Utility.GetWordString(temp.contentIndex);
                _name_left.text = Utility.GetWordString(temp.nameIndex);
            }
        }
        else if (textpos == EPos.Middle)
        {
            if (_text_right) _text_right.gameObject.SetActive(false);
            if (_text_left) _text_left.gameObject.SetActive(false);

            if (_text_middle)
            {
                _text_middle.gameObject.SetActive(true);
                _text_middle.text = Utility.GetWordString(temp.contentIndex);
            }
        }
        else
        {
            if (_text_left) _text_left.gameObject.SetActive(false);
            if (_text_middle) _text_middle.gameObject.SetActive(false);

            if (_text_right)
            {
                _text_right.gameObject.SetActive(true);
                _text_right.text = Utility.GetWordString(temp.contentIndex);
                _name_right.text = Utility.GetWordString(temp.nameIndex);
            }
        }

        // The portrait goes left for Left and right for Right. Middle and None hide both
        // portraits.
        EPos imagepos = (EPos)temp.iconPos;
        if (imagepos == EPos.Left)
        {
            if (_rightGo) _rightGo.SetActive(false);

            if (_leftGo)
                _leftGo.SetActive(true);
            SetTex(_leftTexture, temp.icon);
        }
        else if (imagepos == EPos.Middle || imagepos == EPos.None)
        {
            if (_leftGo) _leftGo.SetActive(false);
            if (_rightGo) _rightGo.SetActive(false);
        }
        else
        {
            if (_leftGo) _leftGo.SetActive(false);

            if (_rightGo) _rightGo.SetActive(true);
            SetTex(_rightTexture, temp.icon);
        }
    }

    void SetTex(UITexture tex, string assetName)
    {
        if (tex == null || string.IsNullOrEmpty(assetName))
            return;

        // Adds the asset name only if it is not already recorded, so a portrait that repeats
        // across lines is removed once on exit.
        bool alwaysadd = true;
        for (int i = 0; i < _loadedTexAssets.Count; ++i)
        {
            if (_loadedTexAssets[i].Equals(assetName))
            {
                alwaysadd = false;
                break;
            }
        }
        if (alwaysadd)
            _loadedTexAssets.Add(assetName);

        Utility.SetUITex(tex, assetName, false);
    }
}
/// <summary>
/// Plays the dialog group keyed by the role that just joined, instead of the event's storyDialog.
/// </summary>
public class RoleDialogStoryEventStage : DialogStoryEventStage
{
    public override StoryEventWindow.EStage Stage { get { return StoryEventWindow.EStage.RoleDialog; } }
    protected override void EndDialog()
    {
        // Ending the role dialog finishes the event, clears the pending role and closes the
        // window, so no other stage follows.
        Window.EventLink.Done = true;
        Window.AddRoleID = 0;
        Window.Close();
    }
    protected override uint GetGroupId()
    {
        return (uint)Window.AddRoleID;
    }
}

//  展示结算界面
public class SettlementStoryEventStage : StoryEventStageBase
{
    public override StoryEventWindow.EStage Stage { get { return StoryEventWindow.EStage.Settlement; } }
    UIGrid _rewardGrid;
    GameObject _rewardTemp;
    UILabel _topLabel;

    public override void OnInit()
    {
        GameObject Panel = Window.GetPanel(StoryEventWindow.EPanelType.Settlement);

        _rewardGrid = Utility.FindNode<UIGrid>(Panel, "RewardList/rewardGrid");
        _rewardTemp = Utility.FindNode(Panel, "RewardList/rewardGrid/rewardTemp");
        _topLabel = Utility.FindNode<UILabel>(Panel, "topLabel");
        // Inactive children are left out of the grid layout, so the hidden template takes no slot.
        if (_rewardGrid)
            _rewardGrid.hideInactive = true;
    }

    public override void OnEnter()
    {
        // Events with isShowReward at or below zero skip the screen and end right away.
        if (Window.EventTable.isShowReward <= 0)
        {
            _End();
            return;
        }

        for (int i = 0; i < Window.Panels.Length; ++i)
            Window.Panels[i].SetActive(false);

        Window.GetPanel(StoryEventWindow.EPanelType.Click).SetActive(true);
        var panel = Window.GetPanel(StoryEventWindow.EPanelType.Settlement);
        if (panel) 
            panel.SetActive(true);

        // A failed event gets a Lose entry from its lostText string. A missing string is only
        // logged.
        if (!Window.EventLink.Success)
        {
            var evt = data_StoryEventStringManager.instance.Find(Window.EventTable.lostText);
            if (evt != null)
            {
                Window.AddRewardData(Window.EventTable.lostText,
                               Utility.GetWordString(evt.textIndex), evt.textPic,
                               StoryEventWindow.RewardUIData.Type.Lose, 0u);
            }
            else
                SingletonMonoBehavior<Logger>.instance.Error("找不到失败文本ID {0}!\n", Window.EventTable.lostText);

        }

        if (_topLabel)
            _topLabel.enabled = false;

        for (int i = 0; i < Window.RewardUiDatas.Count; ++i)
        {
            var data = Window.RewardUiDatas[i];
            // The reward carrying this text id goes to the top label instead of the grid; the
            // label stays hidden when no such entry exists.
            if (data.TextId == 3020501)
            {
                if (_topLabel)
                {
                    _topLabel.enabled = true;
                    _topLabel.text = data.Context;
                }
                continue;
            }

            // A grid item is cloned from the template only the first time an entry is shown; later
            // entries reuse their LinkGo.
            if (data.LinkGo == null)
            {
                data.LinkGo = Utility.Instantiate(_rewardTemp);
                data.InitData(_rewardGrid.gameObject);
            }
            data.ResetData();
            // The entry is written back after its changes, which keeps LinkGo set if the list
            // holds value copies.
            Window.RewardUiDatas[i] = data;
        }
        // Asks the grid to lay out the new and reset items again.
        _rewardGrid.repositionNow = true;

    }

    public override void OnUpdate(float deltaTime)
    {

    }

    public override void OnExit()
    {
        _OnClose();
    }

    /// <summary>
    /// Hides the settlement panel and empties the window's reward list.
    /// </summary>
    private void _OnClose()
    {
        var panel = Window.GetPanel(StoryEventWindow.EPanelType.Settlement);
        if (panel)
            panel.SetActive(false);

        Window.ClearRewardList();
    }

    void _End()
    {
        _OnClose();
        // A partner who joined has a word first; the role dialog then ends the event.
        if (Window.AddRoleID > 0)
        {
            Window.ChangeStage(StoryEventWindow.EStage.RoleDialog);
            return;
        }
        // Without a joining partner the event is marked done and the window closes.
        Window.EventLink.Done = true;
        Window.Close();
    }

    public override void OnClick(string path)
    {
        if (path == "clickPanel/clicksprite")
        {
            _End();
        }
    }
}

// 展示确认界面
public class ComfirmStoryEventStage : StoryEventStageBase
{
    public override StoryEventWindow.EStage Stage { get { return StoryEventWindow.EStage.Comfirm; } }
    UILabel _lable1;
    UILabel _lable2;
    UnityEngine.GameObject _okGo;
    UnityEngine.GameObject _canelGo;
    UnityEngine.GameObject _ccGo;

    UILabel _cost_lable1;
    UILabel _cost_lable2;
    UITexture _cost_icon1;
    UITexture _cost_icon2;

    /// <summary>
    /// Button widgets are searched under the Note panel, because the confirm group is part of the
    /// note layout.
    /// </summary>
    public override void OnInit()
    {
        GameObject Panel = Window.GetPanel(StoryEventWindow.EPanelType.Note);
        _lable1 = Utility.FindNode<UILabel>(Panel, "event_confirm_button (1)/m_comfirm/lable1");
        _lable2 = Utility.FindNode<UILabel>(Panel, "event_confirm_button (1)/m_cancel/lable2");

        _cost_lable1 = Utility.FindNode<UILabel>(Panel, "event_confirm_button (1)/m_comfirm/cost_lable1");
        _cost_lable2 = Utility.FindNode<UILabel>(Panel, "event_confirm_button (1)/m_cancel/cost_lable2");
        _cost_icon1 = Utility.FindNode<UITexture>(Panel, "event_confirm_button (1)/m_comfirm/cost_icon1");
        _cost_icon2 = Utility.FindNode<UITexture>(Panel, "event_confirm_button (1)/m_cancel/cost_icon2");

        _okGo = Utility.FindNode(Panel, "event_confirm_button (1)/m_comfirm");
        _canelGo = Utility.FindNode(Panel, "event_confirm_button (1)/m_cancel");
        _ccGo = Utility.FindNode(Window.WindowObject, "event_panel/common_event/event_confirm_button (1)");
    }

    /// <summary>
    /// Shows only the Note panel plus the confirm group, so the note text stays visible behind the
    /// buttons.
    /// </summary>
    public override void OnEnter()
    {
        for (int i = 0; i < Window.Panels.Length; ++i)
            Window.Panels[i].SetActive(false);

        Window.GetPanel(StoryEventWindow.EPanelType.Note).SetActive(true);

        if (_ccGo) _ccGo.SetActive(true);

        // Each button is set up from its own table entry: shown when isShow is above zero, with a
        // cost text when contentIndex is above zero and a cost icon when iconPath is not empty.
        if (Window.EventTable.btnOKDt.isShow > 0)
        {
            if (_okGo) _okGo.SetActive(true);
            if (_lable1) _lable1.text = Utility.GetWordString(Window.EventTable.btnOKDt.testIndex);

            if (_cost_lable1)
            {
                if (Window.EventTable.btnOKDt.contentIndex > 0)
                {
                    _cost_lable1.enabled = true;
                    _cost_lable1.text = Utility.GetWordString(Window.EventTable.btnOKDt.contentIndex);
                }
                else
                    _cost_lable1.enabled = false;
            }
            if (_cost_icon1)
            {
                if (!string.IsNullOrEmpty(Window.EventTable.btnOKDt.iconPath))
                {
                    _cost_icon1.enabled = true;
                    Utility.SetUITex(_cost_icon1, Window.EventTable.btnOKDt.iconPath, false);
                }
                else
                    _cost_icon1.enabled = false;
            }
        }
        else
        {
            if (_okGo) _okGo.SetActive(false);
        }
        // The cancel button follows the same rules as OK, using btnCancelDt.
        if (Window.EventTable.btnCancelDt.isShow > 0)
        {
            if (_canelGo) _canelGo.SetActive(true);
            if (_lable2) _lable2.text = Utility.GetWordString(Window.EventTable.btnCancelDt.testIndex);

            if (_cost_lable2)
            {
                if (Window.EventTable.btnCancelDt.contentIndex > 0)
                {
                    _cost_lable2.enabled = true;
                    _cost_lable2.text = Utility.GetWordString(Window.EventTable.btnCancelDt.contentIndex);
                }
                else
                    _cost_lable2.enabled = false;
            }
            if (_cost_icon2)
            {
                if (!string.IsNullOrEmpty(Window.EventTable.btnCancelDt.iconPath))
                {
                    _cost_icon2.enabled = true;
                    Utility.SetUITex(_cost_icon2, Window.EventTable.btnCancelDt.iconPath, false);
                }
                else
                    _cost_icon2.enabled = false;
            }
        }
        else
        {
            if (_canelGo) _canelGo.SetActive(false);
        }
    }

    public override void OnUpdate(float deltaTime)
    {
    }

    /// <summary>
    /// Hides the confirm group again so the next note starts without buttons.
    /// </summary>
    public override void OnExit()
    {
        if (_ccGo)
            _ccGo.SetActive(false);
    }

    public override void OnClick(string path)
    {
        if (path == "event_panel/common_event/event_confirm_button (1)/m_comfirm")
        {
            if (Window.EventTable.btnOKDt.eventIDLs.list.Count > 0)
            {
                // The linked events are processed from the last id to the first. For ids [5, 7],
                // event 7 runs before 5, each against the event's city.
                for (int i = Window.EventTable.btnOKDt.eventIDLs.list.Count - 1; i >= 0; --i)
                {
                    SingletonMonoBehavior<Logger>.instance.Log("确认事件 {0}\n", Window.EventTable.btnOKDt.eventIDLs.list[i]);
                    Singleton<StoryManager>.instance.ProcessEvent(Window.EventTable.btnOKDt.eventIDLs.list[i], Window.EventLink.City, true);
                }
            }

            // Both choices lead to settlement after their events run.
            Window.ChangeStage(StoryEventWindow.EStage.Settlement);
        }
        else if (path == "event_panel/common_event/event_confirm_button (1)/m_cancel")
        {
            if (Window.EventTable.btnCancelDt.eventIDLs.list.Count > 0)
            {
                for (int i = Window.EventTable.btnCancelDt.eventIDLs.list.Count - 1; i >= 0; --i)
                {
                    SingletonMonoBehavior<Logger>.instance.Log("取消事件 {0}\n", Window.EventTable.btnCancelDt.eventIDLs.list[i]);
                    Singleton<StoryManager>.instance.ProcessEvent(Window.EventTable.btnCancelDt.eventIDLs.list[i], Window.EventLink.City, true);
                }
            }

            Window.ChangeStage(StoryEventWindow.EStage.Settlement);
        }

    }
}

// 展示商店界面
public class ShopStoryEventStage : StoryEventStageBase
{
    public override StoryEventWindow.EStage Stage { get { return StoryEventWindow.EStage.Shop; } }
    public override void OnInit()
    {

    }

    public override void OnEnter()
    {
        // Running the event is guarded by Processed, so it happens once even if this stage is
        // entered again.
        if (!Window.EventLink.Processed)
            Window.EventLink.DoEvent();

        // Closing the shop counts as success and moves on to Process, which grants the rewards.
        SingletonWindow<ShopWindow>.Get().OnCloseCallback = delegate
        {
            Window.EventLink.Success = true;
            Window.EventLink.SetSuccess = true;
            Window.ChangeStage(StoryEventWindow.EStage.Process);
        };
    }

    public override void OnUpdate(float deltaTime)
    {

    }

    public override void OnExit()
    {

    }

    public override void OnClick(string path)
    {

    }
}

//  展示过程界面
public class ProcessStoryEventStage : StoryEventStageBase
{
    public override StoryEventWindow.EStage Stage { get { return StoryEventWindow.EStage.Process; } }
    public override void OnInit()
    {

    }
    public override void OnEnter()
    {
        // The event runs only if no earlier stage has run it.
        if (!Window.EventLink.Processed)
            Window.EventLink.DoEvent();

        // GotReward is set whether or not the event succeeded, so a failed event never grants its
        // reward on a later entry.
        if (!Window.EventLink.GotReward)
        {
            if (Window.EventLink.Success)
                Window.EventLink.ProcessReward();
            Window.EventLink.GotReward = true;
        }

        // A pending role replacement comes first. Confirm buttons are offered only after a
        // success; every other case goes to settlement.
        if (Window.ReplaceRoleID > 0)
        {
            Window.ChangeStage(StoryEventWindow.EStage.ChangePartner);
        }
        else if (Window.EventTable.btnOKDt.isShow > 0 || Window.EventTable.btnCancelDt.isShow > 0)
        {
            if (Window.EventLink.Success)
                Window.ChangeStage(StoryEventWindow.EStage.Comfirm);
            else
                Window.ChangeStage(StoryEventWindow.EStage.Settlement);
        }
        else
            Window.ChangeStage(StoryEventWindow.EStage.Settlement);
    }

    public override void OnUpdate(float deltaTime)
    {

    }

    public override void OnExit()
    {

    }

    public override void OnClick(string path)
    {

    }
}

//  展示改变人界面
public class ChangePartnerStoryEventStage : StoryEventStageBase
{
    public override StoryEventWindow.EStage Stage { get { return StoryEventWindow.EStage.ChangePartner; } }
    /// <summary>
    /// One role card in the replace panel. Slots 0 to 2 show current team members and can be
    /// clicked. Index -1 marks the incoming role, which cannot be clicked.
    /// </summary>
    public struct RoleSlot
    {
        public GameObject gameObj;      // 角色对象
        public UILabel labName;          // 角色名字
        public UISprite sprHead;         // 头像精灵
        public UISprite hpBar;           // 血量
        public UILabel hpNum;            // 血量数值
        public GameObject main_selected; // 选中标记
        public int Index;                // 角色下标
        public void Init(GameObject Root, int idx)
        {
            // A missing root leaves the slot empty, and later SetData calls only skip the null
            // widgets.
            if (!Root)
                return;

            gameObj = Root;
            labName = Utility.FindNode<UILabel>(Root, "name_1");
            sprHead = Utility.FindNode<UISprite>(Root, "icon");
            hpBar = Utility.FindNode<UISprite>(Root, "hp");
            hpNum = Utility.FindNode<UILabel>(Root, "hp/hp_num");
            main_selected = Utility.FindNode(Root, "selected");
            Index = idx;

            Root.SetActive(false);
            // The handler is a struct method, so the delegate holds a boxed copy taken here, with
            // main_selected and Index already set above.
            if (idx != -1)
            {
                UIEventListener lis = Utility.ScriptGet<UIEventListener>(Root);
                if (lis)
                    lis.onClick = _OnClick;
            }


        }
        void _OnClick(GameObject go)
        {
            if (!main_selected)
                return;

            // Clicking an unselected slot makes it the replace target and clears every other mark.
            // Clicking the selected slot only clears its mark; _ReplaceIndex keeps its value.
            bool wasSelected = main_selected.activeSelf;
            if (!wasSelected)
            {
                ChangePartnerStoryEventStage p = SingletonWindow<StoryEventWindow>.Get().GetActiveStage<ChangePartnerStoryEventStage>();
                p._ReplaceIndex = Index;
                for (int i = 0; i < p._Slots.Length; ++i)
                {
                    if (p._Slots[i].main_selected)
                        p._Slots[i].main_selected.SetActive(false);
                }
            }
            main_selected.SetActive(!wasSelected);
        }
        public void SetData(ProtoBuf.RoleProto data)
        {
            if (data == null)
                return;

            SetData(data.roleID, data);
        }
        public void SetData(uint roleid, ProtoBuf.RoleProto data)
        {
            data_RoleBase roleinfo = data_RoleBaseManager.instance.Find(roleid);
            if (roleinfo == null)
                return;

            if (labName)
                labName.text = Utility.GetWordString(roleinfo.nameIndex);
            if (sprHead)
                sprHead.spriteName = "role_" + roleinfo.headPic;
            if (hpBar)
            {
                if (data != null)
                {
                    // The bar fills to hp over hpmax, so 30 of 120 gives 0.25 and the label reads
                    // "25%". The incoming role has no proto data and shows a full bar.
                    float hp = data.AttrArray[12];
                    float hpmax = data.AttrArray[1];
                    hpBar.fillAmount = hp / hpmax;
                }
                else
                    hpBar.fillAmount = 1;

                if (hpNum)
                    hpNum.text = Mathf.FloorToInt(hpBar.fillAmount * 100).ToString() + "%";
            }

            // Slot 0 starts selected, matching the _ReplaceIndex of 0 set in OnEnter.
            if (Index == 0 )
            {
                if (main_selected) main_selected.SetActive(true);
            }
            else
            {
                if (main_selected) main_selected.SetActive(false);
            }

            if (gameObj && !gameObj.activeSelf)
                gameObj.SetActive(true);
        }
    }
    /// <summary>
    /// The three team slots, filled in roleAttrList order.
    /// </summary>
    RoleSlot[] _Slots = new RoleSlot[3];
    /// <summary>
    /// Card for the role offered to join, taken from ReplaceRoleID.
    /// </summary>
    RoleSlot _SlotSp;
    /// <summary>
    /// Team position to be replaced; it is used to index TeamData.RoleList on confirm.
    /// </summary>
    int _ReplaceIndex;
    GameObject _btnGo;
    public override void OnInit()
    {
        _Slots[0] = new RoleSlot();
        _Slots[0].Init(Utility.FindNode(Window.WindowObject, "kick_panel/slot1_icon"), 0);

        _Slots[1] = new RoleSlot();
        _Slots[1].Init(Utility.FindNode(Window.WindowObject, "kick_panel/slot2_icon"), 1);

        _Slots[2] = new RoleSlot();
        _Slots[2].Init(Utility.FindNode(Window.WindowObject, "kick_panel/slot3_icon"), 2);


        _SlotSp.Init(Utility.FindNode(Window.WindowObject, "kick_panel/slotsp"), -1);

        _btnGo = Utility.FindNode(Window.WindowObject, "kick_panel/kick_confirm_button");
    }

    public override void OnEnter()
    {
        GameObject Panel = Window.GetPanel(StoryEventWindow.EPanelType.Kick);
        if (Panel)
            Panel.SetActive(true);
        if (_btnGo)
            _btnGo.SetActive(true);

        // Each entry starts with the first team member as the default replace target.
        _ReplaceIndex = 0;
        _SlotSp.SetData((uint)Window.ReplaceRoleID, null);
        // Slots beyond the list's length keep their roots hidden from Init.
        for (int i = 0; i < Singleton<StoryManager>.instance.StoryData.roleAttrList.Count; ++i)
            _Slots[i].SetData(Singleton<StoryManager>.instance.StoryData.roleAttrList[i]);
    }

    public override void OnUpdate(float deltaTime)
    {

    }

    public override void OnExit()
    {
        // Clearing ReplaceRoleID stops a later Process pass from routing here again.
        Window.ReplaceRoleID = 0;
    }

    public override void OnClick(string path)
    {
        if (path == "kick_panel/kick_confirm_button/m_comfirm")
        {
            // The member at the chosen position is removed before the new role is added.
            uint oldRole = (uint)Singleton<StoryManager>.instance.StoryData.TeamData.RoleList[_ReplaceIndex];
            Singleton<StoryManager>.instance.DelPartner((int)oldRole);
            if (Singleton<StoryManager>.instance.AddPartner(Window.ReplaceRoleID))
            {
                EStoryAwardType award = EStoryAwardType.AddPartner;
                // When the add succeeds, an AddPartner text formatted with the new role's name is
                // added as a Role reward entry for the settlement screen.
                var aI = Window.EventLink.GetRewardText((int)award, 0, 0, 0);
                if (aI != null)
                {
                    string roleName = Utility.GetWordString(data_RoleBaseManager.instance.Find((uint)Window.ReplaceRoleID).nameIndex);
                    string context = string.Format(Utility.GetWordString(aI.textIndex), roleName);
                    if (SingletonWindow<StoryEventWindow>.Get() != null)
                        SingletonWindow<StoryEventWindow>.Get().AddRewardData(aI.iD, context, aI.textPic,
                        StoryEventWindow.RewardUIData.Type.Role, (uint)Window.ReplaceRoleID);
                }
            }
            else
                SingletonMonoBehavior<Logger>.instance.Error("添加角色失败？？ {0}\n", Window.ReplaceRoleID);

            // Confirm and cancel both continue to settlement; cancel leaves the team unchanged.
            Window.ChangeStage(StoryEventWindow.EStage.Settlement);
        }
        else if (path == "kick_panel/kick_confirm_button/m_cancel")
        {
            Window.ChangeStage(StoryEventWindow.EStage.Settlement);
        }
    }
}
