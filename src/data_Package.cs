/*
 * A row that holds a single uint, m_Num, which is both the key and the only data. Load reads just
 * that one value.
 */
using System;

using TABLE_BINARY = System.Int32;

public class data_Package : Table.Binary, Table.IKey
{
	uint m_Num;
	public const uint Version = 1041455870u;

	public data_Package()
	{
	}

	public UInt64 Key()
	{
		return (UInt64)m_Num;
	}

	public uint num
	{
		get
		{
			return m_Num;
		}
	}

	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		loader.Load(ref m_Num);
		return loader.Size;
	}
}
