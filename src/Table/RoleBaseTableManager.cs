/*
 * Describes one role record read from binary table data, plus the singleton manager that loads and
 * looks up these records. data_RoleBase.Load reads every field in a fixed order through one Loader
 * chain, and the nested InitEquipIDData is read in place as the last field.
 * data_RoleBaseManager.Load registers factories for both types with NewHelper, then calls the
 * inherited Load with the path, the table file name and data_RoleBase.Version. Find then retrieves
 * records by role id, which is the value Key returns.
 */
using System;

namespace Table
{
/// <summary>
/// All fields are private and exposed through read-only getters, so a record's values only change
/// through Load.
/// </summary>
public class data_RoleBase : Binary, IKey
{
	private UInt32 m_role_id;
	private UInt32 m_NameIndex;
	private Byte m_level;
	private Byte m_role_type;
	private Byte m_role_subtype;
	private Byte m_role_material;
	private UInt32 m_role_group;
	private Byte m_role;
	private UInt32 m_enhamce_type;
	private UInt32 m_link_id;
	private String m_ShowModel;
	private String m_RoleEnterSound;
	private String m_RoleShowSound;
	private String m_role_model;
	private String m_description;
	private String m_role_tex;
	private String m_head_pic;
	private String m_dig_pic;
	private UInt32 m_hp;
	private UInt32 m_morale_atk;
	private UInt32 m_critical_per;
	private UInt32 m_critical_atk;
	private UInt32 m_morale_def;
	private UInt16 m_morale;
	private UInt16 m_morale_charge;
	private UInt16 m_crash_atk;
	private UInt16 m_morale_res;
	private Int32 m_start_energy;
	private Int32 m_absorb_range;
	private Int32 m_energy_add;
	private Int32 m_supertime_add;
	private UInt32 m_action_id;
	private UInt16 m_role_ratio;
	private String m_AI;
	private InitEquipIDData m_InitEquipIDDt;
	public const UInt32 Version = 2235861894u;
	
	/// <summary>
	/// Widens the 32-bit role id to ulong; data_RoleBaseManager.Find(UInt32) passes its key the
	/// same way, so Find(roleId) matches this value.
	/// </summary>
	public ulong Key() { return m_role_id; }
	
