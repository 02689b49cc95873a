// Stand-in for UnityEngine.UI: the code imports the namespace but uses none of it; this one type makes it exist.
namespace UnityEngine.UI
{
    /// <summary>Base of drawn uGUI components.</summary>
    public abstract class Graphic : EventSystems.UIBehaviour
    {
    }
}
