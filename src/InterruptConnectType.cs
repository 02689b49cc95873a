/// <summary>
/// How an interrupt links to its action (ActionInterruptData.ConnectMode); the same numbers as
/// EActionConnectMode. Other values link at the interrupt's ConnectTime.
/// </summary>
public enum InterruptConnectType
{
    BattleRange = 0,
    Instantly = 1,
}
