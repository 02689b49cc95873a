// Stand-in for UnityEngine.HideFlags: editor/save flags of an object.
namespace UnityEngine
{
    /// <summary>Editor/save flags.</summary>
    [System.Flags]
    public enum HideFlags
    {
        DontSave = 52
    }
}
