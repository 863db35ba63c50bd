/*
 * Bends a prefab track mesh along a cubic Bezier curve between two spline points. PrepareMesh
 * saves each child mesh's vertices in world space. It also samples a layout of 41 rails along the
 * curve between the prefab's RootStart and RootEnd objects. RegenerateMesh samples the same rail
 * layout along the target curve. It then moves every vertex from its nearest reference sample to
 * the target sample at the same index. SetTrack must run first, because it fills the widths,
 * sample arrays and saved vertices that Update reuses whenever Regenerate is set.
 */
using UnityEngine;

public class TrackPiece : MonoBehaviour
{
    /// <summary>
    /// Samples per rail. Each sample array holds 41 rails of this many entries (8200 in all), and
    /// every vertex lookup scans all of them.
    /// </summary>
    private const int Intervals = 200;
    [SerializeField] private GameObject RootStart;
    [SerializeField] private GameObject RootEnd;
    /// <summary>
    /// Half-width of the reference road, used only for the root samples, so the road rails reach
    /// 2.5 units either side of the centre line.
    /// </summary>
    [SerializeField] private float TrackPieceRoadWidth = 2.5f;
    /// <summary>
    /// Reference verge width beyond the road on each side, so the outermost root rails lie 2.5 +
    /// 6.5 = 9 units from the centre line.
    /// </summary>
    [SerializeField] private float TrackPieceOuterWidth = 6.5f;
    private Transform TrackStart;
    private Transform TrackEnd;

    /// <summary>
    /// World-space copy of each child mesh's vertices, indexed [mesh][vertex] in MeshFilters order.
    /// RegenerateMesh always deforms from these, so repeated regeneration starts from the same
    /// shape each time.
    /// </summary>
    private Vector3[][] RootVertices;
    private MeshFilter[] MeshFilters;
    /// <summary>
    /// Samples along the prefab's own RootStart to RootEnd curve, the reference the saved vertices
    /// are measured against.
    /// </summary>
    private SplineUtils.TrackTransform[] RootIntervals;
    /// <summary>
    /// Samples along the target connection, in the same index order as RootIntervals, so a
    /// nearest-root index also addresses the matching target sample.
    /// </summary>
    private SplineUtils.TrackTransform[] TrackIntervals;

    /// <summary>
    /// Curve parameter where this piece begins on the connection, as a fraction from 0 to 1.
    /// LengthDelta is the span it covers.
    /// </summary>
    private float StartDelta;
    private float LengthDelta;
    private SplineUtils.TrackWidths Widths;

    public bool Regenerate = false; 

    /// <summary>
    /// Fits this piece to the stretch of the A-to-B curve from startDelta to startDelta +
    /// lengthDelta. Widths is filled before the mesh work because RegenerateMesh reads it.
    /// PrepareMesh has to precede RegenerateMesh because it fills the root samples and the saved
    /// vertices.
    /// </summary>
    public void SetTrack(SplinePointView A, SplinePointView B, float startDelta, float lengthDelta)
    {
        TrackStart = A.transform;
        TrackEnd = B.transform;

        Widths = new SplineUtils.TrackWidths
        {
            FirstLeftWidth = A.MinSteer,
            FirstRightWidth = A.MaxSteer,
            SecondLeftWidth = B.MinSteer,
            SecondRightWidth = B.MaxSteer,
            FirstLeftEdge = A.LeftEdge,
            FirstRightEdge = A.RightEdge,
            SecondLeftEdge = B.LeftEdge,
            SecondRightEdge = B.RightEdge
        };

        StartDelta = startDelta;
        LengthDelta = lengthDelta;

        PrepareMesh();
        RegenerateMesh();
        UpdateCollider();
        StripAnimators();
    }

    void Start()
    { 
        // In play mode the filters are looked up again and colliders are rebuilt from whatever
        // meshes the children hold.
        if (Application.isPlaying)
        {
            MeshFilters = GetComponentsInChildren<MeshFilter>();
            UpdateCollider();
        }
    }

