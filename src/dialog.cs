/// <summary>
/// Holds one dialog row keyed by a uint dialogid, with a group string, a content index, an icon
/// string and a byte icon position. dialogManager.Load leaves only this type registered in the
/// shared NewHelper table, then loads dialog.tbl with the same number as Version.
/// </summary>
public class dialog : Table.Binary, Table.IKey
{
    public const uint Version = 618105982U;

    public dialog()
    {
    }

    /// <summary>
    /// dialogGroup plays no part in the key; only dialogid is returned, widened to ulong.
    /// </summary>
    public ulong Key()
    {
        return m_dialogid;
    }

    public uint dialogid
    {
        get
        {
            return m_dialogid;
        }
    }

    public string dialogGroup
    {
        get
        {
            return (string)m_dialog_group;
        }
    }

    public uint contentIndex
    {
        get
        {
            return m_ContentIndex;
        }
    }

    public string icon
    {
        get
        {
            return (string)m_icon;
        }
    }

    public byte iconPosition
    {
        get
        {
            return m_icon_position;
        }
    }

    public override int Load(byte[] buffer, int index)
    {
        // Five reads run in fixed order, alternating number and string fields, and the byte
        // position is read last.
        var buffer2 = new Table.Loader(ref buffer, index);
        buffer2.Load(ref m_dialogid);
        buffer2.Load(ref m_dialog_group);
        buffer2.Load(ref m_ContentIndex);
        buffer2.Load(ref m_icon);
        buffer2.Load(ref m_icon_position);
        return buffer2.Size;
    }

    private uint m_dialogid;
    private Table.String m_dialog_group;
    private uint m_ContentIndex;
    private Table.String m_icon;
    private byte m_icon_position;
}

public sealed class dialogManager : Table.Manager<dialog>
{
    private dialogManager()
    {
    }

    public static dialogManager instance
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
            return "dialog.tbl";
        }
    }

    public bool Load(string path)
    {
        // Register runs first so that the factory table holds only dialog when the base Load
        // starts.
        Register();
        return Load(path, source, 618105982U);
    }

    public dialog Find(uint key)
    {
        return FindInternal(key);
    }

    public static object Newdialog()
    {
        return new dialog();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(dialog), Newdialog);
    }

    private static readonly dialogManager ms_instance = new dialogManager();
}
