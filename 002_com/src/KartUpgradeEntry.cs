/*
 * Shows one kart in a list: its buy or upgrade state, its level and power, its passive icons, a
 * rendered kart image, and a marker for owned new tints or skins. Clicking it raises
 * onKartSelected. Populate is the single refresh path. The owner calls it, and so do the profile's
 * resource, XP level and kart level events, which Populate subscribes to on its Init pass and
 * OnDestroy removes. Work is cached: UpdateDisplay runs only on a state change, passives only on a
 * level change, and rendering only while invalidated. Rendering is deferred to Load, which a
 * coroutine calls a frame later and Update calls every frame.
 */
using com.torvinex.orca.config;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.unityui;

public class KartUpgradeEntry : MonoBehaviour
{
    /// <summary>
    /// Each group is shown only in its matching state by UpdateDisplay. Bought also covers
    /// MaxLevel, and CanBuyForFirstTime covers the no-currency variant.
    /// </summary>
    public GameObject[] DisabledNotAtLevel;
    public GameObject[] CanBuyForFirstTime;
    public GameObject[] Bought;
    public GameObject[] BoughtCanUpgrade;

    public KartPowerLevelSymbol[] CurrentLevel;
    public RawImage KartImage;

    public KartPassiveSymbol[] PrimaryPassive;

    public RoosterSymbol TintOrSkinRooster;

    public Material DisabledMaterial;

	public UIAnimSequence OnLoadedAnim;

    /// <summary>
    /// Created in Awake, so Awake must run before Populate. It is destroyed in OnDestroy.
    /// </summary>
    private KartCharacterUIRenderer kartRenderer;
    private KartTemplate kart;

    /// <summary>
    /// Init marks the entry as not yet set up for this.kart. Populate resets to Init when the kart
    /// changes, so the kart, click and event wiring is redone. A different state from GetState then
    /// triggers UpdateDisplay.
    /// </summary>
    private PlayerKartLevels.State CurrentState = PlayerKartLevels.State.Init;
    /// <summary>
    /// Starts as null. If GetLevel also returns null, null != null is false and the level check
    /// skips the passives.
    /// </summary>
    private int? lastKartLevel;

    private KartTintTemplate tint;
    private KartSkinTemplate skin;
    /// <summary>
    /// Set in Awake and whenever the selected skin or tint differs from the last one rendered. Only
    /// Load clears it.
    /// </summary>
    private bool invalidated;

    public event Action<KartTemplate> onKartSelected;

    void Awake()
    {
        kartRenderer = gameObject.AddComponent<KartCharacterUIRenderer>();
        kartRenderer.IsAnimated = false;
        kartRenderer.SetDestination(KartImage);
        invalidated = true;
    }

	public void Animate(float delay)
	{
		OnLoadedAnim.Delay = delay;
		OnLoadedAnim.OnTriggerSequence ();
	}

	public void Populate(KartTemplate kart)
    {
        // This is a reference comparison. Passing the same kart keeps the current state and its
        // cached checks.
        if (kart != this.kart)
        {
            CurrentState = PlayerKartLevels.State.Init;
        }

        KartSkinTemplate newSkin = Session.Instance.Profile.KartLevels.GetSelectedSkin(kart);
        KartTintTemplate newTint = Session.Instance.Profile.KartLevels.GetSelectedTint(kart);

        // The comparison is with the skin and tint Load last rendered, not with the previous
        // Populate call, so the flag stays set until Load runs.
        if (newSkin != skin || newTint != tint)
        {
            invalidated = true;
        }

        // Only on this pass is this.kart assigned, so every later call works with that kart.
        if (CurrentState == PlayerKartLevels.State.Init)
        {
            this.kart = kart;
            OrcaButton button = GetComponent<OrcaButton>();

            if (button != null)
            {
                // Removing before adding keeps exactly one click handler across repeated Init
                // passes.
                button.onClick -= OnClick;
                button.onClick += OnClick;
            }

            // These are re-added on every init pass, including each kart switch; removing first
            // keeps one of each so OnDestroy's single removal clears them.
            Session.Instance.Profile.Resources.OnResourceChanged -= OnResourcesChanged;
            Session.Instance.Profile.XpLevel.LevelChanged -= OnLevelChanged;
            Session.Instance.Profile.KartLevels.KartsChanged -= OnKartLevelsChanged;
            Session.Instance.Profile.Resources.OnResourceChanged += OnResourcesChanged;
            Session.Instance.Profile.XpLevel.LevelChanged += OnLevelChanged;
            Session.Instance.Profile.KartLevels.KartsChanged += OnKartLevelsChanged;
        }

        // Level and power are refreshed on every call, whether or not the state changed.
        foreach (KartPowerLevelSymbol s in CurrentLevel)
        {
            s.Populate(Session.Instance.Profile, this.kart.id);
        }

        PlayerKartLevels.State newState = Session.Instance.Profile.KartLevels.GetState(this.kart.id);

        if (newState != CurrentState)
        {
            CurrentState = newState;
            UpdateDisplay();
        }

        int? level = Session.Instance.Profile.KartLevels.GetLevel(this.kart.id);

        // For example, a level going from 3 to 4 repopulates the passives, while an unchanged
        // level skips them.
        if (level != lastKartLevel)
        {
            PopulatePassiveImages();
            lastKartLevel = level;
        }

        // Without a renderer the image stays hidden.
        if (KartImage != null && kartRenderer == null)
        {
            KartImage.gameObject.SetActive(false);
        }

        if (TintOrSkinRooster != null) {
            bool show = false;
            // The loop variables hide the tint and skin fields, so those fields are untouched
            // here. The marker shows if any tint or any skin is both owned and new.
            foreach (KartTintTemplate tint in this.kart.GetKartTints()) {
                if (tint.OwnsTintAndNew()) {
                    show = true;
                    break;
                }
            }
            foreach (KartSkinTemplate skin in this.kart.GetKartSkins()) {
                if (skin.OwnsSkinAndNew()) {
                    show = true;
                    break;
                }
            }
            TintOrSkinRooster.Show(show);
        }

        // A coroutine cannot start on an inactive object. An entry that is inactive now is
        // rendered by Update's Load once it is enabled.
        if (invalidated && isActiveAndEnabled)
        {
            StartCoroutine(DoLoad());
        }
    }

