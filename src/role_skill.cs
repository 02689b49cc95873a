/// <summary>
/// Holds one role's skill set: a uint roleid used as the key, followed by twenty-four uint skill
/// slots, skill1 through skill24, each with its own getter. Load reads the twenty-five uints in
/// sequence, roleid first and then the slots in ascending number, so slot n comes from the (n+1)th
/// value in the row. role_skillManager.Load clears the shared NewHelper table, registers this
/// single type and loads role_skill.tbl with the same number as Version. Find looks rows up by role
/// id through FindInternal.
/// </summary>
public class role_skill : Table.Binary, Table.IKey
{
    public const uint Version = 515430551U;

    public role_skill()
    {
    }

    /// <summary>
    /// The roleid alone is the key, widened to ulong; role 1001 gives 1001UL, and the skill slots
    /// play no part in lookup.
    /// </summary>
    public ulong Key()
    {
        return m_roleid;
    }

    public uint roleid
    {
        get
        {
            return m_roleid;
        }
    }

    /// <summary>
    /// Slots are plain uints with no count field, so a caller reading all skills has to walk skill1
    /// to skill24 itself. Nothing but a slot's value tells a used slot from an unused one.
    /// </summary>
    public uint skill1
    {
        get
        {
            return m_skill1;
        }
    }

    public uint skill2
    {
        get
        {
            return m_skill2;
        }
    }

    public uint skill3
    {
        get
        {
            return m_skill3;
        }
    }

    public uint skill4
    {
        get
        {
            return m_skill4;
        }
    }

    public uint skill5
    {
        get
        {
            return m_skill5;
        }
    }

    public uint skill6
    {
        get
        {
            return m_skill6;
        }
    }

    public uint skill7
    {
        get
        {
            return m_skill7;
        }
    }

    public uint skill8
    {
        get
        {
            return m_skill8;
        }
    }

    public uint skill9
    {
        get
        {
            return m_skill9;
        }
    }

    public uint skill10
    {
        get
        {
            return m_skill10;
        }
    }

    public uint skill11
    {
        get
        {
            return m_skill11;
        }
    }

    public uint skill12
    {
        get
        {
            return m_skill12;
        }
    }

    public uint skill13
    {
        get
        {
            return m_skill13;
        }
    }

    public uint skill14
    {
        get
        {
            return m_skill14;
        }
    }

    public uint skill15
    {
        get
        {
            return m_skill15;
        }
    }

    public uint skill16
    {
        get
        {
            return m_skill16;
        }
    }

    public uint skill17
    {
        get
        {
            return m_skill17;
        }
    }

    public uint skill18
    {
        get
        {
            return m_skill18;
        }
    }

    public uint skill19
    {
        get
        {
            return m_skill19;
        }
    }

    public uint skill20
    {
        get
        {
            return m_skill20;
        }
    }

    public uint skill21
    {
        get
        {
            return m_skill21;
        }
    }

    public uint skill22
    {
        get
        {
            return m_skill22;
        }
    }

    public uint skill23
    {
        get
        {
            return m_skill23;
        }
    }

    public uint skill24
    {
        get
        {
            return m_skill24;
        }
    }

    public override int Load(byte[] buffer, int index)
    {
        // Reads run roleid, then skill1 to skill24 in order. Since every field is a uint, the
        // position of each call alone decides which slot a value fills, and dropping or
        // duplicating one shifts every later slot.
        var buffer2 = new Table.Loader(ref buffer, index);
        buffer2.Load(ref m_roleid);
        buffer2.Load(ref m_skill1);
        buffer2.Load(ref m_skill2);
        buffer2.Load(ref m_skill3);
        buffer2.Load(ref m_skill4);
        buffer2.Load(ref m_skill5);
        buffer2.Load(ref m_skill6);
        buffer2.Load(ref m_skill7);
        buffer2.Load(ref m_skill8);
        buffer2.Load(ref m_skill9);
        buffer2.Load(ref m_skill10);
        buffer2.Load(ref m_skill11);
        buffer2.Load(ref m_skill12);
        buffer2.Load(ref m_skill13);
        buffer2.Load(ref m_skill14);
        buffer2.Load(ref m_skill15);
        buffer2.Load(ref m_skill16);
        buffer2.Load(ref m_skill17);
        buffer2.Load(ref m_skill18);
        buffer2.Load(ref m_skill19);
        buffer2.Load(ref m_skill20);
        buffer2.Load(ref m_skill21);
        buffer2.Load(ref m_skill22);
        buffer2.Load(ref m_skill23);
        buffer2.Load(ref m_skill24);
        return buffer2.Size;
    }

    /// <summary>
    /// Twenty-five uint fields back the getters one to one. None is set anywhere but Load, so the
    /// public members give read-only access.
    /// </summary>
    private uint m_roleid;
    private uint m_skill1;
    private uint m_skill2;
    private uint m_skill3;
    private uint m_skill4;
    private uint m_skill5;
    private uint m_skill6;
    private uint m_skill7;
    private uint m_skill8;
    private uint m_skill9;
    private uint m_skill10;
    private uint m_skill11;
    private uint m_skill12;
    private uint m_skill13;
    private uint m_skill14;
    private uint m_skill15;
    private uint m_skill16;
    private uint m_skill17;
    private uint m_skill18;
    private uint m_skill19;
    private uint m_skill20;
    private uint m_skill21;
    private uint m_skill22;
    private uint m_skill23;
    private uint m_skill24;
}

public sealed class role_skillManager : Table.Manager<role_skill>
{
    private role_skillManager()
    {
    }

    public static role_skillManager instance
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
            return "role_skill.tbl";
        }
    }

    public bool Load(string path)
    {
        Register();
        // Register runs first because it wipes whatever factories the previous manager left.
        return Load(path, source, 515430551U);
    }

    public role_skill Find(uint key)
    {
        return FindInternal(key);
    }

    public static object Newrole_skill()
    {
        return new role_skill();
    }

    private static void Register()
    {
        Table.NewHelper.Clear();
        Table.NewHelper.Register(typeof(role_skill), Newrole_skill);
    }

    /// <summary>
    /// The single instance is built at type initialization, and the private constructor blocks any
    /// other instance.
    /// </summary>
    private static readonly role_skillManager ms_instance = new role_skillManager();
}
