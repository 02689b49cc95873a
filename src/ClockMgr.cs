/*
 * Tracks real-time frame deltas from Time.realtimeSinceStartup, unaffected by time scale:
 * Initialize seeds the last time, and each Update stores the seconds elapsed since the previous
 * call.
 */
using UnityEngine;

/// <summary>
/// 目前用于处理 伤害飘动需要的时间逻辑 以达到相同单位的伤害飘动数值能进行叠加的效果
/// </summary>
public class ClockMgr : Singleton<ClockMgr>
{
    private float mRealLastTime;
    private float mRealDeltaTime;

    public float RealLastTime { get { return mRealLastTime; } }
    public float RealDeltaTime { get { return mRealDeltaTime; } }

    public void Initialize()
    {
        mRealLastTime = Time.realtimeSinceStartup;
    }

    public void Update()
    {
        float curRealTime = Time.realtimeSinceStartup;
        mRealDeltaTime = curRealTime - mRealLastTime;

        mRealLastTime = curRealTime;
    }
}
