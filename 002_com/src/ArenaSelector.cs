/*
 * Shows the player's current arena (icon, translated name and description) and how much remains
 * before the next arena, redrawing only when the garage level changes. Awake binds the session
 * profile if one exists, then Update polls the garage level each frame and calls Refresh on a
 * difference. Refresh skips any unassigned UI reference and hides the next-arena container when no
 * next arena exists.
 */
using com.torvinex.orca.config;
using UnityEngine;
using UnityEngine.UI;

public class ArenaSelector : MonoBehaviour
{
    public GameObject NextArenaContainer;

    public Image ArenaImage;
    public OrcaTextSymbol ArenaName;
    public OrcaTextSymbol ArenaDesc;
    public OrcaTextSymbol NextArenaNumber;

    public Image SpannerImage;

    private UserProfile player;

    /// <summary>
    /// Garage level last drawn; SetPlayer replaces this -1 before Update can compare against it.
    /// </summary>
    private int currentLevel = -1;

    private void Awake()
    {
        if ((player == null) && Session.HasProfile)
        {
            SetPlayer(Session.Instance.Profile);
        }
        
        // With the flag on, the honor currency icon replaces the image's scene-assigned sprite.
        if(SpannerImage != null && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
        {
            UiUtils.SetIconAsset(SpannerImage, Config.Shared.Settings.Currencies.honor.icon);
        }
    }

    private void Update()
    {
        if (player != null)
        {
            int levelNow = player.GarageLevel.GetGarageLevel();
            // Only a garage level change triggers a redraw.
            if (levelNow != currentLevel)
            {
                Refresh();
                currentLevel = levelNow;
            }
        }
    }

    private void SetPlayer(UserProfile userProfile)
    {
        player = userProfile;
        currentLevel = player.GarageLevel.GetGarageLevel();
        Refresh();
    }

    private void Refresh()
    {
        if (player != null)
        {
            ArenaTemplate currentArena = player.Arena.GetCurrentArena();
            if (currentArena != null)
            {
                ArenaTemplate nextArena = ProgressionUtils.GetNextArena(currentArena, Config.Shared);

                if (NextArenaContainer != null)
                {
                    NextArenaContainer.SetActive(nextArena != null);
                }
                
                if (NextArenaNumber != null)
                {
                    int levelsRemaining = 0;
                    if (nextArena != null)
                    {
                        // Requirement minus progress, e.g. requirement 10 and progress 7 shows 3;
                        // with no next arena it shows 0 while the container is hidden.
                        levelsRemaining = ProgressionUtils.GetRequirementValue(nextArena) - ProgressionUtils.GetRequirementProgress(nextArena, player);
                    }
                    NextArenaNumber.text = levelsRemaining.ToString();
                }

                if (ArenaImage != null)
                {
                    UiUtils.SetIconAsset(ArenaImage, currentArena.uiIcon);
                }

                if (ArenaName != null)
                {
                    ArenaName.text = Lang.Tran(currentArena.name);
                }

                if (ArenaDesc != null)
                {
                    ArenaDesc.text = Lang.Tran(currentArena.description);
                }
            }
        }
    }

}
