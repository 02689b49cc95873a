/*
 * Keeps the player's worn weapon and cloak, converts equipment between runtime Equipment objects
 * and ProtoBuf.EquipProto records, and runs the enhance, quality, awaken and decompose flows on
 * them. Equipment moves between three stores: the MainPackage bag, the current user's saved equip
 * list in UserMgr, and the current role's per-slot CurEquipList. The two slot fields here are the
 * in-memory copy of that role's worn items. A GameActor's stats come from base attributes, an
 * enhance bonus looked up by the role's strength level, and stat bonuses parsed from awakened
 * buffs, and the same sums feed the HP check that can block an equipment swap. Story and arena
 * modes change where items are saved: unawakened story items are parked in a side list, and arena
 * clean-up strips items that are not awakened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slot fields are shared by every flow below. AddEquipBuffAttribute, ClearItem and
/// CheckEquipIsUse read both slots without a null check, so they expect SetRoleCurEquip or
/// InitArenaEquip to have filled them.
/// </summary>
public class EquipPackage : Singleton<EquipPackage>
{
    /// <summary>
    /// The values match the raw equipType numbers 1 and 2 compared throughout this class; LoadEquip
    /// walks these values to decide which slot's display model to load.
    /// </summary>
    public enum EquipType
    {
        Weapon  = 1 ,
        Cloak  = 2 ,
    }
    /// <summary>
    /// Called by LoadEquip when both display parts have finished loading, or at once when a slot is
    /// empty.
    /// </summary>
    public delegate void OnEquipComplete();

    private Equipment m_cur_weapon_equip;
    /// <summary>
    /// Set by CurEquip to the item being replaced, then handed to ChangeEquip so it can be returned
    /// to the bag.
    /// </summary>
    private Equipment m_pre_weapon_equip;
    private Equipment m_cur_cloak_equip;
    private Equipment m_pre_cloak_equip;

    private ProtoBuf.EquipProto m_equip_data;
    private uint m_equip_index;
    /// <summary>
    /// Role ID of the last SetRoleEuquip call, used to skip rebuilding the slots for the same role;
    /// it starts at 0.
    /// </summary>
    private uint m_pre_playerId;

    /// <summary>
    /// Counts prefab callbacks that finished in the current LoadEquip round; reset to 0 at the
    /// start of each round and compared against 2.
    /// </summary>
    private int m_load_index;

    /// <summary>
    /// Unawakened equipment obtained in story mode, kept apart from the bag so InitStoryEquip can
    /// put it back and ClearStoryEquip can drop it.
    /// </summary>
    private List<Equipment> m_no_wake_equip_list = new List<Equipment>();

    public OnEquipComplete onEquipComplete;
    
    public Equipment CurWeaponEquip
    {
        get { return m_cur_weapon_equip; }
        set { m_cur_weapon_equip = value; }
    }
    public Equipment CurCloakEquip
    {
        get { return m_cur_cloak_equip; }
        set { m_cur_cloak_equip = value; }
    }
    /// <summary>
    /// Rebuilds saved equipment. Awakened items go straight into the bag's item list and unawakened
    /// story-way items go only into the story side list. Any other unawakened item is neither kept
    /// nor shown.
    /// </summary>
    public void LoadLocalProtoData(List<ProtoBuf.EquipProto> equipList)
    {   
        Equipment parserEquip;
        for (int i = 0; i < equipList.Count; i++)
        {
            parserEquip = NewEquip(equipList[i]);

            if (parserEquip.IsWake)
            {
                Singleton<MainPackage>.instance.allItems.Add(parserEquip);  
            }
            else if (parserEquip.WayType == Item.GetWayType.StoryWay)
            {
                m_no_wake_equip_list.Add(parserEquip);
            }
        }
    }

    /// <summary>
    /// Packs the three values into one table key as roleID*1000000 + equipType*10000 + equipLevel;
    /// for example role 3, cloak (2), level 15 gives 3020015. Levels must stay below 10000 and
    /// types below 100 for the parts not to run into each other.
    /// </summary>
    public data_EquipEnhance GetEquipEnhanceTable(int equipType, int equipLevel, int roleID)
    {
        uint key = (uint)(roleID * 1000000 + equipType * 10000 + equipLevel);
        return data_EquipEnhanceManager.instance.Find(key);
    }

    public Equipment NewEquipment(uint equipId, bool flg = false)
    {
        // Returns null after logging when the item table has no row, so callers must check the
        // result.
        data_ItemBase equipTable = data_ItemBaseManager.instance.Find(equipId);
        if (equipTable == null)
        {
            SingletonMonoBehavior<Logger>.instance.Log(string.Format("没有{0}这个装备", equipId));
            return null;
        }
        Equipment equipment = new Equipment(equipTable.baseID);
        equipment.Flg = flg;
        equipment.IsWake = flg;
        equipment.IsNew = true;
        // The timestamp serves as the instance index; together with EquipmentId it is how the bag,
        // the user's equip list and the worn slots tell copies of the same item apart.
        equipment.EquipIndex = Utility.GetTimeStamp();
        // The way type takes the same numeric value as the current game mode, so the two enums'
        // values must line up.
        equipment.WayType = (Item.GetWayType)System.Enum.ToObject(typeof(Item.GetWayType), (int)Global.GameMode);
        // A flagged item is awakened at once with a random buff group and no tips, and
        // WakeUpEquip's non-use branch stores it in the user's equip list.
        if (flg)
        {
            WakeUpEquip(equipment, false, false);
        }
        // Story-mode items are also tracked in the side list and saved to the user; every new item
        // ends up in the bag.
        if (equipment.WayType == Item.GetWayType.StoryWay)
        {
            m_no_wake_equip_list.Add(equipment);
            Singleton<UserMgr>.instance.CurrentUser.AddEquip(NewEquipProto(equipment));
        }
        Singleton<MainPackage>.instance.AddItems(equipment);

        return equipment;
    }

    /// <summary>
    /// Writes the item into the current role's worn-slot record keyed by its equipType, so it
    /// serves the weapon as well as the cloak. Unawakened items are only saved in story mode. An
    /// existing slot record has its equip cleared and is then replaced through ChangeCurEquip; a
    /// missing one is created and appended.
    /// </summary>
    public void SaveCurCloakEquip(Equipment equip)
    {
        if (equip == null)
        {
            return;
        }
        if (!equip.IsWake && Global.GameMode != EGameMode.StoryMode)
        {
            return;
        }
        ProtoBuf.CurEquipProto curEquip = Singleton<UserMgr>.instance.CurRole.CurEquipList.Find(cep => cep.equipType == equip.equipType);

        if (curEquip == null)
        {
            curEquip = new ProtoBuf.CurEquipProto();
            curEquip.equipType = (uint)equip.equipType;
            curEquip.equip = NewEquipProto(equip);
            Singleton<UserMgr>.instance.CurRole.CurEquipList.Add(curEquip);
        }
        else
        {
            curEquip.equip = null;
            Singleton<UserMgr>.instance.CurRole.ChangeCurEquip(NewEquipProto(equip), (uint)equip.equipType);
        }
    }

    public ProtoBuf.EquipProto NewEquipProto(Equipment e)
    {
        ProtoBuf.EquipProto ep = new ProtoBuf.EquipProto();
        return SetEquipProto(ep, e);
    }

   /// <summary>
   /// Copies the item's fields, base attributes and buff IDs onto the proto. The attribute and buff
   /// lists are appended to, so pass clear as true when reusing a proto that already holds entries,
   /// or they pile up. NewEquipProto needs no clear because its proto is fresh.
   /// </summary>
   public ProtoBuf.EquipProto SetEquipProto(ProtoBuf.EquipProto ei, Equipment e, bool clear = false)
	{  
        if (clear)
        {
            ei.typeValues.Clear();
            ei.BuffList.Clear();
        }
		ei.EquipId		=   e.EquipmentId;
		ei.quality			=	e.quality;
		ei.IsWake			=	e.IsWake;
		ei.Index			=	e.EquipIndex;
		ei.WayType			=	(uint)e.WayType;
		ei.IsNew			=	e.IsNew;
		
		foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item in e.GetBaseAttribute)
		{
			Item.AttributsArrClass value = item.Value;
			ProtoBuf.EquipTypeAndValue type = new ProtoBuf.EquipTypeAndValue();
			type.type       =  (int)item.Key;
			type.value	    =   value.AttriValue;
			type.IsBase	    =	value.IsBase;
			ei.typeValues.Add(type);
		}
		for (int i = 0; i < e.WakeUpBuff.Count; i++)
		{
			ei.BuffList.Add(e.WakeUpBuff[i]);
		}

		return ei;
	}

    public void SetRoleEuquip(Role role)
    {
        // Repeated calls for the same role keep the current slots, so any slot change made in
        // between survives; ResetArenaEquip calls SetRoleCurEquip directly to force a rebuild.
        if (m_pre_playerId == role.RoleID)
        {
            return;
        }
        m_pre_playerId = role.RoleID;
        SetRoleCurEquip(role);
    }

    /// <summary>
    /// Both slots are cleared first, so a role without a record for a slot ends with that slot
    /// null. Each stored record builds a new Equipment; records with no equip, and types other than
    /// weapon or cloak, are skipped.
    /// </summary>
    public void SetRoleCurEquip(Role role)
    {
        m_cur_weapon_equip = null;
        m_cur_cloak_equip = null;
        Equipment equip;
        foreach (ProtoBuf.CurEquipProto item in role.CurEquipList)
        {            
            if (item.equip != null)
            {
                equip = NewEquip(item.equip);

                if (equip.equipType == 1)
                {
                    CurWeaponEquip = equip;
                }
                else if (equip.equipType == (int)EquipType.Cloak)
                {
                    CurCloakEquip = equip;
                }
            }
        }
    }

    /// <summary>
    /// Builds a proto for the role's starting weapon when equipType is 1 and its starting cloak for
    /// any other value, with a fresh timestamp index. Nothing is added to the bag or saved, and
    /// null comes back when the role row is missing.
    /// </summary>
    public ProtoBuf.EquipProto InitDefaultEquip(uint roleID, int equipType)
    {
        data_RoleBase role = data_RoleBaseManager.instance.Find(roleID);

        if (role == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("找不到角色ID ：{0}!", roleID);
            return null;
        }

        Equipment e;
        if (equipType == 1)
        {
            e = new Equipment(role.initEquipIDDt.weaponID);
        }
        else
        {
            e = new Equipment(role.initEquipIDDt.cloakID);
        }

        e.EquipIndex = Utility.GetTimeStamp();

        return NewEquipProto(e);
    }

    /// <summary>
    /// Inverse of SetEquipProto: base info comes from id and quality, then each stored attribute is
    /// set with its base flag.
    /// </summary>
    public Equipment NewEquip(ProtoBuf.EquipProto ep)
    {
        Equipment e = new Equipment();
        e.SetBaseInfo(ep.EquipId,ep.quality);
        for (int i = 0; i < ep.typeValues.Count; i++)
        {
            e.SetAttribute((GameDef.EAttrType)ep.typeValues[i].type, ep.typeValues[i].value, ep.typeValues[i].IsBase);  
        }
        e.IsNew = ep.IsNew;
        e.IsWake = ep.IsWake;
        e.WakeUpBuff = ep.BuffList;
        e.EquipIndex = ep.Index;
        e.WayType = (Item.GetWayType)ep.WayType;
        return e;
    }

    /// <summary>
    /// Swaps an item into its slot. In arena mode the challenge HP check, and in story mode
    /// CheckCanChangeEquip, can refuse the swap with a bubble and false, leaving the slots
    /// untouched. On success the old item is remembered, ChangeEquip moves items between the bag
    /// and the saved lists, and the local player's avatar part is replaced. An equipType other than
    /// 1 or 2 changes no slot but still reaches the avatar change.
    /// </summary>
    public bool CurEquip(Equipment equip)
    {
        if (Global.GameMode == EGameMode.ArenaMode)
        {
            if (!Singleton<ChallengeDataManage>.instance.ResetLessHP((equip.equipType == 1) ? CurWeaponEquip : CurCloakEquip, equip, equip.equipType))
            {
                Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString("您的当前血量不足，不能替换装备"));
                return false;
            }
        }
        if (Global.GameMode == EGameMode.StoryMode)
        {
            if (!CheckCanChangeEquip((equip.equipType == 1) ? CurWeaponEquip : CurCloakEquip, equip, equip.equipType))
            {
                Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString("您的当前血量不足，不能替换装备"));
                return false;
            }
        }
        if (equip.equipType == 1)
        {
            m_pre_weapon_equip = m_cur_weapon_equip;
            CurWeaponEquip = equip;
            ChangeEquip(equip, m_pre_weapon_equip);
        }
        else if (equip.equipType == 2)
        {
            m_pre_cloak_equip = m_cur_cloak_equip;
            CurCloakEquip = equip;
            ChangeEquip(equip, m_pre_cloak_equip);
        }

        ChangeEquipment(Singleton<GameUnitMgr>.instance.Get_LocalPlayer(), equip);
        return true;
    }

    /// <summary>
    /// Moves the new item out of the bag and the user's equip list, matching by base ID plus index,
    /// then saves it as worn when it is awakened or in story mode. The replaced item goes back to
    /// the bag, and where it is saved depends on the mode. In story mode the side list swaps the
    /// two items. In arena mode only an awakened old item is saved back, and in any other mode it
    /// is saved back only when both items are awakened.
    /// </summary>
    private void ChangeEquip(Equipment curItem, Equipment preItem)
    {
        Item equip = Singleton<MainPackage>.instance.allItems.Find(value => value.table.baseID == curItem.EquipmentId && value.EquipIndex == curItem.EquipIndex);
        if (equip != null)
        {
            Singleton<MainPackage>.instance.RemoveItems(equip);
            Singleton<UserMgr>.instance.CurrentUser.RemoveEquip(curItem.EquipmentId, curItem.EquipIndex);
        }

        if(curItem.IsWake ||
            Global.GameMode == EGameMode.StoryMode)
        {
            Singleton<EquipPackage>.instance.SaveCurCloakEquip(curItem);
        }

        // preItem may be null when nothing was worn before.
        if (preItem == null)
        {
            // With no old item in story mode, the new item still leaves the side list, since it is
            // now worn.
            if (Global.GameMode == EGameMode.StoryMode)
            {
                m_no_wake_equip_list.Remove(curItem);
            }
            return;
        }
        Singleton<MainPackage>.instance.AddItems(preItem);

        if (Global.GameMode == EGameMode.ArenaMode)
        {
            ProtoBuf.EquipProto oldep = Singleton<EquipPackage>.instance.NewEquipProto(preItem);
            if (preItem.IsWake)//装备
            {
                Singleton<UserMgr>.instance.CurrentUser.AddEquip(oldep);
            }
            else//背包
            {
                preItem.WayType = (Item.GetWayType)Global.GameMode;
                oldep.WayType = (uint)preItem.WayType;
            }
        }
        else if (Global.GameMode == EGameMode.StoryMode)
        {
            ProtoBuf.EquipProto oldep = Singleton<EquipPackage>.instance.NewEquipProto(preItem);
            // The old item is relabelled with the story way type before its proto is saved, so
            // story clean-up can find it later.
            preItem.WayType = (Item.GetWayType)Global.GameMode;
            oldep.WayType = (uint)preItem.WayType;
            m_no_wake_equip_list.Add(preItem);

            m_no_wake_equip_list.Remove(curItem);
            Singleton<UserMgr>.instance.CurrentUser.AddEquip(oldep);
        }
        else if (preItem.IsWake && curItem.IsWake)
        {
            Singleton<UserMgr>.instance.CurrentUser.AddEquip(Singleton<EquipPackage>.instance.NewEquipProto(preItem));
        }
    }

    /// <summary>
    /// Works out whether remaining HP stays positive after the swap. Both max HP totals come from
    /// GetEquipAttri, one with curEquip in the slot and one with changeEquip. Example: lessHp 50,
    /// current max 300 and new max 240 give 50 + (240 - 300) = -10, so the result is false and both
    /// refs are unchanged. With lessHp 80 the result is 20, so lessHp becomes 20 and maxHp 240.
    /// </summary>
    public bool CheckLessHP(Equipment curEquip, Equipment changeEquip, int equipType, ref float lessHp, ref float maxHp)
    {
        float changeHp = 0;
        float curHp = 0;
        float lessHP = lessHp;

        GetEquipAttri(ref curHp, curEquip, equipType);
        GetEquipAttri(ref changeHp, changeEquip, equipType);
        lessHP += changeHp - curHp;
        if (lessHP <= 0)
        {
            return false;
        }
        lessHp = lessHP;
        maxHp = changeHp;
        return true;
    } 

    /// <summary>
    /// Gives max HP for the role with equip placed in its slot. The total is base character max HP,
    /// plus the two slots' base and enhance max HP, plus awakened buff bonuses. Percent buffs are
    /// taken from the running total, so they already include the equipment gain.
    /// </summary>
    private void GetEquipAttri(ref float value, Equipment equip, int equipType)
    {
        value = Singleton<UserMgr>.instance.CurRole.GetCharacterAttr(GameDef.EAttrType.TypeMaxHp);

        value += GetCurEquipAttri(GameDef.EAttrType.TypeMaxHp, equip, equipType);

        value += AddAllEquipBuffAttri(GameDef.EAttrType.TypeMaxHp, equip, equipType, value);

    }

    /// <summary>
    /// Does nothing unless both slots are filled. Avatar parts are always swapped, but in story
    /// mode no attributes or buffs are applied to the actor.
    /// </summary>
    public void AddDefulEquipment(GameActor actor)
    {
        if (m_cur_weapon_equip == null || m_cur_cloak_equip == null)
        {
            return;
        }

        ChangeEquipment(actor, m_cur_weapon_equip);

        ChangeEquipment(actor, m_cur_cloak_equip);

        if (Global.GameMode == EGameMode.StoryMode)
        {
            return;
        }
        AddDefulEquipmentAttribute(actor, m_cur_weapon_equip);
        AddDefulEquipmentAttribute(actor, m_cur_cloak_equip);

        AddEquipBuffAttribute(actor);
    }

    /// <summary>
    /// Adds each base attribute to the actor; a max HP gain is also added to current HP so the gain
    /// shows there as well. The enhance bonus follows from AddEquipStrengthAttr.
    /// </summary>
    public void AddDefulEquipmentAttribute(GameActor target,Equipment ep)
    {
        if (ep == null)
        {
            return;
        }
        if (target == null)
        {
            return;
        }
        foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item in ep.GetBaseAttribute)
        {
            Item.AttributsArrClass value = item.Value;

            target.Attribute.AddAttribute(item.Key,0,value.AttriValue);

            if (item.Key == GameDef.EAttrType.TypeMaxHp)
            {
                target.Attribute.AddAttribute(GameDef.EAttrType.TypeCurrentHp, 0, value.AttriValue);
            }
        }

        AddEquipStrengthAttr(ep, target);
    }

    /// <summary>
    /// Both slots must be non-null, which AddDefulEquipment ensures. In arena mode the HP values
    /// are overwritten last with the challenge totals, replacing whatever the equipment and buffs
    /// just added.
    /// </summary>
    public void AddEquipBuffAttribute(GameActor target)
    {
        for (int i = 0; i < m_cur_weapon_equip.WakeUpBuff.Count; i++)
        {
            target.AddBuff((int)m_cur_weapon_equip.WakeUpBuff[i]);
        }

        for (int i = 0; i < m_cur_cloak_equip.WakeUpBuff.Count; i++)
        {
            target.AddBuff((int)m_cur_cloak_equip.WakeUpBuff[i]);
        }

        if (Global.GameMode == EGameMode.ArenaMode)
        {
            target.Attribute.SetAttribute(GameDef.EAttrType.TypeMaxHp, Singleton<ChallengeDataManage>.instance.MaxAllHp);
            target.Attribute.SetAttribute(GameDef.EAttrType.TypeCurrentHp, Singleton<ChallengeDataManage>.instance.LessAllHp);
        }
    }

    public void PreloadDefaultEquipment(SceneLoader loader)
    {
        _PreloadEquipment(loader,m_cur_weapon_equip);
        _PreloadEquipment(loader,m_cur_cloak_equip);
    }
    /// <summary>
    /// Queues a model for preload; items with no model name are skipped.
    /// </summary>
    private void _PreloadEquipment(SceneLoader loader, Equipment ep)
    {
        if (ep == null || string.IsNullOrEmpty(ep.ModleName))
        {
            return;
        }
        loader.Push(ep.ModleName, null);
    }

    public void ChangeEquipment(GameActor actor, Equipment ep)
    {
        if (ep == null || actor == null)
        {
            return;
        }
        // The part changes only when the actor's job matches the item's role; the slot name passed
        // is the equipType number as text, "1" or "2".
        if (actor.roleJob == ep.table.role)
        { 
            actor.ChangeAvatarPart(ep.equipType.ToString(), ep.ModleName);
        }
    }

    /// <summary>
    /// Builds the display model on parent from each slot's interface model. Existing parts, found
    /// by their BoneInfo, are destroyed first so repeated calls do not stack parts. With either
    /// slot empty the handler runs at once and nothing is loaded.
    /// </summary>
    public void LoadEquip(GameObject parent ,OnEquipComplete handler = null)
    {
        if (CurWeaponEquip == null || CurCloakEquip == null)
        {
            if (handler != null)
            {
                handler();
            }
            return;
        }
        BoneInfo[] bls = parent.transform.GetComponentsInChildren<BoneInfo>();
        for (int i = 0; i < bls.Length; i++)
        {
            Utility.Destroy(bls[i].gameObject);
        }

        // Reset before both loads start, since the completion count is shared by the two
        // asynchronous callbacks.
        m_load_index = 0;

        int[] types = System.Enum.GetValues(typeof(EquipType)) as int[];

        for (int i = 0; i < types.Length; i++)
        {
            if (types[i] == 1)
            {
                LoadEquip(CurWeaponEquip.table.interfaceModel, parent, handler);
            }
            else if (types[i] == 2)
            {
                LoadEquip(CurCloakEquip.table.interfaceModel, parent, handler);
            }            
        }
    }

    /// <summary>
    /// The callback binds the loaded part's skinned mesh to the parent's bones named in its
    /// BoneInfo, puts it on the unit layer under parent, and sets its local position to (0, 1, 0).
    /// The handler runs when the count reaches 2.
    /// </summary>
    private void LoadEquip(string equipModle, GameObject parent, OnEquipComplete handler)
    {
        GD.ResouceSystem.ResourceCenter.instance.LoadPrefab(equipModle, delegate(GameObject go)
        {   
            BoneInfo equipBoneInfo = go.GetComponent<BoneInfo>();
            // A part without BoneInfo, or a parent destroyed before the callback, returns without
            // raising the count, so the handler is not called for that round.
            if (equipBoneInfo == null)
            {
                SingletonMonoBehavior<Logger>.instance.Error("非法部件资源: {0}!\n", equipModle);
                return;
            }
            List<Transform> outTrans = new List<Transform>();

            if (parent == null)
            {
                return;
            }
            Utility.FindBones(parent.transform, equipBoneInfo.BoneArray, ref outTrans);
            Utility.SetObjectLayer(go, GameDef.UNIT_LAYER);
            Utility.SetIdentityChild(parent, go);
            go.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
            SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
            smr.bones = outTrans.ToArray();
            smr.updateWhenOffscreen = true;

            m_load_index++;

            if (handler != null)
            {
                if (m_load_index >= 2)
                {                    
                    handler();
                }
            }
        });
    }

    /// <summary>
    /// Checks and pays for one enhance step; the random roll is StrtengthEquip. It refuses at the
    /// global maximum level (global setup row 0) or when no enhance row exists. Every cost row is
    /// checked before anything is spent, and items are deducted and true returned only when all are
    /// met.
    /// </summary>
    public bool CheckCanStrength(int equipType, int equipLevel, int equipJob)
    {
        bool isSuccess = false;
        if(equipLevel >= data_GlobalSetupManager.instance.Find(0).equipEnhanceMaxLevel)
        {
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(55));
            return isSuccess;
        }
        data_EquipEnhance enhanceTb = GetEquipEnhanceTable(equipType, equipLevel, equipJob);
        if (enhanceTb == null)
        {
            Debug.Log("强化等级不存在");
            return isSuccess;
        }

        bool isSucceed = true;
        // A cost row with itemID 0 is blank and skipped. Shortages still show a bubble for every
        // missing item.
        foreach (data_EquipEnhance.CostItemData data in enhanceTb.costItemLs.list)
        {
            if (data.itemID == 0)
            {
                continue;
            }

            Item info = Singleton<MainPackage>.instance.allItems.Find(value => value.table.baseID == data.itemID);
            if (info == null)
            {
                Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(56));
                isSucceed = false;
                isSuccess = false;
                continue;
            }
            if (info.Count < data.count)
            {
                Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(56));
                isSucceed = false;
                isSuccess = false;
            }
        }

        if (isSucceed)
        {
            foreach (data_EquipEnhance.CostItemData data in enhanceTb.costItemLs.list)
            {
                if (data.itemID != 0)
                {
                    Singleton<MainPackage>.instance.DecItem(data.itemID, data.count);
                }
            }
            isSuccess = true;
        }

        return isSuccess;
    }

    public void StrtengthEquip(int equipType, int equipLevel, int equipJob)
    {
        data_EquipEnhance enhanceTb = GetEquipEnhanceTable(equipType, equipLevel, equipJob);
        if (enhanceTb == null)
        {
            Debug.Log("强化等级不存在");
            return;
        }

        // successRate is read in ten-thousandths. Random.Range(0, 100) gives 0..99, and the roll
        // wins when it reaches 100 - successRate/100. With 7000 the bar is 30, so 70 of 100 rolls
        // succeed; with 10000 every roll does. No materials are checked or spent here.
        int number = UnityEngine.Random.Range(0, 100);
        if (number >= 100 - enhanceTb.successRate / 100)
        {
            // A win raises the role's weapon strength level for type 1 and the cloak level for any
            // other type; HP is reset after either outcome.
            if (equipType == 1)
            {
                Singleton<UserMgr>.instance.CurRole.WeaponStrengthLevel++;
            }
            else
            {
                Singleton<UserMgr>.instance.CurRole.CloakStrengthLevel++;
            }
            Singleton<UserMgr>.instance.CurRole.SetRoleStrengthLevel();
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(57));
            PlaySound(enhanceTb.succeedSound);

		} else {
            Singleton<AwardManage>.instance.ShowBubble(58);
            PlaySound(enhanceTb.lossSound);
        }

        Singleton<ChallengeDataManage>.instance.ResetHp();
    }

    /// <summary>
    /// Adds the enhance bonus for the role's current strength level in this slot. Each base
    /// attribute gains max(level, value * proAddRate / 10000) in integer math: value 250 with rate
    /// 1200 at level 5 gives max(5, 30) = 30, and value 20 gives max(5, 2) = 5. Max HP is mirrored
    /// into current HP. Without a table row no bonus is added.
    /// </summary>
    private void AddEquipStrengthAttr(Equipment ep, GameActor target)
    {
        int enhanceLevel = 0;
        if (ep.equipType == 1)
        {
            enhanceLevel = Singleton<UserMgr>.instance.CurRole.WeaponStrengthLevel;
        }
        else
        {
            enhanceLevel = Singleton<UserMgr>.instance.CurRole.CloakStrengthLevel;
        }

        data_EquipEnhance enhanceTb = GetEquipEnhanceTable(ep.equipType, enhanceLevel, ep.table.role);
        if (enhanceTb == null)
        {
            return;
        }

        foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item in ep.GetBaseAttribute)
        {
            Item.AttributsArrClass value = item.Value;

            int attriValue = Math.Max((int)enhanceTb.level, value.AttriValue * enhanceTb.proAddRate / 10000);

            target.Attribute.AddAttribute(item.Key, 0, attriValue);

            if (item.Key == GameDef.EAttrType.TypeMaxHp)
            {
                target.Attribute.AddAttribute(GameDef.EAttrType.TypeCurrentHp, 0, attriValue);
            }
        }
    }

    /// <summary>
    /// Checks and pays for one quality step, in this order: below the item's maximum quality, a row
    /// for the current quality, awakened, enough gold, then every material. Nothing is spent unless
    /// all checks pass. The random roll is AddQuailtyAttri.
    /// </summary>
    public bool CheckCanUpGrade(int quality, Equipment equip)
    {
        data_Equip equipTb = data_EquipManager.instance.Find(equip.EquipmentId);
        if (quality >= equipTb.maxQuality)
        {
            Singleton<AwardManage>.instance.ShowBubble(59);
            return false;
        }

        bool isSucceed = true;
        data_EquipQuality enhanceTb = data_EquipQualityManager.instance.Find((byte)quality);
        if (enhanceTb == null)
        {
            Debug.Log("不存在次品级");
            return false;
        }

        if (equip.IsWake == false)
        {
            Singleton<AwardManage>.instance.ShowBubble(74);
            return false;  
        }

        // Gold is checked here and spent below with the materials.
        if(Singleton<UserMgr>.instance.CurrentUser.Gold < enhanceTb.costCurrencyCount)
        {
            Singleton<AwardManage>.instance.ShowBubble(70);
            return false;   
        }

        foreach (data_EquipQuality.CostItemData data in enhanceTb.costItemLs.list)
        {
            // A cost row with itemID 0 is blank and skipped.
            if (data.itemID == 0)
            {
                continue;
            }

            Item info = Singleton<MainPackage>.instance.allItems.Find(value => value.table.baseID == data.itemID);
            if (info == null)
            {
                Singleton<AwardManage>.instance.ShowBubble(56);
                isSucceed = false;
                continue;
            }
            if (info.Count < data.count)
            {
                Singleton<AwardManage>.instance.ShowBubble(56);
                isSucceed = false;
            }
        }

        if (isSucceed)
        {
            foreach (data_EquipQuality.CostItemData data in enhanceTb.costItemLs.list)
            {
                if (data.itemID != 0)
                {
                    Singleton<MainPackage>.instance.DecItem(data.itemID, data.count);
                }
            }
            Singleton<MainPackage>.instance.UseCurrency(enhanceTb.costCurrencyCount, GameDef.EMoneyType.Gold);
        }

        return isSucceed;
    }
    /// <summary>
    /// Scratch lists reused by AddQuailtyAttri and cleared on each successful roll.
    /// </summary>
    private List<GameDef.EAttrType> m_quilty_key_list = new List<GameDef.EAttrType>();
    private List<int> m_quilty_value_list = new List<int>();
    /// <summary>
    /// Rolls against the current quality row in the same way as StrtengthEquip. On success quality
    /// rises by one, each base attribute is recomputed, the role's stored copy is updated and HP is
    /// reset. Failure only shows a bubble and plays the loss sound.
    /// </summary>
    public void AddQuailtyAttri(Equipment equipment)
    {
        data_EquipQuality curTb = null;
        data_EquipQuality preTb = null;

        curTb = data_EquipQualityManager.instance.Find((byte)equipment.quality);

        int number = UnityEngine.Random.Range(0, 100);
        if (number >= 100 - curTb.successRate / 100)
        {
            equipment.quality++;
            preTb = data_EquipQualityManager.instance.Find((byte)equipment.quality);

            // Keys and values are gathered first and applied in a second loop, so the attribute
            // collection is not changed while it is being enumerated.
            m_quilty_key_list.Clear();
            m_quilty_value_list.Clear();

            foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item in equipment.GetBaseAttribute)
            {
                Item.AttributsArrClass value = item.Value;

                m_quilty_key_list.Add(item.Key);

                // The stored value is divided by one plus the current row's rate to remove that
                // rate, then its whole part is scaled by the next row's rate. Rate 2000 and value
                // 120 give 100, and next rate 3000 gives 100 * 3000 / 10000 = 30, the value passed
                // to ResetAttribute.
                float v = curTb.proAddRate / 10000f;
                float basev = value.AttriValue / (1.0f + v);

                m_quilty_value_list.Add((int)basev * preTb.proAddRate / 10000);
            }

            for (int i = 0; i < m_quilty_key_list.Count; i++)
            {
                if (!equipment.GetBaseAttribute.ContainsKey(m_quilty_key_list[i]))
                {
                    continue;
                }

                equipment.ResetAttribute(m_quilty_key_list[i], m_quilty_value_list[i]);
            }
            Singleton<UserMgr>.instance.CurRole.ChangeEquipQuality(equipment.EquipmentId, equipment.quality,equipment);
            PlaySound(curTb.succeedSound);
            Singleton<ChallengeDataManage>.instance.ResetHp();
        }
        else
        {
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString("升品失败"));
            PlaySound(curTb.lossSound);
        }
    }

    /// <summary>
    /// Only the first cost row with a non-zero item ID counts. The method returns false with a
    /// bubble when that item is not in the bag, and otherwise returns whatever DecItem returns.
    /// When every row is blank, or the list is empty, it returns true without spending anything.
    /// </summary>
    public bool CheckWakeUp(Item item)
    {
        bool isSucceed = true;
        if (item == null)
        {
            return false;
        }
        if (item.table == null)
        {
            return false;
        }

        data_Equip equipTb = data_EquipManager.instance.Find(item.table.baseID);

        foreach (data_Equip.AwakenCostData data in equipTb.awakenCostLs.list)
        {
            if (data.itemID == 0)
            {
                isSucceed = false;
                continue;
            }
            isSucceed = true;
            Item info = Singleton<MainPackage>.instance.allItems.Find(value => value.table.baseID == data.itemID);
            if (info == null)
            {
                Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(56));
                return false;
            }
            else
            {
                return Singleton<MainPackage>.instance.DecItem(data.itemID, data.count);
            }
        }

        if (!isSucceed) return true;

        return true;
    }
    /// <summary>
    /// Applies only to equipment (mainType 2). It marks the item awakened, picks one buff group by
    /// weight, and replaces the item's buffs with that group, showing a bubble and sound per buff
    /// when showTips is set. With isUse the item is saved as worn and HP is reset. Otherwise the
    /// user's stored copy matching ID and index is updated, or the new proto is added.
    /// </summary>
    public void WakeUpEquip(Item item, bool isUse, bool showTips = true)
    {
        if (item.table.mainType != 2)
        {
            return;
        }

        Equipment equipment = item as Equipment;
        equipment.IsWake = true;
        equipment.Flg = true;

        data_Equip equipTb = data_EquipManager.instance.Find(equipment.EquipmentId);

        // The weight list is borrowed from a pool and released right after the pick; the returned
        // index points into the same buff group list order.
        List<int> weightList = GD.ResouceSystem.ListPool<int>.Get();
        foreach(data_Equip.BuffListData data in equipTb.buffListLs.list)
        {
            weightList.Add(data.weight);
        }

        int buffIndex = Utility.GetRandomWeight(weightList);
        GD.ResouceSystem.ListPool<int>.Release(weightList);

        // The proto is built before the buffs are replaced, so its old buff IDs are cleared before
        // the chosen group is written.
        ProtoBuf.EquipProto e = NewEquipProto(equipment);
        e.BuffList.Clear();
        equipment.WakeUpBuff.Clear();
        for (int i = 0; i < equipTb.buffListLs.list[buffIndex].buffIDLs.list.Count; i++)
        {
            uint buffID = equipTb.buffListLs.list[buffIndex].buffIDLs.list[i];
            e.BuffList.Add(buffID);
            BuffBase buffTb = BuffBaseManager.instance.Find(buffID);
            if (buffTb != null && showTips)
            {
                Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(60, Utility.GetWordString(buffTb.describeIndex)));
                PlaySound(equipTb.succeedSound);

            }
            else if (buffTb == null)
            {
                SingletonMonoBehavior<Logger>.instance.Error(string.Format("找不到Buff配置：{0}",buffID));
            }
        }
        // The item takes the proto's buff list, so item and proto carry the same IDs.
        equipment.WakeUpBuff = e.BuffList;
        if (isUse)
        {
            if (Global.GameMode == EGameMode.ArenaMode)
            {
                equipment.WayType = Item.GetWayType.ArenaWay;
            }
            SaveCurCloakEquip(equipment);
            Singleton<ChallengeDataManage>.instance.ResetHp();
        }
        else
        {
            ProtoBuf.EquipProto oldEquip = Singleton<UserMgr>.instance.CurrentUser.EquipList.Find(value => value.EquipId == e.EquipId && value.Index.Equals(e.Index));
            if (oldEquip == null)
            {
                Singleton<UserMgr>.instance.CurrentUser.AddEquip(e);
            }
            else
            {
                oldEquip.BuffList.Clear();
                for (int i = 0; i < equipment.WakeUpBuff.Count; i++)
                {
                    oldEquip.BuffList.Add(equipment.WakeUpBuff[i]);
                }
                oldEquip.IsWake = true;
            }
        }
    }

    /// <summary>
    /// Only awakened equipment may be decomposed; other item kinds return false.
    /// </summary>
    public bool CheckDecompose(Item item)
    {     
        if (item.table.mainType != 2)
        {
            return false;
        }
        Equipment equipment = item as Equipment;

        return equipment.IsWake;
    }

    /// <summary>
    /// Grants each decompose award, then removes the item from the bag and the user's list. If the
    /// current role was wearing it, the role's slot record is replaced by a new starting item for
    /// that slot with a fresh index.
    /// </summary>
    public void DoDecEquip(Item m_cur_item)
    {
        Equipment equipment = m_cur_item as Equipment;
        data_Equip equipTb = data_EquipManager.instance.Find(equipment.EquipmentId);
        Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(62,Singleton<MainPackage>.instance.GetItemColorName(equipment.table,equipment.quality)));

        for (int i = 0; i < equipTb.decomposeLs.list.Count; i++)
        {
            Singleton<AwardManage>.instance.GetAward(equipTb.decomposeLs.list[i], false);
        }

        Singleton<MainPackage>.instance.RemoveItems(equipment);
        Singleton<UserMgr>.instance.CurrentUser.RemoveEquip(equipment.EquipmentId, equipment.EquipIndex);

        if (Singleton<UserMgr>.instance.CurRole.IsCurEquip(equipment.EquipmentId, equipment.EquipIndex))
        {
            data_RoleBase role = data_RoleBaseManager.instance.Find(Singleton<UserMgr>.instance.CurRole.RoleID);

            if (role == null)
            {
                SingletonMonoBehavior<Logger>.instance.Error("找不到角色ID ：{0}!", Singleton<UserMgr>.instance.CurRole.RoleID);
                return;
            }

            if (equipment.equipType == 1)
            {
                equipment = new Equipment(role.initEquipIDDt.weaponID);
            }
            else
            {
                equipment = new Equipment(role.initEquipIDDt.cloakID);
            }

            equipment.EquipIndex = Utility.GetTimeStamp();

            Singleton<UserMgr>.instance.CurRole.ChangeCurEquip(NewEquipProto(equipment),(uint)equipment.equipType);
        }
    }

    /// <summary>
    /// Sums one attribute over both worn slots, counting the base value and the enhance bonus for
    /// each item that has it.
    /// </summary>
    public float GetCurEquipAttri(GameDef.EAttrType type)
    {
        return GetCurEquipAttri(type, CurWeaponEquip, CurCloakEquip);
    }

    /// <summary>
    /// Same sum, but with equip standing in for the worn item of its slot: type 1 replaces the
    /// weapon and any other type the cloak. A null item adds nothing.
    /// </summary>
    public float GetCurEquipAttri(GameDef.EAttrType type,Equipment equip,int equipType)
    {
        if (equipType == 1)
        {
            return GetCurEquipAttri(type, equip, CurCloakEquip);
        }
        else
        {
            return GetCurEquipAttri(type, CurWeaponEquip, equip);
        }
    }

    private float GetCurEquipAttri(GameDef.EAttrType type, Equipment weaponEquip, Equipment cloakEquip)
    {
        float totalvalue = 0;
        if (weaponEquip != null)
        foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item in weaponEquip.GetBaseAttribute)
        {
            if (item.Key == type)
            {
                Item.AttributsArrClass value = item.Value;
                totalvalue += value.AttriValue;
                totalvalue += GetStrengthenAttri(weaponEquip, type);
             
            }
        }
        if (cloakEquip != null)
        foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item in cloakEquip.GetBaseAttribute)
        {
            if (item.Key == type)
            {
                Item.AttributsArrClass value = item.Value;
                totalvalue += value.AttriValue;
                totalvalue += GetStrengthenAttri(cloakEquip, type);
            }
        }

        return totalvalue;
    }
    #region 装备觉醒Buff
    public float AddAllEquipBuffAttri(GameDef.EAttrType attrType, float value)
    {
        return AddAllEquipBuffAttri(attrType, CurWeaponEquip, CurCloakEquip, value);
    }

    /// <summary>
    /// Substitutes equip into its slot as GetCurEquipAttri does; value is the amount that percent
    /// bonuses are taken from.
    /// </summary>
    public float AddAllEquipBuffAttri(GameDef.EAttrType attrType, Equipment equip, int equipType, float value)
    {
        if (equipType == 1)
        {
            return AddAllEquipBuffAttri(attrType,equip, CurCloakEquip, value);
        }
        else
        {
            return AddAllEquipBuffAttri(attrType,CurWeaponEquip, equip, value);
        }
    }

    private float AddAllEquipBuffAttri(GameDef.EAttrType type, Equipment weaponEquip, Equipment cloakEquip,float value)
    {
        float attriValue = 0;

        attriValue += GetBuffAttri(cloakEquip, type, value);

        attriValue += GetBuffAttri(weaponEquip, type, value);

        return attriValue;
    }

    /// <summary>
    /// Sums stat bonuses from the start functions of an awakened item's buffs; unawakened or null
    /// items give 0. Each entry is read as "name(a, b, c, d)": the text after '(' loses its last
    /// character and is split on commas and spaces. Field 0 is the attribute type, field 2 above 0
    /// marks a percent, field 3 is the amount, and field 1 is not used. For "F(5, 0, 1, 10)" with
    /// value 400, attribute 5 gains 400 * 10 * 0.01 = 40; with field 2 at 0 it gains a flat 10.
    /// </summary>
    private float GetBuffAttri(Equipment equip, GameDef.EAttrType attrType, float value)
    {
        float attriValue = 0;
        BuffBase buffTb = null;
        Role role = null;
        if (equip != null && equip.IsWake)
        {
            foreach (uint item in equip.WakeUpBuff)
            {
                buffTb = BuffBaseManager.instance.Find(item);

                if (buffTb != null)
                {
                    foreach (string functionStr in buffTb.startFunctionLs.list)
                    {
                        string[] temp = functionStr.Split('(');
                        string str = temp[1];
                        str = str.Remove(str.Length - 1);
                        string[] valueArray = str.Split(", ".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

                        GameDef.EAttrType type = (GameDef.EAttrType)int.Parse(valueArray[0]);
                        bool isPercent = int.Parse(valueArray[2]) > 0;
                        int funValue = int.Parse(valueArray[3]);

                        if (type == attrType)
                        {
                            role = Singleton<UserMgr>.instance.CurRole;
                            float addValue = isPercent ? value * funValue * 0.01f : funValue;
                            attriValue += addValue;
                        }
                    }
                }
            }
        }

        return attriValue;
    }
    #endregion

    /// <summary>
    /// Looks up the enhance row for this item's slot at the role's current strength level and sums
    /// the bonus for the matching attribute.
    /// </summary>
    public float GetStrengthenAttri(Equipment equip, GameDef.EAttrType attrType)
    {
        float attriValue = 0;

        int enhanceLevel = 0;
        if (equip.equipType == 1)
        {
            enhanceLevel = Singleton<UserMgr>.instance.CurRole.WeaponStrengthLevel;
        }
        else
        {
            enhanceLevel = Singleton<UserMgr>.instance.CurRole.CloakStrengthLevel;
        }

        data_EquipEnhance enhanceTb = GetEquipEnhanceTable(equip.equipType, enhanceLevel, equip.table.role);
        if (enhanceTb == null)
        {
            return attriValue;
        }


        foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> item in equip.GetBaseAttribute)
        {
            if (item.Key == attrType)
            {
                Item.AttributsArrClass value = item.Value;
                // Same floor rule as AddEquipStrengthAttr. A missing enhance row adds nothing.
                attriValue += Math.Max((int)enhanceTb.level, value.AttriValue * enhanceTb.proAddRate / 10000);
            }
        }

        return attriValue;
    }

    /// <summary>
    /// Restores arena slots and bag from challenge data. A missing slot proto keeps that slot as it
    /// was; every listed item is added to the bag, which is then sorted.
    /// </summary>
    public void InitArenaEquip(ProtoBuf.ChallengeEquipData data)
    {
        Equipment equip;

        if(data.CurWeaponEquip != null)
        {
            equip = NewEquip(data.CurWeaponEquip);
            Singleton<EquipPackage>.instance.CurWeaponEquip = equip;
        }
        if (data.CurCloakEquip != null)
        {
            equip = NewEquip(data.CurCloakEquip);
            Singleton<EquipPackage>.instance.CurCloakEquip = equip;
        }
        for (int i = 0; i < data.EquipInfos.Count; i++)
        {
            ProtoBuf.EquipProto ep = data.EquipInfos[i];
            equip = NewEquip(ep);
            Singleton<MainPackage>.instance.AddItems(equip);
        }
        Singleton<MainPackage>.instance.Sort();
    }

    /// <summary>
    /// A null slot leaves that field of data unchanged.
    /// </summary>
    public void SaveArenaEquip(ProtoBuf.ChallengeEquipData data)
    {
        if (CurWeaponEquip != null)
        {
            data.CurWeaponEquip = NewEquipProto(CurWeaponEquip);
        }
        if (Singleton<EquipPackage>.instance.CurCloakEquip != null)
        {
            data.CurCloakEquip = NewEquipProto(CurCloakEquip);
        }
    }

    /// <summary>
    /// Rebuilds the slots from the role regardless of the last role ID, then clears arena items
    /// from the bag.
    /// </summary>
    public void ResetArenaEquip(Role role)
    {
        SetRoleCurEquip(role);
        ClearItem();
    }

    /// <summary>
    /// Walks the bag backward because items are removed while looping. Unawakened equipment leaves
    /// the bag only, and awakened equipment that is currently worn also leaves the user's list.
    /// Other items stay. Both slots must be set, since CheckEquipIsUse reads them.
    /// </summary>
    public void ClearItem()
    {
        Item item;
        Equipment equip;
        for (int i = Singleton<MainPackage>.instance.allItems.Count - 1; i >= 0; i--)
        {
            item = Singleton<MainPackage>.instance.allItems[i];
            if (item.table.mainType != 2)
            {
                continue;
            }
            equip = item as Equipment;
            if (!equip.IsWake)
            {
                Singleton<MainPackage>.instance.RemoveItems(equip);
            }
            else
            {
                if (CheckEquipIsUse(equip))
                {
                    Singleton<MainPackage>.instance.RemoveItems(equip);
                    Singleton<UserMgr>.instance.CurrentUser.RemoveEquip(equip.EquipmentId, equip.EquipIndex);
                }
            }
        }
    }

    /// <summary>
    /// An item counts as worn when both its ID and its index match a slot.
    /// </summary>
    public bool CheckEquipIsUse(Equipment ep)
    {
        if (ep.EquipIndex.Equals(CurWeaponEquip.EquipIndex) &&
            ep.EquipmentId == CurWeaponEquip.EquipmentId)
        {
            return true;
        }
        if (ep.EquipIndex.Equals(CurCloakEquip.EquipIndex) &&
            ep.EquipmentId == CurCloakEquip.EquipmentId)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Puts every side-list item back into the bag.
    /// </summary>
    public void InitStoryEquip()
    {
        for (int i = 0; i < m_no_wake_equip_list.Count; i++)
        {
            Singleton<MainPackage>.instance.AddItems(m_no_wake_equip_list[i]);
        }
    }

    /// <summary>
    /// Walks the bag backward and removes unawakened story-way items, leaving anything with
    /// mainType 1 alone.
    /// </summary>
    public void ResetStoryEquip()
    {
        Item item = null;
        for (int i = Singleton<MainPackage>.instance.allItems.Count - 1; i >= 0; i--)
        {
            item = Singleton<MainPackage>.instance.allItems[i];
            if (item.table.mainType == 1)
            {
                continue;
            }
            if (!item.IsWake && item.WayType == Item.GetWayType.StoryWay)
            {
                Singleton<MainPackage>.instance.RemoveItems(item);
            }
        }
    }

    /// <summary>
    /// Empties the side list, drops unawakened records from the user's list and resets the way type
    /// of awakened ones to 0, then removes the matching items from the bag.
    /// </summary>
    public void ClearStoryEquip()
    {
        m_no_wake_equip_list.Clear();
        ProtoBuf.EquipProto cep = null;
        for (int i = Singleton<UserMgr>.instance.CurrentUser.EquipList.Count - 1; i >= 0; i--)
        {
            cep = Singleton<UserMgr>.instance.CurrentUser.EquipList[i];
            if (!cep.IsWake)
            {
                Singleton<UserMgr>.instance.CurrentUser.RemoveEquip(cep.EquipId, cep.Index);
            }
            else
            {
                cep.WayType = 0;
            }   
        }
        ResetStoryEquip();
    }

    /// <summary>
    /// Keeps awakened worn items from a story role: each one's way type is reset to 0 and it is
    /// added to the bag and to the user's list. Unawakened worn items are not carried over.
    /// </summary>
    public void SaveStoryEquip(ProtoBuf.RoleProto proto)
    {
        ProtoBuf.EquipProto equip = null;
        for (int i = 0; i < proto.curEquipList.Count; i++)
        {
            equip = proto.curEquipList[i].equip;
            if (equip.IsWake)
            {
                Debug.Log("觉醒装备ID：：" + equip.EquipId);
                equip.WayType = 0;
                Singleton<MainPackage>.instance.AddItems(NewEquip(equip));
                Singleton<UserMgr>.instance.CurrentUser.AddEquip(equip);
            }
        }
    }

    /// <summary>
    /// Reads positions 1 and 12 of the story role's saved attribute array as the current max HP and
    /// remaining HP, then calls CheckLessHP. Without a saved proto both stay 0, so the swap passes
    /// only when the new item raises max HP. The updated values stay local.
    /// </summary>
    private bool CheckCanChangeEquip(Equipment curEquip, Equipment changeEquip, int equipType)
    {
        float curMaxHp = 0.0f;
        float lessHp = 0.0f;

        ProtoBuf.RoleProto prota = Singleton<StoryManager>.instance.GetActiveRoleProto((int)Singleton<UserMgr>.instance.CurRole.RoleID);

        if (prota != null)
        {
            curMaxHp = prota.AttrArray[1];
            lessHp = prota.AttrArray[12];
        }

        return CheckLessHP(curEquip, changeEquip, changeEquip.equipType, ref lessHp, ref curMaxHp);
    }
    /// <summary>
    /// Empty sound names are skipped.
    /// </summary>
    private void PlaySound(string soundStr)
    {
        if (!soundStr.Equals(string.Empty))
        {
            FMOD_StudioSystem.instance.PlayOneShot(soundStr, Vector3.zero);
        }
    }
}
