/// <summary>
/// A plain object that lives in ObjectPool.
/// </summary>
public interface IPoolable
{
    /// <summary>Called once, when the pool first builds the object.</summary>
    void Create();

    /// <summary>Called each time the pool hands the object out.</summary>
    void New();

    /// <summary>Called each time the object goes back to the pool.</summary>
    void Delete();
}
