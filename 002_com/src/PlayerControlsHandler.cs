/*
 * Turns one tracked touch, or the mouse while forcePressed is set, into steering, drag,
 * acceleration and weapon input for the local kart each frame. Awake creates the InputDetector and
 * reads the force-touch settings. SetPlayerController must then supply the kart, the steering
 * curve and the pixel-to-inch factor that SteerAmount relies on. Update polls input and tracks
 * press and release, with a grace period so a finger lifted briefly resumes the same drag. It then
 * pushes the result to the player. hadNewTouch marks frames with a fresh press and drives the
 * wheel scale-up and weapon firing.
 */
using UnityEngine;

public class PlayerControlsHandler : MonoBehaviour
{
    /// <summary>
    /// Seconds of release, summed from Time.deltaTime, before isPressed drops.
    /// </summary>
    private const float gracePeriod = 0.5f;

    private LocalPlayerKartController player;

    /// <summary>
    /// isActuallyPressed follows the finger itself, while isPressed stays true through the grace
    /// period after a release.
    /// </summary>
    private bool isActuallyPressed;
    private bool isPressed;

    private Vector2 lastPosition;
    private Vector2 downPosition;

    private float timeSincePressed;
    private Vector2 upPosition;

    private AnimationCurve steerCurve;

    private bool hadNewTouch;
    private bool forcePressed;

    private InputDetector inputDetector;
    private InputDetector.TouchState touch;

    public KartWorld world;


    private bool forceTouchEnabled = false;

    private float screenDpiMulti = 0.01f;
    private float forceTouchPressure = 10f;


    private void Awake()
    {
        inputDetector = new InputDetector();
        inputDetector.TouchStarted += TouchStarted;

        if (Config.Shared.Settings != null && Config.Shared.Settings.Controls != null)
        {
            forceTouchPressure = Config.Shared.Settings.Controls.forceTouchThreshold;
        }
        forceTouchEnabled = DeviceSettings.ForceTouchEnabled;
    }

    private void TouchStarted(InputDetector.TouchState t)
    {
        // Only a touch that starts while none is tracked, or the tracked one has ended, replaces
        // it; every start still sets hadNewTouch.
        if (touch == null || touch.IsEnded)
        {
            touch = t;
        }
        hadNewTouch = true;
    }

    private void Update()
    {


        // Cleared each frame before input is polled, so it is true only for frames where something
        // below or TouchStarted sets it.
        hadNewTouch = false;

        inputDetector.UpdateInput();

        var shouldBePressed = touch != null && !touch.IsEnded;

        if (shouldBePressed || forcePressed)
        {
            lastPosition = !shouldBePressed ? (Vector2)Input.mousePosition : touch.Last;

            if (!isPressed)
            {
                downPosition = lastPosition;
                hadNewTouch = true;
            }
            else if (!isActuallyPressed)
            {
                // A re-press within the grace period shifts the anchor so the drag offset equals
                // the one at release. For example, down (100,0), up (160,0) and a new touch at
                // (300,0) give down 240, so the offset is again 60.
                downPosition -= upPosition - lastPosition;
                hadNewTouch = true;
            }

            isPressed = true;
            isActuallyPressed = true;
            timeSincePressed = 0f;
        }
        else
        {
            timeSincePressed += Time.deltaTime;

            // Leaving the MidRace state drops the press at once instead of waiting out the grace
            // period.
            if (timeSincePressed >= gracePeriod || (world != null && world.State != KartWorldState.MidRace))
            {
                isPressed = false;
            }

            if (isActuallyPressed)
            {
                upPosition = lastPosition;
                isActuallyPressed = false;
            }
        }

        // With force touch enabled, pressure above the configured threshold counts as a new touch,
        // which can fire the weapon or scale the wheel.
        if(!hadNewTouch && inputDetector.GetTouchPressure() > forceTouchPressure && forceTouchEnabled)
        {
            hadNewTouch = true;
        }
        
        if (player != null)
        {
            


            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WheelSteeringControl) && isPressed && hadNewTouch)
            {
                    RaceHudSteeringWheel.ScaleUp();
            }
                        
            // The second argument is the drag offset in inches: pixels times 1/dpi.
            player.SetInput(SteerAmount(), (this.lastPosition - this.downPosition) * this.screenDpiMulti);

            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ButtonSteeringControl))
            {
                  player.Accelerate(true);
            }
            else
            {
                  player.Accelerate(IsPressed());
            }
            
            
            if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WeaponFireButton) && hadNewTouch)
            {
                  player.FireWeapon();
            }

        }
    }

    public bool IsPressed()
    {
        return isPressed || forcePressed;
    }

    public short SteerAmount()
    {
        var amt = lastPosition - downPosition;
        // Horizontal drag converted to inches and scaled by sensitivity; the curve gets its
        // magnitude and the sign is restored afterwards.
        var adjusted = amt.x * screenDpiMulti * GameFeatures.Instance.Control_Sensitivity;
        float steer = steerCurve.Evaluate(Mathf.Abs(adjusted));

        if (adjusted < 0) steer = -steer;

        steer = Mathf.Clamp(steer, -1f, 1f);

        if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.UninvertSteering)
            || FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WheelSteeringControl)
            || FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ButtonSteeringControl))
        {
            steer *= -1f;
        }

        // A clamped steer of -1..1 maps to -5000..5000; for example, 0.4 becomes 2000.
        return (short)(steer * 5000f);
    }



    public void SetPlayerController(LocalPlayerKartController player)
    {
        this.player = player;

        // steerCurve is assigned only here and only when the config has steerPerInch; SteerAmount
        // reads it every frame once a player is set.
        if (Config.Shared.Settings.Controls != null && Config.Shared.Settings.Controls.steerPerInch != null)
        {
            steerCurve = Config.Shared.Settings.Controls.steerPerInch.ToCurve();
        }

        var dpi = Screen.dpi;

        if (dpi <= 0)
        {
            dpi = Screen.width / 4f; //for non 4x3 resolution fallback
        }

        var origWidth = TorviNex.Graphics.ResolutionQualityModule.OriginalResolution.x;

        // Scales the dpi by the ratio of current to original width. For example, dpi 400 at width
        // 1080 with original width 1440 gives 300, so screenDpiMulti is 1/300.
        if (origWidth > 0)
            dpi *= Screen.width / ((float)origWidth);

        screenDpiMulti = 1 / dpi;
    }

}
