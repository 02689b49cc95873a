// Stand-in for UnityEngine.SerializeField: marks a non-public field as saved with the object.
using System;

namespace UnityEngine
{
    /// <summary>A non-public field saved with the object; scene loads fill such reference fields with placeholders.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
