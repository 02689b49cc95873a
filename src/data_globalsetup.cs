/*
 * Reads a single keyed record of mixed settings out of a byte buffer. These are numbers of several
 * widths, text values held as Table.String, and three nested lists. The outer Load walks thirty
 * fields in order with one Table.Loader. Each list field delegates to its own List class, which
 * fills a List<T> of the matching Data class through the loader's generic overload. Each Data
 * class reads its own fields the same way. The record keys on m_ID for Table.IKey, and every value
 * is exposed through a get-only property with no conversion or checking beyond Table.String to
 * string.
 */
using System;
using System.Collections.Generic;

public class data_GlobalSetup : Table.Binary, Table.IKey
{
	
	/// <summary>
	/// The only field used by Key.
	/// </summary>
	private uint m_ID;
	
	/// <summary>
	/// A short, so it ranges from -32768 to 32767. The stored number is returned raw, with no
	/// scaling.
	/// </summary>
	private short m_ChallengeLoseCurrencyRatio;
	
	/// <summary>
	/// Null until Load runs; it is filled through the generic overload into
	/// ChallengeResurgenceCostItemList.
	/// </summary>
	private data_GlobalSetup.ChallengeResurgenceCostItemList m_ChallengeResurgenceCostItemLs;
	
	private int m_ChallengeCoinConverRate;
	
	/// <summary>
	/// The short fields here (bubbleTime, storyMoveCityCostTime, storyMoveCityMaxCount,
	/// storyModeMaxProgress, equipEnhanceMaxLevel, equipMaxQuality) are signed 16-bit values,
	/// returned as read.
	/// </summary>
	private short m_BubbleTime;
	
	/// <summary>
	/// Text fields are stored as Table.String and returned as string through an implicit conversion
	/// that Table.String must define.
	/// </summary>
	private Table.String m_GetCoinsSound;
	
	private Table.String m_CostCoinSound;
	
	private Table.String m_ShowTipsWinSound;
	
	private Table.String m_OpenWeaponWinSound;
	
	private Table.String m_UseWeaponSound;
	
	private Table.String m_OpenChallengeWinSound;
	
	private Table.String m_ChallengeShuffleSound;
	
	private short m_StoryMoveCityCostTime;
	
	private short m_StoryMoveCityMaxCount;
	
	private uint m_StoryModeProtagonistRoleID;
	
	private uint m_StoryModeInitCityID;
	
	/// <summary>
	/// The only sbyte field in the record, ranging from -128 to 127, so a negative value can be
	/// stored and is returned unchanged.
	/// </summary>
	private sbyte m_StoryModeMaxTeammate;
	
	private short m_StoryModeMaxProgress;
	
	private Table.String m_StoryModeRemovableEff;
	
	/// <summary>
	/// Kept as text. Nothing in this class parses it into numbers or times, and the same holds for
	/// competitiveModeOpenTimes and competitiveModeWaitTime.
	/// </summary>
	private Table.String m_CompetitiveModeChallengeTimes;
	
	private Table.String m_CompetitiveModeOpenTimes;
	
	/// <summary>
	/// Null until Load runs; it is read by CompetitiveModeChampionAwardList.Load.
	/// </summary>
	private data_GlobalSetup.CompetitiveModeChampionAwardList m_CompetitiveModeChampionAwardLs;
	
	private Table.String m_CompetitiveModeWaitTime;
	
	/// <summary>
	/// Null until Load runs; it is read by CompetitiveModeWinScoreList.Load.
	/// </summary>
	private data_GlobalSetup.CompetitiveModeWinScoreList m_CompetitiveModeWinScoreLs;
	
	private short m_EquipEnhanceMaxLevel;
	
	private short m_EquipMaxQuality;
	
	private Table.String m_DoorOpenSound;
	
	private uint m_InitRoleID;

	/// <summary>
	/// maxStoryGold and maxStoryForce are the last two reads in Load, directly after initRoleID.
	/// </summary>
	private uint m_MaxStoryGold;

	private uint m_MaxStoryForce;

	/// <summary>
	/// The same value that data_GlobalSetupManager passes to the base Load.
	/// </summary>
	public const uint Version = 3817732209u;
	
	public data_GlobalSetup()
	{
	}
	
	/// <summary>
	/// The uint m_ID is widened to ulong, which matches the manager's Find(uint).
	/// </summary>
	public ulong Key()
	{
		return m_ID;
	}
	
	public uint iD
	{
		get
		{
			return m_ID;
		}
	}
	
	public short challengeLoseCurrencyRatio
	{
		get
		{
			return m_ChallengeLoseCurrencyRatio;
		}
	}
	
