/// <summary>
/// How an interrupt links to its action in SimpleActionController (ActionInterruptData.ConnectMode);
/// the same numbers as InterruptConnectType.
/// </summary>
public enum EActionConnectMode
{
    EACM_NONE = 0,
    EACM_IMMEDIATE = 1,
}
