/*
 * Holds one row of the male name table: a uint ID that doubles as the key, then a name string. Its
 * version number matches the female name and surname tables.
 */
using System;

using TABLE_BINARY = System.Int32;

public class data_M_Man : Table.Binary, Table.IKey
{
	uint m_ID;
	Table.String m_ManName;
	public const uint Version = 493378320u;

	public data_M_Man()
	{
	}

	public UInt64 Key()
	{
		return (UInt64)m_ID;
	}

	public uint iD
	{
		get
		{
			return m_ID;
		}
	}

	public string manName
	{
		get
		{
			return (string)m_ManName;
		}
	}

	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		loader.Load(ref m_ID)
			.Load(ref m_ManName);
		return loader.Size;
	}
}
