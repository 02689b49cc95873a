/*
 * Moves the story-mode player along a pathfinding route, stopping at the first stronghold the
 * player does not yet hold. MoveTo asks the Seeker for a path asynchronously, turns its nodes into
 * StoryPathNode entries and trims the route. Update then calls Move each frame until the last
 * entry is reached, which reports arrival and clears the route. Pause, Resume and Wait share one
 * paused flag and keep the route, while Stop drops it.
 */
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using GD.ResouceSystem;


[RequireComponent(typeof(Seeker))]
[RequireComponent(typeof(SimpleSmoothModifier))]
public class StoryMoveController : MonoBehaviour
{
    [System.NonSerialized]
    public StoryMainPlayer Player;
    private Seeker _seeker;

    /// <summary>
    /// Stop does not clear this flag, so a paused agent stays still after a new MoveTo until Resume
    /// is called.
    /// </summary>
    private bool _paused;
    private float _waitForSeconds;
    private bool _waiting;
    private int _currentPathIndex;

    private List<StoryPathNode> _Path = new List<StoryPathNode>(32);
    private bool _stopped = true;

    public struct StoryPathNode
    {
        public Stronghold City;
        public Vector3 Position;
        public GraphNode Node;
    }

    void Awake()
    {
        _seeker = GetComponent<Seeker>();
    }

    void Update()
    {
        if (!_stopped && !_paused)
        {
            Move(Time.deltaTime);
        }

        // The countdown runs even when no route is active, and reaching zero resumes movement.
        if (_waiting)
        {
            _waitForSeconds -= Time.deltaTime;
            if (_waitForSeconds <= 0f)
            {
                _waitForSeconds = 0f;
                _waiting = false;
                Resume();
            }
        }
    }

    /** Resumes agent movement after a call to #Pause */
    public void Resume()
    {
        _paused = false;
    }

    /** Pause movement for a while */
    public void Wait(float waitForSeconds)
    {
        Pause();
        _waiting = true;
        _waitForSeconds = waitForSeconds;
    }

    public void Stop()
    {
        _stopped = true;
        _Path.Clear();
        _currentPathIndex = 0;
    }

    /** Pauses agent movement. Agent will still keep its current path, so call #Resume to start moving again.
	  */
    public void Pause()
    {
        _paused = true;
    }

    /** Sets the destination for the agent could be any position */
    public void MoveTo(Vector3 target)
    {
        // The callback runs when the Seeker finishes rather than during this call, so the route is
        // replaced later; a result that is not an ABPath leaves the current route untouched.
        _seeker.StartPath(Player.transform.position, target, path=>{
            var ABPath = path as ABPath;
            if(ABPath == null)
            {
                return;
            }

            // Borrowed from a pool and returned below, so its entries are copied into _Path before
            // Release.
            List<StoryPathNode> tmpPath = GD.ResouceSystem.ListPool<StoryPathNode>.Get();
            var Path = ABPath.path;
            int CityNum = 0;
            int resultCount = 0;
            for (var i = 0; i < Path.Count; i++)
            {
                var pointNode = Path[i] as PointNode;
                if(pointNode.gameObject == null)
                {
                    continue;
                }
                var strongholdNode = pointNode.gameObject.GetComponent<StrongholdNode>();
                var tmp = new StoryPathNode();
                if (strongholdNode == null)
                {
                    tmp.Position = pointNode.position;
                    tmp.City = null;
                    tmp.Node = pointNode;
                    tmpPath.Add(tmp);
                    continue;
                }
                else
                {
                    tmp.Position = pointNode.position;
                    tmp.City = strongholdNode.StrongholdRoot;
                    tmp.Node = pointNode;
                    tmpPath.Add(tmp);
                    // Counts strongholds not owned by the player, skipping the start node. The
                    // first one marks where the route ends, and a second one stops the scan early.
                    // Example: start A, waypoint B, enemy city C, D, enemy city E gives
                    // resultCount 2 and a final route of B, C.
                    if (!strongholdNode.StrongholdRoot.Clearup && i != 0)
                    {
                        ++CityNum;
                        if(CityNum > 1)
                        {
                            break;
                        }
                        resultCount = tmpPath.Count - 1;
                    }
                }
            }
            // With no unowned stronghold the route runs to its last node. An empty tmpPath gives
            // -1, which copies nothing and ends the move at once.
            if(resultCount == 0)
            {
                resultCount = tmpPath.Count - 1;
            }

            _Path.Clear();
            // Starts at 1 to drop the start node the player already stands on.
            for (int i = 1; i <= resultCount; i++)
            {
                _Path.Add(tmpPath[i]);
            }

            GD.ResouceSystem.ListPool<StoryPathNode>.Release(tmpPath);
            if (_Path.Count == 0)
            {
                Stop();
                Player.MoveEnd(); 
            }
            else
            {
                _currentPathIndex = 0;
                _stopped = false;
            }
        });
    }

    private void Move(float deltaTime)
    {
        if (_currentPathIndex < 0 || _currentPathIndex >= _Path.Count)
        {
            return;
        }

        // Step length for this frame: MoveSpeed 5 and deltaTime 0.02 give 0.1 units.
        float remainingDistanceToDest = Player.MoveSpeed*deltaTime;
        var TargetPos = _Path[_currentPathIndex].Position;
        var DstPos = Player.transform.position;
        var dist = Vector3.Distance(DstPos, TargetPos);
        // Final arrival means being within 0.5 units of the last entry. The player snaps onto it
        // and arrival is reported with that entry's City, which is null for a plain waypoint.
        if (dist < 0.5f && _currentPathIndex == _Path.Count - 1)
        {
            Player.transform.position = _Path[_Path.Count - 1].Position;
            Player.ArriveToTargetStronghold(_Path[_Path.Count - 1].City);
            Player.MoveEnd();
            Stop();
            return;
        }
        var diff = TargetPos - DstPos;
        // Atan2 of x over z gives yaw about Y, so a target along +x turns the player to 90
        // degrees.
        float rotation = Mathf.Atan2(diff.x, diff.z);

        Player.transform.rotation = Quaternion.Euler(new Vector3(0, rotation*Mathf.Rad2Deg, 0));
        // Intermediate entries are passed within a wider 2-unit radius. This frame's step still
        // heads toward the entry just passed, since diff and dist were computed before the index
        // advanced.
        if (dist < 2f && _currentPathIndex < _Path.Count - 1)
        {
            var curNode = _Path[_currentPathIndex];
            if (curNode.City != null)
            {
                Player.ArriveToStronghold(curNode.City);
            }
            _currentPathIndex++;
        }

        // Each frame moves MoveSpeed*deltaTime toward the current node, capped at the distance
        // to it so a large step never overshoots.
        diff.Normalize();
        Vector3 movement = diff * Mathf.Min(remainingDistanceToDest, dist);

        Player.transform.position += movement;
    }
}
