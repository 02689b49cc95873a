/*
 * Singleton that owns the current User and the UserDataProto behind it, which are one and the same
 * after CreateUser. CreateUser loads the saved proto or starts a new one, initializes it, hands
 * items and equipment to MainPackage and EquipPackage, and writes it straight back. Scene unlocks,
 * box pickups, notice counters and the role list all change that proto in place. SaveUserData
 * syncs the cached fields and writes the file. Every other method assumes CreateUser has already
 * run.
 */
using System.Collections.Generic;
using ProtoBuf;
using GD.ResouceSystem;

public class UserMgr : Singleton<UserMgr>
{
    public readonly string DATAFILENAME = "user_data.tbl";
    public readonly string DATAFILENAME_TF = "user_data_TF.tbl";
    private User _currentUser;
    private Role _role;
    private UserDataProto _userData;
    private int _preSelectRoleId;

    public User CurrentUser
    {
        get { return _currentUser; }
    }

    public void CreateUser(string userID)
    {
        _role = new Role();
        _userData = ResourceCenter.instance.LoadSavedProtoFile<UserDataProto>(DATAFILENAME);
        if (_userData == null)
            _userData = new UserDataProto();
        User user = new User(_userData);
        // The given id replaces whatever id the saved file held, before InitData copies it.
        _userData.UserID = userID;
        user.InitData();
        _currentUser = user;
        Singleton<MainPackage>.instance.LoadItem(_userData.ItemList);
        Singleton<EquipPackage>.instance.LoadLocalProtoData(_userData.EquipList);
        SaveUserData();
    }

    /// <summary>
    /// Keeps one SceneInfo per group. A higher difficulty raises the group's unlock and is appended
    /// to its passed list, while an equal or lower one is ignored. Example: group 2 at difficulty
    /// 3, then (2,5) unlocks 5, then (2,4) changes nothing.
    /// </summary>
    public void SaveSceneUnlock(int groupId, int diffId)
    {
        if (GetSceneUnlockData() == null)
        {
            SceneUnlockData data = new SceneUnlockData();
            var info = new SceneInfo();
            info.unlockGroupId = groupId;
            info.unlockDifficulId = diffId;
            info.passDifficulIds.Add(diffId);
            data.sceneInfos.Add(info);
            _currentUser.UserData.sceneUnlockData = data;
        }
        else
        {
            SceneInfo info = GetSceneUnlockData().sceneInfos.Find(delegate (SceneInfo data)
            {
                return data.unlockGroupId == groupId;
            });
            if (info != null)
            {
                if (info.unlockDifficulId < diffId)
                {
                    info.unlockDifficulId = diffId;
                    info.passDifficulIds.Add(diffId);
                }
            }
            else
            {
                info = new SceneInfo();
                info.unlockGroupId = groupId;
                info.unlockDifficulId = diffId;
                info.passDifficulIds.Add(diffId);
                GetSceneUnlockData().sceneInfos.Add(info);
            }
        }
    }

    public SceneUnlockData GetSceneUnlockData()
    {
        return _currentUser.UserData.sceneUnlockData;
    }

    /// <summary>
    /// Records a box only for a group already present in the unlock data, and the unlock data
    /// itself must exist.
    /// </summary>
    public void SaveGetBox(int groupId, int boxIndex)
    {
        SceneInfo info = GetSceneUnlockData().sceneInfos.Find(delegate (SceneInfo data)
        {
            return data.unlockGroupId == groupId;
        });
        if (info != null)
        {
            info.getBoxIds.Add(boxIndex);
        }
    }

    public KTplayProto GetKTplayData(NoticeMgr.EnoticeType type)
    {
        KTplayProto kTplayProto = null;
        // There is no break, so when entries share a key the last one is returned; null when none
        // match.
        foreach (KTplayProto proto in _currentUser.KTPlayerList)
        {
            if ((int)type == proto.FunKey)
            {
                kTplayProto = proto;
            }
        }

        return kTplayProto;
    }

    /// <summary>
    /// Acts on the first match only, restarting its count at 1 with the current time and saving.
    /// With no match, nothing is saved.
    /// </summary>
    public void ResetKTplayData(NoticeMgr.EnoticeType type)
    {
        foreach (KTplayProto proto in _currentUser.KTPlayerList)
        {
            if ((int)type == proto.FunKey)
            {
                proto.Times = 1;
                proto.DateTime = Utility.ConvertDateTimeInt().ToString();
                SaveUserData();
                break;
            }
        }
    }

    /// <summary>
    /// Appends without checking for an existing entry with the same key.
    /// </summary>
    public void InitKTplayData(NoticeMgr.EnoticeType type)
    {
        KTplayProto proto = new KTplayProto();
        proto.FunKey = (int)type;
        proto.Times = 1;
        proto.DateTime = Utility.ConvertDateTimeInt().ToString();
        _currentUser.KTPlayerList.Add(proto);
        SaveUserData();
    }

