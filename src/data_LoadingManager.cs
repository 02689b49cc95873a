/// <summary>
/// A single shared instance loads the loading table from the file named by source and looks up
/// data_Loading rows by uint ID. Load clears Table.NewHelper and registers the data_Loading factory
/// before it calls the base Load with the table's version number.
/// </summary>
public sealed class data_LoadingManager : Table.Manager<data_Loading>
{
	private data_LoadingManager()
	{
	}

	static private readonly data_LoadingManager ms_instance = new data_LoadingManager();

	static public data_LoadingManager instance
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
			return "data_loading.tbl";
		}
	}

	public bool Load(string path)
	{
		Register();
		return Load(path, source, 186170418u);
	}

	public data_Loading Find(uint key)
	{
		return FindInternal(key);
	}

	static Table.NewHelper.Handle ms_LoadingHandle;

	public static object Newdata_Loading()
	{
		return new data_Loading();
	}

	static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_Loading), Newdata_Loading);
	}
}
