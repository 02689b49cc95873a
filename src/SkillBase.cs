/*
 * Holds one skill record from a binary table and the singleton that loads and finds such records.
 * SkillBase.Load reads ids, a description, level and type bytes, cooldown and rate numbers, two
 * buff-id lists and an icon path in one fixed chain. begain_buffList and hit_buffList each wrap a
 * single list of uints so they can be read like any other field. SkillBaseManager.Load resets
 * NewHelper to SkillBase and its two list types, then loads skillbase.tbl with Version; Find looks
 * records up by baseid.
 */
using Table;
using System.Collections.Generic;

public class SkillBase : Binary, IKey
{
    private uint                           m_baseid;
    private uint                           m_NameIndex;
    private uint                           m_NameSuffixIndex;
    private String                         m_describtion;
    private String                         m_action_id;
    private uint                           m_master_skill;
    private byte                           m_skill_lv;
    private byte                           m_type;
    private uint                           m_skill_cd;
    private ushort                         m_SPAP;
    private uint                           m_baoji_jilv;
    private uint                           m_baoji_beilv;
    private begain_buffList                m_begain_buffLs;
    private hit_buffList                   m_hit_buffLs;
    private ushort                         m_skill_cp;
    private uint                           m_unique_skill;
    private byte                           m_icon_show;
    private String                         m_pathicon;
    /// <summary>
    /// Key returns baseid widened to ulong; Find takes a uint, so every key fits.
    /// </summary>
    public ulong Key ()
    {
        return this.m_baseid;
    }
    /// <summary>
    /// Buff ids read before hit_buffList; both wrappers share the same shape and differ only in
    /// name and registration.
    /// </summary>
    public class begain_buffList: Binary
    {
        public begain_buffList()
        {
        }

        private List<uint> m_list;
        public List<uint> list
        {
            get
            {
                return this.m_list;
            }
        }

        /// <summary>
        /// Reads the single list of uints from index and returns the Loader's Size after the read.
        /// </summary>
        public override int Load(byte[] buffer, int index)
        {
            Loader loader = new Loader(ref buffer, index);
            loader.Load(ref m_list);
            return loader.Size;
        }
    }

    public class hit_buffList: Binary
    {
        public hit_buffList()
        {
        }

        private List<uint> m_list;
        public List<uint> list
        {
            get
            {
                return this.m_list;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            Loader loader = new Loader(ref buffer, index);
            loader.Load(ref m_list);
            return loader.Size;
        }
    }

    public uint baseid
    {
        get { return m_baseid; }
    }
    public uint nameIndex
    {
        get { return m_NameIndex; }
    }
    public uint nameSuffixIndex
    {
        get { return m_NameSuffixIndex; }
    }
    public string describtion
    {
        get { return m_describtion;}
    }
    public string actionId
    {
        get { return m_action_id;}
    }
    public uint masterSkill
    {
        get { return m_master_skill; }
    }
    public byte skillLv
    {
        get { return m_skill_lv; }
    }
    public byte type
    {
        get { return m_type; }
    }
    public uint skillCd
    {
        get { return m_skill_cd; }
    }
    /// <summary>
    /// Returns m_SPAP unchanged, as the ushort it was read as.
    /// </summary>
    public ushort sPAP
    {
        get { return m_SPAP; }
    }
    public uint baojiJilv
    {
        get { return m_baoji_jilv; }
    }
    public uint baojiBeilv
    {
        get { return m_baoji_beilv; }
    }
    public begain_buffList begainBuffLs
    {
        get { return m_begain_buffLs; }
    }
    public hit_buffList hitBuffLs
    {
        get { return m_hit_buffLs; }
    }
    public ushort skillCp
    {
        get { return m_skill_cp; }
    }
    public uint uniqueSkill
    {
        get { return m_unique_skill; }
    }
    public byte iconShow
    {
        get { return m_icon_show; }
    }
    public string pathicon
    {
        get { return m_pathicon;}
    }

    /// <summary>
    /// The order here is the record layout. Widths follow the field types: m_skill_lv and m_type
    /// are bytes, m_SPAP and m_skill_cp are ushorts. Changing a field's type therefore shifts every
    /// later read and must match skillbase.tbl. For example m_skill_cp follows m_hit_buffLs, so a
    /// misread buff list would misplace it and every field after it.
    /// </summary>
    public override int Load(byte[] buffer, int index)
    {
        Loader loader = new Loader(ref buffer, index);
        loader.Load(ref m_baseid)
            .Load(ref m_NameIndex)
            .Load(ref m_NameSuffixIndex)
            .Load(ref m_describtion)
            .Load(ref m_action_id)
            .Load(ref m_master_skill)
            .Load(ref m_skill_lv)
            .Load(ref m_type)
            .Load(ref m_skill_cd)
            .Load(ref m_SPAP)
            .Load(ref m_baoji_jilv)
            .Load(ref m_baoji_beilv)
            .Load(ref m_begain_buffLs)
            .Load(ref m_hit_buffLs)
            .Load(ref m_skill_cp)
            .Load(ref m_unique_skill)
            .Load(ref m_icon_show)
            .Load(ref m_pathicon)
            ;
        return loader.Size;
    }
    
    /// <summary>
    /// Passed with the file name to the base Manager load.
    /// </summary>
    public const uint Version = 2423223429u;
}

public sealed class SkillBaseManager : Manager<SkillBase>
{
    private SkillBaseManager()
    {

    }

    /// <summary>
    /// Created once at type initialisation; the private constructor keeps it the only instance.
    /// </summary>
    private static readonly SkillBaseManager ms_instance = new SkillBaseManager();
    public static SkillBaseManager instance
    {
        get { return ms_instance; }
    }

    public string source
    {
        get { return "skillbase.tbl"; }
    }

    /// <summary>
    /// Register runs first because it clears NewHelper of whatever table was registered before; the
    /// bool is the base load's result.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, SkillBase.Version);
    }

    public SkillBase Find(uint key)
    {
		return FindInternal(key);        
    }

    /// <summary>
    /// Registers only SkillBase and its two buff-list types, after clearing any earlier
    /// registrations.
    /// </summary>
    private static void Register()
    {
        NewHelper.Clear();

        NewHelper.Register(typeof(SkillBase), NewSkillBase);
        NewHelper.Register(typeof(SkillBase.begain_buffList), NewSkillBasebegain_buffList);
        NewHelper.Register(typeof(SkillBase.hit_buffList), NewSkillBasehit_buffList);
    }

    /// <summary>
    /// Each factory returns a fresh, unloaded instance as object for NewHelper to store against its
    /// type.
    /// </summary>
    public static object NewSkillBase() { return new SkillBase();}
    public static object NewSkillBasebegain_buffList() { return new SkillBase.begain_buffList();}
    public static object NewSkillBasehit_buffList() { return new SkillBase.hit_buffList();}
}
