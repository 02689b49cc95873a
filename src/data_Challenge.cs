/*
 * Defines the challenge record read from "data_challenge.tbl" and its singleton manager. A
 * data_Challenge reads seventeen fields in one chain. These include IDs and weights, five
 * Table.String sound and icon names, and four nested objects: IconData, AwardsList, CostItemData
 * and SpecialEventList, whose elements are SpecialEventData. Each nested object counts as one
 * field in the parent's chain and reads its own parts through its own Load. The manager clears the
 * shared Table.NewHelper, registers a factory for each of the six types, then passes path, file
 * name and layout number to the base loader.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The key is m_ID widened to ulong. groupID and weight are separate fields and play no part in
/// lookup.
/// </summary>
public class data_Challenge : Table.Binary, Table.IKey
{
    private uint m_ID;
    private uint m_GroupID;
    private uint m_Weight;
    private byte m_Type;
    private uint m_TypeTargetID;
    private Table.String m_OpenCardSound;
    private Table.String m_OpenBoxSound;
    private Table.String m_OpenBoxItemSound;
    private Table.String m_OpenBoxEventSound;
    private uint m_FightSceneID;
    private Table.String m_FightScnIcon;
    private IconData m_IconDt;
    private uint m_NameIndex;
    private uint m_InfoIndex;
    private AwardsList m_AwardsLs;
    private CostItemData m_CostItemDt;
    private SpecialEventList m_SpecialEventLs;
    /// <summary>
    /// Must stay equal to the literal passed in data_ChallengeManager.Load.
    /// </summary>
    public const uint Version = 3298973235u;
    public data_Challenge() : base()
    {
    }

    public ulong Key()
    {
        return this.m_ID;
    }

    public uint iD
    {
        get
        {
            return this.m_ID;
        }
    }

    public uint groupID
    {
        get
        {
            return this.m_GroupID;
        }
    }

    public uint weight
    {
        get
        {
            return this.m_Weight;
        }
    }

    public byte type
    {
        get
        {
            return this.m_Type;
        }
    }

    public uint typeTargetID
    {
        get
        {
            return this.m_TypeTargetID;
        }
    }

    /// <summary>
    /// Like the other string getters here, this applies Table.String's explicit conversion on every
    /// call rather than caching a string.
    /// </summary>
    public string openCardSound
    {
        get
        {
            return (string)this.m_OpenCardSound;
        }
    }

    public string openBoxSound
    {
        get
        {
            return (string)this.m_OpenBoxSound;
        }
    }

    public string openBoxItemSound
    {
        get
        {
            return (string)this.m_OpenBoxItemSound;
        }
    }

    public string openBoxEventSound
    {
        get
        {
            return (string)this.m_OpenBoxEventSound;
        }
    }

    public uint fightSceneID
    {
        get
        {
            return this.m_FightSceneID;
        }
    }

    public string fightScnIcon
    {
        get
        {
            return (string)this.m_FightScnIcon;
        }
    }

    public IconData iconDt
    {
        get
        {
            return this.m_IconDt;
        }
    }

    public uint nameIndex
    {
        get
        {
            return this.m_NameIndex;
        }
    }

    public uint infoIndex
    {
        get
        {
            return this.m_InfoIndex;
        }
    }

    public AwardsList awardsLs
    {
        get
        {
            return this.m_AwardsLs;
        }
    }

    public CostItemData costItemDt
    {
        get
        {
            return this.m_CostItemDt;
        }
    }

    public SpecialEventList specialEventLs
    {
        get
        {
            return this.m_SpecialEventLs;
        }
    }

    /// <summary>
    /// The call order is the read order. The five Table.String fields sit between numeric ones, so
    /// inserting or moving any line shifts every field after it. The nested objects are null before
    /// this runs.
    /// </summary>
    public override int Load(byte[] buffer, int index)
    {
        var loader = new Table.Loader(ref buffer, index);
        loader
        .Load(ref m_ID)
        .Load(ref m_GroupID)
        .Load(ref m_Weight)
        .Load(ref m_Type)
        .Load(ref m_TypeTargetID)
        .Load(ref m_OpenCardSound)
        .Load(ref m_OpenBoxSound)
        .Load(ref m_OpenBoxItemSound)
        .Load(ref m_OpenBoxEventSound)
        .Load(ref m_FightSceneID)
        .Load(ref m_FightScnIcon)
        .Load(ref m_IconDt)
        .Load(ref m_NameIndex)
        .Load(ref m_InfoIndex)
        .Load(ref m_AwardsLs)
        .Load(ref m_CostItemDt)
        .Load(ref m_SpecialEventLs)
        ;
        return loader.Size;
    }

    /// <summary>
    /// Two names, read in order: deficon first, then icon.
    /// </summary>
    public class IconData : Table.Binary
    {
        private Table.String m_Deficon;
        private Table.String m_Icon;
        public IconData() : base()
        {
        }

        public string deficon
        {
            get
            {
                return (string)this.m_Deficon;
            }
        }

        public string icon
        {
            get
            {
                return (string)this.m_Icon;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_Deficon)
            .Load(ref m_Icon)
            ;
            return loader.Size;
        }
    }

    /// <summary>
    /// A list of plain uint values with no element class. Register adds a factory for AwardsList
    /// itself but none for its elements.
    /// </summary>
    public class AwardsList : Table.Binary
    {
        private List<uint> m_list;
        public AwardsList() : base()
        {
        }

        public List<uint> list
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

    /// <summary>
    /// type and count are both uint here, while the parent record's type is a byte.
    /// </summary>
    public class CostItemData : Table.Binary
    {
        private uint m_Type;
        private uint m_Count;
        public CostItemData() : base()
        {
        }

        public uint type
        {
            get
            {
                return this.m_Type;
            }
        }

        public uint count
        {
            get
            {
                return this.m_Count;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_Type)
            .Load(ref m_Count)
            ;
            return loader.Size;
        }
    }

    /// <summary>
    /// The element of SpecialEventList: three byte selectors followed by three signed int
    /// parameters, read in that order. Because the params are int, negative values are
    /// representable.
    /// </summary>
    public class SpecialEventData : Table.Binary
    {
        private byte m_Type;
        private byte m_AffectTarget;
        private byte m_TriggerType;
        private int m_Param1;
        private int m_Param2;
        private int m_Param3;
        public SpecialEventData() : base()
        {
        }

        public byte type
        {
            get
            {
                return this.m_Type;
            }
        }

        public byte affectTarget
        {
            get
            {
                return this.m_AffectTarget;
            }
        }

        public byte triggerType
        {
            get
            {
                return this.m_TriggerType;
            }
        }

        public int param1
        {
            get
            {
                return this.m_Param1;
            }
        }

        public int param2
        {
            get
            {
                return this.m_Param2;
            }
        }

        public int param3
        {
            get
            {
                return this.m_Param3;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_Type)
            .Load(ref m_AffectTarget)
            .Load(ref m_TriggerType)
            .Load(ref m_Param1)
            .Load(ref m_Param2)
            .Load(ref m_Param3)
            ;
            return loader.Size;
        }
    }

    /// <summary>
    /// Holds the loaded List of SpecialEventData. The getter hands out that same List, so callers
    /// that modify it alter the shared record.
    /// </summary>
    public class SpecialEventList : Table.Binary
    {
        private List<SpecialEventData> m_list;
        public SpecialEventList() : base()
        {
        }

        public List<SpecialEventData> list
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
/*TABLE: data_Challenge*/
public sealed class data_ChallengeManager : Table.Manager<data_Challenge>
{
    /// <summary>
    /// The only instance, built at type initialization. The private constructor blocks any others.
    /// </summary>
    private static readonly data_ChallengeManager ms_instance = new data_ChallengeManager();
    private data_ChallengeManager() : base()
    {
    }

