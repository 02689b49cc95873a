/*
 * Accumulates elapsed time for a caller that drives it. FrameUpdate adds each frame's delta only
 * while the timer runs. StartTime and Continue resume without resetting, StopTime pauses, and
 * Restart both resumes and zeroes the time.
 */
using System;

public class AITimer : ITimer
{
    public delegate void EventHandler();

    private bool m_Tricking;
    private float m_CurTime;
    private float m_remainingTime;
    private float m_count;

    public event EventHandler tick;

    public AITimer()
    {
        m_CurTime = 0;
    }

    public void StartTime()
    {
        m_Tricking = true;
    }

    public float GetCurTime()
    {
        return m_CurTime;
    }

    public void StopTime()
    {
        m_Tricking = false;
    }

    public void Continue()
    {
        m_Tricking = true;
    }

    public void Restart()
    {
        m_Tricking = true;
        m_CurTime = 0;
    }

    public void FrameUpdate(float deltaTime)
    {
        if (m_Tricking)
        {
            m_CurTime += deltaTime;
        }
    }
}
