// Stand-in for UnityEngine.Material (Unity engine): a shader and the colour, float, vector and texture properties set on it; colours not set fall back to the global shader colours.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Shader shader;

        public Material(Shader _shader)
        {
            shader = _shader;
            m_colors["_Color"] = Color.white;
        }

        public Material(Material _source)
        {
            shader = _source.shader;
            name = _source.name;
            m_colors = new Dictionary<string, Color>(_source.m_colors);
            m_floats = new Dictionary<string, float>(_source.m_floats);
            m_vectors = new Dictionary<string, Vector4>(_source.m_vectors);
            m_textures = new Dictionary<string, Texture>(_source.m_textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        //////////
        public void SetColor(string _propertyName, Color _color) { m_colors[_propertyName] = _color; }

        //////////
        public Color GetColor(string _propertyName)
        {
            Color result;
            if (m_colors.TryGetValue(_propertyName, out result) || Shader.tryGetGlobalColor(_propertyName, out result))
                return result;
            return new Color(0f, 0f, 0f, 0f);
        }

        //////////
        public void SetFloat(string _propertyName, float _value) { m_floats[_propertyName] = _value; }

        //////////
        //////////
        public void SetVector(string _propertyName, Vector4 _value) { m_vectors[_propertyName] = _value; }

        //////////
        //////////
        public void SetTexture(string _propertyName, Texture _texture) { m_textures[_propertyName] = _texture; }

        //////////
        public Texture GetTexture(string _propertyName)
        {
            Texture result;
            return m_textures.TryGetValue(_propertyName, out result) ? result : null;
        }

        //////////
        public bool HasProperty(string _propertyName)
        {
            // True only for a property set on this material, where the shader constructor sets
            // _Color, unlike Unity, which asks whether the material's shader declares the
            // property.
            return m_colors.ContainsKey(_propertyName) || m_floats.ContainsKey(_propertyName)
                || m_vectors.ContainsKey(_propertyName) || m_textures.ContainsKey(_propertyName);
        }
    }
}
