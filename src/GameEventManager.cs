using System.Collections.Generic;
using GD.ResouceSystem;
using UnityEngine;

/// <summary>
/// Runs game events, at once or queued for the next OnUpdate, in the order given; keeps the event
/// pools and the effects that events have shown. ClientRoot calls OnUpdate once per frame.
/// </summary>
public class GameEventManager : Singleton<GameEventManager>
{
    /// <summary>Queued events run per OnUpdate; beyond that, ignorable ones are dropped.</summary>
    private const int MaxEventsPerUpdate = 64;

    /// <summary>Shakes per second of a named camera shake.</summary>
    private const float ShakeFrequency = 20f;

    public readonly ObjectPool<PlayEffectEvent> EffectEventPool = new ObjectPool<PlayEffectEvent>(null, null);

    public readonly ObjectPool<SummonUnitEvent> SummonUnitEventPool =
        new ObjectPool<SummonUnitEvent>(null, e => e.ResetEventData());

    private readonly Queue<GameEvent> mQueue = new Queue<GameEvent>();

    /// <summary>Each shown effect and the event that shows it.</summary>
    private readonly Dictionary<GameObject, PlayEffectEvent> mEffects = new Dictionary<GameObject, PlayEffectEvent>();

    /// <summary>Runs the event now (immediately) or queues it for the next OnUpdate.</summary>
    public void EnQueue(GameEvent e, bool immediately = false)
    {
        if (immediately)
        {
            e.Execute();
        }
        else
        {
            mQueue.Enqueue(e);
        }
    }

    /// <summary>Runs the queued events in order; events queued meanwhile wait for the next call.</summary>
    public void OnUpdate()
    {
        int count = mQueue.Count;
        for (int i = 0; i < count; i++)
        {
            GameEvent e = mQueue.Dequeue();
            if (i < MaxEventsPerUpdate)
            {
                e.Execute();
            }
            else if (!e.CanIgnore)
            {
                mQueue.Enqueue(e);
            }
        }
    }

    /// <summary>Drops the queued events and forgets the shown effects (the scene is cleared).</summary>
    public void Reset()
    {
        mQueue.Clear();
        mEffects.Clear();
    }

    /// <summary>Plays a camera shake effect (named in the action table) for leftTime seconds at the
    /// amplitude; the shake itself is the camera's.</summary>
    public void PlayCameraShake(string name, float leftTime, float amplitude)
    {
        CameraCon.instance.Shake(leftTime, ShakeFrequency, amplitude);
    }

    /// <summary>Returns an effect to the effect pool under its resource name; the event that showed
    /// it lets it go.</summary>
    public void DestroyEffect(string resName, GameObject go)
    {
        if (go == null)
        {
            return;
        }
        PlayEffectEvent e;
        if (mEffects.TryGetValue(go, out e))
        {
            mEffects.Remove(go);
            e.OnEffectReturned(go);
        }
        PoolManager.instance.Despawn(PoolManager.PoolFlag.effect, resName, go);
    }

    /// <summary>Notes that the event shows the effect.</summary>
    public void AddEffect(GameObject go, PlayEffectEvent e)
    {
        mEffects[go] = e;
    }
}
