/// <summary>
/// A single shared instance loads the male name table named by source and finds data_M_Man rows by
/// uint ID. Load clears Table.NewHelper and registers the row factory before it calls the base
/// Load.
/// </summary>
public sealed class data_M_ManManager : Table.Manager<data_M_Man>
{
	private data_M_ManManager()
	{
	}

	static private readonly data_M_ManManager ms_instance = new data_M_ManManager();

	static public data_M_ManManager instance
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
			return "data_m_man.tbl";
		}
	}

	public bool Load(string path)
	{
		Register();
		return Load(path, source, 493378320u);
	}

	public data_M_Man Find(uint key)
	{
		return FindInternal(key);
	}

	static Table.NewHelper.Handle ms_ManHandle;

	public static object Newdata_M_Man()
	{
		return new data_M_Man();
	}

	static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_M_Man), Newdata_M_Man);
	}
}
