// Stand-in for UnityEngine.Screen: the size of the (virtual) screen.
namespace UnityEngine
{
    /// <summary>Screen size in pixels: 1280x720.</summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }
}
