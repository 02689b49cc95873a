/*
 * Defines the story city parameter record, keyed by the pair of id and param, along with its four
 * nested types and the singleton manager that loads and finds these records.
 * data_StoryCityParam.Load reads scalar fields and nested objects in one fixed Loader chain.
 * ConstructionData holds four integers, and each of the three event list types wraps a
 * List<UInt32>. data_StoryCityParamManager.Load registers factories for all five types with
 * NewHelper before calling the inherited Load. Find accepts either an already combined key or its
 * two halves, which it combines the same way Key does.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Table
{
public class data_StoryCityParam : Binary, IKey
{
	private UInt32 m_Id;
	private UInt32 m_Param;
	private UInt32 m_InfoIndex;
	private ConstructionData m_ConstructionDt;
	private Int16 m_Operation;
	private VisitEventsList m_VisitEventsLs;
	private Int32 m_VisitCostTime;
	private GarrisonEventsList m_GarrisonEventsLs;
	private Int32 m_GarrisonCostTime;
	private MapEventsList m_MapEventsLs;
	private String m_Model;
	/// <summary>
	/// Single is a 32-bit float, the only floating-point field in this record.
	/// </summary>
	private Single m_ModelRatio;
	private String m_BirthEff;
	private Int32 m_BirthEffTime;
	private String m_BirthSound;
	private String m_GarrisonEff;
	private String m_SelectSound;
	private UInt32 m_NameColorID;
	private Byte m_Radom_value;
	private Byte m_CanMoveAway;
	private Byte m_AutoVisit;
	public const UInt32 Version = 917892908u;
	
	/// <summary>
	/// Combines m_Id and m_Param into one ulong, passing Marshal.SizeOf(m_Param), which is 4 for a
	/// UInt32. The manager's two-argument Find makes the same call with id first and param second,
	/// so swapping its arguments would look up a different key.
	/// </summary>
	public ulong Key() { return Utility.Combine(m_Id, m_Param, Marshal.SizeOf(m_Param)); }
	
	public UInt32 id { get { return m_Id; } }
	public UInt32 param { get { return m_Param; } }
	public UInt32 infoIndex { get { return m_InfoIndex; } }
	public ConstructionData constructionDt { get { return m_ConstructionDt; } }
	public Int16 operation { get { return m_Operation; } }
	public VisitEventsList visitEventsLs { get { return m_VisitEventsLs; } }
	public Int32 visitCostTime { get { return m_VisitCostTime; } }
	public GarrisonEventsList garrisonEventsLs { get { return m_GarrisonEventsLs; } }
	public Int32 garrisonCostTime { get { return m_GarrisonCostTime; } }
	public MapEventsList mapEventsLs { get { return m_MapEventsLs; } }
	public string model { get { return (string)m_Model; } }
	public Single modelRatio { get { return m_ModelRatio; } }
	public string birthEff { get { return (string)m_BirthEff; } }
	public Int32 birthEffTime { get { return m_BirthEffTime; } }
	public string birthSound { get { return (string)m_BirthSound; } }
	public string garrisonEff { get { return (string)m_GarrisonEff; } }
	public string selectSound { get { return (string)m_SelectSound; } }
	public UInt32 nameColorID { get { return m_NameColorID; } }
	public Byte radomValue { get { return m_Radom_value; } }
	public Byte canMoveAway { get { return m_CanMoveAway; } }
	public Byte autoVisit { get { return m_AutoVisit; } }
	public override int Load(Byte[] buffer, int index)
	{
		Loader loader = new Loader(ref buffer, index);
		// Nested objects are read between scalars: m_ConstructionDt comes after m_InfoIndex, and
		// each event list comes before its cost time. The nested types' own reads therefore decide
		// where each following scalar starts.
		loader.Load(ref m_Id).Load(ref m_Param).Load(ref m_InfoIndex).Load(ref m_ConstructionDt).Load(ref m_Operation).Load(ref m_VisitEventsLs).Load(ref m_VisitCostTime).Load(ref m_GarrisonEventsLs).Load(ref m_GarrisonCostTime).Load(ref m_MapEventsLs).Load(ref m_Model).Load(ref m_ModelRatio).Load(ref m_BirthEff).Load(ref m_BirthEffTime).Load(ref m_BirthSound).Load(ref m_GarrisonEff).Load(ref m_SelectSound).Load(ref m_NameColorID).Load(ref m_Radom_value).Load(ref m_CanMoveAway).Load(ref m_AutoVisit);
		return loader.Size;
	}
	
	/// <summary>
	/// Four signed integers read as a group; constructionDt is null until the enclosing record's
	/// Load fills it.
	/// </summary>
	public class ConstructionData : Binary
	{
		private Int32 m_CostGold;
		private Int32 m_CostSoldier;
		private Int32 m_AwardGold;
		private Int32 m_AwardSoldier;
		public Int32 costGold { get { return m_CostGold; } }
		public Int32 costSoldier { get { return m_CostSoldier; } }
		public Int32 awardGold { get { return m_AwardGold; } }
		public Int32 awardSoldier { get { return m_AwardSoldier; } }
		public override int Load(Byte[] buffer, int index)
		{
			Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_CostGold).Load(ref m_CostSoldier).Load(ref m_AwardGold).Load(ref m_AwardSoldier);
			return loader.Size;
		}
	}
	
	/// <summary>
	/// VisitEventsList, GarrisonEventsList and MapEventsList share one layout, a single
	/// List&lt;UInt32&gt;, but they are separate types so each has its own NewHelper factory. The
	/// list getter returns the stored instance, so changes made through it alter the record.
	/// </summary>
	public class VisitEventsList : Binary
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
	
	public class GarrisonEventsList : Binary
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
	
	public class MapEventsList : Binary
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
public sealed class data_StoryCityParamManager : Manager<data_StoryCityParam>
{
	private data_StoryCityParamManager() { }
	public static data_StoryCityParamManager instance { get { return ms_instance; } }
	public string source { get { return "data_storycityparam.tbl"; } }
	public bool Load(string path)
	{
		Register();
		return Load(path, source, data_StoryCityParam.Version);
	}
	
	/// <summary>
	/// Expects a key already combined as Key does; a plain id passed here is not combined with any
	/// param.
	/// </summary>
	public data_StoryCityParam Find(UInt64 key) { return FindInternal(key); }
	/// <summary>
	/// Example: for a record with m_Id 10 and m_Param 3, Find(10, 3) runs Combine(10, 3, 4), the
	/// same call that record's Key makes, so the two agree.
	/// </summary>
	public data_StoryCityParam Find(UInt32 key1, UInt32 key2) { return FindInternal(Utility.Combine(key1, key2, Marshal.SizeOf(key2))); }
	
	static public object Newdata_StoryCityParam() {return new data_StoryCityParam();}
	static public object Newdata_StoryCityParamConstructionData() {return new data_StoryCityParam.ConstructionData();}
	static public object Newdata_StoryCityParamVisitEventsList() {return new data_StoryCityParam.VisitEventsList();}
	static public object Newdata_StoryCityParamGarrisonEventsList() {return new data_StoryCityParam.GarrisonEventsList();}
	static public object Newdata_StoryCityParamMapEventsList() {return new data_StoryCityParam.MapEventsList();}
	static void Register()
	{
		NewHelper.Clear();
		NewHelper.Register(typeof(data_StoryCityParam), new NewHelper.Handle(Newdata_StoryCityParam));
		NewHelper.Register(typeof(data_StoryCityParam.ConstructionData), new NewHelper.Handle(Newdata_StoryCityParamConstructionData));
		NewHelper.Register(typeof(data_StoryCityParam.VisitEventsList), new NewHelper.Handle(Newdata_StoryCityParamVisitEventsList));
		NewHelper.Register(typeof(data_StoryCityParam.GarrisonEventsList), new NewHelper.Handle(Newdata_StoryCityParamGarrisonEventsList));
		NewHelper.Register(typeof(data_StoryCityParam.MapEventsList), new NewHelper.Handle(Newdata_StoryCityParamMapEventsList));
	}
	
	static private readonly data_StoryCityParamManager ms_instance = new data_StoryCityParamManager();
}
}
