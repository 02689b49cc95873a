/// <summary>
/// Holds the one shared manager for data_GlobalSetup records. Load calls Register, which clears
/// Table.NewHelper and registers seven factories: one for data_GlobalSetup and one each for its
/// Data and List pairs of the resurgence cost, champion award and win score lists. It then calls
/// the base Load with the path, the file name from source and a literal equal to
/// data_GlobalSetup.Version. Find casts FindInternal's result for a uint key back to
/// data_GlobalSetup.
/// </summary>
public sealed class data_GlobalSetupManager : Table.Manager<data_GlobalSetup>
{
	
	/// <summary>
	/// Created once when the type is initialized; the private constructor prevents any other
	/// instance.
	/// </summary>
	private static readonly data_GlobalSetupManager ms_instance = new data_GlobalSetupManager();

	private data_GlobalSetupManager()
	{
	}

	public static data_GlobalSetupManager instance
	{
		get { return ms_instance; }
	}
	
	public string source
	{
		get { return "data_globalsetup.tbl"; }
	}
	
	public bool Load(string path)
	{
		Register();
		// Register must come first on each call because it starts with Table.NewHelper.Clear. The
		// literal repeats data_GlobalSetup.Version instead of referring to it.
		return Load(path, source, 3817732209u);
	}

	/// <summary>
	/// A null result passes through the cast as null, while an object of another type throws
	/// InvalidCastException.
	/// </summary>
	public data_GlobalSetup Find(uint key)
	{
		return (data_GlobalSetup)FindInternal(key);
	}	
	/// <summary>
	/// Each factory returns a new, empty object typed as object, as Table.NewHelper.Handle
	/// requires.
	/// </summary>
	public static object Newdata_GlobalSetup()
	{
		return new data_GlobalSetup();
	}
	
	public static object Newdata_GlobalSetupChallengeResurgenceCostItemData()
	{
		return new data_GlobalSetup.ChallengeResurgenceCostItemData();
	}
	
	public static object Newdata_GlobalSetupChallengeResurgenceCostItemList()
	{
		return new data_GlobalSetup.ChallengeResurgenceCostItemList();
	}
	
	public static object Newdata_GlobalSetupCompetitiveModeChampionAwardData()
	{
		return new data_GlobalSetup.CompetitiveModeChampionAwardData();
	}
	
	public static object Newdata_GlobalSetupCompetitiveModeChampionAwardList()
	{
		return new data_GlobalSetup.CompetitiveModeChampionAwardList();
	}
	
	public static object Newdata_GlobalSetupCompetitiveModeWinScoreData()
	{
		return new data_GlobalSetup.CompetitiveModeWinScoreData();
	}
	
	public static object Newdata_GlobalSetupCompetitiveModeWinScoreList()
	{
		return new data_GlobalSetup.CompetitiveModeWinScoreList();
	}
	
	/// <summary>
	/// Registers data_GlobalSetup and its six nested types, each paired with its own New... method.
	/// </summary>
	private static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_GlobalSetup), new Table.NewHelper.Handle(Newdata_GlobalSetup));
		Table.NewHelper.Register(typeof(data_GlobalSetup.ChallengeResurgenceCostItemData), new Table.NewHelper.Handle(Newdata_GlobalSetupChallengeResurgenceCostItemData));
		Table.NewHelper.Register(typeof(data_GlobalSetup.ChallengeResurgenceCostItemList), new Table.NewHelper.Handle(Newdata_GlobalSetupChallengeResurgenceCostItemList));
		Table.NewHelper.Register(typeof(data_GlobalSetup.CompetitiveModeChampionAwardData), new Table.NewHelper.Handle(Newdata_GlobalSetupCompetitiveModeChampionAwardData));
		Table.NewHelper.Register(typeof(data_GlobalSetup.CompetitiveModeChampionAwardList), new Table.NewHelper.Handle(Newdata_GlobalSetupCompetitiveModeChampionAwardList));
		Table.NewHelper.Register(typeof(data_GlobalSetup.CompetitiveModeWinScoreData), new Table.NewHelper.Handle(Newdata_GlobalSetupCompetitiveModeWinScoreData));
		Table.NewHelper.Register(typeof(data_GlobalSetup.CompetitiveModeWinScoreList), new Table.NewHelper.Handle(Newdata_GlobalSetupCompetitiveModeWinScoreList));
	}
	
}
