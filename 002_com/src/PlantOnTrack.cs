/*
 * Aligns an object to the track surface under its four wheel markers. Each wheel is raycast down
 * the object's current up axis onto the TRACK layer. When all four rays hit, two triangles of hit
 * points give an averaged normal. The object is rotated to face along the left side and moved
 * along its new up by the average signed distance to the two planes. This runs once at Start, and
 * every frame when EveryFrame is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlantOnTrack : MonoBehaviour
{
    public GameObject FrontLeft;
    public GameObject FrontRight;
    public GameObject RearLeft;
    public GameObject RearRight;
    public bool EveryFrame;

    private Plane planeA;
    private Plane planeB;

    private RaycastHit hitInfo;
    private Ray ray;

    private readonly List<Vector3> _calRotPosCache = new List<Vector3>(4);

    void Start()
    {
        // Any missing wheel disables the component, so Update never runs.
        if (!FrontRight || !FrontLeft || !RearLeft || !RearRight)
        {
            enabled = false;
            return;
        }
        EnsurePlanted();
    }

    void Update()
    {
        if (EveryFrame)
            EnsurePlanted();
    }

    void EnsurePlanted()
    {
        var initialUp = (transform.rotation * Vector3.up);

        _calRotPosCache.Clear();
        AddPoint(_calRotPosCache, FrontLeft, initialUp);
        AddPoint(_calRotPosCache, FrontRight, initialUp);
        AddPoint(_calRotPosCache, RearLeft, initialUp);
        AddPoint(_calRotPosCache, RearRight, initialUp);
        // If any wheel misses the track, fewer than four points exist and the transform is left
        // unchanged this time.
        if (_calRotPosCache.Count >= 4)
        {
            planeA.Set3Points(_calRotPosCache[0], _calRotPosCache[1], _calRotPosCache[2]);
            planeB.Set3Points(_calRotPosCache[1], _calRotPosCache[3], _calRotPosCache[2]);

            var distA = planeA.GetDistanceToPoint(transform.position);
            var distB = planeB.GetDistanceToPoint(transform.position);

            // The negated mean of the signed distances moves the object onto the average plane.
            // For example, distances 0.3 and 0.5 give an adjust of -0.4 along up.
            float adjust = -(distA + distB) / 2f;

            var normal = (planeA.normal + planeB.normal).normalized;

            // With four hits, index 0 is front-left and index 2 is rear-left, so this points from
            // rear to front along the left wheels.
            Vector3 forward = (_calRotPosCache[0] - _calRotPosCache[2]).normalized;
            transform.rotation = Quaternion.LookRotation(forward, normal);
            transform.transform.position += transform.transform.up * adjust;
        }
    }

    private void AddPoint(List<Vector3> points, GameObject wheel, Vector3 initialUp)
    {
        if (wheel != null)
        {
            Vector3 wheelPos = wheel.transform.position;

            // The ray starts 5 units above the wheel and reaches 40 units, so it finds track up to
            // 35 units below the wheel.
            ray.origin = wheelPos + initialUp * 5.0f;
            ray.direction = -initialUp;
            if (Physics.Raycast(ray, out hitInfo, 40.0f, LayerMask.GetMask("TRACK")))
                points.Add(hitInfo.point);
        }
    }
}
