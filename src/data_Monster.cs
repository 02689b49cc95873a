/*
 * Holds one row of the monster table: ID and text indexes, several asset name strings, type bytes,
 * combat numbers and an AI string, followed last by a nested EquipModelData that holds weapon and
 * cloak names. Load reads all thirty fields in declaration order with one Table.Loader chain, and
 * hands the nested object to the generic Load<T> at the end. The row is keyed by its uint ID,
 * which is the type data_MonsterManager's Find takes.
 */
using System;

using TABLE_BINARY = System.Int32;

public class data_Monster : Table.Binary, Table.IKey
{
	/// <summary>
	/// A nested Table.Binary that holds two strings, weapon first and cloak second.
	/// data_MonsterManager registers a separate factory for this type.
	/// </summary>
	public class EquipModelData : Table.Binary
	{
		Table.String m_Weapon;
		Table.String m_Cloak;
		public EquipModelData()
		{
		}

		public string weapon
		{
			get
			{
				return (string)m_Weapon;
			}
		}

		public string cloak
		{
			get
			{
				return (string)m_Cloak;
			}
		}

		public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load(ref m_Weapon)
				.Load(ref m_Cloak);
			return loader.Size;
		}
	}
	uint m_ID;
	uint m_NameIndex;
	uint m_DescriptionIndex;
	Table.String m_Model;
	/// <summary>
	/// This field's name starts with a lower-case letter, unlike the others, but the public
	/// property is still named role.
	/// </summary>
	byte m_role;
	Table.String m_CompetitionHead;
	Table.String m_HeadPic;
	Table.String m_DigPic;
	byte m_Level;
	byte m_CharacterType;
	byte m_PrestigeType;
	byte m_Material;
	uint m_Group;
	/// <summary>
	/// Widths differ across the stats. m_HP through m_MoraleDef are uint. m_Morale through
	/// m_MoraleRes are ushort, with a ceiling of 65535. m_StartEnergy through m_SupertimeAdd are
	/// signed int, so only those four can hold negative values.
	/// </summary>
	uint m_HP;
	uint m_MoraleAtk;
	uint m_CriticalPer;
	uint m_CriticalAtk;
	uint m_MoraleDef;
	ushort m_Morale;
	ushort m_MoraleCharge;
	ushort m_CrashAtk;
	ushort m_MoraleRes;
	int m_StartEnergy;
	int m_AbsorbRange;
	int m_EnergyAdd;
	int m_SupertimeAdd;
	uint m_ActionID;
	ushort m_RoleRatio;
	Table.String m_AI;
	/// <summary>
	/// This is a reference field, so it is null on a new instance until Load fills it by ref.
	/// </summary>
	data_Monster.EquipModelData m_EquipModelDt;
	/// <summary>
	/// This must equal the literal that data_MonsterManager.Load passes to the base Load.
	/// </summary>
	public const uint Version = 215582107u;

	public data_Monster()
	{
	}

	/// <summary>
	/// Widens the uint ID to UInt64, so every ID gives its own key.
	/// </summary>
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

	public uint nameIndex
	{
		get
		{
			return m_NameIndex;
		}
	}

	public uint descriptionIndex
	{
		get
		{
			return m_DescriptionIndex;
		}
	}

	public string model
	{
		get
		{
			return (string)m_Model;
		}
	}

	public byte role
	{
		get
		{
			return m_role;
		}
	}

	public string competitionHead
	{
		get
		{
			return (string)m_CompetitionHead;
		}
	}

	public string headPic
	{
		get
		{
			return (string)m_HeadPic;
		}
	}

	public string digPic
	{
		get
		{
			return (string)m_DigPic;
		}
	}

	public byte level
	{
		get
		{
			return m_Level;
		}
	}

	public byte characterType
	{
		get
		{
			return m_CharacterType;
		}
	}

	public byte prestigeType
	{
		get
		{
			return m_PrestigeType;
		}
	}

	public byte material
	{
		get
		{
			return m_Material;
		}
	}

	public uint group
	{
		get
		{
			return m_Group;
		}
	}

	public uint hP
	{
		get
		{
			return m_HP;
		}
	}

	public uint moraleAtk
	{
		get
		{
			return m_MoraleAtk;
		}
	}

	public uint criticalPer
	{
		get
		{
			return m_CriticalPer;
		}
	}

	public uint criticalAtk
	{
		get
		{
			return m_CriticalAtk;
		}
	}

	public uint moraleDef
	{
		get
		{
			return m_MoraleDef;
		}
	}

	public ushort morale
	{
		get
		{
			return m_Morale;
		}
	}

	public ushort moraleCharge
	{
		get
		{
			return m_MoraleCharge;
		}
	}

	public ushort crashAtk
	{
		get
		{
			return m_CrashAtk;
		}
	}

	public ushort moraleRes
	{
		get
		{
			return m_MoraleRes;
		}
	}

	public int startEnergy
	{
		get
		{
			return m_StartEnergy;
		}
	}

	public int absorbRange
	{
		get
		{
			return m_AbsorbRange;
		}
	}

	public int energyAdd
	{
		get
		{
			return m_EnergyAdd;
		}
	}

	public int supertimeAdd
	{
		get
		{
			return m_SupertimeAdd;
		}
	}

	public uint actionID
	{
		get
		{
			return m_ActionID;
		}
	}

	public ushort roleRatio
	{
		get
		{
			return m_RoleRatio;
		}
	}

	public string aI
	{
		get
		{
			return (string)m_AI;
		}
	}

	/// <summary>
	/// Returns the nested object itself, so the caller and the row share the same instance.
	/// </summary>
	public data_Monster.EquipModelData equipModelDt
	{
		get
		{
			return m_EquipModelDt;
		}
	}

	public override TABLE_BINARY Load(byte[] buffer, TABLE_BINARY index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		// The thirty calls follow the field declarations one for one. The nested EquipModelData is
		// read last, after the AI string, so anything added to the record in between would go
		// before it.
		loader.Load(ref m_ID)
			.Load(ref m_NameIndex)
			.Load(ref m_DescriptionIndex)
			.Load(ref m_Model)
			.Load(ref m_role)
			.Load(ref m_CompetitionHead)
			.Load(ref m_HeadPic)
			.Load(ref m_DigPic)
			.Load(ref m_Level)
			.Load(ref m_CharacterType)
			.Load(ref m_PrestigeType)
			.Load(ref m_Material)
			.Load(ref m_Group)
			.Load(ref m_HP)
			.Load(ref m_MoraleAtk)
			.Load(ref m_CriticalPer)
			.Load(ref m_CriticalAtk)
			.Load(ref m_MoraleDef)
			.Load(ref m_Morale)
			.Load(ref m_MoraleCharge)
			.Load(ref m_CrashAtk)
			.Load(ref m_MoraleRes)
			.Load(ref m_StartEnergy)
			.Load(ref m_AbsorbRange)
			.Load(ref m_EnergyAdd)
			.Load(ref m_SupertimeAdd)
			.Load(ref m_ActionID)
			.Load(ref m_RoleRatio)
			.Load(ref m_AI)
			.Load<data_Monster.EquipModelData>(ref m_EquipModelDt);
		return loader.Size;
	}
}
