/*
 * Holds one row of the bullet table, and a singleton that loads rows and finds them by base id.
 * BulletBase is flat: its Load reads scalar and string fields in one chained pass and uses no
 * nested record types. As a result, BulletBaseManager.Register pairs only BulletBase itself with a
 * factory, after calling NewHelper.Clear. The manager's Load registers first, then calls the
 * inherited Load with bullet_base.tbl and BulletBase.Version.
 */
using Table;

/// <summary>
/// The base id is returned by Key and used by Find. Among the speed fields, ac_speed is a signed
/// int while the others are uint, so only it can hold a negative value.
/// </summary>
public class BulletBase : Binary, IKey
{
	private uint m_base_id;
	private String m_name;
	private byte m_move_type;
	private byte m_trigger_type_object;
	private byte m_trigger_type_role;
	private byte m_trigger_type_skill;
	private byte m_can_rebound;
	private byte m_rebound_level;
	private byte m_rebound_type;
	private byte m_track_type;
	private uint m_speed;
	private int m_ac_speed;
	private uint m_ac_delay_time;
	private uint m_max_speed;
	private uint m_min_speed;
	private uint m_change_speed;
	private uint m_life_time;
	private uint m_track_max_dis;
	private uint m_track_max_time;
	private uint m_track_max_player_dis;
	private byte m_track_mode;
	private byte m_live_mode;
	private uint m_max_dis;
	private String m_track_bone;
	/// <summary>
	/// Stored and read as a string, not a number.
	/// </summary>
	private String m_track_max_angle;
	private uint m_max_count;
	public const uint Version = 671824749;
	public BulletBase()
	{
	}

	public ulong Key()
	{
		// Widens the uint base id to ulong; base id 300 gives key 300.
		return this.m_base_id;
	}

	public uint baseId { get { return m_base_id; } }
	public string name { get { return m_name; } }
	public byte moveType { get { return m_move_type; } }
	public byte triggerTypeObject { get { return m_trigger_type_object; } }
	public byte triggerTypeRole { get { return m_trigger_type_role; } }
	public byte triggerTypeSkill { get { return m_trigger_type_skill; } }
	public byte canRebound { get { return m_can_rebound; } }
	public byte reboundLevel { get { return m_rebound_level; } }
	public byte reboundType { get { return m_rebound_type; } }
	public byte trackType { get { return m_track_type; } }
	public uint speed { get { return m_speed; } }
	public int acSpeed { get { return m_ac_speed; } }
	public uint acDelayTime { get { return m_ac_delay_time; } }
	public uint maxSpeed { get { return m_max_speed; } }
	public uint minSpeed { get { return m_min_speed; } }
	public uint changeSpeed { get { return m_change_speed; } }
	public uint lifeTime { get { return m_life_time; } }
	public uint trackMaxDis { get { return m_track_max_dis; } }
	public uint trackMaxTime { get { return m_track_max_time; } }
	public uint trackMaxPlayerDis { get { return m_track_max_player_dis; } }
	public byte trackMode { get { return m_track_mode; } }
	public byte liveMode { get { return m_live_mode; } }
	public uint maxDis { get { return m_max_dis; } }
	public string trackBone { get { return m_track_bone; } }
	public string trackMaxAngle { get { return m_track_max_angle; } }
	public uint maxCount { get { return m_max_count; } }

	/// <summary>
	/// The field order in this chain is the row layout. It reads base id, name, eight byte flags,
	/// speed and timing values, track and live modes, max distance, two strings, then max count.
	/// Moving any call shifts every later field. Returns the loader's Size.
	/// </summary>
	public override int Load(byte[] buffer, int index)
	{
		var loader = new Loader(ref buffer, index);
		loader.Load(ref m_base_id).Load(ref m_name).Load(ref m_move_type).Load(ref m_trigger_type_object).Load(ref m_trigger_type_role).Load(ref m_trigger_type_skill).Load(ref m_can_rebound).Load(ref m_rebound_level).Load(ref m_rebound_type).Load(ref m_track_type).Load(ref m_speed).Load(ref m_ac_speed).Load(ref m_ac_delay_time).Load(ref m_max_speed).Load(ref m_min_speed).Load(ref m_change_speed).Load(ref m_life_time).Load(ref m_track_max_dis).Load(ref m_track_max_time).Load(ref m_track_max_player_dis).Load(ref m_track_mode).Load(ref m_live_mode).Load(ref m_max_dis).Load(ref m_track_bone).Load(ref m_track_max_angle).Load(ref m_max_count);
		return loader.Size;
	}
}
public sealed class BulletBaseManager : Manager<BulletBase>
{
	private BulletBaseManager()
	{
	}

	static private BulletBaseManager ms_instance = new BulletBaseManager();
	static public BulletBaseManager instance { get { return ms_instance; } }

	public string source { get { return "bullet_base.tbl"; } }
	/// <summary>
	/// Registers the BulletBase factory before handing path, the table name and Version to the
	/// inherited Load.
	/// </summary>
	public bool Load(string path)
	{
		Register();
		return Load(path, source, BulletBase.Version);
	}

	public BulletBase Find(uint key)
	{
		return FindInternal(key);
	}

	static public object NewBulletBase()
	{
		return new BulletBase();
	}
	static private void Register()
	{
		NewHelper.Clear();

		NewHelper.Register(typeof(BulletBase), NewBulletBase);
	}

}
