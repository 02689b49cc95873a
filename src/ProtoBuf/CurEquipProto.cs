/*
 * Links one equipment slot type to the EquipProto worn in it.
 */
namespace ProtoBuf
{
    /// <summary>One worn equipment slot.</summary>
    [ProtoContract]
    public class CurEquipProto
    {
        [ProtoMember(1)] public uint equipType;
        /// <summary>
        /// The equip reference stays null when tag 2 is absent.
        /// </summary>
        [ProtoMember(2)] public EquipProto equip;
    }
}
