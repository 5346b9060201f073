// Stand-in for UnityEngine.Texture2D (Unity engine): a pixel array kept at the precision of its format; ReadPixels copies the screen, which shows the clear colour since nothing is drawn.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] m_pixels;
        private TextureFormat m_format;
        private int m_mipmapCount;
        private bool m_readable = true;

        public Texture2D(int _width, int _height) : this(_width, _height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int _width, int _height, TextureFormat _format, bool _mipmap)
        {
            m_width = _width;
            m_height = _height;
            m_format = _format;
            m_pixels = new Color[_width * _height];
            // A full chain goes down to 1x1, one level per halving of the larger side.
            m_mipmapCount = _mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(_width, _height)), 2)) : 1;
        }

        public TextureFormat format { get { return m_format; } }
        public int mipmapCount { get { return m_mipmapCount; } }

        //////////
        public Color[] GetPixels()
        {
            checkReadable();
            return (Color[])m_pixels.Clone();
        }

        //////////
        public void SetPixels(Color[] _colors)
        {
            checkReadable();
            if (_colors == null || _colors.Length != m_pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data available in the source array.");
            for (int i = 0; i < _colors.Length; i++)
                m_pixels[i] = stored(_colors[i]);
        }

        //////////
        public Color GetPixel(int _x, int _y)
        {
            checkReadable();
            return m_pixels[wrap(_y, m_height) * m_width + wrap(_x, m_width)];
        }

        //////////
        // Samples at normalised coordinates, blending the four nearest texel centres.
        public Color GetPixelBilinear(float _u, float _v)
        {
            float x = _u * m_width - 0.5f;
            float y = _v * m_height - 0.5f;
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            float fx = x - x0;
            float fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        //////////
        // Copies the _source rectangle of the screen to (_destX, _destY); parts outside the screen or the texture are left out.
        public void ReadPixels(Rect _source, int _destX, int _destY)
        {
            checkReadable();
            Color screen = stored(Camera.clearedScreenColor());
            int x0 = (int)_source.x;
            int y0 = (int)_source.y;
            for (int y = 0; y < (int)_source.height; y++)
            {
                for (int x = 0; x < (int)_source.width; x++)
                {
                    int sx = x0 + x;
                    int sy = y0 + y;
                    int dx = _destX + x;
                    int dy = _destY + y;
                    if (sx < 0 || sy < 0 || sx >= Screen.width || sy >= Screen.height)
                        continue;
                    if (dx < 0 || dy < 0 || dx >= m_width || dy >= m_height)
                        continue;
                    m_pixels[dy * m_width + dx] = screen;
                }
            }
        }

        //////////
        public void Apply()
        {
            Apply(true, false);
        }

        //////////
        public void Apply(bool _updateMipmaps, bool _makeNoLongerReadable)
        {
            if (_makeNoLongerReadable)
                m_readable = false;
        }

        //////////
        private void checkReadable()
        {
            if (!m_readable)
                throw new InvalidOperationException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
        }

        //////////
        private int wrap(int _i, int _size)
        {
            if (wrapMode == TextureWrapMode.Clamp)
                return Math.Min(Math.Max(_i, 0), _size - 1);
            int r = _i % _size;
            return r < 0 ? r + _size : r;
        }

        //////////
        // A colour as the format keeps it: 8 bits a channel, no alpha in RGB24, only alpha in Alpha8.
        private Color stored(Color _color)
        {
            Color c = (Color32)_color;
            if (m_format == TextureFormat.RGB24)
                c.a = 1f;
            else if (m_format == TextureFormat.Alpha8)
                c.r = c.g = c.b = 1f;
            return c;
        }
    }
}
