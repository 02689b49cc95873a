/*
 * Defines, as protobuf-net contracts, the rule by which one action may switch to the one named by
 * ActionID. It includes a nested message for the key press it can wait on. Most checks come as a
 * bool paired with the values it uses, such as IsCheckTargetDistance with Min and
 * MaxTargetDistance. Input, variable and range values are carried even when their bool is false.
 * The ProtoMember numbers are wire tags, and changing one breaks reading of existing data.
 */
namespace ProtoBuf
{
    /// <summary>When and how an action may switch to another. Times are keys of the action: 0-100 its animation, 100-200 its pose time.</summary>
    [ProtoContract]
    public class ActionInterruptData
    {
        [ProtoMember(1)] public string ActionID = "";
        [ProtoMember(2)] public int InterruptType;
        [ProtoMember(3)] public int SkillID;
        [ProtoMember(4)] public int CheckSkillID;
        [ProtoMember(5)] public int CheckRoleSkillID;
        [ProtoMember(6)] public int CheckStateID;
        [ProtoMember(7)] public int ConnectMode;
        [ProtoMember(8)] public int ConnectTime;
        /// <summary>
        /// Begin and end use the keys from the summary. For example, a window from 80 to 120 covers
        /// the last fifth of the animation and the first fifth of the pose time.
        /// </summary>
        [ProtoMember(9)] public int EnableBeginTime;
        [ProtoMember(10)] public int EnableEndTime;
        [ProtoMember(11)] public bool InputEnable;
        [ProtoMember(12)] public bool NoInput;
        [ProtoMember(13)] public bool ConditionInterrupte;
        [ProtoMember(14)] public bool CheckAllCondition;
        [ProtoMember(15)] public bool AndCondition;
        /// <summary>
        /// Each of these two flags pairs with the CheckInput1 or CheckInput2 message at tags 18 and
        /// 19. Those messages are null when their tag is absent.
        /// </summary>
        [ProtoMember(16)] public bool IsCheckInput1;
        [ProtoMember(17)] public bool IsCheckInput2;
        [ProtoMember(18)] public CheckInputData CheckInput1;
        [ProtoMember(19)] public CheckInputData CheckInput2;
        [ProtoMember(20)] public bool CheckHitTarget;
        [ProtoMember(21)] public bool TouchWall;
        [ProtoMember(22)] public bool TouchGround;
        [ProtoMember(23)] public bool Fall;
        [ProtoMember(24)] public bool OnAir;
        [ProtoMember(25)] public bool ReachHighest;
        /// <summary>
        /// DetectVariable pairs with the VariableData reference at tag 27, which is null unless
        /// written.
        /// </summary>
        [ProtoMember(26)] public bool DetectVariable;
        [ProtoMember(27)] public VariableData Variable;
        [ProtoMember(28)] public bool IsCheckGroundDistance;
        [ProtoMember(29)] public int CheckOnGroundHeight;
        [ProtoMember(30)] public bool IsCheckKnockOutEx;
        [ProtoMember(31)] public bool IsCheckQteInput;
        [ProtoMember(32)] public bool IsCheckSelfState;
        [ProtoMember(33)] public bool IsCheckRoleSkill;
        [ProtoMember(34)] public bool IsSceneCheck;
        /// <summary>
        /// Target height, world angle, distance and angle each follow the same pattern: a bool,
        /// then the int limits it uses.
        /// </summary>
        [ProtoMember(35)] public bool IsCheckTargetHeight;
        [ProtoMember(36)] public int CheckTargetHeight;
        [ProtoMember(37)] public bool IsCheckTargetWorldAngle;
        [ProtoMember(38)] public int TargetWorldAngleMin;
        [ProtoMember(39)] public int TargetWorldAngleMax;
        [ProtoMember(40)] public bool IsCheckTargetDistance;
        [ProtoMember(41)] public int MinTargetDistance;
        [ProtoMember(42)] public int MaxTargetDistance;
        [ProtoMember(43)] public bool IsCheckTargetAngle;
        [ProtoMember(44)] public int MaxTargetAngle;
        [ProtoMember(45)] public bool IsCheckOwnerAngle;
        [ProtoMember(46)] public int OwnerWorldAngleMax;

        /// <summary>A key and the kind of press an interrupt waits for.</summary>
        [ProtoContract]
        public class CheckInputData
        {
            /// <summary>
            /// CheckInputData is written as an embedded message inside tag 18 or 19 of its owning
            /// interrupt.
            /// </summary>
            [ProtoMember(1)] public int InputKey;
            [ProtoMember(2)] public int InputType;
        }
    }
}
