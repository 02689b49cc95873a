using System;

namespace Table
{
public partial class data_Recharge : Binary, IKey
{
	/// <summary>
	/// The row key is the id widened to ulong, so Find(UInt16) and the base lookup agree on the
	/// same value.
	/// </summary>
	public ulong Key() { return m_Id; }
	
	public UInt16 id { get { return m_Id; } }
	public UInt32 rechargeProductID { get { return m_RechargeProductID; } }
	public String name { get { return m_Name; } }
	public String description { get { return m_Description; } }
	public UInt16 platformV { get { return m_PlatformV; } }
	public String exchangeIcon { get { return m_ExchangeIcon; } }
	public UInt32 rMBexchange { get { return m_RMBexchange; } }
	public GameCurrencyData gameCurrencyDt { get { return m_GameCurrencyDt; } }
	public String period { get { return m_Period; } }
	public UInt32 rMBPrice { get { return m_RMBPrice; } }
	public Byte discount { get { return m_Discount; } }
	public SByte returnValue { get { return m_Return; } }
	public UInt32 status { get { return m_Status; } }
	public UInt32 tips { get { return m_Tips; } }
	public ConditionData conditionDt { get { return m_ConditionDt; } }
	public String musicID { get { return m_MusicID; } }
	public MoneyIconData moneyIconDt { get { return m_MoneyIconDt; } }
	public partial class GameCurrencyData : Binary
	{
		public Byte iconType { get { return m_IconType; } }
		public UInt32 sNum { get { return m_SNum; } }
		public UInt32 mNum { get { return m_MNum; } }
		public UInt32 bNum { get { return m_BNum; } }
		/// <summary>
		/// Fields are read in declaration order; the file layout must match this order exactly or
		/// every later field shifts.
		/// </summary>
		public override int Load(Byte[] buffer, int index)
		{
			Loader loader = new Loader(ref buffer, index);
			// The returned Size is how far the caller advances in the buffer, so a wrong field
			// type here misreads the rest of the row.
			loader.Load(ref m_IconType).Load(ref m_SNum).Load(ref m_MNum).Load(ref m_BNum);
			return loader.Size;
		}
	}
	
	public partial class ConditionData : Binary
	{
		public UInt32 type { get { return m_Type; } }
		public UInt32 value { get { return m_Value; } }
		public UInt32 actNum { get { return m_ActNum; } }
		public override int Load(Byte[] buffer, int index)
		{
			Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_Type).Load(ref m_Value).Load(ref m_ActNum);
			return loader.Size;
		}
	}
	
	public partial class MoneyIconData : Binary
	{
		public UInt32 type { get { return m_Type; } }
		public UInt32 value { get { return m_Value; } }
		public UInt32 bNum { get { return m_BNum; } }
		public UInt32 mNum { get { return m_MNum; } }
		public UInt32 sNum { get { return m_SNum; } }
		public override int Load(Byte[] buffer, int index)
		{
			Loader loader = new Loader(ref buffer, index);
			// Note the order here is bNum, mNum, sNum, the reverse of GameCurrencyData; keep it
			// matching the file rather than the sibling class.
			loader.Load(ref m_Type).Load(ref m_Value).Load(ref m_BNum).Load(ref m_MNum).Load(ref m_SNum);
			return loader.Size;
		}
	}
	
}
public sealed class data_RechargeManager : Manager<data_Recharge>
{
	private data_RechargeManager() { }
	public static data_RechargeManager instance { get { return ms_instance; } }
	public string source { get { return "data_recharge.tbl"; } }
	/// <summary>
	/// Register runs before loading so the factory table holds this table's row types when rows are
	/// created.
	/// </summary>
	public bool Load(string path)
	{
		Register();
		// The number is the version the file is checked against; a file built from a different
		// schema fails the check.
		return Load(path, source, 4066635323u);
	}
	
	public data_Recharge Find(UInt16 key) { return FindInternal(key); }
	
	static public object Newdata_Recharge() {return new data_Recharge();}
	static public object Newdata_RechargeGameCurrencyData() {return new data_Recharge.GameCurrencyData();}
	static public object Newdata_RechargeConditionData() {return new data_Recharge.ConditionData();}
	static public object Newdata_RechargeMoneyIconData() {return new data_Recharge.MoneyIconData();}
	static void Register()
	{
		// The factory table is shared, so each manager clears it and registers only its own types;
		// loading tables one at a time keeps registrations from mixing.
		NewHelper.Clear();
		NewHelper.Register(typeof(data_Recharge), new NewHelper.Handle(Newdata_Recharge));
		NewHelper.Register(typeof(data_Recharge.GameCurrencyData), new NewHelper.Handle(Newdata_RechargeGameCurrencyData));
		NewHelper.Register(typeof(data_Recharge.ConditionData), new NewHelper.Handle(Newdata_RechargeConditionData));
		NewHelper.Register(typeof(data_Recharge.MoneyIconData), new NewHelper.Handle(Newdata_RechargeMoneyIconData));
	}
	
	static private readonly data_RechargeManager ms_instance = new data_RechargeManager();
}
}
