/*
 * Builds an equipment item from table data using random rolls. The constructor finds the
 * data_Equip row. AddAttribute then draws a quality by weight, which sets quality and
 * m_qualityBase, picks random-property indexes, and rolls base and random attribute values into
 * SetAttribute. The quality must be drawn before AddEquipAttributes, because base values read
 * m_qualityBase.proAddRate. SetBaseInfo is given that drawn quality, so it must run after
 * AddAttribute; it fills in the model name, equip type and display name.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
using Zaldara;
using static GameDef;
using System;
using System.Linq;

public class Equipment : Item
{
    int m_accessories_colour = 0;         //饰品颜色
    int m_hole_amount = 0;                  //孔数量
    int m_hole_weight = 0;                  //开孔概率

    /// <summary>
    /// Indexes into randomProLs, one per random property; each index is drawn on its own, so the
    /// same index can appear twice.
    /// </summary>
    List<int> m_equip_attribute_index = new List<int>(); 
    int m_attribute_amount = 0;             //属性条数
    int m_skill_amount = 0;                 //技能条数
    int m_skill_module = 0;                 //技能部位
    bool m_arena_change_equip = false;      //竞技场是否可以替换装备
    string m_equip_name = "";
    string m_model_name = "";
    int m_equip_type;
    uint m_equip_id;
    List<uint> m_wakeup_buff_list = new List<uint>();
    data_EquipQuality m_qualityBase;
    /// <summary>
    /// Shared by all instances and used only for the quality draw; attribute values come from
    /// UnityEngine.Random instead.
    /// </summary>
    static System.Random s_random = new System.Random();
    public Equipment() { }

    public Equipment(uint equipId):base(equipId)
    {
        data_Equip data_equip = data_EquipManager.instance.Find(equipId);
        AddAttribute(data_equip);
        SetBaseInfo(equipId, m_qualityBase.quality);
    }

    public string ModleName
    {
        get { return m_model_name; }
    }

    public uint EquipmentId
    {
        get { return m_equip_id; }
        set { m_equip_id = value; }
    }

    public string EquipName
    {
        get { return m_equip_name; }
    }

    public List<uint> WakeUpBuff
    {
        get { return m_wakeup_buff_list; }
        set { m_wakeup_buff_list = value; }
    }
    /// <summary>
    /// Returns early, leaving the equipment fields as they were, when SetBase leaves no table; a
    /// quality of 0 keeps the current quality. The display name comes from the base table's
    /// nameIndex, while the model and type come from the equip row.
    /// </summary>
    public void SetBaseInfo(uint equipId, int quality = 0)
    {
        SetBase(equipId);
        if (table == null)
        {
            return;
        }
        m_equip_id = equipId;
        if (quality != 0)
        {
            this.quality = quality;
        }
        data_Equip equip_table = data_EquipManager.instance.Find(m_equip_id);
        if(equip_table == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("找不到装备ID ：{0}!\n", m_equip_id);
            return;
        }
        m_model_name = equip_table.model;
        m_equip_type = equip_table.equipType;
        m_equip_name = Utility.GetWordString(table.nameIndex);
    }

    public void AddAttribute(data_Equip data_equip)
    {
        m_equip_attribute_index = RandomSections(data_equip).ToList();
        AddEquipAttributes(data_equip);
        RandomSkill(data_equip);
    }

    /// <summary>
    /// Weighted draw over initQualityLs. For weights 60, 30, 10 (sum 100), rd 75 passes the first
    /// entry (75 &gt; 60, leaving 15) and stops at the second. A draw equal to an entry's remaining
    /// weight picks that entry, and an empty list gives null.
    /// </summary>
    data_Equip.InitQualityData RandomEquipData(data_Equip data_equip)
    {
        data_Equip.InitQualityData random_qualitydata = null;
        List < data_Equip.InitQualityData > list = data_equip.initQualityLs.list;
        // Sorts the table's own list in place, heaviest weight first, so later readers of that
        // list see the new order.
        list.Sort((data_Equip.InitQualityData data, data_Equip.InitQualityData data1) => { return data1.weight.CompareTo(data.weight);});
        uint sumWeight = 0;
        for(int i = 0; i < list.Count; ++i)
        {
            sumWeight += list[i].weight;
        }
        int rd = s_random.Next((int)sumWeight);
        for(int i = 0;i < list.Count; ++i)
        {
            if (rd > list[i].weight)
            {
                rd -= (int)list[i].weight;
            }
            else
            {
                random_qualitydata = list[i];
                break;
            }
        }
        return random_qualitydata;
    }

    /// <summary>
    /// Sets quality and m_qualityBase as side effects and returns that quality's count of random
    /// properties.
    /// </summary>
    int RandomProCount(data_Equip data_equip)
    {
        data_Equip.InitQualityData random_qualitydata = RandomEquipData(data_equip);
        quality = random_qualitydata.quality;
        m_qualityBase = data_EquipQualityManager.instance.Find(random_qualitydata.quality);
        return m_qualityBase.randomProCount;
    }

    int[] RandomSections(data_Equip data_equip)
    {
        int randomProCount = RandomProCount(data_equip);
        int[] Randomindexs = new int[randomProCount];
        for (int i = 0; i < randomProCount; ++i)
        {
            // The int overload excludes the upper bound, giving indexes 0 to Count - 1.
            int RandomIndex = UnityEngine.Random.Range(0, data_equip.randomProLs.list.Count);
            Randomindexs[i] = RandomIndex;
        }
        return Randomindexs;
    }

    void RandomSkill(data_Equip data_equip)
    {

    }

    //加载装备属性，包括基础属性、随机属性
    public void AddEquipAttributes(data_Equip data_equip)
    {
        //兵器基础属性
        for (int i = 0; i < data_equip.baseProLs.list.Count; ++i)
        {
            // Integer Range excludes maxValue, so values run from minValue to maxValue - 1, or are
            // minValue when the two are equal.
            int baseRandom = UnityEngine.Random.Range((int)data_equip.baseProLs.list[i].minValue, (int)data_equip.baseProLs.list[i].maxValue);
            // A nonzero valueType divides by 100 with integer truncation, so 1550 becomes 15.
            baseRandom = data_equip.baseProLs.list[i].valueType == 0 ? baseRandom : baseRandom / 100;
            // proAddRate is in ten-thousandths: a roll of 250 with rate 2000 adds 250 * 2000 /
            // 10000 = 50, giving 300.
            baseRandom = baseRandom + baseRandom * m_qualityBase.proAddRate / 10000;
            SetAttribute((GameDef.EAttrType)data_equip.baseProLs.list[i].type, baseRandom, true);
        }
        //兵器随机属性
        for(int i = 0;i < m_equip_attribute_index.Count; ++i)
        {
            // Random properties get no quality bonus and no valueType scaling.
            data_Equip.RandomProData randomPro = data_equip.randomProLs.list[m_equip_attribute_index[i]];
            int random = UnityEngine.Random.Range((int)randomPro.minValue, (int)randomPro.maxValue);
            SetAttribute((GameDef.EAttrType)randomPro.type, random,false);
        }
        
    }

    public int equipType
    {
        get { return m_equip_type; }
    }

    public int AccessoriesColor
    {
        get { return m_accessories_colour; }
    }

    public int HoleAmount
    {
        get { return m_hole_amount; }
    }

    public int HoleWeight
    {
        get { return m_hole_weight; }
    }
    
    public bool IsChangeOnArena
    {
        get { return m_arena_change_equip; }
        set { m_arena_change_equip = value; }
    }
}
