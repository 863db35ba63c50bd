/*
 * Flies an intro camera along the track from the start point over the length of the starting grid,
 * then calls OnComplete and removes this component. Populate must run first: it builds a
 * TrackRunner at the first spline point and places the camera two grid spaces along. Each Update
 * maps elapsed time through timingCurve to a fraction of the grid length and moves the runner by
 * only the part of that distance not yet covered.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class RaceCameraStartGrid : IMonoBehaviour
{
    public GameObject IntroCamera;

    [SerializeField] private float heightOffset = 3f;
    [SerializeField] private float duration = 3f;
    [SerializeField] private AnimationCurve timingCurve;

    private TrackRunner cameraRunner;
    private float totalTravelled;

    private System.Action OnComplete;
    private float time;
    private float distance;

    public void Populate(GameObject IntroCamera, SplineMap spline, TrackTemplate track, System.Action OnComplete, int competitorCount)
    {
        this.OnComplete = OnComplete;
        this.IntroCamera = IntroCamera;

        cameraRunner = new TrackRunner();
        cameraRunner.SetStartPosition(spline.GetFirstPoint(), 0, track, true);

        // Grid length is the spacing times the gaps between karts, so 8 karts at spacing 5 give
        // 35, and one kart or none gives 0.
        distance = track.gridSpacing * Mathf.Max(0, competitorCount - 1);
        this.UpdateCamera(track.gridSpacing * 2);
    }

    public void Update()
    {
        time += Time.deltaTime;

        float t = timingCurve.Evaluate(time / duration);

        // Completion depends on the curve output reaching 1, not on elapsed time passing duration.
        if (t >= 1)
        {
            if (OnComplete != null)
            {
                OnComplete();
            }
            Destroy(this);
        }
        else
        {
            float d = t * distance;
            float delta = d - totalTravelled;

            totalTravelled += delta;

            this.UpdateCamera(-delta);
        }
    }

    public void UpdateCamera(float amount)
    {
        cameraRunner.InitPosition(0, amount, heightOffset);

        Vector3 forward = cameraRunner.GetForward(true);
        // Turning the track's forward direction by 180 degrees makes the camera look back down the
        // grid.
        Vector3 backward = Quaternion.Euler(0, 180, 0) * forward;

        IntroCamera.transform.rotation = Quaternion.LookRotation(backward);
        IntroCamera.transform.position = cameraRunner.GetWorldPosition();
    }
}
