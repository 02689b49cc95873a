/*
 * Holds one row of the buff table, and a singleton that loads those rows and looks them up.
 * BuffBase.Load fills every field in one chained pass over a byte buffer, starting at an index,
 * and returns the loader's Size. Nested record types such as the function lists are read by the
 * same loader. BuffBaseManager.Load first runs Register, which calls NewHelper.Clear and then
 * pairs BuffBase and each nested type with a factory that returns a new instance. Only after that
 * does it call the inherited Load with the table file name and BuffBase.Version. Rows are later
 * fetched by buff id through Find.
 */
using System.Collections.Generic;
using Table;

/// <summary>
/// Fields are private and are read only through getters, and Load is the only writer shown. Key
/// returns the buff id, so that field is the lookup key used by Find.
/// </summary>
public class BuffBase : Binary, IKey
{
	private uint m_buff_id;
	private String m_name;
	private uint m_DescribeIndex;
	private String m_buff_describe;
	private String m_buff_path;
	private byte m_buff_ui_type;
	private byte m_buff_ui_name;
	private byte m_type;
	private byte m_effecter_type;
	private byte m_same_caster;
	private byte m_different_caster;
	private uint m_add_num;
	private String m_buff_group;
	/// <summary>
	/// Nested record of a buff group string followed by a uint id, read in that order by its own
	/// Load. be_rejectedData below has the same layout but is a separate type with its own factory
	/// registration.
	/// </summary>
	public class rejectData : Binary
	{
		private String m_buff_group;
		private uint m_id;
		public String buffGroup { get { return m_buff_group; } }
		public uint id { get { return m_id; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_buff_group).Load(ref m_id);
			return loader.Size;
		}
	}
	private rejectData m_rejectDt;
	/// <summary>
	/// Same two fields and read order as rejectData. Because it is a distinct type, Register has to
	/// list it separately.
	/// </summary>
	public class be_rejectedData : Binary
	{
		private String m_buff_group;
		private uint m_id;
		public String buffGroup { get { return m_buff_group; } }
		public uint id { get { return m_id; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_buff_group).Load(ref m_id);
			return loader.Size;
		}
	}
	private be_rejectedData m_be_rejectedDt;
	private byte m_can_remove;
	private uint m_life_time;
	private uint m_interval_time;
	/// <summary>
	/// Each of the *_functionList classes wraps one list of strings and loads it with a single
	/// loader call. They differ only in type, so each appears separately in Register and each
	/// BuffBase field holds its own instance. BuffBase.Load reads the start, loop, end, attack and
	/// hit lists in that order, then the enter, stay and leave lists later.
	/// </summary>
	public class start_functionList : Binary
	{
		private List<String> m_list;
		public List<String> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private start_functionList m_start_functionLs;
	public class loop_functionList : Binary
	{
		private List<String> m_list;
		public List<String> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private loop_functionList m_loop_functionLs;
	public class end_functionList : Binary
	{
		private List<String> m_list;
		public List<String> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private end_functionList m_end_functionLs;
	public class attack_functionList : Binary
	{
		private List<String> m_list;
		public List<String> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private attack_functionList m_attack_functionLs;
	public class hit_functionList : Binary
	{
		private List<String> m_list;
		public List<String> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private hit_functionList m_hit_functionLs;
	private uint m_function_cd;
	private uint m_function_chance;
	private uint m_aura_r;
	/// <summary>
	/// Read after function_cd, function_chance and aura_r rather than next to the other function
	/// lists; this position in the chain is part of the row layout.
	/// </summary>
	public class enter_functionList : Binary
	{
		private List<String> m_list;
		public List<String> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private enter_functionList m_enter_functionLs;
	public class stay_functionList : Binary
	{
		private List<String> m_list;
		public List<String> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private stay_functionList m_stay_functionLs;
	public class leave_functionList : Binary
	{
		private List<String> m_list;
		public List<String> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private leave_functionList m_leave_functionLs;
	private String m_effect_path;
	private byte m_effect_type;
	private String m_attach_bone;
	/// <summary>
	/// Wraps a list of signed ints rather than strings. power_rimData below has the same shape
	/// under a different type.
	/// </summary>
	public class pos_offectList : Binary
	{
		private List<int> m_list;
		public List<int> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private pos_offectList m_pos_offectLs;
	private uint m_effect_delay;
	private String m_sound_path;
	private byte m_sound_type;
	private uint m_sound_delay;
	private String m_model_change;
	public class power_rimData : Binary
	{
		private List<int> m_list;
		public List<int> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private power_rimData m_power_rimDt;
	private uint m_priority;
	private int m_power_rim_delay;
	public const uint Version = 2546328676;
	public BuffBase()
	{
	}

