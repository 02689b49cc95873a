// Stand-in for UnityEngine.HideInInspector: an editor hint, no effect here.
using System;

namespace UnityEngine
{
    /// <summary>Editor hint: the field is not shown in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
