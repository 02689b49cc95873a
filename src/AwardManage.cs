/*
 * Rolls item rewards from award table rows, hands them to the player's package, and queues short
 * text tips that pop up one at a time. SortOut first groups all award rows by award ID. FindAward
 * then filters a group by the current role and, for each row, either rolls every entry on its own
 * or makes weighted draws, merging results by item ID in SetItemData. The GetAward overloads add
 * items to MainPackage and can show them in TipsWindow. ShowBubble fills a tip queue that Update
 * drains every 0.35 seconds while IsStart is false.
 */
using System.Collections.Generic;

public class AwardManage : Singleton<AwardManage> {

    /// <summary>
    /// 奖励道具数据结构
    /// </summary>
    public struct awardItemData
    {
        /// <summary>
        /// An ID of 0 is how SetItemData detects a missing entry, because List.Find on this struct
        /// returns a default value with every field zero.
        /// </summary>
        public uint m_ItemID;
        public int m_Count;
        public bool m_IsAwaken;
        public bool m_Broadcast;//公告, 暂时没用
        public string Index;
        public int Quality;
    }

    /// <summary>
    /// 道具奖励列表
    /// </summary>
    private List<Item> m_award_list = new List<Item>();

    /// <summary>
    /// 提示列表
    /// </summary>
    private List<string> m_award_tip_list = new List<string>();
    private float m_get_award_time = 0;
    /// <summary>
    /// The limit check is Count &gt; MaxTipNum, so the queue can hold up to 21 tips before new ones
    /// are refused.
    /// </summary>
    private const int MaxTipNum = 20;

    private System.Random m_random = new System.Random();

    /// <summary>
    /// Tips开始飞
    /// </summary>
    public bool IsStart = false;
    /// <summary>
    /// 整理奖励表数据，将相同奖励ID的数据放入同一数组中
    /// </summary>
    private Dictionary<uint, List<data_Award>> m_data_award_list = new Dictionary<uint, List<data_Award>>();

    /// <summary>
    /// Rolls the award once through FindAward, adds each result to MainPackage, and returns the
    /// list with Index and Quality filled in.
    /// </summary>
    public List<AwardManage.awardItemData> GetAward(uint awardID, bool isShowUI = false, Utility.VoidDelegate handle = null)
    {
        List<AwardManage.awardItemData> awardItemDataList = Singleton<AwardManage>.instance.FindAward(awardID);

        for (int i = 0; i < awardItemDataList.Count; ++i)
        {
            AwardManage.awardItemData item = awardItemDataList[i];
			data_ItemBase itemData = data_ItemBaseManager.instance.Find(item.m_ItemID);
            Singleton<MainPackage>.instance.AddItem(item.m_ItemID, item.m_Count, out item.Index, out item.Quality, item.m_IsAwaken, !isShowUI);//获得道具，放入背包
            // item is a copy of a struct, so the values AddItem wrote into it only reach the list
            // through this write-back.
            awardItemDataList[i] = item;
        }
        if (isShowUI) TipsWindow.ShowTips(awardItemDataList, handle);

        return awardItemDataList;
    }


    /// <summary>
    /// Adds already rolled items without any new draw; Index and Quality in the caller's list are
    /// left as they were.
    /// </summary>
    public void GetAward(List<AwardManage.awardItemData> dataItemAwards, bool isShowUI = false, Utility.VoidDelegate handle = null)
    {
        for (int i = 0; i < dataItemAwards.Count; i++)
        {
			data_ItemBase itemData = data_ItemBaseManager.instance.Find(dataItemAwards[i].m_ItemID);
			Singleton<MainPackage>.instance.AddItem(dataItemAwards[i].m_ItemID, dataItemAwards[i].m_Count, dataItemAwards[i].m_IsAwaken, !isShowUI); //获得道具，放入背包
        }
        if (isShowUI) TipsWindow.ShowTips(dataItemAwards, handle);
    }
    /// <summary>
    /// 整理奖励表数据，将相同奖励ID的数据放入同一数组中
    /// </summary>
    public void SortOut()
    {
        // Must run before any FindAward or SearchBingData call, since lookups read only the
        // grouped dictionary; rows sharing an awardID end up in one list in table order, and each
        // call appends rows rather than replacing them.
        List<data_Award> awardList = data_AwardManager.instance.List;

        for (int i = 0; i < awardList.Count; i++)
        {
            List<data_Award> list = new List<data_Award>();

            if (m_data_award_list.ContainsKey(awardList[i].awardID))
            {
                m_data_award_list.TryGetValue(awardList[i].awardID, out list);
                list.Add(awardList[i]);
            }
            else
            {
                list.Add(awardList[i]);
                m_data_award_list.Add(awardList[i].awardID, list);
            }
        }
    }

