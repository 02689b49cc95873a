/*
 * Describes a story mode record keyed by m_Id. It holds a name index, a list of uint world event
 * IDs, an sbyte flag and a min/max pair of ints. The record's Load reads these in a fixed order
 * through one Loader, calling into the nested WorldEventList and EffectCityData, and each of those
 * runs its own Load chain. Key widens the uint ID to ulong.
 */
using System.Collections.Generic;
using Table;

public class data_StoryMode : Binary, IKey
{
    private uint m_Id;
    private uint m_NameIndex;
    private data_StoryMode.WorldEventList m_WorldEventLs;
    private sbyte m_IsTriggerMapEvent;
    private data_StoryMode.EffectCityData m_EffectCityDt;

    public const uint Version = 0xa36fc0d0; 
	public data_StoryMode()
    {
    }

	public ulong Key()
	{
		return m_Id;
	}

	public uint id
	{
		get
		{
			return m_Id;
		}
	}

	public uint nameIndex
	{
		get
		{
			return m_NameIndex;
		}
	}

	public data_StoryMode.WorldEventList worldEventLs
	{
		get
		{
			return m_WorldEventLs;
		}
	}

	public sbyte isTriggerMapEvent
	{
		get
		{
			return m_IsTriggerMapEvent;
		}
	}

	public data_StoryMode.EffectCityData effectCityDt
	{
		get
		{
			return m_EffectCityDt;
		}
	}

	/// <summary>
	/// Wraps a List&lt;uint&gt; so that a list of any length can be one field in the record's read
	/// chain.
	/// </summary>
	public class WorldEventList : Binary
	{
		private List<uint> m_list;

		public WorldEventList()
		{
		}

		public List<uint> list
		{
			get
			{
				return m_list;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_list)
            ;
			return loader.Size;
		}
	}

	/// <summary>
	/// Two ints read as m_Min then m_Max; nothing here checks that min is at most max.
	/// </summary>
	public class EffectCityData : Binary
	{
		private int m_Min;
		private int m_Max;

		public EffectCityData()
		{
		}

		public int min
		{
			get
			{
				return m_Min;
			}
		}

		public int max
		{
			get
			{
				return m_Max;
			}
		}

		public override int Load(byte[] buffer, int index)
		{
		    Loader loader = new Loader(ref buffer, index);
			loader.Load(ref m_Min)
            .Load(ref m_Max)
            ;
			return loader.Size;
		}
	}

	public override int Load(byte[] buffer, int index)
    {
        Loader loader = new Loader(ref buffer, index);
        // The nested list and the min/max pair sit in the middle of the chain, so their own read
        // order is part of this record's layout.
        loader.Load(ref m_Id)
            .Load(ref m_NameIndex)
            .Load(ref m_WorldEventLs)
            .Load(ref m_IsTriggerMapEvent)
            .Load(ref m_EffectCityDt);
        return loader.Size;
    }
}
