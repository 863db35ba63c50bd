/*
 * Turns player input into throttle, steer and fire flags, accepted only during pre-race sync,
 * countdown and mid-race. With the button-steering feature on, steer is rebuilt each tick from how
 * long each turn button has been held, scaled by a speed curve; otherwise SetInput writes it
 * directly. When AiControl or the setup asks for it, an inner AiPlayerKartController overwrites
 * all three inputs each tick. The controller also reports pitch input relative to the start of a
 * big jump.
 */
using com.torvinex.orca.model;
using UnityEngine;

public class LocalPlayerKartController : LocalKartController
{
    /// <summary>
    /// Static, so setting it switches every local player controller to AI at once.
    /// </summary>
    public static bool AiControl = false;

    private bool TurnLeftPressed = false;
    private bool TurnRightPressed = false;
    private float TurnLeftPressedDuration = 0;
    private float TurnRightPressedDuration = 0;

    private AiPlayerKartController aiController = null;

    public Vector2 rawInput = Vector2.zero;

    public LocalPlayerKartController()
    {
    }

    /// <summary>
    /// Under button steering the direction is ignored, because UpdateSteering builds steer from the
    /// turn buttons instead.
    /// </summary>
    public void SetInput(short dir, Vector2 rawInput)
    {
        if (world.State == KartWorldState.PreRaceSync || world.State == KartWorldState.RaceCountdown || world.State == KartWorldState.MidRace)
        {
            if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ButtonSteeringControl))
            {
                this.steer = dir;
            }
            this.rawInput = rawInput;
        }
    }

    public void Accelerate(bool throttlePressed)
    {
        if (world.State == KartWorldState.PreRaceSync || world.State == KartWorldState.RaceCountdown || world.State == KartWorldState.MidRace)
        {
            this.throttle = throttlePressed ? (short)5000 : (short)0;
        }
    }

    public void FireWeapon()
    {
        if (world.State == KartWorldState.PreRaceSync || world.State == KartWorldState.RaceCountdown || world.State == KartWorldState.MidRace)
        {
            this.firedWeapon = true;
        }
    }

    public void TurnLeft()
    {
        TurnLeftPressed = true;
    }

    public void TurnRight()
    {
        TurnRightPressed = true;
    }

    private float GetSteeringSpeedSensitivity(com.torvinex.orca.config.HandlingTemplate handling)
    {
        var to = handling.speedSensitivity;
        // Without a curve, sensitivity is 1; otherwise the curve is sampled at the kart's
        // normalized speed.
        if (to == null) return 1.0f;
        AnimationCurve speedSensitivityCurve = to.ToCurve();
        // Speed is from 0 to 1, sampleing the curve will give the speedSensitive value
        var speed = kart.GetNormalizedSpeed();
        float evaluate = speedSensitivityCurve.Evaluate(speed);

        return evaluate;
    }

    private void ApplySteeringDecay(com.torvinex.orca.config.HandlingTemplate handling)
    {
        var to = handling.steeringDecay;
        if (to == null) return;
        AnimationCurve steerDecayCurve = to.ToCurve();

        // Steer moves toward zero by the curve value times 5000 without crossing it: steer 3000
        // gives 0.6, and a curve value of 0.2 leaves 2000.
        float steerNorm = Mathf.Abs(steer / 5000f);

        float evaluate = steerDecayCurve.Evaluate(steerNorm);
        // Decay the kart if needed
        {
            if (steer > 0)
            {
                steer -= (short)Mathf.Abs(evaluate * 5000);
                steer = (short)Mathf.Max(0, steer);
            }
            else if (steer < 0)
            {
                steer += (short)Mathf.Abs(evaluate * 5000);
                steer = (short)Mathf.Min(0, steer);
            }
        }
    }

    /// <summary>
    /// The hold timer rises while the button is pressed and decays at inputDecayRate otherwise,
    /// staying between 0 and the curve's last key time. While drifting, a timer at or above
    /// driftDecayPause decays no lower than that pause. The pressed flag resets every call, so
    /// TurnLeft or TurnRight must be called each frame the button is held.
    /// </summary>
    private float GetButtonSteeringInput(com.torvinex.orca.config.HandlingTemplate handling, ref bool pressed, ref float timer)
    {
        var to = handling.buttonHeldSteeringDuration;
        if (to == null) return 0;

        AnimationCurve curve = to.ToCurve();
        float maxTime = curve[curve.length - 1].time;
        // Timer for pressed duration
        if (pressed)
        {
            timer += Time.unscaledDeltaTime;
        }
        else if (kart.IsDrifting() && timer >= handling.driftDecayPause)
        {
            timer -= Time.unscaledDeltaTime * handling.inputDecayRate;
            timer = Mathf.Max(timer, handling.driftDecayPause);
        }
        else
        {
            timer -= Time.unscaledDeltaTime * handling.inputDecayRate;
        }
        timer = Mathf.Clamp(timer, 0, maxTime);
        // Reset the pressed flag as it is set on the next button press
        pressed = false;

        float evaluate = curve.Evaluate(timer);
        return evaluate;
    }

    /// <summary>
    /// Opposite inputs cancel: left 0.6, right 0 and sensitivity 0.5 give 1500, clamped to ±5000.
    /// </summary>
    private void ApplySteeringFromInput(com.torvinex.orca.config.HandlingTemplate handling, float leftInput, float rightInput, float speedSensitivity)
    {
        float tempSteeringInput = (leftInput - rightInput) * speedSensitivity;
        float tempSteering = 5000 * tempSteeringInput;
        steer = (short)Mathf.Clamp(tempSteering, -5000, 5000);
    }

    private void UpdateSteering(KartEntity kart)
    {
        // Button steering runs only with the feature flag on, using the kart's buttonHandling
        // template when it has one.
        if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ButtonSteeringControl)) return;
        // Choose between kart buttonHandling or handling.
        var handling = kart.Template.buttonHandling != null ? kart.Template.buttonHandling : kart.Template.handling;

        // Decay the steering 
        ApplySteeringDecay(handling);

        float speedSensitivity = GetSteeringSpeedSensitivity(handling);

        // Calculate left and right input
        float leftInput = GetButtonSteeringInput(handling, ref TurnLeftPressed, ref TurnLeftPressedDuration);
        float rightInput = GetButtonSteeringInput(handling, ref TurnRightPressed, ref TurnRightPressedDuration);
        // Apply steering
        ApplySteeringFromInput(handling, leftInput, rightInput, speedSensitivity);
    }

    public override void ApplyToKart(KartEntity kart, float deltaTime)
    {
        UpdateSteering(kart);

        // The AI path runs after UpdateSteering and replaces throttle, steer and fire flag; its
        // controller is created on first use and then kept.
        if (AiControl || world.Setup.AiPlayerController)
        {
            if (aiController == null)
            {
                aiController = new AiPlayerKartController();
                aiController.Init(world, kart);
            }
            aiController.CalculateInputsForKart(kart);
            throttle = aiController.GetThrottle();
            steer = aiController.GetSteer();
            firedWeapon = aiController.GetFiredWeapon();
        }

        // During a big jump, pitch is the raw vertical input relative to its value when the jump
        // began, clamped to ±1. The first jumping tick only records that start value, and pitch is
        // 0 outside jumps.
        if (kart.GetHandling().IsBigJumping())
        {
            if (wasJumping)
                kart.VisualInputPitch = Mathf.Clamp(rawInput.y - startingPitch, -1, 1);
            else
            {
                wasJumping = true;
                startingPitch = rawInput.y;
            }
        }
        else
        {
            wasJumping = false;
            kart.VisualInputPitch = 0;
        }

        // The base runs last, so the kart receives the final inputs, including any AI overrides.
        base.ApplyToKart(kart, deltaTime);
    }

    bool wasJumping = false;
    float startingPitch = 0f;

    public override void DrawDebug(KartEntity kart)
    {
        base.DrawDebug(kart);

        // Only the static AiControl flag enables the inner controller's debug drawing.
        if (AiControl && aiController != null)
        {
            aiController.DrawDebug(kart);
        }
    }
}
