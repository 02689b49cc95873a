/*
 * Holds one row of the surname table: a uint ID used as the key, then a surname string. Its
 * version number is shared with data_M_Female and data_M_Man.
 */
using System;

using TABLE_BINARY = System.Int32;

public class data_M_Surname : Table.Binary, Table.IKey
{
	uint m_ID;
	Table.String m_Surname;
	public const uint Version = 493378320u;

	public data_M_Surname()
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

	public string surname
	{
		get
		{
			return (string)m_Surname;
		}
	}

	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		loader.Load(ref m_ID)
			.Load(ref m_Surname);
		return loader.Size;
	}
}
