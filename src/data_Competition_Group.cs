/*
 * Defines a record keyed by a byte job that pairs a groupID with a weighted list of group IDs.
 * Load reads job, then groupID, then the nested GroupIDWeightList. That list's elements are
 * GroupIDWeightData pairs of groupID and weight.
 */
using System;
using System.Collections.Generic;

public class data_Competition_Group : Table.Binary, Table.IKey
{
    private byte m_Job;
    private uint m_GroupID;
    private GroupIDWeightList m_GroupIDWeightLs;
    /// <summary>
    /// Layout number for this record shape, kept in step with the number its manager passes when
    /// loading.
    /// </summary>
    public const uint Version = 3058848700u;
    public data_Competition_Group() : base()
    {
    }

    /// <summary>
    /// The key is a byte widened to ulong, so there are at most 256 distinct keys, 0 through 255.
    /// </summary>
    public ulong Key()
    {
        return this.m_Job;
    }

    public byte job
    {
        get
        {
            return this.m_Job;
        }
    }

    public uint groupID
    {
        get
        {
            return this.m_GroupID;
        }
    }

    public GroupIDWeightList groupIDWeightLs
    {
        get
        {
            return this.m_GroupIDWeightLs;
        }
    }

    /// <summary>
    /// The list is the last field, read after the two scalars. It stays null until this runs.
    /// </summary>
    public override int Load(byte[] buffer, int index)
    {
        var loader = new Table.Loader(ref buffer, index);
        loader
        .Load(ref m_Job)
        .Load(ref m_GroupID)
        .Load(ref m_GroupIDWeightLs)
        ;
        return loader.Size;
    }

    /// <summary>
    /// One weighted candidate: a groupID and its uint weight, read in that order.
    /// </summary>
    public class GroupIDWeightData : Table.Binary
    {
        private uint m_GroupID;
        private uint m_Weight;
        public GroupIDWeightData() : base()
        {
        }

        public uint groupID
        {
            get
            {
                return this.m_GroupID;
            }
        }

        public uint weight
        {
            get
            {
                return this.m_Weight;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_GroupID)
            .Load(ref m_Weight)
            ;
            return loader.Size;
        }
    }

    /// <summary>
    /// Holds the candidates. It is null before Load, and the getter returns the same List instance
    /// the loader filled.
    /// </summary>
    public class GroupIDWeightList : Table.Binary
    {
        private List<GroupIDWeightData> m_list;
        public GroupIDWeightList() : base()
        {
        }

        public List<GroupIDWeightData> list
        {
            get
            {
                return this.m_list;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            var loader = new Table.Loader(ref buffer, index);
            loader
            .Load(ref m_list)
            ;
            return loader.Size;
        }
    }
}
