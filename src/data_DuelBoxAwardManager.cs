// DuelBoxAward
public sealed class data_DuelBoxAwardManager : Table.Manager<data_DuelBoxAward>
{
    private data_DuelBoxAwardManager() { }

    public static data_DuelBoxAwardManager instance
    {
        get { return ms_instance; }
    }

    public string source
    {
        get { return "data_duelboxaward.tbl"; }
    }

    /// <summary>
    /// Register has to run first so that NewHelper holds the factories for data_DuelBoxAward and
    /// its AwardList. The base Load then reads data_duelboxaward.tbl under path.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, 872030586);
    }

    /// <summary>
    /// The key is the row ID, the same value data_DuelBoxAward.Key returns.
    /// </summary>
    public data_DuelBoxAward Find(uint key)
    {
        return FindInternal(key);
    }

    static public object Newdata_DuelBoxAward()
    {
        return new data_DuelBoxAward();
    }

    static public object Newdata_DuelBoxAwardAwardList()
    {
        return new data_DuelBoxAward.AwardList();
    }

    /// <summary>
    /// Clear removes factories left by any other manager, since NewHelper is shared.
    /// </summary>
    static private void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_DuelBoxAward), Newdata_DuelBoxAward);
        Table.NewHelper.Register(typeof(data_DuelBoxAward.AwardList), Newdata_DuelBoxAwardAwardList);
    }

    private static readonly data_DuelBoxAwardManager ms_instance = new data_DuelBoxAwardManager();
}
