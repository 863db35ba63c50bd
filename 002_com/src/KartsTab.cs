/*
 * Main-menu tab for buying and upgrading karts. It shows either a grid of kart entries or a panel
 * for the kart currently upgrading, depending on the profile. Repopulate makes that choice and is
 * re-run on kart purchase, upgrade start and complete, the last dialog closing, and the debug
 * hidden-content toggle. Tutorial arrow requests are stored in queue flags, replayed after each
 * Repopulate, and cleared by the matching purchase or upgrade event. While enabled, the tab holds
 * the dialog background lock and fades its own background as dialogs open and close.
 */
using UnityEngine;
using com.torvinex.unityui;
using com.torvinex.orca.config;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

public class KartsTab : TabBase
{
    /// <summary>
    /// Base delay before entry animations; KartStaggerAppear is added per grid diagonal step.
    /// </summary>
    public float KartDelayAppear = 0.4f;
    public float KartStaggerAppear = 0.2f;

    public GameObject NotUpgrading;
    public GameObject Upgrading;
    public OrcaTextSymbol WhichKartUpgrading;
    public KartCharacterUIRenderer KartCharacter;
    public KartUpgradeProgress UpgradeProgress;
    public GameObject EntryPrefab;

    /// <summary>
    /// Entries are reused by index across repopulates and are only ever added to, never removed
    /// here.
    /// </summary>
    private List<KartUpgradeEntry> entries;
    
    [SerializeField] public CanvasGroup dialogsBackground;
    [SerializeField] private ToggleDebugShowHiddenBtn contentDebugBtn;
    /// <summary>
    /// Lock token held while the tab is enabled; null means no lock is held.
    /// </summary>
    private SALocker.LockToken dialogBackgroundLocker;

    public Transform GridContainer;

    private void Awake()
    {
        // Repopulate runs before the event subscriptions; with no profile it logs an error and
        // returns.
        Repopulate();
        if (Session.HasProfile)
        {
            Session.Instance.Profile.KartLevels.OnKartPurchase += OnKartPurchase;
            Session.Instance.Profile.KartLevels.OnUpgradeStarted += OnKartUpgradeStarted;
            Session.Instance.Profile.KartLevels.OnUpgradeComplete += OnKartUpgradeComplete;
        }
    }

    void Start()
    {
        if (contentDebugBtn)
            contentDebugBtn.Changed += Repopulate;

        if (dialogsBackground)
        {
            dialogsBackground.alpha = 0.0f;
            dialogsBackground.gameObject.SetActive(false);
        }

        // No upgrade take place, animate in all of the karts
        if (Session.HasProfile && entries != null && !Session.Instance.Profile.KartLevels.IsUpgradingKart())
        {
            // Entries animate in only when no upgrade is running, since the grid is hidden during
            // an upgrade.
            for (int i = 0; i < entries.Count; i++)
            {
                // Assumes three columns and delays each entry by its row plus column. For example,
                // i=4 is row 1, col 1, giving 0.4 + 0.2*2 = 0.8s. Entries on the same
                // anti-diagonal appear together.
                int row = i / 3;
                int col = i % 3;
                entries[i].Animate(KartDelayAppear + KartStaggerAppear * (row + col));
            }
        }
    }

    private void OnDestroy()
    {
        if (contentDebugBtn)
            contentDebugBtn.Changed -= Repopulate;

        // Clean up events
        if (Session.HasProfile)
        {
            Session.Instance.Profile.KartLevels.OnKartPurchase -= OnKartPurchase;
            Session.Instance.Profile.KartLevels.OnUpgradeStarted -= OnKartUpgradeStarted;
            Session.Instance.Profile.KartLevels.OnUpgradeComplete -= OnKartUpgradeComplete;
        }
        TutorialUtils.DestroyPointer();
    }

