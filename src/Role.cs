/*
 * Holds the selected role's proto data and role table row, and exposes its attribute array, worn
 * equipment and weapon and cloak enhancement levels. _curSelectRoleData must be set, through
 * InitCharacterAttr or CurrentSelectRole, before attribute or equipment access, and
 * InitCharacterAttr also sizes the attribute array. Equipment methods scan CurEquipList and edit
 * matching entries in place. ResetRoleBase loads the enhancement levels from the current user, and
 * SetRoleStrengthLevel writes them back under the same enhance type.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
public class Role {

    private ProtoBuf.RoleProto _curSelectRoleData;
    //当前选择的角色信息
    public ProtoBuf.RoleProto CurrentSelectRole
    {
        get { return _curSelectRoleData; }
        set { _curSelectRoleData = value; }
    }

    private ProtoBuf.EquipProto _curWeapon;
    private ProtoBuf.EquipProto _curCloak;

    private uint _role_id; //角色的ID 即:main.bin的t_achievement_role挑战英雄
    public uint RoleID { get { return _role_id; } }

    private data_RoleBase _role_table; //角色表信息（含初始属性设置等信息）
    public data_RoleBase getRoleBase { get { return _role_table; } }

	//创建脚本对象，初始化脚本和引用角色信息及初始属性等
	public Role()
	{
	}

    //创建脚本对象，初始化脚本和引用角色信息及初始属性等
    public Role(uint roleID)
    {
        _role_id = roleID;
        _role_table = data_RoleBaseManager.instance.Find(_role_id);       
    }

    /// <summary>
    /// Besides reloading the row, this registers the role's enhance type with the user and copies
    /// its stored weapon and cloak levels into the fields behind WeaponStrengthLevel and
    /// CloakStrengthLevel.
    /// </summary>
    public void ResetRoleBase(uint roleID) {
        _role_id = roleID;
        _role_table = data_RoleBaseManager.instance.Find(_role_id);

        Singleton<UserMgr>.instance.CurrentUser.AddStrengthInfo(_role_table.enhamceType);
        Singleton<UserMgr>.instance.CurrentUser.GetStrengthLevel(_role_table.enhamceType, ref _weapon_strength_level, ref _cloak_strength_level);
    }




    //根据品质装备改变
    public void ChangeEquipQuality(uint equipID, int quality,Equipment equipment)
    {
        ProtoBuf.CurEquipProto cep;
        int i = 0;
        // For each slot holding equipID, sets the quality and walks the equipment's base
        // attributes in dictionary order alongside typeValues by position i. A value is copied
        // only where the types at the same position match, so typeValues needs at least as many
        // entries as there are base attributes.
        for (int j = 0; j < CurEquipList.Count; j++)
        {
            cep = CurEquipList[j];
            i = 0;
            if (cep.equip != null && cep.equip.EquipId == equipID)
            {
                cep.equip.quality = quality;
                foreach (KeyValuePair<GameDef.EAttrType, Item.AttributsArrClass> att in equipment.GetBaseAttribute) 
                {
                    Item.AttributsArrClass aac = att.Value;
                        if (cep.equip.typeValues[i].type == (int)att.Key)
                        {
                            cep.equip.typeValues[i].value = aac.AttriValue;
                        }
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Resets WayType to 0 on every slot holding equipID.
    /// </summary>
    public void ChangeEquipWay(uint equipID) {
        ProtoBuf.CurEquipProto cep;
        for (int j = 0; j < CurEquipList.Count; j++)
        {
            cep = CurEquipList[j];
            if (cep.equip != null && cep.equip.EquipId == equipID)
            {
                cep.equip.WayType = 0;
            }
        }
    }

    public bool IsCurEquip(uint equipID, string equipIndex)
    {
        // Matches on both the equipment id and its Index string, so two copies with the same id
        // are told apart.
        ProtoBuf.CurEquipProto cep;
        for (int j = 0; j < CurEquipList.Count; j++)
        {
            cep = CurEquipList[j];
            if (cep.equip != null && cep.equip.EquipId == equipID && cep.equip.Index.Equals(equipIndex))
            {
                return true;
            }
        }
        return false;
    }

    //改变装备
    public void ChangeCurEquip(ProtoBuf.EquipProto ep, uint equip_type)
    {
        // Every slot whose equipType equals equip_type receives ep, and other slots are untouched;
        // a null ep empties the matching slots.
        ProtoBuf.CurEquipProto cep;
        for (int i = 0; i < CurEquipList.Count; i++ )
        {
            cep = CurEquipList[i];
            if (cep.equipType == equip_type)
            {
                cep.equip = null;
                cep.equip = ep;
            }
        }
    }

   
    //由装备保存角色当前装备强化级别
    public void SetRoleStrengthLevel()
    {
        // Writes the level fields back under _role_table's enhance type, so the role row must
        // already be loaded.
        Singleton<UserMgr>.instance.CurrentUser.SetStrengthLevel(_role_table.enhamceType, _weapon_strength_level, _cloak_strength_level);
    }

    //当前选择角色的武器和首饰加强级别
    private int _weapon_strength_level;
    private int _cloak_strength_level;
    public int WeaponStrengthLevel
    {
        get { return _weapon_strength_level; }
        set { _weapon_strength_level = value; }
    }
    public int CloakStrengthLevel
    {
        get { return _cloak_strength_level; }
        set { _cloak_strength_level = value; }
    }

    //角色身上当前穿戴的所有装备信息，共8条信息,索引分别是[武器、铠甲、麾下、勋衔][首饰、宠物、战马、时装]，该条记录为EquipProto和equipType的组合  
    public List<ProtoBuf.CurEquipProto> CurEquipList
    {
        get { return _curSelectRoleData.curEquipList; }
    }

    //获取加载角色模型
    public void LoadRoleModel(GameObject go)
    {
        
         
    }


    //初始化角色属性
    public void InitCharacterAttr(uint roleID,ProtoBuf.RoleProto proto)
    {
        // The proto is always replaced, but the role row is reloaded only when the id changes.
        _curSelectRoleData = proto;
        if (_role_id != roleID)
        {
            _role_id = roleID;
            _role_table = data_RoleBaseManager.instance.Find(_role_id);
        }
        
        // Appends 22 zero slots so AttrArray[(int)type] can be indexed by the Set calls below.
        for (int i = 0, MAX = 22; i < MAX; i++)
        {
            _curSelectRoleData.AttrArray.Add(0);
        }
        
        //根据角色表内容分配属性参数
        SetCharacterAttr(GameDef.EAttrType.TypeMoraleAtk, _role_table.moraleAtk);           //攻击值
        SetCharacterAttr(GameDef.EAttrType.TypeCriticalPer, _role_table.criticalPer);           //暴击几率
        SetCharacterAttr(GameDef.EAttrType.TypeCritAttack, _role_table.criticalAtk);          //暴击倍数
        SetCharacterAttr(GameDef.EAttrType.TypeMoraleDefense, _role_table.moraleDef);           //防御值
        SetCharacterAttr(GameDef.EAttrType.TypeCrashAtk, _role_table.crashAtk);          //冲击（无双技能伤害加成属性）

        SetCharacterAttr(GameDef.EAttrType.TypeMoraleRes, _role_table.moraleRes);          //抗性

        // MaxHp must be set before CurrentHp because SetCharacterAttr caps CurrentHp at MaxHp; in
        // the other order, current HP would be capped at 0.
        SetCharacterAttr(GameDef.EAttrType.TypeMaxHp, _role_table.hp);                //生命值
        SetCharacterAttr(GameDef.EAttrType.TypeCurrentHp, _role_table.hp);
        // Table values are in hundredths: an absorbRange of 150 becomes 1.5.
        SetCharacterAttr(GameDef.EAttrType.TypeEnergeGetDistance, _role_table.absorbRange*0.01f);          //零物吸收范围

        SetCharacterAttr(GameDef.EAttrType.TypeMaxEnerge, 10000);          //零物上限
        SetCharacterAttr(GameDef.EAttrType.TypeEnerge, _role_table.startEnergy);          //起始零物
        SetCharacterAttr(GameDef.EAttrType.TypeMaxBaseMorale, _role_table.morale);          //士气上限
        SetCharacterAttr(GameDef.EAttrType.TypeMorale, _role_table.morale);          //士气

        // Reads the MaxBaseMorale set just above. For example, morale 200 with moraleCharge 30
        // gives 200 × 30 × 0.01 = 60.
        SetCharacterAttr(GameDef.EAttrType.TypeMoraleCharge, GetCharacterAttr(GameDef.EAttrType.TypeMaxBaseMorale) * _role_table.moraleCharge * 0.01f);          //士气充能值 = 士气上限 * 角色表对应士气充能系数/100
        SetCharacterAttr(GameDef.EAttrType.TypeAcMoraleCharge, 0);          //士气自动充能速度

    }

    // 获取角色属性
    public float GetCharacterAttr(GameDef.EAttrType type)
    {
        // Indexes by enum value, so the array must already be sized by InitCharacterAttr.
        return _curSelectRoleData.AttrArray[(int)type];
    }
    //设置角色属性
    public void SetCharacterAttr(GameDef.EAttrType type,float val)
    {
        _curSelectRoleData.AttrArray[(int)type] = val;
        // CurrentHp is kept within [1, MaxHp]: with MaxHp 500, writing 800 stores 500 and writing
        // -20 stores 1. The max check runs first, so a MaxHp below 1 wins over the minimum.
        if (type == GameDef.EAttrType.TypeCurrentHp)
        {

            if (_curSelectRoleData.AttrArray[(int)type] > _curSelectRoleData.AttrArray[(int)GameDef.EAttrType.TypeMaxHp]) // 限制最大值
            {
                _curSelectRoleData.AttrArray[(int)GameDef.EAttrType.TypeCurrentHp]
                    = _curSelectRoleData.AttrArray[(int)GameDef.EAttrType.TypeMaxHp];
            }
            else if (_curSelectRoleData.AttrArray[(int)type] < 1) // 限制最小值
            {
                _curSelectRoleData.AttrArray[(int)GameDef.EAttrType.TypeCurrentHp] = 1;
            }

        }
    }

    //获取角色属性列表信息
    public List<float> GetCharacterList
    {
        get { return _curSelectRoleData.AttrArray; }
    }
}