	public data_GlobalSetup.ChallengeResurgenceCostItemList challengeResurgenceCostItemLs
	{
		get
		{
			return m_ChallengeResurgenceCostItemLs;
		}
	}
	
	public int challengeCoinConverRate
	{
		get
		{
			return m_ChallengeCoinConverRate;
		}
	}
	
	public short bubbleTime
	{
		get
		{
			return m_BubbleTime;
		}
	}
	
	public string getCoinsSound
	{
		get
		{
			return m_GetCoinsSound;
		}
	}
	
	public string costCoinSound
	{
		get
		{
			return m_CostCoinSound;
		}
	}
	
	public string showTipsWinSound
	{
		get
		{
			return m_ShowTipsWinSound;
		}
	}
	
	public string openWeaponWinSound
	{
		get
		{
			return m_OpenWeaponWinSound;
		}
	}
	
	public string useWeaponSound
	{
		get
		{
			return m_UseWeaponSound;
		}
	}
	
	public string openChallengeWinSound
	{
		get
		{
			return m_OpenChallengeWinSound;
		}
	}
	
	public string challengeShuffleSound
	{
		get
		{
			return m_ChallengeShuffleSound;
		}
	}
	
	public short storyMoveCityCostTime
	{
		get
		{
			return m_StoryMoveCityCostTime;
		}
	}
	
	public short storyMoveCityMaxCount
	{
		get
		{
			return m_StoryMoveCityMaxCount;
		}
	}
	
	public uint storyModeProtagonistRoleID
	{
		get
		{
			return m_StoryModeProtagonistRoleID;
		}
	}
	
	public uint storyModeInitCityID
	{
		get
		{
			return m_StoryModeInitCityID;
		}
	}
	
	public sbyte storyModeMaxTeammate
	{
		get
		{
			return m_StoryModeMaxTeammate;
		}
	}
	
	public short storyModeMaxProgress
	{
		get
		{
			return m_StoryModeMaxProgress;
		}
	}
	
	public string storyModeRemovableEff
	{
		get
		{
			return m_StoryModeRemovableEff;
		}
	}
	
	public string competitiveModeChallengeTimes
	{
		get
		{
			return m_CompetitiveModeChallengeTimes;
		}
	}
	
	public string competitiveModeOpenTimes
	{
		get
		{
			return m_CompetitiveModeOpenTimes;
		}
	}
	
	public data_GlobalSetup.CompetitiveModeChampionAwardList competitiveModeChampionAwardLs
	{
		get
		{
			return m_CompetitiveModeChampionAwardLs;
		}
	}
	
	public string competitiveModeWaitTime
	{
		get
		{
			return m_CompetitiveModeWaitTime;
		}
	}
	
	public data_GlobalSetup.CompetitiveModeWinScoreList competitiveModeWinScoreLs
	{
		get
		{
			return m_CompetitiveModeWinScoreLs;
		}
	}
	
	public short equipEnhanceMaxLevel
	{
		get
		{
			return m_EquipEnhanceMaxLevel;
		}
	}
	
	public short equipMaxQuality
	{
		get
		{
			return m_EquipMaxQuality;
		}
	}
	
	public string doorOpenSound
	{
		get
		{
			return m_DoorOpenSound;
		}
	}
	
	public uint initRoleID
	{
		get
		{
			return m_InitRoleID;
		}
	}

	public uint maxStoryGold
	{
		get
		{
			return m_MaxStoryGold;
		}
	}

	public uint maxStoryForce
	{
		get
		{
			return m_MaxStoryForce;
		}
	}

	public override int Load(byte[] buffer, int index)
	{
		Table.Loader loader = new Table.Loader(ref buffer, index);
		// There are thirty reads in declaration order, one per field. Three of them, the
		// resurgence cost, champion award and win score lists, go through the generic overload
		// into the List classes below. The rest use overloads chosen by each field's type. A new
		// field needs its read placed at the matching position in this chain.
		loader.Load(ref m_ID).Load(ref m_ChallengeLoseCurrencyRatio).Load<data_GlobalSetup.ChallengeResurgenceCostItemList>(ref m_ChallengeResurgenceCostItemLs).Load(ref m_ChallengeCoinConverRate).Load(ref m_BubbleTime).Load(ref m_GetCoinsSound).Load(ref m_CostCoinSound).Load(ref m_ShowTipsWinSound).Load(ref m_OpenWeaponWinSound).Load(ref m_UseWeaponSound).Load(ref m_OpenChallengeWinSound).Load(ref m_ChallengeShuffleSound).Load(ref m_StoryMoveCityCostTime).Load(ref m_StoryMoveCityMaxCount).Load(ref m_StoryModeProtagonistRoleID).Load(ref m_StoryModeInitCityID).Load(ref m_StoryModeMaxTeammate).Load(ref m_StoryModeMaxProgress).Load(ref m_StoryModeRemovableEff).Load(ref m_CompetitiveModeChallengeTimes).Load(ref m_CompetitiveModeOpenTimes).Load<data_GlobalSetup.CompetitiveModeChampionAwardList>(ref m_CompetitiveModeChampionAwardLs).Load(ref m_CompetitiveModeWaitTime).Load<data_GlobalSetup.CompetitiveModeWinScoreList>(ref m_CompetitiveModeWinScoreLs).Load(ref m_EquipEnhanceMaxLevel).Load(ref m_EquipMaxQuality).Load(ref m_DoorOpenSound).Load(ref m_InitRoleID).Load(ref m_MaxStoryGold).Load(ref m_MaxStoryForce);
		return loader.Size;
	}
	
