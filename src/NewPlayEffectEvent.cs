using UnityEngine;

/// <summary>
/// PlayEffectEvent for the light units of SimpleActionController (IActionUnit), pooled in
/// ActionSystemPool.EffectEvtPool.
/// </summary>
public class NewPlayEffectEvent : PlayEffectEvent
{
    /// <summary>As PlayEffectEvent.Init, bound to the unit's transform.</summary>
    public void Init(string fx, IActionUnit unit, Vector3 offset, Vector3 scale, Vector3 euler,
        int bindMode, int stopMode, string bindGo)
    {
        _Init(fx, unit != null ? unit.transform : null, offset, scale, euler, bindMode, stopMode, bindGo);
    }

    /// <summary>Forgets the effect data before the event goes back to its pool.</summary>
    public void Clear()
    {
        _Init(string.Empty, null, Vector3.zero, Vector3.one, Vector3.zero, 0, 0, string.Empty);
    }
}
