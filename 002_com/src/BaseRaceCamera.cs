using com.torvinex.orca;
using com.torvinex.orca.config;
using UnityEngine;

/// <summary>
/// Chase camera of a race: after each frame it eases to a place behind and above its target kart
/// and looks at it. It carries the track's world particles with it.
/// </summary>
public class BaseRaceCamera : MonoBehaviour
{
    public Camera Cam;
    public float Distance = 6f;
    public float Height = 2.5f;
    public float FollowSpeed = 8f;

    private KartView target;

    void Awake()
    {
        if (Cam == null)
        {
            Cam = GetComponentInChildren<Camera>();
        }
    }

    public void SetTargetKart(KartView kart)
    {
        target = kart;
        if (target != null)
        {
            transform.position = GoalPosition();
            transform.LookAt(target.transform);
        }
    }

    public KartView GetTargetKart()
    {
        return target;
    }

    public void AddVFX(TrackTemplate track)
    {
        if (track != null && WorldView.Current != null)
        {
            WorldView.Current.SpawnVfx(track.worldParticle, gameObject);
        }
    }

    /// <summary>
    /// Jumps straight to the kart, which moved on while the game was paused.
    /// </summary>
    public void HandleReturnFromPause(float timePaused)
    {
        SetTargetKart(target);
    }

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        transform.position = Vector3.Lerp(transform.position, GoalPosition(), Mathf.Clamp01(FollowSpeed * Time.deltaTime));
        transform.LookAt(target.transform);
    }

    private Vector3 GoalPosition()
    {
        Transform kart = target.transform;
        return kart.position - kart.forward * Distance + kart.up * Height;
    }
}
