/// <summary>
/// A single shared instance loads the KT player table named by source and finds rows by their byte
/// function type. Load calls Register before the base Load. Register clears Table.NewHelper and
/// then registers five factories: one for data_KTplayer and one each for FunctionList,
/// TargetUserData, TargetUserList and KTPlayerList. Because Register starts with a clear, the
/// registrations this table depends on are made inside the same Load call that reads it. The
/// version number passed is the literal form of data_KTplayer.Version, so the two must be changed
/// together.
/// </summary>
public sealed class data_KTplayerManager : Table.Manager<data_KTplayer>
{
	private data_KTplayerManager()
	{
	}

	static private readonly data_KTplayerManager ms_instance = new data_KTplayerManager();

	static public data_KTplayerManager instance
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
			return "data_ktplayer.tbl";
		}
	}

	public bool Load(string path)
	{
		Register();
		return Load(path, source, 694723794u);
	}

	public data_KTplayer Find(byte key)
	{
		return FindInternal(key);
	}

	static Table.NewHelper.Handle ms_KTplayerHandle;

	public static object Newdata_KTplayer()
	{
		return new data_KTplayer();
	}

	static Table.NewHelper.Handle ms_FunctionListHandle;

	public static object Newdata_KTplayerFunctionList()
	{
		return new data_KTplayer.FunctionList();
	}

	static Table.NewHelper.Handle ms_TargetUserDataHandle;

	public static object Newdata_KTplayerTargetUserData()
	{
		return new data_KTplayer.TargetUserData();
	}

	static Table.NewHelper.Handle ms_TargetUserListHandle;

	public static object Newdata_KTplayerTargetUserList()
	{
		return new data_KTplayer.TargetUserList();
	}

	static Table.NewHelper.Handle ms_KTPlayerListHandle;

	public static object Newdata_KTplayerKTPlayerList()
	{
		return new data_KTplayer.KTPlayerList();
	}

	static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_KTplayer), Newdata_KTplayer);
		Table.NewHelper.Register(typeof(data_KTplayer.FunctionList), Newdata_KTplayerFunctionList);
		Table.NewHelper.Register(typeof(data_KTplayer.TargetUserData), Newdata_KTplayerTargetUserData);
		Table.NewHelper.Register(typeof(data_KTplayer.TargetUserList), Newdata_KTplayerTargetUserList);
		Table.NewHelper.Register(typeof(data_KTplayer.KTPlayerList), Newdata_KTplayerKTPlayerList);
	}
}
