/// <summary>Who a story battle effect applies to.</summary>
public enum EEffectTargetType
{
    all,
    enemy,
    self,
}
