/*
 * Describes a story event string record, holding an ID, a text index and a picture string, and a
 * singleton manager that loads the table and finds records by ID. Load reads the three fields in
 * order from one Loader. The manager registers the record's factory before the base Load runs.
 */
using Table;

public class data_StoryEventString : Binary, IKey
{
    private uint m_ID;
    private uint m_TextIndex;
    private String m_text_pic;

    public const uint Version = 0x4f166b5d; 
	public data_StoryEventString()
    {
    }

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

	public uint textIndex
	{
		get
		{
			return m_TextIndex;
		}
	}

	public string textPic
	{
		get
		{
			// The field is m_text_pic; only this public getter is named textPic.
			return (string)m_text_pic;
		}
	}

	

	public override int Load(byte[] buffer, int index)
    {
        Loader loader = new Loader(ref buffer, index);
        // Reads the ID, then the uint index, then the string, in the same order as the fields are
        // declared.
        loader.Load(ref m_ID)
            .Load(ref m_TextIndex)
            .Load(ref m_text_pic);
        return loader.Size;
    }
}

public sealed class data_StoryEventStringManager : Manager<data_StoryEventString>
{
	private data_StoryEventStringManager()
	{
	}

	public static data_StoryEventStringManager instance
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
			return "data_storyeventstring.tbl";
		}
	}

	public bool Load(string path)
	{
        Register();
		return Load(path, source, data_StoryEventString.Version);
	}

	public data_StoryEventString Find(uint key)
	{
		return FindInternal(key);
	}

	public static object Newdata_StoryEventString()
	{
		return new data_StoryEventString();
	}

    private static void Register()
    {
        // Clearing NewHelper before registering leaves only this table's factory in place during
        // the base Load.
        NewHelper.Clear();
        NewHelper.Register(typeof(data_StoryEventString), Newdata_StoryEventString);
    }

	private static readonly data_StoryEventStringManager ms_instance = new data_StoryEventStringManager();
    private static NewHelper.Handle ms_handle;
}