    private void OnEnable()
    {
        RootUI.Instance.Dialogs.FirstDialogOpened += OnFirstDialogOpened;
        RootUI.Instance.Dialogs.LastDialogClosed += OnLastDialogClosed;

        // The lock is retained once per enable; OnDisable releases it and clears the field so the
        // next enable retains again.
        if (dialogBackgroundLocker == null)
        {
            dialogBackgroundLocker = RootUI.Instance.OrcaDialogs.BackgroundLocker.Retain();
        }

        // The events only report changes, so the background is synced with the current dialog
        // state right away. The last-closed path also triggers Repopulate.
        if (RootUI.Instance.Dialogs.HasDialog)
            OnFirstDialogOpened();
        else
            OnLastDialogClosed();
    }

    private void OnDisable()
    {
        RootUI.Instance.Dialogs.FirstDialogOpened -= OnFirstDialogOpened;
        RootUI.Instance.Dialogs.LastDialogClosed -= OnLastDialogClosed;

        if (dialogBackgroundLocker != null)
        {
            dialogBackgroundLocker.Release();
            dialogBackgroundLocker = null;
        }
        TutorialUtils.DestroyPointer();
    }

    private void Repopulate()
    {
        if (!Session.HasProfile)
        {
            Logger.ErrorCh(LogChannels.UI, "No profile to populate the kart tab. Aborting.");
            return;
        }

        if (Session.Instance.Profile.KartLevels.IsUpgradingKart())
            PopulateUpgrading();
        else
            PopulateNotUpgrading();

        // Arrows are replayed after rebuilding because the pointer targets specific entry objects.
        if (queueShowUpgrade)
            ShowArrowForUpgrade(queueShowUpgradeForce);
        if (queueShowPurchase)
            ShowArrowForPurchase(queueShowPurchaseForce);
    }

    private void OnKartPurchase(KartTemplate kart)
    {
        // Clearing the purchase queue stops a later Repopulate from pointing at another
        // purchasable kart.
        queueShowPurchase = false;
        TutorialUtils.DestroyPointer();
        Repopulate();
    }

    private void OnKartUpgradeStarted(KartTemplate kart, bool instantUpgrade)
    {
        queueShowUpgrade = false;
        Repopulate();

        // For a timed upgrade, the panel that Repopulate just activated is hidden again and the
        // upgrade-started dialog is shown in its place.
        if (!instantUpgrade)
        {
            GameObjectUtils.SetActiveIfExists(Upgrading, false);
            KartUpgradeStarted.Show(kart);
        }
    }

    private void OnFirstDialogOpened()
    {
        if (dialogsBackground)
        {
            dialogsBackground.gameObject.SetActive(true);
            dialogsBackground.DOFade(1.0f, 0.2f);
        }
    }

    private void OnLastDialogClosed()
    {
        if (dialogsBackground)
        {
            dialogsBackground.DOFade(0.0f, 0.2f)
                .OnComplete(() =>
                {
                    // The tab may be destroyed before the 0.2s fade completes, so the background
                    // is re-checked.
                    if (dialogsBackground)
                    {
                        dialogsBackground.gameObject.SetActive(false);
                    }
                });
        }
        // Repopulating after all dialogs close picks up changes made inside them, such as a
        // purchase or upgrade.
        Repopulate();
    }

    private void OnKartUpgradeComplete(KartTemplate kart, int kartLevel, int playerLevel, float playerXpProportional)
    {
        Repopulate();
    }

