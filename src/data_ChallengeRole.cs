/*
 * Defines the role record read from "data_challengerole.tbl" and its singleton manager. A
 * data_ChallengeRole reads seventeen fields keyed by roleID. Among them are six Table.String icon
 * and sound names and three lists: SkillsList of SkillsData, UnlockConditionList of
 * UnlockConditionData, and SpecialityList of Table.String. Each SkillsData holds its own
 * SkillsInfoSubList of strings, so loading nests four levels deep: role, skill list, skill, info
 * list. The manager resets the shared Table.NewHelper, registers all seven types, then passes the
 * path, file name and layout number to the base loader.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One role row. Its lookup key is roleID widened to ulong.
/// </summary>
public class data_ChallengeRole : Table.Binary, Table.IKey
{
    private uint m_RoleID;
    /// <summary>
    /// mainType, subType and sortIndex are signed bytes, so each ranges from -128 to 127.
    /// </summary>
    private sbyte m_MainType;
    private sbyte m_SubType;
    private sbyte m_SortIndex;
    private uint m_RoleNameIndex;
    private Table.String m_StoryRoleIcon;
    private uint m_RoleBgColorID;
    private Table.String m_SelectingRoleIcon;
    private Table.String m_NameIcon;
    private Table.String m_HeadIcon;
    private Table.String m_InfoIcon;
    private SkillsList m_SkillsLs;
    private UnlockConditionList m_UnlockConditionLs;
    private uint m_SpecialSkillIndex;
    private SpecialityList m_SpecialityLs;
    /// <summary>
    /// Stored as an sbyte rather than a bool, so callers compare it against a number.
    /// </summary>
    private sbyte m_IsRecommend;
    private Table.String m_SelectSound;
    /// <summary>
    /// Must match the literal in data_ChallengeRoleManager.Load.
    /// </summary>
    public const uint Version = 3169239527u;
    public data_ChallengeRole() : base()
    {
    }

    public ulong Key()
    {
        return this.m_RoleID;
    }

    public uint roleID
    {
        get
        {
            return this.m_RoleID;
        }
    }

    public sbyte mainType
    {
        get
        {
            return this.m_MainType;
        }
    }

    public sbyte subType
    {
        get
        {
            return this.m_SubType;
        }
    }

    public sbyte sortIndex
    {
        get
        {
            return this.m_SortIndex;
        }
    }

    public uint roleNameIndex
    {
        get
        {
            return this.m_RoleNameIndex;
        }
    }

    public string storyRoleIcon
    {
        get
        {
            return (string)this.m_StoryRoleIcon;
        }
    }

    public uint roleBgColorID
    {
        get
        {
            return this.m_RoleBgColorID;
        }
    }

    public string selectingRoleIcon
    {
        get
        {
            return (string)this.m_SelectingRoleIcon;
        }
    }

    public string nameIcon
    {
        get
        {
            return (string)this.m_NameIcon;
        }
    }

    public string headIcon
    {
        get
        {
            return (string)this.m_HeadIcon;
        }
    }

    public string infoIcon
    {
        get
        {
            return (string)this.m_InfoIcon;
        }
    }

    public SkillsList skillsLs
    {
        get
        {
            return this.m_SkillsLs;
        }
    }

    public UnlockConditionList unlockConditionLs
    {
        get
        {
            return this.m_UnlockConditionLs;
        }
    }

    public uint specialSkillIndex
    {
        get
        {
            return this.m_SpecialSkillIndex;
        }
    }

    public SpecialityList specialityLs
    {
        get
        {
            return this.m_SpecialityLs;
        }
    }

    public sbyte isRecommend
    {
        get
        {
            return this.m_IsRecommend;
        }
    }

    public string selectSound
    {
        get
        {
            return (string)this.m_SelectSound;
        }
    }

    /// <summary>
    /// The read order mixes signed bytes, uints, strings and nested lists. Any change to this
    /// sequence shifts every field after it and must be matched in the table data and the Version
    /// value. Until this runs, all string and list fields are null.
    /// </summary>
    public override int Load(byte[] buffer, int index)
    {
        var loader = new Table.Loader(ref buffer, index);
        loader
        .Load(ref m_RoleID)
        .Load(ref m_MainType)
        .Load(ref m_SubType)
        .Load(ref m_SortIndex)
        .Load(ref m_RoleNameIndex)
        .Load(ref m_StoryRoleIcon)
        .Load(ref m_RoleBgColorID)
        .Load(ref m_SelectingRoleIcon)
        .Load(ref m_NameIcon)
        .Load(ref m_HeadIcon)
        .Load(ref m_InfoIcon)
        .Load(ref m_SkillsLs)
        .Load(ref m_UnlockConditionLs)
        .Load(ref m_SpecialSkillIndex)
        .Load(ref m_SpecialityLs)
        .Load(ref m_IsRecommend)
        .Load(ref m_SelectSound)
        ;
        return loader.Size;
    }

    /// <summary>
    /// A list kept as Table.String. Unlike the record's own string getters, its getter does no
    /// conversion, so callers convert each element themselves.
    /// </summary>
    public class SkillsInfoSubList : Table.Binary
    {
        private List<Table.String> m_list;
        public SkillsInfoSubList() : base()
        {
        }

        public List<Table.String> list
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
    /// One skill. Its info list is read first, then icon, nameIndex and location.
    /// </summary>
    public class SkillsData : Table.Binary
    {
        /// <summary>
        /// A nested list inside a list element, loaded through its own Load when SkillsData reaches
        /// it.
        /// </summary>
        private SkillsInfoSubList m_InfoLs;
        private Table.String m_Icon;
        private uint m_NameIndex;
        private Table.String m_Location;
        public SkillsData() : base()
        {
        }

        public SkillsInfoSubList infoLs
        {
            get
            {
                return this.m_InfoLs;
            }
        }

        public string icon
        {
            get
            {
                return (string)this.m_Icon;
            }
        }

        public uint nameIndex
        {
            get
            {
                return this.m_NameIndex;
            }
        }

        public string location
        {
            get
            {
                return (string)this.m_Location;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_InfoLs)
            .Load(ref m_Icon)
            .Load(ref m_NameIndex)
            .Load(ref m_Location)
            ;
            return loader.Size;
        }
    }

    /// <summary>
    /// Holds the skills. Each element carries its own SkillsInfoSubList, so an empty outer list
    /// means no inner lists are read.
    /// </summary>
    public class SkillsList : Table.Binary
    {
        private List<SkillsData> m_list;
        public SkillsList() : base()
        {
        }

        public List<SkillsData> list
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
    /// An unlock rule: a byte type and two uint parameters, read in that order.
    /// </summary>
    public class UnlockConditionData : Table.Binary
    {
        private byte m_Type;
        private uint m_Param1;
        private uint m_Param2;
        public UnlockConditionData() : base()
        {
        }

        public byte type
        {
            get
            {
                return this.m_Type;
            }
        }

        public uint param1
        {
            get
            {
                return this.m_Param1;
            }
        }

        public uint param2
        {
            get
            {
                return this.m_Param2;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_Type)
            .Load(ref m_Param1)
            .Load(ref m_Param2)
            ;
            return loader.Size;
        }
    }

    /// <summary>
    /// Wraps the unlock rules. The getter returns the loaded List itself, so changes through it
    /// affect the shared record.
    /// </summary>
    public class UnlockConditionList : Table.Binary
    {
        private List<UnlockConditionData> m_list;
        public UnlockConditionList() : base()
        {
        }

        public List<UnlockConditionData> list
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
    /// Same shape as SkillsInfoSubList, a list of Table.String, but a separate type with its own
    /// factory. Its elements also need manual conversion to string.
    /// </summary>
    public class SpecialityList : Table.Binary
    {
        private List<Table.String> m_list;
        public SpecialityList() : base()
        {
        }

        public List<Table.String> list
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
/*TABLE: data_ChallengeRole*/
public sealed class data_ChallengeRoleManager : Table.Manager<data_ChallengeRole>
{
    /// <summary>
    /// The single manager instance, created at type initialization. The private constructor
    /// prevents others.
    /// </summary>
    private static readonly data_ChallengeRoleManager ms_instance = new data_ChallengeRoleManager();
    private data_ChallengeRoleManager() : base()
    {
    }

