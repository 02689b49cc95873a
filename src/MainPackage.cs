/*
 * Keeps the player's inventory as a singleton: m_all_items holds Item objects in memory, and
 * SaveItem mirrors stack counts into the current user's ItemList protos. AddItem routes each drop
 * by its table row: equipment is created through EquipPackage, the five currency subtypes go to
 * ChangeMoney and the user's balances, and everything else is stacked, saved and then passed to
 * AutoUseItemByItemID. DecItem and IsItemEnoughDec follow the same currency split, with
 * UseCurrency checking a balance before the Change helpers deduct. Most balance changes end with
 * SendCurrencyLog and RefreshWindow, so any open window shows the new amounts.
 */
using ProtoBuf;
using static Global;
using static GameDef;
using System;
using System.Collections.Generic;

public class MainPackage : Singleton<MainPackage>
{
    private ProtoBuf.ItemProto m_item_data;        
    public const uint g_GoldItemID = 10000;
    public const uint g_HunShiItemID = 10001;//戟灵石ID

    /// <summary>
    /// Cache of the current role's table row, refreshed on every CanUse call.
    /// </summary>
    private data_RoleBase m_role_table;
    
    public MainPackage()
    {
       
    }

    /// <summary>
    /// 掉落道具
    /// </summary>
    /// <param name="itemId">道具id</param>
    /// <param name="count">数量（包数）</param>
    public void AddItem(uint itemId, int count, bool flg = false, bool isShowBubble = true)
    {        
        string index = string.Empty;
        int quality = 0;
        AddItem(itemId, count, out index, out quality, flg,isShowBubble);
    }