    public void UpdateKTplayData(NoticeMgr.EnoticeType type)
    {
        foreach (KTplayProto proto in _currentUser.KTPlayerList)
        {
            if ((int)type == proto.FunKey)
            {
                proto.Times++;
                proto.DateTime = Utility.ConvertDateTimeInt().ToString();
                SaveUserData();
                break;
            }
        }
    }

    public uint BattleRoleID
    {
        get { return _userData.BattleRoleID; }
        set { _userData.BattleRoleID = value; }
    }

    private List<RoleProto> RoleList
    {
        get { return _userData.RoleList; }
    }

    public void DoSetDefaultBattleRoleID()
    {
        uint battleRoleId = 0;
        // Falls back to the global setup's initial role when the stored id is 0, equals the guide
        // character, or is above 200000.
        if (BattleRoleID == 0 ||
            Singleton<GameSetupXmlClass>.instance.select.guideCharacterID == (int)BattleRoleID ||
            BattleRoleID > 200000)
        {
            battleRoleId = data_GlobalSetupManager.instance.Find(0).initRoleID;
        }
        else
        {
            battleRoleId = BattleRoleID;
        }
        Singleton<UserMgr>.instance.SelectedBattleRole(battleRoleId);
    }

    public RoleProto GetUnLockRole(uint roleID)
    {
        RoleProto proto = RoleList.Find(delegate (RoleProto value)
        {
            return value.roleID == roleID;
        });
        return proto;
    }


    uint _preBattleRoleId;
    Role _cur_role;
    Role _select_role;
    Role _battle_role;

    public Role CurRole
    {
        get { return _cur_role; }
    }

    /// <summary>
    /// defaultAdd ensures the RoleProto exists before lookup. isSetBattleRole chooses which cached
    /// Role is refreshed and whether the id is stored; both paths make that Role current.
    /// </summary>
    public void SelectedBattleRole(uint roleID, bool isSetBattleRole = true, bool defaultAdd = true)
    {
        if (defaultAdd)
        {
            AddRole(roleID);
        }
        if (isSetBattleRole)
        {
            BattleRoleID = roleID;
            SelectedBattleRole(roleID, ref _battle_role);
        }
        else
        {
            SelectedBattleRole(roleID, ref _select_role);
        }
        //装备的初始化决定了英雄的初始化，需要先初始化角色，再把装备设置上去
        if(_cur_role.CurrentSelectRole!=null)
        {
            Singleton<EquipPackage>.instance.SetRoleEuquip(_cur_role);
        }
        Singleton<MainPackage>.instance.Sort();
    }

    private void SelectedBattleRole(uint roleID, ref Role role)
    {
        // Created once per slot and reused, so ResetRoleBase refreshes it for the new id.
        // CurrentSelectRole is null when the role isn't in the list.
        if (role == null)
            role = new Role(roleID);
        role.CurrentSelectRole = GetUnLockRole(roleID);
        role.ResetRoleBase(roleID);
        _cur_role = role;
    }

    /// <summary>
    /// Returns the existing proto if there is one. Otherwise it builds one with a CurEquipProto per
    /// EquipType value, filled by InitDefaultEquip, sets its attributes and appends it.
    /// </summary>
    public RoleProto AddRole(uint roleID)
    {
        RoleProto proto = GetUnLockRole(roleID);
        if (proto == null)
        {
            proto = new RoleProto();
            proto.roleID = roleID;
            int[] values = System.Enum.GetValues(typeof(EquipPackage.EquipType)) as int[];
            for (int i = 0; i < values.Length; i++)
            {
                CurEquipProto d = new CurEquipProto();
                d.equipType = (uint)values[i];
                d.equip = Singleton<EquipPackage>.instance.InitDefaultEquip(roleID, values[i]);

                proto.curEquipList.Add(d);
            }
            _role.InitCharacterAttr(roleID, proto);
            RoleList.Add(proto);
            return proto;
        }
        return proto;
    }

    public void RemoveRole(uint roleID, bool addEuqip = false)
    {
        RoleProto proto = GetUnLockRole(roleID);
        if (addEuqip)
        {
            Singleton<EquipPackage>.instance.SaveStoryEquip(proto);
        }
        if (proto != null)
        {
            RoleList.Remove(proto);
        }
    }

    /// <summary>
    /// Writes nothing before CreateUser. The file name is the one CreateUser loads.
    /// </summary>
    public void SaveUserData()
    {
        if (_currentUser == null)
        {
            return;
        }
        _currentUser.SaveUserData();
        string path = string.Empty;
        path = UnityEngine.Application.persistentDataPath + "/" + DATAFILENAME;
        Utility.SaveProtoFile<UserDataProto>(path, true, _currentUser.UserData);
    }
}