    private void PopulateNotUpgrading()
    {
        GameObjectUtils.SetActiveIfExists(NotUpgrading, true);
        GameObjectUtils.SetActiveIfExists(Upgrading, false);

        List<KartTemplate> allKarts = ConfigExtensions.GetAllKartsVisible(DeviceSettings.ShowHiddenContent).ToList<KartTemplate>();
        // Sorts ascending by honorLevelRequired. List.Sort is not stable, so karts with equal
        // requirements may swap order between repopulates.
        allKarts.Sort((a, b) =>
        {
            return a.honorLevelRequired - b.honorLevelRequired;
        });

        if (entries == null)
            entries = new List<KartUpgradeEntry>();

        for (int i = 0; i < allKarts.Count; i++)
        {
            KartTemplate kart = allKarts[i];
            KartUpgradeEntry entry = null;
            // Existing entries are reused by position. New ones are created only when a prefab is
            // set; otherwise karts past the existing count get no entry.
            if (i < entries.Count)
            {
                entry = entries[i];
            }
            else if (EntryPrefab != null)
            {
                var instance = AssetLoader.Instantiate<GameObject>(EntryPrefab);
                instance.transform.SetParentLocal(GridContainer);
                entry = instance.GetComponent<KartUpgradeEntry>();
                entries.Add(entry);
                // The handler reads the queue flags at click time, telling the upgrade menu
                // whether a tutorial arrow is currently pending.
                entry.onKartSelected += selectedKart =>
                {
                    MainMenu mm = GetComponentInParent<MainMenu>();
                    if (mm != null)
                        mm.ShowKartUpgradeMenu(selectedKart, queueShowPurchase || queueShowUpgrade);
                    else
                        Logger.ErrorCh(LogChannels.UI, "Couldn't find MainMenu from the Karts Tab");
                };
            }
            if (entry != null)
                entry.Populate(kart);
        }
    }

    private void PopulateUpgrading()
    {
        GameObjectUtils.SetActiveIfExists(NotUpgrading, false);
        GameObjectUtils.SetActiveIfExists(Upgrading, true);

        KartTemplate kart = Session.Instance.Profile.KartLevels.GetCurrentUpgradingKart();
        if (kart == null)
        {
            Logger.ErrorCh(LogChannels.UI, "No kart upgradign");
            return;
        }

        // The upgrade panel shows the profile's text for the upgrading kart and a preview of that
        // kart.
        if (WhichKartUpgrading != null)
            WhichKartUpgrading.text = Session.Instance.Profile.KartLevels.GetWhichKartUpgradingText();

        if (KartCharacter != null)
        {
            if (kart != null)
            {
                KartCharacter.SetKart(kart, null, null, null, null, 0.0f, 0.0f, 1.0f);
                KartCharacter.gameObject.SetActive(true);
            }
            else
            {
                KartCharacter.gameObject.SetActive(false);
            }
        }
    }

    public void OnFinishUpgradeNow()
    {
        if (!Session.HasProfile)
        {
            Logger.ErrorCh(LogChannels.UI, "No profile to finish the upgrading kart. Aborting.");
            return;
        }

        // Finishing early only asks the progress widget to skip, and does nothing when it is
        // unassigned.
        if (UpgradeProgress != null)
            UpgradeProgress.Skip();
    }

    /// <summary>
    /// Set by ShowArrowForPurchase, read by Repopulate and the entry click handler, and cleared by
    /// OnKartPurchase. The force value is replayed along with the flag.
    /// </summary>
    bool queueShowPurchase = false;
    bool queueShowPurchaseForce = false;
    public void ShowArrowForPurchase(bool force)
    {
        queueShowPurchase = true;
        queueShowPurchaseForce = force;
        if (entries != null)
        {
            // Points only at the first purchasable entry in grid order, which is honor-level
            // order. If none qualifies, the flag stays set so a later Repopulate can try again.
            foreach (KartUpgradeEntry entry in entries)
            {
                if (entry.CanBuy())
                {
                    TutorialUtils.PointAtSomething(entry.gameObject, force);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Set by ShowArrowForUpgrade and cleared by OnKartUpgradeStarted; otherwise it behaves like
    /// the purchase queue.
    /// </summary>
    bool queueShowUpgrade = false;
    bool queueShowUpgradeForce = false;
    public void ShowArrowForUpgrade(bool force)
    {
        queueShowUpgrade = true;
        queueShowUpgradeForce = force;
        if (entries != null)
        {
            foreach (KartUpgradeEntry entry in entries)
            {
                if (entry.CanUpgrade())
                {
                    TutorialUtils.PointAtSomething(entry.gameObject, force);
                    break;
                }
            }
        }
    }
    
}
