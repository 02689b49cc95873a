// Stand-in for UnityEngine.EventSystems: the code imports the namespace but uses none of it; this one type makes it exist.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of uGUI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
