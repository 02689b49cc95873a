/*
 * Holds one row of the competition monster table. Load reads the row's fields from a byte buffer
 * in a fixed order, including two nested lists of uint values, each wrapped in its own type with
 * its own Load. Key exposes the ID as the ulong lookup key used by
 * data_Competition_MonsterManager.
 */
using System;
using System.Collections.Generic;

// Competition_Monster
public class data_Competition_Monster : Table.Binary, Table.IKey
{
    private uint m_ID;
    private uint m_GroupID;
    private MonstersList m_MonstersLs;
    private uint m_MonsterWeight;
    private FightSceneIDList m_FightSceneIDLs;

    /// <summary>
    /// Must stay equal to the number that data_Competition_MonsterManager.Load passes, 3738958172.
    /// </summary>
    public const uint Version = 3738958172;

    public data_Competition_Monster()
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

    public uint groupID
    {
        get { return m_GroupID; }
    }

    public MonstersList monstersLs
    {
        get { return m_MonstersLs; }
    }

    public uint monsterWeight
    {
        get { return m_MonsterWeight; }
    }

    public FightSceneIDList fightSceneIDLs
    {
        get { return m_FightSceneIDLs; }
    }

    public override int Load(byte[] buffer, int index)
    {
        Table.Loader loader = new Table.Loader(ref buffer, index);
        // The chain reads the fields in this order, so the order must follow the row layout in the
        // table data. The two nested lists are read through their own Load methods.
        loader.Load(ref m_ID)
              .Load(ref m_GroupID)
              .Load<MonstersList>(ref m_MonstersLs)
              .Load(ref m_MonsterWeight)
              .Load<FightSceneIDList>(ref m_FightSceneIDLs);
        return loader.Size;
    }

    public class MonstersList : Table.Binary
    {
        private List<uint> m_list;

        public MonstersList()
        {
        }

        /// <summary>
        /// Returns the loaded list itself, not a copy, and returns null if Load has not run.
        /// </summary>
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

    public class FightSceneIDList : Table.Binary
    {
        private List<uint> m_list;

        public FightSceneIDList()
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
