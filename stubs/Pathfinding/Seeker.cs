// Stand-in for Pathfinding.Seeker (A* Pathfinding): finds a straight path from start to end, delivered in its next Update.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Path requests of one object; a new request replaces one not yet delivered.</summary>
    public class Seeker : MonoBehaviour
    {
        private ABPath mPending;
        private OnPathDelegate mCallback;

        /// <summary>
        /// Requests a path; the callback gets, in this Seeker's next Update, an ABPath whose vectorPath is [start, end]
        /// and whose path holds two PointNodes, each made from the scene object standing at that point
        /// (the shallowest one in the hierarchy, this object's own tree left out; none gives a null gameObject).
        /// </summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            ABPath p = new ABPath();
            p.vectorPath.Add(start);
            p.vectorPath.Add(end);
            p.path.Add(new PointNode { position = (Int3)start, gameObject = ObjectAt(start) });
            p.path.Add(new PointNode { position = (Int3)end, gameObject = ObjectAt(end) });
            mPending = p;
            mCallback = callback;
            return p;
        }

        private void Update()
        {
            if (mPending != null)
            {
                ABPath p = mPending;
                OnPathDelegate callback = mCallback;
                mPending = null;
                mCallback = null;
                callback(p);
            }
        }

        private GameObject ObjectAt(Vector3 point)
        {
            GameObject best = null;
            int bestDepth = int.MaxValue;
            foreach (Transform t in FindObjectsOfType<Transform>())
            {
                if ((t.position - point).sqrMagnitude > 1e-4f)
                {
                    continue;
                }
                int depth = 0;
                bool own = false;
                for (Transform p = t; p != null; p = p.parent)
                {
                    own |= p == transform;
                    depth++;
                }
                if (!own && depth < bestDepth)
                {
                    best = t.gameObject;
                    bestDepth = depth;
                }
            }
            return best;
        }
    }
}
