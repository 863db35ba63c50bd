/*
 * Loads a kart prefab, or a skin prefab that replaces it, and a character prefab, then
 * instantiates both under KartHolder with the driver seated on the kart. It also fires animator
 * triggers on them, either on click or at random intervals. Init is the usual entry point: it
 * moves the scene to a fresh world position, applies the rotator and floor switches, and calls
 * Populate. Loading runs as a chain Populate → PopulateFromKartPrefab → StartLoadingCharacter →
 * SpawnCharacter → FinishLoading, either in a single call or through AssetLoader callbacks. Every
 * step shares the loadToken counter, so callbacks from a superseded Populate call are dropped.
 */
using UnityEngine;
using com.torvinex.orca.config;
using System;
using System.Collections;

public class KartPreviewScene : MonoBehaviour
{
    /// <summary>
    /// First world coordinate handed out by Init; the shared counter cycles back to this value.
    /// </summary>
    private const int startingPosition = 1000;

    public Camera cam;
    public GameObject LoadingSpinner;
    public GameObject KartHolder;
    public InputRotator CameraRotator;
    public GameObject Floor;

    /// <summary>
    /// Static, so all preview scenes share it. Each Init takes the current value and adds 100,
    /// wrapping at 4000, which gives 30 distinct positions (1000, 1100 … 3900) before one is
    /// reused.
    /// </summary>
    private static int position = startingPosition;
    private KartView kartView;
    private DriverView driverView;
    private Coroutine animationSeq;
    private bool isLoading;
    /// <summary>
    /// Every Populate increments it. Async callbacks compare the value they captured against it and
    /// return early if a newer Populate has started since.
    /// </summary>
    private int loadToken;

    /// <summary>
    /// Tears down the previous kart and driver and starts loading new ones. When asynchronous is
    /// false the whole chain completes before this returns. Otherwise IsLoaded stays false until
    /// FinishLoading runs from a callback.
    /// </summary>
    public void Populate(KartTemplate kart, CharacterTemplate character, KartSkinTemplate skin, KartTintTemplate tint, bool asynchronous = true)
    {
        isLoading = asynchronous;
        loadToken++;
        var token = loadToken;
        if (LoadingSpinner != null)
        {
            LoadingSpinner.SetActive(isLoading);
        }

        // Destroy only takes effect later in the frame, but the references are cleared at once so
        // no later step touches the old objects.
        if (kartView != null)
        {
            Destroy(kartView.gameObject);
            kartView = null;
        }

        if (driverView != null)
        {
            Destroy(driverView.gameObject);
            driverView = null;
        }

        // A skin with its own prefab replaces the kart's prefab. A null kart with no skin prefab
        // leaves KartAsset null, and loading skips straight to the driver.
        var KartAsset = kart == null ? null : kart.prefab;
        if (skin != null && skin.prefab != null)
        {
            KartAsset = skin.prefab;
        }

        if (KartAsset != null)
        {
            Logger.LogCh("config", "About to load " + KartAsset.id);

            if (asynchronous)
            {
                AssetLoader.GetInstance().LoadAsync(KartAsset, (obj) =>
                {
                    if (token != loadToken)
                    {
                        return;
                    }
                    PopulateFromKartPrefab(kart, character, tint, obj, asynchronous);
                });
            }
            else
            {
                var obj = AssetLoader.GetInstance().Load(KartAsset);
                if (obj != null)
                {
                    Logger.Log("Prefab Loaded! " + obj);
                }
                else
                {
                    Logger.Log("Prefab did not load " + KartAsset.id);
                }
                // Called even when the load returned null; PopulateFromKartPrefab then skips the
                // kart but still loads the driver.
                PopulateFromKartPrefab(kart, character, tint, obj, asynchronous);
            }
        }
        else
        {
            StartLoadingCharacter(kart, character, asynchronous, null);
        }
    }

    /// <summary>
    /// True once FinishLoading has run, or immediately after a synchronous Populate, because
    /// isLoading is only set to true on the asynchronous path.
    /// </summary>
    public bool IsLoaded()
    {
        return !isLoading;
    }

