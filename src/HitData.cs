/// <summary>
/// One hit's result in the x100 packed form (ActionController.Encode): where the target ends up,
/// how it is pushed and which reaction it plays.
/// </summary>
public class HitData
{
    /// <summary>Target position in hundredths.</summary>
    public int HitX;
    public int HitY;
    public int HitZ;
    /// <summary>Target facing in whole degrees.</summary>
    public short HitDir;
    /// <summary>Hit-stop of the target in milliseconds.</summary>
    public short StraightTime;
    /// <summary>Push velocity in centimetres per second.</summary>
    public short LashX;
    public short LashY;
    public short LashZ;
    /// <summary>Push time in milliseconds.</summary>
    public short LashTime;
    /// <summary>Reaction action of the target.</summary>
    public string HitAction;
    public byte AttackLevel;
    public bool HeatEnergyHit;
    /// <summary>Remote attacks move the target without turning it.</summary>
    public bool IsRemoteAttacks;
    /// <summary>Hurt rate of the target's action group.</summary>
    public float mHurtRate;
}
