/// <summary>
/// Ids of fixed texts in data_TextString. The unlock texts take the ids SelectRoleModelWindow uses
/// for the same unlock conditions (30: item and count, 33: the second condition); each "not
/// enough" text follows its unlock text.
/// </summary>
public enum ConstWords : uint
{
    NEED_MONET_UNLOCK = 30,
    MONEY_NOT_ENOUGH = 31,
    STAGE_UNLOCK = 33,
    STAGE_DONOT_UNLOCK = 34,
}
