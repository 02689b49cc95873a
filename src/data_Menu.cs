/*
 * Holds one row of the menu table, keyed by a uint menu ID. The row also carries two signed 16-bit
 * values, a window type and a function type, which Load reads in that order.
 */
using System;

using TABLE_BINARY = System.Int32;

public class data_Menu : Table.Binary, Table.IKey
{
	uint m_MenuID;
	short m_WinType;
	/// <summary>
	/// This is a short, unlike the byte function type that keys data_KTplayer.
	/// </summary>
	short m_FunctionType;
	public const uint Version = 799781167u;

	public data_Menu()
	{
	}

	public UInt64 Key()
	{
		return (UInt64)m_MenuID;
	}

	public uint menuID
	{
		get
		{
			return m_MenuID;
		}
	}

	public short winType
	{
		get
		{
			return m_WinType;
		}
	}

	public short functionType
	{
		get
		{
			return m_FunctionType;
		}
	}

	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		loader.Load(ref m_MenuID)
			.Load(ref m_WinType)
			.Load(ref m_FunctionType);
		return loader.Size;
	}
}
