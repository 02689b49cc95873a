/*
 * Holds the parameters of an action event as one flat protobuf-net message, with EventType as its
 * first field. Fields are grouped by purpose in tag order: effect placement, sound and status,
 * velocity and rush, script, unit spawn with an optional random area, skill and action links,
 * camera and screen colour, shake, and time scale. ActionEventData and
 * AttackDefData.AttackEventList both embed it. The ProtoMember numbers are wire tags that saved
 * tables depend on.
 */
namespace ProtoBuf
{
    /// <summary>Parameters of an action event (effect, sound, velocity, summon, camera, time scale...).</summary>
    [ProtoContract]
    public class EventData
    {
        [ProtoMember(1)] public int EventType;
        [ProtoMember(2)] public string EffectName = "";
        [ProtoMember(3)] public string BindGoName = "";
        [ProtoMember(4)] public int BindMode;
        [ProtoMember(5)] public int StopMode;
        [ProtoMember(6)] public float Scale;
        /// <summary>
        /// The offset is stored twice, as three ints here and as the Vector3Data at tag 10. The
        /// Vector3Data stays null when tag 10 is absent.
        /// </summary>
        [ProtoMember(7)] public int OffsetX;
        [ProtoMember(8)] public int OffsetY;
        [ProtoMember(9)] public int OffsetZ;
        [ProtoMember(10)] public Vector3Data OffsetPoint;
        /// <summary>
        /// The rotation components are floats, while the offset and position components are ints.
        /// </summary>
        [ProtoMember(11)] public float RotateX;
        [ProtoMember(12)] public float RotateY;
        [ProtoMember(13)] public float RotateZ;
        [ProtoMember(14)] public int AreaTypeID;
        [ProtoMember(15)] public string SoundName = "";
        [ProtoMember(16)] public bool CheckMatril;
        [ProtoMember(17)] public string StatusName = "";
        /// <summary>
        /// The fixed velocity is three ints. The rush range at tags 21 and 22 is given as two
        /// Vector3Data bounds that may each be null.
        /// </summary>
        [ProtoMember(18)] public int VelocityX;
        [ProtoMember(19)] public int VelocityY;
        [ProtoMember(20)] public int VelocityZ;
        [ProtoMember(21)] public Vector3Data MinRushVelocity;
        [ProtoMember(22)] public Vector3Data MaxRushVelocity;
        [ProtoMember(23)] public float DirectSpeed;
        [ProtoMember(24)] public int Angle;
        [ProtoMember(25)] public bool Local;
        [ProtoMember(26)] public int Gravity;
        [ProtoMember(27)] public string ScriptCmd = "";
        /// <summary>
        /// UnitID is a ushort, so only values from 0 to 65535 can be stored.
        /// </summary>
        [ProtoMember(28)] public ushort UnitID;
        /// <summary>
        /// The spawn position is three ints. When RandomRange is set, the width and depth minimums
        /// and maximums at tags 33 to 36 give the area around it.
        /// </summary>
        [ProtoMember(29)] public int PosX;
        [ProtoMember(30)] public int PosY;
        [ProtoMember(31)] public int PosZ;
        [ProtoMember(32)] public bool RandomRange;
        [ProtoMember(33)] public int RandomMinWidth;
        [ProtoMember(34)] public int RandomMaxWidth;
        [ProtoMember(35)] public int RandomMinDepth;
        [ProtoMember(36)] public int RandomMaxDepth;
        [ProtoMember(37)] public bool FollowParent;
        [ProtoMember(38)] public int FanAngle;
        [ProtoMember(39)] public bool AntiCamp;
        [ProtoMember(40)] public uint SkillId;
        [ProtoMember(41)] public string ActionId = "";
        [ProtoMember(42)] public int CameraID;
        [ProtoMember(43)] public int FaceType;
        /// <summary>
        /// The colour channels are ints, while alpha and the colour duration are floats.
        /// </summary>
        [ProtoMember(44)] public int ColorRed;
        [ProtoMember(45)] public int ColorGreen;
        [ProtoMember(46)] public int ColorBlue;
        [ProtoMember(47)] public float ColorAlpha;
        [ProtoMember(48)] public float ColorTime;
        /// <summary>
        /// The camera shake takes a named effect plus duration, frequency and amplitude floats.
        /// </summary>
        [ProtoMember(49)] public string CameraShakeEffect = "";
        [ProtoMember(50)] public float LeftTime;
        [ProtoMember(51)] public float Frequence;
        [ProtoMember(52)] public float Amplitude;
        /// <summary>
        /// ScaleTime and Level are the last tags, so a new field takes tag 55.
        /// </summary>
        [ProtoMember(53)] public float ScaleTime;
        [ProtoMember(54)] public int Level;
    }
}