	/// <summary>
	/// Widens the uint buff id to ulong to satisfy IKey; a row with buff id 7 gives key 7.
	/// </summary>
	public ulong Key()
	{
		return this.m_buff_id;
	}

	public uint buffId { get { return m_buff_id; } }
	public string name { get { return m_name; } }
	public uint describeIndex { get { return m_DescribeIndex; } }
	public string buffDescribe { get { return m_buff_describe; } }
	public string buffPath { get { return m_buff_path; } }
	public byte buffUiType { get { return m_buff_ui_type; } }
	public byte buffUiName { get { return m_buff_ui_name; } }
	public byte type { get { return m_type; } }
	public byte effecterType { get { return m_effecter_type; } }
	public byte sameCaster { get { return m_same_caster; } }
	public byte differentCaster { get { return m_different_caster; } }
	public uint addNum { get { return m_add_num; } }
	public string buffGroup { get { return m_buff_group; } }
	public rejectData rejectDt { get { return m_rejectDt; } }
	public be_rejectedData beRejectedDt { get { return m_be_rejectedDt; } }
	public byte canRemove { get { return m_can_remove; } }
	public uint lifeTime { get { return m_life_time; } }
	public uint intervalTime { get { return m_interval_time; } }
	public start_functionList startFunctionLs { get { return m_start_functionLs; } }
	public loop_functionList loopFunctionLs { get { return m_loop_functionLs; } }
	public end_functionList endFunctionLs { get { return m_end_functionLs; } }
	public attack_functionList attackFunctionLs { get { return m_attack_functionLs; } }
	public hit_functionList hitFunctionLs { get { return m_hit_functionLs; } }
	public uint functionCd { get { return m_function_cd; } }
	public uint functionChance { get { return m_function_chance; } }
	public uint auraR { get { return m_aura_r; } }
	public enter_functionList enterFunctionLs { get { return m_enter_functionLs; } }
	public stay_functionList stayFunctionLs { get { return m_stay_functionLs; } }
	public leave_functionList leaveFunctionLs { get { return m_leave_functionLs; } }
	public string effectPath { get { return m_effect_path; } }
	public byte effectType { get { return m_effect_type; } }
	public string attachBone { get { return m_attach_bone; } }
	public pos_offectList posOffectLs { get { return m_pos_offectLs; } }
	public uint effectDelay { get { return m_effect_delay; } }
	public string soundPath { get { return m_sound_path; } }
	public byte soundType { get { return m_sound_type; } }
	public uint soundDelay { get { return m_sound_delay; } }
	public string modelChange { get { return m_model_change; } }
	public power_rimData powerRimDt { get { return m_power_rimDt; } }
	public uint priority { get { return m_priority; } }
	public int powerRimDelay { get { return m_power_rim_delay; } }

	/// <summary>
	/// Reads every field in declaration order from buffer, starting at index, through one Loader.
	/// The order of the chain defines where each value sits in a row. Inserting, removing or
	/// reordering a call shifts every later field, and the table data must match. Nested records
	/// (rejectDt, the function lists, posOffectLs, powerRimDt) are read in place within the same
	/// chain. The result is the loader's Size after the last field.
	/// </summary>
	public override int Load(byte[] buffer, int index)
	{
		var loader = new Loader(ref buffer, index);
		loader.Load(ref m_buff_id).Load(ref m_name).Load(ref m_DescribeIndex).Load(ref m_buff_describe).Load(ref m_buff_path).Load(ref m_buff_ui_type).Load(ref m_buff_ui_name).Load(ref m_type).Load(ref m_effecter_type).Load(ref m_same_caster).Load(ref m_different_caster).Load(ref m_add_num).Load(ref m_buff_group).Load(ref m_rejectDt).Load(ref m_be_rejectedDt).Load(ref m_can_remove).Load(ref m_life_time).Load(ref m_interval_time).Load(ref m_start_functionLs).Load(ref m_loop_functionLs).Load(ref m_end_functionLs).Load(ref m_attack_functionLs).Load(ref m_hit_functionLs).Load(ref m_function_cd).Load(ref m_function_chance).Load(ref m_aura_r).Load(ref m_enter_functionLs).Load(ref m_stay_functionLs).Load(ref m_leave_functionLs).Load(ref m_effect_path).Load(ref m_effect_type).Load(ref m_attach_bone).Load(ref m_pos_offectLs).Load(ref m_effect_delay).Load(ref m_sound_path).Load(ref m_sound_type).Load(ref m_sound_delay).Load(ref m_model_change).Load(ref m_power_rimDt).Load(ref m_priority).Load(ref m_power_rim_delay);
		return loader.Size;
	}
}
/// <summary>
/// Shared loader and lookup for BuffBase rows. The private constructor means ms_instance is the
/// only instance.
/// </summary>
public sealed class BuffBaseManager : Manager<BuffBase>
{
	private BuffBaseManager()
	{
	}

