// Stand-in for Unity's renderers, mesh filter, colliders and Gizmos: plain state holders (enabled flag,
// material, mesh), a box collider giving world bounds from its center/size and the transform.
namespace UnityEngine
{
    public class MeshRenderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class BoxCollider : Component
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        // The world axis-aligned box around the collider's local box.
        public Bounds bounds
        {
            get
            {
                Transform tr = transform;
                Bounds local = new Bounds(m_Center, m_Size);
                Vector3 min = local.min;
                Vector3 max = local.max;
                Bounds world = new Bounds(tr.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                    world.Encapsulate(tr.TransformPoint(corner));
                }
                return world;
            }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
