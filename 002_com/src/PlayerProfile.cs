/*
 * Player profile made of component objects plus name, power and AI settings. The constructor
 * creates each component and registers it through AddComponent, which links it back to this
 * profile; that list is what UserProfile walks to read and write transfer objects.
 * PopulateToCompetitor copies the profile into a race competitor setup, and ApplyRewards feeds
 * server rewards into the matching components.
 */
using System;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using System.Collections.Generic;
using com.torvinex.rpc;

public class PlayerProfile
{
    public string Clide;

    private string _name;
    public long RegistrationTime;

    public readonly PlayerTracks Tracks;
    public readonly PlayerCharacters Characters;
    public readonly PlayerResources Resources;
    public readonly PlayerXpLevel XpLevel;
    public readonly PlayerArena Arena;
    public readonly PlayerKartLevels KartLevels;
    public readonly PlayerSessionGoals SessionGoals;
    public readonly PlayerInventory Inventory;
    public readonly PlayerMultiplayer Multiplayer;
    public readonly PlayerGarageLevel GarageLevel;
    public readonly PlayerShopItemTracker ShopItemTracker;
    public readonly PlayerRecords Records;
    public readonly PlayerTutorialProgress TutorialProgress;
    public readonly DailyChallengeState DailyChallengeState;
    public readonly PlayerMapProgress MapProgress;

    public bool RemoteAI = false;

    #region factory

    /// <summary>
    /// Filled in constructor order, which is also the order components read and write transfer
    /// objects.
    /// </summary>
    protected readonly List<IPlayerComponent> components = new List<IPlayerComponent>();

    public PlayerProfile()
    {
        AddComponent(Tracks = new PlayerTracks());
        AddComponent(Resources = new PlayerResources());
        AddComponent(XpLevel = new PlayerXpLevel());
        AddComponent(Arena = new PlayerArena());
        AddComponent(KartLevels = new PlayerKartLevels());
        AddComponent(SessionGoals = new PlayerSessionGoals());
        AddComponent(Inventory = new PlayerInventory());
        AddComponent(Multiplayer = new PlayerMultiplayer());
        AddComponent(GarageLevel = new PlayerGarageLevel());
        AddComponent(ShopItemTracker = new PlayerShopItemTracker());
        AddComponent(Records = new PlayerRecords());
        AddComponent(TutorialProgress = new PlayerTutorialProgress());
        AddComponent(DailyChallengeState = new DailyChallengeState());
        AddComponent(MapProgress = new PlayerMapProgress());
        // Characters is registered last although declared second; only list order matters when the
        // components are walked.
        AddComponent(Characters = new PlayerCharacters());
        
    }

    #endregion factory

    #region name
    public event Action NameChanged;

    /// <summary>
    /// Copied to the competitor's Speed; 1 by default.
    /// </summary>
    public float AiSpeed = 1f;
    public string AiAbility = string.Empty;

    public string Name
    {
        get { return _name ?? string.Empty; }
        set
        {
            // Setting the same value does nothing and raises no event.
            if (_name != value)
            {
                _name = value;
                // Any change resets NameId to -1, so setting "Bob" gives UniqueName "Bob#-1";
                // before any name is set NameId is 0.
                NameId = -1;
                // throw away id
                if (NameChanged != null)
                {
                    // Handlers run after the name and id are updated, so they see the new values.
                    NameChanged();
                }
            }
        }
    }

    public int NameId { get; private set; }

    public string UniqueName { get { return Name + "#" + NameId; } }

    #endregion name

    public int Power { get; set; }

    public uint ModelVersion { get; set; }

    protected void AddComponent(IPlayerComponent component)
    {
        // Added to the list before SetParent, so the component is already listed when its
        // SetParent override runs.
        components.Add(component);
        component.SetParent(this);
    }

    public void PopulateToCompetitor(CompetitorSetup competitor, bool partyMode)
    {
        competitor.Clide = Clide;
        competitor.Name = Name;
        competitor.PlayerPower = Power;
        competitor.Character = Characters.GetSelectedCharacter();

        // Both branches resolve the same kart; party mode only swaps the stored level for the
        // party-mode level.
        if (partyMode)
        {
            competitor.Kart = Config.Shared.GetKartDatabaseById(KartLevels.GetSelectedKartId());
            competitor.KartLevel = KartLevels.GetPartyModeLevel();
        }
        else
        {
            competitor.Kart = Config.Shared.GetKartDatabaseById(KartLevels.GetSelectedKartId());
            competitor.KartLevel = KartLevels.GetLevelWithDefault(competitor.Kart.id);
        }
        // Skin and tint are chosen per kart, using the kart resolved above.
        competitor.KartSkin = KartLevels.GetSelectedSkin(competitor.Kart);
        competitor.KartTint = KartLevels.GetSelectedTint(competitor.Kart);
        competitor.Speed = AiSpeed;
        competitor.Type = Multiplayer.CompetitorType;
        competitor.Player = Multiplayer;

        // No ability id means a generated fallback template; otherwise the id is looked up in the
        // game config.
        if (string.IsNullOrEmpty(AiAbility))
        {
            competitor.AiAbility = AiUtils.GenerateFallbackAbilityTemplate();
        }
        else
        {
            competitor.AiAbility = Config.GameHandle.Data.GetAiAbilityById(AiAbility);
        }
    }

    public void ApplyRewards(List<RewardTO> rewards)
    {
        // A null list and null sub-lists are skipped; each reward applies resources, characters,
        // skins, then tints.
        if (rewards != null)
        {
            foreach (var reward in rewards)
            {
                if (reward.resources != null)
                {
                    foreach (var resource in reward.resources)
                    {
                        Resources.AddResource(resource);
                    }
                }
                if (reward.characterIds != null)
                {
                    foreach (var characterId in reward.characterIds)
                    {
                        Characters.UnlockCharacter(characterId);
                    }
                }
                if (reward.kartSkinIds != null)
                {
                    foreach (var skinId in reward.kartSkinIds)
                    {
                        KartLevels.UnlockSkin(skinId);
                    }
                }
                if (reward.kartTintIds != null)
                {
                    foreach (var tintId in reward.kartTintIds)
                    {
                        KartLevels.UnlockTint(tintId);
                    }
                }
            }
        }
    }
}
