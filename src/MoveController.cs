/*
 * Drives a game actor along a list of waypoints, filled either by a Seeker path search or by the
 * caller. MoveTo or SetPath start movement, and Update then calls Move each frame. Move steers
 * toward the current waypoint, advances the index near intermediate points and stops at the last
 * one. Pause, Resume, Wait and Stop change the shared flags and notify every registered
 * IMoveListener.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

[RequireComponent(typeof(Seeker))]
[RequireComponent(typeof(SimpleSmoothModifier))]
public class MoveController : MonoBehaviour
{
	public delegate void OnBeginMove();
	public delegate void OnTargetReached();
	
	[SerializeField]
	private int m_currentPathIndex = 0;			// 当前移动点
	
	private float m_waitForSeconds = 0.0f;  // 剩余等待时间
	private bool m_wait = false;            // 是否暂停移动
	
	private float m_currentSpeed = 0.0f;    // 当前移动速度
	private bool m_paused = false;          // 是否暂时停止移动
	
	private Seeker m_seeker = null;			// Seeker组件
    [SerializeField]
	private List<Vector3> m_waypoints = new List<Vector3>();               // 移动点
	
	[SerializeField]
	private float m_radius = 0.15f;				// 目标点触发范围半径
	
	[SerializeField]
	private float m_radiusNext = 1.0f;				// 换点半径
	
    private Vector3 m_targetPoint = Vector3.zero;			// 当前移动的目标点

    private bool m_stop = true;                             // 是否停止移动

	private List<IMoveListener> m_listeners = new List<IMoveListener>();

    public List<Vector3> Waypoints
    {
        get { return m_waypoints; }
    }
	
	public float Speed
	{
		get { return m_currentSpeed; }
	}
	
	public bool IsMoving
	{
		get { return m_stop == false; }
	}
	
    /// <summary>
    /// Removing first keeps each listener in the list only once and moves a re-added one to the end
    /// of the notification order.
    /// </summary>
    public void AddListener(IMoveListener listener)
    {
        m_listeners.Remove(listener);
        m_listeners.Add(listener);
    }

    public void RemoveListener(IMoveListener listener)
    {
		m_listeners.Remove(listener);
    }
	
	void Awake()
	{
		m_seeker = GetComponent<Seeker>();
	}

    void Update()
    {
        if (m_stop == false && m_paused == false)
        {
            Move(Time.deltaTime);
        }
        // The wait countdown runs whether or not the actor is paused. It ends by calling Resume,
        // which clears m_paused and notifies listeners.
        if (m_wait == true)
        {
            m_waitForSeconds -= Time.deltaTime;
            if (m_waitForSeconds <= 0.0f)
            {
                m_waitForSeconds = 0.0f;
                m_wait = false;
                Resume();
            }
        }
    }
	
	/// <summary>
	/// Callback of Seeker.StartPath: replaces the waypoints with the found path and restarts from
	/// index 0. A path with more than one point loses its first point; a path with no points stops
	/// at once and reports the target as reached.
	/// </summary>
	void OnPathComplete(Path p)
	{
		m_waypoints.Clear();
        m_currentPathIndex = 0;
		m_targetPoint = transform.position;
        m_stop = false;

        m_waypoints.AddRange(p.vectorPath);

        if (m_waypoints.Count > 1)
        {
            for (int i = 0; i < m_listeners.Count; ++i)
            {
                m_listeners[i].OnBeginMove();
            }
            m_waypoints.RemoveAt(0);
        }

        if (m_waypoints.Count == 0)
        {
            Stop();
            for (int i = 0; i < m_listeners.Count; ++i)
            {
                m_listeners[i].OnTargetReached();
            }
        }
	}
	
	void Move(float deltaTime)
	{
		if (m_currentPathIndex < 0 || m_currentPathIndex >= m_waypoints.Count)
		{
			return;
		}

        // Distance for this frame, e.g. a MoveSpeed of 4 and a 0.02 s frame give 0.08 units.
        m_currentSpeed = this.Get_GameActor().MoveSpeed * deltaTime;

        m_targetPoint = m_waypoints[m_currentPathIndex];
		// The last waypoint must be within m_radius (0.15 by default) and snaps the actor onto it.
		// Earlier ones only need m_radiusNext (1.0), so the actor switches to the next point
		// without stopping.
		if (Vector3.Distance(transform.position, (Vector3)m_targetPoint) < m_radius && m_currentPathIndex == m_waypoints.Count - 1)
		{
            this.Get_GameActor().Position = m_waypoints[m_waypoints.Count - 1];
            Stop();
            
            for (int i = 0; i < m_listeners.Count; ++i)
            {
                m_listeners[i].OnTargetReached();
            }
            return;
		}
		else if (Vector3.Distance(transform.position, (Vector3)m_targetPoint) < m_radiusNext && m_currentPathIndex < m_waypoints.Count - 1)
		{
            for (int i = 0; i < m_listeners.Count; ++i)
            {
                m_listeners[i].OnReachedNextNode();
            }
			++m_currentPathIndex;
		}

        // Each frame the actor turns toward the current waypoint. Atan2(x, z) gives a yaw where 0
        // faces +Z; the actor then moves along its forward vector, so turning sets the direction.
        Vector3 toTarget = m_waypoints[m_currentPathIndex] - ((Vector3)this.Get_GameActor().Position);
        this.Get_GameActor().Orientation = Mathf.Atan2(toTarget.x, toTarget.z);

        Vector3 newPos = (Vector3)this.Get_GameActor().transform.forward * m_currentSpeed;

        this.Get_GameActor().Move(newPos);
	}
	
	public void MoveTo(Vector3 target, bool append)
	{
		m_stop = false;
        m_paused = false;
		// Appending adds the point to the current list without any path search.
		if (append)
		{
			m_waypoints.Add(target);
			return;
		}
		
		m_seeker.StartPath(transform.position, target, OnPathComplete);
	}
    public void SearchPath(Vector3 target, OnPathDelegate callback)
    {
        m_seeker.StartPath(transform.position, target, callback);
    }

    public void SetPath(List<Vector3> newPath, bool append)
    {
        if (!append)
        {
            // The caller's list itself is kept, not copied, so a later Stop clears that list;
            // m_currentPathIndex is left unchanged.
            m_waypoints = newPath;
        }
        else
        {
            m_waypoints.AddRange(newPath);
        }

        m_stop = false;
        m_paused = false;
    }

    public void Pause()
    {
        m_paused = true;
        m_currentSpeed = 0.0f;
        for (int i = 0; i < m_listeners.Count; ++i)
        {
            m_listeners[i].OnPauseMove();
        }
    }
	
	public void Resume()
	{
		m_paused = false;
        for (int i = 0; i < m_listeners.Count; ++i)
        {
            m_listeners[i].OnResumeMove();
        }
	}

    public void Wait(float waitForSeconds)
    {
        Pause();

        m_wait = true;
        m_waitForSeconds = waitForSeconds;
    }
	
	public void Teleport(int index)
	{
		if (Waypoints.Count == 0 || index < 0 || index >= Waypoints.Count)
		{
			return;
		}

		// Moves the transform only; listeners are not notified.
		transform.position = Waypoints[index];

		m_currentPathIndex = index;
	}

	/// <summary>
	/// Also reached from OnPathComplete and Move when a path ends. Emptying the list and index
	/// leaves nothing to follow until MoveTo or SetPath supply new points.
	/// </summary>
	public void Stop()
	{
		m_stop = true;
		m_waypoints.Clear();
		m_currentPathIndex = 0;
        for (int i = 0; i < m_listeners.Count; ++i)
        {
            m_listeners[i].OnStopMove();
        }
	}
}
