/*
 * Shows the tournament bracket: five round panels, from the first round to the champion slot, are
 * filled with each fighter's head, name and out/win marks from RaceManager's fight data. InitPanel
 * must run first, because it looks up the nodes, builds the ordered panel list that ShowHead
 * walks, and wires the close button. The window then either waits for the close button or counts
 * the wait time down in OnUpdate. Both ways of closing hide the parent, call
 * RaceMainWindow.CloseChildCallBack and clear the panel list, and only the countdown also calls
 * SatrtFight.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public class RaceScheduleWindow
{
    GameObject parent; 
    private GameObject m_one_panel;
    private GameObject m_two_panel;
    private GameObject m_three_panel;
    private GameObject m_four_panel;
    private GameObject m_champion_panel;
    private GameObject m_close_btn;
    private GameObject m_iconeffectfire;

    /// <summary>
    /// Seconds left before the fight starts on its own; a value of zero or less disables the
    /// countdown in OnUpdate.
    /// </summary>
    private float m_wait_time ;
    /// <summary>
    /// Round panels in display order, so a panel's list index is the round index used by
    /// SetHeadPanel (0 is the first round, 4 the champion panel).
    /// </summary>
    private List<GameObject> m_panel_list = new List<GameObject>();

    public void InitPanel(GameObject parent, float waitTime = 0f)
    {
        this.parent = parent;
        m_wait_time = waitTime;
        parent.SetActive(true);
        m_close_btn = Utility.FindNode(parent, "btn_close");
        m_one_panel = Utility.FindNode(parent, "oneRound");
        m_two_panel = Utility.FindNode(parent, "twoRound");
        m_three_panel = Utility.FindNode(parent, "threeRound");
        m_four_panel = Utility.FindNode(parent, "fourRound");
        m_champion_panel = Utility.FindNode(parent, "championRound");
        m_iconeffectfire = Utility.FindNode(parent, "effect_ui_renwuhuo");

        m_panel_list.Add(m_one_panel);
        m_panel_list.Add(m_two_panel);
        m_panel_list.Add(m_three_panel);
        m_panel_list.Add(m_four_panel);
        m_panel_list.Add(m_champion_panel);

        // Closing by button notifies the main window but starts no fight, unlike the end of the
        // countdown in OnUpdate.
        UIEventListener.Get(m_close_btn).onClick = (value) =>
        {
            parent.SetActive(false);
            SingletonWindow<RaceMainWindow>.Get().CloseChildCallBack();
            Close();
        };
        ShowHead();
    }

    /// <summary>
    /// 为预选赛、四分之一决赛等面板，设置角色头像及名字
    /// </summary>
    private void ShowHead()
    {
        for (int i = 0; i < m_panel_list.Count; i++)
        {
            SetHeadPanel(i, m_panel_list[i]);
        }
    }

    /// <summary>
    /// 设置某一轮赛事面板
    /// </summary>
    private void SetHeadPanel(int index, GameObject gameObject)
    {
        // Next unused child slot of the panel; slots are filled front to back with no gaps.
        int childIndex = 0;
        // Later rounds list only fighters who reached them. For example, panel index 2 takes the
        // FightInfo entries with Seasons >= 3, in FightInfo order, into children 0, 1 and so on;
        // the first null entry stops the filling.
        if (index >= 1)
        {
            for (int i = 0; i < Singleton<RaceManager>.instance.FightInfo.Count; i++)
            {
                var fp = Singleton<RaceManager>.instance.FightInfo[i];
                if (null == fp)
                {
                    return;
                }
                if (fp.Seasons >= index + 1)
                {
                    SetBattlePanel(gameObject.transform.GetChild(childIndex), fp, index);
                    childIndex++;
                }
            }
        }
        else
        {
            // The first round takes group entries by slot number, one per child, until
            // GetFightProtoGroup returns null.
            foreach (Transform child in gameObject.transform)
            {
                var fp = Singleton<RaceManager>.instance.GetFightProtoGroup(childIndex);
                if (null == fp)
                {
                    return;
                }
                SetBattlePanel(child, fp, index);
                childIndex++;
            }
        }
    }

    private void SetBattlePanel(Transform child, FightProto fp, int index)
    {
        var head = Utility.FindNode<UISprite>(child.gameObject, "head");
        var name = Utility.FindNode<UILabel>(child.gameObject, "txt_name");
        var lockGameObj = Utility.FindNode(child.gameObject, "lock");
        var hitGameObj = Utility.FindNode(child.gameObject, "spr_out");
        var win = Utility.FindNode(child.gameObject, "spr_win");
        var background = Utility.FindNode(child.gameObject, "Background");//显示这个表示有内容
        var backgroundLock = Utility.FindNode(child.gameObject, "bg_lock");
        var selfBackground = Utility.FindNode(child.gameObject, "Background2");
        selfBackground.SetActive(fp.IsMy);
        lockGameObj.SetActive(false);
        backgroundLock.SetActive(false);
        head.gameObject.SetActive(true);
        head.depth = 4;
        name.gameObject.SetActive(true);
        background.SetActive(true);
        // While Seasons is below RaceTypeData, the out mark shows only in the panel whose round
        // number (index + 1) equals Seasons; for example, Seasons 2 with RaceTypeData 4 shows it
        // in panel index 1.
        if (fp.Seasons < Singleton<RaceManager>.instance.RaceTypeData)
        {
            hitGameObj.SetActive(fp.Seasons == index + 1);
        }
        else
        {
            hitGameObj.SetActive(false);
            win.SetActive(false);
        }
        // This runs after both branches, so the win mark ends up visible exactly when Seasons
        // exceeds this panel's round number; Seasons 3 shows it in panels 0 and 1.
        win.SetActive(fp.Seasons > index + 1);
        // The player's own entry gets a red name through NGUI colour tags and pulls the shared
        // fire effect onto its slot; a missing role row returns after the slot has already been
        // switched on.
        if (fp.IsMy)
        {
            var challengeRole = data_ChallengeRoleManager.instance.Find(fp.MonsterId);
            if (null == challengeRole)
            {
                return;
            }
            name.text = "[ff0000]" + Utility.GetWordString(challengeRole.roleNameIndex) + "[-]";
            head.spriteName = challengeRole.headIcon;
            if (null != m_iconeffectfire)
            {
               m_iconeffectfire.transform.position = child.position;
            }
        }
        else
        {
            // The flag passed to GetMonsterName is monster.role != 2 for monsters and
            // role.mainType != 3 for challenge roles.
            if (fp.FightMonster)
            {
                var monster = data_MonsterManager.instance.Find(fp.MonsterId);
                name.text = Singleton<RaceManager>.instance.GetMonsterName(fp.FristNameKey, fp.LastNameKey, monster.role != 2);
                head.spriteName = monster.competitionHead;
            }
            else
            {
                var role = data_ChallengeRoleManager.instance.Get((int)fp.MonsterId);
                name.text = Singleton<RaceManager>.instance.GetMonsterName(fp.FristNameKey,fp.LastNameKey, role.mainType != 3);
                head.spriteName = role.headIcon;
            }
        }
    }


    void Close()
    {
        // Emptying the list lets a later InitPanel rebuild it without duplicate panels.
        m_panel_list.Clear();
    }

    public void OnUpdate(float deltaTime)
    {
        // Example: with 1.5 s left and frames of 0.5 s, zero is reached on the third frame;
        // clamping to 0 then keeps this block from firing again.
        if (m_wait_time > 0)
        {
            m_wait_time -= deltaTime;
            if (m_wait_time <= 0)
            {
                m_wait_time = 0;
                SingletonWindow<RaceMainWindow>.Get().CloseChildCallBack();
                parent.SetActive(false);
                Close();
                //开始战斗
                Singleton<RaceManager>.instance.SatrtFight();
            }
        }
    }
}
