// Stand-in for UnityEngine.BoxCollider (Unity engine): a box given by centre and size in the object's space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                return new Bounds(center, size).transformed(Matrix4x4.TRS(t.position, t.rotation, t.lossyScale));
            }
        }
    }
}
