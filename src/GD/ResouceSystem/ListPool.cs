using System.Collections.Generic;

namespace GD.ResouceSystem
{
    /// <summary>
    /// A pool of reusable temporary lists.
    /// </summary>
    public static class ListPool<T>
    {
        private static readonly ObjectPool<List<T>> s_pool = new ObjectPool<List<T>>(null, l => l.Clear());

        /// <summary>An empty list, reused when one has been released.</summary>
        public static List<T> Get()
        {
            return s_pool.Get();
        }

        /// <summary>Empties the list and keeps it for the next Get.</summary>
        public static void Release(List<T> list)
        {
            s_pool.Release(list);
        }
    }
}
