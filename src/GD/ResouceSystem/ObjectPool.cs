using System;
using System.Collections.Generic;

namespace GD.ResouceSystem
{
    /// <summary>
    /// A pool of instances of T with optional hooks run when one is handed out and when it comes back.
    /// </summary>
    public class ObjectPool<T> where T : new()
    {
        private readonly Stack<T> m_free = new Stack<T>();
        private readonly Action<T> m_onGet;
        private readonly Action<T> m_onRelease;

        public ObjectPool(Action<T> onGet, Action<T> onRelease)
        {
            m_onGet = onGet;
            m_onRelease = onRelease;
        }

        /// <summary>A released instance, or a new one when none is free.</summary>
        public T Get()
        {
            T item = m_free.Count > 0 ? m_free.Pop() : new T();
            if (m_onGet != null)
            {
                m_onGet(item);
            }
            return item;
        }

        /// <summary>Runs the release hook and keeps the instance for the next Get.</summary>
        public void Release(T item)
        {
            if (m_onRelease != null)
            {
                m_onRelease(item);
            }
            m_free.Push(item);
        }
    }
}
