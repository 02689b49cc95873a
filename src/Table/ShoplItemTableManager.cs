/*
 * Defines the shop item table record and its singleton manager. data_ShoplItem.Load fills eleven
 * fields in declaration order through one Loader chain and returns loader.Size.
 * data_ShoplItemManager.Load registers the record factory with NewHelper, then calls the inherited
 * Load with the path, data_shoplitem.tbl and data_ShoplItem.Version. After that, Find returns
 * records by id.
 */
using System;

namespace Table
{
public class data_ShoplItem : Binary, IKey
{
	private UInt32 m_Id;
	/// <summary>
	/// m_ShopType and m_Grid are signed bytes, so their getters range from -128 to 127.
	/// </summary>
	private SByte m_ShopType;
	private SByte m_Grid;
	private UInt32 m_GoodsID;
	private String m_ItemName;
	private UInt32 m_Num;
	private UInt32 m_ItemId;
	private UInt32 m_Price;
	private UInt32 m_Weight;
	private UInt32 m_ResumedTime;
	private UInt32 m_ExchangeNum;
	public const UInt32 Version = 360962708u;
	
	/// <summary>
	/// Only m_Id forms the key; m_ItemId and m_GoodsID are plain fields, and nothing here stops two
	/// records from sharing them.
	/// </summary>
	public ulong Key() { return m_Id; }
	
	public UInt32 id { get { return m_Id; } }
	public SByte shopType { get { return m_ShopType; } }
	public SByte grid { get { return m_Grid; } }
	public UInt32 goodsID { get { return m_GoodsID; } }
	public string itemName { get { return (string)m_ItemName; } }
	public UInt32 num { get { return m_Num; } }
	public UInt32 itemId { get { return m_ItemId; } }
	public UInt32 price { get { return m_Price; } }
	public UInt32 weight { get { return m_Weight; } }
	public UInt32 resumedTime { get { return m_ResumedTime; } }
	public UInt32 exchangeNum { get { return m_ExchangeNum; } }
	public override int Load(Byte[] buffer, int index)
	{
		Loader loader = new Loader(ref buffer, index);
		// Chain order has to follow the record layout: the string m_ItemName sits between
		// m_GoodsID and m_Num, so every numeric field after it is read after the name.
		loader.Load(ref m_Id).Load(ref m_ShopType).Load(ref m_Grid).Load(ref m_GoodsID).Load(ref m_ItemName).Load(ref m_Num).Load(ref m_ItemId).Load(ref m_Price).Load(ref m_Weight).Load(ref m_ResumedTime).Load(ref m_ExchangeNum);
		return loader.Size;
	}
}
public sealed class data_ShoplItemManager : Manager<data_ShoplItem>
{
	private data_ShoplItemManager() { }
	public static data_ShoplItemManager instance { get { return ms_instance; } }
	public string source { get { return "data_shoplitem.tbl"; } }
	public bool Load(string path)
	{
		Register();
		return Load(path, source, data_ShoplItem.Version);
	}
	
	public data_ShoplItem Find(UInt32 key) { return FindInternal(key); }
	
	static public object Newdata_ShoplItem() {return new data_ShoplItem();}
	static void Register()
	{
		NewHelper.Clear();
		NewHelper.Register(typeof(data_ShoplItem), new NewHelper.Handle(Newdata_ShoplItem));
	}
	
	static private readonly data_ShoplItemManager ms_instance = new data_ShoplItemManager();
}
}
