/// <summary>
/// A single shared instance loads the item base table from the file named by source under the given
/// path, and looks up data_ItemBase rows by a uint base ID. Load first clears Table.NewHelper and
/// registers a data_ItemBase factory, and only then calls the base Load with the table's version
/// number.
/// </summary>
public sealed class data_ItemBaseManager : Table.Manager<data_ItemBase>
{
	private data_ItemBaseManager()
	{
	}

	static private readonly data_ItemBaseManager ms_instance = new data_ItemBaseManager();

	static public data_ItemBaseManager instance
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
			return "data_itembase.tbl";
		}
	}

	public bool Load(string path)
	{
		Register();
		return Load(path, source, 3173836243u);
	}

	public data_ItemBase Find(uint key)
	{
		return FindInternal(key);
	}

	static Table.NewHelper.Handle ms_ItemBaseHandle;

	public static object Newdata_ItemBase()
	{
		return new data_ItemBase();
	}

	static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_ItemBase), Newdata_ItemBase);
	}
}
