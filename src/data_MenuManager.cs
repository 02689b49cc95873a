/// <summary>
/// A single shared instance loads the menu table named by source and finds data_Menu rows by uint
/// menu ID. Load clears Table.NewHelper and registers the row factory before it calls the base
/// Load.
/// </summary>
public sealed class data_MenuManager : Table.Manager<data_Menu>
{
	private data_MenuManager()
	{
	}

	static private readonly data_MenuManager ms_instance = new data_MenuManager();

	static public data_MenuManager instance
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
			return "data_menu.tbl";
		}
	}

	public bool Load(string path)
	{
		Register();
		return Load(path, source, 799781167u);
	}

	public data_Menu Find(uint key)
	{
		return FindInternal(key);
	}

	static Table.NewHelper.Handle ms_MenuHandle;

	public static object Newdata_Menu()
	{
		return new data_Menu();
	}

	static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_Menu), Newdata_Menu);
	}
}
