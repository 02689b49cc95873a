/// <summary>
/// Holds one video-ad row keyed by a single byte id. Each row has an award id, a signed cD value, a
/// short maxTimes, a nested ConditionData pair and a background icon string.
/// data_VideoADManager.Load registers factories for the row and for ConditionData, then loads
/// data_videoad.tbl with the same number as Version.
/// </summary>
public class data_VideoAD : Table.Binary, Table.IKey
{
    public const uint Version = 2287774971U;

    public data_VideoAD()
    {
    }

    /// <summary>
    /// The key is a byte widened to ulong, so only keys 0 to 255 exist; id 200 returns 200UL.
    /// </summary>
    public ulong Key()
    {
        return m_ID;
    }

    public byte iD
    {
        get
        {
            return m_ID;
        }
    }

    public uint awardID
    {
        get
        {
            return m_AwardID;
        }
    }

    public int cD
    {
        get
        {
            return m_CD;
        }
    }

    public short maxTimes
    {
        get
        {
            return m_MaxTimes;
        }
    }

    public data_VideoAD.ConditionData conditionDt
    {
        get
        {
            return m_ConditionDt;
        }
    }

    public string bgIcon
    {
        get
        {
            return (string)m_BgIcon;
        }
    }

    public override int Load(byte[] buffer, int index)
    {
        // The reads mix widths in this order: one byte, a uint, an int, a short, the nested
        // ConditionData, then the icon string.
        var buffer2 = new Table.Loader(ref buffer, index);
        buffer2.Load(ref m_ID);
        buffer2.Load(ref m_AwardID);
        buffer2.Load(ref m_CD);
        buffer2.Load(ref m_MaxTimes);
        buffer2.Load(ref m_ConditionDt);
        buffer2.Load(ref m_BgIcon);
        return buffer2.Size;
    }

    private byte m_ID;
    private uint m_AwardID;
    private int m_CD;
    private short m_MaxTimes;
    private data_VideoAD.ConditionData m_ConditionDt;
    private Table.String m_BgIcon;

    /// <summary>
    /// ConditionData bundles an sbyte type with an int param, read in that order. Because type is
    /// signed, it can be negative.
    /// </summary>
    public class ConditionData : Table.Binary
    {
        public ConditionData()
        {
        }

        public sbyte type
        {
            get
            {
                return m_Type;
            }
        }

        public int param
        {
            get
            {
                return m_Param;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var buffer2 = new Table.Loader(ref buffer, index);
            buffer2.Load(ref m_Type);
            buffer2.Load(ref m_Param);
            return buffer2.Size;
        }

        private sbyte m_Type;
        private int m_Param;
    }
}

public sealed class data_VideoADManager : Table.Manager<data_VideoAD>
{
    private data_VideoADManager()
    {
    }

    public static data_VideoADManager instance
    {
        get
        {
            return ms_instance;
        }
    }

    public string source
    {
        get
        {
            return "data_videoad.tbl";
        }
    }

    public bool Load(string path)
    {
        Register();
        return Load(path, source, 2287774971U);
    }

    /// <summary>
    /// Unlike the other managers here, Find takes a byte to match the byte id, so a caller holding
    /// a wider id must narrow it first.
    /// </summary>
    public data_VideoAD Find(byte key)
    {
        return FindInternal(key);
    }

    public static object Newdata_VideoAD()
    {
        return new data_VideoAD();
    }

    public static object Newdata_VideoADConditionData()
    {
        return new data_VideoAD.ConditionData();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_VideoAD), Newdata_VideoAD);
        // Both registrations follow Clear, leaving exactly these two factories in the shared
        // table.
        Table.NewHelper.Register(typeof(data_VideoAD.ConditionData), Newdata_VideoADConditionData);
    }

    private static readonly data_VideoADManager ms_instance = new data_VideoADManager();
}