    public static data_ChallengeRoleManager instance
    {
        get
        {
            return data_ChallengeRoleManager.ms_instance;
        }
    }

    public string source
    {
        get
        {
            return "data_challengerole.tbl";
        }
    }

    /// <summary>
    /// Register clears Table.NewHelper and adds seven factories, one per class in
    /// data_ChallengeRole. Only then does the base Load use the path, "data_challengerole.tbl" and
    /// the layout number.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, 3169239527u);
    }

    public data_ChallengeRole Find(uint key)
    {
        return (data_ChallengeRole)this.FindInternal(key);
    }

    public static object Newdata_ChallengeRole()
    {
        return new data_ChallengeRole();
    }

    public static object Newdata_ChallengeRoleSkillsInfoSubList()
    {
        return new data_ChallengeRole.SkillsInfoSubList();
    }

    public static object Newdata_ChallengeRoleSkillsData()
    {
        return new data_ChallengeRole.SkillsData();
    }

    public static object Newdata_ChallengeRoleSkillsList()
    {
        return new data_ChallengeRole.SkillsList();
    }

    public static object Newdata_ChallengeRoleUnlockConditionData()
    {
        return new data_ChallengeRole.UnlockConditionData();
    }

    public static object Newdata_ChallengeRoleUnlockConditionList()
    {
        return new data_ChallengeRole.UnlockConditionList();
    }

    public static object Newdata_ChallengeRoleSpecialityList()
    {
        return new data_ChallengeRole.SpecialityList();
    }

    private static void Register()
    {
        // The helper is shared by every manager, so clearing it here removes other tables'
        // factories; tables must load one at a time.
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_ChallengeRole), new Table.NewHelper.Handle(Newdata_ChallengeRole));
        Table.NewHelper.Register(typeof(data_ChallengeRole.SkillsInfoSubList), new Table.NewHelper.Handle(Newdata_ChallengeRoleSkillsInfoSubList));
        Table.NewHelper.Register(typeof(data_ChallengeRole.SkillsData), new Table.NewHelper.Handle(Newdata_ChallengeRoleSkillsData));
        Table.NewHelper.Register(typeof(data_ChallengeRole.SkillsList), new Table.NewHelper.Handle(Newdata_ChallengeRoleSkillsList));
        Table.NewHelper.Register(typeof(data_ChallengeRole.UnlockConditionData), new Table.NewHelper.Handle(Newdata_ChallengeRoleUnlockConditionData));
        Table.NewHelper.Register(typeof(data_ChallengeRole.UnlockConditionList), new Table.NewHelper.Handle(Newdata_ChallengeRoleUnlockConditionList));
        Table.NewHelper.Register(typeof(data_ChallengeRole.SpecialityList), new Table.NewHelper.Handle(Newdata_ChallengeRoleSpecialityList));
    }
}
