/*
 * Describes one action of an action group as a protobuf-net contract. It holds animation and
 * timing values, movement flags, bounding and collision boxes, and four child lists for events,
 * interrupts, animation slots and attack definitions. ActionGroupData keeps these in its
 * ActionDataList. Each ProtoMember number is the field's wire tag, so saved tables read back
 * correctly only while every number keeps its field and type.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>One action: animation, timing (ms), movement, bounds (percent of the group's) and its lists.</summary>
    [ProtoContract]
    public class ActionData
    {
        [ProtoMember(1)] public string AnimID = "";
        [ProtoMember(2)] public string Name = "";
        [ProtoMember(3)] public string DefaultLinkActionID = "";
        [ProtoMember(4)] public int ActionStatus;
        [ProtoMember(5)] public int ActionLevel;
        [ProtoMember(6)] public int HeightStatus;
        [ProtoMember(7)] public int BounceLevel;
        [ProtoMember(8)] public int RotateOnHit;
        [ProtoMember(9)] public int MoveSpeed;
        [ProtoMember(10)] public int RotateSpeed;
        [ProtoMember(11)] public int BlendTime;
        [ProtoMember(12)] public int AnimTime;
        [ProtoMember(13)] public int PoseTime;
        [ProtoMember(14)] public bool ResetVelocity;
        [ProtoMember(15)] public bool IgnoreGravity;
        [ProtoMember(16)] public bool CanHurt;
        [ProtoMember(17)] public bool CanMove;
        [ProtoMember(18)] public bool CanRotate;
        [ProtoMember(19)] public bool CanDodageBullet;
        [ProtoMember(20)] public bool UseCommonBound;
        /// <summary>
        /// Each Radio field is a percent of the owning group's matching size. For example, a group
        /// BoundingWidth of 80 with a BoundingWidthRadio of 50 gives a box 40 wide.
        /// </summary>
        [ProtoMember(21)] public int BoundingWidthRadio;
        [ProtoMember(22)] public int BoundingHeightRadio;
        [ProtoMember(23)] public int BoundingLengthRadio;
        [ProtoMember(24)] public int BoundingOffsetX;
        [ProtoMember(25)] public int BoundingOffsetY;
        [ProtoMember(26)] public int BoundingOffsetZ;
        /// <summary>
        /// The collision box repeats the bounding box layout under its own tags, 27 to 32.
        /// </summary>
        [ProtoMember(27)] public int CollisionWidthRadio;
        [ProtoMember(28)] public int CollisionHeightRadio;
        [ProtoMember(29)] public int CollisionLengthRadio;
        [ProtoMember(30)] public int CollisionOffsetX;
        [ProtoMember(31)] public int CollisionOffsetY;
        [ProtoMember(32)] public int CollisionOffsetZ;
        /// <summary>
        /// The four lists start empty, so an action read without these tags still has non-null
        /// lists to loop over.
        /// </summary>
        [ProtoMember(33)] public List<ActionEventData> EventList = new List<ActionEventData>();
        [ProtoMember(34)] public List<ActionInterruptData> InterruptList = new List<ActionInterruptData>();
        [ProtoMember(35)] public List<AnimSlotData> AnimSlotList = new List<AnimSlotData>();
        [ProtoMember(36)] public List<AttackDefData> AttackDefList = new List<AttackDefData>();
    }
}
