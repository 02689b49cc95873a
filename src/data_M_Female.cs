/*
 * Holds one row of the female name table: a uint ID, which is also the key, followed by a name
 * string. Its Version value is the same number used by data_M_Man and data_M_Surname.
 */
using System;

using TABLE_BINARY = System.Int32;

public class data_M_Female : Table.Binary, Table.IKey
{
	uint m_ID;
	Table.String m_FemaleName;
	public const uint Version = 493378320u;

	public data_M_Female()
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

	public string femaleName
	{
		get
		{
			return (string)m_FemaleName;
		}
	}

	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		loader.Load(ref m_ID)
			.Load(ref m_FemaleName);
		return loader.Size;
	}
}
