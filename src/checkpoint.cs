/*
 * Holds one row of the level checkpoint table, and a singleton that loads rows and finds them by
 * level id. A row combines scalar level data with repeated groups for traps, monsters, boxes and
 * npcs. Each group is a range of uint ids, an mmposArray of positions and a range of numbers. The
 * monster, box and npc groups also end with one uint: plus, plus and weight.
 * checkpointManager.Load registers factories for checkpoint, mmpos, mmposArray and range before
 * calling the inherited Load.
 */
using System.Collections.Generic;
using Table;

public class checkpoint : Binary, IKey
{
	private uint m_LevelId;
	private uint m_NextId;
	private byte m_group;
	private String m_level_name;
	private String m_map_name;
	private uint m_fight_name;
	private byte m_save_level;
	private byte m_special_level;
	private ulong m_recommendpower;
	/// <summary>
	/// A point of two unsigned 16-bit coordinates, x then y, so each value lies between 0 and
	/// 65535.
	/// </summary>
	public class mmpos : Binary
	{
		private ushort m_position_x;
		private ushort m_position_y;
		public ushort positionX { get { return m_position_x; } }
		public ushort positionY { get { return m_position_y; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_position_x).Load(ref m_position_y);
			return loader.Size;
		}
	}
	/// <summary>
	/// Loads its list with the generic Load&lt;mmpos&gt;, while range loads plain uints without a
	/// type argument. mmpos is registered on its own in checkpointManager.Register.
	/// </summary>
	public class mmposArray : Binary
	{
		private List<mmpos> m_list;
		public List<mmpos> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load<mmpos>(ref m_list);
			return loader.Size;
		}
	}
	private mmposArray m_born_position;
	private mmposArray m_exit_position;
	/// <summary>
	/// A single list of uints, used below for both id lists and number lists.
	/// </summary>
	public class range : Binary
	{
		private List<uint> m_list;
		public List<uint> list { get { return m_list; } }
		public override int Load(byte[] buffer, int index)
		{
			var loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	private range m_trap_id;
	private mmposArray m_trap_position;
	private range m_trap_number;
	private range m_monster_id;
	private mmposArray m_monster_position;
	private range m_monster_number;
	private uint m_monster_plus;
	private range m_box_id;
	private mmposArray m_box_positon;
	private range m_box_number;
	private uint m_box_plus;
	private range m_npc_id;
	private mmposArray m_npc_position;
	private range m_npc_number;
	private uint m_npc_weight;
	public const uint Version = 113993893;
	public checkpoint()
	{
	}

	/// <summary>
	/// Widens the uint level id to ulong; level id 1001 gives key 1001.
	/// </summary>
	public ulong Key()
	{
		return this.m_LevelId;
	}

	public uint levelId { get { return m_LevelId; } }
	public uint nextId { get { return m_NextId; } }
	public byte group { get { return m_group; } }
	public string levelName { get { return m_level_name; } }
	public string mapName { get { return m_map_name; } }
	public uint fightName { get { return m_fight_name; } }
	public byte saveLevel { get { return m_save_level; } }
	public byte specialLevel { get { return m_special_level; } }
	public ulong recommendpower { get { return m_recommendpower; } }
	public mmposArray bornPosition { get { return m_born_position; } }
	public mmposArray exitPosition { get { return m_exit_position; } }
	public range trapId { get { return m_trap_id; } }
	public mmposArray trapPosition { get { return m_trap_position; } }
	public range trapNumber { get { return m_trap_number; } }
	public range monsterId { get { return m_monster_id; } }
	public mmposArray monsterPosition { get { return m_monster_position; } }
	public range monsterNumber { get { return m_monster_number; } }
	public uint monsterPlus { get { return m_monster_plus; } }
	public range boxId { get { return m_box_id; } }
	public mmposArray boxPositon { get { return m_box_positon; } }
	public range boxNumber { get { return m_box_number; } }
	public uint boxPlus { get { return m_box_plus; } }
	public range npcId { get { return m_npc_id; } }
	public mmposArray npcPosition { get { return m_npc_position; } }
	public range npcNumber { get { return m_npc_number; } }
	public uint npcWeight { get { return m_npc_weight; } }

	/// <summary>
	/// Reads the level data first, then born and exit positions, then the trap, monster, box and
	/// npc groups. Each group is read as ids, positions and numbers, and all but traps end with a
	/// trailing uint. The chain order is the row layout, so any change must match the table data.
	/// Returns the loader's Size.
	/// </summary>
	public override int Load(byte[] buffer, int index)
	{
		var loader = new Loader(ref buffer, index);
		loader.Load(ref m_LevelId).Load(ref m_NextId).Load(ref m_group).Load(ref m_level_name).Load(ref m_map_name).Load(ref m_fight_name).Load(ref m_save_level).Load(ref m_special_level).Load(ref m_recommendpower).Load(ref m_born_position).Load(ref m_exit_position).Load(ref m_trap_id).Load(ref m_trap_position).Load(ref m_trap_number).Load(ref m_monster_id).Load(ref m_monster_position).Load(ref m_monster_number).Load(ref m_monster_plus).Load(ref m_box_id).Load(ref m_box_positon).Load(ref m_box_number).Load(ref m_box_plus).Load(ref m_npc_id).Load(ref m_npc_position).Load(ref m_npc_number).Load(ref m_npc_weight);
		return loader.Size;
	}
}
public sealed class checkpointManager : Manager<checkpoint>
{
	private checkpointManager()
	{
	}

	static private checkpointManager ms_instance = new checkpointManager();
	static public checkpointManager instance { get { return ms_instance; } }

	public string source { get { return "checkpoint.tbl"; } }
	/// <summary>
	/// Register runs first, so checkpoint and its three nested types have factories during the
	/// inherited Load.
	/// </summary>
	public bool Load(string path)
	{
		Register();
		return Load(path, source, checkpoint.Version);
	}

	public checkpoint Find(uint key)
	{
		return FindInternal(key);
	}

	static public object Newcheckpoint()
	{
		return new checkpoint();
	}
	static public object Newcheckpointmmpos()
	{
		return new checkpoint.mmpos();
	}
	static public object NewcheckpointmmposArray()
	{
		return new checkpoint.mmposArray();
	}
	static public object Newcheckpointrange()
	{
		return new checkpoint.range();
	}
	/// <summary>
	/// Calls NewHelper.Clear, then registers the four types that make up a checkpoint row.
	/// </summary>
	static private void Register()
	{
		NewHelper.Clear();

		NewHelper.Register(typeof(checkpoint), Newcheckpoint);
		NewHelper.Register(typeof(checkpoint.mmpos), Newcheckpointmmpos);
		NewHelper.Register(typeof(checkpoint.mmposArray), NewcheckpointmmposArray);
		NewHelper.Register(typeof(checkpoint.range), Newcheckpointrange);
	}

}
