// Stand-in for Unity's RaycastHit (UnityEngine): result of a physics raycast (hit point, surface normal, distance).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }
}
