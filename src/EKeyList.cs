/// <summary>
/// The player's virtual keys. The value is the index into InputMgr.KeyStates and the InputKey of
/// the action tables' interrupt inputs (GameDef.EKeyStateGroup.Dodge is 2).
/// </summary>
public enum EKeyList
{
    KL_Attack = 0,
    KL_SubAttack = 1,
    KL_Dodge = 2,
    KL_PowerMax = 3,
    KL_SkillAttack = 4,
    KL_JoystickUp = 5,
    KL_JoystickDown = 6,
    KL_JoystickLeft = 7,
    KL_JoystickRight = 8,
}
