/// <summary>
/// Describes one story-progress row keyed by a uint progress value, carrying two uint lists wrapped
/// in RewardList and EventList. data_StoryProgressManager.Load registers factories for all three
/// types in the shared NewHelper table, then loads data_storyprogress.tbl with the same number as
/// Version. Find passes its key on to FindInternal, and the key each row reports is its progress
/// value.
/// </summary>
public class data_StoryProgress : Table.Binary, Table.IKey
{
    public const uint Version = 60692929U;

    public data_StoryProgress()
    {
    }

    /// <summary>
    /// The progress value doubles as the lookup key, widened to ulong; progress 3 gives key 3UL.
    /// </summary>
    public ulong Key()
    {
        return m_Progress;
    }

    public uint progress
    {
        get
        {
            return m_Progress;
        }
    }

    public data_StoryProgress.RewardList rewardLs
    {
        get
        {
            return m_RewardLs;
        }
    }

    public data_StoryProgress.EventList eventLs
    {
        get
        {
            return m_EventLs;
        }
    }

    public override int Load(byte[] buffer, int index)
    {
        // Progress is read first, then the reward list wrapper, then the event list wrapper. The
        // two wrappers are separate reads, so their lists can differ in length.
        var buffer2 = new Table.Loader(ref buffer, index);
        buffer2.Load(ref m_Progress);
        buffer2.Load(ref m_RewardLs);
        buffer2.Load(ref m_EventLs);
        return buffer2.Size;
    }

    private uint m_Progress;
    private data_StoryProgress.RewardList m_RewardLs;
    private data_StoryProgress.EventList m_EventLs;

    /// <summary>
    /// RewardList and EventList have the same layout: one List&lt;uint&gt; that stays null until
    /// Load fills it. They differ only in type, so each gets its own factory.
    /// </summary>
    public class RewardList : Table.Binary
    {
        public RewardList()
        {
        }

        public System.Collections.Generic.List<uint> list
        {
            get
            {
                return m_list;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var buffer2 = new Table.Loader(ref buffer, index);
            buffer2.Load(ref m_list);
            return buffer2.Size;
        }

        private System.Collections.Generic.List<uint> m_list;
    }

    public class EventList : Table.Binary
    {
        public EventList()
        {
        }

        public System.Collections.Generic.List<uint> list
        {
            get
            {
                return m_list;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var buffer2 = new Table.Loader(ref buffer, index);
            buffer2.Load(ref m_list);
            return buffer2.Size;
        }

        private System.Collections.Generic.List<uint> m_list;
    }
}

public sealed class data_StoryProgressManager : Table.Manager<data_StoryProgress>
{
    private data_StoryProgressManager()
    {
    }

    public static data_StoryProgressManager instance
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
            return "data_storyprogress.tbl";
        }
    }

    public bool Load(string path)
    {
        // Register must come before the base Load, because it clears factories left by any other
        // manager and installs these three.
        Register();
        return Load(path, source, 60692929U);
    }

    public data_StoryProgress Find(uint key)
    {
        return FindInternal(key);
    }

    public static object Newdata_StoryProgress()
    {
        return new data_StoryProgress();
    }

    public static object Newdata_StoryProgressRewardList()
    {
        return new data_StoryProgress.RewardList();
    }

    public static object Newdata_StoryProgressEventList()
    {
        return new data_StoryProgress.EventList();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_StoryProgress), Newdata_StoryProgress);
        Table.NewHelper.Register(typeof(data_StoryProgress.RewardList), Newdata_StoryProgressRewardList);
        Table.NewHelper.Register(typeof(data_StoryProgress.EventList), Newdata_StoryProgressEventList);
    }

    private static readonly data_StoryProgressManager ms_instance = new data_StoryProgressManager();
}
