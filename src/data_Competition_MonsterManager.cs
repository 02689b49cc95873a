// Competition_Monster
public sealed class data_Competition_MonsterManager : Table.Manager<data_Competition_Monster>
{
    private data_Competition_MonsterManager() { }

    public static data_Competition_MonsterManager instance
    {
        get { return ms_instance; }
    }

    public string source
    {
        get { return "data_competition_monster.tbl"; }
    }

    /// <summary>
    /// Calls Register first so that the shared NewHelper has this table's three factories. It then
    /// loads data_competition_monster.tbl from path, checking it against the same number as
    /// data_Competition_Monster.Version.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, 3738958172);
    }

    /// <summary>
    /// The key is a row's ID, matching data_Competition_Monster.Key.
    /// </summary>
    public data_Competition_Monster Find(uint key)
    {
        return FindInternal(key);
    }

    static public object Newdata_Competition_Monster()
    {
        return new data_Competition_Monster();
    }

    static public object Newdata_Competition_MonsterMonstersList()
    {
        return new data_Competition_Monster.MonstersList();
    }

    static public object Newdata_Competition_MonsterFightSceneIDList()
    {
        return new data_Competition_Monster.FightSceneIDList();
    }

    /// <summary>
    /// Clearing first drops factories that another manager registered. Only the row type and its
    /// two nested list types are added here, since the lists themselves hold plain uint values.
    /// </summary>
    static private void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_Competition_Monster), Newdata_Competition_Monster);
        Table.NewHelper.Register(typeof(data_Competition_Monster.MonstersList), Newdata_Competition_MonsterMonstersList);
        Table.NewHelper.Register(typeof(data_Competition_Monster.FightSceneIDList), Newdata_Competition_MonsterFightSceneIDList);
    }

    private static readonly data_Competition_MonsterManager ms_instance = new data_Competition_MonsterManager();
}
