/*
 * Builds and animates the on-screen model of one race kart from a KartEntity. Create loads the
 * skin or template prefab, makes sure it has this component and calls Init. Init wires materials,
 * the steering arrow, the driver character, pooled VFX toggles, ground-ray anchors, engine sound
 * and entity event handlers. After that, Update runs DoUpdate each frame. DoUpdate reads the
 * entity's speed, steering, drift, boost, jump and surface state, then moves and tilts the
 * transforms, spins the wheels, swaps the held weapon, toggles VFX and sets parameters on both the
 * kart and driver animators. Entity events come in through HandleKartViewAction and
 * HandleKartReturnFromFallOff, and HandleReturnFromPause snaps the model back into place after a
 * pause.
 */
using TorviNex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.orca;

/**
 * Base class for all Kart views. This class supports basic animations.
 */
public class KartView : MonoBehaviour
{
    /// <summary>
    /// Material choice for SetEffect. Each value maps to one of the three per-kart materials
    /// prepared in SetupMaterials.
    /// </summary>
    public enum Effect
    {
        Default,
        Damage,
        Rainbow,
    }

    /// <summary>
    /// Engine sound event. Init starts it only for player-controlled karts, and DoUpdate drives its
    /// RPM parameter.
    /// </summary>
    private const string ENGINE_SOUND_NAME = "kart_engine_1";
    private const string ENGINE_RPM_PARAM = "RPM";

    /// <summary>
    /// View template id that InitFieldsFromView looks up in pro mode to replace the kart's own turn
    /// and wheel tuning.
    /// </summary>
    private const string PRO_VIEW = "pro-view";

    /// <summary>
    /// Seconds that must have passed both since the last race position change and since the race
    /// started before an overtake or gotOvertaken animation can fire.
    /// </summary>
    private const float DELAY_BEFORE_POSITION_CHANGE_ANIMATION = 5f;

    /// <summary>
    /// Raised at the end of HandleKartViewAction, after the view has applied the event's VFX,
    /// animation, sound and shield cooldown, with the same template.
    /// </summary>
    public System.Action<com.torvinex.orca.config.KartViewEventTemplate> DoViewAction;
    /// <summary>
    /// Invoked only after HandleKartReturnFromFallOff has re-seated the model on the ground.
    /// </summary>
    public System.Action OnFallOffReturnAction;

    /// <summary>
    /// Hashed once so UpdateAnimation can set the same parameters on the kart and driver animators
    /// each frame without string lookups.
    /// </summary>
    private static readonly int ID_normalizedSpeed = Animator.StringToHash("normalizedSpeed");
    private static readonly int ID_steer = Animator.StringToHash("steer");
    private static readonly int ID_acceleration = Animator.StringToHash("acceleration");
    private static readonly int ID_lateralPos = Animator.StringToHash("lateralPos");
    private static readonly int ID_drifting = Animator.StringToHash("drifting");
    private static readonly int ID_skiddingOnSpot = Animator.StringToHash("skiddingOnSpot");
    private static readonly int ID_jumping = Animator.StringToHash("jumping");
    private static readonly int ID_distanceToLand = Animator.StringToHash("distanceToLand");
    private static readonly int ID_smallJumpInAir = Animator.StringToHash("smallJumpInAir");
    private static readonly int ID_smallJumpLand = Animator.StringToHash("smallJumpLand");
    private static readonly int ID_rainbow = Animator.StringToHash("rainbowing");

    /// <summary>
    /// Entity this view mirrors. Init sets it, and until then Update returns at once.
    /// </summary>
    public KartEntity Kart { get; private set; }
    public Animator KartAnimator;
    public GameObject KartParent;
    public GameObject KartModel;
    public GameObject FrontLeftWheel;
    public GameObject FrontRightWheel;
    public GameObject RearLeftWheel;
    public GameObject RearRightWheel;
    public GameObject LeftExhaust;
    public GameObject RightExhaust;

    /// <summary>
    /// Rear wheel bones carry the wheel boost, skid and track surface effects. Builders skip a side
    /// whose bone is missing.
    /// </summary>
    public GameObject RearLeftWheelBone;
    public GameObject RearRightWheelBone;
    public GameObject ChassisBone;
  
    public GameObject WeaponHolder;
    public GameObject DriverParent;
    public GameObject Shadow;

    /// <summary>
    /// Template materials. SetupMaterials clones them, so tinting the clones leaves these assets
    /// untouched.
    /// </summary>
    public Material DamageHitMaterial;
    public Material RainbowPerkMaterial;

    /// <summary>
    /// Reused buffer for up to four ground hit points, cleared on each CalculateRotationFromGround
    /// call so no list is allocated per frame.
    /// </summary>
    private readonly List<Vector3> _calRotPosCache = new List<Vector3>(4);

    /// <summary>
    /// Per-kart material instances that SetEffect assigns. DefaultMaterial is the renderer's own
    /// instance taken in SetupMaterials.
    /// </summary>
    Material _DamageHitMaterial;
    Material _RainbowPerkMaterial;
    Material DefaultMaterial;
    SkinnedMeshRenderer _KartRenderer;

    /// <summary>
    /// Finds the first SkinnedMeshRenderer in the children on first use and caches it. While none
    /// exists, every access searches again.
    /// </summary>
    SkinnedMeshRenderer KartRenderer
    {
        get
        {
            if (_KartRenderer == null)
            {
                _KartRenderer = this.GetComponentInChildren<SkinnedMeshRenderer>();
            }
            return _KartRenderer;
        }
    }


    /// <summary>
    /// Object currently attached to WeaponHolder and the template it was built from. UpdateWeapons
    /// rebuilds only when the usable weapon reference changes.
    /// </summary>
    private GameObject heldWeapon;
    private com.torvinex.orca.config.WeaponTemplate lastWeapon;

    /// <summary>
    /// Speed from the previous DoUpdate. It feeds the acceleration estimate and the wheel spin.
    /// </summary>
    private float lastSpeed;
    private float steerBlend;
    private float steerBlendSpeed;
    private float speedBlend;
    private float speedBlendSpeed;
    /// <summary>
    /// Visual yaw in degrees applied to KartParent. DoUpdate moves it toward steer input times the
    /// current multiplier, limited to angleSpeed degrees per second.
    /// </summary>
    private float angleOffset;
    /// <summary>
    /// Previous frame's drift and boost flags, so their sounds are posted only when the state
    /// flips.
    /// </summary>
    private bool wasDrifting;
    private bool wasBoosting;

    /// <summary>
    /// Smoothed local rotation of KartParent combining the yaw offset and the input pitch.
    /// </summary>
    private Quaternion currentAngle = Quaternion.identity;

    private KartArrow arrow;

    /// <summary>
    /// Take-off and landing are detected by comparing with last frame. endJumpTime starts at
    /// float.MinValue so IsSmallJumpReturningToGround is false until a first landing.
    /// </summary>
    private bool lastHeightWasOffGround = false;
    private float startJumpTime;
    private float endJumpTime = float.MinValue;

    /// <summary>
    /// Pitch in degrees by seconds spent in the air, built in Init from gameplay settings.
    /// </summary>
    private AnimationCurve smallJumpOrientation;

    private DriverView driver;
    /// <summary>
    /// Offset from the shadow to the root, captured in Init before the root is moved.
    /// UpdatePosition adds it back to start the shadow ray.
    /// </summary>
    private Vector3 shadowOffsetToTransform;

    /// <summary>
    /// Single-instance toggles. Each stays null when the VFX template lacks its asset or the load
    /// fails, and UpdateVFX skips null ones.
    /// </summary>
    private PooledVfxToggle boostPadEffect;
    private PooledVfxToggle shieldEffect;
    private PooledVfxToggle pickupEffect;
    private PooledVfxToggle magnetCasterEffect;
    private PooledVfxToggle magnetTargetEffect;

    private bool lastDriftBoostingNow;
    private float lastDriftTime;

    /// <summary>
    /// For the nested lists the outer index is the boost level and the inner list holds the left
    /// and right toggles for that level. SetBoostVFXActive enables only the list at the requested
    /// index.
    /// </summary>
    private List<PooledVfxToggle> exhaustIdleEffects = new List<PooledVfxToggle>();
    private List<List<PooledVfxToggle>> exhaustBoostEffects = new List<List<PooledVfxToggle>>();
    private List<List<PooledVfxToggle>> wheelBoostEffects = new List<List<PooledVfxToggle>>();
    private List<List<PooledVfxToggle>> exhaustDriftEffects = new List<List<PooledVfxToggle>>();
    private List<PooledVfxToggle> smallExhaustEffect = new List<PooledVfxToggle>();
    private List<PooledVfxToggle> largeExhaustEffect = new List<PooledVfxToggle>();
    private List<PooledVfxToggle> boostPadExhaustEffect = new List<PooledVfxToggle>();
    private List<PooledVfxToggle> wheelSkidEffects = new List<PooledVfxToggle>();
    /// <summary>
    /// One passive effect per surface type, filled from the kart's upgrade path. ShowPassive
    /// enables only the entry whose key matches the current surface.
    /// </summary>
    private Dictionary<com.torvinex.orca.config.TrackEntitySurfaceType, PooledVfxToggle> passiveEffects = new Dictionary<com.torvinex.orca.config.TrackEntitySurfaceType, PooledVfxToggle>();
    /// <summary>
    /// Keyed by the track runner's surface string; the next map is keyed by the entity surface
    /// type. Both are switched only when the matching surface changes.
    /// </summary>
    private Dictionary<string, List<PooledVfxToggle>> trackSurfaceEffects = new Dictionary<string, List<PooledVfxToggle>>();
    private Dictionary<com.torvinex.orca.config.TrackEntitySurfaceType, List<PooledVfxToggle>> trackSurfaceEntityEffects = new Dictionary<com.torvinex.orca.config.TrackEntitySurfaceType, List<PooledVfxToggle>>();


