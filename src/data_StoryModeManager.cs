/// <summary>
/// Loads data_storymode.tbl through a single manager of data_StoryMode rows. Load first resets the
/// shared NewHelper factory table and registers factories for the row type and its two nested
/// types. It then passes the path, source name and version number to the base manager. Find looks a
/// row up by uint key.
/// </summary>
public sealed class data_StoryModeManager : Table.Manager<data_StoryMode>
{
    private data_StoryModeManager()
    {
    }

    public static data_StoryModeManager instance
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
            return "data_storymode.tbl";
        }
    }

    public bool Load(string path)
    {
        Register();
        return Load(path, source, 2742010064U);
    }

    public data_StoryMode Find(uint key)
    {
        return FindInternal(key);
    }

    public static object Newdata_StoryMode()
    {
        return new data_StoryMode();
    }

    public static object Newdata_StoryModeWorldEventList()
    {
        return new data_StoryMode.WorldEventList();
    }

    public static object Newdata_StoryModeEffectCityData()
    {
        return new data_StoryMode.EffectCityData();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_StoryMode), Newdata_StoryMode);
        Table.NewHelper.Register(typeof(data_StoryMode.WorldEventList), Newdata_StoryModeWorldEventList);
        Table.NewHelper.Register(typeof(data_StoryMode.EffectCityData), Newdata_StoryModeEffectCityData);
    }

    /// <summary>
    /// This instance is built once at type initialization, and the private constructor leaves
    /// instance as the only access.
    /// </summary>
    private static readonly data_StoryModeManager ms_instance = new data_StoryModeManager();
}
