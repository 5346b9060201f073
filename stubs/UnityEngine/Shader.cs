// Stand-in for UnityEngine.Shader (Unity engine): a named shader (one instance per name) and the global shader colours.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_byName = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, Color> s_globalColors = new Dictionary<string, Color>();

        private Shader(string _name)
        {
            name = _name;
        }

        //////////
        public static Shader Find(string _name)
        {
            Shader shader;
            // Unlike Unity, whose Find gives null for a shader it does not have, this stub makes
            // and keeps a shader for any name, so Find never gives null.
            if (!s_byName.TryGetValue(_name, out shader) || shader == null)
            {
                shader = new Shader(_name);
                s_byName[_name] = shader;
            }
            return shader;
        }

        //////////
        public static void SetGlobalColor(string _propertyName, Color _color)
        {
            s_globalColors[_propertyName] = _color;
        }

        //////////
        internal static bool tryGetGlobalColor(string _propertyName, out Color _color)
        {
            return s_globalColors.TryGetValue(_propertyName, out _color);
        }
    }
}
