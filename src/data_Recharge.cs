/*
 * Holds one row of the recharge table: a ushort ID used as the key, a product ID string, a
 * platform byte, a name index, a money amount, three nested objects and two more strings. The
 * nested GameCurrencyData, ConditionData and MoneyIconData classes each read their own fields
 * through a Table.Loader. The outer Load reads plain fields directly and the nested objects
 * through the generic Load<T>, all in one chain.
 */
using System;

using TABLE_BINARY = System.Int32;

public class data_Recharge : Table.Binary, Table.IKey
{
	/// <summary>
	/// An item ID followed by a count, both uint and read in that order.
	/// </summary>
	public class GameCurrencyData : Table.Binary
	{
		uint m_ItemID;
		uint m_Count;
		public GameCurrencyData()
		{
		}

		public uint itemID
		{
			get
			{
				return m_ItemID;
			}
		}

		public uint count
		{
			get
			{
				return m_Count;
			}
		}

		public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load(ref m_ItemID)
				.Load(ref m_Count);
			return loader.Size;
		}
	}
	/// <summary>
	/// type is a signed byte (-128 to 127) and param is a signed int, so both can be negative.
	/// awardID is a uint and cannot.
	/// </summary>
	public class ConditionData : Table.Binary
	{
		sbyte m_Type;
		int m_Param;
		uint m_AwardID;
		public ConditionData()
		{
		}

		public sbyte type
		{
			get
			{
				return m_Type;
			}
		}

		public int param
		{
			get
			{
				return m_Param;
			}
		}

		public uint awardID
		{
			get
			{
				return m_AwardID;
			}
		}

		public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load(ref m_Type)
				.Load(ref m_Param)
				.Load(ref m_AwardID);
			return loader.Size;
		}
	}
	/// <summary>
	/// Four strings, read in this order: simplified Chinese, traditional Chinese, English,
	/// Japanese. Each property returns one of them after the cast to string.
	/// </summary>
	public class MoneyIconData : Table.Binary
	{
		Table.String m_ChineseSimplified;
		Table.String m_ChineseTraditional;
		Table.String m_English;
		Table.String m_Japanese;
		public MoneyIconData()
		{
		}

		public string chineseSimplified
		{
			get
			{
				return (string)m_ChineseSimplified;
			}
		}

		public string chineseTraditional
		{
			get
			{
				return (string)m_ChineseTraditional;
			}
		}

		public string english
		{
			get
			{
				return (string)m_English;
			}
		}

		public string japanese
		{
			get
			{
				return (string)m_Japanese;
			}
		}

		public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load(ref m_ChineseSimplified)
				.Load(ref m_ChineseTraditional)
				.Load(ref m_English)
				.Load(ref m_Japanese);
			return loader.Size;
		}
	}
	/// <summary>
	/// The key is a ushort, so IDs run from 0 to 65535. Key widens them to UInt64 without changing
	/// the value.
	/// </summary>
	ushort m_ID;
	Table.String m_ProductID;
	byte m_Platform;
	uint m_NameIndex;
	uint m_Money;
	data_Recharge.GameCurrencyData m_GameCurrencyDt;
	data_Recharge.ConditionData m_ConditionDt;
	Table.String m_Icon;
	data_Recharge.MoneyIconData m_MoneyIconDt;
	/// <summary>
	/// This is stored as a Table.String, so the property returns text rather than a number.
	/// </summary>
	Table.String m_Pagenumber;
	public const uint Version = 4066635323u;

	public data_Recharge()
	{
	}

	public UInt64 Key()
	{
		return (UInt64)m_ID;
	}

	public ushort iD
	{
		get
		{
			return m_ID;
		}
	}

	public string productID
	{
		get
		{
			return (string)m_ProductID;
		}
	}

	public byte platform
	{
		get
		{
			return m_Platform;
		}
	}

	public uint nameIndex
	{
		get
		{
			return m_NameIndex;
		}
	}

	public uint money
	{
		get
		{
			return m_Money;
		}
	}

	public data_Recharge.GameCurrencyData gameCurrencyDt
	{
		get
		{
			return m_GameCurrencyDt;
		}
	}

	public data_Recharge.ConditionData conditionDt
	{
		get
		{
			return m_ConditionDt;
		}
	}

	public string icon
	{
		get
		{
			return (string)m_Icon;
		}
	}

	/// <summary>
	/// Returns the nested object itself, shared with the row rather than copied.
	/// </summary>
	public data_Recharge.MoneyIconData moneyIconDt
	{
		get
		{
			return m_MoneyIconDt;
		}
	}

	public string pagenumber
	{
		get
		{
			return (string)m_Pagenumber;
		}
	}

	/// <summary>
	/// Nested objects are mixed in with plain fields. Currency and condition come right after
	/// money, the icon string sits between condition and the money icon set, and pagenumber is read
	/// last.
	/// </summary>
	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		loader.Load(ref m_ID)
			.Load(ref m_ProductID)
			.Load(ref m_Platform)
			.Load(ref m_NameIndex)
			.Load(ref m_Money)
			.Load<data_Recharge.GameCurrencyData>(ref m_GameCurrencyDt)
			.Load<data_Recharge.ConditionData>(ref m_ConditionDt)
			.Load(ref m_Icon)
			.Load<data_Recharge.MoneyIconData>(ref m_MoneyIconDt)
			.Load(ref m_Pagenumber);
		return loader.Size;
	}
}