	public UInt32 roleId { get { return m_role_id; } }
	public UInt32 nameIndex { get { return m_NameIndex; } }
	public Byte level { get { return m_level; } }
	public Byte roleType { get { return m_role_type; } }
	public Byte roleSubtype { get { return m_role_subtype; } }
	public Byte roleMaterial { get { return m_role_material; } }
	public UInt32 roleGroup { get { return m_role_group; } }
	public Byte role { get { return m_role; } }
	public UInt32 enhamceType { get { return m_enhamce_type; } }
	public UInt32 linkId { get { return m_link_id; } }
	public string showModel { get { return (string)m_ShowModel; } }
	public string roleEnterSound { get { return (string)m_RoleEnterSound; } }
	public string roleShowSound { get { return (string)m_RoleShowSound; } }
	public string roleModel { get { return (string)m_role_model; } }
	public string description { get { return (string)m_description; } }
	public string roleTex { get { return (string)m_role_tex; } }
	public string headPic { get { return (string)m_head_pic; } }
	public string digPic { get { return (string)m_dig_pic; } }
	public UInt32 hp { get { return m_hp; } }
	public UInt32 moraleAtk { get { return m_morale_atk; } }
	public UInt32 criticalPer { get { return m_critical_per; } }
	public UInt32 criticalAtk { get { return m_critical_atk; } }
	public UInt32 moraleDef { get { return m_morale_def; } }
	public UInt16 morale { get { return m_morale; } }
	public UInt16 moraleCharge { get { return m_morale_charge; } }
	public UInt16 crashAtk { get { return m_crash_atk; } }
	public UInt16 moraleRes { get { return m_morale_res; } }
	public Int32 startEnergy { get { return m_start_energy; } }
	public Int32 absorbRange { get { return m_absorb_range; } }
	public Int32 energyAdd { get { return m_energy_add; } }
	public Int32 supertimeAdd { get { return m_supertime_add; } }
	public UInt32 actionId { get { return m_action_id; } }
	public UInt16 roleRatio { get { return m_role_ratio; } }
	public string aI { get { return (string)m_AI; } }
	public InitEquipIDData initEquipIDDt { get { return m_InitEquipIDDt; } }
	/// <summary>
	/// Each chained call fills the next field from buffer, starting at index, so the chain order
	/// must match the order in which fields sit in a record. Moving or inserting a field here
	/// shifts every field after it. loader.Size is what the caller receives.
	/// </summary>
	public override int Load(Byte[] buffer, int index)
	{
		Loader loader = new Loader(ref buffer, index);
		loader.Load(ref m_role_id).Load(ref m_NameIndex).Load(ref m_level).Load(ref m_role_type).Load(ref m_role_subtype).Load(ref m_role_material).Load(ref m_role_group).Load(ref m_role).Load(ref m_enhamce_type).Load(ref m_link_id).Load(ref m_ShowModel).Load(ref m_RoleEnterSound).Load(ref m_RoleShowSound).Load(ref m_role_model).Load(ref m_description).Load(ref m_role_tex).Load(ref m_head_pic).Load(ref m_dig_pic).Load(ref m_hp).Load(ref m_morale_atk).Load(ref m_critical_per).Load(ref m_critical_atk).Load(ref m_morale_def).Load(ref m_morale).Load(ref m_morale_charge).Load(ref m_crash_atk).Load(ref m_morale_res).Load(ref m_start_energy).Load(ref m_absorb_range).Load(ref m_energy_add).Load(ref m_supertime_add).Load(ref m_action_id).Load(ref m_role_ratio).Load(ref m_AI).Load(ref m_InitEquipIDDt);
		return loader.Size;
	}
	
	/// <summary>
	/// Nested pair of equipment ids, read by the last step of the role's Loader chain;
	/// m_InitEquipIDDt stays null on a role until Load runs.
	/// </summary>
	public class InitEquipIDData : Binary
	{
		private UInt32 m_WeaponID;
		private UInt32 m_CloakID;
		public UInt32 weaponID { get { return m_WeaponID; } }
		public UInt32 cloakID { get { return m_CloakID; } }
		/// <summary>
		/// Reads the weapon id, then the cloak id, and returns loader.Size to the enclosing chain.
		/// </summary>
		public override int Load(Byte[] buffer, int index)
		{
			Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_WeaponID).Load(ref m_CloakID);
			return loader.Size;
		}
	}
	
}
public sealed class data_RoleBaseManager : Manager<data_RoleBase>
{
	private data_RoleBaseManager() { }
	public static data_RoleBaseManager instance { get { return ms_instance; } }
	public string source { get { return "data_rolebase.tbl"; } }
	/// <summary>
	/// Register runs on every call, before the inherited Load, so the factories for data_RoleBase
	/// and InitEquipIDData are set up when loading begins.
	/// </summary>
	public bool Load(string path)
	{
		Register();
		return Load(path, source, data_RoleBase.Version);
	}
	
	public data_RoleBase Find(UInt32 key) { return FindInternal(key); }
	
	static public object Newdata_RoleBase() {return new data_RoleBase();}
	static public object Newdata_RoleBaseInitEquipIDData() {return new data_RoleBase.InitEquipIDData();}
	static void Register()
	{
		// Clear is called before the two Register calls, the same pattern every manager in these
		// files follows.
		NewHelper.Clear();
		NewHelper.Register(typeof(data_RoleBase), new NewHelper.Handle(Newdata_RoleBase));
		NewHelper.Register(typeof(data_RoleBase.InitEquipIDData), new NewHelper.Handle(Newdata_RoleBaseInitEquipIDData));
	}
	
	/// <summary>
	/// Created once when the class is initialized; the private constructor keeps this the only
	/// manager object.
	/// </summary>
	static private readonly data_RoleBaseManager ms_instance = new data_RoleBaseManager();
}
}
