/*
 * Describes a story event scene record of five uint fields and a singleton manager that loads the
 * table and finds records by m_Id. Load reads id, groupId, sceneID, monsterID and weight in that
 * order from one Loader. The manager registers the record's factory with NewHelper, then passes
 * the path, file name and Version to the base Load.
 */
using Table;

public class data_StoryEventScene : Binary, IKey
{
    private uint m_Id;
    private uint m_GroupId;
    private uint m_SceneID;
    private uint m_MonsterID;
    private uint m_Weight;

    public const uint Version = 0xf6cc2cb1; 
	public data_StoryEventScene()
    {
    }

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

	public uint groupId
	{
		get
		{
			return m_GroupId;
		}
	}

	public uint sceneID
	{
		get
		{
			return m_SceneID;
		}
	}

	public uint monsterID
	{
		get
		{
			return m_MonsterID;
		}
	}

	public uint weight
	{
		get
		{
			return m_Weight;
		}
	}

	

	public override int Load(byte[] buffer, int index)
    {
        Loader loader = new Loader(ref buffer, index);
        // All five fields are uint and are read in declaration order; groupId is stored here but
        // not used as the key.
        loader.Load(ref m_Id)
            .Load(ref m_GroupId)
            .Load(ref m_SceneID)
            .Load(ref m_MonsterID)
            .Load(ref m_Weight);
        return loader.Size;
    }
}

public sealed class data_StoryEventSceneManager : Manager<data_StoryEventScene>
{
	private data_StoryEventSceneManager()
	{
	}

	public static data_StoryEventSceneManager instance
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
			return "data_storyeventscene.tbl";
		}
	}

	public bool Load(string path)
	{
        // Register must come first, because it clears NewHelper and installs this table's only
        // factory.
        Register();
		return Load(path, source, data_StoryEventScene.Version);
	}

	public data_StoryEventScene Find(uint key)
	{
		return FindInternal(key);
	}

	public static object Newdata_StoryEventScene()
	{
		return new data_StoryEventScene();
	}

    private static void Register()
    {
        NewHelper.Clear();
        NewHelper.Register(typeof(data_StoryEventScene), Newdata_StoryEventScene);
    }

	private static readonly data_StoryEventSceneManager ms_instance = new data_StoryEventSceneManager();
    private static NewHelper.Handle ms_handle;
}
