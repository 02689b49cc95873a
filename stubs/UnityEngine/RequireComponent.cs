// Stand-in for UnityEngine.RequireComponent: components that AddComponent adds along with this one.
using System;

namespace UnityEngine
{
    /// <summary>Names a component type that must be present; AddComponent adds it when missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
