// Stand-in for UnityEngine.Events: the code imports the namespace but uses none of it; this one type makes it exist.
namespace UnityEngine.Events
{
    /// <summary>A callback with no arguments.</summary>
    public delegate void UnityAction();
}
