// Stand-in for Unity's RaycastHit (UnityEngine): result of a physics raycast (hit point, surface normal, distance, collider).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Vector3 barycentricCoordinate;
        public int triangleIndex;
        public Vector2 textureCoord;
        public Collider collider;
    }
}
