/*
 * Defines a color record that maps a numeric colorID to a hexColor string, plus a singleton
 * manager for "data_color.tbl". The manager registers its one factory, calls the base loader, and
 * Find returns the record for a colorID.
 */
using System;

public class data_Color : Table.Binary, Table.IKey
{
    private uint m_ColorID;
    private Table.String m_HexColor;
    public const uint Version = 493378320u;
    public data_Color() : base()
    {
    }

    public ulong Key()
    {
        return this.m_ColorID;
    }

    public uint colorID
    {
        get
        {
            return this.m_ColorID;
        }
    }

    public string hexColor
    {
        get
        {
            // Converts the stored Table.String to string on every access. No parsing of the color
            // text happens here.
            return (string)this.m_HexColor;
        }
    }

    /// <summary>
    /// colorID is read before hexColor, and that order must match the table data.
    /// </summary>
    public override int Load(byte[] buffer, int index)
    {
        var loader = new Table.Loader(ref buffer, index);
        loader
        .Load(ref m_ColorID)
        .Load(ref m_HexColor)
        ;
        return loader.Size;
    }
}
/*TABLE: data_Color*/
public sealed class data_ColorManager : Table.Manager<data_Color>
{
    private static readonly data_ColorManager ms_instance = new data_ColorManager();
    private data_ColorManager() : base()
    {
    }

    public static data_ColorManager instance
    {
        get
        {
            return data_ColorManager.ms_instance;
        }
    }

    public string source
    {
        get
        {
            return "data_color.tbl";
        }
    }

    /// <summary>
    /// Register clears the shared Table.NewHelper before adding data_Color, so this must not run
    /// while another table is loading.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, 493378320u);
    }

    public data_Color Find(uint key)
    {
        return (data_Color)this.FindInternal(key);
    }

    public static object Newdata_Color()
    {
        return new data_Color();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(data_Color), new Table.NewHelper.Handle(Newdata_Color));
    }
}
