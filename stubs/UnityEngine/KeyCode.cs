// Stand-in for UnityEngine.KeyCode: the keys the code asks for (Unity's numbers).
namespace UnityEngine
{
    /// <summary>Keyboard keys.</summary>
    public enum KeyCode
    {
        U = 117,
        Y = 121
    }
}