    /// <summary>
    /// 通过奖励ID查找相应的职业奖励数据
    /// </summary>
    /// <param name="awardId"></param>
    public List<data_Award> SearchBingData(uint awardId)
    {
        List<data_Award> awardItemLst = new List<data_Award>();
        List<data_Award> dataList = new List<data_Award>();

        // TryGetValue sets dataList to null for an unknown ID, which also covers lookups made
        // before SortOut ran.
        m_data_award_list.TryGetValue(awardId, out dataList);
        if (dataList == null)
        {
            Logger.instance.Error("奖励ID错误 : {0} \n", awardId);
            return awardItemLst;
        }

        for (int i = 0; i < dataList.Count; i++)
        {
            // A jobType of 0 marks a row that applies to every role.
            if (dataList[i].jobType == Singleton<UserMgr>.instance.CurRole.getRoleBase.role || dataList[i].jobType == 0)
            {
                awardItemLst.Add(dataList[i]);
            }
        }

        return awardItemLst;
    }

    public List<AwardManage.awardItemData> FindAward(uint awardId)
    {
        List<AwardManage.awardItemData> awardItemDataList = new List<AwardManage.awardItemData>();
        FindAward(ref awardItemDataList, awardId);
        return awardItemDataList;
    }

    private void SetItemData(ref List<AwardManage.awardItemData> awardItemDataList, data_Award.AwardItemData item_data)
    {
        
        data_ItemBase item = null;
        item = data_ItemBaseManager.instance.Find(item_data.itemID);
        if (item != null)
        {
            // An item with mainType 1 and subType 10 is not added itself; its useParam1 is read as
            // another award ID, and that award is rolled into the same list.
            if (item.mainType == 1 && item.subType == 10)
            {
                FindAward(ref awardItemDataList, (uint)item.useParam1);
                return;
            }

            AwardManage.awardItemData itemData = awardItemDataList.Find(delegate(AwardManage.awardItemData value)
                {
                    return value.m_ItemID == item_data.itemID;
                });
            // The first roll for an item ID adds a new entry; later rolls for the same ID only add
            // to its count and keep its first awaken and broadcast result.
            if (itemData.m_ItemID == 0)
            {
                AwardManage.awardItemData data = new AwardManage.awardItemData();
                data.m_ItemID = item_data.itemID;
                // Random.Next excludes its upper bound: min 1 and max 3 give 1 or 2, and equal
                // bounds give min.
                data.m_Count = m_random.Next((int)item_data.min, (int)item_data.max);
                // Awakening is out of 10000: Next(1, 10000) returns 1 to 9999, so an awakenRatio
                // of 500 succeeds for 500 of those 9999 values.
                data.m_IsAwaken = m_random.Next(1, 10000) <= item_data.awakenRatio;
                data.m_Broadcast = item_data.broadcast == 1;

                awardItemDataList.Add(data);
            }
            else
            {
                int index = awardItemDataList.FindIndex(delegate(AwardManage.awardItemData value)
                    {
                        return value.m_ItemID == item_data.itemID;
                    });
                // A repeated item adds the newly rolled count to its count.
                itemData.m_Count += m_random.Next((int)item_data.min, (int)item_data.max);
                awardItemDataList[index] = itemData;
            }
        }
        else
        {
            Logger.instance.Error("找不到物品ID：[{0}]的配置：", item_data.itemID);
        }
    }