    /// <summary>
    /// The out values are set first, so a failed table lookup returns an empty index and quality 1.
    /// The equipment branch fills them from the created Equipment; the other branches set quality
    /// from the item and leave index empty.
    /// </summary>
    public void AddItem(uint itemId,int count, out string index, out int quality, bool flg = false, bool isShowBubble = true)
    {
        index = string.Empty;
        quality = 1;

        // The Item is built even when it later merges into an existing stack; in that case this
        // instance is dropped after its count and IsNew have been read.
        Item item = new Item(itemId);
        item.Count = count;
		item.IsNew = true;

        if (item.table == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("没有id为" + itemId + "的道具");
            return;
        }    

        // Looked up before the type branches but used only for ordinary props; it matches the
        // first entry with the same base id.
        Item stack = m_all_items.Find((Item value) =>
        {
            return (value.table.baseID==itemId);
        });

        //装备
        if (item.table.mainType == (int)Item.MainType.Equip)
        {
            // One equipment is created whatever count is, and the bubble always reports 1.
            Equipment equip = EquipPackage.instance.NewEquipment(itemId,flg);
            quality = equip.quality;
            index = equip.EquipIndex;
            if (isShowBubble)
            {
                Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(21, 1, Singleton<MainPackage>.instance.GetItemColorName(item.table)));
            }
        }
        else
        {
            quality = item.quality;
            //戟灵石（荣誉点，英雄品阶，金币）
            if (item.table.mainType == (int)Item.MainType.Prop &&
                (item.table.subType == (int)Item.SubType.ArenaGold
                || item.table.subType == (int)Item.SubType.HunShi
				|| item.table.subType == (int)Item.SubType.CompetitionScore
                ||item.table.subType == (int)Item.SubType.Soldier
                ||item.table.subType==(int)Item.SubType.StoryGold))
            {
                // Currency never enters m_all_items; the amount goes straight to the user's
                // balance.
                ChangeMoney(item, (uint)count,isShowBubble);
            }
            //道具
            else
            {
                // A new stack goes through AddItems, which refuses when the package is full; the
                // Contains check catches that refusal and returns before SaveItem or auto-use, so
                // nothing is recorded. An existing stack grows even when the package is full,
                // since capacity is checked only for new entries.
                if (stack == null)
                {
                    AddItems(item);
                    if (!m_all_items.Contains(item))
                    {
                        return;
                    }
                }
                else
                {
                    stack.Count += count;
                }

                // Mirrors the same delta into the saved ItemList; IsNew is always true here.
                SaveItem(itemId, count, item.IsNew);
                if (isShowBubble)
                {
                    Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(21, count, Singleton<MainPackage>.instance.GetItemColorName(item.table)));
                }

                // Runs after saving, so a just-added AutoGiftBag is consumed at once; for other
                // subtypes it does nothing. Example: adding 3 auto gift bags raises the stack by
                // 3, then DecItem removes 3 and the bag's award is granted three times.
                AutoUseItemByItemID(itemId, count);
            }
        }
    }

    /// <summary>
    /// Role 0 in the item table means any role may use the item; otherwise it must match the
    /// current role's table role.
    /// </summary>
    public bool CanUse(Item item)
    {
        m_role_table = UserMgr.instance.CurRole.getRoleBase;      
        return item.table.role == m_role_table.role || item.table.role == 0;
    }

    /// <summary>
    /// Comparison for List.Sort, where a negative result puts item1 first. A larger mainType sorts
    /// first, so Equip (2) comes before Prop (1); within a type awake items come before non-awake
    /// ones, then higher quality comes first. Example: two props, neither awake, with qualities 3
    /// and 1 give -1, keeping the quality-3 item ahead; equal qualities give 0.
    /// </summary>
    public int SortIndex2(Item item1, Item item2)
    {
        //先排道具，后排装备
        if (item1.table.mainType < item2.table.mainType)
        {            
            return 1;
        }
        else if (item1.table.mainType > item2.table.mainType)
        {            
            return -1;
        }
        else if(item1.table.mainType == item2.table.mainType)
        {
            if (item1.IsWake==false&&item2.IsWake==true)
            {
                return 1;
            }
            else if (item1.IsWake==true&&item2.IsWake==false)
            {
                return -1;
            }
            
            if(item1.IsWake==true&&item2.IsWake==true||item1.IsWake==false&&item2.IsWake==false)
            {
                //品质由大到小
                if (item1.quality > item2.quality)
                {
                    return -1;
                }
                else if (item1.quality == item2.quality)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }           
        }

        return 0;
    }

    /// <summary>
    /// 将可以使用的装备排在前面
    /// 不能使用的排在后面
    /// </summary>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <returns></returns>
    public int SortIndex(Item item1, Item item2)
    {

        // Usable items, as judged by CanUse, sort before unusable ones; two items in the same
        // group fall back to SortIndex2.
        if (!CanUse(item1) && CanUse(item2))
        {
            return 1;
        }
        else if (CanUse(item1) && !CanUse(item2))
        {
            return -1;
        }
        else if (CanUse(item1) && CanUse(item2))
        {
            return SortIndex2(item1, item2);
        }
        else if (!CanUse(item1) && !CanUse(item2))
        {
            return SortIndex2(item1, item2);
        }

        return 0;
    }

    /// <summary>
    /// 货币类道具直接加到对应货币上
    /// </summary>
    /// <param name="item"></param>
    /// <param name="count"></param>
    /// <param name="isShowBubble"></param>
    public void ChangeMoney(Item item, uint count, bool isShowBubble = true)
    {
        // A missing table row only logs. Otherwise the subtype picks which balance to raise; an
        // unsupported subtype logs an error but still reaches the bubble, log and refresh below.
        if (item.table == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error(string.Format("找不到物品ID：[{0}]的配置", item.ID));
            return;
        }

        switch ((Item.SubType)item.table.subType)
        {
            case Item.SubType.ArenaGold:
                ChangeGold(count);
                break;
            case Item.SubType.HunShi:
                ChangeCurrency(count);
                break;
            case Item.SubType.CompetitionScore:
                ChangeRacePoints(count);
                break;
            case Item.SubType.Soldier:
                ChangeStorySoldier(count);
                break;
            case Item.SubType.StoryGold:
                ChangeStoryGold(count);
                break;
            default:
                SingletonMonoBehavior<Logger>.instance.Error(string.Format("道具【{0}】ID：[{1}]，的类型：[{2}]，不是货币类型", Utility.GetWordString(item.table.nameIndex), item.ID, item.table.subType));
                break;
        }

        if (isShowBubble)
        {
            // This bubble uses the plain localized name, not the quality-coloured name that
            // AddItem shows for props and equipment.
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(21, count, Utility.GetWordString(item.table.nameIndex)));
        }

        // Reported as a gain; RefreshWindow then updates any open window that shows balances.
        SendCurrencyLog(true);
        RefreshWindow();
    }


    /// <summary>
    /// Returns the first saved proto with this id, or null.
    /// </summary>
    private ProtoBuf.ItemProto FindItemProto(uint itemId)
    {
        ProtoBuf.ItemProto target = UserMgr.instance.CurrentUser.ItemList.Find((ProtoBuf.ItemProto value) => { return value.ItemId == itemId; });
        return target;
    }

    /// <summary>
    /// Matches on both id and Index, so equipment sharing an id is told apart by its index.
    /// </summary>
    private ProtoBuf.EquipProto FindEquipProto(uint itemId,string index)
    {
        ProtoBuf.EquipProto target = UserMgr.instance.CurrentUser.EquipList.Find((ProtoBuf.EquipProto value) => { return value.EquipId == itemId && value.Index.Equals(index); });
        return target;
    }

    /// <summary>
    /// Clears the flag on the saved proto only; the Item in m_all_items keeps its IsNew value.
    /// </summary>
    public void ChangeItemNew(uint itemId)
    {
        ProtoBuf.ItemProto itemProto = FindItemProto(itemId);

        if (itemProto!=null)
        {
            itemProto.IsNew = false;
        }
    }

    public void ChangeEquipNew(uint itemId, string index)
    {
        ProtoBuf.EquipProto equipProto = FindEquipProto(itemId, index);

        if (equipProto != null)
        {
            equipProto.IsNew = false;
        }
    }

    /// <summary>
    /// 保存道具
    /// </summary>
    /// <param name="itemId">道具id</param>
    /// <param name="count">数量（包数）</param>
    public void SaveItem(uint itemId, int count, bool isNew)
    {
        // count is a signed delta: AddItem passes the amount gained and DecItem passes its
        // negation. An id with no table row is logged and nothing is saved.
        data_ItemBase itemBase = data_ItemBaseManager.instance.Find(itemId);
        if (itemBase == null)
        {
            SingletonMonoBehavior<Logger>.instance.Log(string.Format("没有{0}这个道具", itemId));
            return;
        }

        ProtoBuf.ItemProto itemProto = FindItemProto(itemId);

        if (itemProto != null)
        {
            // When the total drops to zero or below, the proto is removed. Example: a saved count
            // of 3 and SaveItem(id, -3) gives 0, so the entry leaves ItemList.
            itemProto.Count += count;

            if (itemProto.Count <= 0)
            {
                UserMgr.instance.CurrentUser.ItemList.Remove(itemProto);
            }
        }
        else
        {
            // isNew is used only for a newly created proto; an existing proto keeps its flag.
            itemProto = new ItemProto();
            itemProto.ItemId = itemId;
            itemProto.Count = count;
            itemProto.IsNew = isNew;

            UserMgr.instance.CurrentUser.ItemList.Add(itemProto);
        }
    }

    /// <summary>
    /// 读取道具
    /// </summary>
    /// <param name="list"></param>
    public void LoadItem(List<ProtoBuf.ItemProto> list)
    {
        // Appends to whatever m_all_items already holds, without clearing, sorting or checking
        // package size; each proto becomes one Item with its saved count and new flag.
        for (int i = 0; i < list.Count; ++i)
        {
            Item item = new Item(list[i].ItemId);
            item.Count = list[i].Count;
            item.Flg = true;

			item.IsNew = list[i].IsNew;

            m_all_items.Add(item);
        }
    }

    /// <summary>
    /// 道具是否足够扣
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public bool IsItemEnoughDec(uint itemId, int count)
    {
        // 先判断是不是货币
        data_ItemBase data = data_ItemBaseManager.instance.Find(itemId);
        // Currency subtypes under Prop are checked against the user's balances; every other item
        // is checked against the first stack with that base id, so a missing stack counts as not
        // enough.
        if(data.mainType == (int)Item.MainType.Prop)
        {
            if(data.subType == (int)Item.SubType.HunShi 
                || data.subType == (int)Item.SubType.ArenaGold
                || data.subType == (int)Item.SubType.CompetitionScore
                || data.subType==(int)Item.SubType.Soldier
                || data.subType == (int)Item.SubType.StoryGold)
            {

                switch ((Item.SubType)data.subType)
                {
                    case Item.SubType.ArenaGold:
                        return UserMgr.instance.CurrentUser.Gold >= count;
                    case Item.SubType.HunShi:
                        return UserMgr.instance.CurrentUser.Currency >= count;
                    case Item.SubType.CompetitionScore:
                        return UserMgr.instance.CurrentUser.RacePoints >= count;
                    case Item.SubType.Soldier:
                        return UserMgr.instance.CurrentUser.UserData.StoryTroops >= count;
                    case Item.SubType.StoryGold:
                        return UserMgr.instance.CurrentUser.UserData.StoryGold >= count;
                }
                
            }
        }

        Item item = m_all_items.Find((Item value) => { return value.table.baseID == itemId; });

        if (item == null)
        {
            return false;
        }
        if (item.Count < count)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 消耗道具
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public bool DecItem(uint itemId, int count)
    {
        // Currencies are deducted through UseCurrency, which returns false without changing
        // anything when the balance is short.
        data_ItemBase data = data_ItemBaseManager.instance.Find(itemId);
        if (data.mainType == (int)Item.MainType.Prop)
        {
            if (data.subType == (int)Item.SubType.HunShi
                || data.subType == (int)Item.SubType.ArenaGold
                || data.subType == (int)Item.SubType.CompetitionScore
                || data.subType==(int)Item.SubType.Soldier
                || data.subType == (int)Item.SubType.StoryGold)
            {
                switch ((Item.SubType)data.subType)
                {
                    case Item.SubType.ArenaGold:
                        return UseCurrency((uint)count, GameDef.EMoneyType.Gold);
                    case Item.SubType.HunShi:
                        return UseCurrency((uint)count, GameDef.EMoneyType.Stone);
                    case Item.SubType.CompetitionScore:
                        return UseCurrency((uint)count, GameDef.EMoneyType.Points);
                    case Item.SubType.Soldier:
                        return UseCurrency((uint)count, GameDef.EMoneyType.StorySoldier);
                    case Item.SubType.StoryGold:
                        return UseCurrency((uint)count, GameDef.EMoneyType.StoryGold);
                }
            
            }
        }

        // Ordinary items fail without changes when the stack is missing or smaller than count;
        // otherwise the stack is reduced and removed at zero.
        Item item = m_all_items.Find((Item value) => { return value.table.baseID == itemId; });

        if (item == null)
        {
            return false;
        }
        if (item.Count < count)
        {
            return false;
        }
        item.Count -= count;

        if (item.Count <= 0)
        {
            m_all_items.Remove(item);
        }

        // The negative delta keeps the saved ItemList count in step with the in-memory stack.
        SaveItem(itemId, -count, false);
        if (item.table.mainType == (int)Item.MainType.Prop && item.table.subType == (int)Item.SubType.AutoGiftBag)
        {
            //个人礼包不弹出消耗道具
        }
        else
        {
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(22, count, Utility.GetWordString(item.table.nameIndex)));
        }

        // The package window is rebound only if it exists and is open.
        if (SingletonWindow<MainPackageWindow>.Get() != null && SingletonWindow<MainPackageWindow>.Get().IsOpened)
        {
            SingletonWindow<MainPackageWindow>.Get().BindingData(MainPackageWindow.PageType.all);
        }

        return true;
    }

    /// <summary>
    /// 计算指定道具数量
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public int GetItemCount(uint itemId)
    {
        // Returns the first matching stack's count, or 0; currency added through AddItem never
        // enters m_all_items, so its count here is 0.
        Item item = m_all_items.Find((Item value) => { return value.table.baseID == itemId; });
        if (item == null)
        {
            return 0;
        }
        return item.Count;
    }

    /// <summary>
    /// 獲取Equip
    /// </summary>
    /// <param name="equipId"></param>
    /// <param name="index">索引</param>
    /// <returns></returns>
    public Equipment GetEquip(uint equipId, string index)
    {
        // Needs both the id and EquipIndex to match; returns null when nothing matches or when the
        // match is not an Equipment.
        Item item = m_all_items.Find((Item value) => { return value.table.baseID == equipId && value.EquipIndex.Equals(index); });
        if (item == null)
        {
            return null;
        }
        return item as Equipment;
    }

    public List<Item> allItems
    {
        // Returns the live list, so callers that add or remove through it skip the capacity check,
        // sorting and SaveItem.
        get { return m_all_items; }
    }

    /// <summary>
    /// In-memory package contents; AddItems re-sorts it, but LoadItem and direct edits through
    /// allItems do not.
    /// </summary>
    private List<Item> m_all_items = new List<Item>();

    /// <summary>
    /// 增加道具
    /// </summary>
    /// <param name="item"></param>
    public void AddItems(Item item)
    {
        // The package size comes from data_PackageManager; when the package is full a bubble is
        // shown and the item is not added, which AddItem detects with Contains.
        if (m_all_items.Count >= (data_PackageManager.instance.Size ))
        {
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString("对不起，您的背包已满"));
            return;
        }
        m_all_items.Add(item);
        // The list is re-sorted after every insertion using SortIndex.
        Sort();
    }

    /// <summary>
    /// 减少道具
    /// </summary>
    /// <param name="item"></param>
    public void RemoveItems(Item item)
    {
        // Matches on ID and EquipIndex and removes only the first match; the saved protos are not
        // touched.
        Item deleteItem = m_all_items.Find(
             (Item value) =>
             {
                 return value.ID == item.ID && value.EquipIndex.Equals(item.EquipIndex);
             });

        if (deleteItem != null)
        {
            m_all_items.Remove(deleteItem);
        }
    }

    /// <summary>
    /// Each known money type is checked against its balance first, and the matching Change helper
    /// deducts only when enough is held, so a false result leaves balances unchanged. For any other
    /// type, an item, if given, is consumed through DecItem by its base id; with no item the call
    /// changes nothing but still returns true. Successful calls refresh windows and send a spend
    /// log.
    /// </summary>
    public bool UseCurrency(uint number, GameDef.EMoneyType type, Item item = null, bool IsForItem = false)
    {
        switch (type)
        {
            case GameDef.EMoneyType.Stone:
                if (Singleton<UserMgr>.instance.CurrentUser.Currency >= number)
                {
                    ChangeCurrency(number, false);
                }
                else
                {
                    return false;
                }
                break;
            
            case GameDef.EMoneyType.Gold:
                if (Singleton<UserMgr>.instance.CurrentUser.Gold >= number)
                {
                    ChangeGold(number, false);
                }
                else
                {
                    return false;
                }
                break;
            case GameDef.EMoneyType.Points:
                if (Singleton<UserMgr>.instance.CurrentUser.RacePoints >= number)
                {
                    ChangeRacePoints(number, false);
                }
                else
                {
                    return false;
                }
                break;
            case GameDef.EMoneyType.StorySoldier:
                if (Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops >= number)
                {
                    ChangeStorySoldier(number, false);
                }
                else
                {
                    return false;
                }
                break;
            case GameDef.EMoneyType.StoryGold:
                if (Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold >= number)
                {
                    ChangeStoryGold(number, false);
                }
                else
                {
                    return false;
                }
                break;
            default:
                if (item != null)
                {
                    bool true_ = Singleton<MainPackage>.instance.DecItem(item.table.baseID, (int)number);
                    if (!true_) return false;
                }
                break;
        }
        RefreshWindow();

        SendCurrencyLog(false);
        return true;
    }

    /// <summary>
    /// 戟灵计划兵
    /// </summary>
    /// <param name="count"></param>
    /// <param name="isAdd"></param>
    private void ChangeStorySoldier(uint count, bool isAdd = true)
    {
        // The result is clamped to the range 0 to maxStoryForce, so overspending stops at 0 and
        // gains stop at the cap. Example: 5 troops minus 8 gives -3, which becomes 0.
        if (isAdd)
        {
            Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops += (int)count;
        }
        else
        {
            Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops -= (int)count;
        }
        if (Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops < 0)
        {
            Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops = 0;
        }

        if (Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops > Global.GlobalSetup.maxStoryForce)
        {
            Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops = (int)Global.GlobalSetup.maxStoryForce;
        }
    }

    /// <summary>
    /// 戟灵计划金币
    /// </summary>
    /// <param name="count"></param>
    /// <param name="isAdd"></param>
    private void ChangeStoryGold(uint count, bool isAdd = true)
    {
        // Same clamping as ChangeStorySoldier, with maxStoryGold as the upper bound.
        if (isAdd)
        {
            Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold += (int)count;
        }
        else
        {
            Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold -= (int)count;
        }
        if (Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold < 0)
        {
            Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold = 0;
        }

        if (Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold > Global.GlobalSetup.maxStoryGold)
        {
            Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold = (int)Global.GlobalSetup.maxStoryGold;
        }
    }

    /// <summary>
    /// 荣誉点
    /// </summary>
    /// <param name="count"></param>
    /// <param name="isAdd"></param>
    private void ChangeRacePoints(uint count,bool isAdd = true)
    {
        // Unlike the story balances, race points are not clamped.
        if (isAdd)
        {
            Singleton<UserMgr>.instance.CurrentUser.RacePoints += (int)count;
        }
        else
        {
            Singleton<UserMgr>.instance.CurrentUser.RacePoints -= (int)count;
        }
    }
    
    /// <summary>
    /// 增加货币
    /// </summary>
    /// <param name="count"></param>
    public void ChangeCurrency(uint count, bool isAdd = true)
    {
        // No clamping here; UseCurrency checks the balance before calling this with isAdd false.
        if (isAdd)
        {
            Singleton<UserMgr>.instance.CurrentUser.Currency += count;
        }
        else
        {
            Singleton<UserMgr>.instance.CurrentUser.Currency -= count;
        }
    }

    private void ChangeGold(uint count, bool isAdd = true)
    {
        // The balance changes before the battle-stage check, so only the coin sound is skipped
        // during battle; both sounds come from the global setup entry found with id 0.
        if (isAdd)
        {
            Singleton<UserMgr>.instance.CurrentUser.Gold += count;
            if (Singleton<StageManager>.instance.ActiveState is BattleStage)
            {
                return;
            }
            FMOD_StudioSystem.instance.PlayOneShot(data_GlobalSetupManager.instance.Find(0).getCoinsSound, UnityEngine.Vector3.zero);
        }
        else
        {
            Singleton<UserMgr>.instance.CurrentUser.Gold -= count;
            if (Singleton<StageManager>.instance.ActiveState is BattleStage)
            {
                return;
            }
            FMOD_StudioSystem.instance.PlayOneShot(data_GlobalSetupManager.instance.Find(0).costCoinSound, UnityEngine.Vector3.zero);
        }
    }

    /// <summary>
    /// 面板上使用货币的地方，在扣除货币时调用此方法
    /// 用于刷新主界面和相应的面板
    /// </summary>
    private void RefreshWindow()
    {
        //挑战界面
        if (SingletonWindow<ChallengeModeWindow>.Get() != null && SingletonWindow<ChallengeModeWindow>.Get().IsOpened == true)
        {
            // Each window is refreshed only when it exists and is open, so closed windows are left
            // alone.
            SingletonWindow<ChallengeModeWindow>.Get().RefreshHunShi();
        }

        //充值界面
        if (SingletonWindow<RechargeWindow>.Get() != null && SingletonWindow<RechargeWindow>.Get().IsOpened == true)
        {
            SingletonWindow<RechargeWindow>.Get().RefreshHunShi();
        }

        //背包界面
        if (SingletonWindow<MainPackageWindow>.Get() != null && SingletonWindow<MainPackageWindow>.Get().IsOpened == true)
        {
            SingletonWindow<MainPackageWindow>.Get().RefreshOther();
        }

        //商店界面
        if (SingletonWindow<ShopWindow>.Get() != null && SingletonWindow<ShopWindow>.Get().IsOpened == true)
        {
            SingletonWindow<ShopWindow>.Get().RefreshGoldText();
        }
    }

    /// <summary>
    /// Raises a balance by money type, like ChangeMoney but without a bubble; an unknown type
    /// changes nothing but still logs a gain and refreshes windows.
    /// </summary>
    public void AddCurrency(uint count, GameDef.EMoneyType type)
    {
        switch (type)
        {
            case GameDef.EMoneyType.Gold:
                ChangeGold(count);
                break;
            case GameDef.EMoneyType.Stone:
                ChangeCurrency(count);
                break;
            case GameDef.EMoneyType.Points:
                ChangeRacePoints(count);
                break;
            case GameDef.EMoneyType.StorySoldier:
                ChangeStorySoldier(count);
                break;
            case GameDef.EMoneyType.StoryGold:
                ChangeStoryGold(count);
                break;
            default:
                break;
        }
        SendCurrencyLog(true);
        RefreshWindow();
    }

    /// <summary>
    /// 发送货币获取或是使用log信息
    /// </summary>
    /// <param name="isAdd"></param>
    public void SendCurrencyLog(bool isAdd)
    {
        // Gains and spends are reported with two different operate codes, chosen by isAdd.
        int operateType = isAdd ? 1015 : 1009;
        GameSDK.SendLogMessage(operateType);
    }

    /// <summary>
    /// 获取品质颜色字符串
    /// </summary>
    /// <param name="dataItem"></param>
    /// <returns></returns>
    public string GetItemColorName(data_ItemBase dataItem, int iQuality = 0)
    {
        string strColor = string.Empty;

        // When no quality is passed, the table quality is used, with values of 0 or below mapped
        // to 1. Example: a table quality of 0 looks up colour row 1.
        if (iQuality == 0)
        {
            int itemColorQuality = dataItem.quality;
            iQuality = (itemColorQuality > 0 ? itemColorQuality : 1);
        }
        // The text is the colour row's hex prefix, then the localized name, then a closing [-]
        // tag.
        strColor = string.Format("{0}{1}[-]", data_ColorManager.instance.Find((uint)iQuality).hexColor, Utility.GetWordString(dataItem.nameIndex));
        return strColor;
    }


    /// <summary>
    /// 判断装备是否已经觉醒
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool isAwaken(Item item)
    {
        // Non-equipment is never treated as awake; equipment-typed items are cast to Equipment to
        // read the flag.
        if (item.table.mainType != (int)Item.MainType.Equip)
        {
            return false;
        }
        

        Equipment tmpEquipment = ((Equipment)item);
        return tmpEquipment.IsWake;
    }

    public void DoClearWayType()
    {
        // Every equipment entry in the package loses its way type; the equipped weapon and cloak
        // below are cleared only when set to ArenaWay.
        for (int i = 0; i < m_all_items.Count; i++)
        {
            Item item = m_all_items[i];
            if (item == null)
            {
                continue;
            }
            if (item.table.mainType == 2 && item.WayType != Item.GetWayType.None)
            {
                item.WayType = Item.GetWayType.None;
            }
        }

        DoClearUseWayType(EquipPackage.instance.CurWeaponEquip);
        DoClearUseWayType(EquipPackage.instance.CurCloakEquip);
    }

    private void DoClearUseWayType(Equipment equip)
    {
        // Only ArenaWay is reset, and the role is told about the change through the equipment id.
        if (equip.WayType == Item.GetWayType.ArenaWay)
        {
            equip.WayType = Item.GetWayType.None;
            UserMgr.instance.CurRole.ChangeEquipWay(equip.EquipmentId);
        }
    }

    public void AutoUseItemByItemID(uint itemID, int CostCount = 1)
    {
        data_ItemBase target = null;
        target = data_ItemBaseManager.instance.Find(itemID);
        if (target != null)
        {
            // Only Prop items with subtype AutoGiftBag act here; every other type returns
            // silently. The whole CostCount is taken by DecItem before any award is given, and the
            // award in useParam1 is granted once per unit; if DecItem fails, a shortage bubble is
            // shown.
            if (target.mainType == 1)
            {    
                switch ((Item.SubType)target.subType)
                {
                    case Item.SubType.AutoGiftBag:
                        if (DecItem(itemID, CostCount))
                        {
                            for (int i = 0; i < CostCount; i++)
                            {
                                //单个礼品道具是称为礼包， 一般一个id一个礼包 但有些还要列表显示的一个Id对应多个礼包（召唤包）
                                Singleton<AwardManage>.instance.GetAward((uint)target.useParam1);
                            }
                        }
                        else
                        {
                            Singleton<AwardManage>.instance.ShowBubble(string.Format(Utility.GetWordString("无法使用，【{0}】 不足 {1} 个。"), Singleton<MainPackage>.instance.GetItemColorName(target), CostCount));
                        }
                        break;			
                }
            }
        }
        else
        {
            SingletonMonoBehavior<Logger>.instance.Error(string.Format("找不到物品ID：[{0}]的配置", itemID));
        }
    }
    
    public void UseItemByItemID(uint itemID, int CostCount = 1)
    {
        data_ItemBase target = null;
        target = data_ItemBaseManager.instance.Find(itemID);
        if (target != null)
        {
            // Only GiftBag and AutoGiftBag do anything, consuming CostCount and granting useParam1
            // once per unit as AutoUseItemByItemID does; the listed subtypes do nothing, subtypes
            // without a case, such as StoryGold, reach the error log, and non-Prop items are
            // ignored.
            if (target.mainType == 1)
            {
                switch ((Item.SubType)target.subType)
                {                
                    case Item.SubType.ArenaGold:
                        //金币不用使用，直接到玩家背包
                        break;
                    case Item.SubType.HunShi:
                        //戟灵石不用使用，直接到玩家背包
                        break;
                    case Item.SubType.Box:
                        //宝箱不用使用啦
                        break;
                    case Item.SubType.Normal:
                        //普通药品不用使用啦
                        break;
                    case Item.SubType.EquipEnhance:
                        //强化石不用使用啦
                        break;
                    case Item.SubType.EquipQuality:
                        //进阶石不用使用啦
                        break;
                    case Item.SubType.EquipAwaken:
                        //觉醒石不用使用啦
                        break;
                    case Item.SubType.CompetitionScore:
                        //荣誉点也不用使用啦
                        break;
                    case Item.SubType.Soldier:
                        //友军不用使用啦
                        break;
                    case Item.SubType.GiftBag:
                        if (DecItem(itemID, CostCount))
                        {
                            for (int i = 0; i < CostCount; i++)
                            {
                                //单个礼品道具是称为礼包， 一般一个id一个礼包 但有些还要列表显示的一个Id对应多个礼包（召唤包）
                                Singleton<AwardManage>.instance.GetAward((uint)target.useParam1);
                            }
                        }
                        else
                        {
                            Singleton<AwardManage>.instance.ShowBubble(string.Format(Utility.GetWordString("无法使用，【{0}】 不足 {1} 个。"), Singleton<MainPackage>.instance.GetItemColorName(target), CostCount));
                        }
                        break;
                    case Item.SubType.AutoGiftBag:
                        if (DecItem(itemID, CostCount))
                        {
                            for (int i = 0; i < CostCount; i++)
                            {
                                //单个礼品道具是称为礼包， 一般一个id一个礼包 但有些还要列表显示的一个Id对应多个礼包（召唤包）
                                Singleton<AwardManage>.instance.GetAward((uint)target.useParam1);
                            }
                        }
                        else
                        {
                            Singleton<AwardManage>.instance.ShowBubble(string.Format(Utility.GetWordString("无法使用，【{0}】 不足 {1} 个。"), Singleton<MainPackage>.instance.GetItemColorName(target), CostCount));
                        }
                        break;			
                    default:
                        SingletonMonoBehavior<Logger>.instance.Error("道具类型：【{0}】未处理", target.subType);
                        break;
                }
            }
        }
        else
        {
            SingletonMonoBehavior<Logger>.instance.Error(string.Format("找不到物品ID：[{0}]的配置", itemID));
        }
    }

    public List<Equipment> DoGetArenaWayAwakeEquip()
    {
        List<Equipment> list = new List<Equipment>();
        Equipment equip = null;
        Item item = null;
        // Collects awake equipment marked ArenaWay from the package, then adds the equipped weapon
        // and cloak when they qualify.
        for (int i = 0; i < allItems.Count; i++)
        {
            item = allItems[i];
            if (item != null && item.WayType == Item.GetWayType.ArenaWay && item.table.mainType == 2)
            {
                equip = item as Equipment;
                if (equip.IsWake)
                {
                    list.Add(equip);
                }                
            }
        }

        if (EquipPackage.instance.CurWeaponEquip.WayType == Item.GetWayType.ArenaWay && EquipPackage.instance.CurWeaponEquip.IsWake)
        {
            list.Add(EquipPackage.instance.CurWeaponEquip);
        }
        if (EquipPackage.instance.CurCloakEquip.WayType == Item.GetWayType.ArenaWay && EquipPackage.instance.CurCloakEquip.IsWake)
        {
            list.Add(EquipPackage.instance.CurCloakEquip);
        }
        return list;
    }

    public void Sort()
    {
		// Relies on SortIndex, which reads the current role on each comparison, so the order
		// depends on which role is active.
		m_all_items.Sort(SortIndex);
    }
}
