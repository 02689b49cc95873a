/*
 * Holds one story dialog record and a singleton manager that loads the whole table and looks
 * records up by ID. data_StoryDialog.Load reads seven fields from a byte buffer at a given index
 * through one chained Loader. The manager's Load first registers a factory for the record type
 * with NewHelper, then passes the path, the fixed file name and Version to the base Manager.
 */
using Table;

public class data_StoryDialog : Binary, IKey
{
    private uint m_ID;
    private String m_Group;
    private uint m_NameIndex;
    private uint m_ContentIndex;
    private byte m_ContentPos;
    private String m_Icon;
    private byte m_IconPos;

    public const uint Version = 0x0f889874; 
	public data_StoryDialog()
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

	public string group
	{
		get
		{
			return (string)m_Group;
		}
	}

	public uint nameIndex
	{
		get
		{
			return m_NameIndex;
		}
	}

	public uint contentIndex
	{
		get
		{
			return m_ContentIndex;
		}
	}

	public byte contentPos
	{
		get
		{
			return m_ContentPos;
		}
	}

	public string icon
	{
		get
		{
			return (string)m_Icon;
		}
	}

	public byte iconPos
	{
		get
		{
			return m_IconPos;
		}
	}

	

	public override int Load(byte[] buffer, int index)
    {
        Loader loader = new Loader(ref buffer, index);
        // One loader reads every field in this fixed order, so the order must follow the layout of
        // the table data; moving or inserting a call shifts every later field onto the wrong
        // bytes.
        loader.Load(ref m_ID)
            .Load(ref m_Group)
            .Load(ref m_NameIndex)
            .Load(ref m_ContentIndex)
            .Load(ref m_ContentPos)
            .Load(ref m_Icon)
            .Load(ref m_IconPos);
        return loader.Size;
    }
}

public sealed class data_StoryDialogManager : Manager<data_StoryDialog>
{
	private data_StoryDialogManager()
	{
	}

	public static data_StoryDialogManager instance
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
			return "data_storydialog.tbl";
		}
	}

	public bool Load(string path)
	{
        Register();
		// Register has to run before the base Load, because it resets NewHelper to this table's
		// factory.
		return Load(path, source, data_StoryDialog.Version);
	}

	public data_StoryDialog Find(uint key)
	{
		// Key widens m_ID from uint to ulong, so every uint passed here can name a stored record.
		return FindInternal(key);
	}

	public static object Newdata_StoryDialog()
	{
		return new data_StoryDialog();
	}

    private static void Register()
    {
        // Clearing first leaves only this table's factory registered until another manager's
        // Register clears NewHelper again.
        NewHelper.Clear();
        NewHelper.Register(typeof(data_StoryDialog), Newdata_StoryDialog);
    }

	private static readonly data_StoryDialogManager ms_instance = new data_StoryDialogManager();
    private static NewHelper.Handle ms_handle;
}
