namespace ActionCommon
{
    /// <summary>
    /// Kind of an event fired by a hit (AttackDefData.AttackEventList).
    /// </summary>
    public enum EAttackEventType
    {
        AddUnit,
    }
}
