/*
 * Holds one duel box award row. Load reads an ID, a name, a condition value, an icon and a nested
 * list of uint award values from the buffer in that order, and Key returns the ID as the lookup
 * key.
 */
using System;
using System.Collections.Generic;

// DuelBoxAward
public class data_DuelBoxAward : Table.Binary, Table.IKey
{
    private uint m_ID;
    private Table.String m_Name;
    private int m_Condition;
    private Table.String m_Icon;
    private AwardList m_AwardLs;

    /// <summary>
    /// Must match the number that data_DuelBoxAwardManager.Load passes.
    /// </summary>
    public const uint Version = 872030586;

    public data_DuelBoxAward()
    {
    }

    public ulong Key()
    {
        return (ulong)m_ID;
    }

    public uint iD
    {
        get { return m_ID; }
    }

    public string name
    {
        get { return m_Name; }
    }

    public int condition
    {
        get { return m_Condition; }
    }

    public string icon
    {
        get { return m_Icon; }
    }

    public AwardList awardLs
    {
        get { return m_AwardLs; }
    }

    public override int Load(byte[] buffer, int index)
    {
        Table.Loader loader = new Table.Loader(ref buffer, index);
        loader.Load(ref m_ID)
              .Load(ref m_Name)
              .Load(ref m_Condition)
              .Load(ref m_Icon)
              .Load<AwardList>(ref m_AwardLs);
        return loader.Size;
    }

    /// <summary>
    /// A separate type from data_Duel.AwardList despite the same name and layout;
    /// data_DuelBoxAwardManager registers this one.
    /// </summary>
    public class AwardList : Table.Binary
    {
        private List<uint> m_list;

        public AwardList()
        {
        }

        public List<uint> list
        {
            get { return m_list; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_list);
            return loader.Size;
        }
    }
}
