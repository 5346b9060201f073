// Stand-in for UnityEngine.Mesh (Unity engine): vertex, uv, colour, normal and triangle arrays with Unity's copy-in/copy-out and size checks, bounds and normals computed from them.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Vector3[] m_normals = new Vector3[0];
        private Vector2[] m_uv = new Vector2[0];
        private Color32[] m_colors = new Color32[0];
        private int[] m_triangles = new int[0];
        private Bounds m_bounds;

        public int vertexCount { get { return m_vertices.Length; } }
        public Bounds bounds { get { return m_bounds; } }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set
            {
                Vector3[] v = value ?? new Vector3[0];
                for (int i = 0; i < m_triangles.Length; i++)
                {
                    if (m_triangles[i] >= v.Length)
                    {
                        Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                        return;
                    }
                }
                if (v.Length != m_vertices.Length)
                {
                    // The other vertex channels follow the new vertex count, keeping their leading values.
                    resize(ref m_normals, v.Length);
                    resize(ref m_uv, v.Length);
                    resize(ref m_colors, v.Length);
                }
                m_vertices = (Vector3[])v.Clone();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_normals.Clone(); }
            set { m_normals = channel(value, m_normals, m_vertices.Length, "normals"); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_uv.Clone(); }
            set { m_uv = channel(value, m_uv, m_vertices.Length, "uv"); }
        }

        public Color32[] colors32
        {
            get { return (Color32[])m_colors.Clone(); }
            set { m_colors = channel(value, m_colors, m_vertices.Length, "colors32"); }
        }

        public int[] triangles
        {
            get { return (int[])m_triangles.Clone(); }
            set
            {
                int[] t = value ?? new int[0];
                if (t.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                for (int i = 0; i < t.Length; i++)
                {
                    if (t[i] < 0 || t[i] >= m_vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                }
                m_triangles = (int[])t.Clone();
                // Assigning triangles recalculates the bounding volume.
                RecalculateBounds();
            }
        }

        //////////
        private static void resize<T>(ref T[] _channel, int _count)
        {
            if (_channel.Length > 0)
                Array.Resize(ref _channel, _count);
        }

        //////////
        // A per-vertex channel must match the vertex count; a wrong size is refused and the old values stay.
        private static T[] channel<T>(T[] _values, T[] _current, int _vertexCount, string _name)
        {
            if (_values == null || _values.Length == 0)
                return new T[0];
            if (_values.Length != _vertexCount)
            {
                Debug.LogError("Mesh." + _name + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return _current;
            }
            return (T[])_values.Clone();
        }

        //////////
        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_uv = new Vector2[0];
            m_colors = new Color32[0];
            m_triangles = new int[0];
            m_bounds = new Bounds();
        }

        //////////
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            for (int i = 1; i < m_vertices.Length; i++)
                b.Encapsulate(m_vertices[i]);
            m_bounds = b;
        }

        //////////
        // Each vertex gets the normalised sum of the (area weighted) face normals of its triangles.
        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[m_vertices.Length];
            for (int i = 0; i + 2 < m_triangles.Length; i += 3)
            {
                int a = m_triangles[i];
                int b = m_triangles[i + 1];
                int c = m_triangles[i + 2];
                Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
                result[a] += face;
                result[b] += face;
                result[c] += face;
            }
            for (int i = 0; i < result.Length; i++)
                result[i] = result[i].normalized;
            m_normals = result;
        }
    }
}
