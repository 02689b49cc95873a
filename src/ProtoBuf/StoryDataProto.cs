/*
 * Saves the whole story campaign as one protobuf-net message. It holds the active event and the
 * event list, city states, month count, team, current and previous city, and equipment wake
 * entries. It also holds three buff lists, role attributes, progress, timed events, counters and
 * event-group cooldowns. Nested messages stay null when absent, and every list starts empty.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>The whole story campaign save.</summary>
    [ProtoContract]
    public class StoryDataProto
    {
        /// <summary>
        /// activeStoryEvent is a single reference kept apart from eventList at tag 2.
        /// </summary>
        [ProtoMember(1)] public StoryEventDataProto activeStoryEvent;
        [ProtoMember(2)] public List<StoryEventDataProto> eventList = new List<StoryEventDataProto>();
        [ProtoMember(3)] public List<StrongholdDataProto> Strongholds = new List<StrongholdDataProto>();
        [ProtoMember(4)] public int Months;
        [ProtoMember(5)] public RoleGroupProto TeamData;
        /// <summary>
        /// StayCity and PrevStayCity are plain ints for the current and previous city.
        /// </summary>
        [ProtoMember(6)] public int StayCity;
        [ProtoMember(7)] public int PrevStayCity;
        [ProtoMember(8)] public List<StoryEquipWakeDataProto> EquipWakeIds = new List<StoryEquipWakeDataProto>();
        /// <summary>
        /// SelfBuffList, TimelinessBuff and EnemyBuffList all use StoryBuffDataProto, each under
        /// its own tag.
        /// </summary>
        [ProtoMember(9)] public List<StoryBuffDataProto> SelfBuffList = new List<StoryBuffDataProto>();
        [ProtoMember(10)] public List<StoryBuffDataProto> TimelinessBuff = new List<StoryBuffDataProto>();
        [ProtoMember(11)] public List<StoryBuffDataProto> EnemyBuffList = new List<StoryBuffDataProto>();
        [ProtoMember(12)] public List<RoleProto> roleAttrList = new List<RoleProto>();
        /// <summary>
        /// Progress and MaxProgress are stored as separate ints.
        /// </summary>
        [ProtoMember(13)] public int Progress;
        [ProtoMember(14)] public int MaxProgress;
        [ProtoMember(15)] public List<StoryTimeEventDataProto> TimelinessEvents = new List<StoryTimeEventDataProto>();
        [ProtoMember(16)] public List<CounterDataProto> Counters = new List<CounterDataProto>();
        /// <summary>
        /// rList holds RandomDataProto cooldown entries.
        /// </summary>
        [ProtoMember(17)] public List<RandomDataProto> rList = new List<RandomDataProto>();
    }
}
