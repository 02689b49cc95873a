/// <summary>When a story battle effect applies (read from the table, not yet acted on).</summary>
public enum EEffectTriggerType
{
}
