// Stand-in for UnityEngine.WWW (Unity engine): reads file:// URLs and local paths from disk at once; other URLs fail, as there is no network.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        byte[] m_bytes = new byte[0];

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public byte[] bytes { get { return m_bytes; } }

        public string text
        {
            get
            {
                int bom = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, bom, m_bytes.Length - bom);
            }
        }

        //////////
        public WWW(string _url)
        {
            url = _url;
            string path = localPath(_url);
            if (path == null)
            {
                error = "Couldn't resolve host name";
            }
            else if (!File.Exists(path))
            {
                error = "Couldn't open file " + path;
            }
            else
            {
                m_bytes = File.ReadAllBytes(path);
            }
            isDone = true;
        }

        // Nothing is cached: the file is read as a fresh request whatever the version.
        public static WWW LoadFromCacheOrDownload(string _url, int _version)
        {
            return new WWW(_url);
        }

        // The file path a URL names, or null for a URL that needs the network.
        static string localPath(string _url)
        {
            if (_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return Uri.UnescapeDataString(_url.Substring("file://".Length));
            }
            return _url.Contains("://") ? null : _url;
        }
    }
}
