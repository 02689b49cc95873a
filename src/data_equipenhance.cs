/*
 * Reads one keyed record out of a byte buffer, together with a nested list of item-id/count pairs.
 * Each class overrides Table.Binary.Load by creating a Table.Loader over the buffer at index and
 * reading its fields in a fixed sequence. The record hands its cost list to CostItemList, which
 * fills its list with CostItemData entries through the loader's generic list overload. Values are
 * exposed only through get-only properties, and the Table.IKey key is the id.
 */
using System;
using System.Collections.Generic;

public class data_EquipEnhance : Table.Binary, Table.IKey
{
	
	private uint m_Id;
	
	private byte m_Job;
	
	private byte m_EquipType;
	
	private uint m_Level;
	
	private ushort m_SuccessRate;
	
	private data_EquipEnhance.CostItemList m_CostItemLs;
	
	private int m_ProAddRate;
	
	private Table.String m_Anim;
	
	private Table.String m_SucceedSound;
	
	private Table.String m_LossSound;
	
	/// <summary>
	/// The same value that data_EquipEnhanceManager passes to the base Load when it reads this
	/// table.
	/// </summary>
	public const uint Version = 3541268482u;
	
	public data_EquipEnhance()
	{
	}
	
	/// <summary>
	/// The uint m_Id is widened to ulong, and no other field takes part in the key.
	/// </summary>
	public ulong Key()
	{
		return m_Id;
	}
	
	public uint id
	{
		get
		{
			return m_Id;
		}
	}
	
	public byte job
	{
		get
		{
			return m_Job;
		}
	}
	
	public byte equipType
	{
		get
		{
			return m_EquipType;
		}
	}
	
	public uint level
	{
		get
		{
			return m_Level;
		}
	}
	
	public ushort successRate
	{
		get
		{
			return m_SuccessRate;
		}
	}
	
	public data_EquipEnhance.CostItemList costItemLs
	{
		get
		{
			return m_CostItemLs;
		}
	}
	
	public int proAddRate
	{
		get
		{
			return m_ProAddRate;
		}
	}
	
	/// <summary>
	/// Table.String must define an implicit conversion to string for this getter to compile; the
	/// same holds for succeedSound and lossSound.
	/// </summary>
	public string anim
	{
		get
		{
			return m_Anim;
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
		// Fields are read in declaration order. The overload for each read is chosen by the
		// field's declared type, so changing a type (for example byte to int) changes which
		// overload reads it. The cost list goes through the generic overload.
		loader.Load(ref m_Id).Load(ref m_Job).Load(ref m_EquipType).Load(ref m_Level).Load(ref m_SuccessRate).Load<data_EquipEnhance.CostItemList>(ref m_CostItemLs).Load(ref m_ProAddRate).Load(ref m_Anim).Load(ref m_SucceedSound).Load(ref m_LossSound);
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
		/// Defaults to null until Load runs, and list returns the field as is.
		/// </summary>
		private List<data_EquipEnhance.CostItemData> m_list;
		
		public CostItemList()
		{
		}
		
		public List<data_EquipEnhance.CostItemData> list
		{
			get
			{
				return m_list;
			}
		}
		
		public override int Load(byte[] buffer, int index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load<data_EquipEnhance.CostItemData>(ref m_list);
			return loader.Size;
		}
		
	}
	
}
