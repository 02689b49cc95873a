/*
 * Shows the head-to-head screen for the current race match. InitPanel scans RaceManager.FightInfo
 * and puts the player's own entry in slot 1 and the current opponent in slot 2. OnUpdate runs the
 * same countdown as the team window and starts the fight when it ends.
 */
using ProtoBuf;
using UnityEngine;

public class RaceVsWindow
{
    GameObject parent;
    private float m_wait_time;
    private UILabel mTimeLabel;
    private UISprite mPlayerHeadSprite;
    private UISprite mEnemyHeadSprite;
    private UILabel mPlayerNameLabel;
    private UILabel mEnemyNameLabel;
    private GameObject m_iconeffectfire;

    public void InitPanel(GameObject parent, float waitTime = 0f)
    {
        this.parent = parent;
        m_wait_time = waitTime;
        parent.SetActive(true);
        mTimeLabel = Utility.FindNode<UILabel>(parent, "lab_time");
        m_iconeffectfire = Utility.FindNode(parent, "effect_ui_renwuhuo");
        mPlayerHeadSprite = Utility.FindNode<UISprite>(parent,"Panel/head/1/spr_head");
        mPlayerNameLabel = Utility.FindNode<UILabel>(parent,"Panel/head/1/txt_name");
        mEnemyHeadSprite = Utility.FindNode<UISprite>(parent,"Panel/head/2/spr_head");
        mEnemyNameLabel = Utility.FindNode<UILabel>(parent,"Panel/head/2/txt_name");
        string proHeadStr = string.Empty;
        string proNameStr = string.Empty;
        // Null entries are skipped rather than ending the scan, so every entry is examined; if
        // several entries match one slot, the last one wins.
        for (int i = 0; i < Singleton<RaceManager>.instance.FightInfo.Count; i++)
        {
            FightProto fp = Singleton<RaceManager>.instance.FightInfo[i];
            if (null == fp)
            {
                continue;
            }
            //如果是自己，就获取头像和名字
            if (fp.IsMy)
            {
                var challengeRole = data_ChallengeRoleManager.instance.Find(fp.MonsterId);
                if (null != challengeRole)
                {
                    mPlayerHeadSprite.spriteName = challengeRole.headIcon;
                    if (null != m_iconeffectfire)
                    {
                        // The fire effect moves to the head sprite's parent node, not to the
                        // sprite itself.
                        m_iconeffectfire.transform.position = mPlayerHeadSprite.transform.parent.transform.position;
                    }
                    mPlayerNameLabel.text = "[ff0000]" + Utility.GetWordString(challengeRole.roleNameIndex) + "[-]";
                }
            }
            else if (fp.FightMonster)
            {
                //搜索出当前的对战角色
                //当前赛季的，并且对方ID等于当前赛季匹配的ID
                if (fp.Seasons == Singleton<RaceManager>.instance.RaceTypeData && fp.MonsterId == Singleton<RaceManager>.instance.DoGetCurrentVsRoleId())
                { 
                    // Slot 2 is filled only by a monster entry of the current RaceTypeData season
                    // whose MonsterId equals DoGetCurrentVsRoleId(); if no entry matches, slot 2
                    // keeps its prefab content.
                    var monster = data_MonsterManager.instance.Find(fp.MonsterId);
                    if (null != monster)
                    {
                        mEnemyNameLabel.text = Singleton<RaceManager>.instance.GetMonsterName(fp.FristNameKey, fp.LastNameKey, monster.role != 2);
                        mEnemyHeadSprite.spriteName = monster.competitionHead;
                    }
                }
            }
        }
    }

    public void OnUpdate(float deltaTime)
    {
        // With a wait time of zero or less, the window never closes or starts the fight by itself.
        if (m_wait_time > 0)
        {
            m_wait_time -= deltaTime;
            if (m_wait_time <= 0)
            {
                m_wait_time = 0;
                SingletonWindow<RaceMainWindow>.Get().CloseChildCallBack();
                parent.SetActive(false);
                //开始战斗
                Singleton<RaceManager>.instance.SatrtFight();
            }
            if (mTimeLabel != null)
            {
                // Shows whole seconds, truncated, through text 316.
                mTimeLabel.text = Utility.GetWordString(316, (int)m_wait_time);
            }           
        }
    }
}
