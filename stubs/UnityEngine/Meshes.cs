// Stand-ins for Unity's meshes and mesh and skinned renderers (UnityEngine): nothing is drawn. A
// mesh holds its vertex data and computes its bounds and combined copies; the renderers only hold
// their settings.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public int subMeshCount = 1;
        public Bounds bounds;

        public int vertexCount { get { return vertices.Length; } }

        public void RecalculateBounds()
        {
            bounds = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in vertices) {
                bounds.Encapsulate(v);
            }
        }

        public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }

        // Appends each instance's vertices, moved by its matrix when useMatrices is set.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var all = new List<Vector3>();
            foreach (CombineInstance instance in combine) {
                if (instance.mesh == null) {
                    continue;
                }
                foreach (Vector3 v in instance.mesh.vertices) {
                    all.Add(useMatrices ? instance.transform.MultiplyPoint(v) : v);
                }
            }
            vertices = all.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
            RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // Unity gives each filter its own copy on first access; here the shared mesh is made once.
        public Mesh mesh
        {
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform rootBone;
    }
}