    /// <summary>
    /// Both sample arrays hold Intervals * 41 entries, one block of Intervals per rail. Rail 0 is
    /// the centre line, rails 1-10 and 11-20 the right and left road, and rails 21-30 and 31-40 the
    /// right and left verge.
    /// </summary>
    private void PrepareMesh()
    {
        MeshFilters = GetComponentsInChildren<MeshFilter>();

        RootIntervals = new SplineUtils.TrackTransform[Intervals * 41];
        TrackIntervals = new SplineUtils.TrackTransform[Intervals * 41];
        RootVertices = new Vector3[MeshFilters.Length][];

        for (int m = 0; m < MeshFilters.Length; ++m)
        {
            MeshFilter meshFilter = MeshFilters[m];
            // Reading meshFilter.mesh gives each child its own mesh instance, so bending it leaves
            // the prefab's shared mesh untouched.
            Mesh mesh = meshFilter.mesh;
            Vector3[] vertices = mesh.vertices;
            Matrix4x4 localToWorld = meshFilter.transform.localToWorldMatrix;

            RootVertices[m] = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; ++i)
            {
                // Vertices are kept in world space so they can be compared directly with the root
                // samples, which come from world positions.
                RootVertices[m][i] = localToWorld.MultiplyPoint(vertices[i]);
            }
        }

