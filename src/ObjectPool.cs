using System.Collections.Generic;

/// <summary>
/// One free list per type of IPoolable object.
/// </summary>
public static class ObjectPool
{
    private static class FreeList<T>
    {
        public static readonly Stack<T> Items = new Stack<T>();
    }

    /// <summary>
    /// Reuses a freed instance, or builds one and calls Create; then calls New.
    /// </summary>
    public static T New<T>() where T : IPoolable, new()
    {
        Stack<T> free = FreeList<T>.Items;
        T item;
        if (free.Count > 0)
        {
            item = free.Pop();
        }
        else
        {
            item = new T();
            item.Create();
        }
        item.New();
        return item;
    }

    /// <summary>
    /// Calls Delete and keeps the instance for reuse by New&lt;T&gt;. A null (a failed `as` cast) is ignored.
    /// </summary>
    public static void Delete<T>(T item) where T : IPoolable
    {
        if (item == null)
        {
            return;
        }
        item.Delete();
        FreeList<T>.Items.Push(item);
    }
}
