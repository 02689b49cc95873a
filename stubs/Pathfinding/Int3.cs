// Stand-in for Pathfinding.Int3 (A* Pathfinding): an integer position in thousandths of a unit.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Integer node position; 1000 per world unit.</summary>
    public struct Int3
    {
        public const int Precision = 1000;
        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static explicit operator Int3(Vector3 v) =>
            new Int3((int)System.Math.Round(v.x * Precision), (int)System.Math.Round(v.y * Precision), (int)System.Math.Round(v.z * Precision));

        public static implicit operator Vector3(Int3 p) => new Vector3(p.x, p.y, p.z) / Precision;
    }
}
