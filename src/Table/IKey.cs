namespace Table
{
    /// <summary>
    /// A table row that has a lookup key (a field widened to ulong, or several packed with Utility.Combine).
    /// </summary>
    public interface IKey
    {
        /// <summary>The row's key.</summary>
        ulong Key();
    }
}
