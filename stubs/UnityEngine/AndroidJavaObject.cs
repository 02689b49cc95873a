// Stand-in for UnityEngine.AndroidJavaObject: a Java object proxy (reached only on Android; no Java VM here).
namespace UnityEngine
{
    /// <summary>Proxy of a Java object. No Java VM exists: calls return the type's default.</summary>
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }
    }
}