	static private BuffBaseManager ms_instance = new BuffBaseManager();
	static public BuffBaseManager instance { get { return ms_instance; } }

	/// <summary>
	/// Table file name handed to the inherited Load together with the path argument.
	/// </summary>
	public string source { get { return "buffbase.tbl"; } }
	/// <summary>
	/// Register runs before the inherited Load, so the factories for BuffBase and its nested types
	/// are in place while rows are read. Returns whatever the inherited Load returns.
	/// </summary>
	public bool Load(string path)
	{
		Register();
		return Load(path, source, BuffBase.Version);
	}

	/// <summary>
	/// Forwards a buff id to FindInternal. This is the same uint buff id that Key returns widened
	/// to ulong.
	/// </summary>
	public BuffBase Find(uint key)
	{
		return FindInternal(key);
	}

	/// <summary>
	/// Each factory returns a fresh object per call and is paired with its type in Register. Adding
	/// a nested type to BuffBase therefore needs both a factory here and a line in Register.
	/// </summary>
	static public object NewBuffBase()
	{
		return new BuffBase();
	}
	static public object NewBuffBaserejectData()
	{
		return new BuffBase.rejectData();
	}
	static public object NewBuffBasebe_rejectedData()
	{
		return new BuffBase.be_rejectedData();
	}
	static public object NewBuffBasestart_functionList()
	{
		return new BuffBase.start_functionList();
	}
	static public object NewBuffBaseloop_functionList()
	{
		return new BuffBase.loop_functionList();
	}
	static public object NewBuffBaseend_functionList()
	{
		return new BuffBase.end_functionList();
	}
	static public object NewBuffBaseattack_functionList()
	{
		return new BuffBase.attack_functionList();
	}
	static public object NewBuffBasehit_functionList()
	{
		return new BuffBase.hit_functionList();
	}
	static public object NewBuffBaseenter_functionList()
	{
		return new BuffBase.enter_functionList();
	}
	static public object NewBuffBasestay_functionList()
	{
		return new BuffBase.stay_functionList();
	}
	static public object NewBuffBaseleave_functionList()
	{
		return new BuffBase.leave_functionList();
	}
	static public object NewBuffBasepos_offectList()
	{
		return new BuffBase.pos_offectList();
	}
	static public object NewBuffBasepower_rimData()
	{
		return new BuffBase.power_rimData();
	}
	/// <summary>
	/// Calls NewHelper.Clear, then registers thirteen types: BuffBase plus its twelve nested record
	/// types. Because Load calls it, this runs again on every Load call.
	/// </summary>
	static private void Register()
	{
		NewHelper.Clear();

		NewHelper.Register(typeof(BuffBase), NewBuffBase);
		NewHelper.Register(typeof(BuffBase.rejectData), NewBuffBaserejectData);
		NewHelper.Register(typeof(BuffBase.be_rejectedData), NewBuffBasebe_rejectedData);
		NewHelper.Register(typeof(BuffBase.start_functionList), NewBuffBasestart_functionList);
		NewHelper.Register(typeof(BuffBase.loop_functionList), NewBuffBaseloop_functionList);
		NewHelper.Register(typeof(BuffBase.end_functionList), NewBuffBaseend_functionList);
		NewHelper.Register(typeof(BuffBase.attack_functionList), NewBuffBaseattack_functionList);
		NewHelper.Register(typeof(BuffBase.hit_functionList), NewBuffBasehit_functionList);
		NewHelper.Register(typeof(BuffBase.enter_functionList), NewBuffBaseenter_functionList);
		NewHelper.Register(typeof(BuffBase.stay_functionList), NewBuffBasestay_functionList);
		NewHelper.Register(typeof(BuffBase.leave_functionList), NewBuffBaseleave_functionList);
		NewHelper.Register(typeof(BuffBase.pos_offectList), NewBuffBasepos_offectList);
		NewHelper.Register(typeof(BuffBase.power_rimData), NewBuffBasepower_rimData);
	}

}
