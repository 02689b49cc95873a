/*
 * Holds one row of the item base table as thirty-two private fields, each exposed only through a
 * get accessor. Load fills all of them from a byte buffer with a single chained Table.Loader call.
 * Key returns the base ID, which is how the row is identified through Table.IKey.
 */
using System;

using TABLE_BINARY = System.Int32;

/// <summary>
/// Only get accessors exist and every field is private, so after Load has run, no other code can
/// change the row.
/// </summary>
public class data_ItemBase : Table.Binary, Table.IKey
{
	/// <summary>
	/// This is the row's key. Key widens it to UInt64.
	/// </summary>
	uint m_BaseID;
	uint m_NameIndex;
	uint m_ItemTipsIndex;
	byte m_Level;
	byte m_Role;
	uint m_RoleIndex;
	byte m_Quality;
	/// <summary>
	/// Each Table.String field is turned into a string by an explicit cast in its property. The
	/// conversion comes from Table.String, because string itself is sealed.
	/// </summary>
	Table.String m_Icon;
	Table.String m_InterfaceModel;
	Table.String m_DropModel;
	Table.String m_DropEffect;
	Table.String m_DropVoice;
	byte m_MainType;
	byte m_SubType;
	int m_UseParam1;
	int m_UseParam2;
	int m_UseParam3;
	int m_UseParam4;
	uint m_CDTime;
	byte m_CDType;
	/// <summary>
	/// The field is a ushort, so the largest stack limit a row can carry is 65535.
	/// </summary>
	ushort m_StackLimit;
	byte m_UseTimes;
	uint m_ActiveTime;
	uint m_Price;
	uint m_Fighting;
	byte m_CanUsed;
	byte m_PKCanUsed;
	Table.String m_OpenUi;
	byte m_AllUse;
	Table.String m_UseIntr;
	ushort m_SceneLimit;
	uint m_ItemWeight;
	/// <summary>
	/// data_ItemBaseManager.Load passes this same number to the base Load, but writes it as a
	/// literal. If this value changes, that literal must change with it.
	/// </summary>
	public const uint Version = 3173836243u;

	public data_ItemBase()
	{
	}

	/// <summary>
	/// This implements Table.IKey. Every uint fits in UInt64, so each base ID gives a distinct key.
	/// </summary>
	public UInt64 Key()
	{
		return (UInt64)m_BaseID;
	}

	public uint baseID
	{
		get
		{
			return m_BaseID;
		}
	}

	public uint nameIndex
	{
		get
		{
			return m_NameIndex;
		}
	}

	public uint itemTipsIndex
	{
		get
		{
			return m_ItemTipsIndex;
		}
	}

	public byte level
	{
		get
		{
			return m_Level;
		}
	}

	public byte role
	{
		get
		{
			return m_Role;
		}
	}

	public uint roleIndex
	{
		get
		{
			return m_RoleIndex;
		}
	}

	public byte quality
	{
		get
		{
			return m_Quality;
		}
	}

	public string icon
	{
		get
		{
			return (string)m_Icon;
		}
	}

	public string interfaceModel
	{
		get
		{
			return (string)m_InterfaceModel;
		}
	}

	public string dropModel
	{
		get
		{
			return (string)m_DropModel;
		}
	}

	public string dropEffect
	{
		get
		{
			return (string)m_DropEffect;
		}
	}

	public string dropVoice
	{
		get
		{
			return (string)m_DropVoice;
		}
	}

	public byte mainType
	{
		get
		{
			return m_MainType;
		}
	}

	public byte subType
	{
		get
		{
			return m_SubType;
		}
	}

	public int useParam1
	{
		get
		{
			return m_UseParam1;
		}
	}

	public int useParam2
	{
		get
		{
			return m_UseParam2;
		}
	}

	public int useParam3
	{
		get
		{
			return m_UseParam3;
		}
	}

	public int useParam4
	{
		get
		{
			return m_UseParam4;
		}
	}

	public uint cDTime
	{
		get
		{
			return m_CDTime;
		}
	}

	public byte cDType
	{
		get
		{
			return m_CDType;
		}
	}

	public ushort stackLimit
	{
		get
		{
			return m_StackLimit;
		}
	}

	public byte useTimes
	{
		get
		{
			return m_UseTimes;
		}
	}

	public uint activeTime
	{
		get
		{
			return m_ActiveTime;
		}
	}

	public uint price
	{
		get
		{
			return m_Price;
		}
	}

	public uint fighting
	{
		get
		{
			return m_Fighting;
		}
	}

	public byte canUsed
	{
		get
		{
			return m_CanUsed;
		}
	}

	public byte pKCanUsed
	{
		get
		{
			return m_PKCanUsed;
		}
	}

	public string openUi
	{
		get
		{
			return (string)m_OpenUi;
		}
	}

	public byte allUse
	{
		get
		{
			return m_AllUse;
		}
	}

	public string useIntr
	{
		get
		{
			return (string)m_UseIntr;
		}
	}

	public ushort sceneLimit
	{
		get
		{
			return m_SceneLimit;
		}
	}

	public uint itemWeight
	{
		get
		{
			return m_ItemWeight;
		}
	}

	/// <summary>
	/// Reads this row from buffer, starting at index, and returns the loader's Size once the last
	/// field has been read.
	/// </summary>
	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		// The reads happen in chain order, so this order decides which bytes land in which field.
		// Adding, removing or reordering a call, or changing a field's type, shifts every field
		// after it.
		loader.Load(ref m_BaseID)
			.Load(ref m_NameIndex)
			.Load(ref m_ItemTipsIndex)
			.Load(ref m_Level)
			.Load(ref m_Role)
			.Load(ref m_RoleIndex)
			.Load(ref m_Quality)
			.Load(ref m_Icon)
			.Load(ref m_InterfaceModel)
			.Load(ref m_DropModel)
			.Load(ref m_DropEffect)
			.Load(ref m_DropVoice)
			.Load(ref m_MainType)
			.Load(ref m_SubType)
			.Load(ref m_UseParam1)
			.Load(ref m_UseParam2)
			.Load(ref m_UseParam3)
			.Load(ref m_UseParam4)
			.Load(ref m_CDTime)
			.Load(ref m_CDType)
			.Load(ref m_StackLimit)
			.Load(ref m_UseTimes)
			.Load(ref m_ActiveTime)
			.Load(ref m_Price)
			.Load(ref m_Fighting)
			.Load(ref m_CanUsed)
			.Load(ref m_PKCanUsed)
			.Load(ref m_OpenUi)
			.Load(ref m_AllUse)
			.Load(ref m_UseIntr)
			.Load(ref m_SceneLimit)
			.Load(ref m_ItemWeight);
		return loader.Size;
	}
}
