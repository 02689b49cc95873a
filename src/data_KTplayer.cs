/*
 * Holds one row of the KT player table. The row is keyed by a one-byte function type and holds
 * three nested list objects and a short show type. Each nested class is its own Table.Binary and
 * reads its fields through its own Table.Loader. The outer Load reads the plain fields directly
 * and hands each nested object to the generic Load<T>. data_KTplayerManager registers a factory
 * for the row type and for each nested type.
 */
using System;
using System.Collections.Generic;

using TABLE_BINARY = System.Int32;

public class data_KTplayer : Table.Binary, Table.IKey
{
	/// <summary>
	/// Wraps a list of ints that Load reads in a single loader call.
	/// </summary>
	public class FunctionList : Table.Binary
	{
		List<int> m_list;
		public FunctionList()
		{
		}

		public List<int> list
		{
			get
			{
				return m_list;
			}
		}

		public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	/// <summary>
	/// One entry of TargetUserList: a byte type followed by a uint parameter, read in that order.
	/// </summary>
	public class TargetUserData : Table.Binary
	{
		byte m_Type;
		uint m_Param;
		public TargetUserData()
		{
		}

		public byte type
		{
			get
			{
				return m_Type;
			}
		}

		public uint param
		{
			get
			{
				return m_Param;
			}
		}

		public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load(ref m_Type)
				.Load(ref m_Param);
			return loader.Size;
		}
	}
	/// <summary>
	/// Its elements are TargetUserData objects, not plain ints, so Load uses the generic
	/// Load&lt;TargetUserData&gt;.
	/// </summary>
	public class TargetUserList : Table.Binary
	{
		List<data_KTplayer.TargetUserData> m_list;
		public TargetUserList()
		{
		}

		public List<data_KTplayer.TargetUserData> list
		{
			get
			{
				return m_list;
			}
		}

		public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load<data_KTplayer.TargetUserData>(ref m_list);
			return loader.Size;
		}
	}
	/// <summary>
	/// Has the same shape as FunctionList, a list of ints read in one call, but it is a separate
	/// type and gets its own factory.
	/// </summary>
	public class KTPlayerList : Table.Binary
	{
		List<int> m_list;
		public KTPlayerList()
		{
		}

		public List<int> list
		{
			get
			{
				return m_list;
			}
		}

		public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load(ref m_list);
			return loader.Size;
		}
	}
	byte m_FunctionType;
	data_KTplayer.FunctionList m_FunctionLs;
	data_KTplayer.TargetUserList m_TargetUserLs;
	short m_ShowType;
	data_KTplayer.KTPlayerList m_KTPlayerLs;
	public const uint Version = 694723794u;

	public data_KTplayer()
	{
	}

	/// <summary>
	/// The key comes from a byte, so only 256 key values exist, 0 through 255.
	/// </summary>
	public UInt64 Key()
	{
		return (UInt64)m_FunctionType;
	}

	public byte functionType
	{
		get
		{
			return m_FunctionType;
		}
	}

	public data_KTplayer.FunctionList functionLs
	{
		get
		{
			return m_FunctionLs;
		}
	}

	public data_KTplayer.TargetUserList targetUserLs
	{
		get
		{
			return m_TargetUserLs;
		}
	}

	public short showType
	{
		get
		{
			return m_ShowType;
		}
	}

	public data_KTplayer.KTPlayerList kTPlayerLs
	{
		get
		{
			return m_KTPlayerLs;
		}
	}

	/// <summary>
	/// Each nested object is passed by ref so that the loader can set the field. The read order is
	/// byte, FunctionList, TargetUserList, short, then KTPlayerList.
	/// </summary>
	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		loader.Load(ref m_FunctionType)
			.Load<data_KTplayer.FunctionList>(ref m_FunctionLs)
			.Load<data_KTplayer.TargetUserList>(ref m_TargetUserLs)
			.Load(ref m_ShowType)
			.Load<data_KTplayer.KTPlayerList>(ref m_KTPlayerLs);
		return loader.Size;
	}
}
