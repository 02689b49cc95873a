/*
 * Wraps one player's saved UserDataProto. Gold, currency, battle and rate counts, max wins,
 * language and control type are cached in fields: InitData copies them in from the proto and
 * SaveUserData copies them back, so edits to those properties reach the proto only after
 * SaveUserData. Shop, race, equipment, item and strength data read and write the proto directly.
 * The parameterless constructor leaves the proto null, and InitData must run before the shop or
 * race members because it creates those sections when they are missing.
 */
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

public class User
{
    private string _userID = string.Empty;
    private ProtoBuf.UserDataProto _userDataProto;

    private uint _gold;
    private int _contolType;
    private int _maxWinTimes;

    private int _languageType;
    private int _battleTimes;
    private int _rateTimes;

    private RaceProto _raceProto;
    private uint _currency;

    public User()
    {
    }

    public User(UserDataProto userData)
    {
        _userDataProto = userData;
    }

    public UserDataProto UserData
    {
        get { return _userDataProto; }
    }

    public List<GameCenterProto> GameCenterList
    {
        get { return _userDataProto.GameCenterList; }
    }

    public List<KTplayProto> KTPlayerList
    {
        get { return _userDataProto.KTplayList; }
    }

    public List<EquipProto> EquipList
    {
        get { return _userDataProto.EquipList; }
    }

    public List<ItemProto> ItemList
    {
        get { return _userDataProto.ItemList; }
    }
    public uint Gold
    {
        get { return _gold; }
        set { _gold = value; }
    }

    public uint Currency
    {
        get { return _currency; }
        set { _currency = value; }
    }

    /// <summary>
    /// Reads and writes the proto's RaceData directly. This relies on InitData having created one
    /// when the saved data had none.
    /// </summary>
    public int RacePoints
    {
        get { return _userDataProto.RaceData.Points; }
        set { _userDataProto.RaceData.Points = value; }
    }

    public RaceProto RaceData
    {
        get { return _userDataProto.RaceData; }
    }

    public InputMgr.EControlType ControlType
    {
        // Stored as an int, the same form InitData reads and SaveUserData writes.
        get { return (InputMgr.EControlType)_contolType; }
        set { _contolType = (int)value; }
    }

    public int BattleTimes
    {
        get { return _battleTimes; }
        set { _battleTimes = value; }
    }

    public int RateTimes
    {
        get { return _rateTimes; }
        set { _rateTimes = value; }
    }

    public int MaxWinTimes
    {
        get { return _maxWinTimes; }
        set { _maxWinTimes = value; }
    }

    public int LanguageType
    {
        get { return _languageType; }
        set { _languageType = value; }
    }

    public int RefreshShopNum
    {
        get { return _userDataProto.ShopData.RefreshNum; }
        set { _userDataProto.ShopData.RefreshNum = value; }
    }

    public string ShopOverTimes
    {
        get { return _userDataProto.ShopData.OverTimes; }
        set { _userDataProto.ShopData.OverTimes = value; }
    }

    public List<ShopItemProto> ShopItemData
    {
        get { return _userDataProto.ShopData.ItemList; }
    }

    public List<RaceItemProto> ShopRaceData
    {
        get { return _userDataProto.ShopData.RaceList; }
    }

    public List<RaceItemProto> ShopSoldierData
    {
        get { return _userDataProto.ShopData.SoldierList; }
    }

    public List<RaceItemProto> ShopGoldData
    {
        get { return _userDataProto.ShopData.GoldList; }
    }

    public string ItemShopRefreshDate
    {
        get { return _userDataProto.ShopData.RefreshDate; }
        set { _userDataProto.ShopData.RefreshDate = value; }
    }

    /// <summary>
    /// Only item_shop clears anything; every other shop type is a no-op.
    /// </summary>
    public void ClearShopData(ShopManager.ShopType type)
    {
        if (type == ShopManager.ShopType.item_shop)
        {
            _userDataProto.ShopData.ItemList.Clear();
        }
    }


    /// <summary>
    /// Matches on both equip id and index, so copies of the same equip id are told apart. Only the
    /// first match is removed, and a missing pair is ignored.
    /// </summary>
    public void RemoveEquip(uint equipID, string index)
    {
        EquipProto proto = _userDataProto.EquipList.Find(delegate (EquipProto value)
         {
             return value.EquipId == equipID && value.Index.Equals(index);
         });
        if (proto != null)
        {
            _userDataProto.EquipList.Remove(proto);
        }
    }

