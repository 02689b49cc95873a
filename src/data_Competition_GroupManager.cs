// Competition_Group
public sealed class data_Competition_GroupManager : Table.Manager<data_Competition_Group>
{
    /// <summary>
    /// Private so that ms_instance, built when the type is initialised, stays the only instance.
    /// </summary>
    private data_Competition_GroupManager() { }

    public static data_Competition_GroupManager instance
    {
        get { return ms_instance; }
    }

    public string source
    {
        get { return "data_competition_group.tbl"; }
    }

    /// <summary>
    /// Register must run before the base Load so that the shared NewHelper holds this table's
    /// factories. The number passed is the version expected for data_competition_group.tbl, and the
    /// result of the base Load is returned as is.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, 3058848700);
    }

    /// <summary>
    /// Rows are looked up by a one-byte key, so only keys 0 to 255 can be requested.
    /// </summary>
    public data_Competition_Group Find(byte key)
    {
        return FindInternal(key);
    }

    static public object Newdata_Competition_Group()
    {
        return new data_Competition_Group();
    }

    static public object Newdata_Competition_GroupGroupIDWeightData()
    {
        return new data_Competition_Group.GroupIDWeightData();
    }

    static public object Newdata_Competition_GroupGroupIDWeightList()
    {
        return new data_Competition_Group.GroupIDWeightList();
    }

    /// <summary>
    /// Clear comes first because every manager uses the same static NewHelper. Registering again on
    /// each Load replaces whatever factories another table left there.
    /// </summary>
    static private void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_Competition_Group), Newdata_Competition_Group);
        Table.NewHelper.Register(typeof(data_Competition_Group.GroupIDWeightData), Newdata_Competition_GroupGroupIDWeightData);
        Table.NewHelper.Register(typeof(data_Competition_Group.GroupIDWeightList), Newdata_Competition_GroupGroupIDWeightList);
    }

    private static readonly data_Competition_GroupManager ms_instance = new data_Competition_GroupManager();
}
