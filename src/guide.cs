/// <summary>
/// Holds one guide row keyed by a uint guideid, naming a window, two ChildName lists, an effect
/// name and a label. ChildName wraps a List&lt;Table.String&gt;, so targetName and parentName each
/// carry a list of names rather than one string, and the same nested type is read twice per row.
/// guideManager.Load registers factories for guide and ChildName before it loads guide.tbl with the
/// same number as Version.
/// </summary>
public class guide : Table.Binary, Table.IKey
{
    public const uint Version = 1361760698U;

    public guide()
    {
    }

    public ulong Key()
    {
        return m_guideid;
    }

    public uint guideid
    {
        get
        {
            return m_guideid;
        }
    }

    public string windowName
    {
        get
        {
            return (string)m_window_name;
        }
    }

    /// <summary>
    /// targetName and parentName share the ChildName type. Neither is converted to string, so
    /// callers read Table.String entries from its list.
    /// </summary>
    public guide.ChildName targetName
    {
        get
        {
            return m_target_name;
        }
    }

    public guide.ChildName parentName
    {
        get
        {
            return m_parent_name;
        }
    }

    public string effectName
    {
        get
        {
            return (string)m_effect_name;
        }
    }

    public string label
    {
        get
        {
            return (string)m_label;
        }
    }

    public override int Load(byte[] buffer, int index)
    {
        // The two ChildName reads sit between windowName and effectName, and each row reads both,
        // one after the other.
        var buffer2 = new Table.Loader(ref buffer, index);
        buffer2.Load(ref m_guideid);
        buffer2.Load(ref m_window_name);
        buffer2.Load(ref m_target_name);
        buffer2.Load(ref m_parent_name);
        buffer2.Load(ref m_effect_name);
        buffer2.Load(ref m_label);
        return buffer2.Size;
    }

    private uint m_guideid;
    private Table.String m_window_name;
    private guide.ChildName m_target_name;
    private guide.ChildName m_parent_name;
    private Table.String m_effect_name;
    private Table.String m_label;

    public class ChildName : Table.Binary
    {
        public ChildName()
        {
        }

        /// <summary>
        /// Elements stay as Table.String; unlike the row's string getters, nothing is cast to
        /// string here. The list is null until Load fills it.
        /// </summary>
        public System.Collections.Generic.List<Table.String> list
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

        private System.Collections.Generic.List<Table.String> m_list;
    }
}

public sealed class guideManager : Table.Manager<guide>
{
    private guideManager()
    {
    }

    public static guideManager instance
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
            return "guide.tbl";
        }
    }

    public bool Load(string path)
    {
        Register();
        return Load(path, source, 1361760698U);
    }

    public guide Find(uint key)
    {
        return FindInternal(key);
    }

    public static object Newguide()
    {
        return new guide();
    }

    public static object NewguideChildName()
    {
        return new guide.ChildName();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(guide), Newguide);
        // ChildName needs its own factory because both name fields are of that type.
        Table.NewHelper.Register(typeof(guide.ChildName), NewguideChildName);
    }

    private static readonly guideManager ms_instance = new guideManager();
}