    private com.torvinex.orca.config.TrackEntitySurfaceType lastTrackSurfaceEntityType;
    private string lastTrackSurface;

    /// <summary>
    /// Turn and wheel tuning defaults, overwritten by InitFieldsFromView whenever a view template
    /// is found.
    /// </summary>
    private float visualAngleMultiplier = 50f;
    private float visualAngleMultiplierArrow = 50f;
    private float visualAngleMultiplierDrift = 80f;
    private float wheelRotateSpeed = 300f;
    /// <summary>
    /// Remaining degrees of the spin animation. A spin event sets it to 720 and DoUpdate lowers it
    /// by 480 per second, so a spin lasts 1.5 seconds.
    /// </summary>
    private float spinAroundAngle = 0f;

    private float visualAngleBlendSpeed = 200f;
    private float visualAngleBlendSpeedDrift = 800f;

    /// <summary>
    /// Animator parameter name to type, built in Init from KartAnimator. It lets
    /// TryTriggerAnimation and DoCelebrate check that a parameter exists with the right type before
    /// setting it.
    /// </summary>
    private Dictionary<string, AnimatorControllerParameterType> animatorParams;

    /// <summary>
    /// Anchors that copy the wheel poses once in Init. They do not spin with the wheels, and
    /// CalculateRotationFromGround casts down from them.
    /// </summary>
    private GameObject FrontLeftRay;
    private GameObject FrontRightRay;
    private GameObject RearLeftRay;
    private GameObject RearRightRay;

    private LayerMask trackLayerMask;

    /// <summary>
    /// True only for player-controlled karts. Every engine, drift, boost, pad and event sound in
    /// this class checks it.
    /// </summary>
    private bool shouldPlaySounds = false;

    /// <summary>
    /// Starts at -1, which any nonnegative rounded speed differs from, so the first DoUpdate always
    /// sends the RPM parameter.
    /// </summary>
    private float soundEngineRpm = -1f;

    /// <summary>
    /// A position of -1 means no position has been seen yet, so the first sample sets the baseline
    /// without animating.
    /// </summary>
    private float lastRacePositionChange;
    private int positionInRace = -1;

    /// <summary>
    /// Level currently shown for each boosted VFX set, where -1 means none. The Show methods touch
    /// toggles only when the requested level differs.
    /// </summary>
    private int exhaustDriftIndex = -1;
    private int exhaustIndex = -1;
    private int wheelVFXIndex = -1;

    /// <summary>
    /// One airborne frame's placement data, recorded in the editor by UpdatePosition and drawn by
    /// OnDrawGizmos.
    /// </summary>
    private struct DebugHeightData
    {
        public Vector3 prev;
        public float finalOffsetY;
        public Vector3 finalUp;
        public Vector3 positionNow;
        public bool inAir;
        public Vector3 kartWorldPosition;
        public Vector3 posOnSpline;
        public bool endingJump;
    }

    /// <summary>
    /// Seconds during which the shield visual stays hidden. HandleKartViewAction sets it and
    /// DoUpdate counts it down.
    /// </summary>
    private float shieldCooldownTime;

    private List<DebugHeightData> debugHeightOffGround = new List<DebugHeightData>();

    /// <summary>
    /// Set on the first DoCelebrate call so the race-over parameter is applied once.
    /// </summary>
    private bool hasCelebrated = false;

    /// <summary>
    /// Reused plane, hit and ray values for the ground fit, so no new ones are made per wheel per
    /// frame.
    /// </summary>
    private Plane planeA;
    private Plane planeB;
    private RaycastHit hitInfo;
    private Ray ray;

    /// <summary>
    /// Sets the effect (damage) to show on the skin
    /// </summary>
    /// <param name="effect"></param>
    public void SetEffect(Effect effect)
    {
        // Does nothing without a KartModel. Assigning sharedMaterial puts the prepared per-kart
        // instance straight on the renderer, so no further copy is made.
        if (KartModel != null)
        {
            switch (effect)
            {
                case Effect.Default:
                    KartRenderer.sharedMaterial = DefaultMaterial;
                    break;
                case Effect.Damage:
                    KartRenderer.sharedMaterial = _DamageHitMaterial;
                    break;
                case Effect.Rainbow:
                    KartRenderer.sharedMaterial = _RainbowPerkMaterial;
                    break;
            }
        }
    }

    private void SetupMaterials()
    {
        if(KartModel != null)
        {
            // Reading material gives this renderer its own instance, so tinting DefaultMaterial
            // later changes only this kart.
            DefaultMaterial = KartRenderer.material;

            if(DamageHitMaterial != null)
            { 
                // The effect shader comes from the template, then the default material's property
                // values are copied over so textures and settings carry into the damage look.
                _DamageHitMaterial = new Material(this.DamageHitMaterial);
                _DamageHitMaterial.CopyPropertiesFromMaterial(DefaultMaterial);
            }

            if(RainbowPerkMaterial != null)
            {
                _RainbowPerkMaterial = new Material(this.RainbowPerkMaterial);
                _RainbowPerkMaterial.CopyPropertiesFromMaterial(DefaultMaterial);
            }
        }
    }

