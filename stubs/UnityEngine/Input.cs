// Stand-in for UnityEngine.Input: there is no keyboard device; the one finger comes from the host.
namespace UnityEngine
{
    /// <summary>Device input. No keyboard is attached, so no key is ever pressed. A touch reads as the
    /// first mouse button at mousePosition, as Unity reports a finger.</summary>
    public static class Input
    {
        /// <summary>Extra (not Unity): set by the host while its finger is down.</summary>
        public static bool touching;

        /// <summary>The finger's screen position in pixels (settable: the host moves it).</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && touching;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