    private void AddAward2(ref List<AwardManage.awardItemData> awardItemDataList, data_Award award)
    {
        data_Award.AwardItemData item_data =null;
        //计算出随机数字的范围
        int randomNum = (int)award.awardItemLs.list[award.awardItemLs.list.Count - 1].weight;
        int ratio = m_random.Next(0, 10000);

        //计算出概率是否奖励道具
        if (ratio >= award.ratio)
        {
            return;
        }

        //计算出随机奖励包的个数
        int randomTime = m_random.Next((int)award.timesDt.min, (int)award.timesDt.max);

        for (int i = 0; i < randomTime; i++)
        {
            //通过随机数字获得具体该拿到哪一个道具
            int randomValue = m_random.Next(0, randomNum);

            for (int j = 0; j < award.awardItemLs.list.Count; j++)
            {
                item_data = award.awardItemLs.list[j];
                if (randomValue < item_data.weight)
                {
                    SetItemData(ref awardItemDataList, item_data);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Every entry of a fixed award gets its own roll against its weight out of 10000, so several
    /// entries can drop together; a weight of 10000 always drops and 0 never does.
    /// </summary>
    private void AddAward(ref List<AwardManage.awardItemData> awardItemDataList, data_Award award)
    {
        data_Award.AwardItemData item_data = null;
        //指定奖励
        if (award.awardType == 0)
        {
            //根据奖励包的个数，重复奖励
            for (int j = 0; j < award.awardItemLs.list.Count; j++)
            {
                int ratio = m_random.Next(0, 10000);
                item_data = award.awardItemLs.list[j];
                if (ratio < item_data.weight)
                {
                    SetItemData(ref awardItemDataList, item_data);
                }
            }
        }
    }

    public void FindAward(ref List<AwardManage.awardItemData> awardItemDataList, uint awardId)
    {
        List<data_Award> awards = SearchBingData(awardId);
        for (int i = 0; i < awards.Count; i++)
        {
            //指定奖励
            if (awards[i].awardType == 0)
            {
                AddAward(ref awardItemDataList, awards[i]);
            }
            //随机奖励
            else if (awards[i].awardType == 1)
            {
                AddAward2(ref awardItemDataList, awards[i]);
            }
        }

    }

    /// <summary>
    /// Refuses a tip when the queue is full or the same text is already waiting.
    /// </summary>
    public void ShowBubble(string str)
    {
        if (m_award_tip_list.Count > MaxTipNum)
        {
            Logger.instance.Log("tips 数量达到最大!\n");
            return;
        }

        for (int i = 0; i < m_award_tip_list.Count; ++i)
        {
            if (str.Equals(m_award_tip_list[i]))
            {
                return;
            }
        }

        m_award_tip_list.Add(str);
    }

    public void ShowBubble(uint string_id)
    {
        if (m_award_tip_list.Count > MaxTipNum)
        {
            Logger.instance.Log("tips 数量达到最大!\n");
            return;
        }
        m_award_tip_list.Add(Utility.GetWordString(string_id));
    }

    public void ClearTips()
    {
        m_award_tip_list.Clear();
    }

    /// <summary>
    /// The timer only advances while tips are queued and IsStart is false; setting IsStart pauses
    /// the queue and keeps the timer. The timer resets to 0 instead of keeping the surplus, so with
    /// 0.1 second frames a tip appears every fourth frame.
    /// </summary>
    public void Update(float deltaTime)
    {
        if (!IsStart) {
            if (m_award_tip_list.Count > 0)
            {
                m_get_award_time += deltaTime;
                if (m_get_award_time >= 0.35f)
                {
                    m_get_award_time = 0;
                    BubbleWindow.ShowBubble(m_award_tip_list[0]);
                    m_award_tip_list.RemoveAt(0);
                }
            }
        }
    }
}
