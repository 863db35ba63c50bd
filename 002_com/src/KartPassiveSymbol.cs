/*
 * Shows one of a kart's three passive abilities for an upgrade level: the icon sprite on each
 * image, the tooltip text, and either an unlocked or a locked look. Both public Populate overloads
 * resolve an upgrade path, from a loadout's selected kart and level or from a profile's current
 * entry for a kart id, and hand it to the private Populate, which picks the icon and tooltip by
 * Number. The noTooltip flag set there is read by OnPointerDown. Pressing shows the Tooltip object
 * only while a tooltip is available, and releasing or leaving hides it again.
 */
using UnityEngine;
using com.torvinex.orca.config;
using com.torvinex.assets;
using UnityEngine.UI;
using com.torvinex.unityui;
using UnityEngine.EventSystems;

public class KartPassiveSymbol : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
    /// <summary>
    /// Picks which of the upgrade path's three passive icon and tooltip pairs the private Populate
    /// reads.
    /// </summary>
    public enum PassiveNumber {
        PRIMARY,
        SECOND,
        THIRD
    }

    [UnityEngine.SerializeField]
    private GameObject Tooltip;

    [UnityEngine.SerializeField]
    private OrcaTextSymbol TooltipText;

    [UnityEngine.SerializeField]
    private GameObject LockedState;

    [UnityEngine.SerializeField]
    private GameObject LockedStateDark;

    [UnityEngine.SerializeField]
    private GameObject DefaultState;

    [UnityEngine.SerializeField]
    private GameObject TickedState;

    [UnityEngine.SerializeField]
    private Image[] images;

    [UnityEngine.SerializeField]
    private PassiveNumber number;

    /// <summary>
    /// When false, Populate sets noTooltip even if tooltip text exists, so pressing never opens
    /// Tooltip.
    /// </summary>
    [UISymbolProperty]
    public bool ShowTooltip {
        get { return showTooltip; }
        set { showTooltip = value;}
    }
	
    [UnityEngine.SerializeField]
    private bool showTooltip = true;

    /// <summary>
    /// Written by Populate. OnPointerDown opens Tooltip only while this is false.
    /// </summary>
    private bool noTooltip = false;

    /// <summary>
    /// Chooses which of the two locked objects the fallback at the end of Populate activates.
    /// </summary>
    [UnityEngine.SerializeField]
    private bool useDarkVersion;

    [UISymbolProperty]
    public PassiveNumber Number {
        get {return number;}
        set {number = value;}
    }

    [UISymbolProperty]
    public bool UseDarkVersion {
        get {return useDarkVersion;}
        set {useDarkVersion = value;}
    }

    public void Populate (KartLoadoutData loadOut, TrackTemplate trackTemplate = null) {
        KartUpgradePathTemplate currentUpgradePath = OrcaConfigUtils.GetUpgradePathForLevel(loadOut.GetSelectedKart(), loadOut.GetSelectedKartLevel());
        Populate(currentUpgradePath);
    }

    public void Populate (PlayerProfile profile, uint kartId, TrackTemplate trackTemplate = null) {
        KartUpgradePathTemplate currentUpgradePath = profile.KartLevels.GetCurrentUpgradeEntry(kartId);
        Populate(currentUpgradePath);
    }

    /// <summary>
    /// The unlocked look needs a live component, a non-null path, a non-null icon asset and a load
    /// that yields a Sprite. Every other case falls through to the locked block. For example,
    /// SECOND with no icon shows LockedStateDark when UseDarkVersion is set, and LockedState
    /// otherwise.
    /// </summary>
    void Populate (KartUpgradePathTemplate upgradePath, TrackTemplate trackTemplate = null) {
        if (this && upgradePath != null) {
            UnityAsset passiveIcon = null;
            string titleDisplay = string.Empty;
            switch (Number) {
                case PassiveNumber.PRIMARY:
                    passiveIcon = OrcaConfigUtils.GetPrimaryPassiveIcon(upgradePath);
                    titleDisplay = OrcaConfigUtils.GetPrimaryPassiveTooltip(upgradePath);
                    break;
                case PassiveNumber.SECOND:
                    passiveIcon = OrcaConfigUtils.GetSecondPassiveIcon(upgradePath);
                    titleDisplay = OrcaConfigUtils.GetSecondPassiveTooltip(upgradePath);
                    break;
                case PassiveNumber.THIRD:
                    passiveIcon = OrcaConfigUtils.GetThirdPassiveIcon(upgradePath);
                    titleDisplay = OrcaConfigUtils.GetThirdPassiveTooltip(upgradePath);
                    break;
            }

            // With no TooltipText assigned, noTooltip keeps whatever value it already had.
            if (TooltipText != null) {
                if (!string.IsNullOrEmpty(titleDisplay) && showTooltip) {
                    TooltipText.text = titleDisplay;
                    noTooltip = false;
                } else {
                    noTooltip = true;
                }
            }

            if (passiveIcon != null) {
                // The "as" cast yields null for an asset that is not a Sprite, and that sends
                // control to the locked fallback.
                Sprite newSprite = AssetLoader.GetInstance().Load (passiveIcon) as Sprite;
                if (newSprite != null) {
                    if (images != null) {
                        foreach (Image image in images) {
                            if (image != null) {
                                image.sprite = newSprite;
                            }
                        }
                    }

                    // Since this is fixed at false, this branch shows DefaultState and hides
                    // TickedState and both locked objects.
                    bool newIsLocked = false;

                    GameObjectUtils.SetActiveIfExists(LockedState, false);
                    GameObjectUtils.SetActiveIfExists(LockedStateDark, false);
                    GameObjectUtils.SetActiveIfExists(DefaultState, !newIsLocked);
                    GameObjectUtils.SetActiveIfExists(TickedState, newIsLocked);
                    // Returning here skips the locked fallback below.
                    return;
                }
            }
        }
        // Exactly one of the two locked objects is shown, chosen by UseDarkVersion.
        GameObjectUtils.SetActiveIfExists(LockedState, !UseDarkVersion);
        GameObjectUtils.SetActiveIfExists(LockedStateDark, UseDarkVersion);
        GameObjectUtils.SetActiveIfExists(DefaultState, false);
        GameObjectUtils.SetActiveIfExists(TickedState, false);
        // A locked slot hides the tooltip; a later populate with text clears noTooltip again.
        noTooltip = true;
    }

    public void OnPointerEnter (PointerEventData eventData) {

    }

    public void OnPointerExit (PointerEventData eventData) {
        if (Tooltip != null) {
            Tooltip.SetActive(false);
        }
    }

    /// <summary>
    /// The tooltip is visible only while the pointer is held. Up and exit both hide it.
    /// </summary>
    public void OnPointerDown (PointerEventData eventData) {
        if (Tooltip != null && !noTooltip) {
            Tooltip.SetActive(true);
        }
    }

    public void OnPointerUp (PointerEventData eventData) {
        if (Tooltip != null) {
            Tooltip.SetActive(false);
        }
    }
}
