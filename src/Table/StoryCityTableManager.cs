/*
 * Defines the story city table record and its singleton manager. data_StoryCity.Load fills its
 * eleven fields in declaration order through one Loader chain and returns loader.Size.
 * data_StoryCityManager.Load registers the record factory with NewHelper, then calls the inherited
 * Load with the path, data_storycity.tbl and data_StoryCity.Version. Find then retrieves records
 * by m_ID.
 */
using System;

namespace Table
{
public class data_StoryCity : Binary, IKey
{
	private UInt32 m_ID;
	private UInt32 m_NameIndex;
	private Byte m_Type;
	/// <summary>
	/// m_CityScale and m_IsOccupy are signed bytes, while m_Type and m_Camp are unsigned, so their
	/// getters differ in range: -128 to 127 against 0 to 255.
	/// </summary>
	private SByte m_CityScale;
	private Int32 m_FarmFlourish;
	private Int32 m_CommerceFlourish;
	private Int32 m_MilitaryFlourish;
	private Byte m_Camp;
	private Int16 m_Progress;
	private SByte m_IsOccupy;
	private UInt32 m_BattleSence;
	public const UInt32 Version = 4071049264u;
	
	public ulong Key() { return m_ID; }
	
	public UInt32 iD { get { return m_ID; } }
	public UInt32 nameIndex { get { return m_NameIndex; } }
	public Byte type { get { return m_Type; } }
	public SByte cityScale { get { return m_CityScale; } }
	public Int32 farmFlourish { get { return m_FarmFlourish; } }
	public Int32 commerceFlourish { get { return m_CommerceFlourish; } }
	public Int32 militaryFlourish { get { return m_MilitaryFlourish; } }
	public Byte camp { get { return m_Camp; } }
	public Int16 progress { get { return m_Progress; } }
	public SByte isOccupy { get { return m_IsOccupy; } }
	public UInt32 battleSence { get { return m_BattleSence; } }
	public override int Load(Byte[] buffer, int index)
	{
		Loader loader = new Loader(ref buffer, index);
		loader.Load(ref m_ID).Load(ref m_NameIndex).Load(ref m_Type).Load(ref m_CityScale).Load(ref m_FarmFlourish).Load(ref m_CommerceFlourish).Load(ref m_MilitaryFlourish).Load(ref m_Camp).Load(ref m_Progress).Load(ref m_IsOccupy).Load(ref m_BattleSence);
		return loader.Size;
	}
}
public sealed class data_StoryCityManager : Manager<data_StoryCity>
{
	private data_StoryCityManager() { }
	public static data_StoryCityManager instance { get { return ms_instance; } }
	public string source { get { return "data_storycity.tbl"; } }
	public bool Load(string path)
	{
		Register();
		return Load(path, source, data_StoryCity.Version);
	}
	
	/// <summary>
	/// The UInt32 key widens to ulong, matching Key for the record with that m_ID.
	/// </summary>
	public data_StoryCity Find(UInt32 key) { return FindInternal(key); }
	
	static public object Newdata_StoryCity() {return new data_StoryCity();}
	static void Register()
	{
		NewHelper.Clear();
		NewHelper.Register(typeof(data_StoryCity), new NewHelper.Handle(Newdata_StoryCity));
	}
	
	static private readonly data_StoryCityManager ms_instance = new data_StoryCityManager();
}
}
