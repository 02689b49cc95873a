/*
 * Describes one story event record and a singleton manager that loads the whole table and finds
 * records by ID. The record holds plain values plus nested Binary objects. Most of these objects
 * wrap a List, and the reward list nests one level deeper, with each entry carrying its own
 * parameter list. Each Load builds a Loader over the buffer at the given index, reads its fields
 * in a fixed chain and returns the loader's Size. Before the base Manager loads anything, the
 * manager's Load registers a factory for the root type and for every nested type with NewHelper.
 */
using System.Collections.Generic;
using Table;

/// <summary>
/// Keyed by m_ID; the other uint fields are stored as read, and nothing in this class resolves them
/// to other records.
/// </summary>
public class data_StoryEvent : Binary, IKey
{
    private uint m_ID;
    private uint m_NameIndex;
    private uint m_InfoIndex;
    private data_StoryEvent.CityTypeData m_CityTypeDt;
    private data_StoryEvent.TargetTypeData m_TargetTypeDt;
    private data_StoryEvent.RewardPunishList m_RewardPunishLs;
    private data_StoryEvent.BtnOKData m_BtnOKDt;
    private data_StoryEvent.BtnCancelData m_BtnCancelDt;
    private data_StoryEvent.BGList m_BGLs;
    private sbyte m_IsShowReward;
    private uint m_LostText;
    private uint m_Dialog;
    private uint m_StoryDialog;
    private String m_EventSound;
    private String m_EventMusic;
    private sbyte m_IsCamera;
    private data_StoryEvent.FinishAddEventData m_FinishAddEventDt;
    private data_StoryEvent.LossAddEventData m_LossAddEventDt;
    private sbyte m_IsReturn;

    public const uint Version = 0x1dea9c46; 
	public data_StoryEvent()
    {
    }

	/// <summary>
	/// m_ID is a uint widened to ulong, so the manager's Find(uint) can reach any key stored here.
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

	public uint nameIndex
	{
		get
		{
			return m_NameIndex;
		}
	}

	public uint infoIndex
	{
		get
		{
			return m_InfoIndex;
		}
	}

	public data_StoryEvent.CityTypeData cityTypeDt
	{
		get
		{
			return m_CityTypeDt;
		}
	}

	public data_StoryEvent.TargetTypeData targetTypeDt
	{
		get
		{
			return m_TargetTypeDt;
		}
	}

	public data_StoryEvent.RewardPunishList rewardPunishLs
	{
		get
		{
			return m_RewardPunishLs;
		}
	}

	public data_StoryEvent.BtnOKData btnOKDt
	{
		get
		{
			return m_BtnOKDt;
		}
	}

	public data_StoryEvent.BtnCancelData btnCancelDt
	{
		get
		{
			return m_BtnCancelDt;
		}
	}

	public data_StoryEvent.BGList bGLs
	{
		get
		{
			return m_BGLs;
		}
	}

	public sbyte isShowReward
	{
		get
		{
			return m_IsShowReward;
		}
	}

	public uint lostText
	{
		get
		{
			return m_LostText;
		}
	}

	public uint dialog
	{
		get
		{
			return m_Dialog;
		}
	}

	public uint storyDialog
	{
		get
		{
			return m_StoryDialog;
		}
	}

	public string eventSound
	{
		get
		{
			return (string)m_EventSound;
		}
	}

	public string eventMusic
	{
		get
		{
			return (string)m_EventMusic;
		}
	}

	public sbyte isCamera
	{
		get
		{
			return m_IsCamera;
		}
	}

	public data_StoryEvent.FinishAddEventData finishAddEventDt
	{
		get
		{
			return m_FinishAddEventDt;
		}
	}

	public data_StoryEvent.LossAddEventData lossAddEventDt
	{
		get
		{
			return m_LossAddEventDt;
		}
	}

	public sbyte isReturn
	{
		get
		{
			return m_IsReturn;
		}
	}

	public override int Load(byte[] buffer, int index)
    {
        Loader loader = new Loader(ref buffer, index);
        // The nineteen reads run in this exact order, and nested objects such as m_CityTypeDt are
        // read in the middle of the plain values. Each nested class's own Load order is therefore
        // part of this record's layout, and reordering any chain shifts every field read after it.
        loader.Load(ref m_ID)
            .Load(ref m_NameIndex)
            .Load(ref m_InfoIndex)
            .Load(ref m_CityTypeDt)
            .Load(ref m_TargetTypeDt)
            .Load(ref m_RewardPunishLs)
            .Load(ref m_BtnOKDt)
            .Load(ref m_BtnCancelDt)
            .Load(ref m_BGLs)
            .Load(ref m_IsShowReward)
            .Load(ref m_LostText)
            .Load(ref m_Dialog)
            .Load(ref m_StoryDialog)
            .Load(ref m_EventSound)
            .Load(ref m_EventMusic)
            .Load(ref m_IsCamera)
            .Load(ref m_FinishAddEventDt)
            .Load(ref m_LossAddEventDt)
            .Load(ref m_IsReturn);
        return loader.Size;
    }

