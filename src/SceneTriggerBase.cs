/*
 * Holds one scene-trigger record from a binary table and the singleton that loads and finds such
 * records. SceneTriggerBase.Load reads a name, byte-coded type and unit fields, and three list
 * wrappers in fixed order. TriggerFunction is a list of strings used for both the destroy and
 * trigger functions, DelayTime a list of uints and UnitType a list of bytes.
 * SceneTriggerBaseManager.Load resets NewHelper to these four types before loading
 * scenetrigger_base.tbl; Find looks records up by baseid.
 */
using Table;
using System.Collections.Generic;

public class SceneTriggerBase : Binary, IKey
{
    private uint                           m_baseid;
    private String                         m_trigger_name;
    private byte                           m_trigger_type;
    private byte                           m_destroy_type;
    private TriggerFunction                m_destroy_func;
    private DelayTime                      m_delay_time;
    private TriggerFunction                m_trigger_func;
    private byte                           m_apply_unit;
    private UnitType                       m_unit_type;
    /// <summary>
    /// Key returns baseid widened to ulong; Find takes a uint, so the two always agree.
    /// </summary>
    public ulong Key ()
    {
        return this.m_baseid;
    }
    /// <summary>
    /// One nested type serves both m_destroy_func and m_trigger_func, so changing its layout
    /// changes how both fields are read.
    /// </summary>
    public class TriggerFunction: Binary
    {
        public TriggerFunction()
        {
        }

        private List<String> m_list;
        public List<String> list
        {
            get
            {
                return this.m_list;
            }
        }

        /// <summary>
        /// Reads the single list of strings from index and returns the Loader's Size after the
        /// read.
        /// </summary>
        public override int Load(byte[] buffer, int index)
        {
            Loader loader = new Loader(ref buffer, index);
            loader.Load(ref m_list);
            return loader.Size;
        }
    }

    public class DelayTime: Binary
    {
        public DelayTime()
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

    public class UnitType: Binary
    {
        public UnitType()
        {
        }

        private List<byte> m_list;
        public List<byte> list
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
    public string triggerName
    {
        get { return m_trigger_name;}
    }
    public byte triggerType
    {
        get { return m_trigger_type; }
    }
    public byte destroyType
    {
        get { return m_destroy_type; }
    }
    public TriggerFunction destroyFunc
    {
        get { return m_destroy_func; }
    }
    public DelayTime delayTime
    {
        get { return m_delay_time; }
    }
    public TriggerFunction triggerFunc
    {
        get { return m_trigger_func; }
    }
    public byte applyUnit
    {
        get { return m_apply_unit; }
    }
    public UnitType unitType
    {
        get { return m_unit_type; }
    }

    /// <summary>
    /// Fields are read in declaration order, so the sequence must match scenetrigger_base.tbl
    /// exactly. m_destroy_func comes before m_delay_time and m_trigger_func after it, so swapping
    /// the two TriggerFunction reads would silently exchange the two lists.
    /// </summary>
    public override int Load(byte[] buffer, int index)
    {
        Loader loader = new Loader(ref buffer, index);
        loader.Load(ref m_baseid)
            .Load(ref m_trigger_name)
            .Load(ref m_trigger_type)
            .Load(ref m_destroy_type)
            .Load(ref m_destroy_func)
            .Load(ref m_delay_time)
            .Load(ref m_trigger_func)
            .Load(ref m_apply_unit)
            .Load(ref m_unit_type)
            ;
        return loader.Size;
    }
    
    /// <summary>
    /// Passed with the file name to the base Manager load.
    /// </summary>
    public const uint Version = 1381394409u;
}

public sealed class SceneTriggerBaseManager : Manager<SceneTriggerBase>
{
    private SceneTriggerBaseManager()
    {

    }

    private static readonly SceneTriggerBaseManager ms_instance = new SceneTriggerBaseManager();
    public static SceneTriggerBaseManager instance
    {
        get { return ms_instance; }
    }

    public string source
    {
        get { return "scenetrigger_base.tbl"; }
    }

    /// <summary>
    /// Register runs before every load, because NewHelper only holds the types of the most recently
    /// registered table.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, SceneTriggerBase.Version);
    }

    public SceneTriggerBase Find(uint key)
    {
		return FindInternal(key);        
    }

    /// <summary>
    /// Registers TriggerFunction once even though two fields use it, since the registry is keyed by
    /// type.
    /// </summary>
    private static void Register()
    {
        NewHelper.Clear();

        NewHelper.Register(typeof(SceneTriggerBase), NewSceneTriggerBase);
        NewHelper.Register(typeof(SceneTriggerBase.TriggerFunction), NewSceneTriggerBaseTriggerFunction);
        NewHelper.Register(typeof(SceneTriggerBase.DelayTime), NewSceneTriggerBaseDelayTime);
        NewHelper.Register(typeof(SceneTriggerBase.UnitType), NewSceneTriggerBaseUnitType);
    }

    /// <summary>
    /// Each factory returns a new, unloaded instance as object for NewHelper to store against its
    /// type.
    /// </summary>
    public static object NewSceneTriggerBase() { return new SceneTriggerBase();}
    public static object NewSceneTriggerBaseTriggerFunction() { return new SceneTriggerBase.TriggerFunction();}
    public static object NewSceneTriggerBaseDelayTime() { return new SceneTriggerBase.DelayTime();}
    public static object NewSceneTriggerBaseUnitType() { return new SceneTriggerBase.UnitType();}
}
