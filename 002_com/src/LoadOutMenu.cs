/*
 * Abstract base for pre-race loadout screens. Start caches the profile and runs the subclass
 * OnStart hook. It then creates a preview renderer if none exists, points it at the kartPreview
 * image, and calls PopulateKartLevel and the abstract kart and track populate methods. Subclasses
 * pass their KartLoadoutData to the protected helpers that draw the kart, character, passives and
 * track. Next and previous actions change a selection and re-run the abstract populate. Debug-only
 * widgets follow DeviceSettings.ShowHiddenContent and refresh when the debug toggle changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using com.torvinex.orca.config;
using System.Collections.Generic;

public abstract class LoadOutMenu : OrcaDialog
{
    [SerializeField] protected Text kartName = null;
    [SerializeField] protected Text trackName = null;
    [SerializeField] protected Text lapCount = null;
    [SerializeField] protected Text charName = null;
    [SerializeField] protected RawImage kartPreview = null; // Shows the kart
    [SerializeField] protected Text startsIn = null;
    [SerializeField] protected OrcaButton ReadyButton = null;
    [SerializeField] protected RawImage TrackBackground = null;
    [SerializeField] protected Button NextTrackButton;
    [SerializeField] protected Button PrevTrackButton;
    [SerializeField] protected KartPassiveSymbol[] PassiveSymbols = null;
    [SerializeField] protected KartPowerLevelSymbol PowerLevel = null;

    [SerializeField] private TrackPassiveSymbol TrackPassive = null;
    [SerializeField] protected Button[] KartSelectButtons = null;

    [SerializeField] protected GameObject KartLvlButtonContainer;
    [SerializeField] protected Button IncKartLvlButton;
    [SerializeField] protected Button DecKartLvlButton;
    [SerializeField] protected Text KartLvlLabel;
    [SerializeField] protected GameObject KartLvlLabelHolder;
    [SerializeField] protected TMPro.TextMeshProUGUI PowerText;
    [SerializeField] private ToggleDebugShowHiddenBtn contentDebugBtn;

    /// <summary>
    /// Assigned in Start; null before that, including during OnEnable.
    /// </summary>
    protected UserProfile profile = null;
    protected KartCharacterUIRenderer kartPreviewRenderer = null;
    /// <summary>
    /// The character drawn last, used to play the intro animation only when the character changes.
    /// </summary>
    protected CharacterTemplate prevChar = null;
    /// <summary>
    /// Updated only when PopulateTrack receives a non-null track.
    /// </summary>
    protected TrackTemplate selectedTrack = null;
        
    protected LoadOutMenu()
    {
    }

    protected virtual void OnEnable()
    {
        if (contentDebugBtn != null)
            contentDebugBtn.Changed += ToggleDebugContent;
        // Applies the current setting immediately on enable, not just on later toggles.
        ToggleDebugContent();
    }

    protected virtual void ToggleDebugContent()
    {
        if (PowerText != null)
            GameObjectUtils.SetActiveIfExists(PowerText.gameObject, DeviceSettings.ShowHiddenContent);
        GameObjectUtils.SetActiveIfExists(KartLvlButtonContainer, DeviceSettings.ShowHiddenContent);
    }

    protected virtual void OnStart()
    {
    }

    protected override void Start()
    {
        base.Start();

        profile = Session.Instance.Profile;

        // OnStart runs before the renderer setup and populate calls, so subclasses can prepare
        // data those calls need.
        OnStart();

        if (kartPreviewRenderer == null)
        {
            kartPreviewRenderer = gameObject.AddComponent<KartCharacterUIRenderer>();
            // Rotates and LoadAsync are set only on a renderer that Start creates itself.
            kartPreviewRenderer.Rotates = true;
            kartPreviewRenderer.LoadAsync = false;
        }
        kartPreviewRenderer.SetDestination(kartPreview);
        
        if (kartPreview != null)
            kartPreview.gameObject.SetActive(true);

        PopulateKartLevel();
        PopulateKartAndCharacter();
        PopulateTrack();

        if (PowerText != null)
        {
            PowerText.text = "Power " + profile.Power;
            PowerText.gameObject.SetActive(DeviceSettings.ShowHiddenContent);
        }
    }

    /// <summary>
    /// The first populate passes -80.0f as the first float argument to SetKart; later calls pass 0.
    /// </summary>
    bool populatingForFirstTime = true;
    protected void PopulateKartAndCharacter(KartLoadoutData loadoutData)
    {
        if (kartPreviewRenderer == null)
        {
            // Fallback creation when this runs before Start has made the renderer.
            kartPreviewRenderer = gameObject.AddComponent<KartCharacterUIRenderer>();
        }

        CharacterTemplate character = profile.Characters.GetSelectedCharacter();

        if (populatingForFirstTime)
        {
            populatingForFirstTime = false;
            kartPreviewRenderer.SetKart(loadoutData.GetSelectedKart(), character, loadoutData.GetSelectedKartSkin(), loadoutData.GetSelectedKartTint(), this.transform, -80.0f, 0.0f, 1.0f);
        }
        else
        {
            kartPreviewRenderer.SetKart(loadoutData.GetSelectedKart(), character, loadoutData.GetSelectedKartSkin(), loadoutData.GetSelectedKartTint(), this.transform, 0.0f, 0.0f, 1.0f);
        }

        // prevChar starts null, so the first populate with a character plays the intro animation.
        // The comparison is by reference.
        if (prevChar != character)
        {
            kartPreviewRenderer.PlayIntoAnimation();
        }
        
        KartTemplate kart = loadoutData.GetSelectedKart();
        if (kart != null && kartName != null)
        {
            kartName.text = Lang.Tran(kart.name);
        }

        if (character != null && charName != null)
        {
            charName.text = Lang.Tran(character.name);
        }

        foreach (KartPassiveSymbol symbol in PassiveSymbols)
        {
            if (symbol != null)
                symbol.Populate(loadoutData);
        }
        
        prevChar = character;
    }

    protected void PopulateTrack(TrackTemplate selected)
    {
        if (selected != null)
        {
            selectedTrack = selected;
            trackName.text = Lang.Tran(selected.name);
            // Lap text, e.g. numLaps 3 gives "3 Laps" through the fallback template.
            lapCount.text = Lang.Tran("loadout.lapCount", new Dictionary<string, string> { { "lapCount", String.Empty + selected.numLaps } }, "[lapCount] Laps");

            if (TrackBackground != null)
            { 
                var asset = selected.kartSelectBg;
                if (asset != null)
                {
                    var loadAsset = AssetLoader.GetInstance().Load(asset);
                    // The background accepts a Sprite, using its texture, or a Texture. Any other
                    // asset type leaves the background unchanged.
                    if (loadAsset is Sprite)
                        TrackBackground.texture = (loadAsset as Sprite).texture;
                    else if (loadAsset is Texture)
                        TrackBackground.texture = loadAsset as Texture;
                }
            }

            if (TrackPassive != null)
                TrackPassive.Populate(selected);
        }
        else
        {
            // A null track shows "???" and keeps the previously selected track.
            trackName.text = "???";
        }
    }

    protected void NextKart(KartLoadoutData loadoutData)
    {
        OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
        // The selection changes first, then the subclass override redraws using its own loadout
        // data.
        loadoutData.SelectNext();
        PopulateKartAndCharacter();
    }

    public void PrevKart(KartLoadoutData loadoutData)
    {
        OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
        loadoutData.SelectPrev();
        PopulateKartAndCharacter();
    }

    public virtual void NextChar()
    {
        OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
        // Character selection lives on the profile, so it is shared beyond this menu.
        profile.Characters.SelectNext();
        PopulateKartAndCharacter();
    }

    public virtual void PrevChar()
    {
        OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
        profile.Characters.SelectPrevious();
        PopulateKartAndCharacter();
    }

    public abstract void PopulateKartAndCharacter();
    public abstract void PopulateTrack();
    public abstract void ReadyClick();

    protected virtual void PopulateKartLevel()
    {
        // The base version hides the level label; subclasses can override it to show a level.
        if (KartLvlLabel != null)
            KartLvlLabel.gameObject.SetActive(false);
    }
}
