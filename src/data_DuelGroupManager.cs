// DuelGroup
public sealed class data_DuelGroupManager : Table.Manager<data_DuelGroup>
{
    private data_DuelGroupManager() { }

    public static data_DuelGroupManager instance
    {
        get { return ms_instance; }
    }

    public string source
    {
        get { return "data_duelgroup.tbl"; }
    }

    /// <summary>
    /// Register runs first so that the row factory and the three nested-type factories are in
    /// NewHelper. data_duelgroup.tbl under path is then loaded with the number that equals
    /// data_DuelGroup.Version.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, 3114174172);
    }

    /// <summary>
    /// The key is the group number returned by data_DuelGroup.Key.
    /// </summary>
    public data_DuelGroup Find(uint key)
    {
        return FindInternal(key);
    }

    static public object Newdata_DuelGroup()
    {
        return new data_DuelGroup();
    }

    static public object Newdata_DuelGroupGroupBoxData()
    {
        return new data_DuelGroup.GroupBoxData();
    }

    static public object Newdata_DuelGroupGroupBoxList()
    {
        return new data_DuelGroup.GroupBoxList();
    }

    static public object Newdata_DuelGroupUnlockConditionData()
    {
        return new data_DuelGroup.UnlockConditionData();
    }

    /// <summary>
    /// Clear runs first because NewHelper is shared. Each of the four types registered here, the
    /// row, GroupBoxData, GroupBoxList and UnlockConditionData, gets the factory that constructs
    /// it.
    /// </summary>
    static private void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_DuelGroup), Newdata_DuelGroup);
        Table.NewHelper.Register(typeof(data_DuelGroup.GroupBoxData), Newdata_DuelGroupGroupBoxData);
        Table.NewHelper.Register(typeof(data_DuelGroup.GroupBoxList), Newdata_DuelGroupGroupBoxList);
        Table.NewHelper.Register(typeof(data_DuelGroup.UnlockConditionData), Newdata_DuelGroupUnlockConditionData);
    }

    private static readonly data_DuelGroupManager ms_instance = new data_DuelGroupManager();
}