    private void OnDestroy()
    {
        // With no profile in the session, the event unsubscription is skipped.
        if (Session.HasProfile)
        {
            Session.Instance.Profile.Resources.OnResourceChanged -= OnResourcesChanged;
            Session.Instance.Profile.XpLevel.LevelChanged -= OnLevelChanged;
            Session.Instance.Profile.KartLevels.KartsChanged -= OnKartLevelsChanged;
        }

        if (kartRenderer)
        {
            kartRenderer.Destroy();
        }
    }

    /// <summary>
    /// Load waits one frame. Update may already have rendered by then, in which case this Load
    /// finds invalidated false and does nothing.
    /// </summary>
    private IEnumerator DoLoad()
    {
        yield return null;
        Load();
        yield return null;
    }

    /// <summary>
    /// Safe to call repeatedly, because it renders only while invalidated. The skin and tint read
    /// here become the baseline that Populate compares against.
    /// </summary>
    private void Load()
    {
        if (invalidated)
        {
            skin = Session.Instance.Profile.KartLevels.GetSelectedSkin(kart);
            tint = Session.Instance.Profile.KartLevels.GetSelectedTint(kart);

            kartRenderer.SetKart(kart, null, skin, tint);

            if (KartImage != null)
            {
                KartImage.gameObject.SetActive(true);
            }

            invalidated = false;
        }
    }

    private void Update()
    {
        Load();
    }

    void PopulatePassiveImages()
    {
        foreach (KartPassiveSymbol passive in this.PrimaryPassive)
        {
            passive.Populate(Session.Instance.Profile, this.kart.id);
        }
    }

    /// <summary>
    /// The kart image gets the normal material in buyable, bought, max and upgradable states, and
    /// DisabledMaterial in any other, such as DisabledNotAtLevel.
    /// </summary>
    void UpdateDisplay()
    {
        GameObjectUtils.SetAllActive(CurrentState == PlayerKartLevels.State.DisabledNotAtLevel, DisabledNotAtLevel);
        GameObjectUtils.SetAllActive(CurrentState == PlayerKartLevels.State.CanBuyForFirstTime || CurrentState == PlayerKartLevels.State.CanBuyForFirstTimeNoCurrency, CanBuyForFirstTime);
        GameObjectUtils.SetAllActive(CurrentState == PlayerKartLevels.State.Bought || CurrentState == PlayerKartLevels.State.MaxLevel, Bought);
        GameObjectUtils.SetAllActive(CurrentState == PlayerKartLevels.State.BoughtCanUpgrade, BoughtCanUpgrade);

        if (KartImage != null)
        {
            GameObjectUtils.SetActiveIfExists(KartImage.gameObject, true);
            KartImage.material = (CurrentState == PlayerKartLevels.State.CanBuyForFirstTime || CurrentState == PlayerKartLevels.State.CanBuyForFirstTimeNoCurrency || CurrentState == PlayerKartLevels.State.Bought || CurrentState == PlayerKartLevels.State.MaxLevel || CurrentState == PlayerKartLevels.State.BoughtCanUpgrade) ? null : DisabledMaterial;
        }

        PopulatePassiveImages();
    }

    void OnClick()
    {
        TutorialUtils.DestroyPointer();
        if (onKartSelected != null)
        {
            onKartSelected(this.kart);
        }
    }

    void OnResourcesChanged(string templateId, int amount)
    {
        // A destroyed component skips the refresh.
        if (this)
        {
            Populate(this.kart);
        }
    }

    void OnLevelChanged()
    {
        Populate(this.kart);
    }

    void OnKartLevelsChanged()
    {
        Populate(this.kart);
    }

    /// <summary>
    /// True whether or not the player has the currency.
    /// </summary>
    public bool CanBuy()
    {
        return CurrentState == PlayerKartLevels.State.CanBuyForFirstTime || CurrentState == PlayerKartLevels.State.CanBuyForFirstTimeNoCurrency;
    }

    public bool CanUpgrade()
    {
        return CurrentState == PlayerKartLevels.State.BoughtCanUpgrade;
    }
}
