namespace ActionCommon
{
    /// <summary>
    /// Reaction an attack asks of its target (AttackDefData.HitResult).
    /// </summary>
    public enum EHitResultType
    {
        StandHit,
        KnockBack,
        DiagUp,
        KnockOut,
        KnockDown,
        KnockOutEx,
        QTEHit,
    }
}
