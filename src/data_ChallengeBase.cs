/*
 * Defines a record keyed by winNum, read from "data_challengebase.tbl", and its singleton manager.
 * Each record reads winNum, a byte challengeCount and a ChallengeGroupsList, whose elements are
 * ChallengeGroupsData entries of four fields. The manager's Load resets the shared Table.NewHelper
 * and registers the three types. It then calls the base loader with the layout number that matches
 * data_ChallengeBase.Version.
 */
using System;
using System.Collections.Generic;

public class data_ChallengeBase : Table.Binary, Table.IKey
{
    private uint m_WinNum;
    private byte m_ChallengeCount;
    private ChallengeGroupsList m_ChallengeGroupsLs;
    public const uint Version = 139054003u;
    public data_ChallengeBase() : base()
    {
    }

    /// <summary>
    /// The key is winNum rather than a separate ID field, so Find looks records up by winNum. Two
    /// rows with the same winNum would have the same key.
    /// </summary>
    public ulong Key()
    {
        return this.m_WinNum;
    }

    public uint winNum
    {
        get
        {
            return this.m_WinNum;
        }
    }

    public byte challengeCount
    {
        get
        {
            return this.m_ChallengeCount;
        }
    }

    public ChallengeGroupsList challengeGroupsLs
    {
        get
        {
            return this.m_ChallengeGroupsLs;
        }
    }

    /// <summary>
    /// challengeCount is a single byte, so it ranges from 0 to 255, and the nested group list
    /// follows it directly. Reordering these calls changes the layout the data is read with.
    /// </summary>
    public override int Load(byte[] buffer, int index)
    {
        var loader = new Table.Loader(ref buffer, index);
        loader
        .Load(ref m_WinNum)
        .Load(ref m_ChallengeCount)
        .Load(ref m_ChallengeGroupsLs)
        ;
        return loader.Size;
    }

    /// <summary>
    /// One group rule: a byte mainType, then uint subType, minValue and groupID, read in that
    /// order.
    /// </summary>
    public class ChallengeGroupsData : Table.Binary
    {
        private byte m_MainType;
        private uint m_SubType;
        private uint m_MinValue;
        private uint m_GroupID;
        public ChallengeGroupsData() : base()
        {
        }

        public byte mainType
        {
            get
            {
                return this.m_MainType;
            }
        }

        public uint subType
        {
            get
            {
                return this.m_SubType;
            }
        }

        public uint minValue
        {
            get
            {
                return this.m_MinValue;
            }
        }

        public uint groupID
        {
            get
            {
                return this.m_GroupID;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_MainType)
            .Load(ref m_SubType)
            .Load(ref m_MinValue)
            .Load(ref m_GroupID)
            ;
            return loader.Size;
        }
    }

    /// <summary>
    /// Wraps a List of ChallengeGroupsData. It is null until Load runs, and the getter exposes that
    /// same List instance.
    /// </summary>
    public class ChallengeGroupsList : Table.Binary
    {
        private List<ChallengeGroupsData> m_list;
        public ChallengeGroupsList() : base()
        {
        }

        public List<ChallengeGroupsData> list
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
/*TABLE: data_ChallengeBase*/
public sealed class data_ChallengeBaseManager : Table.Manager<data_ChallengeBase>
{
    /// <summary>
    /// The single instance, created at type initialization and reached through instance.
    /// </summary>
    private static readonly data_ChallengeBaseManager ms_instance = new data_ChallengeBaseManager();
    private data_ChallengeBaseManager() : base()
    {
    }

    public static data_ChallengeBaseManager instance
    {
        get
        {
            return data_ChallengeBaseManager.ms_instance;
        }
    }

    public string source
    {
        get
        {
            return "data_challengebase.tbl";
        }
    }

    /// <summary>
    /// Register must come first. It clears Table.NewHelper, which every manager shares, then adds
    /// this table's three factories before the base Load uses them.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, 139054003u);
    }

    public data_ChallengeBase Find(uint key)
    {
        return (data_ChallengeBase)this.FindInternal(key);
    }

    public static object Newdata_ChallengeBase()
    {
        return new data_ChallengeBase();
    }

    public static object Newdata_ChallengeBaseChallengeGroupsData()
    {
        return new data_ChallengeBase.ChallengeGroupsData();
    }

    public static object Newdata_ChallengeBaseChallengeGroupsList()
    {
        return new data_ChallengeBase.ChallengeGroupsList();
    }

    private static void Register()
    {
        // Because other managers also clear this shared helper, only one table should be loading
        // at a time.
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_ChallengeBase), new Table.NewHelper.Handle(Newdata_ChallengeBase));
        Table.NewHelper.Register(typeof(data_ChallengeBase.ChallengeGroupsData), new Table.NewHelper.Handle(Newdata_ChallengeBaseChallengeGroupsData));
        Table.NewHelper.Register(typeof(data_ChallengeBase.ChallengeGroupsList), new Table.NewHelper.Handle(Newdata_ChallengeBaseChallengeGroupsList));
    }
}
