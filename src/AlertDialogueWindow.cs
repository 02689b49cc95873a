/*
 * Runs a two-person dialogue panel, with the local player on the left and the monster on the
 * right. OnOpen takes a starting dialog ID, looks up that table row and remembers its dialog
 * group. Each tap on "texture" or press of the gamepad right shoulder goes to nextActive. If the
 * typewriter is still typing, the press completes the text; otherwise it moves to the next
 * consecutive ID. The dialogue closes through the battle guide when the next row is missing or
 * belongs to another group. ShowLable restyles the panel for whichever side (iconPosition 1 or 2)
 * is speaking.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlertDialogueWindow : SingletonWindow<AlertDialogueWindow> {
    //对话index
    private uint m_dialogueTableID;

    //对话内容
    private UILabel m_lab_text;

    //对话人左侧头像
    private UITexture m_txt_left_avatar;

    //对话人右边头像
    private UITexture m_txt_right_avatar;

    //对话表数据
    private dialog m_table;

    //对话组
    uint m_dialog_group;

    //文字显示效果
    TypewriterEffect m_writer;

    //是否显示文字效果
    bool m_play_textEffect;

    //主玩家名称
    private UILabel m_mainplayer_name;

    //ai名称
    private UILabel m_ai_name;
    /// <summary>
    /// Bubble background pieces: for a left speaker (iconPosition 1) ShowLable shows up_left and
    /// down_right, and for a right speaker (2) down_left and up_right.
    /// </summary>
    private GameObject m_background_up_left;
    private GameObject m_background_down_left;
    private GameObject m_background_up_right;
    private GameObject m_background_down_right;
    
    //右遮罩按钮
    private UnityEngine.GameObject m_btn_mask_right;
    
    //左遮罩按钮
    private UnityEngine.GameObject m_btn_mask_left;
    /// <summary>
    /// Text positions indexed by iconPosition - 1 and filled in OnInit, so index 0 is used for the
    /// left speaker and index 1 for the right.
    /// </summary>
    private List<Vector3> m_text_pos = new List<Vector3>();
    protected override void OnRegisterComponents()
    {
        // OnClick compares against this registered path to advance the dialogue.
        RegisterComponent("texture");
    }
    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        // Parameters[0] must be a boxed uint, because unboxing a boxed int here throws
        // InvalidCastException. The lookup casts the ID to ushort, so IDs above 65535 wrap.
        m_dialogueTableID = ((uint)Parameters[0]);

        m_table = dialogManager.instance.Find((ushort)m_dialogueTableID);

        // Only the opening row's group is kept, and nextActive stops at the first row outside it.
        // dialogGroup is a string, so uint.Parse throws if it is not a plain non-negative number.
        m_dialog_group = uint.Parse(m_table.dialogGroup);

        Utility.SetUITex(m_txt_left_avatar, Singleton<GameUnitMgr>.instance.Get_LocalPlayer().Table.digPic);
        Utility.SetUITex(m_txt_right_avatar, Singleton<GameUnitMgr>.instance.Get_Monster.Table.digPic);

        m_mainplayer_name.text = Singleton<GameUnitMgr>.instance.Get_LocalPlayer().name;
        m_ai_name.text = Singleton<GameUnitMgr>.instance.Get_Monster.name;

        // ShowLable only ever switches masks on, so the next two lines set both masks exactly,
        // leaving only the current speaker's side shown when the window opens.
        ShowLable(Utility.GetWordString(m_table.contentIndex), m_table.iconPosition);
        m_btn_mask_right.SetActive(m_table.iconPosition == 2);
        m_btn_mask_left.SetActive(m_table.iconPosition == 1);
    }
	protected override void OnUpdate(float DeltaTime)
	{
        // The right shoulder button does the same as tapping the dialogue texture.
        if (GGamepadInput.GetKeyDown(Gamepad.GamepadKeyCode.RightShoulder))
        {
            nextActive();
        }
	}
    protected override void OnInit()
    {
        base.OnInit();
        
        m_text_pos.Add(new Vector3(-362f, 89f, 0));
        m_text_pos.Add(new Vector3(142f, -14f, 0));
        m_mainplayer_name = this.GetComponent<UILabel>("btn_mask_left/left/name_left");
        m_ai_name = this.GetComponent<UILabel>("btn_mask_right/right/name_right");
        m_lab_text = this.GetComponent<UILabel>("text");
        m_txt_left_avatar = this.GetComponent<UITexture>("btn_mask_left/left");
        m_txt_right_avatar = this.GetComponent<UITexture>("btn_mask_right/right");
        m_background_up_left = GetComponent("btn_mask_left/Background_up");
        m_background_down_left = GetComponent("btn_mask_left/Background_down");
        m_background_up_right = GetComponent("btn_mask_right/Background_up");
        m_background_down_right = GetComponent("btn_mask_right/Background_down");
        m_btn_mask_right = GetComponent("btn_mask_right");
        m_btn_mask_left = GetComponent("btn_mask_left");
        m_writer = m_lab_text.GetComponent<TypewriterEffect>();

    }
    protected override void OnClose()
    {
        base.OnClose();
    }

    private void ShowLable(string content, int iconPos)
    {
        // iconPos 1 picks (-362, 89) and iconPos 2 picks (142, -14). Any other value, including 0,
        // throws ArgumentOutOfRangeException.
        m_lab_text.transform.localPosition = m_text_pos[iconPos - 1];
        // Finishing the running effect before the text is replaced, then calling ResetToBeginning,
        // restarts the typing on the new content.
        m_writer.Finish();
        if (m_lab_text != null)
        {
            m_lab_text.text = content;
        }
        m_writer.ResetToBeginning();
        m_background_up_left.SetActive(iconPos == 1);
        m_background_down_left.SetActive(iconPos == 2);
        m_background_up_right.SetActive(iconPos == 2);
        m_background_down_right.SetActive(iconPos == 1);
        // The speaker's avatar is drawn white and the listener's is tinted black.
        m_txt_left_avatar.color = (iconPos) == 1 ? Color.white : Color.black;
        m_txt_right_avatar.color = (iconPos) == 2 ? Color.white : Color.black;
        // The masks are switched on here but never off, so once both sides have spoken both stay
        // visible until the next OnOpen.
        if (!m_btn_mask_right.activeSelf)
        {
            m_btn_mask_right.SetActive(m_table.iconPosition == 2);
        }
        if (!m_btn_mask_left.activeSelf)
        {
            m_btn_mask_left.SetActive(m_table.iconPosition == 1);
        }
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        base.OnClick(path, gameObj);
        if (path == "texture")
        {

            nextActive();

        }

    }
    void nextActive()
    {
        // The first press while text is still typing only completes it, and a later press
        // advances.
        if (m_writer.isActive)
        {
            m_writer.Finish();
            return;
        }
        // Rows of one conversation must have consecutive IDs. Example: opening at 10, with rows
        // 10–12 in group 3 and row 13 in group 4, shows 10, 11 and 12, and the press after 12
        // closes the dialogue.
        m_dialogueTableID = (uint)(m_dialogueTableID + 1);
        m_table = dialogManager.instance.Find((ushort)m_dialogueTableID);


        if (m_table == null)
        {
            Singleton<BattleNormalMgr>.instance.Guide.CloseDialogue(true);
            return;
        }
        if (uint.Parse(m_table.dialogGroup) == m_dialog_group)
        {
            ShowLable((Utility.GetWordString(m_table.contentIndex)), m_table.iconPosition);
        }
        else
        {
            Singleton<BattleNormalMgr>.instance.Guide.CloseDialogue(true);
            
            return;
        }
    }
}
