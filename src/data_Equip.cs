/*
 * Holds one equipment row read from a binary table, keyed by item ID. Load reads thirteen fields
 * in a fixed order, mixing strings and byte values with six nested lists, each of which has its
 * own Load. Most lists hold small records with their own fields, while DecomposeList holds plain
 * uint values. BuffListList goes two levels deep: each BuffListData carries a weight and its own
 * list of uint values. The list properties return the stored lists directly, so callers share the
 * loaded data rather than copies.
 */
using System;
using System.Collections.Generic;

// Equip
public class data_Equip : Table.Binary, Table.IKey
{
    private uint m_ItemID;
    private Table.String m_EquipInfo;
    private byte m_EquipType;
    private Table.String m_Model;
    private byte m_RarelyLevel;
    private InitQualityList m_InitQualityLs;
    private byte m_MaxQuality;
    private BaseProList m_BaseProLs;
    private RandomProList m_RandomProLs;
    private DecomposeList m_DecomposeLs;
    private AwakenCostList m_AwakenCostLs;
    private BuffListList m_BuffListLs;
    private Table.String m_SucceedSound;

    public const uint Version = 4061437418;

    public data_Equip()
    {
    }

    /// <summary>
    /// The item ID alone is the key, widened to ulong.
    /// </summary>
    public ulong Key()
    {
        return (ulong)m_ItemID;
    }

    public uint itemID
    {
        get { return m_ItemID; }
    }

    /// <summary>
    /// equipInfo, model and succeedSound are stored as Table.String and returned through its
    /// conversion to string.
    /// </summary>
    public string equipInfo
    {
        get { return m_EquipInfo; }
    }

    public byte equipType
    {
        get { return m_EquipType; }
    }

    public string model
    {
        get { return m_Model; }
    }

    /// <summary>
    /// rarelyLevel and maxQuality are single bytes, so each ranges from 0 to 255.
    /// </summary>
    public byte rarelyLevel
    {
        get { return m_RarelyLevel; }
    }

    /// <summary>
    /// Like every list property here, this returns null until Load has filled the row.
    /// </summary>
    public InitQualityList initQualityLs
    {
        get { return m_InitQualityLs; }
    }

    public byte maxQuality
    {
        get { return m_MaxQuality; }
    }

    public BaseProList baseProLs
    {
        get { return m_BaseProLs; }
    }

    public RandomProList randomProLs
    {
        get { return m_RandomProLs; }
    }

    public DecomposeList decomposeLs
    {
        get { return m_DecomposeLs; }
    }

    public AwakenCostList awakenCostLs
    {
        get { return m_AwakenCostLs; }
    }

    public BuffListList buffListLs
    {
        get { return m_BuffListLs; }
    }

    public string succeedSound
    {
        get { return m_SucceedSound; }
    }

    public override int Load(byte[] buffer, int index)
    {
        Table.Loader loader = new Table.Loader(ref buffer, index);
        // The chain order is the row layout. The single byte maxQuality sits between two lists,
        // and the string succeedSound comes after all six lists, so a new field must go where the
        // data places it.
        loader.Load(ref m_ItemID)
              .Load(ref m_EquipInfo)
              .Load(ref m_EquipType)
              .Load(ref m_Model)
              .Load(ref m_RarelyLevel)
              .Load<InitQualityList>(ref m_InitQualityLs)
              .Load(ref m_MaxQuality)
              .Load<BaseProList>(ref m_BaseProLs)
              .Load<RandomProList>(ref m_RandomProLs)
              .Load<DecomposeList>(ref m_DecomposeLs)
              .Load<AwakenCostList>(ref m_AwakenCostLs)
              .Load<BuffListList>(ref m_BuffListLs)
              .Load(ref m_SucceedSound);
        return loader.Size;
    }

    /// <summary>
    /// One entry of InitQualityList, pairing a quality byte from 0 to 255 with an unsigned weight.
    /// </summary>
    public class InitQualityData : Table.Binary
    {
        private byte m_Quality;
        private uint m_Weight;

        public InitQualityData()
        {
        }

        public byte quality
        {
            get { return m_Quality; }
        }

        public uint weight
        {
            get { return m_Weight; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_Quality)
                  .Load(ref m_Weight);
            return loader.Size;
        }
    }

    /// <summary>
    /// Loads a list of InitQualityData records through the generic Load, unlike DecomposeList,
    /// which reads plain uint values.
    /// </summary>
    public class InitQualityList : Table.Binary
    {
        private List<InitQualityData> m_list;

        public InitQualityList()
        {
        }

        /// <summary>
        /// Returns the loaded list itself, so edits made through it change this row's data for
        /// every caller.
        /// </summary>
        public List<InitQualityData> list
        {
            get { return m_list; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load<InitQualityData>(ref m_list);
            return loader.Size;
        }
    }

    /// <summary>
    /// Has the same first five fields as RandomProData in the same order, but no weight, so the two
    /// record types are not interchangeable when read.
    /// </summary>
    public class BaseProData : Table.Binary
    {
        private byte m_Type;
        private byte m_ValueType;
        private uint m_MinValue;
        private uint m_MaxValue;
        private uint m_Point;

        public BaseProData()
        {
        }

        public byte type
        {
            get { return m_Type; }
        }

