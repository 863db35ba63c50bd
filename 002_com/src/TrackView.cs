/*
 * Builds the track mesh for a spline map by instantiating TrackPiece prefabs along every
 * connection and bending each onto its share of the curve. In the editor, setting Regenerate makes
 * Start or Update run GenerateTrack. That clears or creates the graphics root, places the pieces,
 * may disable colliders, merges meshes by material and raises eventOnRegenerated. In play mode,
 * Start applies GameFeatures switches that hide renderers, animators or the ribbon. Context-menu
 * commands push points outward, clear their roll or bank them toward the next point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SplineMapView))]
[ExecuteInEditMode]
public class TrackView : MonoBehaviour
{
    /// <summary>
    /// Named list of piece prefabs, matched against a source point's TrackPrefabSetting and
    /// repeated along the connection.
    /// </summary>
    [Serializable]
    public class TrackPrefabSetting
    {
        public string Name;
        public TrackPiece[] Loop;
    }
    /// <summary>
    /// Pieces per connection when the source point doesn't give a positive Intervals count.
    /// </summary>
    public int TrackInterval = 1;
    public bool CombineMesh = true;
    /// <summary>
    /// Distance in units that Grow adds to each point's distance from the centre of all points.
    /// </summary>
    public int GrowSize = 5;

    public event Action eventOnRegenerated;

    /// <summary>
    /// Roll in degrees applied at full bank. BankMaxLimit is the yaw difference that reaches full
    /// bank.
    /// </summary>
    public float BankAngle = 15.0f;
    public float BankMinLimit = 40.0f;
    public float BankMaxLimit = 70.0f;

    public SplinePointView StartNode;
    public SplinePointView EndNode;

    public SplineMapView SplineMap;
    public GameObject TrackGraphicsRoot;

    /// <summary>
    /// Edit-mode request flag. GenerateTrack returns at once unless it is still set, so callers
    /// clear it only after the build.
    /// </summary>
    public bool Regenerate = false;

    public List<TrackPrefabSetting> TrackPrefabSettings;

    void Start()
    {
        if (Application.isPlaying == false)
        {
            if (Regenerate)
            {
                GenerateTrack();
                Regenerate = false;
            }
        }

        if (GameFeatures.Instance.Display_Enviroment == false
          && Application.isPlaying)
        {
            // Only renderers whose root transform is this object's transform stay enabled.
            var showRendererCache = transform;
            var renderers = FindObjectsOfType<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].transform.root != showRendererCache)
                {
                    renderers[i].enabled = false;
                }
            }
        }

        if (GameFeatures.Instance.Display_EnviromentAnimations == false
          && Application.isPlaying)
        {
            // Animators stay enabled only under the root of the RootUI object.
            var enableOnly = RootUI.Instance.transform.root;
            foreach (var o in FindObjectsOfType<Animator>())
            {
                if (o.transform.root != enableOnly)
                {
                    o.enabled = false;
                }
            }
        }

        if (GameFeatures.Instance.Display_TrackRibbon == false && Application.isPlaying)
        {
            gameObject.DisableRenderers();
        }

        if (SplineMap == null)
        {
            SplineMap = GetComponent<SplineMapView>();
        }

        // Both nodes default to the first spline point when unset.
        if (StartNode == null
          && SplineMap.Points.Length > 0)
            StartNode = SplineMap.Points[0];

        if (EndNode == null
          && SplineMap.Points.Length > 0)
            EndNode = SplineMap.Points[0];
    }

    /// <summary>
    /// Groups every submesh under TrackGraphicsRoot by material and creates one object per
    /// material. Each object holds the merged mesh, a renderer and a MeshCollider on the TRACK
    /// layer. Submeshes without a matching material slot are skipped.
    /// </summary>
    private void MeshCombiner()
    {
        MeshFilter[] meshFilters = TrackGraphicsRoot.GetComponentsInChildren<MeshFilter>();

        var materialToCombineInstance = new Dictionary<Material, List<CombineInstance>>();

        for (int index = 0; index < meshFilters.Length; ++index)
        {
            Renderer renderer = meshFilters[index].GetComponent<Renderer>();
            for (int subMeshIndex = 0; subMeshIndex < meshFilters[index].sharedMesh.subMeshCount; ++subMeshIndex)
            {
                if (subMeshIndex >= renderer.sharedMaterials.Length)
                    continue;

                Material material = renderer.sharedMaterials[subMeshIndex];
                if (!materialToCombineInstance.ContainsKey(material))
                    materialToCombineInstance[material] = new List<CombineInstance>();

                var combineInstanceArrays = materialToCombineInstance[material];
                combineInstanceArrays.Add(new CombineInstance
                {
                    mesh = meshFilters[index].sharedMesh,
                    subMeshIndex = subMeshIndex,
                    transform = meshFilters[index].transform.localToWorldMatrix
                });
            }
        }

        foreach (var material in materialToCombineInstance.Keys)
        {
            var combineInstanceArrays = materialToCombineInstance[material];
            var go = new GameObject(material.name);
            var meshRenderer = go.AddComponent<MeshRenderer>();
            var meshFilter = go.AddComponent<MeshFilter>();
            var collider = go.AddComponent<MeshCollider>();
            var mesh = new Mesh();
            mesh.CombineMeshes(combineInstanceArrays.ToArray(), true, true);
            meshFilter.sharedMesh = mesh;

            meshRenderer.sharedMaterial = material;
            collider.sharedMesh = mesh;
            go.layer = LayerMask.NameToLayer("TRACK");
            // The world matrices bake each piece's placement into the merged vertices, so the new
            // object must stay at the world origin. Parenting with worldPositionStays keeps it
            // there.
            go.transform.SetParent(TrackGraphicsRoot.transform, true);
        }

        // The TrackPiece objects that held the source meshes are then destroyed. The null test
        // covers filters already destroyed along with an earlier filter's piece.
        ArrayUtils.ForEach(meshFilters, s =>
        {
            TrackPiece parent = s ? s.gameObject.GetComponentInParents<TrackPiece>(true) : null;
            if (parent)
            {
                DestroyImmediate(parent.gameObject);
            }
        });
    }

    [ContextMenu("Grow")]
    void EditorGrow()
    {
        Bounds bounds = new Bounds();
        bounds.center = SplineMap.Points[0].transform.position;
        bounds.extents = Vector3.zero;
        for (int a = 1; a < SplineMap.Points.Length; ++a)
        {
            bounds.Encapsulate(SplineMap.Points[a].transform.position);
        }

        var center = bounds.center;
        for (int a = 0; a < SplineMap.Points.Length; ++a)
        {
            SplinePointView point = SplineMap.Points[a];

            var delta = point.transform.position - center;
            float mag = delta.magnitude + GrowSize;
            delta = delta.normalized * mag;

            point.transform.position = center + delta;
        }
    }

    [ContextMenu("Clear Bank")]
    void EditorClearBank()
    {
        for (int a = 0; a < SplineMap.Points.Length; ++a)
        {
            SplinePointView point = SplineMap.Points[a];
            var euler = point.transform.rotation.eulerAngles;
            euler.z = 0f;
            point.transform.rotation = Quaternion.Euler(euler);
        }
    }

    [ContextMenu("Bank")]
    void EditorBank()
    {
        for (int a = 0; a < SplineMap.Points.Length; ++a)
        {
            SplinePointView point = SplineMap.Points[a];
            SplinePointView nextPoint = point.NextMain.Destination;
            var euler = point.transform.rotation.eulerAngles;
            float delta = Mathf.DeltaAngle(euler.y, nextPoint.transform.rotation.eulerAngles.y);
            euler = point.transform.rotation.eulerAngles;
            euler.z = -Mathf.Clamp(delta / BankMaxLimit, -1f, 1f) * BankAngle;
            point.transform.rotation = Quaternion.Euler(euler);
        }
    }

    void Update()
    {
        // Edit mode only: handles the Regenerate flag and the node defaults the same way Start
        // does.
        if (Application.isPlaying == false)
        {
            if (Regenerate)
            {
                GenerateTrack();
                Regenerate = false;
            }

            if (StartNode == null
              && SplineMap.Points.Length > 0)
                StartNode = SplineMap.Points[0];

            if (EndNode == null
              && SplineMap.Points.Length > 0)
                EndNode = SplineMap.Points[0];
        }
    }

    void GenerateTrack()
    {
        if (Regenerate == false)
            return;

        // Existing output is removed so that a rebuild doesn't stack new pieces on old ones.
        if (TrackGraphicsRoot != null)
            TrackGraphicsRoot.DestroyImmediateChildren();
        else
        {
            TrackGraphicsRoot = new GameObject("Graphics Root");
            TrackGraphicsRoot.transform.SetParent(transform);
        }

        for (int connectionIndex = 0; connectionIndex < SplineMap.Connections.Count; ++connectionIndex)
        {
            SplineConnectionView connection = SplineMap.Connections[connectionIndex];

            Debug.Log("Generating track for connection " + connection.Source.gameObject + " to " + connection.Destination.gameObject);

            // Settings are matched by name. A source without a match gets no pieces, only a
            // warning.
            TrackPrefabSetting settings = TrackPrefabSettings.Find(s => s.Name == connection.Source.TrackPrefabSetting);
            if (settings != null)
            {
                var interval = TrackInterval;
                if (connection != null && connection.Source != null && connection.Source.Intervals > 0)
                {
                    interval = connection.Source.Intervals;
                }
                // Each piece covers 1 / interval of the curve, so with 4 pieces, piece b starts at
                // b * 0.25.
                float each = 1f / interval;

                int index = 0;
                for (int b = 0; b < interval; ++b)
                {
                    // Prefabs repeat through Loop: with 4 pieces and 3 entries, the pieces use
                    // entries 0, 1, 2, 0.
                    if (index >= settings.Loop.Length)
                    {
                        index = 0;
                    }

                    var trackPiece = settings.Loop[index];
                    index++;
                    // A null entry still uses its slot, so that stretch of the curve gets no
                    // piece.
                    if (trackPiece == null)
                    {
                        continue;
                    }
                    
                    TrackPiece piece = AssetLoader.Instantiate<TrackPiece>(trackPiece);
                    piece.transform.SetParent(TrackGraphicsRoot.transform, false);
                    // Each piece starts at the source point's pose, and SetTrack then bends it
                    // onto its stretch.
                    piece.transform.position = connection.Source.transform.position;
                    piece.transform.rotation = connection.Source.transform.rotation;
                    piece.SetTrack(connection.Source, connection.Destination, b * each, each);
                }
            }
            else
            {
                Debug.LogWarning("Couldn't find track piece with type: " + connection.Source.TrackPrefabSetting + ". If this is a bespoke piece, ignore this.");
            }
        }

        // Disables every collider below this object when track collisions are switched off.
        if (GameFeatures.Instance.Display_TrackCollisions == false)
        {
            var trackColliders = GetComponentsInChildren<Collider>();
            foreach (var trackCollider in trackColliders)
            {
                trackCollider.enabled = false;
            }
        }
        if (CombineMesh)
        {
            MeshCombiner();
        }

        // Raised after every completed build, merged meshes included.
        eventOnRegenerated?.Invoke();
    }
}
