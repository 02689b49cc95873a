/// <summary>
/// A single shared instance loads the surname table named by source and finds data_M_Surname rows
/// by uint ID. Load clears Table.NewHelper, registers the data_M_Surname factory, and then calls
/// the base Load with the shared version number.
/// </summary>
public sealed class data_M_SurnameManager : Table.Manager<data_M_Surname>
{
	private data_M_SurnameManager()
	{
	}

	static private readonly data_M_SurnameManager ms_instance = new data_M_SurnameManager();

	static public data_M_SurnameManager instance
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
			return "data_m_surname.tbl";
		}
	}

	public bool Load(string path)
	{
		Register();
		return Load(path, source, 493378320u);
	}

	public data_M_Surname Find(uint key)
	{
		return FindInternal(key);
	}

	static Table.NewHelper.Handle ms_SurnameHandle;

	public static object Newdata_M_Surname()
	{
		return new data_M_Surname();
	}

	static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_M_Surname), Newdata_M_Surname);
	}
}
