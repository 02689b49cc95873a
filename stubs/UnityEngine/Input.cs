// Stand-in for UnityEngine.Input: there is no keyboard device; input comes through the host.
namespace UnityEngine
{
    /// <summary>Device input. No keyboard is attached, so no key is ever pressed.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