    /// <summary>
    /// Skips the add when an entry with the same id and index exists, so each pair is stored at
    /// most once.
    /// </summary>
    public void AddEquip(EquipProto equip)
    {
        EquipProto proto = _userDataProto.EquipList.Find(delegate (EquipProto value)
         {
             return value.EquipId == equip.EquipId && value.Index.Equals(equip.Index);
         });
        if (proto == null)
        {
            _userDataProto.EquipList.Add(equip);
        }
    }


    /// <summary>
    /// Creates an entry with default levels only for a new group; repeat calls for the same group
    /// change nothing.
    /// </summary>
    public void AddStrengthInfo(uint groupId)
    {
        StrengthProto proto = GetStrengthProto(groupId);
        if (proto == null)
        {
            proto = new StrengthProto();
            proto.strengthGroup = groupId;
            _userDataProto.StrengthList.Add(proto);
        }
    }

    private StrengthProto GetStrengthProto(uint groupId)
    {
        StrengthProto proto = _userDataProto.StrengthList.Find(delegate (StrengthProto value)
        {
            return value.strengthGroup == groupId;
        });
        return proto;
    }

    /// <summary>
    /// When the group has no entry, the ref arguments keep the caller's values, so whatever is
    /// passed in acts as the default.
    /// </summary>
    public void GetStrengthLevel(uint groupId, ref int weaponLv, ref int cloakLv)
    {
        StrengthProto proto = GetStrengthProto(groupId);
        if (proto != null)
        {
            weaponLv = proto.WeaponLevel;
            cloakLv = proto.CloakLevel;
        }
    }

    /// <summary>
    /// Does nothing for an unknown group, so AddStrengthInfo has to create the entry first.
    /// </summary>
    public void SetStrengthLevel(uint groupId, int weaponLv, int cloakLv)
    {
        StrengthProto proto = GetStrengthProto(groupId);
        if (proto != null)
        {
            proto.WeaponLevel = weaponLv;
            proto.CloakLevel = cloakLv;
        }
    }


    public void InitData()
    {
        _userID = _userDataProto.UserID;
        _battleTimes = _userDataProto.BattleTimes;
        _rateTimes = _userDataProto.RateTimes;
        _gold = _userDataProto.Gold;
        _maxWinTimes = _userDataProto.MaxWinTimes;
        _languageType = _userDataProto.LanguageType;
        _contolType = _userDataProto.ContolType;
        // Creates any missing shop or race section here so that later accessors can dereference
        // it.
        if (_userDataProto.ShopData == null)
        {
            _userDataProto.ShopData = new ShopProto();
        }
        if (_userDataProto.RaceData == null)
        {
            _raceProto = new RaceProto();
            _raceProto.Points = 0;
            _raceProto.Rank = 16;
            _raceProto.FightInfo.Clear();
            _userDataProto.RaceData = _raceProto;
        }
        _currency = _userDataProto.Currency;
    }

    /// <summary>
    /// Resets only the proto; the cached fields keep their values, and a following SaveUserData
    /// copies them back. ShopData stays null until InitData runs again.
    /// </summary>
    public void ClearData()
    {
        _userDataProto.Gold = 0;
        _userDataProto.BattleTimes = 0;
        _userDataProto.RateTimes = 0;
        _userDataProto.RoleList.Clear();
        _userDataProto.MaxWinTimes = 0;
        _userDataProto.ItemList.Clear();
        _userDataProto.EquipList.Clear();
        _userDataProto.BattleTimes = 0;
        _userDataProto.KTplayList.Clear();
        _userDataProto.LanguageType = 0;
        _userDataProto.sceneUnlockData = null;
        _userDataProto.ChallengeModeleData = null;
        _userDataProto.GameCenterList.Clear();
        _userDataProto.ShopData = null;
        _userDataProto.StrengthList.Clear();
    }

    /// <summary>
    /// Must run before the proto is serialized, or edits made through the cached properties are
    /// lost.
    /// </summary>
    public void SaveUserData()
    {
        _userDataProto.Gold = _gold;
        _userDataProto.MaxWinTimes = _maxWinTimes;
        _userDataProto.LanguageType = _languageType;
        _userDataProto.ContolType = _contolType;
        _userDataProto.BattleTimes = _battleTimes;
        _userDataProto.RateTimes = _rateTimes;
        _userDataProto.MaxWinTimes = _maxWinTimes;
        _userDataProto.Currency = _currency;
    }
}
