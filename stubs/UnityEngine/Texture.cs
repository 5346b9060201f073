// Stand-in for UnityEngine.Texture (Unity engine): base of textures, with its size and wrap mode.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }
}
