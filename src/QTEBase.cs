/// <summary>
/// Holds one row of qte_base.tbl: a uint id used as the lookup key, a kind, button position and
/// rotation, a lifetime, success and failure buffs, actions and effects, two effective-time values,
/// hint values and a count. QTEBaseManager.Load first registers factories for QTEBase and its three
/// nested list wrappers, then calls the base Load with the same number as Version. Each wrapper is
/// a Table.Binary holding one List&lt;int&gt;, so nested lists go through the same Loader.Load path
/// as plain fields.
/// </summary>
public class QTEBase : Table.Binary, Table.IKey
{
    public const uint Version = 122952856U;

    public QTEBase()
    {
    }

    /// <summary>
    /// Key widens the uint id to ulong, so id 42 comes back as 42UL, and the manager's Find takes
    /// the same uint.
    /// </summary>
    public ulong Key()
    {
        return m_id;
    }

    public uint id
    {
        get
        {
            return m_id;
        }
    }

    public ushort kind
    {
        get
        {
            return m_kind;
        }
    }

    public QTEBase.PosStruct buttonPos
    {
        get
        {
            return m_button_pos;
        }
    }

    public QTEBase.RotStruct buttonRot
    {
        get
        {
            return m_button_rot;
        }
    }

    public uint lifetime
    {
        get
        {
            return m_lifetime;
        }
    }

    public QTEBase.IDStruct successBuff
    {
        get
        {
            return m_success_buff;
        }
    }

    public QTEBase.IDStruct failedBuff
    {
        get
        {
            return m_failed_buff;
        }
    }

    /// <summary>
    /// Each string getter converts the stored Table.String with an explicit cast on every call;
    /// nothing is cached in a string field.
    /// </summary>
    public string successAction
    {
        get
        {
            return (string)m_success_action;
        }
    }

    public string failedAction
    {
        get
        {
            return (string)m_failed_action;
        }
    }

    public uint effectiveTimeS
    {
        get
        {
            return m_effective_time_s;
        }
    }

    public uint effectiveTimeE
    {
        get
        {
            return m_effective_time_e;
        }
    }

    public int hintRot
    {
        get
        {
            return m_hint_rot;
        }
    }

    public string hintFill
    {
        get
        {
            return (string)m_hint_fill;
        }
    }

    public int count
    {
        get
        {
            return m_count;
        }
    }

    public string successEffect
    {
        get
        {
            return (string)m_success_effect;
        }
    }

    public string failedEffect
    {
        get
        {
            return (string)m_failed_effect;
        }
    }

    public override int Load(byte[] buffer, int index)
    {
        // There are sixteen reads, run top to bottom in one fixed sequence, with the struct-typed
        // fields read inline between the scalars. Inserting or moving a call changes which value
        // lands in every later field.
        var buffer2 = new Table.Loader(ref buffer, index);
        buffer2.Load(ref m_id);
        buffer2.Load(ref m_kind);
        buffer2.Load(ref m_button_pos);
        buffer2.Load(ref m_button_rot);
        buffer2.Load(ref m_lifetime);
        buffer2.Load(ref m_success_buff);
        buffer2.Load(ref m_failed_buff);
        buffer2.Load(ref m_success_action);
        buffer2.Load(ref m_failed_action);
        buffer2.Load(ref m_effective_time_s);
        buffer2.Load(ref m_effective_time_e);
        buffer2.Load(ref m_hint_rot);
        buffer2.Load(ref m_hint_fill);
        buffer2.Load(ref m_count);
        buffer2.Load(ref m_success_effect);
        buffer2.Load(ref m_failed_effect);
        return buffer2.Size;
    }

    private uint m_id;
    private ushort m_kind;
    private QTEBase.PosStruct m_button_pos;
    private QTEBase.RotStruct m_button_rot;
    private uint m_lifetime;
    private QTEBase.IDStruct m_success_buff;
    private QTEBase.IDStruct m_failed_buff;
    private Table.String m_success_action;
    private Table.String m_failed_action;
    private uint m_effective_time_s;
    private uint m_effective_time_e;
    private int m_hint_rot;
    private Table.String m_hint_fill;
    private int m_count;
    private Table.String m_success_effect;
    private Table.String m_failed_effect;

    /// <summary>
    /// PosStruct, RotStruct and IDStruct share one shape, a single List&lt;int&gt; filled by Load.
    /// They stay distinct types so that each can be registered with its own factory.
    /// </summary>
    public class PosStruct : Table.Binary
    {
        public PosStruct()
        {
        }

        /// <summary>
        /// The list is null until Load runs, since the field has no initializer and the constructor
        /// is empty.
        /// </summary>
        public System.Collections.Generic.List<int> list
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

        private System.Collections.Generic.List<int> m_list;
    }

    public class RotStruct : Table.Binary
    {
        public RotStruct()
        {
        }

        public System.Collections.Generic.List<int> list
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

        private System.Collections.Generic.List<int> m_list;
    }

    public class IDStruct : Table.Binary
    {
        public IDStruct()
        {
        }

        public System.Collections.Generic.List<int> list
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

        private System.Collections.Generic.List<int> m_list;
    }
}

public sealed class QTEBaseManager : Table.Manager<QTEBase>
{
    private QTEBaseManager()
    {
    }

    public static QTEBaseManager instance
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
            return "qte_base.tbl";
        }
    }

    public bool Load(string path)
    {
        // Register clears every factory in the shared NewHelper table and then adds four. Calling
        // it after another manager's Register discards that manager's entries, so it has to come
        // right before the base Load call.
        Register();
        return Load(path, source, 122952856U);
    }

    public QTEBase Find(uint key)
    {
        return FindInternal(key);
    }

    public static object NewQTEBase()
    {
        return new QTEBase();
    }

    /// <summary>
    /// These factories return object so they fit the delegate that Register takes. Each one builds
    /// an empty instance for the loader to fill.
    /// </summary>
    public static object NewQTEBasePosStruct()
    {
        return new QTEBase.PosStruct();
    }

    public static object NewQTEBaseRotStruct()
    {
        return new QTEBase.RotStruct();
    }

    public static object NewQTEBaseIDStruct()
    {
        return new QTEBase.IDStruct();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(QTEBase), NewQTEBase);
        Table.NewHelper.Register(typeof(QTEBase.PosStruct), NewQTEBasePosStruct);
        Table.NewHelper.Register(typeof(QTEBase.RotStruct), NewQTEBaseRotStruct);
        Table.NewHelper.Register(typeof(QTEBase.IDStruct), NewQTEBaseIDStruct);
    }

    /// <summary>
    /// This instance is created once when the type initializes, and the private constructor leaves
    /// instance as the only way in.
    /// </summary>
    private static readonly QTEBaseManager ms_instance = new QTEBaseManager();
}
