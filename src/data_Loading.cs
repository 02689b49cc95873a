/*
 * Holds one row of the loading table: a uint ID that serves as the key, an image name string and a
 * uint text index. Load reads them in that order.
 */
using System;

using TABLE_BINARY = System.Int32;

public class data_Loading : Table.Binary, Table.IKey
{
	uint m_LoadingID;
	Table.String m_LoadingImg;
	uint m_LoadingTxtIndex;
	/// <summary>
	/// This must equal the literal that data_LoadingManager passes to the base Load.
	/// </summary>
	public const uint Version = 186170418u;

	public data_Loading()
	{
	}

	public UInt64 Key()
	{
		return (UInt64)m_LoadingID;
	}

	public uint loadingID
	{
		get
		{
			return m_LoadingID;
		}
	}

	public string loadingImg
	{
		get
		{
			return (string)m_LoadingImg;
		}
	}

	public uint loadingTxtIndex
	{
		get
		{
			return m_LoadingTxtIndex;
		}
	}

	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		loader.Load(ref m_LoadingID)
			.Load(ref m_LoadingImg)
			.Load(ref m_LoadingTxtIndex);
		return loader.Size;
	}
}
