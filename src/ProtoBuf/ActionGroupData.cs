/*
 * Describes one action group as a protobuf-net contract. It owns the group's ActionData list and
 * sets group-wide physics values and the base box sizes that the actions scale by percent. It also
 * names, as strings, the actions used at startup, death, win, loss and for each hit reaction.
 * ActionSetupInfo gathers these groups through UnitActionInfo, and the ProtoMember numbers are the
 * wire tags the saved data depends on.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>One action group of a unit: its actions, startup and reaction action ids and bounds.</summary>
    [ProtoContract]
    public class ActionGroupData
    {
        [ProtoMember(1)] public int GroupNum;
        [ProtoMember(2)] public string GroupName = "";
        [ProtoMember(3)] public string StartupAction = "";
        /// <summary>
        /// The list starts empty, so a group read without tag 4 has no actions but a usable list.
        /// </summary>
        [ProtoMember(4)] public List<ActionData> ActionDataList = new List<ActionData>();
        /// <summary>
        /// AISettingData has no fields, so only whether this reference is null or set carries
        /// meaning. When set, it goes out as an empty embedded message.
        /// </summary>
        [ProtoMember(5)] public AISettingData AISetting;
        [ProtoMember(6)] public int DefaultActionLevel;
        [ProtoMember(7)] public int Gravtity;
        [ProtoMember(8)] public int XZAttenuation;
        [ProtoMember(9)] public float StraightModify;
        [ProtoMember(10)] public int EngleHurtRate;
        /// <summary>
        /// These base sizes are what each action's Bounding and Collision Radio percents are
        /// applied to.
        /// </summary>
        [ProtoMember(11)] public int BoundingWidth;
        [ProtoMember(12)] public int BoundingHeight;
        [ProtoMember(13)] public int BoundingLength;
        /// <summary>
        /// A Vector3Data reference that stays null when tag 14 is absent.
        /// </summary>
        [ProtoMember(14)] public Vector3Data LashModifier;
        [ProtoMember(15)] public string StandDeath = "";
        [ProtoMember(16)] public string DownDeath = "";
        [ProtoMember(17)] public string DefAction = "";
        [ProtoMember(18)] public string BreakAction = "";
        [ProtoMember(19)] public string Bounce = "";
        [ProtoMember(20)] public string MoveAction = "";
        [ProtoMember(21)] public string PowerMaxAction = "";
        [ProtoMember(22)] public string WinAction = "";
        [ProtoMember(23)] public string LoseAction = "";
        [ProtoMember(24)] public string HitScript = "";
        /// <summary>
        /// The reaction names from here to tag 42 form three parallel sets, Stand, Floor and Air,
        /// with the same six hit kinds each. The three QTE names after them follow the same Stand,
        /// Floor, Air order.
        /// </summary>
        [ProtoMember(25)] public string StandStandHit = "";
        [ProtoMember(26)] public string StandKnockBack = "";
        [ProtoMember(27)] public string StandDiagUp = "";
        [ProtoMember(28)] public string StandKnockOut = "";
        [ProtoMember(29)] public string StandKnockDown = "";
        [ProtoMember(30)] public string StandKnockOutEx = "";
        [ProtoMember(31)] public string FloorStandHit = "";
        [ProtoMember(32)] public string FloorKnockBack = "";
        [ProtoMember(33)] public string FloorDiagUp = "";
        [ProtoMember(34)] public string FloorKnockOut = "";
        [ProtoMember(35)] public string FloorKnockDown = "";
        [ProtoMember(36)] public string FloorKnockOutEx = "";
        [ProtoMember(37)] public string AirStandHit = "";
        [ProtoMember(38)] public string AirKnockBack = "";
        [ProtoMember(39)] public string AirDiagUp = "";
        [ProtoMember(40)] public string AirKnockOut = "";
        [ProtoMember(41)] public string AirKnockDown = "";
        [ProtoMember(42)] public string AirKnockOutEx = "";
        [ProtoMember(43)] public string QTEStandBehit = "";
        [ProtoMember(44)] public string QTEFloorBehit = "";
        [ProtoMember(45)] public string QTEAirBehit = "";
    }
}
