/*
 * Describes a story event group table. Each group ID maps to a list of entries, and each entry
 * holds a weight, an event ID and a limit count. data_StoryEventGroup.Load reads the group ID and
 * then the EventsList, which in turn reads its list of EventsData. The singleton manager registers
 * factories for all three types with NewHelper before handing the file name and Version to the
 * base Load, and Find looks groups up by groupID.
 */
using System.Collections.Generic;
using Table;

public class data_StoryEventGroup : Binary, IKey
{
    private uint m_GroupID;
    private data_StoryEventGroup.EventsList m_EventsLs;

    public const uint Version = 0xcc3d79cd; 
	public data_StoryEventGroup()
    {
    }

	/// <summary>
	/// The key is m_GroupID, not a per-entry ID, so each stored record is a whole group.
	/// </summary>
	public ulong Key()
	{
		return m_GroupID;
	}

	public uint groupID
	{
		get
		{
			return m_GroupID;
		}
	}

	public data_StoryEventGroup.EventsList eventsLs
	{
		get
		{
			return m_EventsLs;
		}
	}

	/// <summary>
	/// One entry of a group: weight as int, eventID as uint and limitTimes as short, read in that
	/// order. The short fits values from -32768 to 32767.
	/// </summary>
	public class EventsData : Binary
	{
		private int m_Weight;
		private uint m_EventID;
		private short m_LimitTimes;

		public EventsData()
		{
		}

		public int weight
		{
			get
			{
				return m_Weight;
			}
		}

		public uint eventID
		{
			get
			{
				return m_EventID;
			}
		}

		public short limitTimes
		{
			get
			{
				return m_LimitTimes;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_Weight)
            .Load(ref m_EventID)
            .Load(ref m_LimitTimes)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Holds the group's entries in the order they are read from the data.
	/// </summary>
	public class EventsList : Binary
	{
		private List<data_StoryEventGroup.EventsData> m_list;

		public EventsList()
		{
		}

		public List<data_StoryEventGroup.EventsData> list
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

	public override int Load(byte[] buffer, int index)
    {
        Loader loader = new Loader(ref buffer, index);
        // The group ID is read before the events list, and that list's length depends on the data,
        // so every following field depends on how far this list reads.
        loader.Load(ref m_GroupID)
            .Load(ref m_EventsLs)
            ;
        return loader.Size;
    }
}

public sealed class data_StoryEventGroupManager : Manager<data_StoryEventGroup>
{
	private data_StoryEventGroupManager()
	{
	}

	public static data_StoryEventGroupManager instance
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
			return "data_storyeventgroup.tbl";
		}
	}

	public bool Load(string path)
	{
        Register();
		return Load(path, source, data_StoryEventGroup.Version);
	}

	public data_StoryEventGroup Find(uint key)
	{
		return FindInternal(key);
	}

	public static object Newdata_StoryEventGroup()
	{
		return new data_StoryEventGroup();
	}

	public static object Newdata_StoryEventGroupEventsData()
	{
		return new data_StoryEventGroup.EventsData();
	}

	public static object Newdata_StoryEventGroupEventsList()
	{
		return new data_StoryEventGroup.EventsList();
	}

    private static void Register()
    {
        // Clears NewHelper and then registers the root, EventsData and EventsList. EventsList
        // holds EventsData objects, so both factories are needed for the table to load.
        NewHelper.Clear();
	    NewHelper.Register(typeof(data_StoryEventGroup), Newdata_StoryEventGroup);
	    NewHelper.Register(typeof(data_StoryEventGroup.EventsData), Newdata_StoryEventGroupEventsData);
	    NewHelper.Register(typeof(data_StoryEventGroup.EventsList), Newdata_StoryEventGroupEventsList);
    }

	private static readonly data_StoryEventGroupManager ms_instance = new data_StoryEventGroupManager();
    private static NewHelper.Handle ms_handle1;
    private static NewHelper.Handle ms_handle2;
    private static NewHelper.Handle ms_handle3;
}
