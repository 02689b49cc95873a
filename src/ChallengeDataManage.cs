/*
 * Keeps the state of one challenge run in a singleton. That state covers the win streak, the gold
 * gathered this run, the run's current and maximum HP, the cards drawn for the next pick with the
 * awards each card holds, and the buff and attribute effects won from cards. RandomChallengeDatas
 * picks a card group from the streak and the run's gold or HP, draws weighted cards and builds
 * their award lists. CalculateCurGetAward and CalculateGetGold then turn the chosen card's gold
 * into streak progress and a currency payout. SpecialEvent queues a card's effects, and
 * UseSpecialEvent spends them on actors when a matching trigger type fires. OnApplicationQuit
 * writes the run into the user's ChallengeData record and the InitExceptionData family reads it
 * back, so fields saved and restored must stay in step.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameDef;
using Pathfinding;
using ProtoBuf;

/// <summary> 挑战传奇数据管理 </summary>
public class ChallengeDataManage : Singleton<ChallengeDataManage>
{
    /// <summary>
    /// Selects the base table row in CheckGroupAndCount. AccumulateWinTimes caps it at the last
    /// row's winNum, but WinTimesFastKey raises it with no check.
    /// </summary>
    uint m_winning_streak_count;//连赢场数
    int m_group_index;//第几组几关  1组代表 25场

    /// <summary>
    /// Raised by CalculateCurGetAward, compared against gold thresholds in CheckGroupAndCount, and
    /// converted to currency in CalculateGetGold.
    /// </summary>
    int m_cumulative_gold;//此轮累积金币 Ps:外面接口传过来 值是实际的 800
    int _reviveCount;
    System.Random m_random = new System.Random();

    /// <summary> 复活时用石头的次数 </summary>
    public int ReviveCount
    {
        get { return _reviveCount; }
        set { _reviveCount = value; }
    }

    /// <summary> 是否复活 </summary>
    public bool Revive { get; set; }

    /// <summary> 打开挑战传奇提示窗口 </summary>
    public void OpenChallengeTipsWindow(Utility.VoidDelegate handle)
    {
        // The window is opened only inside the creation callback, so the handle reaches it after
        // WindowManager has built the window.
        SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.ChallengeTipsWindow, () =>
          {
              SingletonWindow<ChallengeTipsWindow>.Get().Open(handle);
          });
    }

    /// <summary> 打开充值界面 </summary>
    public void OpenRechargeWindow()
    {
        SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.RechargeWindow, () =>
        {
            SingletonWindow<RechargeWindow>.Get().Open();
        });
    }
    /// <summary> 是否显示过提示 </summary>
    public bool IsShowTips { get; set; }
    /// <summary> 是否显示过复活窗体 </summary>
    public bool IsShowRevive { get; set; }
    /// <summary> 是否需要关闭复活窗体 </summary>
    public bool IsNeedCancelRevive { get; set; }
    /// <summary> 是否战斗胜利退出 </summary>
    public bool IsWinExit { get; set; }

    /// <summary>
    /// Grants the award list stored under the current card's id, resets the card view once the
    /// grant completes, and plays the card's box sound. Keys are unique, so at most one entry
    /// matches. CurChallengeData must be set, and a card with no entry grants and plays nothing.
    /// </summary>
    public void ShowTips()
    {
        foreach (KeyValuePair<uint, List<AwardManage.awardItemData>> item in m_award_dic)
        {
            if (item.Key == CurChallengeData.iD)
            {
                List<AwardManage.awardItemData> award_item = item.Value;
                Singleton<AwardManage>.instance.GetAward(award_item, true, () =>
                {
                    //设置挑战传奇界面七张卡牌未翻完状态
                    SingletonWindow<ChallengeModeWindow>.Get().ResetCard();
                });
                //点击宝箱播放音效
                FMOD_StudioSystem.instance.PlayOneShot(CurChallengeData.openBoxItemSound);
            }
        }
    }
    /// <summary>
    /// The card picked from the drawn set. Its iD selects awards in ShowTips and
    /// CalculateCurGetAward and groups buffs in BuffEvent. OnApplicationQuit may set it to null, in
    /// which case no card id is saved.
    /// </summary>
    data_Challenge m_cur_challeng_data;
    /// <summary> 当前挑战关数据 </summary>
    public data_Challenge CurChallengeData
    {
        get { return m_cur_challeng_data; }
        set { m_cur_challeng_data = value; }
    }

    /// <summary> 设置当前连续挑战数 </summary>
    public uint winningStreakCount
    {
        get { return m_winning_streak_count; }
        set { m_winning_streak_count = value; }
    }
    /// <summary> 检查任务组门槛与出怪数量由下一关生成 </summary>
    /// <param name="groupId">组ID</param>
    /// <param name="monsterCount">当前场数</param>
    public void CheckGroupAndCount(ref uint groupId, ref int monsterCount)
    {
        // The base row is looked up by the current streak, so each win can change both the card
        // count and the group candidates. Candidates are tried in table order and the first that
        // passes wins. The last candidate acts as a fallback only when it reaches the gold or
        // current-HP check. If none passes, groupId keeps the value the caller passed in.
        data_ChallengeBase challengeBase = data_ChallengeBaseManager.instance.Find(m_winning_streak_count);
        monsterCount = challengeBase.challengeCount;//将出怪数量赋值给算卡牌传引用

        for (int i = 0; i < challengeBase.challengeGroupsLs.list.Count; i++)
        {
            data_ChallengeBase.ChallengeGroupsData challengeGroupData = challengeBase.challengeGroupsLs.list[i];
            // Type 1 applies only when its subType names an item whose mainType and subType are
            // both 1, the same gold test CalculateCurGetAward uses. Example: with 800 gold and
            // candidates of minValue 1000 then 500, the first fails and the second's groupID is
            // taken.
            if (challengeGroupData.mainType == 1)//1-金币门槛 
            {
                data_ItemBase itemdata = data_ItemBaseManager.instance.Find(challengeGroupData.subType);
                if (itemdata.mainType == 1 && itemdata.subType == 1)
                {
                    //累积金币>=最小 或者是组数据中最后的一条数据
                    if (m_cumulative_gold >= challengeGroupData.minValue || i == challengeBase.challengeGroupsLs.list.Count - 1)
                    {
                        groupId = challengeGroupData.groupID;//将组ID赋值给算卡牌传引用
                        break;
                    }
                }
            }
            else if (challengeGroupData.mainType == 2)//2-角色属性门槛
            {
                int maxHp = (int)Singleton<UserMgr>.instance.CurRole.GetCharacterAttr(EAttrType.TypeMaxHp);
                // HP is compared in ten-thousandths of the role's MaxHp attribute. LessAllHp is a
                // float, so the division isn't truncated. Example: 600 left of 1000 gives 6000,
                // which passes a minValue of 5000. The entry also passes when the role's character
                // list value at index subType reaches minValue.
                if (challengeGroupData.subType == 12)//当前血量
                {
                    //上一轮血量>=最小 或者是组数据中最后一条数据
                    if (LessAllHp / maxHp * 10000f >= (int)challengeGroupData.minValue || Singleton<UserMgr>.instance.CurRole.GetCharacterList[(int)challengeGroupData.subType] >= (int)challengeGroupData.minValue || i == challengeBase.challengeGroupsLs.list.Count - 1)
                    {
                        groupId = challengeGroupData.groupID;//将组ID赋值给算卡牌传引用
                        break;
                    }
                }
            }
        }
    }

    /// <summary> 初始化数据 </summary>
    public void RandomChallengeDatas()
    {
        // AllHp runs first so that LessAllHp is loaded before CheckGroupAndCount reads it for HP
        // thresholds.
        AllHp();
        uint m_group_Id = 0;
        int m_monster_count = 0;
        //子问题 取每组挑战传奇数据
        CheckGroupAndCount(ref m_group_Id, ref m_monster_count);
        // Collects every table card whose groupID equals the chosen group.
        List<data_Challenge> m_current_challenge_data_list = new List<data_Challenge>();
        for (int i = 0; i < data_ChallengeManager.instance.Size; i++)
        {
            if (data_ChallengeManager.instance.Get(i).groupID == m_group_Id)
            {
                m_current_challenge_data_list.Add(data_ChallengeManager.instance.Get(i));
            }
        }

        //排序将大的数放最前面 独立概率增强算法-在此组随机时保证一定会有概率高的出现 防止前期可能会返现概率小的
        m_current_challenge_data_list.Sort((data_Challenge d, data_Challenge d1) =>
        {
            // Comparing d1 to d sorts the group by weight from high to low.
            return d1.weight.CompareTo(d.weight);
        });

        // The sum of the group's weights is the range of each roll.
        uint maxValue = 0;
        for (int i = 0; i < m_current_challenge_data_list.Count; i++)
        {
            maxValue += m_current_challenge_data_list[i].weight;
        }
        // Each roll walks the sorted cards, subtracting weights until the roll no longer exceeds a
        // card's weight. Example: weights 50, 30 and 20 give maxValue 100. A roll of 65 drops to
        // 15 after the first card and lands on the second, while any roll from 0 to 50 lands on
        // the first. A card already in the list is passed over with the roll unchanged, so the
        // search goes on to later cards.
        for (int i = 0; i < m_monster_count; i++)
        {
            // The roll is in [0, maxValue). One generator serves every draw, so draws made within
            // the same clock tick still differ.
            int wh = m_random.Next((int)maxValue);
            for (int k = 0; k < m_current_challenge_data_list.Count; k++)
            {
                if (wh > m_current_challenge_data_list[k].weight)
                {
                    wh -= (int)m_current_challenge_data_list[k].weight;
                }
                else
                {
                    if (!m_challenge_data_list.Contains(m_current_challenge_data_list[k]))
                    {
                        m_challenge_data_list.Add(m_current_challenge_data_list[k]);
                        break;
                    }
                }
            }
            // Drawing stops once the list holds monsterCount cards. Otherwise i is stepped back so
            // a roll that added nothing is repeated. The list isn't cleared here, so cards already
            // in it count toward the total and can't be drawn again.
            if (m_challenge_data_list.Count >= m_monster_count)
            {
                break;
            }
            else
            {
                i -= 1;
            }
        }
        //增加奖励
        AddAwards();

    }

    /// <summary>
    /// Cards offered for the current pick. RandomChallengeDatas or InitExceptionData fills it,
    /// AddAwards reads it, and OnApplicationQuit saves it by id. Its size comes from the base
    /// table's challengeCount.
    /// </summary>
    List<data_Challenge> m_challenge_data_list = new List<data_Challenge>();//存储六个挑战数据
    /// <summary> 挑战数据列表 </summary>
    /// 
    public List<data_Challenge> ChallengeDataList
    {
        get { return m_challenge_data_list; }
    }


    /// <summary>
    /// Keyed by card iD; each value merges all award groups of that card. AddAwards rebuilds it,
    /// and InitExceptionData refills it from the saved AwardList.
    /// </summary>
    Dictionary<uint, List<AwardManage.awardItemData>> m_award_dic = new Dictionary<uint, List<AwardManage.awardItemData>>();//存储每关奖励的总和-共七关
    /// <summary> 所有奖励的集合 </summary>
    public Dictionary<uint, List<AwardManage.awardItemData>> AllAwardDic
    {
        get { return m_award_dic; }
    }



    /// <summary> 单轮累积金币 </summary>
    public int SingleCumulativeGold
    {
        get { return m_cumulative_gold; }
        set { m_cumulative_gold = value; }
    }


    /// <summary> 获取声望返回字符串 </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public string GetPrestigeStr(int type)
    {
        // Any value outside the six listed levels returns an empty string.
        switch ((PrestigeType)type)
        {
            case PrestigeType.dirt:
                return Utility.GetWordString("草芥");
            case PrestigeType.soldiers:
                return Utility.GetWordString("将士");
            case PrestigeType.coach:
                return Utility.GetWordString("教头");
            case PrestigeType.beowulf:
                return Utility.GetWordString("武夫");
            case PrestigeType.jack:
                return Utility.GetWordString("武师");
            case PrestigeType.saint:
                return Utility.GetWordString("武圣");
            default:
                return string.Empty;
        }
    }

    /// <summary> 返回性格字符串 </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public string GetCharacterStr(int type)
    {
        // Looks up localized text by id for each personality type; other values return an empty
        // string.
        switch ((CharacterType)type)
        {
            case CharacterType.timid:
                return Utility.GetWordString(1024u);
            case CharacterType.mediocrity:
                return Utility.GetWordString(1025u);
            case CharacterType.rude:
                return Utility.GetWordString(1026u);
            case CharacterType.insidious:
                return Utility.GetWordString(1027u);
            case CharacterType.heroic:
                return Utility.GetWordString(1028u);
            case CharacterType.fearless:
                return Utility.GetWordString(1029u);
            default:
                return string.Empty;
        }
    }

    /// <summary> 此方法专门为 提示界面服务 每打开一次界面重置去取一次 </summary>
    public void AddAwards()
    {
        //先清空
        m_award_dic.Clear();
        //有几张卡牌
        for (int i = 0; i < m_challenge_data_list.Count; i++)
        {
            // Awards from every award entry of card i are appended into one list. Entries for
            // which FindAward returns null are skipped, so a card with none still gets an empty
            // list.
            List<AwardManage.awardItemData> totalAward = new List<AwardManage.awardItemData>();
            //第i张卡牌中有几组奖励
            for (int j = 0; j < m_challenge_data_list[i].awardsLs.list.Count; j++)
            {
                List<AwardManage.awardItemData> award = Singleton<AwardManage>.instance.FindAward(m_challenge_data_list[i].awardsLs.list[j]);
                if (award != null)
                {
                    totalAward.AddRange(award);
                }
            }
            // If two cards share an iD, the first card's list is kept.
            if (!m_award_dic.ContainsKey(m_challenge_data_list[i].iD))
            {
                m_award_dic.Add(m_challenge_data_list[i].iD, totalAward);
            }
        }
    }

    /// <summary> 计算赢或退出时获取的奖励 </summary>
    public void CalculateCurGetAward(bool isWin = false)
    {
        // The streak rises before gold is added, and only on a win; a non-winning call still banks
        // the current card's gold.
        if (isWin)
        {
            AccumulateWinTimes();
        }
        //存储金币
        foreach (KeyValuePair<uint, List<AwardManage.awardItemData>> item in m_award_dic)
        {
            if (item.Key == CurChallengeData.iD)
            {
                List<AwardManage.awardItemData> award_item = item.Value;
                //计算金币
                for (int i = 0; i < award_item.Count; i++)
                {
                    // Only items whose table entry has mainType 1 and subType 1 add their count to
                    // the run's gold; other awards are ignored here.
                    data_ItemBase item_data = data_ItemBaseManager.instance.Find(award_item[i].m_ItemID);
                    if (item_data.mainType == 1 && item_data.subType == 1)//金币
                    {
                        m_cumulative_gold += award_item[i].m_Count;
                    }
                }
            }
        }
    }

    /// <summary> 是否到达最大连赢 </summary>
    public bool IsMaxCount()
    {
        // The cap is the winNum of the last row in the base table.
        uint max_count = data_ChallengeBaseManager.instance.Get(data_ChallengeBaseManager.instance.Size - 1).winNum;
        if (m_winning_streak_count >= max_count)
        {
            return true;
        }
        return false;
    }

    /// <summary> 累积赢的局数 </summary>
    public void AccumulateWinTimes()
    {
        // Below the cap the streak rises by one. At the cap it stays put, and every further win
        // rewrites the user's best with the capped value and sends it to the ranking service
        // again.
        uint max_count = data_ChallengeBaseManager.instance.Get(data_ChallengeBaseManager.instance.Size - 1).winNum;
        if (m_winning_streak_count < max_count)
        {
            m_winning_streak_count++;
        }
        else
        {
            Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes = (int)m_winning_streak_count;
            GameSDK.SendRankingMessage(Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes.ToString());  //发送排行榜新纪录

        }
        // A new personal best is stored and sent. Example: with a best of 7, a streak that becomes
        // 8 sets MaxWinTimes to 8 and sends 8. At the cap the branch above has already set the
        // best, so this one does not fire.
        if (m_winning_streak_count > Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes)
        {
            Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes = (int)m_winning_streak_count;
            GameSDK.SendRankingMessage(Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes.ToString());  //发送排行榜新纪录
        }
    }

    /// <summary> 计算获取的钻石 </summary>
    public void CalculateGetGold(bool isWinExit)
    {
        // A saved run flagged IsException is paid whatever the mode; without one, payment happens
        // only in ArenaMode.
        if (Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData != null && Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsException)
        {

        }
        else
        {
            if (Global.GameMode != EGameMode.ArenaMode)
            {
                return;
            }
        }


        // Rates come from the global setup row with key 0. Without that row an error is logged and
        // nothing is paid or cleared.
        data_GlobalSetup ratio = data_GlobalSetupManager.instance.Find(0);
        if (ratio == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误，data_GlobalSetup 没有0 这个数据！\n");
            return;
        }

        //2. 如果胜利退出，按当前金币数除以兑换比率，如果失败，按折扣比例计算，转换获得钻石；
        if (isWinExit)
        {
            // A win exit uses plain integer division. Example: 2500 gold at a rate of 100 gives
            // 25, while 99 gold gives 0, so nothing is granted or logged.
            uint gridAmount = (uint)(m_cumulative_gold / (int)ratio.challengeCoinConverRate);
            if (gridAmount > 0)
            {
                Singleton<MainPackage>.instance.ChangeCurrency(gridAmount, true);
                GameSDK.SendExpendLogMessage(1015, 2, (float)(gridAmount / 10), gridAmount, Global.LogMessageList[2],0,0);
            }
        }
        else
        {
            // On a loss the lose ratio is in ten-thousandths. Example: 2500 gold, ratio 5000 and
            // rate 100 give 2500 × 0.5 / 100 = 12.5, truncated to 12.
            uint gridAmount = (uint)(m_cumulative_gold * ratio.challengeLoseCurrencyRatio * 0.0001f / (int)ratio.challengeCoinConverRate);
            if (gridAmount > 0)
            {
                Singleton<MainPackage>.instance.ChangeCurrency(gridAmount, true);
                GameSDK.SendExpendLogMessage(1015, 2, (float)(gridAmount / 10), gridAmount, Global.LogMessageList[2],0,0);
            }
        }

        // Run items and buff lists are cleared and both HP values zeroed, so the next AllHp
        // reloads HP from the role.
        ClearAwardItems();

        m_temp_less_hp = 0;
        m_temp_max_hp = 0;
    }

    /// <summary> 获取挑战传说能获得的钻石数量 </summary>
    public int GetAddStone(bool isWinExit)
    {
        // Computes the win or loss amount from the same inputs as CalculateGetGold, but grants
        // nothing, clears nothing and skips the mode check.
        int gridAmount = 0;
        data_GlobalSetup ratio = data_GlobalSetupManager.instance.Find(0);
        if (ratio == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误，data_GlobalSetup 没有0 这个数据！\n");
            return 0;
        }
        if (isWinExit)
        {
            gridAmount = (int)(m_cumulative_gold / ratio.challengeCoinConverRate);

        }
        else
        {
            gridAmount = (int)(m_cumulative_gold * ratio.challengeLoseCurrencyRatio * 0.0001f / ratio.challengeCoinConverRate);
        }

        return gridAmount;
    }

    /// <summary> 清空挑战传奇获得的物品 </summary>
    public void ClearAwardItems()
    {
        //清空挑战传奇装备物品存储的集合
        for (int i = 0; i < Singleton<MainPackage>.instance.allItems.Count; i++)
        {
            Item item = Singleton<MainPackage>.instance.allItems[i];
            // Items with Flg unset are removed. After a removal the index steps back, so the item
            // that slides into slot i is checked too.
            if (!item.Flg)
            {
                Singleton<MainPackage>.instance.RemoveItems(item);
                i--;
            }
        }
        // Both buff lists are emptied along with the items; queued attribute effects in
        // m_attribute_list are kept.
        m_buff_list.Clear();
        m_pre_buff_list.Clear();
    }


    /// <summary> 第一次刷新时   当前血量 和血量上线用大点的数给它赋值（当血量小于0时在赋值） </summary>
    public void AllHp()
    {
        // Loads HP only when either stored value is zero or below, so a run in progress keeps its
        // HP between draws. Current HP starts from the role's character list entry 12 and max from
        // its MaxHp attribute. Each then adds the equipped MaxHp bonus, then the equip buff bonus
        // computed from that running total.
        if (LessAllHp <= 0 || m_temp_max_hp <= 0)
        {
            //24血量当前
            float temp_LessHp = Singleton<UserMgr>.instance.CurRole.GetCharacterList[12];
            LessAllHp = temp_LessHp;
            //33减装备血量当前
            LessAllHp += Singleton<EquipPackage>.instance.GetCurEquipAttri(EAttrType.TypeMaxHp);
            LessAllHp += Singleton<EquipPackage>.instance.AddAllEquipBuffAttri(EAttrType.TypeMaxHp, LessAllHp);
            //24血量上限
            m_temp_max_hp = Singleton<UserMgr>.instance.CurRole.GetCharacterAttr(EAttrType.TypeMaxHp);
            //33装备血量上限   
            m_temp_max_hp += Singleton<EquipPackage>.instance.GetCurEquipAttri(EAttrType.TypeMaxHp);
            m_temp_max_hp += Singleton<EquipPackage>.instance.AddAllEquipBuffAttri(EAttrType.TypeMaxHp, m_temp_max_hp);
        }
    }

    /// <summary> 当前剩余血量 </summary>
    public float LessAllHp { get { return m_temp_less_hp; } set { m_temp_less_hp = value; } }
    /// <summary> 当前血量上限 </summary>
    public float MaxAllHp { get { return m_temp_max_hp; } set { m_temp_max_hp = value; } }
    /// <summary>
    /// A buff won from a card, with how many more times it fires. AffectTarget 1 or 3 hits the
    /// player and 2 or 3 hits monsters. TriggerType is matched against the argument of
    /// UseSpecialEvent.
    /// </summary>
    public class BuffData
    {
        public int ChallengeId;//挑战传奇Id
        public BuffBase bf;
        public int bfCount;
        public int AffectTarget;
        public int TriggerType;
    }

    /// <summary>
    /// Buffs waiting for their trigger in the current battle.
    /// </summary>
    List<BuffData> m_buff_list = new List<BuffData>();
    /// <summary>
    /// Buffs moved here by a type-2 trigger on the player; they fire at the player's next type-1
    /// trigger.
    /// </summary>
    List<BuffData> m_pre_buff_list = new List<BuffData>();
    /// <summary> 挑战传奇 打出精彩一击对应的技能 </summary>
    public void SpecialEvent(data_Challenge challengeData)
    {
        // Outside ArenaMode nothing is queued. Event type 1 queues a buff, 2 queues an attribute
        // change and 3 goes to ItemEvent; other types are ignored.
        if (Global.GameMode != EGameMode.ArenaMode) return;

        List<data_Challenge.SpecialEventData> special_List = challengeData.specialEventLs.list;

        for (int i = 0; i < special_List.Count; i++)
        {
            if (special_List[i].type == 1)//BUFF
            {
                BuffEvent(special_List[i]);
            }
            else if (special_List[i].type == 2)
            {
                AttributeEvent(special_List[i]);
            }
            else if (special_List[i].type == 3)
            {
                ItemEvent(special_List[i]);

            }
        }

    }

    void BuffEvent(data_Challenge.SpecialEventData data)
    {
        // A zero buff id queues nothing.
        if (data.param1 == 0) return;
        BuffBase buffData = BuffBaseManager.instance.Find((uint)data.param1);

        // Buffs are grouped by the current card and buff id. Later events of the same buff from
        // the same card add to that entry's count, and the first event's target and trigger are kept.
        BuffData findBuff = m_buff_list.Find((BuffData b) =>
        {
            return b.ChallengeId == CurChallengeData.iD && b.bf.buffId == buffData.buffId;
        });
        if (findBuff != null)
        {
            findBuff.bfCount += data.param2;
        }
        else
        {
            findBuff = new BuffData();
            findBuff.bf = buffData;
            findBuff.ChallengeId = (int)CurChallengeData.iD;
            findBuff.AffectTarget = data.affectTarget;
            findBuff.TriggerType = data.triggerType;
            findBuff.bfCount = data.param2;
            m_buff_list.Add(findBuff);
        }
    }
    /// <summary>
    /// One queued attribute change. Type is cast to EAttrType and ValueType to ValueType when
    /// applied, and Value is in ten-thousandths when ValueType is percentage.
    /// </summary>
    public class AttributeData
    {
        public int AffectTarget;
        public int TriggerType;
        public int Type;        // EModifyAttrType
        public int ValueType;   // ValueType
        public int Value;       // MainType
    }
    /// <summary>
    /// Attribute changes waiting for a trigger; each entry is applied once and then removed.
    /// </summary>
    List<AttributeData> m_attribute_list = new List<AttributeData>();

    void AttributeEvent(data_Challenge.SpecialEventData data)
    {
        // Unlike buffs, attribute events are never merged; each event adds its own entry.
        AttributeData attr = new AttributeData();
        attr.AffectTarget = data.affectTarget;
        attr.TriggerType = data.triggerType;
        attr.Type = data.param1;
        attr.ValueType = data.param2;        // ValueType
        attr.Value = data.param3;            // MainType
        m_attribute_list.Add(attr);
    }
    void ItemEvent(data_Challenge.SpecialEventData data)
    {
    }

    /// <summary> 使用特效  - 当 target+TriggerType条件符合时使用对应的 buff -Ps:存储表结构TriggerType- 1战场开始；2打1刀；3每打5刀；4打死一怪  </summary>
    public void UseSpecialEvent(GameActor target, int TriggerType)
    {
        // Attributes apply before buffs, and buffs before pre-buffs. A type-1 call on the player
        // therefore also fires buffs that an earlier type-2 call moved to the pre-buff list.
        if (Global.GameMode != EGameMode.ArenaMode) return;
        UseAttribute(target, TriggerType);
        UseBuff(target, TriggerType);
        UsePreBuff(target, TriggerType);
    }

    void UsePreBuff(GameActor target, int TriggerType)
    {
        // Each pre-buff fires once per player battle-start trigger and is dropped when its count
        // reaches 0. Example: a count of 3 applies on three battle starts.
        if (target is MainPlayer && TriggerType == 1)
        {
            for (int i = 0; i < m_pre_buff_list.Count; i++)
            {
                target.AddBuff((int)m_pre_buff_list[i].bf.buffId);
                m_pre_buff_list[i].bfCount--;
                if (m_pre_buff_list[i].bfCount == 0)//翻到底就移除
                {
                    m_pre_buff_list.RemoveAt(i);
                    i--;
                }
            }
        }
    }
    void AddPreBuff(BuffData buffData)
    {
        // Merges by buff id alone, so the same buff from different cards shares one entry and
        // keeps the first entry's card id and target. When no entry matches, the BuffData object
        // itself is moved in, not a copy.
        BuffData findBuff = m_pre_buff_list.Find((BuffData bff) =>
        {
            return bff.bf.buffId == buffData.bf.buffId;
        });

        if (findBuff != null)
        {
            findBuff.bfCount += buffData.bfCount;
        }
        else
        {
            m_pre_buff_list.Add(buffData);
        }
    }

    /// <summary> 使用buff </summary>
    /// <param name="target"></param>
    /// <param name="TriggerType"></param>
    void UseBuff(GameActor target, int TriggerType)
    {
        for (int i = 0; i < m_buff_list.Count; i++)
        {
            if (target is MainPlayer)
            {
                if (m_buff_list[i].AffectTarget == 1 || m_buff_list[i].AffectTarget == 3)//玩家角色
                {
                    if (m_buff_list[i].TriggerType == TriggerType)
                    {
                        // A type-2 match on the player doesn't apply the buff now. The entry moves
                        // to the pre-buff list, and the index steps back over the removed slot.
                        if (TriggerType == 2)//转下一个战场战场开始触发
                        {
                            AddPreBuff(m_buff_list[i]);
                            m_buff_list.RemoveAt(i);//因为这个类型buff只在上一关中生效
                            i--;
                        }
                        else
                        {
                            target.AddBuff((int)m_buff_list[i].bf.buffId);
                            m_buff_list[i].bfCount--;
                            // Entries that target both sides are not dropped from the player side;
                            // their count keeps falling, and removal happens when a monster takes
                            // it to zero or below. Example: with count 2 and target 3, a player
                            // hit leaves 1, then a monster hit leaves 0 and removes the entry.
                            if (m_buff_list[i].bfCount == 0 && m_buff_list[i].AffectTarget != 3)//翻到底就移除
                            {
                                m_buff_list.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                }
            }
            else if (target is Monster)
            {
                if (m_buff_list[i].AffectTarget == 2 || m_buff_list[i].AffectTarget == 3)
                {
                    if (m_buff_list[i].TriggerType == TriggerType)
                    {
                        target.AddBuff((int)m_buff_list[i].bf.buffId);
                        m_buff_list[i].bfCount--;
                        if (m_buff_list[i].bfCount <= 0)//翻到底就移除
                        {
                            m_buff_list.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
        }
    }

    /// <summary> 为特定角色设置属性 </summary>
    /// <param name="target"></param>
    /// <param name="type"></param>
    /// <param name="value">实际价值</param>
    public float AddAttribute(GameActor target, EAttrType type, float value, ValueType valueType = ValueType.fixedValue)
    {
        // Percentage values are ten-thousandths of the attribute itself, except current HP, which
        // uses ten-thousandths of MaxHp and is floored at 1. Example: 400 HP, MaxHp 1000 and value
        // -5000 give -100, raised to 1. Fixed values are simply added. The result is whatever
        // SetAttribute returns.
        float attr_value = 0;
        if (valueType == ValueType.percentage)
        {
            if (type == EAttrType.TypeCurrentHp)//当前血量 特殊处理  血值的百分数=最大血值的万分比
            {
                attr_value = target.Attribute.GetAttribute(type) + target.Attribute.GetAttribute(EAttrType.TypeMaxHp) * value / 10000.0f;
                if (attr_value <= 0)
                {
                    attr_value = 1;
                }
            }
            else
            {
                attr_value = target.Attribute.GetAttribute(type) + target.Attribute.GetAttribute(type) * value / 10000.0f;
            }
        }
        else
        {
            attr_value = target.Attribute.GetAttribute(type) + value;
        }
        return target.Attribute.SetAttribute(type, attr_value);
    }



    /// <summary>
    /// Each matching entry is applied once and removed. An entry with target 3 is consumed by
    /// whichever matching actor triggers first, so the other side never receives it. For the player
    /// the change also goes to SaveUserData, which moves the run's stored HP for current-HP
    /// percentage changes.
    /// </summary>
    void UseAttribute(GameActor target, int TriggerType)
    {
        for (int i = 0; i < m_attribute_list.Count; i++)
        {
            if (target is MainPlayer)
            {
                //最大血值百分比
                MainPlayer player = target as MainPlayer;
                if (m_attribute_list[i].AffectTarget == 1 || m_attribute_list[i].AffectTarget == 3)//玩家角色
                {
                    if (m_attribute_list[i].TriggerType == TriggerType)
                    {
                        AddAttribute(player, (EAttrType)m_attribute_list[i].Type, m_attribute_list[i].Value, (ValueType)m_attribute_list[i].ValueType);
                        SaveUserData((EAttrType)m_attribute_list[i].Type, (ValueType)m_attribute_list[i].ValueType, m_attribute_list[i].Value);
                        m_attribute_list.RemoveAt(i);
                        i--;
                    }
                }
            }
            else if (target is Monster)
            {
                Monster monster = target as Monster;
                if (m_attribute_list[i].AffectTarget == 2 || m_attribute_list[i].AffectTarget == 3)//怪物
                {
                    if (m_attribute_list[i].TriggerType == TriggerType)
                    {
                        monster.Attribute.AddAttribute((EAttrType)m_attribute_list[i].Type, m_attribute_list[i].Value, (ValueType)m_attribute_list[i].ValueType);
                        m_attribute_list.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
    }
    /// <summary> 累积数据IngameData - 类似角色id不对应 这里用的服务器的数据表结构[暂时来解决数据记录问题] </summary>
    /// <param name="type">属性类别</param>
    /// <param name="valueType">fixedValue定值，percentage百分比</param>
    /// <param name="value">效果</param>
    void SaveUserData(EAttrType type, ValueType valueType, int value)
    {
        // A percentage change to current HP moves m_temp_less_hp by value ten-thousandths of
        // m_temp_max_hp, clamped between 1 and the max. Example: 300 of 1000 with 2000 gives 500,
        // and with -5000 gives 1.
        float attr_value = 0;
        if (valueType == ValueType.percentage)
        {
            if (type == EAttrType.TypeCurrentHp)//当前血量特殊处理
            {
                m_temp_less_hp = m_temp_less_hp + m_temp_max_hp * value / 10000.0f;
                if (m_temp_less_hp <= 1)
                {
                    m_temp_less_hp = 1;
                }
                //判断小于等于 1 重置为1后就不在判断  -且判断是否大于总量
                if (m_temp_less_hp > m_temp_max_hp)
                {
                    m_temp_less_hp = m_temp_max_hp;
                }
            }
            else
            {
                attr_value = Singleton<UserMgr>.instance.CurRole.GetCharacterAttr(type) + Singleton<UserMgr>.instance.CurRole.GetCharacterAttr(type) * value / 10000.0f;
            }
        }
        else
        {
            attr_value = Singleton<UserMgr>.instance.CurRole.GetCharacterAttr(type) + value;
        }
    }

    /// <summary> 选中复活退出重置血量 </summary>
    public void DoResetHp()
    {
        // Sets remaining HP to the role's MaxHp attribute alone, without the equipment bonuses
        // that AllHp and ResetHp add.
        LessAllHp = Singleton<UserMgr>.instance.CurRole.GetCharacterAttr(EAttrType.TypeMaxHp);
    }

    /// <summary> 程序退出 </summary>
    public void OnApplicationQuit(bool IsException = true)
    {
        // A snapshot is written only for an ArenaMode quit during a battle or the challenge stage.
        // In ArenaMode on any other stage, an existing record just loses its IsException flag. A
        // new ChallengeData replaces any earlier record, so nothing from a previous snapshot
        // carries over.
        if (Global.GameMode == EGameMode.ArenaMode)
        {
            if (Singleton<StageManager>.instance.ActiveState is BattleStage || Singleton<StageManager>.instance.ActiveState is ChallengeModeStage)
            {
                Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData = new ProtoBuf.ChallengeData();
                if (Singleton<StageManager>.instance.ActiveState is BattleStage)
                {
                    // A dead local player marks the snapshot to show revive on resume. Otherwise,
                    // if the enemy is dead and IsException is set, the current card is cleared so
                    // no card id is saved.
                    if (Singleton<GameUnitMgr>.instance.Get_LocalPlayer() != null && Singleton<GameUnitMgr>.instance.Get_LocalPlayer().Attribute.Hp <= 0)
                    {
                        if (Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData != null)
                        {
                            Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsShowRevive = true;
                        }
                    }
                    else
                    {
                        if (Singleton<BattleNormalMgr>.instance.Enemy != null && Singleton<BattleNormalMgr>.instance.Enemy.Attribute.Hp <= 0 && IsException)
                        {
                            CurChallengeData = null;
                        }
                    }
                }
                else
                {
                    // On the challenge stage, an open revive window is likewise recorded.
                    if (SingletonWindow<ReviveWindow>.Get() != null && SingletonWindow<ReviveWindow>.Get().IsOpened && Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData != null)
                    {
                        Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsShowRevive = true;
                    }
                }

                ChallengeData data = Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData;
                data.IsException = true;
                data.LessHp = LessAllHp;
                data.MaxHp = m_temp_max_hp;
                SingletonMonoBehavior<Logger>.instance.Log("结算:" + LessAllHp);
                // IsFightOver mirrors the IsException argument, and the restore methods reload the
                // current card only when it is set.
                data.IsFightOver = IsException;
                data.SelectPlayerId = Singleton<UserMgr>.instance.CurRole.RoleID;
                if (CurChallengeData != null)
                {
                    data.CurSelectCardId = CurChallengeData.iD;
                }
                data.UseHunshiTimes = ReviveCount;
                data.WinTimes = (int)winningStreakCount;
                data.Gold = SingleCumulativeGold;
                data.IsWinExit = IsWinExit;
                // Both buff lists are written with their counts, so InitExceptionData can rebuild
                // them entry for entry.
                for (int i = 0; i < m_buff_list.Count; i++)
                {
                    Buff buff = new Buff();
                    buff.BuffId = m_buff_list[i].bf.buffId;
                    buff.challengeId = m_buff_list[i].ChallengeId;
                    buff.AffectTarget = m_buff_list[i].AffectTarget;
                    buff.TriggerType = m_buff_list[i].TriggerType;
                    buff.BuffCount = m_buff_list[i].bfCount;
                    data.Buffs.Add(buff);
                }

                for (int i = 0; i < m_pre_buff_list.Count; i++)
                {
                    Buff buff = new Buff();
                    buff.BuffId = m_pre_buff_list[i].bf.buffId;
                    buff.challengeId = m_pre_buff_list[i].ChallengeId;
                    buff.AffectTarget = m_pre_buff_list[i].AffectTarget;
                    buff.TriggerType = m_pre_buff_list[i].TriggerType;
                    buff.BuffCount = m_pre_buff_list[i].bfCount;
                    data.PreBuffs.Add(buff);
                }

                // 保存package中记录的挑战传奇相关装备
                if (data.PreEquipDatas == null)
                {
                    data.PreEquipDatas = new ChallengeEquipData();
                }

                // Every package item goes through AddData, which keeps only ArenaWay equipment
                // whose proto has IsWake false. SaveArenaEquip then writes into the same
                // PreEquipDatas.
                for (int i = 0; i < Singleton<MainPackage>.instance.allItems.Count; i++)
                {
                    AddData(Singleton<MainPackage>.instance.allItems[i], data);
                }

                Singleton<EquipPackage>.instance.SaveArenaEquip(data.PreEquipDatas);

                for (int i = 0; i < ChallengeDataList.Count; i++)
                {
                    data.GetCardIds.Add(ChallengeDataList[i].iD);
                }

                //保存奖励
                foreach (KeyValuePair<uint, List<AwardManage.awardItemData>> item in m_award_dic)
                {
                    // Each card's award list is saved with its card id as groupId, the key
                    // InitExceptionData restores it under.
                    Awards award = new Awards();
                    award.groupId = item.Key;
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        AwardItems award_item = new AwardItems();
                        award_item.ItemId = item.Value[i].m_ItemID;
                        award_item.Count = item.Value[i].m_Count;
                        award_item.Binded = item.Value[i].m_IsAwaken;
                        award_item.Broadcast = item.Value[i].m_Broadcast;
                        award.awardItems.Add(award_item);

                    }
                    data.AwardList.Add(award);

                }

            }
            else if (Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData != null)
                Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsException = false;
        }

        // Run items and buffs are cleared only after the snapshot above has read them.
        if (IsException)
        {
            ClearAwardItems();
        }
    }

    /// <summary>
    /// 往挑战传奇数据中增加装备和武器
    /// </summary>
    /// <param name="item">存储装备泛型list（因为很多list中包装备可能会存在武器）</param>
    /// <param name="data">挑战传奇存储数据</param>
    public void AddData(Item item, ChallengeData data)
    {
        // Non-arena items and non-equipment are skipped.
        if (item.WayType != Item.GetWayType.ArenaWay) return;

        if (item.table.mainType != (uint)EMainItemType.Equip)
            return;

        // The cast to Equipment relies on the Equip mainType check just above.
        EquipProto proto = Singleton<EquipPackage>.instance.NewEquipProto(item as Equipment);
        //这里只保存未穿戴的装备
        if (!proto.IsWake)
        {
            data.PreEquipDatas.EquipInfos.Add(proto);
        }

    }
    /// <summary> 重置数据 </summary>
    public void ResetData()
    {
        // Starts a fresh run: the mode is set to ArenaMode, and gold, streak and revive count are
        // zeroed. ClearPackage returns equipment from the saved record before the current card is
        // cleared. HP, drawn cards, awards and buffs are not touched here.
        Global.GameMode = EGameMode.ArenaMode;
        SingleCumulativeGold = 0;
        winningStreakCount = 0;
        ReviveCount = 0;
        ClearPackage();
        CurChallengeData = null;
        Singleton<MainPackage>.instance.DoClearWayType();
    }

    /// <summary>
    /// Saves the slot's awakened piece as the role's: the one kept in the run's data, else the one
    /// worn now in that slot.
    /// </summary>
    private void ChangeChallengEuqip(EquipProto equip, Equipment worn)
    {
        Equipment eEquip;
        // A saved piece takes precedence. If one is present it is saved only when its IsWake is
        // set, and the worn piece is not considered.
        if (equip != null)
        {
            if (equip.IsWake)
            {
                eEquip = Singleton<EquipPackage>.instance.NewEquip(equip);
                Singleton<EquipPackage>.instance.SaveCurCloakEquip(eEquip);
            }
        }
        else
        {
            eEquip = worn;
            if (eEquip != null && eEquip.IsWake)
            {
                Singleton<EquipPackage>.instance.SaveCurCloakEquip(eEquip);
            }
        }


    }

    /// <summary> 返回原始装备 </summary>
    void ClearPackage()
    {
        // Does nothing without a saved record or its equipment block. Saved pieces with IsWake set
        // go back to the user with WayType reset to None. The list is then emptied, so a second
        // call returns nothing.
        ChallengeData data = Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData;
        if (data == null) return;
        if (data.PreEquipDatas == null) return;

        ChangeChallengEuqip(data.PreEquipDatas.CurWeaponEquip, Singleton<EquipPackage>.instance.CurWeaponEquip);
        ChangeChallengEuqip(data.PreEquipDatas.CurCloakEquip, Singleton<EquipPackage>.instance.CurCloakEquip);

        for (int i = 0; i < data.PreEquipDatas.EquipInfos.Count; i++)
        {
            EquipProto eProto = data.PreEquipDatas.EquipInfos[i];
            if (eProto.IsWake)
            {
                eProto.WayType = (uint)Item.GetWayType.None;
                Singleton<UserMgr>.instance.CurrentUser.AddEquip(eProto);
            }
        }

        data.PreEquipDatas.EquipInfos.Clear();
    }

    /// <summary> 金币退场数据初始化 </summary>
    public void InitExceptionDataForMoney()
    {
        // Restores only the counters and the win-exit flag; HP, cards, awards, buffs and equipment
        // stay as they are. The user's ChallengeData record must exist.
        ChallengeData data = Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData;
        if (data.IsFightOver)
        {
            CurChallengeData = data_ChallengeManager.instance.Find(data.CurSelectCardId);
        }
        SingleCumulativeGold = data.Gold;
        winningStreakCount = (uint)data.WinTimes;
        ReviveCount = data.UseHunshiTimes;
        IsWinExit = data.IsWinExit;
    }

    /// <summary> 数据初始化 </summary>
    public void InitExceptionData()
    {
        // Full restore of an OnApplicationQuit snapshot; the record must exist. Entries are
        // appended to the card and buff lists, and award ids already in the dictionary keep their
        // current list.
        ChallengeData data = Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData;
        if (data.IsFightOver)
        {
            CurChallengeData = data_ChallengeManager.instance.Find(data.CurSelectCardId);
        }
        SingleCumulativeGold = data.Gold;
        winningStreakCount = (uint)data.WinTimes;
        ReviveCount = data.UseHunshiTimes;
        IsWinExit = data.IsWinExit;
        LessAllHp = data.LessHp;
        m_temp_max_hp = data.MaxHp;

        Singleton<UserMgr>.instance.SelectedBattleRole(data.SelectPlayerId, true,true);

        for (int i = 0; i < data.AwardList.Count; i++)
        {
            List<AwardManage.awardItemData> total_award = new List<AwardManage.awardItemData>();
            for (int j = 0; j < data.AwardList[i].awardItems.Count; j++)
            {
                AwardManage.awardItemData award = new AwardManage.awardItemData();

                award.m_ItemID = data.AwardList[i].awardItems[j].ItemId;
                award.m_Count = data.AwardList[i].awardItems[j].Count;
                award.m_IsAwaken = data.AwardList[i].awardItems[j].Binded;
                award.m_Broadcast = data.AwardList[i].awardItems[j].Broadcast;
                total_award.Add(award);
            }
            if (!m_award_dic.ContainsKey(data.AwardList[i].groupId))
            {
                m_award_dic.Add(data.AwardList[i].groupId, total_award);
            }
        }

        for (int i = 0; i < data.GetCardIds.Count; i++)
        {
            data_Challenge cardData = data_ChallengeManager.instance.Find(data.GetCardIds[i]);
            Singleton<ChallengeDataManage>.instance.ChallengeDataList.Add(cardData);
        }

        for (int i = 0; i < data.Buffs.Count; i++)
        {
            BuffData buff = new BuffData();
            // Buff definitions are looked up again by id, since the snapshot holds only ids and
            // counts.
            buff.bf = BuffBaseManager.instance.Find(data.Buffs[i].BuffId);
            buff.ChallengeId = data.Buffs[i].challengeId;
            buff.AffectTarget = data.Buffs[i].AffectTarget;
            buff.TriggerType = data.Buffs[i].TriggerType;
            buff.bfCount = data.Buffs[i].BuffCount;
            m_buff_list.Add(buff);
        }

        for (int i = 0; i < data.PreBuffs.Count; i++)
        {
            BuffData buff = new BuffData();
            buff.bf = BuffBaseManager.instance.Find(data.PreBuffs[i].BuffId);
            buff.ChallengeId = data.PreBuffs[i].challengeId;
            buff.AffectTarget = data.PreBuffs[i].AffectTarget;
            buff.TriggerType = data.PreBuffs[i].TriggerType;
            buff.bfCount = data.PreBuffs[i].BuffCount;
            m_pre_buff_list.Add(buff);
        }

        Singleton<EquipPackage>.instance.InitArenaEquip(data.PreEquipDatas);
        Singleton<ChallengeDataManage>.instance.IsShowRevive = data.IsShowRevive;
    }

    /// <summary> 初始化挑战传奇中的装备数据 </summary>
    public void DoInitEquipData()
    {
        // Like InitExceptionDataForMoney, but also restores the run's equipment and leaves
        // IsWinExit unchanged.
        ChallengeData data = Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData;

        if (data.IsFightOver)
        {
            CurChallengeData = data_ChallengeManager.instance.Find(data.CurSelectCardId);
        }

        SingleCumulativeGold = data.Gold;
        winningStreakCount = (uint)data.WinTimes;
        ReviveCount = data.UseHunshiTimes;


        Singleton<EquipPackage>.instance.InitArenaEquip(data.PreEquipDatas);


    }

    /// <summary>
    /// 结算界面显示前，开宝箱领取buff属性
    /// </summary>
    public void OpenBoxAttribute()
    {
        // The i-- then i++ step leaves i at 0, so every pass handles the first entry and removes
        // it. The loop ends when the list is empty, after every queued attribute has gone through
        // SaveUserData.
        for (int i = 0;i< m_attribute_list.Count; i--, i++)
        {           
            SaveUserData((EAttrType)m_attribute_list[i].Type, (ValueType)m_attribute_list[i].ValueType, m_attribute_list[i].Value);
            m_attribute_list.RemoveAt(i);            
        }
    }

    /// <summary> 装备服刷新界面属性 </summary>
    /// <param name="curEquip"></param>
    /// <param name="changeEquip"></param>
    /// <param name="equipType"></param>
    /// <returns></returns>
    public bool ResetLessHP(Equipment curEquip, Equipment changeEquip, int equipType)
    {
        // Both HP fields pass by ref, so the equipment check may rewrite the run's current and
        // maximum HP.
        return Singleton<EquipPackage>.instance.CheckLessHP(curEquip,changeEquip,equipType,ref m_temp_less_hp,ref m_temp_max_hp);
    }

    /// <summary>
    /// Run HP: m_temp_less_hp is what is left and m_temp_max_hp is the maximum with equipment. Zero
    /// or less in either makes AllHp reload both.
    /// </summary>
    float m_temp_max_hp = 0;
    float m_temp_less_hp = 0;

    float after_max_hp;//生成装备后的血值
    float befor_max_hp;//生成装备前的血值
    float temp_less_hp;//appiray之前 复活后剩余血值
    /// <summary>
    /// 脱穿使用ResetLessHP 在设置此处时  穿戴常用装备重置血值 
    /// 测试可以继续购买装备而不会导致血量越买越少的问题
    /// </summary>
    public void ResetHp()
    {
        //假如死亡前在安装一个血量上限的装备 死亡后得到的血量=死亡前装备属性-生成装备时候的装备属性+appiry 传plys时没经行装备验证
        if (Global.GameMode == EGameMode.ArenaMode)
        {
            // Recomputes max HP from the role plus equipment and shifts remaining HP by the change
            // in max, floored at 1. Example: max 1000 with 400 left and a new max of 1200 gives
            // 600 of 1200; a new max of 700 with 200 left gives -100, raised to 1.
            after_max_hp = Singleton<UserMgr>.instance.CurRole.GetCharacterAttr(EAttrType.TypeMaxHp);
            befor_max_hp = m_temp_max_hp;
            temp_less_hp = m_temp_less_hp;
            after_max_hp += Singleton<EquipPackage>.instance.GetCurEquipAttri(EAttrType.TypeMaxHp);
            after_max_hp += Singleton<EquipPackage>.instance.AddAllEquipBuffAttri(EAttrType.TypeMaxHp, after_max_hp);
            temp_less_hp += after_max_hp - befor_max_hp;
            if (temp_less_hp <= 0)
                temp_less_hp = 1;
            m_temp_less_hp = temp_less_hp;
            m_temp_max_hp = after_max_hp;
        }
        else if (Global.GameMode == EGameMode.StoryMode)
        {
            // Before and after start from the same stored MaxHp, so the shift equals the equipment
            // bonus. The role record is written only when the shifted HP would be 0 or less,
            // setting its current HP to 1.
            ProtoBuf.RoleProto role = Singleton<StoryManager>.instance.GetActiveRoleProto((int)Singleton<UserMgr>.instance.CurRole.RoleID);

            after_max_hp = role.AttrArray[(int)EAttrType.TypeMaxHp];
            befor_max_hp = role.AttrArray[(int)EAttrType.TypeMaxHp];
            temp_less_hp = role.AttrArray[(int)EAttrType.TypeCurrentHp];
            after_max_hp += Singleton<EquipPackage>.instance.GetCurEquipAttri(EAttrType.TypeMaxHp);
            after_max_hp += Singleton<EquipPackage>.instance.AddAllEquipBuffAttri(EAttrType.TypeMaxHp, after_max_hp);
            temp_less_hp += after_max_hp - befor_max_hp;
            if (temp_less_hp <= 0)
                role.AttrArray[(int)EAttrType.TypeCurrentHp] = 1;
        }
    }

    // 用于快速达到某关卡的代码开始 
    public void WinTimesFastKey()
    {
        // Raises the streak without the cap check in AccumulateWinTimes and logs the new value
        // through the error channel.
        winningStreakCount++;
        SingletonMonoBehavior<Logger>.instance.Error("winningStreakCount=" + winningStreakCount);
    }
    // 用于快速达到某关卡的代码结束

    /// <summary> 性格类型 </summary>
    public enum CharacterType
    {
        timid = 1,//胆怯 
        mediocrity = 2,//怯懦
        rude = 3,//鲁莽
        insidious = 4,//阴险
        heroic = 5,//壮烈
        fearless = 6,//无畏
    }
    /// <summary> 声望等级 </summary>
    public enum PrestigeType
    {
        dirt = 1,//草芥
        soldiers = 2,//将士
        coach = 3,//教头
        beowulf = 4,//武夫
        jack = 5,//武师
        saint = 6,//武圣
    }
}
