/// <summary>
/// Reads an NPC record into an id, a type and a parameter string, and serves them by id.
/// NpcFunctionManager.Load registers a factory for NpcFunction and then hands the path, source name
/// and version number to the base manager, whose lookups rely on the uint id that Key returns.
/// </summary>
public class NpcFunction : Table.Binary, Table.IKey
{
    public const uint Version = 48155222U;

    public NpcFunction()
    {
    }

    public ulong Key()
    {
        return m_npc_id;
    }

    public uint npcId
    {
        get
        {
            return m_npc_id;
        }
    }

    public ushort npcType
    {
        get
        {
            return m_npc_type;
        }
    }

    public string parameter
    {
        get
        {
            return (string)m_parameter;
        }
    }

    public override int Load(byte[] buffer, int index)
    {
        // Fields are read one after another: id, then type, then parameter. The method returns
        // whatever Size the loader reports after the third read.
        var buffer2 = new Table.Loader(ref buffer, index);
        buffer2.Load(ref m_npc_id);
        buffer2.Load(ref m_npc_type);
        buffer2.Load(ref m_parameter);
        return buffer2.Size;
    }

    private uint m_npc_id;
    private ushort m_npc_type;
    private Table.String m_parameter;
}

public sealed class NpcFunctionManager : Table.Manager<NpcFunction>
{
    private NpcFunctionManager()
    {
    }

    public static NpcFunctionManager instance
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
            return "npc_function.tbl";
        }
    }

    public bool Load(string path)
    {
        // Register clears the shared NewHelper table before it adds this one factory, so it must
        // run just before the base Load.
        Register();
        return Load(path, source, 48155222U);
    }

    public NpcFunction Find(uint key)
    {
        return FindInternal(key);
    }

    public static object NewNpcFunction()
    {
        return new NpcFunction();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(NpcFunction), NewNpcFunction);
    }

    private static readonly NpcFunctionManager ms_instance = new NpcFunctionManager();
}
