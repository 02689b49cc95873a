// Stand-in for UnityEngine.AddComponentMenu: an editor menu path, no effect here.
using System;

namespace UnityEngine
{
    /// <summary>Editor hint: where the component appears in the Add Component menu.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
