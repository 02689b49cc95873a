/// <summary>
/// Holds one localized text row: a uint id used as the key, a chineseKey string and ten language
/// strings. Load reads the id followed by eleven Table.String fields, and each getter casts the
/// stored Table.String to string on access. data_TextStringManager.Load registers only this row
/// type in the shared NewHelper table before it loads data_textstring.tbl with the same number as
/// Version.
/// </summary>
public class data_TextString : Table.Binary, Table.IKey
{
    public const uint Version = 555187361U;

    public data_TextString()
    {
    }

    public ulong Key()
    {
        return m_ID;
    }

    /// <summary>
    /// iD is the same value that Key returns, before it is widened to ulong.
    /// </summary>
    public uint iD
    {
        get
        {
            return m_ID;
        }
    }

    public string chineseKey
    {
        get
        {
            return (string)m_ChineseKey;
        }
    }

    public string chineseString
    {
        get
        {
            return (string)m_ChineseString;
        }
    }

    public string traditionalChinese
    {
        get
        {
            return (string)m_TraditionalChinese;
        }
    }

    public string english
    {
        get
        {
            return (string)m_English;
        }
    }

    /// <summary>
    /// The japanese getter is declared before russian, but Load reads Russian before Japanese. The
    /// read order, not the getter order, decides which column fills which field.
    /// </summary>
    public string japanese
    {
        get
        {
            return (string)m_Japanese;
        }
    }

    public string russian
    {
        get
        {
            return (string)m_Russian;
        }
    }

    public string vietnamese
    {
        get
        {
            return (string)m_Vietnamese;
        }
    }

    public string hindi
    {
        get
        {
            return (string)m_Hindi;
        }
    }

    public string indonesian
    {
        get
        {
            return (string)m_Indonesian;
        }
    }

    public string thai
    {
        get
        {
            return (string)m_Thai;
        }
    }

    public string melayu
    {
        get
        {
            return (string)m_Melayu;
        }
    }

    public override int Load(byte[] buffer, int index)
    {
        // There are twelve sequential reads: the id, then eleven strings in the order of the
        // private fields below, which must match the order of values in each row.
        var buffer2 = new Table.Loader(ref buffer, index);
        buffer2.Load(ref m_ID);
        buffer2.Load(ref m_ChineseKey);
        buffer2.Load(ref m_ChineseString);
        buffer2.Load(ref m_TraditionalChinese);
        buffer2.Load(ref m_English);
        buffer2.Load(ref m_Russian);
        buffer2.Load(ref m_Japanese);
        buffer2.Load(ref m_Vietnamese);
        buffer2.Load(ref m_Hindi);
        buffer2.Load(ref m_Indonesian);
        buffer2.Load(ref m_Thai);
        buffer2.Load(ref m_Melayu);
        return buffer2.Size;
    }

    private uint m_ID;
    private Table.String m_ChineseKey;
    private Table.String m_ChineseString;
    private Table.String m_TraditionalChinese;
    private Table.String m_English;
    private Table.String m_Russian;
    private Table.String m_Japanese;
    private Table.String m_Vietnamese;
    private Table.String m_Hindi;
    private Table.String m_Indonesian;
    private Table.String m_Thai;
    private Table.String m_Melayu;
}

public sealed class data_TextStringManager : Table.Manager<data_TextString>
{
    private data_TextStringManager()
    {
    }

    public static data_TextStringManager instance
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
            return "data_textstring.tbl";
        }
    }

    public bool Load(string path)
    {
        Register();
        // Register clears any factories left by another manager, so it must run immediately before
        // this base Load.
        return Load(path, source, 555187361U);
    }

    public data_TextString Find(uint key)
    {
        return FindInternal(key);
    }

    public static object Newdata_TextString()
    {
        return new data_TextString();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_TextString), Newdata_TextString);
    }

    /// <summary>
    /// The instance is created once at type initialization, and the constructor is private.
    /// </summary>
    private static readonly data_TextStringManager ms_instance = new data_TextStringManager();
}
