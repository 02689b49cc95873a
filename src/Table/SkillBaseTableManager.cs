/*
 * Defines the skill table record, its two nested id-list types and the singleton manager that
 * loads and finds skills. data_SkillBase.Load reads scalar fields, then the begain_buffList and
 * hit_buffList wrappers in place, then the remaining fields, all through one Loader chain whose
 * order fixes the record layout. data_SkillBaseManager.Load registers factories for all three
 * types with NewHelper before the inherited Load runs with data_SkillBase.Version. Find then looks
 * skills up by baseid.
 */
using System;
using System.Collections.Generic;

namespace Table
{
public class data_SkillBase : Binary, IKey
{
	private UInt32 m_baseid;
	private UInt32 m_NameIndex;
	private UInt32 m_NameSuffixIndex;
	private String m_describtion;
	private String m_action_id;
	private UInt32 m_master_skill;
	private Byte m_skill_lv;
	private Byte m_type;
	private UInt32 m_skill_cd;
	private UInt16 m_SPAP;
	private UInt32 m_baoji_jilv;
	private UInt32 m_baoji_beilv;
	/// <summary>
	/// Each buff list is a separate wrapper object that is null until Load fills it, so
	/// begainBuffLs and hitBuffLs return null on a record that has not been loaded.
	/// </summary>
	private begain_buffList m_begain_buffLs;
	private hit_buffList m_hit_buffLs;
	private UInt16 m_skill_cp;
	private UInt32 m_unique_skill;
	private Byte m_icon_show;
	private String m_pathicon;
	public const UInt32 Version = 2423223429u;
	
	/// <summary>
	/// The key is baseid widened to ulong, which data_SkillBaseManager.Find(UInt32) matches.
	/// </summary>
	public ulong Key() { return m_baseid; }
	
	public UInt32 baseid { get { return m_baseid; } }
	public UInt32 nameIndex { get { return m_NameIndex; } }
	public UInt32 nameSuffixIndex { get { return m_NameSuffixIndex; } }
	public string describtion { get { return (string)m_describtion; } }
	public string actionId { get { return (string)m_action_id; } }
	public UInt32 masterSkill { get { return m_master_skill; } }
	public Byte skillLv { get { return m_skill_lv; } }
	public Byte type { get { return m_type; } }
	public UInt32 skillCd { get { return m_skill_cd; } }
	public UInt16 sPAP { get { return m_SPAP; } }
	public UInt32 baojiJilv { get { return m_baoji_jilv; } }
	public UInt32 baojiBeilv { get { return m_baoji_beilv; } }
	public begain_buffList begainBuffLs { get { return m_begain_buffLs; } }
	public hit_buffList hitBuffLs { get { return m_hit_buffLs; } }
	public UInt16 skillCp { get { return m_skill_cp; } }
	public UInt32 uniqueSkill { get { return m_unique_skill; } }
	public Byte iconShow { get { return m_icon_show; } }
	public string pathicon { get { return (string)m_pathicon; } }
	/// <summary>
	/// The two wrappers sit between m_baoji_beilv and m_skill_cp in the chain. A change in how
	/// either wrapper reads its list therefore shifts where m_skill_cp and every later field are
	/// read.
	/// </summary>
	public override int Load(Byte[] buffer, int index)
	{
		Loader loader = new Loader(ref buffer, index);
		loader.Load(ref m_baseid).Load(ref m_NameIndex).Load(ref m_NameSuffixIndex).Load(ref m_describtion).Load(ref m_action_id).Load(ref m_master_skill).Load(ref m_skill_lv).Load(ref m_type).Load(ref m_skill_cd).Load(ref m_SPAP).Load(ref m_baoji_jilv).Load(ref m_baoji_beilv).Load(ref m_begain_buffLs).Load(ref m_hit_buffLs).Load(ref m_skill_cp).Load(ref m_unique_skill).Load(ref m_icon_show).Load(ref m_pathicon);
		return loader.Size;
	}
	
	/// <summary>
	/// Holds one List&lt;UInt32&gt; filled by a single Loader call; the getter returns the stored
	/// list itself, so callers share the instance held by the record.
	/// </summary>
	public class begain_buffList : Binary
	{
		private List<UInt32> m_list;
		public List<UInt32> list { get { return m_list; } }
		public override int Load(Byte[] buffer, int index)
		{
			Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	
	/// <summary>
	/// Same shape as begain_buffList but a distinct type, registered with its own NewHelper
	/// factory.
	/// </summary>
	public class hit_buffList : Binary
	{
		private List<UInt32> m_list;
		public List<UInt32> list { get { return m_list; } }
		public override int Load(Byte[] buffer, int index)
		{
			Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	
}
public sealed class data_SkillBaseManager : Manager<data_SkillBase>
{
	private data_SkillBaseManager() { }
	public static data_SkillBaseManager instance { get { return ms_instance; } }
	public string source { get { return "data_skillbase.tbl"; } }
	public bool Load(string path)
	{
		Register();
		return Load(path, source, data_SkillBase.Version);
	}
	
	public data_SkillBase Find(UInt32 key) { return FindInternal(key); }
	
	static public object Newdata_SkillBase() {return new data_SkillBase();}
	static public object Newdata_SkillBasebegain_buffList() {return new data_SkillBase.begain_buffList();}
	static public object Newdata_SkillBasehit_buffList() {return new data_SkillBase.hit_buffList();}
	static void Register()
	{
		NewHelper.Clear();
		NewHelper.Register(typeof(data_SkillBase), new NewHelper.Handle(Newdata_SkillBase));
		NewHelper.Register(typeof(data_SkillBase.begain_buffList), new NewHelper.Handle(Newdata_SkillBasebegain_buffList));
		NewHelper.Register(typeof(data_SkillBase.hit_buffList), new NewHelper.Handle(Newdata_SkillBasehit_buffList));
	}
	
	static private readonly data_SkillBaseManager ms_instance = new data_SkillBaseManager();
}
}
