// Stand-in for UnityEngine.AndroidJavaClass: a Java class proxy (reached only on Android; no Java VM here).
namespace UnityEngine
{
    /// <summary>Proxy of a Java class by name.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