	/// <summary>
	/// An entry of the resurgence cost list, made of three uint values read in the order times,
	/// itemID, count.
	/// </summary>
	public class ChallengeResurgenceCostItemData : Table.Binary
	{
		
		private uint m_Times;
		
		private uint m_ItemID;
		
		private uint m_Count;
		
		public ChallengeResurgenceCostItemData()
		{
		}
		
		public uint times
		{
			get
			{
				return m_Times;
			}
		}
		
		public uint itemID
		{
			get
			{
				return m_ItemID;
			}
		}
		
		public uint count
		{
			get
			{
				return m_Count;
			}
		}
		
		public override int Load(byte[] buffer, int index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load(ref m_Times).Load(ref m_ItemID).Load(ref m_Count);
			return loader.Size;
		}
		
	}
	
	public class ChallengeResurgenceCostItemList : Table.Binary
	{
		
		/// <summary>
		/// Defaults to null and is filled only by Load.
		/// </summary>
		private List<data_GlobalSetup.ChallengeResurgenceCostItemData> m_list;
		
		public ChallengeResurgenceCostItemList()
		{
		}
		
		public List<data_GlobalSetup.ChallengeResurgenceCostItemData> list
		{
			get
			{
				return m_list;
			}
		}
		
		public override int Load(byte[] buffer, int index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load<data_GlobalSetup.ChallengeResurgenceCostItemData>(ref m_list);
			return loader.Size;
		}
		
	}
	
	/// <summary>
	/// An entry of the champion award list, made of two uint values read as itemID then count.
	/// </summary>
	public class CompetitiveModeChampionAwardData : Table.Binary
	{
		
		private uint m_ItemID;
		
		private uint m_Count;
		
		public CompetitiveModeChampionAwardData()
		{
		}
		
		public uint itemID
		{
			get
			{
				return m_ItemID;
			}
		}
		
		public uint count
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
	
	public class CompetitiveModeChampionAwardList : Table.Binary
	{
		
		/// <summary>
		/// Defaults to null until Load runs, and list returns it as is.
		/// </summary>
		private List<data_GlobalSetup.CompetitiveModeChampionAwardData> m_list;
		
		public CompetitiveModeChampionAwardList()
		{
		}
		
		public List<data_GlobalSetup.CompetitiveModeChampionAwardData> list
		{
			get
			{
				return m_list;
			}
		}
		
		public override int Load(byte[] buffer, int index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load<data_GlobalSetup.CompetitiveModeChampionAwardData>(ref m_list);
			return loader.Size;
		}
		
	}
	
	/// <summary>
	/// Has the same two-uint shape as CompetitiveModeChampionAwardData but is a separate type with
	/// its own registered factory.
	/// </summary>
	public class CompetitiveModeWinScoreData : Table.Binary
	{
		
		private uint m_ItemID;
		
		private uint m_Count;
		
		public CompetitiveModeWinScoreData()
		{
		}
		
		public uint itemID
		{
			get
			{
				return m_ItemID;
			}
		}
		
		public uint count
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
	
	public class CompetitiveModeWinScoreList : Table.Binary
	{
		
		/// <summary>
		/// Defaults to null until Load runs, and list returns it as is.
		/// </summary>
		private List<data_GlobalSetup.CompetitiveModeWinScoreData> m_list;
		
		public CompetitiveModeWinScoreList()
		{
		}
		
		public List<data_GlobalSetup.CompetitiveModeWinScoreData> list
		{
			get
			{
				return m_list;
			}
		}
		
		public override int Load(byte[] buffer, int index)
		{
			Table.Loader loader = new Table.Loader(ref buffer, index);
			loader.Load<data_GlobalSetup.CompetitiveModeWinScoreData>(ref m_list);
			return loader.Size;
		}
		
	}
	
}