    private void PopulateFromKartPrefab(KartTemplate kart, CharacterTemplate character, KartTintTemplate tint, UnityEngine.Object kartPrefab, bool asynchronous)
    {
        GameObject kartInstance = null;
        if (kartPrefab != null)
        {
            kartInstance = Instantiate(kartPrefab) as GameObject;
            if (KartHolder != null)
            {
                kartInstance.transform.SetParent(KartHolder.transform);
            }

            // Reset after parenting so the kart sits at the holder's origin, with no offset, scale
            // or rotation carried over from the prefab.
            kartInstance.transform.localPosition = Vector3.zero;
            kartInstance.transform.localScale = Vector3.one;
            kartInstance.transform.localRotation = Quaternion.identity;

            kartView = kartInstance.GetComponent<KartView>();
            if (kartView != null)
            {
                // This scene reads KartView only for its references (KartModel, DriverParent,
                // KartParent, KartAnimator); the component itself is switched off.
                kartView.enabled = false;

                if (tint != null)
                {
                    var model = kartView.KartModel;
                    if (model != null)
                    {
                        // Reading material gives each renderer its own material instance, so the
                        // tint parsed from the hex string does not change the shared material.
                        var skinnedMeshRenderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
                        foreach (var smr in skinnedMeshRenderers)
                        {
                            smr.material.SetColor("_Tint", tint.colour.GetColorFromHexString());
                        }
                    }
                }
            }
        }

        StartLoadingCharacter(kart, character, asynchronous, kartInstance);
    }

    private void StartLoadingCharacter(KartTemplate kart, CharacterTemplate character, bool asynchronous, GameObject kartInstance)
    {
        if (character != null && character.prefab != null)
        {
            if (asynchronous)
            {
                // Re-read here rather than passed in. When called from the kart callback it equals
                // that callback's captured token, since the callback has already passed its check.
                var token = loadToken;
                AssetLoader.GetInstance().LoadAsync(character.prefab, (charObj) =>
                {
                    if (token != loadToken)
                    {
                        return;
                    }
                    SpawnCharacter(kart, character, charObj, kartInstance);
                });
            }
            else
            {
                var charObj = AssetLoader.GetInstance().Load(character.prefab);
                SpawnCharacter(kart, character, charObj, kartInstance);
            }
        }
        else
        {
            // No character to load, so the chain ends here; the kart, if any, is already in place.
            FinishLoading();
        }
    }

    private void FinishLoading()
    {
        isLoading = false;
        if (LoadingSpinner != null)
        {
            LoadingSpinner.SetActive(false);
        }
    }

    private void SpawnCharacter(KartTemplate kart, CharacterTemplate character, UnityEngine.Object charObj, GameObject kartInstance)
    {
        GameObject driverInstance;

        if (charObj != null)
        {
            driverInstance = Instantiate(charObj) as GameObject;
            if (driverInstance != null)
            {
                driverView = driverInstance.GetComponent<DriverView>();

                // Parent choice, in order: the kart's DriverParent, then the kart instance root,
                // then KartHolder. If none exists the driver stays at the scene root but is still
                // zeroed below.
                if (kartView != null && kartView.DriverParent != null)
                {
                    driverInstance.transform.parent = kartView.DriverParent.transform;
                }
                else if (kartInstance != null)
                {
                    driverInstance.transform.SetParent(kartInstance.transform);
                }
                else if (KartHolder != null)
                {
                    driverInstance.transform.SetParent(KartHolder.transform);
                }

                driverInstance.transform.localPosition = Vector3.zero;
                driverInstance.transform.localScale = Vector3.one;
                driverInstance.transform.localRotation = Quaternion.identity;

                // With no kart the driver is shown alone and is switched to its UI animation
                // controller.
                if (driverView != null && kart == null)
                {
                    driverView.SwitchToUiAnimController();
                }
            }
        }

        // A positive character scale sizes the kart's KartParent, not the driver. For example,
        // scale 1.25 sets KartParent to (1.25, 1.25, 1.25), while zero or a negative scale leaves
        // it at 1.
        var modifier = 1f;
        if (character != null && character.scale > 0f)
        {
            modifier = character.scale;
        }

        if (kartView != null && kartView.KartParent != null)
        {
            kartView.KartParent.transform.localScale = new Vector3(modifier, modifier, modifier);
        }

        // Reached on every path through this method, even when charObj is null, so the spinner is
        // always hidden at the end.
        FinishLoading();
    }

