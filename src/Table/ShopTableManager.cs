/*
 * Defines the shop table record and its singleton manager. data_Shop.Load reads its six fields in
 * declaration order through one Loader chain and returns loader.Size. data_ShopManager.Load
 * registers the data_Shop factory with NewHelper, then calls the inherited Load with the path,
 * data_shop.tbl and data_Shop.Version.
 */
using System;

namespace Table
{
public class data_Shop : Binary, IKey
{
	private UInt32 m_Id;
	private String m_ShopName;
	/// <summary>
	/// A signed byte, so times ranges from -128 to 127, unlike the unsigned counts beside it.
	/// </summary>
	private SByte m_Times;
	private UInt32 m_ItemCount;
	private UInt32 m_ItemId;
	private UInt32 m_RefreshTime;
	public const UInt32 Version = 2500777670u;
	
	public ulong Key() { return m_Id; }
	
	public UInt32 id { get { return m_Id; } }
	public string shopName { get { return (string)m_ShopName; } }
	public SByte times { get { return m_Times; } }
	public UInt32 itemCount { get { return m_ItemCount; } }
	public UInt32 itemId { get { return m_ItemId; } }
	public UInt32 refreshTime { get { return m_RefreshTime; } }
	public override int Load(Byte[] buffer, int index)
	{
		Loader loader = new Loader(ref buffer, index);
		loader.Load(ref m_Id).Load(ref m_ShopName).Load(ref m_Times).Load(ref m_ItemCount).Load(ref m_ItemId).Load(ref m_RefreshTime);
		return loader.Size;
	}
}
public sealed class data_ShopManager : Manager<data_Shop>
{
	private data_ShopManager() { }
	public static data_ShopManager instance { get { return ms_instance; } }
	public string source { get { return "data_shop.tbl"; } }
	public bool Load(string path)
	{
		Register();
		return Load(path, source, data_Shop.Version);
	}
	
	/// <summary>
	/// Looks up by id, the value Key returns after widening it to ulong.
	/// </summary>
	public data_Shop Find(UInt32 key) { return FindInternal(key); }
	
	static public object Newdata_Shop() {return new data_Shop();}
	static void Register()
	{
		NewHelper.Clear();
		NewHelper.Register(typeof(data_Shop), new NewHelper.Handle(Newdata_Shop));
	}
	
	static private readonly data_ShopManager ms_instance = new data_ShopManager();
}
}