    /// <summary>
    /// Wires the view to its entity and must run once, before any Update matters. SetupMaterials
    /// comes before UpdateForTint because the tint is written onto the materials it creates.
    /// </summary>
    private void Init(KartEntity kart)
    {
        this.Kart = kart;

        this.trackLayerMask = LayerMask.GetMask("TRACK");

        // Only the locally controlled kart plays sounds.
        this.shouldPlaySounds = this.Kart.IsPlayerControlled();
        this.SetupMaterials();
        if(kart.Tint != null)
        {
            this.UpdateForTint(kart.Tint);
        }

        if (kart != null && kart.Owner != null && kart.IsPlayerControlled())
        {
            bool canCreateArrow = true;
            // With wheel steering enabled, the settings flag decides whether an arrow is made.
            // Button steering is checked last and turns the arrow off whatever the earlier result
            // was.
            if(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WheelSteeringControl))
                canCreateArrow = Config.Shared.Settings.SteeringWheel.enableArrow;
            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ButtonSteeringControl))
            {
                canCreateArrow = false;
            }

            if (canCreateArrow)
            {
                this.arrow = KartArrow.CreateArrow();
                if (this.arrow != null && this.KartParent != null)
                {
                    // The arrow hangs from the root rather than KartParent, so it ignores the
                    // visual yaw; UpdateArrow sets its world rotation each frame.
                    this.arrow.transform.parent = this.transform;
                    this.arrow.transform.localPosition = Vector3.zero;
                    this.arrow.transform.localRotation = Quaternion.identity;
                }
            }

        }


        // Entity events drive one-off effects and the fall-off re-seat.
        kart.DoViewAction += this.HandleKartViewAction;
        kart.OnReturnFromFallOff += this.HandleKartReturnFromFallOff;

        // add character prefab if exists
        if (kart.Owner != null && kart.Owner.Character != null)
        {
            AddCharacter(kart.Owner.Character);
        }

        // All kart VFX toggles are built before the tuning and animator data are read.
        if (kart.Template.kartVFX != null)
        {
            InitVfx(kart.Template.kartVFX);
        }

        if(kart.World != null && kart.World.Setup != null)
        {
            com.torvinex.orca.config.TrackTemplate trackTemplate = kart.World.Setup.Track;
            if ((trackTemplate != null) && (trackTemplate.trackVFX != null))
            {
                AddTrackVFX(trackTemplate.trackVFX);
            }
        }
        InitFieldsFromView(kart.Template.view);

        if (this.KartAnimator != null)
        {
            // Parameter types are cached once; later checks use this dictionary instead of
            // querying the animator.
            animatorParams = KartAnimator.parameters.ToDictionary(p => p.name, p => p.type);
        }

        if (Shadow != null)
        {
            // Captured while the root still sits at its prefab position, before the move at the
            // end of Init.
            shadowOffsetToTransform = transform.position - Shadow.transform.position;
        }


        // Ray anchors copy the wheel poses as they stand now, before the root is moved to the
        // entity position.
        InitWheelRays();

        if(shouldPlaySounds)
        {
            Sound.PostEvent(KartView.ENGINE_SOUND_NAME, this.gameObject);
        }


        if (Config.Shared.Settings.Gameplay.kartOrientationBySmallJumpTime != null)
        {
            smallJumpOrientation = Config.Shared.Settings.Gameplay.kartOrientationBySmallJumpTime.ToCurve();
        }

        // Snaps the root to the entity so the first UpdatePosition lerp starts from the right
        // place rather than the prefab origin.
        this.transform.position = this.Kart.WorldPosition;

        this.transform.SetLayerToChildren(Constants.MidLayer);
    }

    private void InitFieldsFromView(com.torvinex.orca.config.KartViewTemplate kartView)
    {
        com.torvinex.orca.config.KartViewTemplate currenViewTemplate = kartView;
        // In pro mode the shared pro view template replaces the kart's own. If the lookup fails,
        // the kart's template is kept, and if both are null the field defaults stay.
        if (this.Kart != null && this.Kart.World.Setup.IsProMode())
        {
            com.torvinex.orca.config.KartViewTemplate proModeOverrideView = Config.Shared.GetKartViewDatabaseById(PRO_VIEW);
            if (proModeOverrideView != null)
            {
                currenViewTemplate = proModeOverrideView;
            }
        }

        if (currenViewTemplate != null)
        {
            this.visualAngleBlendSpeed = currenViewTemplate.turnAngleBlendSpeed;
            this.visualAngleMultiplier = currenViewTemplate.turnAngleMultiplier;
            this.visualAngleMultiplierDrift = currenViewTemplate.turnAngleMultiplierDrift;
            this.visualAngleMultiplierArrow = currenViewTemplate.turnAngleMultiplierArrow;
            this.visualAngleBlendSpeedDrift = currenViewTemplate.turnAngleBlendSpeedDrift;

            this.wheelRotateSpeed = currenViewTemplate.wheelRotateSpeed;
        }
    }

    private void UpdateForTint(com.torvinex.orca.config.KartTintTemplate tint)
    {
        // The hex colour is written to _Tint on all three materials, so SetEffect swaps keep the
        // kart's tint.
        Color tintColor = UnityStringUtils.GetColorFromHexString(tint.colour);

        if(DefaultMaterial != null)
        {
            DefaultMaterial.SetColor("_Tint", tintColor);
        }

        if(_DamageHitMaterial != null)
        {
            _DamageHitMaterial.SetColor("_Tint", tintColor);
        }

        if(_RainbowPerkMaterial != null)
        {
            _RainbowPerkMaterial.SetColor("_Tint", tintColor);
        }
    }

    private void InitWheelRays()
    {
        FrontRightRay = InitWheelRay(FrontRightWheel);
        FrontLeftRay = InitWheelRay(FrontLeftWheel);
        RearRightRay = InitWheelRay(RearRightWheel);
        RearLeftRay = InitWheelRay(RearLeftWheel);

    }

    private GameObject InitWheelRay(GameObject wheel)
    {
        if (wheel != null)
        {
            // Creates an empty child of the root named after the wheel, holding a one-off copy of
            // its pose. A missing wheel yields null, which AddPoint skips, and that leaves the
            // ground fit short of four points.
            GameObject ray = new GameObject(wheel.name + "_ray");
            ray.transform.parent = transform;
            ray.transform.position = wheel.transform.position;
            ray.transform.rotation = wheel.transform.rotation;
            return ray;
        }
        return null;
    }

    private void HandleKartReturnFromFallOff()
    {
        // Snaps the root to the entity pose, then re-fits it to the ground and lifts it by the
        // fitted offset before notifying listeners.
        transform.position = Kart.WorldPosition;
        transform.rotation = Kart.Orientation;

        // reset the kart model
        float y;
        Vector3 up, fwd;
        // KartParent must be reset first because CalculateRotationFromGround takes its starting up
        // vector from KartParent's rotation.
        this.KartParent.transform.localRotation = Quaternion.identity;
        this.CalculateRotationFromGround(out y, out up, out fwd);
        this.transform.rotation = Quaternion.LookRotation(fwd, up);
        
        transform.position = new Vector3(transform.position.x, transform.position.y + y, transform.position.z);

        if (OnFallOffReturnAction != null)
        {
            OnFallOffReturnAction.Invoke();
        }
    }

    private void HandleKartViewAction(com.torvinex.orca.config.KartViewEventTemplate template)
    {
        // VFX spawning is gated by the kart VFX display flag, while animation and sound are not.
        if(template.spawnVfx != null && GameFeatures.Instance.Display_KartsVfx)
        {
            WorldView.Current.SpawnVfx(template.spawnVfx, gameObject);
        }

        if (!string.IsNullOrEmpty(template.animationTrigger))
        {
            // The spin trigger is animated in code, as a 720 degree turn in DoUpdate, instead of
            // being sent to the animators.
            if(template.animationTrigger == Constants.SPIN_ANIM_TRIGGER)
            {
                spinAroundAngle = 720f;
            }
            else
            {
                TryTriggerAnimation(template.animationTrigger);
            }
        }

        if (this.shouldPlaySounds && !string.IsNullOrEmpty(template.soundTrigger))
        {
            Sound.PostEvent(template.soundTrigger, gameObject);
        }

        // Only a positive duration overwrites the cooldown; zero or less leaves any running
        // cooldown alone.
        if (template.disableShieldTime > 0)
        {
            shieldCooldownTime = template.disableShieldTime;
        }

        if (this.DoViewAction != null)
        {
            DoViewAction(template);
        }
    }


    private void TryTriggerAnimation(string animationTrigger)
    {
        // The parameter must exist as a Trigger in the kart animator's cached map. The driver
        // animator is fired under the same check, so a trigger present only on the driver is never
        // sent.
        if (this.animatorParams != null && this.animatorParams.ContainsKey(animationTrigger) && this.animatorParams[animationTrigger] == AnimatorControllerParameterType.Trigger)
        {
            if (KartAnimator != null) KartAnimator.SetTrigger(animationTrigger);
            if (driver != null && driver.DriverAnimator != null) driver.DriverAnimator.SetTrigger(animationTrigger);
        }
    }

    private void AddCharacter(com.torvinex.orca.config.CharacterTemplate character)
    {
        // The driver prefab is parented to DriverParent if set, otherwise KartParent, otherwise
        // the root, with its local pose reset.
        if (character.prefab != null)
        {
            GameObject prefab = AssetLoader.GetInstance().Load(character.prefab) as GameObject;
            if (prefab != null)
            {
                GameObject obj = AssetLoader.Instantiate(prefab);
                if (obj != null)
                {
                    if (DriverParent != null)
                    {
                        obj.transform.parent = DriverParent.transform;
                    }
                    else if (this.KartParent != null)
                    {
                        obj.transform.parent = this.KartParent.transform;
                    }
                    else
                    {
                        obj.transform.parent = transform;
                    }
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localRotation = Quaternion.identity;

                    // Stays null when the prefab has no DriverView; the animation code checks for
                    // that.
                    this.driver = obj.GetComponent<DriverView>();
                }
            }
        }
        // The whole kart model is scaled uniformly, for example 1.2 on every axis for a character
        // scale of 1.2.
        if (KartParent != null && character.scale > 0f) // if scale is not set in the json file it's 0, we don't want to scale in that case
        {
            KartParent.transform.localScale = new Vector3(character.scale, character.scale, character.scale);
        }
    }

    private void InitVfx(com.torvinex.orca.config.KartVFXTemplate template)
    {
        GameObject prefabIdle = AssetLoader.GetInstance().Load(template.idle) as GameObject;
        if (prefabIdle != null)
        {
            // An idle exhaust toggle is made for each exhaust anchor that exists, using the same
            // prefab.
            if (LeftExhaust)
                exhaustIdleEffects.Add(new PooledVfxToggle(prefabIdle, LeftExhaust, true, true));

            if (RightExhaust)
                exhaustIdleEffects.Add(new PooledVfxToggle(prefabIdle, RightExhaust, true, true));
        }


        // Level order follows the template arrays with null entries skipped, so for an array such
        // as [A, null, B] level 1 is B.
        ExtractVFXBoostLevels(template.exhaustBoostLevels, exhaustBoostEffects, LeftExhaust, RightExhaust);
        ExtractVFXBoostLevels(template.exhaustBoostBuildingLevels, exhaustDriftEffects, LeftExhaust, RightExhaust);
        ExtractVFXBoostLevels(template.wheelBoostLevels, wheelBoostEffects, RearLeftWheelBone, RearRightWheelBone);

 
        // Bottle and pad exhaust toggles are created and then switched off; UpdateVFX turns them
        // on from the kart's buffs.
        if (template.exhaustBottle != null)
        {
            GameObject objLeft = AssetLoader.GetInstance().Load(template.exhaustBottle.left) as GameObject;
            if (objLeft != null && LeftExhaust != null)
            {
                smallExhaustEffect.Add(new PooledVfxToggle(objLeft, LeftExhaust, true, true));
            }

            GameObject objRight = AssetLoader.GetInstance().Load(template.exhaustBottle.right) as GameObject;
            if (objRight != null && RightExhaust != null)
            {
                smallExhaustEffect.Add(new PooledVfxToggle(objRight, RightExhaust, true, true));
            }

            foreach (PooledVfxToggle toggle in smallExhaustEffect)
            {
                toggle.SetActive(false);
            }
        }

        if (template.bigExhaustBottle != null)
        {
            GameObject objLeft = AssetLoader.GetInstance().Load(template.bigExhaustBottle.left) as GameObject;
            if (objLeft != null && LeftExhaust != null)
            {
                largeExhaustEffect.Add(new PooledVfxToggle(objLeft, LeftExhaust, true, true));
            }

            GameObject objRight = AssetLoader.GetInstance().Load(template.bigExhaustBottle.right) as GameObject;
            if (objRight != null && RightExhaust != null)
            {
                largeExhaustEffect.Add(new PooledVfxToggle(objRight, RightExhaust, true, true));
            }

            foreach (PooledVfxToggle toggle in largeExhaustEffect)
            {
                toggle.SetActive(false);
            }
        }

        if (template.boostPadExhaust != null)
        {
            GameObject objLeft = AssetLoader.GetInstance().Load(template.boostPadExhaust.left) as GameObject;
            if (objLeft != null && LeftExhaust != null)
            {
                boostPadExhaustEffect.Add(new PooledVfxToggle(objLeft, LeftExhaust, true, true));
            }

            GameObject objRight = AssetLoader.GetInstance().Load(template.boostPadExhaust.right) as GameObject;
            if (objRight != null && RightExhaust != null)
            {
                boostPadExhaustEffect.Add(new PooledVfxToggle(objRight, RightExhaust, true, true));
            }

            foreach (PooledVfxToggle toggle in boostPadExhaustEffect)
            {
                toggle.SetActive(false);
            }
        }
        if (template.boostPad != null)
        {
            GameObject obj = AssetLoader.GetInstance().Load(template.boostPad) as GameObject;
            if (obj != null)
            {
                // The boost pad effect sits on the root rather than on an exhaust.
                boostPadEffect = new PooledVfxToggle(obj, this.gameObject, true, true);
            }
        }

        if (template.wheelSkidOnSpot != null)
        {
            GameObject prefab = AssetLoader.GetInstance().Load(template.wheelSkidOnSpot.left) as GameObject;
            // The left and right skid prefabs are loaded without a null check, unlike the other
            // effects.
            wheelSkidEffects.Add(new PooledVfxToggle(prefab, RearLeftWheelBone, true, true));
            prefab = AssetLoader.GetInstance().Load(template.wheelSkidOnSpot.right) as GameObject;
            
            PooledVfxToggle pVfxToggler = new PooledVfxToggle(prefab, RearRightWheelBone, true, true);
            // The right skid effect is turned 180 degrees about Y so it faces the other way from
            // the left one.
            pVfxToggler.LocalRotation = Quaternion.Euler(0, 180f, 0);
            wheelSkidEffects.Add(pVfxToggler);
            
        }

        if (template.shield != null)
        {
            GameObject obj = AssetLoader.GetInstance().Load(template.shield) as GameObject;
            if (obj != null)
            {
                shieldEffect = new PooledVfxToggle(obj, this.gameObject, false, true);
            }
        }

        if (template.magnetCaster != null)
        {
            GameObject obj = AssetLoader.GetInstance().Load(template.magnetCaster) as GameObject;
            if (obj != null)
            {
                magnetCasterEffect = new PooledVfxToggle(obj, this.gameObject, false, true);
            }
        }

        if (template.magnetTarget != null)
        {
            GameObject obj = AssetLoader.GetInstance().Load(template.magnetTarget) as GameObject;
            if (obj != null)
            {
                magnetTargetEffect = new PooledVfxToggle(obj, this.gameObject, false, true);
            }
        }


        if (template.pickup != null)
        {
            GameObject obj = AssetLoader.GetInstance().Load(template.pickup) as GameObject;
            if (obj != null)
            {
                pickupEffect = new PooledVfxToggle(obj, this.gameObject, true, true);
            }
        }
        // The upgrade path for the kart's current level decides which passive effects exist, at
        // most one each for Water, Dirt and Jump.
        com.torvinex.orca.config.KartUpgradePathTemplate currentUpgradePath = OrcaConfigUtils.GetUpgradePathForLevel(this.Kart.Template, this.Kart.Level);
        if (currentUpgradePath != null && OrcaConfigUtils.HasAnyWaterPassives(currentUpgradePath))
        {
            com.torvinex.assets.UnityAsset passiveWater = OrcaConfigUtils.GetWaterPassiveVFX(currentUpgradePath);
            if(passiveWater != null)
            {
                
                GameObject obj = AssetLoader.GetInstance().Load(passiveWater) as GameObject;
                if (obj != null)
                {
                    passiveEffects[com.torvinex.orca.config.TrackEntitySurfaceType.Water] = new PooledVfxToggle(obj, this.gameObject, true, true);
                }
            }
        }

        if (currentUpgradePath != null && OrcaConfigUtils.HasAnyDirtPassives(currentUpgradePath))
        {
            com.torvinex.assets.UnityAsset passiveDirt = OrcaConfigUtils.GetDirtPassiveVFX(currentUpgradePath);
            if (passiveDirt != null)
            {

                GameObject obj = AssetLoader.GetInstance().Load(passiveDirt) as GameObject;
                if (obj != null)
                {
                    passiveEffects[com.torvinex.orca.config.TrackEntitySurfaceType.Dirt] = new PooledVfxToggle(obj, this.gameObject, true, true);
                }
            }
        }

        if (currentUpgradePath != null && OrcaConfigUtils.HasAnyJumpPassives(currentUpgradePath))
        {
            com.torvinex.assets.UnityAsset passiveJump = OrcaConfigUtils.GetJumpPassiveVFX(currentUpgradePath);
            if (passiveJump != null)
            {

                GameObject obj = AssetLoader.GetInstance().Load(passiveJump) as GameObject;
                if (obj != null)
                {
                    passiveEffects[com.torvinex.orca.config.TrackEntitySurfaceType.Jump] = new PooledVfxToggle(obj, this.gameObject, true, true);
                }
            }
        }

        //Exhaust and wheel should start deactivated (in case the assetLoader is static and something was active in another game/scene)
        ShowExhaustVFX(-1);
        ShowWheelVFX(-1);
        ShowExhaustDriftVFX(-1);        
        // The passive effects are switched to NA, which leaves every keyed Water, Dirt or Jump
        // entry off.
        ShowPassive(com.torvinex.orca.config.TrackEntitySurfaceType.NA);

    }

    private void ExtractVFXBoostLevels(com.torvinex.orca.config.KartLeftRightVFXTemplate[] assets, List<List<PooledVfxToggle>> localList, GameObject parentLeft, GameObject parentRight)
    {
        // Each non-null entry adds one level list, which may end up empty if both loads fail or
        // both parents are missing. Example: [A, null, B] gives two lists, index 0 from A and
        // index 1 from B.
        for (int i = 0, count = assets.Length; i < count; i++)
        {
            if (assets[i] == null)
            {
                continue;
            }
            List<PooledVfxToggle> newList = new List<PooledVfxToggle>();
            localList.Add(newList);

            GameObject left = AssetLoader.GetInstance().Load(assets[i].left) as GameObject;

            if (left != null && parentLeft != null)
            {
                newList.Add(new PooledVfxToggle(left, parentLeft, true, true));
            }

            GameObject right = AssetLoader.GetInstance().Load(assets[i].right) as GameObject;
            if (right != null && parentRight != null)
            {
                newList.Add(new PooledVfxToggle(right, parentRight, true, true));
            }
        }
    }

    private void AddTrackVFX(com.torvinex.orca.config.TrackVFXTemplate template)
    {
        // With kart VFX display off, no track surface toggles are created, and the surface Show
        // methods then iterate empty maps.
        if(!GameFeatures.Instance.Display_KartsVfx)
        {
            return;
        }

        foreach(com.torvinex.orca.config.TrackSurfaceVFXTemplate effect in template.trackSurfaceVFX)
        {
            // A type that appears twice replaces the earlier list in the map, so only the last
            // entry's toggles are switched afterwards.
            trackSurfaceEffects[effect.type] = new List<PooledVfxToggle>();

            com.torvinex.orca.config.KartLeftRightVFXTemplate vfx = effect.VFX;

            if (vfx != null && vfx.left != null && RearLeftWheelBone != null)
            {
                GameObject prefab = AssetLoader.GetInstance().Load(vfx.left) as GameObject;
                if (prefab != null)
                {
                    trackSurfaceEffects[effect.type].Add(new PooledVfxToggle(prefab, RearLeftWheelBone, true, true));
                }
            }

            if (vfx != null && vfx.right != null && RearRightWheelBone != null)
            {
                GameObject prefab = AssetLoader.GetInstance().Load(vfx.right) as GameObject;
                if (prefab != null)
                {
                    trackSurfaceEffects[effect.type].Add(new PooledVfxToggle(prefab, RearRightWheelBone, true, true));
                }
            }
        }

        foreach (com.torvinex.orca.config.TrackSurfaceEntityVFXTemplate effect in template.trackSurfaceEntityVFX)
        {
            trackSurfaceEntityEffects[effect.surfaceType] = new List<PooledVfxToggle>();

            com.torvinex.orca.config.KartLeftRightVFXTemplate vfx = effect.VFX;

            if (vfx != null && vfx.left != null && RearLeftWheelBone != null)
            {
                GameObject prefab = AssetLoader.GetInstance().Load(vfx.left) as GameObject;
                if (prefab != null)
                {
                    trackSurfaceEntityEffects[effect.surfaceType].Add(new PooledVfxToggle(prefab, RearLeftWheelBone, true, true));
                }
            }

            if (vfx != null && vfx.right != null && RearRightWheelBone != null)
            {
                GameObject prefab = AssetLoader.GetInstance().Load(vfx.right) as GameObject;
                if (prefab != null)
                {
                    trackSurfaceEntityEffects[effect.surfaceType].Add(new PooledVfxToggle(prefab, RearRightWheelBone, true, true));
                }
            }
        }

        // Called with defaults: the null surface shows no surface effects, and NA shows only
        // entries keyed NA.
        ShowTrackSurfaceVFX();
        ShowTrackSurfaceEntityVFX();

    }

    /**
     * Update this instance.
     */
    private void Update()
    {

        // Nothing runs until Init has set Kart.
        if (Kart == null)
        {
            return;
        }
        DoUpdate(Time.deltaTime);
    }

    /// <summary>
    /// This allows the update to be run by tests etc.
    /// </summary>
    /// <param name="deltaTime"></param>
    private void DoUpdate(float deltaTime)
    {
        // Per-frame speed change scaled by 10 times deltaTime and clamped to [-1, 1]. Example: 20
        // to 21 m/s over 0.02 s gives 1 / 0.2 = 5, clamped to 1.
        float speed = this.Kart.GetSpeedInMetresPerSec();
        float speedDelta = Mathf.Clamp((speed - lastSpeed) / (10.0f * deltaTime), -1.0f, 1.0f);

        steerBlend = Mathf.SmoothDamp(steerBlend, Kart.GetSteerDirection(), ref steerBlendSpeed, 0.1f);
        speedBlend = Mathf.SmoothDamp(speedBlend, speedDelta, ref speedBlendSpeed, 0.1f);
        lastSpeed = speed;

        // Drifting uses the faster drift blend speed and the larger drift multiplier, and
        // lock-to-spline zeroes the visual yaw.
        float angleSpeed = visualAngleBlendSpeed;
        float multiplier = visualAngleMultiplier;
        if (Kart.IsDrifting())
        {
            angleSpeed = visualAngleBlendSpeedDrift;
            multiplier = visualAngleMultiplierDrift;
        }
        if (Kart.Buffs.GetLockToSpline())
        {
            multiplier = 0;
        }
        bool drift = Kart.IsDrifting();
        // The drift sound starts or stops only on a state change. wasDrifting is updated even for
        // karts that play no sound.
        if (wasDrifting != drift)
        {
            if (this.shouldPlaySounds)
            {
                if (drift)
                {
                    Sound.PostEvent("kart_dift_1", gameObject);
                }
                else
                {
                    Sound.PostStopEvent("kart_dift_1", gameObject);
                }
            }

            wasDrifting = drift;
        }
        // The drift-boost sound follows the same edge rule using IsBoosting.
        bool boost = Kart.IsBoosting();
        if (wasBoosting != boost)
        {
            if (this.shouldPlaySounds)
            {
                if (boost)
                {
                    Sound.PostEvent("kart_driftboost_1", gameObject);
                }
                else
                {
                    Sound.PostStopEvent("kart_driftboost_1", gameObject);
                }
            }
            wasBoosting = boost;
        }

        // Runs before the rotation below because UpdatePosition resets KartParent's local
        // rotation; the yaw and pitch are then applied on top.
        this.UpdatePosition(deltaTime, false);
        // Surface steer assist shrinks the visual yaw. Example: assist 0.25 with multiplier 50
        // gives 37.5 degrees at full steer input.
        multiplier *= (1 - Kart.GetHandling().CurrentSurfaceSteerAssist());
        // MoveTowards caps the change per frame. At 200 degrees per second and 60 fps that is
        // about 3.3 degrees a frame.
        angleOffset = Mathf.MoveTowards(angleOffset, Kart.GetSteerInputDirection() * multiplier, angleSpeed * deltaTime);

        Quaternion offset = Quaternion.AngleAxis(angleOffset, Vector3.up);
        
        // Input pitch is scaled by 20, so a pitch input of 1 tilts the model 20 degrees about its
        // right axis.
        Quaternion pitchRotation = Quaternion.AngleAxis(Kart.VisualInputPitch * 20f, Vector3.right);
        offset *= pitchRotation;

        // The lerp factor is a fixed fraction per frame from settings, not scaled by deltaTime.
        currentAngle = Quaternion.Lerp(currentAngle, offset, Config.Shared.Settings.Gameplay.kartAngleLerp);

        if (this.KartParent)
        {
            KartParent.transform.localRotation = currentAngle;
            // The model is turned about its visual up by the remaining spin angle. Because the
            // local rotation is reset each frame, the spin unwinds from 720 degrees down to 0.
            if(spinAroundAngle > 0f)
            {
                KartParent.transform.Rotate(currentAngle * Vector3.up, spinAroundAngle, Space.World);
                spinAroundAngle -= deltaTime * 480f;
            }
        }

        this.UpdateWheels(deltaTime);
        this.UpdateWeapons();
        this.UpdateArrow(pitchRotation);
        // Once the race is finished the celebration runs instead of overtake animations.
        if (Kart.HasFinishedRace())
        {
            DoCelebrate();
        }
        else
        {
            DetermineRacePositionAnimation();
        }
        UpdateVFX();
        UpdateAnimation();

        // The shadow is hidden during big jumps, while falling off and on nodes marked as fall-off
        // track.
        GameObjectUtils.SetActiveIfExists(Shadow, !Kart.GetHandling().IsBigJumping() && !Kart.IsFallingOff() && !Kart.GetTrackRunner().GetCurrentNode().FallOffOnTrack);

        // Engine RPM is 0.75 of the normalized speed, at least 0.2 while throttle is held, rounded
        // to hundredths. Example: normalized 0.1 with throttle gives 0.075, raised to 0.2.
        float normSpeed = Kart.GetNormalizedSpeed() * 0.75f;
        if (Kart.GetThrottleInput() > 0)
        {
            normSpeed = Math.Max(normSpeed, 0.2f);
        }

        normSpeed = Mathf.Round(normSpeed * 100) / 100.0f;
        // Rounding means the parameter is sent only when the value changes by at least 0.01.
        if (this.soundEngineRpm != normSpeed)
        {
            this.soundEngineRpm = normSpeed;
            SetEngineSoundSpeed(normSpeed);
        }

        // The countdown may dip below zero; IsInShieldVisualCooldown only tests for a value above
        // zero.
        if(shieldCooldownTime > 0f)
        {
            shieldCooldownTime -= deltaTime;
        }
    }

    private void SetEngineSoundSpeed(float normSpeed)
    {
        Sound.SetParameter(ENGINE_SOUND_NAME, ENGINE_RPM_PARAM, normSpeed, gameObject);
    }

    /// <summary>
    /// The root follows the entity position with a separate lerp per axis in the entity's frame,
    /// while KartParent receives the ground-fitted orientation and height offset.
    /// </summary>
    private void UpdatePosition(float deltaTime, bool skipLerp)
    {
        bool isHeightOffGround = Kart.IsHeightOffGround();

        Quaternion originalParentRotation = this.KartParent.transform.rotation;

        transform.rotation = Kart.Orientation;

        Vector3 up;
        Vector3 fwd;

        float offsetY = 0f;

        Vector3 prev = transform.position;

        Vector3 finalPos = transform.position;

        // The gap from the current view position to the entity position is split into forward,
        // lateral and vertical parts, each then eased by its own settings factor.
        Vector3 oldPositionOffsetFromKartTransformAlongLocalDir = this.Kart.WorldPosition - (prev);

        float forwardDrift = Vector3.Dot(this.Kart.WorldForward, oldPositionOffsetFromKartTransformAlongLocalDir);
        float lateralDrift = Vector3.Dot(this.Kart.Orientation * Vector3.right, oldPositionOffsetFromKartTransformAlongLocalDir);
        float verticalDrift = Vector3.Dot(this.Kart.Orientation * Vector3.up, oldPositionOffsetFromKartTransformAlongLocalDir);

        //LATERAL LERP 
        if (skipLerp)
        {
            finalPos += lateralDrift * (this.Kart.Orientation * Vector3.right);
        }
        else
        {
            // Lerp(a, a + d, t) equals a + d * t. Example: a 1 m lateral gap with kartLerpRgt 0.3
            // closes 0.3 m this frame.
            finalPos = Vector3.Lerp(finalPos, finalPos + lateralDrift * (this.Kart.Orientation * Vector3.right), Config.Shared.Settings.Gameplay.kartLerpRgt);
        }

        //FORWARD LERP
        if (skipLerp)
        {
            finalPos += forwardDrift * (this.Kart.Orientation * Vector3.forward);
        }
        else
        {
            finalPos = Vector3.Lerp(finalPos, finalPos + forwardDrift * (this.Kart.Orientation * Vector3.forward), Config.Shared.Settings.Gameplay.kartLerpFwd);
        }

        //VERTICAL LERP
        if (skipLerp || isHeightOffGround)
        {
            finalPos += verticalDrift * (this.Kart.Orientation * Vector3.up);
        }
        else
        {
            finalPos = Vector3.Lerp(finalPos, finalPos + verticalDrift * (this.Kart.Orientation * Vector3.up), Config.Shared.Settings.Gameplay.kartLerpVert);
        }

        transform.position = finalPos;


        // KartParent is reset so the ground fit starts from the root's up vector.
        KartParent.transform.localRotation = Quaternion.identity;
        if (!isHeightOffGround)
        {
            this.CalculateRotationFromGround(out offsetY, out up, out fwd);
        }
        else
        {
            up = Kart.Orientation * Vector3.up;
            fwd = Kart.Orientation * Vector3.forward;
        }

        // Take-off stamps startJumpTime. Landing opens a 0.5 second window during which
        // IsSmallJumpReturningToGround is true.
        if (isHeightOffGround && !lastHeightWasOffGround)
        {
            startJumpTime = Time.time;
        }
        else if (!isHeightOffGround && lastHeightWasOffGround)
        {
            endJumpTime = Time.time + 0.5f;
        }
        lastHeightWasOffGround = isHeightOffGround;



        if (this.Kart.IsHeightOffGround())
        {
            float smallJumpInAirDuration = Time.time - startJumpTime;
            // An air time outside 0 to 10 seconds is logged, but the curve is still evaluated.
            if (smallJumpInAirDuration < 0 || smallJumpInAirDuration > 10)
            {
                Logger.ErrorCh("World", ErrorCodes.WorldError, "Expecting small jump time to be between 0 and 10 seconds. Is: " + smallJumpInAirDuration);
            }

            float jumpOrientationAngle = smallJumpOrientation.Evaluate(smallJumpInAirDuration);

            // In the air the root takes the entity orientation pitched by the curve angle, and
            // KartParent is zeroed locally.
            this.transform.rotation = Kart.Orientation * Quaternion.Euler(new Vector3(jumpOrientationAngle, 0, 0));
            KartParent.transform.localRotation = Quaternion.identity;
            KartParent.transform.localPosition = Vector3.zero;
        }
        else if (this.Kart.IsFallingOff() || Kart.GetTrackRunner().GetCurrentNode().FallOffOnTrack)
        {
            // While falling off, the root takes the KartParent world rotation captured at the
            // start of this method.
            transform.rotation = originalParentRotation;
        }
        else
        {
            Quaternion angle = Quaternion.LookRotation(fwd, up);
            this.transform.rotation = Kart.Orientation;

            // Lerp from the ground-fit rotation toward the previous rotation by 1 - exp(-k * dt).
            // Example: k 10 and dt 0.016 give t of about 0.15, so the result sits about 85% of the
            // way to the ground fit.
            KartParent.transform.rotation = Quaternion.Lerp((angle), (originalParentRotation), 1.0f - Mathf.Exp(-Config.Shared.Settings.Gameplay.kartOrientationLerpNormal * deltaTime));
        }

        Vector3 kartOffsetVector = transform.up;

        // During the landing window only the root's world y is eased between the offset height and
        // the current height; the KartParent offset is left as it is.
        if (IsSmallJumpReturningToGround())
        {
            Vector3 vStart = transform.position;
            Vector3 vDesired = transform.position + kartOffsetVector * offsetY;

            vStart.y = Mathf.Lerp(vDesired.y, transform.position.y, (1.0f - Mathf.Exp(-Config.Shared.Settings.Gameplay.smallJumpEndReturnDuration * deltaTime)));

            transform.position = vStart;
        }
        else
        {
            // Otherwise KartParent is raised along the ground-fit up by the fitted offset.
            kartOffsetVector = up;
            transform.position = transform.position;
            KartParent.transform.localPosition = kartOffsetVector * offsetY;
        }

        // Airborne samples are recorded only in the editor and only while the profiler is off.
        if (isHeightOffGround && Application.isEditor && !Profiler.enabled)
        {
            debugHeightOffGround.Add(new DebugHeightData()
            {
                prev = prev,
                finalOffsetY = offsetY,
                finalUp = kartOffsetVector,
                positionNow = transform.position,
                inAir = isHeightOffGround,
                kartWorldPosition = this.Kart.WorldPosition,
                posOnSpline = this.Kart.GetTrackRunner().GetCurrentCurve().GetPosOnSpline(),
                endingJump = (!isHeightOffGround && Time.time < endJumpTime),
            });
        }
        //Raycast to track to place the shadow
        RaycastHit rayhit;
        // The ray is cast down along the fitted up from the root plus the captured shadow offset,
        // up to 12 m, against the TRACK layer. With no hit the shadow stays where it was.
        if(Shadow != null && Physics.Raycast(new Ray(transform.position + shadowOffsetToTransform, -up), out rayhit, 12f, trackLayerMask))
        {
            Shadow.transform.position = rayhit.point;
            Shadow.transform.rotation = Quaternion.LookRotation(fwd, up);
        }
    }

    private void UpdateWeapons()
    {
        if (WeaponHolder != null)
        {
            com.torvinex.orca.config.WeaponTemplate weapon = this.Kart.Weapons.GetCurrentUsableWeapon();

            // The held object is rebuilt only when the usable weapon template reference changes; a
            // null weapon just removes the held object.
            if (weapon != lastWeapon)
            {
                if (heldWeapon != null)
                {
                    UnityEngine.Object.Destroy(heldWeapon);
                    heldWeapon = null;
                }

                if (weapon != null)
                {

                    // The held prefab is preferred, and the weapon's main prefab is used when the
                    // held one is missing.
                    com.torvinex.assets.UnityAsset asset = weapon.heldPrefab;
                    if(asset == null)
                    {
                        asset = weapon.prefab;
                    }

                    if (asset != null)
                    {
                        GameObject prefab = AssetLoader.GetInstance().Load(asset) as GameObject;
                        if (prefab != null)
                        {
                            heldWeapon = AssetLoader.Instantiate(prefab);

                            if (heldWeapon != null)
                            {
                                heldWeapon.transform.SetLayerToChildren(Constants.MidLayer);

                                Animator anim = heldWeapon.GetComponentInChildren<Animator>();
                                if (anim != null)
                                {
                                    // The carried copy's animator is disabled so the weapon shows
                                    // as a still model.
                                    anim.enabled = false;
                                }


                                heldWeapon.transform.parent = WeaponHolder.transform;
                                heldWeapon.transform.localPosition = Vector3.zero;
                                heldWeapon.transform.localScale = Vector3.one;
                                heldWeapon.transform.rotation = Quaternion.identity;

                                WeaponView wv = heldWeapon.GetComponent<WeaponView>();
                                if (wv != null)
                                {
                                    wv.SetBeingCarried();
                                }
                            }
                        }
                    }
                    else // no prefab use text
                    {
                        // With no asset at all, the weapon id is shown as 3D text scaled to 0.2.
                        GameObject obj = new GameObject(weapon.id);
                        TextMesh text = obj.AddComponent<TextMesh>();
                        text.text = weapon.id;
                        text.fontSize = 30;
                        text.anchor = TextAnchor.MiddleCenter;
                        heldWeapon = obj;

                        if (heldWeapon != null)
                        {

                            heldWeapon.transform.parent = WeaponHolder.transform;
                            heldWeapon.transform.localPosition = Vector3.zero;
                            heldWeapon.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                            heldWeapon.transform.rotation = Quaternion.identity;

                        }
                    }
                }
                // Recorded even when loading failed, so a failed load is not retried every frame.
                lastWeapon = weapon;
            }
        }
    }

    private void UpdateArrow(Quaternion pitchRotation)
    {
        if (arrow)
        {
            // The arrow uses the raw steer input times the arrow multiplier instead of the
            // smoothed yaw, plus the same pitch as the model.
            arrow.transform.rotation = transform.rotation * Quaternion.AngleAxis(Kart.GetSteerInputDirection() * this.visualAngleMultiplierArrow, Vector3.up) * pitchRotation;
            arrow.UpdateColour(Kart.Template, Kart.IsDriftingBoosting(), Kart.GetBoostIndex(), Kart.GetThrottleInput(), Kart.GetDriftFillLevel());
            // The arrow is hidden whenever the steer multiplier buff is zero or less.
            arrow.gameObject.SetActive(Kart.Buffs.GetSteerMultiplier() > 0f);
        }
    }

    public bool IsSmallJumpReturningToGround()
    {
        // True for 0.5 seconds after a landing, once the kart is back on the ground.
        return !Kart.IsHeightOffGround() && Time.time < endJumpTime;
    }


    private void DetermineRacePositionAnimation()
    {
        int currentPositionInRace = Kart.GetcurrentPosition();
        if (currentPositionInRace != this.positionInRace)
        {
            // No animation fires on the first sample, within 5 s of the last change, or in the
            // first 5 s of the race. Every change still resets the timer, so quick swaps keep
            // suppressing animations.
            if (this.positionInRace >= 0 && Time.time - this.lastRacePositionChange >= DELAY_BEFORE_POSITION_CHANGE_ANIMATION && Kart.World.TimePassed > DELAY_BEFORE_POSITION_CHANGE_ANIMATION)
            {
                // A larger position number means a worse place. For example, going from 2 to 3
                // plays gotOvertaken.
                if (positionInRace < currentPositionInRace)
                {
                    TriggerAnimation("gotOvertaken");
                }
                else
                {
                    TriggerAnimation("overtake");
                }
            }
            this.lastRacePositionChange = Time.time;
            this.positionInRace = currentPositionInRace;
        }
    }

    private void UpdateVFX()
    {
        // Exhaust boost VFX switch only when drift boosting starts or ends, using the drift time
        // recorded the previous frame. Example: an index of 2 shows level 1, while 0 gives -1 and
        // hides them all.
        bool isDriftBoostingNow = Kart.IsDriftingBoosting();
        int boostIndex;
        if (lastDriftBoostingNow != isDriftBoostingNow)
        {
            //The drift boost just started/ended
            boostIndex = Kart.GetBoostIndexFromDriftTime(lastDriftTime) - 1; //Get boost type (0 - first type of boost, 1 - second type of boost ...) from the full DRIFT (BOOST would return higher level early on)
            if (isDriftBoostingNow && boostIndex >= 0)
            {
                ShowExhaustVFX(boostIndex);
            }
            else
            {
                ShowExhaustVFX(-1);
            }
        }

        //Wheel VFX
        int wheelIndex = -1;
        // Wheel VFX show the full drift level while the drift preview below shows one level lower.
        // When not drifting the preview index is -2, which matches no level and so hides all of
        // them.
        if (Kart.GetDriftTime() > 0f)
        {
            wheelIndex = Kart.GetBoostIndexFromDriftTime(Kart.GetDriftTime());
            ShowWheelVFX(wheelIndex);
        }
        else
        {
            ShowWheelVFX(-1);
        }

        //exhaust drift buildup previews
        ShowExhaustDriftVFX(wheelIndex-1);

        lastDriftBoostingNow = isDriftBoostingNow;
        lastDriftTime = Kart.GetDriftTime();

        //exhaust idle (after drift boosting ends) VFX
        bool showIdle = !isDriftBoostingNow;
        // Idle exhaust shows whenever the kart is not drift boosting.
        SetActive(exhaustIdleEffects, showIdle);

        //Show surface specific VFX based on the current surface
        com.torvinex.orca.config.TrackEntitySurfaceType currentSurface = Kart.GetCurrentSurfaceType();
        // Surface VFX are switched only when the surface value differs from last frame.
        if (currentSurface != lastTrackSurfaceEntityType)
        {
            //surface changed;
            ShowTrackSurfaceEntityVFX(currentSurface);
            lastTrackSurfaceEntityType = currentSurface;
        }

        string currentRunnerSurface = Kart.GetCurrentTrackRunnerSurface();
        if(currentRunnerSurface != lastTrackSurface)
        {
            ShowTrackSurfaceVFX(currentRunnerSurface);
            lastTrackSurface = currentRunnerSurface;
        }

        



        // Both bottle effects need the VFX display flag, and the big bottle hides the small one.
        bool exhaustBottleShow = Kart.Buffs.GetExhaustBottleActive() && GameFeatures.Instance.Display_KartsVfx;
        bool bigExhaustBottleShow = Kart.Buffs.GetBigExhaustBottleActive() && GameFeatures.Instance.Display_KartsVfx;

        SetActive(smallExhaustEffect, exhaustBottleShow && !bigExhaustBottleShow);
        SetActive(largeExhaustEffect, bigExhaustBottleShow);

        if (boostPadEffect != null)
        {
            bool show = Kart.IsBoostingOverPad();
            // The pad sound plays only when the effect turns on from inactive. Pad exhaust toggles
            // are updated only when the boost pad effect exists.
            if (this.shouldPlaySounds && !boostPadEffect.Active)
            {
                if (show)
                {
                    Sound.PostEvent("boost_pad", null);
                }
            }

            boostPadEffect.SetActive(show);

            if(boostPadExhaustEffect != null)
            {
                foreach (PooledVfxToggle toggle in boostPadExhaustEffect)
                {
                    toggle.SetActive(show);
                }
            }
        }

        if (shieldEffect != null)
        {
            // The shield shows while the visual buff is active and no cooldown is running.
            shieldEffect.SetActive(Kart.Buffs.GetShieldVisualActive() && !IsInShieldVisualCooldown());
        }

        if (magnetCasterEffect != null)
        {
            magnetCasterEffect.SetActive(Kart.IsAttachedToKart());
        }

        if (magnetTargetEffect != null)
        {
            magnetTargetEffect.SetActive(Kart.IsAttachedByKart());
        }

        if (pickupEffect != null)
        {
            // The pickup effect turns on when a box was just picked up and off once that flag
            // clears.
            if (!pickupEffect.Active)
            {
                if (Kart.Weapons.HasJustPickedUpBox())
                {
                    pickupEffect.SetActive(true);
                }
            }
            else
            {
                if (!Kart.Weapons.HasJustPickedUpBox())
                {
                    pickupEffect.SetActive(false);
                }
            }
        }

        // Passive effects are re-applied every frame from the current surface.
        ShowPassive(Kart.GetCurrentSurfaceType());

    }

    private bool IsInShieldVisualCooldown()
    {
        return shieldCooldownTime > 0f;
    }


    private void SetActive(List<PooledVfxToggle> list, bool active)
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            list[i].SetActive(active);
        }
    }

    private void ShowExhaustDriftVFX(int boostIndex)
    {
        // The cached index makes repeated calls with the same level free.
        if (this.exhaustDriftIndex != boostIndex)
        {
            this.exhaustDriftIndex = boostIndex;
            SetBoostVFXActive(exhaustDriftEffects, boostIndex);
        }
    }

    private void ShowExhaustVFX(int boostIndex)
    {
        if (this.exhaustIndex != boostIndex)
        {
            this.exhaustIndex = boostIndex;
            SetBoostVFXActive(exhaustBoostEffects, boostIndex);
        }
    }

    private void ShowWheelVFX(int boostIndex)
    {
        if (this.wheelVFXIndex != boostIndex)
        {
            this.wheelVFXIndex = boostIndex;
            SetBoostVFXActive(wheelBoostEffects, boostIndex);
        }
    }

    private void SetBoostVFXActive(List<List<PooledVfxToggle>> localList, int boostIndex)
    {
        // With kart VFX display off the index becomes -1, so every level is hidden. Example: index
        // 1 with three levels turns on only the level 1 list.
        if(!GameFeatures.Instance.Display_KartsVfx)
        {
            boostIndex = -1;
        }

        for (int i = localList.Count - 1; i >= 0; i--)
        {
            List<PooledVfxToggle> toggleList = localList[i];

            //show only the currently boosting one, hide the others (negative boostIndex => hide all)
            for (int j = toggleList.Count - 1; j >= 0; j--)
            {
                toggleList[j].SetActive(i == boostIndex);
            }
        }
    }


    private void ShowTrackSurfaceVFX(string trackType = null)
    {
        foreach (var entry in trackSurfaceEffects)
        {
            // A null surface matches no entry, so all track surface effects are hidden.
            bool shouldShow = trackType != null && entry.Key == trackType;
            foreach (PooledVfxToggle toggle in entry.Value)
            {
                toggle.SetActive(shouldShow);
            }
        }
    }

    private void ShowTrackSurfaceEntityVFX(com.torvinex.orca.config.TrackEntitySurfaceType surfaceType = com.torvinex.orca.config.TrackEntitySurfaceType.NA)
    {
        foreach (var entry in trackSurfaceEntityEffects)
        {
            // Only entries whose key equals the given type are shown, so the default NA shows only
            // an NA entry if one exists.
            bool shouldShow = entry.Key == surfaceType;
            foreach (PooledVfxToggle toggle in entry.Value)
            {
                toggle.SetActive(shouldShow);
            }
        }
    }

    private void ShowPassive(com.torvinex.orca.config.TrackEntitySurfaceType type)
    {
        foreach (var entry in passiveEffects)
        {
            // The effect whose surface key matches is shown and all others are hidden.
            entry.Value.SetActive(entry.Key == type);
        }
    }

    private void UpdateAnimation()
    {
        // The same values go to the kart and driver animators so both play in step.
        float speed = Kart.GetNormalizedSpeed();
        float steer = Kart.GetSteerInputDirection();
        float acceleration = Kart.GetViewAcceleration();
        if (Kart.IsBoosting())
        {
            // Boosting doubles the acceleration value sent to the animators.
            acceleration *= 2;
        }
        float lateralPos = Kart.GetLateralPosition();
        bool drifting = Kart.IsDrifting();
        bool jumping = Kart.GetHandling().IsBigJumping();
        bool jumpStarting = Kart.GetHandling().IsSmallJumpStarting();
        bool jumpLanding = Kart.GetHandling().IsSmallJumpLanding();
        float distanceToLand = jumping ? Kart.GetHandling().GetDistanceToBigJumpLanding() : 0f;
        bool falling = Kart.IsFallingOff();
        bool rainbow = Kart.Buffs.GetLockToSpline();
        // Lock-to-spline sets rainbowing and forces drifting off, so the two poses never mix.
        if (rainbow)
        {
            //rainbow different from drifting
            drifting = false;
        }

        // Skidding on the spot means throttle held while normalized speed is at most 0.2; it also
        // toggles the rear skid VFX.
        bool skiddingOnSpot = Kart.GetHandling().GetThrottleInput() > 0 && speed <= 0.2f;

        OrcaUtils.SetActive(wheelSkidEffects, skiddingOnSpot);

        if (KartAnimator != null)
        {
            KartAnimator.SetFloat(ID_normalizedSpeed, speed);
            KartAnimator.SetFloat(ID_steer, steer);
            KartAnimator.SetFloat(ID_acceleration, acceleration);
            KartAnimator.SetFloat(ID_lateralPos, lateralPos);
            KartAnimator.SetBool(ID_drifting, drifting);
            KartAnimator.SetBool(ID_skiddingOnSpot, skiddingOnSpot);
            KartAnimator.SetBool(ID_jumping, jumping);
            KartAnimator.SetFloat(ID_distanceToLand, distanceToLand);
            KartAnimator.SetBool(ID_smallJumpInAir, jumpStarting);
            KartAnimator.SetBool(ID_rainbow, rainbow);
            if (jumpLanding)
            {
                KartAnimator.SetTrigger(ID_smallJumpLand);
            }

            // Falling resets the landing trigger, which cancels one set in the same frame or still
            // pending.
            if (falling)
            {
                KartAnimator.ResetTrigger(ID_smallJumpLand);
            }
        }

        Animator driverAnimator = this.driver ? driver.DriverAnimator : null;
        if (driverAnimator)
        {
            driverAnimator.SetFloat(ID_normalizedSpeed, speed);
            driverAnimator.SetFloat(ID_steer, steer);
            driverAnimator.SetFloat(ID_acceleration, acceleration);
            driverAnimator.SetFloat(ID_lateralPos, lateralPos);
            driverAnimator.SetBool(ID_drifting, drifting);
            driverAnimator.SetBool(ID_skiddingOnSpot, skiddingOnSpot);
            driverAnimator.SetBool(ID_jumping, jumping);
            driverAnimator.SetFloat(ID_distanceToLand, distanceToLand);
            driverAnimator.SetBool(ID_smallJumpInAir, jumpStarting);
            driverAnimator.SetBool(ID_rainbow, rainbow);
            if (jumpLanding)
            {
                driverAnimator.SetTrigger(ID_smallJumpLand);
            }

            if (falling)
            {
                driverAnimator.ResetTrigger(ID_smallJumpLand);
            }
        }
    }

    private void DoCelebrate()
    {
        if (!this.hasCelebrated)
        {
            this.hasCelebrated = true;

            string trigger = "raceOver";
            if (this.FinishPositionWasLoss())
            {
                trigger = "raceOverLost";
            }

            // The race-over parameter must be a Bool. If it is missing, hasCelebrated is already
            // set, so it is not retried.
            if (this.animatorParams != null && this.animatorParams.ContainsKey(trigger) && this.animatorParams[trigger] == AnimatorControllerParameterType.Bool)
            {
                if (KartAnimator != null) KartAnimator.SetBool(trigger, true);
                if (driver != null && driver.DriverAnimator != null) driver.DriverAnimator.SetBool(trigger, true);
            }
        }
    }

    private bool FinishPositionWasLoss()
    {
        if (this.Kart != null)
        {
            // With a map template, a finish is a loss when the position is above winPosition; for
            // example winPosition 3 and position 4 is a loss. Without one, position 4 or worse
            // counts as a loss.
            if (this.Kart.World != null && this.Kart.World.Setup != null && this.Kart.World.Setup.MapTemplate != null)
            {
                return this.Kart.GetcurrentPosition() > this.Kart.World.Setup.MapTemplate.winPosition;
            }
            return this.Kart.GetcurrentPosition() >= 4;
        }
        return false;
    }
    /**
     * Trigger a race animation.
     */
    private void TriggerAnimation(string name)
    {

        // Unlike TryTriggerAnimation, no parameter check is made before setting the trigger.
        if (KartAnimator)
        {
            KartAnimator.SetTrigger(name);
        }

        if (driver && driver.DriverAnimator)
        {
            driver.DriverAnimator.SetTrigger(name);
        }
    }


    //returns false if it interpolated along super high wheel position 
    private bool CalculateRotationFromGround(out float y, out Vector3 up, out Vector3 fwd)
    {
        // Fits the ground under the four wheel anchors. It returns false and keeps the current up
        // and forward when it skips the fit.
        Vector3 initialUp = this.KartParent.transform.rotation * Vector3.up;

        y = 0;

        Camera cam = Camera.main;
        // 22500 is 150 squared, so karts more than 150 m from the main camera skip the raycasts.
        if (cam && Vector3.SqrMagnitude(transform.position - cam.transform.position) > 22500)
        {
            up = initialUp;
            fwd = transform.forward;
            return false;
        }

        // Points go in front-left, front-right, rear-left, rear-right order. A missed ray adds
        // nothing, and the fit needs all four hits.
        _calRotPosCache.Clear();
        AddPoint(_calRotPosCache, FrontLeftRay, initialUp);
        AddPoint(_calRotPosCache, FrontRightRay, initialUp);
        AddPoint(_calRotPosCache, RearLeftRay, initialUp);
        AddPoint(_calRotPosCache, RearRightRay, initialUp);

        if (_calRotPosCache.Count >= 4)
        {
            // Plane A runs through front-left, front-right and rear-left; plane B through
            // front-right, rear-right and rear-left. Together they split the wheel quad along the
            // front-right to rear-left diagonal.
            planeA.Set3Points(_calRotPosCache[0], _calRotPosCache[1], _calRotPosCache[2]);
            planeB.Set3Points(_calRotPosCache[1], _calRotPosCache[3], _calRotPosCache[2]);

            float dist1 = planeA.GetDistanceToPoint(transform.position);
            float dist2 = planeB.GetDistanceToPoint(transform.position);

            // The offset is the negated mean of the root's signed distances to both planes.
            y = -(dist1 + dist2) / 2.0f;

            up = (planeA.normal + planeB.normal).normalized;
            // Forward is taken from the rear-left hit toward the front-left hit.
            fwd = (_calRotPosCache[0] - _calRotPosCache[2]).normalized;
            return true;
        }
        else
        {
            up = initialUp;
            fwd = transform.forward;
            return false;
        }
    }

    private void AddPoint(List<Vector3> points, GameObject wheel, Vector3 initialUp)
    {
        if (wheel != null)
        {
            Vector3 pos = wheel.transform.position;
            // The ray starts 2 m above the anchor and is cast 3 m, so only ground within 1 m below
            // the anchor counts.
            ray.origin = pos + initialUp * 2f;
            ray.direction = -initialUp;

            if (Physics.Raycast(ray, out hitInfo, 3f, trackLayerMask))
            {
                points.Add(hitInfo.point);
            }
        }
    }

    private void UpdateWheels(float deltaTime)
    {
        // Front wheels spin from the last measured speed, with opposite signs for the left and
        // right sides.
        float speed = lastSpeed;

        RotateWheel(FrontLeftWheel, -speed, deltaTime);
        RotateWheel(FrontRightWheel, speed, deltaTime);

        float minSpeed = Kart.Template.handling.minSpeed;
        // With throttle held below the minimum speed, the rear wheels spin at the midpoint of min
        // and max speed; for example min 2 and max 30 give 16.
        if (Kart.GetHandling().GetThrottleInput() > 0 && lastSpeed < minSpeed) //force wheels to turn even if the kart is not moving
        {
            speed = Mathf.Lerp(minSpeed, Kart.Template.handling.maxSpeed, 0.5f);
        }

        RotateWheel(RearLeftWheel, -speed, deltaTime);
        RotateWheel(RearRightWheel, speed, deltaTime);
    }

    private void RotateWheel(GameObject wheel, float speed, float deltaTime)
    {
        if (wheel != null)
        {
            // The turn per frame is speed times deltaTime times wheelRotateSpeed degrees. Example:
            // 10 m/s, 0.02 s and 300 give 60 degrees about the local right axis.
            wheel.transform.Rotate(Vector3.right, -speed * deltaTime * this.wheelRotateSpeed);
        }
    }


    /**
     * Create a new View instance using the KartTemplate information.
     */
    public static KartView Create(KartEntity kart)
    {
        if (kart != null)
        {
            GameObject prefab = null;
            // The skin prefab is tried first and the template prefab is the fallback.
            if (kart.Skin != null && kart.Skin.prefab != null)
            {
                prefab = AssetLoader.GetInstance().Load(kart.Skin.prefab) as GameObject;
            }

            if (prefab == null && kart.Template != null && kart.Template.prefab != null)
            {
                prefab = AssetLoader.GetInstance().Load(kart.Template.prefab) as GameObject;
            }

            // (If the above conditions are false, we'll raise an error later.)
            if (prefab != null)
            {
                GameObject instance = AssetLoader.Instantiate(prefab);
                if (instance != null)
                {
                    KartView view = instance.GetComponent<KartView>();
                    // A KartView component is added when the prefab lacks one, and Init runs
                    // before the view is returned.
                    if (view == null)
                    {
                        view = instance.AddComponent<KartView>();
                    }
                    view.Init(kart);
                    return view;
                }
            }

        }


        if (kart != null && kart.Template != null)
        {
            // A failed load is logged only when a template id is available, and null is returned.
            Logger.LogCh("config", "Couldn't load view for kart " + kart.Template.id);
        }

        return null;
    }

    // UNITY ONLY
    private void OnDrawGizmos()
    {
        if (debugHeightOffGround != null)
        {
            foreach (DebugHeightData data in debugHeightOffGround)
            {
                // Cyan marks airborne samples, yellow samples flagged as ending a jump, and green
                // the rest; lines join the previous and current positions.
                Gizmos.color = (data.inAir ? Color.cyan : data.endingJump ? Color.yellow : Color.green);
                Gizmos.DrawSphere(data.positionNow, 0.25f);
                Gizmos.DrawLine(data.prev, data.positionNow);

                Gizmos.color = Color.cyan;
                // Shows the applied height offset along the stored up vector.
                Gizmos.DrawLine(data.positionNow, data.positionNow + data.finalUp * -data.finalOffsetY);

                Gizmos.color = new Color(0.9f, 0.4f, 0);
                Gizmos.DrawSphere(data.kartWorldPosition, 0.2f);
                Gizmos.DrawLine(data.positionNow, data.kartWorldPosition);

                if (!data.inAir)
                {
                    // Joins the spline position to the entity position for samples not in the air.
                    Gizmos.DrawLine(data.posOnSpline, data.kartWorldPosition);
                }
            }
        }

        if (this.Kart != null && this.Kart.GetController() != null)
        {
            // Also draws the kart controller's own debug output.
            this.Kart.GetController().DrawDebug(this.Kart);
        }
    }

    public void HandleReturnFromPause(float timePaused)
    {
        // The whole paused duration is passed as one delta, so timers such as the shield cooldown
        // advance by the full pause.
        this.DoUpdate(timePaused); //let the parts of the game that need the delta time to accumulate
        UpdatePosition(0f, true); //make the transform be on place right away since it was left behind lerping for more than a while

    }
}
