/*
 * Defines an award record read from "data_award.tbl", plus a singleton manager that loads these
 * records and looks them up. Each data_Award reads four scalar fields and then two nested objects:
 * a TimesData pair and an AwardItemList of AwardItemData entries. Each nested type has its own
 * Load, which reads its fields in declaration order. The manager's Load first clears the shared
 * Table.NewHelper and registers factories for all four types. It then hands the path, file name
 * and layout number to the base Table.Manager.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One award row. Its lookup key is m_AwardID widened to ulong, so a record whose awardID is 5 has
/// key 5.
/// </summary>
public class data_Award : Table.Binary, Table.IKey
{
    private uint m_AwardID;
    private byte m_AwardType;
    private byte m_JobType;
    private uint m_Ratio;
    private TimesData m_TimesDt;
    private AwardItemList m_AwardItemLs;
    /// <summary>
    /// Layout number for this record shape. data_AwardManager.Load passes the same literal, so the
    /// two must change together.
    /// </summary>
    public const uint Version = 2258467046u;
    public data_Award() : base()
    {
    }

    public ulong Key()
    {
        return this.m_AwardID;
    }

    public uint awardID
    {
        get
        {
            return this.m_AwardID;
        }
    }

    public byte awardType
    {
        get
        {
            return this.m_AwardType;
        }
    }

    public byte jobType
    {
        get
        {
            return this.m_JobType;
        }
    }

    public uint ratio
    {
        get
        {
            return this.m_Ratio;
        }
    }

    public TimesData timesDt
    {
        get
        {
            return this.m_TimesDt;
        }
    }

    public AwardItemList awardItemLs
    {
        get
        {
            return this.m_AwardItemLs;
        }
    }

    /// <summary>
    /// The calls run in this fixed order, so the order is the record layout; moving a line changes
    /// which data lands in which field. m_TimesDt and m_AwardItemLs stay null until this runs.
    /// </summary>
    public override int Load(byte[] buffer, int index)
    {
        var loader = new Table.Loader(ref buffer, index);
        loader
        .Load(ref m_AwardID)
        .Load(ref m_AwardType)
        .Load(ref m_JobType)
        .Load(ref m_Ratio)
        .Load(ref m_TimesDt)
        .Load(ref m_AwardItemLs)
        ;
        return loader.Size;
    }

    /// <summary>
    /// A pair of 16-bit bounds, min then max, each from 0 to 65535.
    /// </summary>
    public class TimesData : Table.Binary
    {
        private ushort m_Min;
        private ushort m_Max;
        public TimesData() : base()
        {
        }

        public ushort min
        {
            get
            {
                return this.m_Min;
            }
        }

        public ushort max
        {
            get
            {
                return this.m_Max;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_Min)
            .Load(ref m_Max)
            ;
            return loader.Size;
        }
    }

    /// <summary>
    /// One item entry: itemID, weight, min and max as uint, then a signed 16-bit awakenRatio and a
    /// byte broadcast, read in that order.
    /// </summary>
    public class AwardItemData : Table.Binary
    {
        private uint m_ItemID;
        private uint m_Weight;
        private uint m_Min;
        private uint m_Max;
        private short m_AwakenRatio;
        private byte m_Broadcast;
        public AwardItemData() : base()
        {
        }

        public uint itemID
        {
            get
            {
                return this.m_ItemID;
            }
        }

        public uint weight
        {
            get
            {
                return this.m_Weight;
            }
        }

        public uint min
        {
            get
            {
                return this.m_Min;
            }
        }

        public uint max
        {
            get
            {
                return this.m_Max;
            }
        }

        public short awakenRatio
        {
            get
            {
                return this.m_AwakenRatio;
            }
        }

        public byte broadcast
        {
            get
            {
                return this.m_Broadcast;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_ItemID)
            .Load(ref m_Weight)
            .Load(ref m_Min)
            .Load(ref m_Max)
            .Load(ref m_AwakenRatio)
            .Load(ref m_Broadcast)
            ;
            return loader.Size;
        }
    }

    /// <summary>
    /// Wraps a List of AwardItemData so the list loads as one nested field. The getter returns that
    /// same List instance, so edits through it change the loaded record.
    /// </summary>
    public class AwardItemList : Table.Binary
    {
        private List<AwardItemData> m_list;
        public AwardItemList() : base()
        {
        }

        public List<AwardItemData> list
        {
            get
            {
                return this.m_list;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_list)
            ;
            return loader.Size;
        }
    }
}
/*TABLE: data_Award*/
public sealed class data_AwardManager : Table.Manager<data_Award>
{
    /// <summary>
    /// Built once at type initialization. The private constructor keeps instance the only manager
    /// for this table.
    /// </summary>
    private static readonly data_AwardManager ms_instance = new data_AwardManager();
    private data_AwardManager() : base()
    {
    }

    public static data_AwardManager instance
    {
        get
        {
            return data_AwardManager.ms_instance;
        }
    }

    public string source
    {
        get
        {
            return "data_award.tbl";
        }
    }

    /// <summary>
    /// Register must run before the base Load so this table's factories are in place. The third
    /// argument repeats data_Award.Version.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, 2258467046u);
    }

    /// <summary>
    /// Casts the base lookup result to data_Award. The key is meant to be an awardID, the value
    /// each record's Key() returns.
    /// </summary>
    public data_Award Find(uint key)
    {
        return (data_Award)this.FindInternal(key);
    }

    /// <summary>
    /// Each factory returns a new empty instance typed as object, which fits the
    /// Table.NewHelper.Handle delegate used in Register.
    /// </summary>
    public static object Newdata_Award()
    {
        return new data_Award();
    }

    public static object Newdata_AwardTimesData()
    {
        return new data_Award.TimesData();
    }

    public static object Newdata_AwardAwardItemData()
    {
        return new data_Award.AwardItemData();
    }

    public static object Newdata_AwardAwardItemList()
    {
        return new data_Award.AwardItemList();
    }

    private static void Register()
    {
        // Table.NewHelper is static and every manager clears it here. Factories from a previously
        // loaded table are therefore dropped, and loads of different tables must not interleave.
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_Award), new Table.NewHelper.Handle(Newdata_Award));
        Table.NewHelper.Register(typeof(data_Award.TimesData), new Table.NewHelper.Handle(Newdata_AwardTimesData));
        Table.NewHelper.Register(typeof(data_Award.AwardItemData), new Table.NewHelper.Handle(Newdata_AwardAwardItemData));
        Table.NewHelper.Register(typeof(data_Award.AwardItemList), new Table.NewHelper.Handle(Newdata_AwardAwardItemList));
    }
}
