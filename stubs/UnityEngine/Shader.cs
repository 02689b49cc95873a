// Stand-in for UnityEngine.Shader: a shader known by name.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader; only its name exists here.</summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        internal Shader()
        {
        }

        /// <summary>The shader of that name (the same object for the same name).</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s))
            {
                shaders[name] = s = new Shader { name = name };
            }
            return s;
        }
    }
}
