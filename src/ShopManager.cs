/*
 * Keeps four shops, an item shop and three exchange shops, whose stock is stored on the current
 * user. When a stored list is empty, new stock is rolled from the shop item table with one
 * weighted pick per grid. After loading, the manager's list fields refer to the user's stored
 * lists, so rolls, purchases and expiries change user data directly. The item shop restocks when a
 * countdown from shop table row 1 runs out or on a paid refresh, and paid refreshes are counted
 * per day; exchange-shop items get their own countdowns that give back used exchanges. Initialize
 * builds this state, Update (skipped in battle_stage) drives the timers, Destory stops them, and
 * BuyItem and refreshes push changes to an open ShopWindow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using StarEngine;
using HeroFight.Common;

public class ShopManager : Singleton<ShopManager>, IManager
{
    public static readonly int MAXSHOPGRID = 8;

    /// <summary>
    /// Remaining time until the item shop restocks; set by SaveItemShopRefreshTime and counted down
    /// by Update.
    /// </summary>
    private float m_shop_refresh_times = 0;
    /// <summary>
    /// Time of the last paid item shop refresh, used to detect a day change.
    /// </summary>
    private DateTime m_refresh_item_shop_date;
    /// <summary>
    /// Scratch row fields overwritten by the table scans.
    /// </summary>
    private data_ShoplItem m_shop_item_table;
    private data_Shop m_shop_table;
    /// <summary>
    /// Grid number mapped to its candidate items, rebuilt by RefreshItemData for each roll.
    /// </summary>
    private Dictionary<int, List<itemData>> m_item_shop_data = new Dictionary<int, List<itemData>>();
    public int m_max_page;
    public int MaxRefreshNum;
    /// <summary>
    /// While true, Update resets the paid refresh count on the first day change it sees.
    /// </summary>
    private bool m_clear_refresh_num = true;

    /// <summary>
    /// Exchange countdowns, one list per exchange shop, built by InitRaceShopRefreshTime and
    /// cleared by Destory.
    /// </summary>
    private List<RaceTimeData> m_race_time_list = new List<RaceTimeData>();
    private List<RaceTimeData> m_soldier_time_list = new List<RaceTimeData>();
    private List<RaceTimeData> m_gold_time_list = new List<RaceTimeData>();

    /// <summary>
    /// Shop stock; after RefreshItemData each field refers to the user's stored list itself, not a
    /// copy.
    /// </summary>
    private List<ShopItemProto> m_item_shop_list = new List<ShopItemProto>();
    private List<RaceItemProto> m_race_shop_list = new List<RaceItemProto>();
    private List<RaceItemProto> m_soldier_shop_list = new List<RaceItemProto>();
    private List<RaceItemProto> m_gold_shop_list = new List<RaceItemProto>();

    /// <summary>
    /// One candidate for a grid: its shop table id, its weight for the roll and the minutes until
    /// its exchange refresh.
    /// </summary>
    public class itemData
    {
        public uint shopID;
        public int Weight;
        public uint ResumedTime;
    }
    /// <summary>
    /// 商店类型
    /// </summary>
    public enum ShopType
    {
        none = 0,
        item_shop = 1,//道具商店
        race_shop,//竞技场商店
        soldier_shop,//兵团商店
        gold_shop,//金币商店
    }

    public float ShopRefreshTimes { get { return m_shop_refresh_times; } }

    /// <summary>
    /// 獲取最大的商店刷新次数
    /// </summary>
    private void SetMaxRefreshNum()
    {
        // Scans every row and keeps times from the row with id 1, so the last such row wins;
        // without one, MaxRefreshNum keeps its previous value. The scan also overwrites
        // m_shop_table.
        for (int i = 0; i < data_ShopManager.instance.Size; i++)
        {
            m_shop_table = data_ShopManager.instance.Get(i);
            if (m_shop_table.id == 1)
            {
                MaxRefreshNum = m_shop_table.times;
            }
        }
    }

    /// <summary>
    /// 獲取下次刷新的花費
    /// </summary>
    public data_Shop GetShopTable(int refreshNum)
    {
        // Returns the first row whose times equals refreshNum, so the rows give the cost per
        // refresh number; returns null when none matches.
        for (int i = 0; i < data_ShopManager.instance.Size; i++)
        {
            m_shop_table = data_ShopManager.instance.Get(i);
            if (m_shop_table.times == refreshNum)
            {
                return m_shop_table;
            }
        }
        return null;
    }

    /// <summary>
    /// 檢測刷新道具的條件
    /// </summary>
    public bool CheckRefreshItemShop()
    {
        // The next refresh is RefreshShopNum + 1, and going past MaxRefreshNum shows a bubble with
        // word 315 and the max. E.g. with 2 refreshes done and a max of 5, the row whose times is
        // 3 gives the cost.
        if (UserMgr.instance.CurrentUser.RefreshShopNum + 1 > MaxRefreshNum)
        {
            AwardManage.instance.ShowBubble(Utility.GetWordString(315, new object[] { MaxRefreshNum }));
            return false;
        }
        var table = ShopManager.instance.GetShopTable(UserMgr.instance.CurrentUser.RefreshShopNum + 1);
        if (table == null)
        {
            return false;
        }
        // Returns DecItem's result for the cost; the refresh count itself is raised by
        // RefreshItemShop, not here.
        bool ret = MainPackage.instance.DecItem(table.itemId, (int)table.itemCount);
        return ret;
    }

    /// <summary>
    /// 檢測是否能購買某物品
    /// </summary>
    /// <returns></returns>
    public bool CheckCanBuyItem(uint gold, ShopType type)
    {
        // gold is compared with the balance for the shop type; both none and gold_shop fall
        // through to StoryGold.
        if (type == ShopType.item_shop)
        {
            return UserMgr.instance.CurrentUser.Currency >= gold;
        }
        else if (type == ShopType.race_shop)
        {
            return UserMgr.instance.CurrentUser.RacePoints >= gold;
        }
        else if (type == ShopType.soldier_shop)
        {
            return UserMgr.instance.CurrentUser.UserData.StoryTroops >= gold;
        }
        else
        {
            return UserMgr.instance.CurrentUser.UserData.StoryGold >= gold;
        }
    }

    /// <summary>
    /// 購買某个物品
    /// </summary>
    public void BuyItem(uint itemId, uint itemCount, uint useGold, ShopType type, uint baseId)
    {
        // The price is spent in Stone for the item shop, StoryGold for the gold shop, Points for
        // the race shop and StorySoldier for the soldier shop.
        MainPackage.instance.AddItem(itemId, (int)itemCount, true, true);
        if (type == ShopType.item_shop)
        {
            MainPackage.instance.UseCurrency(useGold, GameDef.EMoneyType.Stone);
            // baseId is matched against the proto's itemId, which holds the shop table id, and
            // that item shop entry is marked sold out.
            var itemshop = m_item_shop_list.Find(value => value.itemId == baseId);
            itemshop.isSellOut = true;
        }
        else
        {
            RaceItemProto raceshop = null;
            RaceTimeData timedata = null;
            switch (type)
            {
                case ShopType.gold_shop:
                    MainPackage.instance.UseCurrency(useGold, GameDef.EMoneyType.StoryGold);
                    raceshop = m_gold_shop_list.Find(value => value.itemId == baseId);
                    timedata = m_gold_time_list.Find(value => value.baseId == baseId);
                    break;
                case ShopType.race_shop:
                    MainPackage.instance.UseCurrency(useGold, GameDef.EMoneyType.Points);
                    raceshop = m_race_shop_list.Find(value => value.itemId == baseId);
                    timedata = m_race_time_list.Find(value => value.baseId == baseId);
                    break;
                case ShopType.soldier_shop:
                    MainPackage.instance.UseCurrency(useGold, GameDef.EMoneyType.StorySoldier);
                    raceshop = m_soldier_shop_list.Find(value => value.itemId == baseId);
                    timedata = m_soldier_time_list.Find(value => value.baseId == baseId);
                    break;
            }
            // An exchange counts one more use on both the stored proto and its countdown;
            // UpdateTimeList only counts down entries with uses above zero, so this starts the
            // wait.
            if (raceshop != null)
            {
                raceshop.exchangeNumber++;
            }
            if (timedata != null)
            {
                timedata.exchangeNum++;
            }
        }
        // Updates the open window for that shop, if there is one.
        RefreshShopWindow(type);

    }

    /// <summary>
    /// 刷新商品列表
    /// </summary>
    public void RefreshItemShop()
    {
        //刷新次数加1,刷新日期
        UserMgr.instance.CurrentUser.RefreshShopNum++;
        // The current time is stored as a string and parsed back into m_refresh_item_shop_date,
        // and the day-change flag is re-armed so that Update resets the count on a later day.
        UserMgr.instance.CurrentUser.ItemShopRefreshDate = Utility.ConvertDateTimeInt(System.DateTime.Now).ToString();
        m_refresh_item_shop_date = Utility.GetTime(UserMgr.instance.CurrentUser.ItemShopRefreshDate);
        m_clear_refresh_num = true;
        RefreshItem();
    }


    /// <summary>
    /// 刷新商店数据,主要用于获取数据
    /// </summary>
    private void RefreshItemData(ShopType type)
    {
        //清空商品数据
        if (type == ShopType.item_shop)
        {
            // A non-empty stored list is reused as it is, so a saved roll survives; the field is
            // set to the user's list itself.
            if (UserMgr.instance.CurrentUser.ShopItemData.Count > 0)
            {
                m_item_shop_list = UserMgr.instance.CurrentUser.ShopItemData;
                return;
            }
            // When the stored list is empty, the field still refers to the user's list, so the
            // items RandomItemAndSave adds land in user data.
            m_item_shop_list = UserMgr.instance.CurrentUser.ShopItemData;
            m_item_shop_list.Clear();
        }
        else if (type == ShopType.race_shop)
        {
            if (UserMgr.instance.CurrentUser.ShopRaceData.Count > 0)
            {
                m_race_shop_list = UserMgr.instance.CurrentUser.ShopRaceData;
                return;
            }
            m_race_shop_list = UserMgr.instance.CurrentUser.ShopRaceData;
            m_race_shop_list.Clear();
        }
        else if (type == ShopType.soldier_shop)
        {
            if (UserMgr.instance.CurrentUser.ShopSoldierData.Count > 0)
            {
                m_soldier_shop_list = UserMgr.instance.CurrentUser.ShopSoldierData;
                return;
            }
            m_soldier_shop_list = UserMgr.instance.CurrentUser.ShopSoldierData;
            m_soldier_shop_list.Clear();
        }
        else if (type == ShopType.gold_shop)
        {
            if (UserMgr.instance.CurrentUser.ShopGoldData.Count > 0)
            {
                m_gold_shop_list = UserMgr.instance.CurrentUser.ShopGoldData;
                return;
            }
            m_gold_shop_list = UserMgr.instance.CurrentUser.ShopGoldData;
            m_gold_shop_list.Clear();
        }
        // Table rows of this shop type are grouped by grid: e.g. rows A (grid 1, weight 10), B
        // (grid 1, weight 30) and C (grid 2, weight 5) give {1: [A, B], 2: [C]}.
        m_item_shop_data.Clear();
        for (int i = 0; i < data_ShoplItemManager.instance.Size; i++)
        {
            m_shop_item_table = data_ShoplItemManager.instance.Get(i);
            if (m_shop_item_table.shopType == (int)type)
            {
                if (m_item_shop_data.ContainsKey((int)m_shop_item_table.grid) == false)
                {
                    List<itemData> list = new List<itemData>();
                    itemData data = new itemData();
                    data.shopID = m_shop_item_table.id;
                    data.Weight = (int)m_shop_item_table.weight;
                    data.ResumedTime = m_shop_item_table.resumedTime;
                    list.Add(data);
                    m_item_shop_data.Add((int)m_shop_item_table.grid, list);
                }
                else
                {
                    itemData data = new itemData();
                    data.shopID = m_shop_item_table.id;
                    data.Weight = (int)m_shop_item_table.weight;
                    data.ResumedTime = m_shop_item_table.resumedTime;
                    m_item_shop_data[(int)m_shop_item_table.grid].Add(data);
                }
            }
        }
        // One item is then rolled per grid, so the number of grids sets the stock size; the
        // example gives two entries.
        RandomItemAndSave(m_item_shop_data, type);
    }



    //根据权重随机出格子内的物品
    private void RandomItemAndSave(Dictionary<int, List<itemData>> dict, ShopType type)
    {
        List<int> weightList = new List<int>();
        foreach (var value in dict)
        {
            weightList.Clear();
            for (int i = 0; i < value.Value.Count; i++)
            {
                weightList.Add(value.Value[i].Weight);
            }

            // The index GetRandomWeight returns for the weight list is used directly on
            // value.Value, since both lists are in the same order.
            int index = Utility.GetRandomWeight(weightList);
            if (type == ShopType.item_shop)
            {
                // Item shop entries start unsold; exchange-shop entries are built by NewProto
                // instead.
                ProtoBuf.ShopItemProto proto = new ShopItemProto();
                proto.itemId = value.Value[index].shopID;
                proto.isSellOut = false;
                m_item_shop_list.Add(proto);
            }
            else if (type == ShopType.race_shop)
            {
                m_race_shop_list.Add(NewProto(value.Value[index]));
            }
            else if (type == ShopType.soldier_shop)
            {
                m_soldier_shop_list.Add(NewProto(value.Value[index]));
            }
            else if (type == ShopType.gold_shop)
            {
                m_gold_shop_list.Add(NewProto(value.Value[index]));
            }
        }
    }

    private RaceItemProto NewProto(itemData data)
    {
        // An exchange entry starts with no uses and a refresh date ResumedTime minutes from now,
        // e.g. 60 gives now plus one hour, stored as the string of Utility.ConvertDateTimeInt.
        RaceItemProto proto = new RaceItemProto()
        {
            itemId = data.shopID,
            exchangeNumber = 0,
            RefreshDate = Utility.ConvertDateTimeInt(DateTime.Now.AddMinutes(data.ResumedTime)).ToString(),
        };
        return proto;
    }

    /// <summary>
    /// 保存道具商店刷新的时间
    /// </summary>
    private void SaveItemShopRefreshTime()
    {
        data_Shop shop = data_ShopManager.instance.Find(1);
        // Without row 1 the countdown is left unchanged.
        if (shop == null)
        {
            return;
        }
        // A stored end time still in the future is kept; only when the remaining time is zero or
        // less is a new end time set refreshTime minutes from now.
        m_shop_refresh_times = Utility.GetCDTime(UserMgr.instance.CurrentUser.ShopOverTimes);
        if (m_shop_refresh_times <= 0)
        {
            UserMgr.instance.CurrentUser.ShopOverTimes = Utility.ConvertDateTimeInt(System.DateTime.Now.AddMinutes(shop.refreshTime)).ToString();
            m_shop_refresh_times = Utility.GetCDTime(UserMgr.instance.CurrentUser.ShopOverTimes);
        }
    }

    /// <summary>
    /// Builds one countdown per stored exchange entry and appends it to the list for type without
    /// clearing it first; Destory clears these lists, and BattleStage calls Destory before it later
    /// calls Initialize.
    /// </summary>
    private void InitRaceShopRefreshTime(List<RaceItemProto> iList, ShopType type)
    {
        foreach (var value in iList)
        {
            var item = data_ShoplItemManager.instance.Find(value.itemId);
            if (item == null)
            {
                // Entries with no row in the shop item table are logged and get no countdown.
                SingletonMonoBehavior<Logger>.instance.Error("错误item id ： {0}\n", value.itemId);
                continue;
            }

            RaceTimeData timeData = new RaceTimeData();
            timeData.baseId = value.itemId;
            timeData.time = Utility.GetCDTime(value.RefreshDate);
            timeData.exchangeNum = value.exchangeNumber;

            // An entry whose refresh date has passed is reset: its uses go to 0 and a new date is
            // set resumedTime minutes ahead.
            if (timeData.time <= 0)
            {
                value.RefreshDate = Utility.ConvertDateTimeInt(System.DateTime.Now.AddMinutes(item.resumedTime)).ToString();
                value.exchangeNumber = 0;
                timeData.exchangeNum = 0;
                timeData.time = Utility.GetCDTime(value.RefreshDate);
            }
            switch (type)
            {
                case ShopType.race_shop:
                    m_race_time_list.Add(timeData);
                    break;
                case ShopType.soldier_shop:
                    m_soldier_time_list.Add(timeData);
                    break;
                case ShopType.gold_shop:
                    m_gold_time_list.Add(timeData);
                    break;
            }
        }
    }

    /// <summary>
    /// 打开商店
    /// </summary>
    /// <param name="type"></param>
    public void OpenShopWindow(ShopType type = ShopType.soldier_shop)
    {
        SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.ShopWindow, () =>
        {
            // Does nothing if the window is already open, so a repeated call does not reopen it
            // with another list.
            if (SingletonWindow<ShopWindow>.Get().IsOpened == true) return;
            // MaxRefreshNum is set only here, each time the shop window is opened.
            SetMaxRefreshNum();
            if (type == ShopType.item_shop)
            {
                SingletonWindow<ShopWindow>.Get().Open(m_item_shop_list,type);
            }
            else if (type == ShopType.race_shop)
            {
                SingletonWindow<ShopWindow>.Get().Open(m_race_shop_list, type);
            }
            else if (type == ShopType.soldier_shop)
            {
                SingletonWindow<ShopWindow>.Get().Open(m_soldier_shop_list, type);
            }
            else
            {
                // The gold shop and any other type use this branch.
                SingletonWindow<ShopWindow>.Get().Open(m_gold_shop_list, type);
            }
        });
    }
    /// <summary>
    /// 刷新商店窗口
    /// </summary>
    private void RefreshShopWindow(ShopType type)
    {
        // Does nothing unless the window exists and is open; the item shop uses
        // RefreshItemShopData and the three exchange shops use RefreshRaceShopData.
        if (SingletonWindow<ShopWindow>.Get() == null) return;
        if (SingletonWindow<ShopWindow>.Get().IsOpened == false) return;

        switch (type)
        {
            case ShopType.item_shop:
                SingletonWindow<ShopWindow>.Get().RefreshItemShopData(m_item_shop_list,type);
                break;
            case ShopType.gold_shop:
                SingletonWindow<ShopWindow>.Get().RefreshRaceShopData(m_gold_shop_list, type);
                break;
            case ShopType.race_shop:
                SingletonWindow<ShopWindow>.Get().RefreshRaceShopData(m_race_shop_list, type);
                break;
            case ShopType.soldier_shop:
                SingletonWindow<ShopWindow>.Get().RefreshRaceShopData(m_soldier_shop_list, type);
                break;
        }
    }

    public void Update(float deltaTime)
    {
        // All shop timers are held while in battle_stage.
        if (Global.GameState == GameDef.EGameStage.battle_stage) return;

        // When the countdown crosses zero it is clamped, a new end time is stored and new stock is
        // rolled; this restock leaves the paid refresh count untouched.
        if (m_shop_refresh_times > 0)
        {
            m_shop_refresh_times -= deltaTime;
            if (m_shop_refresh_times <= 0)
            {
                m_shop_refresh_times = 0;
                SaveItemShopRefreshTime();
                RefreshItem();
            }
        }

        //跨天后刷新次数清空
        if (m_clear_refresh_num == true)
        {
            // The flag limits the reset to once per day change: after resetting it stays off until
            // RefreshItemShop sets it again. E.g. a refresh on one day leaves RefreshShopNum at 1
            // until the first Update on a later day sets it to 0.
            if (Utility.IsToday(m_refresh_item_shop_date) == false)
            {
                m_clear_refresh_num = false;
                UserMgr.instance.CurrentUser.RefreshShopNum = 0;
            }
        }

        // The exchange-shop countdowns run after the item shop checks, each on its own list.
        UpdateTimeList(m_race_time_list, deltaTime, ShopType.race_shop);
        UpdateTimeList(m_soldier_time_list, deltaTime, ShopType.soldier_shop);
        UpdateTimeList(m_gold_time_list, deltaTime, ShopType.gold_shop);
    }

    /// <summary>
    /// 实时更新显示竞技场物品倒计时
    /// </summary>
    /// <param name="deltaTime"></param>
    private void UpdateTimeList(List<RaceTimeData> timeList, float deltaTime, ShopType type)
    {
        for (int i = 0; i < timeList.Count; i++)
        {
            // Only entries with time left and at least one use count down; with no uses the
            // countdown is held.
            if (timeList[i].time > 0 && timeList[i].exchangeNum > 0)
            {
                timeList[i].time -= deltaTime;
                // On expiry, one use is given back on both the timer and the proto, and a new date
                // resumedTime minutes ahead restarts the wait. E.g. 2 uses with resumedTime 30
                // become 1 use and another 30-minute wait, then 0 uses, where the countdown stops.
                if (timeList[i].time <= 0)
                {
                    timeList[i].exchangeNum--;
                    timeList[i].time = 0;
                    //从Proto更新
                    RaceItemProto proto = null;
                    switch (type)
                    {
                        case ShopType.race_shop:
                            proto = m_race_shop_list.Find(value => value.itemId == timeList[i].baseId);
                            break;
                        case ShopType.soldier_shop:
                            proto = m_soldier_shop_list.Find(value => value.itemId == timeList[i].baseId);
                            break;
                        case ShopType.gold_shop:
                            proto = m_gold_shop_list.Find(value => value.itemId == timeList[i].baseId);
                            break;
                    }

                    if (proto != null)
                    {
                        var item = data_ShoplItemManager.instance.Find(timeList[i].baseId);
                        proto.RefreshDate = Utility.ConvertDateTimeInt(System.DateTime.Now.AddMinutes(item.resumedTime)).ToString();
                        proto.exchangeNumber -= 1;
                        //更新time
                        RaceTimeData data = timeList.Find(value => value.baseId == timeList[i].baseId);
                        // The timer found by baseId is the first in the list with that id, and it
                        // gets the remaining time of the new date.
                        if (data != null)
                        {
                            data.time = Utility.GetCDTime(proto.RefreshDate);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the remaining time of the first timer for itemId in the given shop's list, or 0 when
    /// none matches or when type is item_shop or none.
    /// </summary>
    public float GetRaceCDTime(uint itemId, ShopType type)
    {
        switch (type)
        {
            case ShopType.race_shop:
                for (int i = 0; i < m_race_time_list.Count; i++)
                {
                    if (itemId == m_race_time_list[i].baseId)
                    {
                        return m_race_time_list[i].time;
                    }
                }
                break;
            case ShopType.soldier_shop:
                for (int i = 0; i < m_soldier_time_list.Count; i++)
                {
                    if (itemId == m_soldier_time_list[i].baseId)
                    {
                        return m_soldier_time_list[i].time;
                    }
                }
                break;
            case ShopType.gold_shop:
                for (int i = 0; i < m_gold_time_list.Count; i++)
                {
                    if (itemId == m_gold_time_list[i].baseId)
                    {
                        return m_gold_time_list[i].time;
                    }
                }
                break;
        }
        return 0;
    }



    private void RefreshItem()
    {
        // RefreshItemData keeps any non-empty stored list, so the stored item shop data is cleared
        // first; the open window is then updated, if there is one.
        UserMgr.instance.CurrentUser.ClearShopData(ShopType.item_shop);
        RefreshItemData(ShopType.item_shop);
        RefreshShopWindow(ShopType.item_shop);
    }

    /// <summary>
    /// Countdown for one exchange-shop entry: baseId is the shop table id, time is the remaining
    /// time and exchangeNum is the uses still to be given back.
    /// </summary>
    public class RaceTimeData
    {
        public uint baseId;
        public float time;
        public int exchangeNum;
    }
    public void Initialize()
    {

        // The shop lists are loaded or rolled first, because the exchange countdowns below are
        // built from them.
        RefreshItemData(ShopType.item_shop);
        RefreshItemData(ShopType.race_shop);
        RefreshItemData(ShopType.soldier_shop);
        RefreshItemData(ShopType.gold_shop);

        SaveItemShopRefreshTime();
        InitRaceShopRefreshTime(m_race_shop_list, ShopType.race_shop);
        InitRaceShopRefreshTime(m_soldier_shop_list, ShopType.soldier_shop);
        InitRaceShopRefreshTime(m_gold_shop_list, ShopType.gold_shop);

        // Parses the last paid refresh time and resets the count if it is not today, so a count
        // from an earlier day does not carry over.
        m_refresh_item_shop_date = Utility.GetTime(UserMgr.instance.CurrentUser.ItemShopRefreshDate);
        if (Utility.IsToday(m_refresh_item_shop_date) == false)
        {
            UserMgr.instance.CurrentUser.RefreshShopNum = 0;
        }

    }

    public void Destory()
    {
        // Stops the item shop countdown and drops all exchange timers but keeps the shop lists;
        // BattleStage calls this on entering a battle and calls Initialize on leaving, which
        // rebuilds the timers.
        m_shop_refresh_times = 0;
        m_race_time_list.Clear();
        m_soldier_time_list.Clear();
        m_gold_time_list.Clear();
    }
}
