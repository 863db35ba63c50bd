/*
 * Shows an on-screen steering wheel that turns with the focused kart's steering input. One
 * instance is held in the static SteeringWheel property: EnableRaceSteeringWheel loads and
 * instantiates the configured prefab when the wheel feature flag is on, then gives it the kart;
 * ScaleUp pulses it, and Destroy removes it and clears the reference. Each frame, Update sets the
 * z rotation from steering input and adds a looping wobble while the kart drifts, rewinding it
 * smoothly when drifting stops.
 */
using UnityEngine;
using DG.Tweening;

public class RaceHudSteeringWheel : MonoBehaviour
{
    [SerializeField] private float MaxDriftAddition = 2f;
    [SerializeField] private float DriftTweenTime   = 0.25f;
    [SerializeField] private float OnPressScale     = 1.1f;
    [SerializeField] private float OnPressScaleTime = 0.1f;

    [SerializeField] private LoopType ScaleLoopType = LoopType.Yoyo;
    [SerializeField] private int ScaleLoopCount     = 2;
    [SerializeField] private Ease ScaleEaseType     = Ease.InOutElastic;

    /// <summary>
    /// Assigned only by CreateSteeringWheel and cleared by Destroy, so no second wheel is created
    /// while it stays set.
    /// </summary>
    public static RaceHudSteeringWheel SteeringWheel { get; private set; }

    private KartEntity FocusKart;
    private Vector3 Euler;
    private float DriftRotation;
    private Tween DriftTween;

    void Start()
    {
        var scale = Config.Shared.Settings.SteeringWheel.scale;
        transform.localScale = new Vector3(scale, scale, scale);
        // Base rotation captured once; Update replaces only z on a copy each frame.
        Euler = transform.eulerAngles;
    }

    void Update()
    {
        if (FocusKart == null)
            return;

        var targetRotation = FocusKart.GetSteerInputDirection() * Config.Shared.Settings.SteeringWheel.rotationMultiplier;

        Vector3 euler = Euler;
        // Steering input times the multiplier, negated; input 0.5 with multiplier 90 gives z =
        // -45.
        euler.z = -targetRotation;

        if (FocusKart.IsDrifting() && DriftTween == null)
        {
            // The wobble's side follows the steering sign when drifting starts, with zero counting
            // as positive, and it loops between 0 and MaxDriftAddition until drifting ends.
            float sign = Mathf.Sign(targetRotation);
            DriftTween = DOTween.To(v => DriftRotation = v, 0f, MaxDriftAddition * sign, DriftTweenTime).SetLoops(-1, LoopType.Yoyo);
        }
        
        if (!FocusKart.IsDrifting() && DriftTween != null)
        {
            // Held in a local so the rewind callback kills this tween even though DriftTween is
            // cleared at once, which lets a new drift start its own tween.
            Tween rewindingTween = DriftTween;
            rewindingTween.SmoothRewind();
            rewindingTween.OnRewind(() => 
            { 
                rewindingTween.Kill();
            });
            DriftTween = null;
        }

        // DriftRotation returns toward 0 during the rewind, so the offset fades out instead of
        // jumping.
        euler.z += DriftRotation;
        transform.rotation = Quaternion.Euler(euler);
    }

    public static void ScaleUp()
    {
        if (SteeringWheel != null)
        {
            // Scales uniformly to OnPressScale; with the default two yoyo loops it grows and then
            // returns.
            var scaleTween = SteeringWheel.transform.DOScale(SteeringWheel.OnPressScale, SteeringWheel.OnPressScaleTime);
            scaleTween.SetLoops(SteeringWheel.ScaleLoopCount, SteeringWheel.ScaleLoopType);
            scaleTween.SetEase(SteeringWheel.ScaleEaseType);
        }
    }

    public static void Destroy()
    {
        if (SteeringWheel != null)
        {
            // The call with an argument resolves to Unity's Object.Destroy, not to this static
            // method.
            Destroy(SteeringWheel.gameObject);
            SteeringWheel = null;
        }
    }

    public static void EnableRaceSteeringWheel(KartEntity kart)
    {
        // Does nothing when the feature flag is off; otherwise creates the wheel if needed and
        // hands it the kart.
        if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WheelSteeringControl))
        {
            CreateSteeringWheel();
            if (SteeringWheel != null)
            {
                SteeringWheel.Initialise(kart);
            }
        }
    }

    private static void CreateSteeringWheel()
    {
        if (SteeringWheel == null && Config.Shared.Settings.SteeringWheel != null)
        {
            GameObject wheelPrefab = AssetLoader.GetInstance().Load(Config.Shared.Settings.SteeringWheel.steeringWheel) as GameObject;
            if (wheelPrefab != null)
            {
                GameObject steeringWheel = AssetLoader.Instantiate(wheelPrefab);
                // The component may sit on a child of the prefab root; Initialise then resets that
                // parent's local transform.
                SteeringWheel = steeringWheel.GetComponentInChildren<RaceHudSteeringWheel>();
            }
        }
    }

    private void Initialise(KartEntity kart)
    {
        // Requires a parent transform, which is reset to zero offset and no rotation.
        transform.parent.localPosition = Vector3.zero;
        transform.parent.localRotation = Quaternion.identity;

        FocusKart = kart;
    }
}
