/*
 * Describes one attack of an action as a protobuf-net contract. Timing fields in milliseconds sit
 * beside the hit frame shape and its path, hit limits, and attacker and attackee reactions. Two
 * optional per-height overrides follow, then effects, sounds and material effects. ActionData
 * holds these in its AttackDefList. Vector3Data and HitResultData fields are references that stay
 * null when their tag is missing, while lists start empty. The ProtoMember numbers are the wire
 * tags that saved tables depend on.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>One attack definition of an action: hit frame, timing (ms), reactions, effects and sounds.</summary>
    [ProtoContract]
    public class AttackDefData
    {
        /// <summary>
        /// TriggerTime, Duration, Delay and the effect and sound trigger times are all
        /// milliseconds.
        /// </summary>
        [ProtoMember(1)] public int TriggerTime;
        [ProtoMember(2)] public string VariableTypeName = "";
        [ProtoMember(3)] public bool IsBullet;
        [ProtoMember(4)] public bool IsDodgeEX;
        [ProtoMember(5)] public int HitCount;
        [ProtoMember(6)] public int Duration;
        [ProtoMember(7)] public int Delay;
        [ProtoMember(8)] public int EffectTriggerTime;
        [ProtoMember(9)] public int SoundTriggerTime;
        [ProtoMember(10)] public int FramType;
        /// <summary>
        /// FrameSize and FrameFinalFactor are separate Vector3Data messages, so either can be null
        /// on its own.
        /// </summary>
        [ProtoMember(11)] public Vector3Data FrameSize;
        [ProtoMember(12)] public Vector3Data FrameFinalFactor;
        /// <summary>
        /// The path nodes are kept in list order, and each one carries a position and a ratio.
        /// </summary>
        [ProtoMember(13)] public List<PathNode> PathList = new List<PathNode>();
        [ProtoMember(14)] public int FllowReleaser;
        [ProtoMember(15)] public int HeightStatusHitMask;
        [ProtoMember(16)] public bool HitSceneObject;
        [ProtoMember(17)] public int PassNum;
        [ProtoMember(18)] public int CoolDownTime;
        [ProtoMember(19)] public int MaxHitCount;
        [ProtoMember(20)] public int MaxCountOuteDate;
        [ProtoMember(21)] public int OwnerActionChange;
        [ProtoMember(22)] public int SeflEffectNT;
        [ProtoMember(23)] public bool IsCapture;
        [ProtoMember(24)] public int AttachUnitKeepLocal;
        [ProtoMember(25)] public bool AttachUnitRotate;
        [ProtoMember(26)] public int AttachUnitSpeedY;
        [ProtoMember(27)] public int AttachUnitSpeedCenter;
        [ProtoMember(28)] public bool SpecialHit;
        /// <summary>
        /// SpecialHitTypeList is an int list that stays empty when tag 29 is absent, whatever
        /// SpecialHit holds.
        /// </summary>
        [ProtoMember(29)] public List<int> SpecialHitTypeList = new List<int>();
        [ProtoMember(30)] public int AttackLevel;
        [ProtoMember(31)] public int HitResult;
        [ProtoMember(32)] public int IsRemoteAttacks;
        /// <summary>
        /// The attacker and attackee fields mirror each other: a time, a straight time and a lash
        /// vector for each side.
        /// </summary>
        [ProtoMember(33)] public int AttackerTime;
        [ProtoMember(34)] public int AttackerStraightTime;
        [ProtoMember(35)] public Vector3Data AttackerLash;
        [ProtoMember(36)] public int AttackeeTime;
        [ProtoMember(37)] public int AttackeeStraightTime;
        [ProtoMember(38)] public Vector3Data AttackeeLash;
        /// <summary>
        /// GroundHit and HighAirHit each carry Enabled plus the same three attackee values as tags
        /// 36 to 38, as an override for that height state.
        /// </summary>
        [ProtoMember(39)] public HitResultData GroundHit;
        [ProtoMember(40)] public HitResultData HighAirHit;
        [ProtoMember(41)] public string Script = "";
        [ProtoMember(42)] public List<EventData> AttackEventList = new List<EventData>();
        [ProtoMember(43)] public string SelfEffect = "";
        [ProtoMember(44)] public int SelfEffectScale;
        [ProtoMember(45)] public Vector3Data SelfEffectOffset;
        [ProtoMember(46)] public string SelfSound = "";
        /// <summary>
        /// The normal hit effect set, tags 47 to 51, is repeated for critical hits in tags 52 to 56
        /// with the same scale, offset, low-air offset and rotation layout.
        /// </summary>
        [ProtoMember(47)] public string HitedEffect = "";
        [ProtoMember(48)] public int HitedEffectScale;
        [ProtoMember(49)] public Vector3Data HitedEffectOffset;
        [ProtoMember(50)] public Vector3Data LowAirHitedEffectOffset;
        [ProtoMember(51)] public Vector3Data HitedEffectRot;
        [ProtoMember(52)] public string CritHitedEffect = "";
        [ProtoMember(53)] public int CritHitedEffectScale;
        [ProtoMember(54)] public Vector3Data CritHitedEffectOffset;
        [ProtoMember(55)] public Vector3Data CritLowAirHitedEffectOffset;
        [ProtoMember(56)] public Vector3Data CritHitedEffectRot;
        [ProtoMember(57)] public string HitedSound = "";
        /// <summary>
        /// The material effect list starts empty, so an attack without tag 58 plays none from here.
        /// </summary>
        [ProtoMember(58)] public List<MaterialFxData> MaterialFxList = new List<MaterialFxData>();
    }
}
