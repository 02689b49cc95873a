// Stand-in for UnityEngine.ExecuteInEditMode: an editor hint, no effect here.
using System;

namespace UnityEngine
{
    /// <summary>Editor hint: the script also runs in the editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