    /// <summary>
    /// Loads synchronously by default (async false), unlike Populate, whose default is
    /// asynchronous.
    /// </summary>
    public void Init(KartTemplate kart, CharacterTemplate character, bool rotate = true, bool showFloor = true, bool randomAnimate = false, KartSkinTemplate skin = null, KartTintTemplate tint = null, bool async = false)
    {
        transform.position = new Vector3(position, position, position);
        position += 100;
        if (position >= 4000)
        {
            position = startingPosition;
        }

        if (CameraRotator != null)
        {
            CameraRotator.enabled = rotate;
        }
        if (Floor != null)
        {
            Floor.SetActive(showFloor);
        }

        Populate(kart, character, skin, tint, async);

        // StartCoroutine cannot run on an inactive GameObject, so random animation starts only
        // when the scene is active and a kart exists. Any earlier sequence is stopped first so two
        // never run at once.
        if (randomAnimate && gameObject.activeInHierarchy && kart != null)
        { 
            if (animationSeq != null)
            {
                StopCoroutine(animationSeq);
            }

            animationSeq = StartCoroutine(AnimationSequence());
        }
    }

    /// <summary>
    /// Loops until stopped by Init or by the object being disabled or destroyed. Each pass waits a
    /// random 3 to 8 seconds, then fires one random trigger.
    /// </summary>
    private IEnumerator AnimationSequence() 
    {
        while(true) {
            yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(3f, 8f));
            RandomAnimate();
        }
    }

    public void PlayFirstAnimation()
    {
        // Animations is either null or non-empty, so index 0 is always valid here.
        var anims = Animations;
        if (anims != null)
        {
            TriggerAnimation(anims[0]);
        }
    }

    private void RandomAnimate()
    {
        var anims = Animations;
        if (anims != null)
        {
            // The integer overload of Range excludes the upper bound, so i runs from 0 to
            // Length-1.
            var i = UnityEngine.Random.Range(0, anims.Length);
            TriggerAnimation(anims[i]);
        }
    }

    /// <summary>
    /// Sends the same trigger name to both the kart and driver animators, skipping either one that
    /// is missing or destroyed.
    /// </summary>
    private void TriggerAnimation(string name)
    {
        if (kartView && kartView.KartAnimator)
        {
            kartView.KartAnimator.SetTrigger(name);
        }

        if (driverView && driverView.DriverAnimator)
        {
            driverView.DriverAnimator.SetTrigger(name);
        }
    }

    /// <summary>
    /// Returns null both when settings are missing and when the trigger list is empty, so callers
    /// need only a null check before indexing.
    /// </summary>
    private string[] Animations
    {
        get
        {
            if (Config.Shared.Settings == null ||
                Config.Shared.Settings.UI == null)
            {
                return null;
            }

            var triggers = Config.Shared.Settings.UI.kartPreviewTriggers;
            if (triggers == null || triggers.Length == 0)
            {
                return null;
            }

            return triggers;
        }
    }

    /// <summary>
    /// Clicks are ignored while the camera rotator reports that it is rotating.
    /// </summary>
    public void OnClicked()
    {
        if (CameraRotator == null || !CameraRotator.IsRotating())
        {
            var trig = "click";
            if (kartView && kartView.KartAnimator)
            {
                var parms = kartView.KartAnimator.parameters;

                // The parameter list is searched so that SetTrigger is only called on animators
                // that actually declare a "click" trigger.
                foreach (var p in parms)
                {
                    if (p.name.Equals(trig) && p.type == AnimatorControllerParameterType.Trigger)
                    {
                        kartView.KartAnimator.SetTrigger(trig);
                    }
                }
            }

            if (driverView && driverView.DriverAnimator)
            {
                var parms = driverView.DriverAnimator.parameters;

                foreach (var p in parms)
                {
                    if (p.name.Equals(trig) && p.type == AnimatorControllerParameterType.Trigger)
                    {
                        driverView.DriverAnimator.SetTrigger(trig);
                    }
                }
            }
        }
    }
}