	/// <summary>
	/// Wraps a List&lt;int&gt; so that a list of any length can sit in the parent's chain as a
	/// single Binary field; its Load reads only that list.
	/// </summary>
	public class CityTypeParamSubList : Binary
	{
		private List<int> m_list;

		public CityTypeParamSubList()
		{
		}

		public List<int> list
		{
			get
			{
				return m_list;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Pairs a signed type byte with a parameter list, reading the type first.
	/// cityTypeDt.paramLs.list returns the ints that follow the type for this record.
	/// </summary>
	public class CityTypeData : Binary
	{
		private sbyte m_Type;
		private data_StoryEvent.CityTypeParamSubList m_ParamLs;

		public CityTypeData()
		{
		}

		public sbyte type
		{
			get
			{
				return m_Type;
			}
		}

		public data_StoryEvent.CityTypeParamSubList paramLs
		{
			get
			{
				return m_ParamLs;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_Type)
            .Load(ref m_ParamLs)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Same layout as CityTypeParamSubList, but a separate type with its own factory in Register,
	/// so the two can change independently.
	/// </summary>
	public class TargetTypeParamSubList : Binary
	{
		private List<int> m_list;

		public TargetTypeParamSubList()
		{
		}

		public List<int> list
		{
			get
			{
				return m_list;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Same shape as CityTypeData: an sbyte type read before its own parameter list.
	/// </summary>
	public class TargetTypeData : Binary
	{
		private sbyte m_Type;
		private data_StoryEvent.TargetTypeParamSubList m_ParamLs;

		public TargetTypeData()
		{
		}

		public sbyte type
		{
			get
			{
				return m_Type;
			}
		}

		public data_StoryEvent.TargetTypeParamSubList paramLs
		{
			get
			{
				return m_ParamLs;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_Type)
            .Load(ref m_ParamLs)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Innermost level of the reward data, holding the int parameters of one RewardPunishData
	/// entry.
	/// </summary>
	public class RewardPunishParamSubList : Binary
	{
		private List<int> m_list;

		public RewardPunishParamSubList()
		{
		}

		public List<int> list
		{
			get
			{
				return m_list;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// One reward entry: a type byte followed by its parameter list. With two entries,
	/// rewardPunishLs.list.Count is 2, and each entry's paramLs.list holds its own ints.
	/// </summary>
	public class RewardPunishData : Binary
	{
		private sbyte m_Type;
		private data_StoryEvent.RewardPunishParamSubList m_ParamLs;

		public RewardPunishData()
		{
		}

		public sbyte type
		{
			get
			{
				return m_Type;
			}
		}

		public data_StoryEvent.RewardPunishParamSubList paramLs
		{
			get
			{
				return m_ParamLs;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_Type)
            .Load(ref m_ParamLs)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Top level of the three-deep reward structure. Its list holds RewardPunishData objects, so
	/// the loader must be able to build that nested type, which Register provides.
	/// </summary>
	public class RewardPunishList : Binary
	{
		private List<data_StoryEvent.RewardPunishData> m_list;

		public RewardPunishList()
		{
		}

		public List<data_StoryEvent.RewardPunishData> list
		{
			get
			{
				return m_list;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list)
            ;
			return loader.Size;
		}
	}

	public class BtnOKEventIDSubList : Binary
	{
		private List<uint> m_list;

		public BtnOKEventIDSubList()
		{
		}

		public List<uint> list
		{
			get
			{
				return m_list;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Six fields read in order: a show flag, two uint indexes, two strings and a list of uint
	/// event IDs, with the icon path read between the two indexes.
	/// </summary>
	public class BtnOKData : Binary
	{
		private sbyte m_IsShow;
		private uint m_TestIndex;
		private String m_IconPath;
		private uint m_ContentIndex;
		private String m_Sound;
		private data_StoryEvent.BtnOKEventIDSubList m_EventIDLs;

		public BtnOKData()
		{
		}

		/// <summary>
		/// Returned as the raw signed byte read from the data; the code gives no meaning to
		/// particular values.
		/// </summary>
		public sbyte isShow
		{
			get
			{
				return m_IsShow;
			}
		}

		public uint testIndex
		{
			get
			{
				return m_TestIndex;
			}
		}

		public string iconPath
		{
			get
			{
				return (string)m_IconPath;
			}
		}

		public uint contentIndex
		{
			get
			{
				return m_ContentIndex;
			}
		}

		public string sound
		{
			get
			{
				return (string)m_Sound;
			}
		}

		public data_StoryEvent.BtnOKEventIDSubList eventIDLs
		{
			get
			{
				return m_EventIDLs;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_IsShow)
            .Load(ref m_TestIndex)
            .Load(ref m_IconPath)
            .Load(ref m_ContentIndex)
            .Load(ref m_Sound)
            .Load(ref m_EventIDLs)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Holds the uint event IDs of the cancel button data, kept apart from BtnOKEventIDSubList.
	/// </summary>
	public class BtnCancelEventIDSubList : Binary
	{
		private List<uint> m_list;

		public BtnCancelEventIDSubList()
		{
		}

		public List<uint> list
		{
			get
			{
				return m_list;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Same field layout and read order as BtnOKData, but a separate type, so a layout change to
	/// one does not carry over to the other.
	/// </summary>
	public class BtnCancelData : Binary
	{
		private sbyte m_IsShow;
		private uint m_TestIndex;
		private String m_IconPath;
		private uint m_ContentIndex;
		private String m_Sound;
		private data_StoryEvent.BtnCancelEventIDSubList m_EventIDLs;

		public BtnCancelData()
		{
		}

		public sbyte isShow
		{
			get
			{
				return m_IsShow;
			}
		}

		public uint testIndex
		{
			get
			{
				return m_TestIndex;
			}
		}

		public string iconPath
		{
			get
			{
				return (string)m_IconPath;
			}
		}

		public uint contentIndex
		{
			get
			{
				return m_ContentIndex;
			}
		}

		public string sound
		{
			get
			{
				return (string)m_Sound;
			}
		}

		public data_StoryEvent.BtnCancelEventIDSubList eventIDLs
		{
			get
			{
				return m_EventIDLs;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_IsShow)
            .Load(ref m_TestIndex)
            .Load(ref m_IconPath)
            .Load(ref m_ContentIndex)
            .Load(ref m_Sound)
            .Load(ref m_EventIDLs)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Wraps a list of String values; its only read is that list.
	/// </summary>
	public class BGList : Binary
	{
		private List<String> m_list;

		public BGList()
		{
		}

		public List<String> list
		{
			get
			{
				return m_list;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// A fixed pair with no list, an sbyte type then an int param, so every instance reads the same
	/// two fields.
	/// </summary>
	public class FinishAddEventData : Binary
	{
		private sbyte m_Type;
		private int m_Param;

		public FinishAddEventData()
		{
		}

		public sbyte type
		{
			get
			{
				return m_Type;
			}
		}

		public int param
		{
			get
			{
				return m_Param;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_Type)
            .Load(ref m_Param)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Same layout as FinishAddEventData, registered under its own factory.
	/// </summary>
	public class LossAddEventData : Binary
	{
		private sbyte m_Type;
		private int m_Param;

		public LossAddEventData()
		{
		}

		public sbyte type
		{
			get
			{
				return m_Type;
			}
		}

		public int param
		{
			get
			{
				return m_Param;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_Type)
            .Load(ref m_Param)
            ;
			return loader.Size;
		}
	}
}

/// <summary>
/// Manager for data_StoryEvent; the private constructor and the static readonly ms_instance give
/// exactly one instance, reached through instance.
/// </summary>
public sealed class data_StoryEventManager : Manager<data_StoryEvent>
{
	private data_StoryEventManager()
	{
	}

	public static data_StoryEventManager instance
	{
		get
		{
			return ms_instance;
		}
	}

	public string source
	{
		get
		{
			return "data_storyevent.tbl";
		}
	}

	/// <summary>
	/// Register runs first, so NewHelper holds factories for all of this table's types before the
	/// base Load begins.
	/// </summary>
	public bool Load(string path)
	{
        Register();
		return Load(path, source, data_StoryEvent.Version);
	}

	public data_StoryEvent Find(uint key)
	{
		// Forwards to the base lookup. The key is compared against each record's Key(), which is
		// m_ID.
		return FindInternal(key);
	}

	public static object Newdata_StoryEvent()
	{
		return new data_StoryEvent();
	}

	public static object Newdata_StoryEventCityTypeParamSubList()
	{
		return new data_StoryEvent.CityTypeParamSubList();
	}

	public static object Newdata_StoryEventCityTypeData()
	{
		return new data_StoryEvent.CityTypeData();
	}

	public static object Newdata_StoryEventTargetTypeParamSubList()
	{
		return new data_StoryEvent.TargetTypeParamSubList();
	}

	public static object Newdata_StoryEventTargetTypeData()
	{
		return new data_StoryEvent.TargetTypeData();
	}

	public static object Newdata_StoryEventRewardPunishParamSubList()
	{
		return new data_StoryEvent.RewardPunishParamSubList();
	}

	public static object Newdata_StoryEventRewardPunishData()
	{
		return new data_StoryEvent.RewardPunishData();
	}

	public static object Newdata_StoryEventRewardPunishList()
	{
		return new data_StoryEvent.RewardPunishList();
	}

	public static object Newdata_StoryEventBtnOKEventIDSubList()
	{
		return new data_StoryEvent.BtnOKEventIDSubList();
	}

	public static object Newdata_StoryEventBtnOKData()
	{
		return new data_StoryEvent.BtnOKData();
	}

	public static object Newdata_StoryEventBtnCancelEventIDSubList()
	{
		return new data_StoryEvent.BtnCancelEventIDSubList();
	}

	public static object Newdata_StoryEventBtnCancelData()
	{
		return new data_StoryEvent.BtnCancelData();
	}

	public static object Newdata_StoryEventBGList()
	{
		return new data_StoryEvent.BGList();
	}

	public static object Newdata_StoryEventFinishAddEventData()
	{
		return new data_StoryEvent.FinishAddEventData();
	}

	public static object Newdata_StoryEventLossAddEventData()
	{
		return new data_StoryEvent.LossAddEventData();
	}

    private static void Register()
    {
        // After the clear, fifteen factories are registered: data_StoryEvent and each of its
        // fourteen nested types. A new nested field type needs both a NewXxx method and a line
        // here.
        NewHelper.Clear();
        NewHelper.Register(typeof(data_StoryEvent), Newdata_StoryEvent);
        NewHelper.Register(typeof(data_StoryEvent.CityTypeParamSubList), Newdata_StoryEventCityTypeParamSubList);
        NewHelper.Register(typeof(data_StoryEvent.CityTypeData), Newdata_StoryEventCityTypeData);
        NewHelper.Register(typeof(data_StoryEvent.TargetTypeParamSubList), Newdata_StoryEventTargetTypeParamSubList);
        NewHelper.Register(typeof(data_StoryEvent.TargetTypeData), Newdata_StoryEventTargetTypeData);
        NewHelper.Register(typeof(data_StoryEvent.RewardPunishParamSubList), Newdata_StoryEventRewardPunishParamSubList);
        NewHelper.Register(typeof(data_StoryEvent.RewardPunishData), Newdata_StoryEventRewardPunishData);
        NewHelper.Register(typeof(data_StoryEvent.RewardPunishList), Newdata_StoryEventRewardPunishList);
        NewHelper.Register(typeof(data_StoryEvent.BtnOKEventIDSubList), Newdata_StoryEventBtnOKEventIDSubList);
        NewHelper.Register(typeof(data_StoryEvent.BtnOKData), Newdata_StoryEventBtnOKData);
        NewHelper.Register(typeof(data_StoryEvent.BtnCancelEventIDSubList), Newdata_StoryEventBtnCancelEventIDSubList);
        NewHelper.Register(typeof(data_StoryEvent.BtnCancelData), Newdata_StoryEventBtnCancelData);
        NewHelper.Register(typeof(data_StoryEvent.BGList), Newdata_StoryEventBGList);
        NewHelper.Register(typeof(data_StoryEvent.FinishAddEventData), Newdata_StoryEventFinishAddEventData);
        NewHelper.Register(typeof(data_StoryEvent.LossAddEventData), Newdata_StoryEventLossAddEventData);
    }

	private static readonly data_StoryEventManager ms_instance = new data_StoryEventManager();
    private static NewHelper.Handle ms_handle1;
    private static NewHelper.Handle ms_handle2;
    private static NewHelper.Handle ms_handle3;
    private static NewHelper.Handle ms_handle4;
    private static NewHelper.Handle ms_handle5;
    private static NewHelper.Handle ms_handle6;
    private static NewHelper.Handle ms_handle7;
    private static NewHelper.Handle ms_handle8;
    private static NewHelper.Handle ms_handle9;
    private static NewHelper.Handle ms_handle10;
    private static NewHelper.Handle ms_handle11;
    private static NewHelper.Handle ms_handle12;
    private static NewHelper.Handle ms_handle13;
    private static NewHelper.Handle ms_handle14;
    private static NewHelper.Handle ms_handle15;
}
