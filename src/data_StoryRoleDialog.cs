/// <summary>
/// Holds one role-dialog row: a uint role id used as the key, a signed sort value, a content index,
/// an icon string and two byte positions. data_StoryRoleDialogManager.Load resets the shared
/// NewHelper factories to this single type and loads data_storyroledialog.tbl with the same number
/// as Version.
/// </summary>
public class data_StoryRoleDialog : Table.Binary, Table.IKey
{
    public const uint Version = 3931673920U;

    public data_StoryRoleDialog()
    {
    }

    /// <summary>
    /// Rows are keyed by role id rather than by dialogSort or contentIndex. Role 12 yields key 12UL
    /// whatever its sort value.
    /// </summary>
    public ulong Key()
    {
        return m_RoleID;
    }

    public uint roleID
    {
        get
        {
            return m_RoleID;
        }
    }

    public int dialogSort
    {
        get
        {
            return m_DialogSort;
        }
    }

    public uint contentIndex
    {
        get
        {
            return m_ContentIndex;
        }
    }

    public byte contentPos
    {
        get
        {
            return m_ContentPos;
        }
    }

    public string icon
    {
        get
        {
            return (string)m_Icon;
        }
    }

    public byte iconPos
    {
        get
        {
            return m_IconPos;
        }
    }

    public override int Load(byte[] buffer, int index)
    {
        // The six reads mix fixed-size and string fields in this order, with the two byte
        // positions on either side of the icon string.
        var buffer2 = new Table.Loader(ref buffer, index);
        buffer2.Load(ref m_RoleID);
        buffer2.Load(ref m_DialogSort);
        buffer2.Load(ref m_ContentIndex);
        buffer2.Load(ref m_ContentPos);
        buffer2.Load(ref m_Icon);
        buffer2.Load(ref m_IconPos);
        return buffer2.Size;
    }

    private uint m_RoleID;
    private int m_DialogSort;
    private uint m_ContentIndex;
    private byte m_ContentPos;
    private Table.String m_Icon;
    private byte m_IconPos;
}

public sealed class data_StoryRoleDialogManager : Table.Manager<data_StoryRoleDialog>
{
    private data_StoryRoleDialogManager()
    {
    }

    public static data_StoryRoleDialogManager instance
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
            return "data_storyroledialog.tbl";
        }
    }

    public bool Load(string path)
    {
        // Register runs before each Load, so only this row type is registered when the base
        // manager builds objects.
        Register();
        return Load(path, source, 3931673920U);
    }

    public data_StoryRoleDialog Find(uint key)
    {
        return FindInternal(key);
    }

    public static object Newdata_StoryRoleDialog()
    {
        return new data_StoryRoleDialog();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_StoryRoleDialog), Newdata_StoryRoleDialog);
    }

    /// <summary>
    /// A single instance is created at type initialization.
    /// </summary>
    private static readonly data_StoryRoleDialogManager ms_instance = new data_StoryRoleDialogManager();
}
