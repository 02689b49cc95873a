/*
 * Reads one record keyed by a single byte out of a byte buffer, together with a list of
 * item-id/count pairs. The outer Load reads ten fields with one Table.Loader and hands the cost
 * list to CostItemList, which in turn reads CostItemData entries. Values are exposed only through
 * get-only properties. The layout resembles data_EquipEnhance, but its nested classes are separate
 * types.
 */
using System;
using System.Collections.Generic;

public class data_EquipQuality : Table.Binary, Table.IKey
{
	
	private byte m_Quality;
	
	/// <summary>
	/// Defaults to null and stays null until Load fills it through the generic list overload.
	/// </summary>
	private data_EquipQuality.CostItemList m_CostItemLs;
	
	private uint m_CostCurrencyCount;
	
	private ushort m_SuccessRate;
	
	/// <summary>
	/// No code here ties minTimes to maxTimes; each is returned exactly as read.
	/// </summary>
	private ushort m_MinTimes;
	
	private ushort m_MaxTimes;
	
	/// <summary>
	/// This field is a ushort here, while proAddRate in data_EquipEnhance is an int, so the two are
	/// read by different overloads.
	/// </summary>
	private ushort m_ProAddRate;
	
	private byte m_RandomProCount;
	
	private Table.String m_SucceedSound;
	
	private Table.String m_LossSound;
	
	public const uint Version = 3623839653u;
	
	public data_EquipQuality()
	{
	}
	
	/// <summary>
	/// The byte key is widened to ulong, so at most 256 distinct keys (0 to 255) exist.
	/// </summary>
	public ulong Key()
	{
		return m_Quality;
	}
	
	public byte quality
	{
		get
		{
			return m_Quality;
		}
	}
	
	public data_EquipQuality.CostItemList costItemLs
	{
		get
		{
			return m_CostItemLs;
		}
	}
	
	public uint costCurrencyCount
	{
		get
		{
			return m_CostCurrencyCount;
		}
	}
	
	public ushort successRate
	{
		get
		{
			return m_SuccessRate;
		}
	}
	
	public ushort minTimes
	{
		get
		{
			return m_MinTimes;
		}
	}
	
	public ushort maxTimes
	{
		get
		{
			return m_MaxTimes;
		}
	}
	
	public ushort proAddRate
	{
		get
		{
			return m_ProAddRate;
		}
	}
	
	public byte randomProCount
	{
		get
		{
			return m_RandomProCount;
		}
	}
	
	public string succeedSound
	{
		get
		{
			return m_SucceedSound;
		}
	}
	
	public string lossSound
	{
		get
		{
			return m_LossSound;
		}
	}
	
	public override int Load(byte[] buffer, int index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		// Fields are read in declaration order, and the cost list comes second, between quality
		// and costCurrencyCount.
		loader.Load(ref m_Quality).Load<data_EquipQuality.CostItemList>(ref m_CostItemLs).Load(ref m_CostCurrencyCount).Load(ref m_SuccessRate).Load(ref m_MinTimes).Load(ref m_MaxTimes).Load(ref m_ProAddRate).Load(ref m_RandomProCount).Load(ref m_SucceedSound).Load(ref m_LossSound);
		return loader.Size;
	}
	
	public class CostItemData : Table.Binary
	{
		
		private uint m_ItemID;
		
		private int m_Count;
		
		public CostItemData()
		{
		}
		
		public uint itemID
		{
			get
			{
				return m_ItemID;
			}
		}
		
		public int count
		{
			get
			{
				return m_Count;
			}
		}
		
		public override int Load(byte[] buffer, int index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load(ref m_ItemID).Load(ref m_Count);
			return loader.Size;
		}
		
	}
	
	public class CostItemList : Table.Binary
	{
		
		/// <summary>
		/// Defaults to null until Load runs, so a CostItemList that was built but never loaded
		/// returns null from list.
		/// </summary>
		private List<data_EquipQuality.CostItemData> m_list;
		
		public CostItemList()
		{
		}
		
		public List<data_EquipQuality.CostItemData> list
		{
			get
			{
				return m_list;
			}
		}
		
		public override int Load(byte[] buffer, int index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load<data_EquipQuality.CostItemData>(ref m_list);
			return loader.Size;
		}
		
	}
	
}