        // Root samples span the whole curve from 0 to 1 and use the fixed road and verge widths
        // instead of Widths.
        GenerateIntervals(ref RootIntervals, RootStart.transform, RootEnd.transform, Intervals, Widths, 0f, 1f, true);
    }

    void Update()
    {
        // Setting Regenerate re-bends the meshes from the saved vertices without resampling the
        // root. Clearing the flag afterwards makes it run once per request.
        if (Regenerate)
        {
            RegenerateMesh();
            UpdateCollider();
            StripAnimators();

            Regenerate = false;
        }
    }

    /// <summary>
    /// Runs after each bend and removes any Animator from the deformed child objects.
    /// </summary>
    private void StripAnimators()
    {
        // strip animators
        foreach (MeshFilter meshFilter in MeshFilters)
        {
            Animator animator = meshFilter.gameObject.GetComponent<Animator>();
            DestroyImmediate(animator);
        }
    }

    /// <summary>
    /// Gives every child mesh a MeshCollider, adding one where none exists, and puts it on the
    /// TRACK layer.
    /// </summary>
    private void UpdateCollider()
    {
        // generate colliders
        foreach (MeshFilter meshFilter in MeshFilters)
        {
            MeshCollider collider = meshFilter.gameObject.GetComponent<MeshCollider>();
            if (!collider)
                collider = meshFilter.gameObject.AddComponent<MeshCollider>();

            // The collider mesh is cleared and reassigned so the collider is rebuilt from the
            // current vertices after they move.
            collider.sharedMesh = null;
            collider.sharedMesh = meshFilter.mesh;

            collider.gameObject.layer = LayerMask.NameToLayer("TRACK");
        }
    }

    /// <summary>
    /// Each vertex keeps its offset from its nearest root sample. That offset is turned by the
    /// rotation from the root sample to the target sample and added to the target position.
    /// Example: a root sample at (0,0,5) with identity rotation and a vertex at (1,0,5) give offset
    /// (1,0,0). With a target at (10,0,0) turned 90 degrees about Y, the offset becomes (0,0,-1)
    /// and the vertex lands at (10,0,-1).
    /// </summary>
    private void RegenerateMesh()
    {
        GenerateIntervals(ref TrackIntervals, TrackStart, TrackEnd, Intervals, Widths, StartDelta, LengthDelta, false);

        for (int a = 0; a < MeshFilters.Length; ++a)
        {
            MeshFilter meshFilter = MeshFilters[a];
            Mesh mesh = meshFilter.mesh;
            Vector3[] meshVerts = mesh.vertices;
            Matrix4x4 worldToLocal = meshFilter.transform.worldToLocalMatrix;

            for (int i = 0; i < meshVerts.Length; ++i)
            {
                // Index i must match the saved vertex, so each mesh must keep the vertex count it
                // had when PrepareMesh ran.
                int nearestIndex = FindNearestInterval(ref RootIntervals, RootVertices[a][i]);
                Vector3 deltaVec = RootVertices[a][i] - RootIntervals[nearestIndex].Position;
                Quaternion deltaRot = TrackIntervals[nearestIndex].Rotation * Quaternion.Inverse(RootIntervals[nearestIndex].Rotation);
                Vector3 newVert = TrackIntervals[nearestIndex].Position + deltaRot * deltaVec;
                // Converted back to the child's local space, because mesh vertices are stored
                // locally.
                meshVerts[i] = worldToLocal.MultiplyPoint(newVert);
            }

            mesh.vertices = meshVerts;
            // Bounds and normals are recomputed because every vertex may have moved.
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
        }
    }

    /// <summary>
    /// Linear scan for the sample with the smallest squared distance to vert, which orders the same
    /// as true distance without a square root. Ties keep the lower index, and an empty array
    /// returns 0.
    /// </summary>
    private int FindNearestInterval(ref SplineUtils.TrackTransform[] transforms, Vector3 vert, bool ignoreY = false)
    {
        int closestIndex = 0;
        float closestDistance = float.MaxValue;

        for (int a = 0; a < transforms.Length; ++a)
        {
            Vector3 castPos = transforms[a].Position;
            if (ignoreY) { castPos.y = vert.y; }
            float distance = Vector3.SqrMagnitude(transforms[a].Position - vert);
            if (distance < closestDistance)
            {
                closestIndex = a;
                closestDistance = distance;
            }
        }
        return closestIndex;
    }

    /// <summary>
    /// Builds a cubic Bezier from start to end. Each end's forward axis is flipped, if needed, to
    /// point toward the other end, and the inner control points sit along those axes at half the
    /// chord's projection onto them. Samples run from startDelta to startDelta + lengthDelta
    /// inclusive: with 200 samples, startDelta 0.25 and lengthDelta 0.25, the step is 0.25 / 199
    /// (about 0.00126) and the last sample lands at 0.5.
    /// </summary>
    private void GenerateIntervals(ref SplineUtils.TrackTransform[] transforms, Transform start, Transform end, int intervals, SplineUtils.TrackWidths widths,  float startDelta, float lengthDelta, bool isRootIntervals)
    {
        Transform transA = start;
        Transform transB = end;

        Vector3 p0 = transA.position;
        Vector3 p3 = transB.position;
        Vector3 delta = p0 - p3;
        Vector3 f0d = Mathf.Sign(Vector3.Dot(-delta.normalized, transA.forward)) * transA.forward;
        Vector3 f3d = Mathf.Sign(Vector3.Dot(delta.normalized, transB.forward)) * transB.forward;

        float magF0 = Vector3.Dot(f0d, -delta) * 0.5f;
        float magF3 = Vector3.Dot(f3d, delta) * 0.5f;

        Vector3 p1 = p0 + f0d * magF0;
        Vector3 p2 = p3 + f3d * magF3;

        float each = (lengthDelta / (intervals - 1));

        for (int index = 0; index < intervals; ++index)
        {
            float delta2 = startDelta + (index * each);

            // middle rail interval
            transforms[index].Position =  CurveMaths.Bezier(p0, p1, p2, p3, delta2);
            // The centre rail's facing comes from the difference between this sample and the next
            // one, with the up vector blended from start to end by delta2.
            transforms[index + intervals].Rotation = transforms[index + intervals * 2].Rotation = transforms[index].Rotation = Quaternion.LookRotation(((CurveMaths.Bezier(p0, p1, p2, p3, delta2) - CurveMaths.Bezier(p0, p1, p2, p3, delta2 + each)).normalized), Vector3.Slerp(transA.up, transB.up, delta2) );

            // left + right rails
            for (int a = 0; a < 10; ++a)
            {
                // multiplier a / 9 goes from 0 to 1 in ten steps, spreading each side's ten rails
                // from the centre line out to the full width.
                DoRightCurve(transA, transB, ref transforms, intervals, widths, index, delta2, each, isRootIntervals, a / 9f, 1 + a);
                DoLeftCurve(transA, transB, ref transforms, intervals, widths, index, delta2, each, isRootIntervals, a / 9f, 11 + a);
            }

            // outer left + right rails
            for (int a = 0; a < 10; ++a)
            {
                // Verge rails begin at the road edge and add the verge width times multiplier.
                DoOuterRightCurve(transA, transB, ref transforms, intervals, widths, index, delta2, each, isRootIntervals, a / 9f, 21 + a);
                DoOuterLeftCurve(transA, transB, ref transforms, intervals, widths, index, delta2, each, isRootIntervals, a / 9f, 31 + a);
            }
        }
    }

    /// <summary>
    /// Places one left-road sample: the curve point at t, pushed along the curve's local right by a
    /// width blended from the first point to the second by t. Root samples use -TrackPieceRoadWidth
    /// times multiplier. Target samples use the left steer widths as given, so their sign comes
    /// from the data.
    /// </summary>
    private void DoLeftCurve(Transform transA, Transform transB, ref SplineUtils.TrackTransform[] transforms, int intervals, SplineUtils.TrackWidths widths, int i, float t, float delta, bool isRootInterval, float multiplier, int rail)
    {
        Vector3 p0 = transA.position;
        Vector3 p3 = transB.position;

        float magA = -TrackPieceRoadWidth * multiplier;
        float magB = -TrackPieceRoadWidth * multiplier;

        if (!isRootInterval)
        {
            magA = widths.FirstLeftWidth * multiplier;
            magB = widths.SecondLeftWidth * multiplier;
        }

        Vector3 delta2 = p0 - p3;
        // Rebuilds the same control points as GenerateIntervals, so every rail follows the centre
        // curve.
        Vector3 f0d = Mathf.Sign(Vector3.Dot(-delta2.normalized, transA.forward)) * transA.forward;
        Vector3 f3d = Mathf.Sign(Vector3.Dot(delta2.normalized, transB.forward)) * transB.forward;

        float magF0 = Vector3.Dot(f0d, -delta2) * 0.5f;
        float magF3 = Vector3.Dot(f3d, delta2) * 0.5f;

        Vector3 p1 = p0 + f0d * magF0;
        Vector3 p2 = p3 + f3d * magF3;

        Vector3 ap0 = CurveMaths.Bezier(p0, p1, p2, p3, t);
        // Facing is estimated from a step of 0.001 along the curve. At exactly 0 or 1 the end
        // points' forward axes are used instead, and a zero step falls back to the identity
        // rotation.
        Vector3 ap1 = CurveMaths.Bezier(p0, p1, p2, p3, t + 0.001f);
        Vector3 direction = ap1 - ap0;
        if (t == 0f) { direction = transA.forward; }
        if (t == 1f) { direction = transB.forward; }

        Quaternion rotation = direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction.normalized, Vector3.Slerp(transA.up, transB.up, t));

        Vector3 localRight = rotation * Vector3.right;

        // Example: t = 0.5, FirstLeftWidth -3, SecondLeftWidth -5 and multiplier 1 give an offset
        // of -4 along local right.
        Vector3 AB = localRight * Mathf.Lerp(magA, magB, t);

        // Rail r occupies the block starting at intervals * r, so sample i of rail 12 sits at i +
        // 2400 when intervals is 200.
        transforms[i + (intervals * rail)].Position = ap0 + AB;
        transforms[i + (intervals * rail)].Rotation = rotation;
    }

    /// <summary>
    /// Mirror of DoLeftCurve for the right road, with positive reference widths and the right steer
    /// widths.
    /// </summary>
    private void DoRightCurve(Transform transA, Transform transB, ref SplineUtils.TrackTransform[] transforms, int intervals, SplineUtils.TrackWidths widths, int i, float t, float delta, bool isRootInterval, float multiplier, int rail)
    {
        Vector3 p0 = transA.position;
        Vector3 p3 = transB.position;

        float magA = TrackPieceRoadWidth * multiplier;
        float magB = TrackPieceRoadWidth * multiplier;

        if (!isRootInterval)
        {
            magA = widths.FirstRightWidth * multiplier;
            magB = widths.SecondRightWidth * multiplier;
        }

        Vector3 delta2 = p0 - p3;
        Vector3 f0d = Mathf.Sign(Vector3.Dot(-delta2.normalized, transA.forward)) * transA.forward;
        Vector3 f3d = Mathf.Sign(Vector3.Dot(delta2.normalized, transB.forward)) * transB.forward;

        float magF0 = Vector3.Dot(f0d, -delta2) * 0.5f;
        float magF3 = Vector3.Dot(f3d, delta2) * 0.5f;

        Vector3 p1 = p0 + f0d * magF0;
        Vector3 p2 = p3 + f3d * magF3;

        Vector3 ap0 = CurveMaths.Bezier(p0, p1, p2, p3, t);
        Vector3 ap1 = CurveMaths.Bezier(p0, p1, p2, p3, t + 0.001f);
        Vector3 direction = ap1 - ap0;
        if (t == 0f) { direction = transA.forward; }
        if (t == 1f) { direction = transB.forward; }

        Quaternion rotation = direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction.normalized, Vector3.Slerp(transA.up, transB.up, t));

        Vector3 localRight = rotation * Vector3.right;

        Vector3 AB = localRight * Mathf.Lerp(magA, magB, t);

        transforms[i + (intervals * rail)].Position = ap0 + AB;
        transforms[i + (intervals * rail)].Rotation = rotation;
    }

    /// <summary>
    /// Left verge: starts at the road's left width and moves further left by the edge width times
    /// multiplier. For root samples, rail 40 lies at -2.5 - 6.5 = -9.
    /// </summary>
    private void DoOuterLeftCurve(Transform transA, Transform transB, ref SplineUtils.TrackTransform[] transforms, int intervals, SplineUtils.TrackWidths widths, int i, float t, float delta, bool isRootInterval, float multiplier, int rail)
    {
        Vector3 p0 = transA.position;
        Vector3 p3 = transB.position;

        float magA = -TrackPieceRoadWidth - (TrackPieceOuterWidth * multiplier);
        float magB = -TrackPieceRoadWidth - (TrackPieceOuterWidth * multiplier);

        if (!isRootInterval)
        {
            magA = widths.FirstLeftWidth - (widths.FirstLeftEdge * multiplier);
            magB = widths.SecondLeftWidth - (widths.SecondLeftEdge * multiplier);
        }

        Vector3 delta2 = p0 - p3;
        Vector3 f0d = Mathf.Sign(Vector3.Dot(-delta2.normalized, transA.forward)) * transA.forward;
        Vector3 f3d = Mathf.Sign(Vector3.Dot(delta2.normalized, transB.forward)) * transB.forward;

        float magF0 = Vector3.Dot(f0d, -delta2) * 0.5f;
        float magF3 = Vector3.Dot(f3d, delta2) * 0.5f;

        Vector3 p1 = p0 + f0d * magF0;
        Vector3 p2 = p3 + f3d * magF3;

        Vector3 ap0 = CurveMaths.Bezier(p0, p1, p2, p3, t);
        Vector3 ap1 = CurveMaths.Bezier(p0, p1, p2, p3, t + 0.001f);
        Vector3 direction = ap1 - ap0;
        if (t == 0f) { direction = transA.forward; }
        if (t == 1f) { direction = transB.forward; }

        Quaternion rotation = direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction.normalized, Vector3.Slerp(transA.up, transB.up, t));

        Vector3 localRight = rotation * Vector3.right;

        Vector3 AB = localRight * Mathf.Lerp(magA, magB, t);

        transforms[i + (intervals * rail)].Position = ap0 + AB;
        transforms[i + (intervals * rail)].Rotation = rotation;
    }

    /// <summary>
    /// Right verge: the target offset is FirstRightWidth + FirstRightEdge * multiplier, blended
    /// toward the second point's values. For example, widths 3 and 2 at multiplier 1 (rail 30) give
    /// 5.
    /// </summary>
    private void DoOuterRightCurve(Transform transA, Transform transB, ref SplineUtils.TrackTransform[] transforms, int intervals, SplineUtils.TrackWidths widths, int i, float t, float delta, bool isRootInterval, float multiplier, int rail)
    {
        Vector3 p0 = transA.position;
        Vector3 p3 = transB.position;

        float magA = TrackPieceRoadWidth + (TrackPieceOuterWidth * multiplier);
        float magB = TrackPieceRoadWidth + (TrackPieceOuterWidth * multiplier);

        if (!isRootInterval)
        {
            magA = widths.FirstRightWidth + (widths.FirstRightEdge * multiplier);
            magB = widths.SecondRightWidth + (widths.SecondRightEdge * multiplier);
        }

        Vector3 delta2 = p0 - p3;
        Vector3 f0d = Mathf.Sign(Vector3.Dot(-delta2.normalized, transA.forward)) * transA.forward;
        Vector3 f3d = Mathf.Sign(Vector3.Dot(delta2.normalized, transB.forward)) * transB.forward;

        float magF0 = Vector3.Dot(f0d, -delta2) * 0.5f;
        float magF3 = Vector3.Dot(f3d, delta2) * 0.5f;

        Vector3 p1 = p0 + f0d * magF0;
        Vector3 p2 = p3 + f3d * magF3;

        Vector3 ap0 = CurveMaths.Bezier(p0, p1, p2, p3, t);
        Vector3 ap1 = CurveMaths.Bezier(p0, p1, p2, p3, t + 0.001f);
        Vector3 direction = ap1 - ap0;
        if (t == 0f) { direction = transA.forward; }
        if (t == 1f) { direction = transB.forward; }

        Quaternion rotation = direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction.normalized, Vector3.Slerp(transA.up, transB.up, t));

        Vector3 localRight = rotation * Vector3.right;

        Vector3 AB = localRight * Mathf.Lerp(magA, magB, t);

        transforms[i + (intervals * rail)].Position = ap0 + AB;
        transforms[i + (intervals * rail)].Rotation = rotation;
    }
}
