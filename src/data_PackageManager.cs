/// <summary>
/// A single shared instance loads the package table named by source and finds data_Package rows by
/// their uint number. Load clears Table.NewHelper and registers the data_Package factory before it
/// calls the base Load with the version number.
/// </summary>
public sealed class data_PackageManager : Table.Manager<data_Package>
{
	private data_PackageManager()
	{
	}

	static private readonly data_PackageManager ms_instance = new data_PackageManager();

	static public data_PackageManager instance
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
			return "data_package.tbl";
		}
	}

	public bool Load(string path)
	{
		Register();
		return Load(path, source, 1041455870u);
	}

	public data_Package Find(uint key)
	{
		return FindInternal(key);
	}

	static Table.NewHelper.Handle ms_PackageHandle;

	public static object Newdata_Package()
	{
		return new data_Package();
	}

	static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_Package), Newdata_Package);
	}
}
