// Stand-in for UnityEngine.Collider (Unity engine): a collider component that can be switched off, with world bounds.
namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_enabled = true;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        // A collider with no shape of its own covers only its object's position.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
}
