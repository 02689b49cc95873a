/*
 * Describes one duel row read from a binary table. Load reads the scalar fields, two strings and
 * three nested structures from the buffer in a fixed order, and Key packs the group and difficulty
 * into one ulong. AwardList, UnlockConditionData and SpecialEventList each read their own fields,
 * and SpecialEventList reads a list of SpecialEventData records. data_DuelManager.Find(uint, uint)
 * builds its key with the same Combine call, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Duel
public class data_Duel : Table.Binary, Table.IKey
{
    private uint m_Group;
    private uint m_Difficulty;
    private Table.String m_Icon;
    private uint m_NameIndex;
    private uint m_MonsterID;
    private Table.String m_SelectSound;
    private uint m_MonsterInfoIndex;
    private int m_Score;
    private AwardList m_AwardLs;
    private UnlockConditionData m_UnlockConditionDt;
    private SpecialEventList m_SpecialEventLs;

    /// <summary>
    /// Compared with the number that data_DuelManager.Load passes, so the two must stay equal.
    /// </summary>
    public const uint Version = 3693330968;

    public data_Duel()
    {
    }

    /// <summary>
    /// Combine receives the group, the difficulty and the byte width of the difficulty, which
    /// Marshal.SizeOf gives as 4 for a uint. The key is therefore built from both fields, not from
    /// the group alone.
    /// </summary>
    public ulong Key()
    {
        return Table.Utility.Combine((ulong)m_Group, (ulong)m_Difficulty, Marshal.SizeOf((uint)m_Difficulty));
    }

    public uint group
    {
        get { return m_Group; }
    }

    public uint difficulty
    {
        get { return m_Difficulty; }
    }

    /// <summary>
    /// m_Icon is a Table.String, so returning it relies on that type's conversion to string;
    /// selectSound works the same way.
    /// </summary>
    public string icon
    {
        get { return m_Icon; }
    }

    public uint nameIndex
    {
        get { return m_NameIndex; }
    }

    public uint monsterID
    {
        get { return m_MonsterID; }
    }

    public string selectSound
    {
        get { return m_SelectSound; }
    }

    public uint monsterInfoIndex
    {
        get { return m_MonsterInfoIndex; }
    }

    public int score
    {
        get { return m_Score; }
    }

    public AwardList awardLs
    {
        get { return m_AwardLs; }
    }

    public UnlockConditionData unlockConditionDt
    {
        get { return m_UnlockConditionDt; }
    }

    public SpecialEventList specialEventLs
    {
        get { return m_SpecialEventLs; }
    }

    public override int Load(byte[] buffer, int index)
    {
        Table.Loader loader = new Table.Loader(ref buffer, index);
        // Fields are read in exactly this order, so the sequence must match the row layout in the
        // table data.
        loader.Load(ref m_Group)
              .Load(ref m_Difficulty)
              .Load(ref m_Icon)
              .Load(ref m_NameIndex)
              .Load(ref m_MonsterID)
              .Load(ref m_SelectSound)
              .Load(ref m_MonsterInfoIndex)
              .Load(ref m_Score)
              .Load<AwardList>(ref m_AwardLs)
              .Load<UnlockConditionData>(ref m_UnlockConditionDt)
              .Load<SpecialEventList>(ref m_SpecialEventLs);
        return loader.Size;
    }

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

    /// <summary>
    /// Has the same three fields as data_DuelGroup.UnlockConditionData but is a separate type,
    /// registered on its own by data_DuelManager. type is signed, so its range is -128 to 127.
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

    /// <summary>
    /// One entry of SpecialEventList. The three byte fields hold 0 to 255 each and are read before
    /// the three int parameters.
    /// </summary>
    public class SpecialEventData : Table.Binary
    {
        private byte m_Type;
        private byte m_AffectTarget;
        private byte m_TriggerType;
        private int m_Param1;
        private int m_Param2;
        private int m_Param3;

        public SpecialEventData()
        {
        }

        public byte type
        {
            get { return m_Type; }
        }

        public byte affectTarget
        {
            get { return m_AffectTarget; }
        }

        public byte triggerType
        {
            get { return m_TriggerType; }
        }

        public int param1
        {
            get { return m_Param1; }
        }

        public int param2
        {
            get { return m_Param2; }
        }

        public int param3
        {
            get { return m_Param3; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load(ref m_Type)
                  .Load(ref m_AffectTarget)
                  .Load(ref m_TriggerType)
                  .Load(ref m_Param1)
                  .Load(ref m_Param2)
                  .Load(ref m_Param3);
            return loader.Size;
        }
    }

    /// <summary>
    /// Reads a list of SpecialEventData records, unlike AwardList, which reads plain uint values.
    /// data_DuelManager registers a factory for SpecialEventData as well as for this list type.
    /// </summary>
    public class SpecialEventList : Table.Binary
    {
        private List<SpecialEventData> m_list;

        public SpecialEventList()
        {
        }

        public List<SpecialEventData> list
        {
            get { return m_list; }
        }

        public override int Load(byte[] buffer, int index)
        {
            Table.Loader loader = new Table.Loader(ref buffer, index);
            loader.Load<SpecialEventData>(ref m_list);
            return loader.Size;
        }
    }
}
