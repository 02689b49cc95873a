/*
 * Singleton manager for the duel table. Load registers the factories for data_Duel and its four
 * nested types in the shared NewHelper and then reads data_duel.tbl. The two Find overloads look
 * up a row either by a ready-made key or by group and difficulty.
 */
using System.Runtime.InteropServices;

// Duel
public sealed class data_DuelManager : Table.Manager<data_Duel>
{
    private data_DuelManager() { }

    public static data_DuelManager instance
    {
        get { return ms_instance; }
    }

    public string source
    {
        get { return "data_duel.tbl"; }
    }

    public bool Load(string path)
    {
        Register();
        return Load(path, source, 3693330968);
    }

    /// <summary>
    /// Takes a key that has already been combined, such as one returned by data_Duel.Key.
    /// </summary>
    public data_Duel Find(ulong key)
    {
        return FindInternal(key);
    }

    /// <summary>
    /// Builds the key exactly as data_Duel.Key does, with key1 as the group, key2 as the difficulty
    /// and the 4-byte width of a uint. Any change to one must be made in the other.
    /// </summary>
    public data_Duel Find(uint key1, uint key2)
    {
        return FindInternal(Table.Utility.Combine((ulong)key1, (ulong)key2, Marshal.SizeOf((uint)key2)));
    }

    static public object Newdata_Duel()
    {
        return new data_Duel();
    }

    static public object Newdata_DuelAwardList()
    {
        return new data_Duel.AwardList();
    }

    static public object Newdata_DuelUnlockConditionData()
    {
        return new data_Duel.UnlockConditionData();
    }

    static public object Newdata_DuelSpecialEventData()
    {
        return new data_Duel.SpecialEventData();
    }

    static public object Newdata_DuelSpecialEventList()
    {
        return new data_Duel.SpecialEventList();
    }

    static private void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_Duel), Newdata_Duel);
        Table.NewHelper.Register(typeof(data_Duel.AwardList), Newdata_DuelAwardList);
        Table.NewHelper.Register(typeof(data_Duel.UnlockConditionData), Newdata_DuelUnlockConditionData);
        Table.NewHelper.Register(typeof(data_Duel.SpecialEventData), Newdata_DuelSpecialEventData);
        Table.NewHelper.Register(typeof(data_Duel.SpecialEventList), Newdata_DuelSpecialEventList);
    }

    private static readonly data_DuelManager ms_instance = new data_DuelManager();
}