        public byte valueType
        {
            get { return m_ValueType; }
        }

        public uint minValue
        {
            get { return m_MinValue; }
        }

        public uint maxValue
        {
            get { return m_MaxValue; }
        }

        public uint point
        {
            get { return m_Point; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            // The two bytes come first, followed by minValue, maxValue and point as unsigned
            // values.
            loader.Load(ref m_Type)
                  .Load(ref m_ValueType)
                  .Load(ref m_MinValue)
                  .Load(ref m_MaxValue)
                  .Load(ref m_Point);
            return loader.Size;
        }
    }

    public class BaseProList : Table.Binary
    {
        private List<BaseProData> m_list;

        public BaseProList()
        {
        }

        public List<BaseProData> list
        {
            get { return m_list; }
        }

        /// <summary>
        /// Uses the generic Load because the elements are BaseProData records.
        /// </summary>
        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load<BaseProData>(ref m_list);
            return loader.Size;
        }
    }

    /// <summary>
    /// Adds a trailing uint weight after the fields that BaseProData also has.
    /// </summary>
    public class RandomProData : Table.Binary
    {
        private byte m_Type;
        private byte m_ValueType;
        private uint m_MinValue;
        private uint m_MaxValue;
        private uint m_Point;
        private uint m_Weight;

        public RandomProData()
        {
        }

        public byte type
        {
            get { return m_Type; }
        }

        public byte valueType
        {
            get { return m_ValueType; }
        }

        public uint minValue
        {
            get { return m_MinValue; }
        }

        public uint maxValue
        {
            get { return m_MaxValue; }
        }

        public uint point
        {
            get { return m_Point; }
        }

        public uint weight
        {
            get { return m_Weight; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_Type)
                  .Load(ref m_ValueType)
                  .Load(ref m_MinValue)
                  .Load(ref m_MaxValue)
                  .Load(ref m_Point)
                  .Load(ref m_Weight);
            return loader.Size;
        }
    }

    public class RandomProList : Table.Binary
    {
        private List<RandomProData> m_list;

        public RandomProList()
        {
        }

        public List<RandomProData> list
        {
            get { return m_list; }
        }

        /// <summary>
        /// Uses the generic Load, since the elements are RandomProData records.
        /// </summary>
        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load<RandomProData>(ref m_list);
            return loader.Size;
        }
    }

    /// <summary>
    /// The only list in this row whose elements are plain uint values rather than records; it is
    /// read with the non-generic Load.
    /// </summary>
    public class DecomposeList : Table.Binary
    {
        private List<uint> m_list;

        public DecomposeList()
        {
        }

        public List<uint> list
        {
            get { return m_list; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_list);
            return loader.Size;
        }
    }

    /// <summary>
    /// One cost entry: an item ID and a count. The count is a signed int, so negative values load
    /// as they are.
    /// </summary>
    public class AwakenCostData : Table.Binary
    {
        private uint m_ItemID;
        private int m_Count;

        public AwakenCostData()
        {
        }

        public uint itemID
        {
            get { return m_ItemID; }
        }

        public int count
        {
            get { return m_Count; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_ItemID)
                  .Load(ref m_Count);
            return loader.Size;
        }
    }

    /// <summary>
    /// A list of AwakenCostData records, read through the generic Load.
    /// </summary>
    public class AwakenCostList : Table.Binary
    {
        private List<AwakenCostData> m_list;

        public AwakenCostList()
        {
        }

        public List<AwakenCostData> list
        {
            get { return m_list; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load<AwakenCostData>(ref m_list);
            return loader.Size;
        }
    }

    /// <summary>
    /// The inner list of one BuffListData, holding plain uint values. Nested inside BuffListList,
    /// it forms a list of lists.
    /// </summary>
    public class BuffListBuffIDSubList : Table.Binary
    {
        private List<uint> m_list;

        public BuffListBuffIDSubList()
        {
        }

        public List<uint> list
        {
            get { return m_list; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_list);
            return loader.Size;
        }
    }

    /// <summary>
    /// Each entry carries a signed weight and its own BuffListBuffIDSubList, which is read right
    /// after the weight.
    /// </summary>
    public class BuffListData : Table.Binary
    {
        private int m_Weight;
        private BuffListBuffIDSubList m_BuffIDLs;

        public BuffListData()
        {
        }

        /// <summary>
        /// Signed, unlike the uint weights in InitQualityData and RandomProData.
        /// </summary>
        public int weight
        {
            get { return m_Weight; }
        }

        public BuffListBuffIDSubList buffIDLs
        {
            get { return m_BuffIDLs; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_Weight)
                  .Load<BuffListBuffIDSubList>(ref m_BuffIDLs);
            return loader.Size;
        }
    }

    /// <summary>
    /// The outer list of BuffListData records. Each entry's sub-list is loaded inside
    /// BuffListData.Load.
    /// </summary>
    public class BuffListList : Table.Binary
    {
        private List<BuffListData> m_list;

        public BuffListList()
        {
        }

        /// <summary>
        /// Returns the outer list directly; the buff IDs are reached through each entry's
        /// buffIDLs.list.
        /// </summary>
        public List<BuffListData> list
        {
            get { return m_list; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load<BuffListData>(ref m_list);
            return loader.Size;
        }
    }
}
