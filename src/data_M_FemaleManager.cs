/// <summary>
/// A single shared instance loads the female name table named by source and finds data_M_Female
/// rows by uint ID. Load clears Table.NewHelper, registers the row factory, and then calls the base
/// Load with the version number.
/// </summary>
public sealed class data_M_FemaleManager : Table.Manager<data_M_Female>
{
	private data_M_FemaleManager()
	{
	}

	static private readonly data_M_FemaleManager ms_instance = new data_M_FemaleManager();

	static public data_M_FemaleManager instance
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
			return "data_m_female.tbl";
		}
	}

	public bool Load(string path)
	{
		Register();
		return Load(path, source, 493378320u);
	}

	public data_M_Female Find(uint key)
	{
		return FindInternal(key);
	}

	static Table.NewHelper.Handle ms_FemaleHandle;

	public static object Newdata_M_Female()
	{
		return new data_M_Female();
	}

	static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_M_Female), Newdata_M_Female);
	}
}
