// Stand-in for UnityEngine.Renderer (Unity engine): enabled flag and material (reading material gives the renderer its own copy of the shared one), world bounds from the object's MeshFilter mesh or its transform.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_enabled = true;
        private Material m_sharedMaterial;
        private Material m_instance;
        private int m_instanceFor;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public Material sharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; } }

        public Material material
        {
            get
            {
                if (m_sharedMaterial == null)
                    return null;
                // A copy made by Object.Instantiate makes its own instance too.
                if (m_sharedMaterial != m_instance || m_instanceFor != GetInstanceID())
                {
                    m_instanceFor = GetInstanceID();
                    m_instance = new Material(m_sharedMaterial);
                    m_instance.name = m_sharedMaterial.name + " (Instance)";
                    m_sharedMaterial = m_instance;
                }
                return m_instance;
            }
            set
            {
                m_instance = value;
                m_instanceFor = GetInstanceID();
                m_sharedMaterial = value;
            }
        }

        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Matrix4x4 toWorld = Matrix4x4.TRS(t.position, t.rotation, t.lossyScale);
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh != null)
                    return mesh.bounds.transformed(toWorld);
                // Without a mesh the object covers a unit square around its position, at its scale.
                return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)).transformed(toWorld);
            }
        }
    }
}