    public static data_ChallengeManager instance
    {
        get
        {
            return data_ChallengeManager.ms_instance;
        }
    }

    public string source
    {
        get
        {
            return "data_challenge.tbl";
        }
    }

    /// <summary>
    /// Register runs first because it clears Table.NewHelper and re-adds this table's factories.
    /// The base Load then gets the path, "data_challenge.tbl" and the layout number, which equals
    /// data_Challenge.Version.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, 3298973235u);
    }

    /// <summary>
    /// Casts the base lookup result. The key is meant to be the challenge ID that Key() returns.
    /// </summary>
    public data_Challenge Find(uint key)
    {
        return (data_Challenge)this.FindInternal(key);
    }

    public static object Newdata_Challenge()
    {
        return new data_Challenge();
    }

    public static object Newdata_ChallengeIconData()
    {
        return new data_Challenge.IconData();
    }

    public static object Newdata_ChallengeAwardsList()
    {
        return new data_Challenge.AwardsList();
    }

    public static object Newdata_ChallengeCostItemData()
    {
        return new data_Challenge.CostItemData();
    }

    public static object Newdata_ChallengeSpecialEventData()
    {
        return new data_Challenge.SpecialEventData();
    }

    public static object Newdata_ChallengeSpecialEventList()
    {
        return new data_Challenge.SpecialEventList();
    }

    private static void Register()
    {
        // Clearing drops factories that another manager registered. Each table's Load must
        // therefore finish before another table's Register runs.
        Table.NewHelper.Clear();
        // Six registrations, one for the record and one for each of its five nested classes.
        Table.NewHelper.Register(typeof(data_Challenge), new Table.NewHelper.Handle(Newdata_Challenge));
        Table.NewHelper.Register(typeof(data_Challenge.IconData), new Table.NewHelper.Handle(Newdata_ChallengeIconData));
        Table.NewHelper.Register(typeof(data_Challenge.AwardsList), new Table.NewHelper.Handle(Newdata_ChallengeAwardsList));
        Table.NewHelper.Register(typeof(data_Challenge.CostItemData), new Table.NewHelper.Handle(Newdata_ChallengeCostItemData));
        Table.NewHelper.Register(typeof(data_Challenge.SpecialEventData), new Table.NewHelper.Handle(Newdata_ChallengeSpecialEventData));
        Table.NewHelper.Register(typeof(data_Challenge.SpecialEventList), new Table.NewHelper.Handle(Newdata_ChallengeSpecialEventList));
    }
}
