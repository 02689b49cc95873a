/*
 * Holds one duel group row read from a binary table. Load reads scalar fields, three strings, a
 * list of GroupBoxData records and one UnlockConditionData in a fixed order, and Key is the group
 * number. Each nested type has its own Load for its own fields. data_DuelGroupManager registers a
 * factory for each nested type before loading.
 */
using System;
using System.Collections.Generic;

// DuelGroup
public class data_DuelGroup : Table.Binary, Table.IKey
{
    private uint m_Group;
    private short m_SortIndex;
    private uint m_SceneID;
    private Table.String m_SceneImg;
    private Table.String m_Icon;
    private uint m_NameIndex;
    private uint m_InfoIndex;
    private GroupBoxList m_GroupBoxLs;
    private Table.String m_SelectSound;
    private UnlockConditionData m_UnlockConditionDt;

    /// <summary>
    /// Must equal the number that data_DuelGroupManager.Load passes.
    /// </summary>
    public const uint Version = 3114174172;

    public data_DuelGroup()
    {
    }

    /// <summary>
    /// Only the group number forms the key, unlike data_Duel, which combines group and difficulty.
    /// </summary>
    public ulong Key()
    {
        return (ulong)m_Group;
    }

    public uint group
    {
        get { return m_Group; }
    }

    /// <summary>
    /// A signed 16-bit value, from -32768 to 32767.
    /// </summary>
    public short sortIndex
    {
        get { return m_SortIndex; }
    }

    public uint sceneID
    {
        get { return m_SceneID; }
    }

    public string sceneImg
    {
        get { return m_SceneImg; }
    }

    public string icon
    {
        get { return m_Icon; }
    }

    public uint nameIndex
    {
        get { return m_NameIndex; }
    }

    public uint infoIndex
    {
        get { return m_InfoIndex; }
    }

    public GroupBoxList groupBoxLs
    {
        get { return m_GroupBoxLs; }
    }

    public string selectSound
    {
        get { return m_SelectSound; }
    }

    public UnlockConditionData unlockConditionDt
    {
        get { return m_UnlockConditionDt; }
    }

    public override int Load(byte[] buffer, int index)
    {
        Table.Loader loader = new Table.Loader(ref buffer, index);
        // The read order fixes the row layout: the GroupBoxData list comes before selectSound, and
        // the unlock condition is read last.
        loader.Load(ref m_Group)
              .Load(ref m_SortIndex)
              .Load(ref m_SceneID)
              .Load(ref m_SceneImg)
              .Load(ref m_Icon)
              .Load(ref m_NameIndex)
              .Load(ref m_InfoIndex)
              .Load<GroupBoxList>(ref m_GroupBoxLs)
              .Load(ref m_SelectSound)
              .Load<UnlockConditionData>(ref m_UnlockConditionDt);
        return loader.Size;
    }

    /// <summary>
    /// One element of GroupBoxList. diff is signed, while awardID and itemID are unsigned.
    /// </summary>
    public class GroupBoxData : Table.Binary
    {
        private int m_Diff;
        private uint m_AwardID;
        private uint m_ItemID;

        public GroupBoxData()
        {
        }

        public int diff
        {
            get { return m_Diff; }
        }

        public uint awardID
        {
            get { return m_AwardID; }
        }

        public uint itemID
        {
            get { return m_ItemID; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_Diff)
                  .Load(ref m_AwardID)
                  .Load(ref m_ItemID);
            return loader.Size;
        }
    }

    /// <summary>
    /// Reads a list of GroupBoxData records through the generic Load. data_DuelGroupManager
    /// registers both GroupBoxData and this list type.
    /// </summary>
    public class GroupBoxList : Table.Binary
    {
        private List<GroupBoxData> m_list;

        public GroupBoxList()
        {
        }

        public List<GroupBoxData> list
        {
            get { return m_list; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load<GroupBoxData>(ref m_list);
            return loader.Size;
        }
    }

    /// <summary>
    /// Same fields and read order as data_Duel.UnlockConditionData, but a distinct type with its
    /// own registration. type is signed.
    /// </summary>
    public class UnlockConditionData : Table.Binary
    {
        private sbyte m_Type;
        private int m_Param1;
        private int m_Param2;

        public UnlockConditionData()
        {
        }

        public sbyte type
        {
            get { return m_Type; }
        }

        public int param1
        {
            get { return m_Param1; }
        }

        public int param2
        {
            get { return m_Param2; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_Type)
                  .Load(ref m_Param1)
                  .Load(ref m_Param2);
            return loader.Size;
        }
    }
}
