/*
 * Shows the team line-up before a race fight and counts down to it. InitPanel reads the wait time
 * from RaceManager, calls SaveDate, then fills each slot under Panel_team/go_fight with a
 * fighter's head and name. OnUpdate ticks the timer and refreshes the countdown label; when the
 * timer reaches zero it hides the window, notifies RaceMainWindow and starts the fight.
 */
using ProtoBuf;
using UnityEngine;

public class RaceTeamWindow
{
    GameObject parent;
    private GameObject m_team_panel;
    private UILabel m_lab_time;
    private float m_wait_time;
    private GameObject m_iconeffectfire;

    public void InitPanel(GameObject parent)
    {
        this.parent = parent;
        parent.SetActive(true);
        m_lab_time = Utility.FindNode<UILabel>(parent, "lab_time");
        m_team_panel = Utility.FindNode(parent, "Panel_team/go_fight");
        m_wait_time = Singleton<RaceManager>.instance.GetWaitTime;
        m_iconeffectfire = Utility.FindNode(parent, "effect_ui_renwuhuo");
        Singleton<RaceManager>.instance.SaveDate();
        SetPanel();
    }

    private void SetPanel()
    {
        var childIndex = 0;
        foreach (Transform child in m_team_panel.transform)
        {
            // The fire effect node is skipped without advancing childIndex, so slot numbers keep
            // matching fight group indices.
            if (child.name.Equals("effect_ui_renwuhuo"))
            {
                continue;
            }
            SetBattlePanel(child, childIndex);
            childIndex++;
        }        
    }

    private void SetBattlePanel(Transform child, int index)
    {
        FightProto fp = Singleton<RaceManager>.instance.GetFightProtoGroup(index);
        // A slot with no group entry is left as the prefab set it, and the remaining slots are
        // still tried.
        if (null == fp)
        {
            return;
        }
        var head = Utility.FindNode<UISprite>(child.gameObject, "head");
        var name = Utility.FindNode<UILabel>(child.gameObject, "txt_name");
        var selfBackground = Utility.FindNode(child.gameObject, "Background2");
        selfBackground.SetActive(fp.IsMy);
        if (fp.IsMy)
        {
            var challengeRole = data_ChallengeRoleManager.instance.Find(fp.MonsterId);
            if (null == challengeRole)
            {
                return;
            }
            // Unlike the schedule window, this window does not colour the player's name.
            name.text = Utility.GetWordString(challengeRole.roleNameIndex);
            head.spriteName = challengeRole.headIcon;
            if (null != m_iconeffectfire)
            {
                m_iconeffectfire.transform.position = child.position;
            }
        }
        else
        {
            if (fp.FightMonster)
            {
                var monster = data_MonsterManager.instance.Find(fp.MonsterId);
                if (null == monster)
                {
                    return;
                }
                name.text = Singleton<RaceManager>.instance.GetMonsterName(fp.FristNameKey, fp.LastNameKey, monster.role != 2);
                head.spriteName = monster.competitionHead;
            }
            else
            {
                var role = data_ChallengeRoleManager.instance.Get((int)fp.MonsterId);
                name.text = Singleton<RaceManager>.instance.GetMonsterName(fp.FristNameKey, fp.LastNameKey, role.mainType != 3);
                head.spriteName = role.headIcon;
            }
        }
    }

    public void OnUpdate(float deltaTime)
    {
        if (m_wait_time > 0)
        {
            m_wait_time -= deltaTime;
            // Zero is reached once, and clamping ends the countdown, so SatrtFight is called a
            // single time.
            if (m_wait_time <= 0)
            {
                m_wait_time = 0;
                SingletonWindow<RaceMainWindow>.Get().CloseChildCallBack();
                parent.SetActive(false);
                //开始战斗
                Singleton<RaceManager>.instance.SatrtFight();
            }
            // Text 316 is formatted with whole seconds, truncated: 2.7 s shows 2, and the final
            // tick shows 0.
            if (m_lab_time != null)
            {
                m_lab_time.text = Utility.GetWordString(316, (int)m_wait_time);
            } 
        }
    }
}
