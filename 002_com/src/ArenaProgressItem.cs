/*
 * Fills one arena tile in a progress list. The tile shows level text as current/target, the arena
 * icon and photos desaturated by progress toward the arena's requirement, a lock while the
 * requirement is unmet, and optional upgrade effects. The two level-based Init overloads take a
 * raw value; the short one forwards with nothing to animate from. The profile-based overload reads
 * progress and the unlock state from the user profile. When the start level differs from the
 * level, the text changes after half a second and DesaturateFill components animate between the
 * two fills. Each Init call adds new DesaturateFill components to the icon and every non-null
 * photo.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.orca.config;
using UnityEngine;
using UnityEngine.UI;

public class ArenaProgressItem : TabBase
{
	public OrcaTextSymbol LevelText;

	public Image ArenaImage;

	public GameObject Lock;

	public OrcaTextSymbol ArenaText;

	public OrcaTextSymbol SubHeadingArenaText;

	public GameObject[] UpgradeVFX;

	public GameObject ProgressHolder;

	public GameObject PhotoHolder;

	public Image[] Photos;

	public Material PhotosLockedMaterial;

	public Image SpannerIcon;

	/// <summary>
	/// Shows lvl as it is, with nothing to animate from.
	/// </summary>
	public void Init(ArenaTemplate arena, int lvl, bool showUpgradeVFX, bool showPhotos, bool showProgress)
	{
		Init(arena, lvl, showUpgradeVFX, showPhotos, showProgress, lvl, 0f);
	}

	public void Init(ArenaTemplate arena, int lvl, bool showUpgradeVFX, bool showPhotos, bool showProgress, int lvlToAnimateFrom, float initialAnimationDelay)
	{
		// The tile is locked only while the requirement is above lvl. For example, with a
		// requirement of 500 and lvl 500 the arena is unlocked.
		bool locked = ProgressionUtils.GetRequirementValue(arena) > lvl;
		if (LevelText != null)
		{
			if (arena != null)
			{
				if (lvlToAnimateFrom != lvl)
				{
					// The start value shows first and is replaced after 0.5 s. The coroutine runs
					// on this component, so it stops if the object is deactivated or destroyed
					// before then.
					StartCoroutine(AnimateText(LevelText, lvlToAnimateFrom, lvl, ProgressionUtils.GetRequirementValue(arena)));
				}
				else
				{
					LevelText.text = Lang.Tran("arena-grg-lvl-prog-full", new Dictionary<string, string>
					{
						{ "current", StringUtils.AddCommasToInt(lvl) },
						{
							"target",
							StringUtils.AddCommasToInt(ProgressionUtils.GetRequirementValue(arena))
						}
					}, "[current]/[target]");
				}
			}
			else
			{
				// With no arena there is no target, so only the level is shown, with thousands
				// separators.
				LevelText.text = StringUtils.AddCommasToInt(lvl);
			}
		}
		if (PhotoHolder != null)
		{
			PhotoHolder.SetActive(showPhotos);
		}
		int photoIndex = 0;
		Image[] photos = Photos;
		// photoIndex counts only non-null photo slots, so null entries in Photos do not shift which arena
		// photo goes where. This loop reads arena.uiDisplayPhotos before any null check on arena.
		foreach (Image image in photos)
		{
			if (image != null)
			{
				if (photoIndex < arena.uiDisplayPhotos.Length)
				{
					UiUtils.SetIconAsset(image, arena.uiDisplayPhotos[photoIndex]);
					// Sets the tint to white so the photo sprite shows in its own colors.
					image.color = Color.white;
				}
				photoIndex++;
			}
		}
		if (ArenaImage != null)
		{
			if (arena != null)
			{
				UiUtils.SetIconAsset(ArenaImage, arena.uiIcon);
				if (lvlToAnimateFrom != lvl)
				{
					// These are the fills at the start and end levels, and both feed the
					// animation.
					float arenaProgressFill = ProgressionUtils.GetArenaProgressFill(arena, lvlToAnimateFrom);
					float arenaProgressFill2 = ProgressionUtils.GetArenaProgressFill(arena, lvl);
					DesaturateFill desaturateFill = ArenaImage.gameObject.AddComponent<DesaturateFill>();
					// With Display_DontAnimateDesaturate set, the icon and photos jump straight to
					// the final fill and the start fill is not used.
					if (GameFeatures.Instance.Display_DontAnimateDesaturate)
					{
						desaturateFill.Set(arenaProgressFill2);
					}
					else
					{
						desaturateFill.Animate(arenaProgressFill, arenaProgressFill2, initialAnimationDelay);
					}
					photos = Photos;
					foreach (Image image2 in photos)
					{
						if (image2 != null)
						{
							DesaturateFill desaturateFill2 = image2.gameObject.AddComponent<DesaturateFill>();
							if (GameFeatures.Instance.Display_DontAnimateDesaturate)
							{
								// Photos go through AdjustForPhotoFill, so they reach full colour
								// well before the arena icon does.
								desaturateFill2.Set(AdjustForPhotoFill(arenaProgressFill2));
							}
							else
							{
								desaturateFill2.Animate(AdjustForPhotoFill(arenaProgressFill), AdjustForPhotoFill(arenaProgressFill2), initialAnimationDelay);
							}
						}
					}
				}
				else
				{
					// Nothing to animate here, so the icon and photos are set once to the fill for
					// lvl.
					float arenaProgressFill3 = ProgressionUtils.GetArenaProgressFill(arena, lvl);
					DesaturateFill desaturateFill3 = ArenaImage.gameObject.AddComponent<DesaturateFill>();
					desaturateFill3.Set(arenaProgressFill3);
					photos = Photos;
					foreach (Image image3 in photos)
					{
						if (image3 != null)
						{
							DesaturateFill desaturateFill4 = image3.gameObject.AddComponent<DesaturateFill>();
							desaturateFill4.Set(AdjustForPhotoFill(arenaProgressFill3));
						}
					}
				}
			}
			else
			{
				ArenaImage.gameObject.SetActive(false);
			}
		}
		if (ArenaText != null)
		{
			if (arena != null)
			{
				ArenaText.text = Lang.Tran(arena.name);
			}
			else
			{
				ArenaText.gameObject.SetActive(false);
			}
		}
		if (Lock != null)
		{
			Lock.SetActive(arena != null && locked);
		}
		if (ProgressHolder != null)
		{
			// The progress holder stays visible up to and including the requirement. At lvl equal
			// to the requirement (for example 500/500), progress is still shown while the
			// subheading below also reads fully unlocked.
			ProgressHolder.SetActive(arena != null && showProgress && ProgressionUtils.GetRequirementValue(arena) >= lvl);
		}
		// The subheading text is only written when the arena is reached; otherwise it keeps
		// whatever the prefab had.
		if (SubHeadingArenaText != null && lvl >= ProgressionUtils.GetRequirementValue(arena))
		{
			SubHeadingArenaText.text = Lang.Tran("arena-fully-unlocked");
		}
		// Turns every upgrade effect object on or off together, following showUpgradeVFX.
		GameObjectUtils.SetAllActive(showUpgradeVFX, UpgradeVFX);
		// Under honor-based progression, the spanner icon is swapped for the honor currency icon.
		if (SpannerIcon != null && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
		{
			UiUtils.SetIconAsset(SpannerIcon, Config.Shared.Settings.Currencies.honor.icon);
		}
	}

	/// <summary>
	/// Profile-based variant: progress comes from GetRequirementProgress, and MeetsRequirement
	/// decides the lock, progress holder and subheading. Nothing animates, and the upgrade effects
	/// are always off.
	/// </summary>
	public void Init(ArenaTemplate arena, UserProfile profile, bool showProgress, bool showFill)
	{
		bool locked = !ProgressionUtils.MeetsRequirement(arena, profile);
		if (LevelText != null)
		{
			if (arena != null)
			{
				LevelText.text = Lang.Tran("arena-grg-lvl-prog-full", new Dictionary<string, string>
				{
					{
						"current",
						StringUtils.AddCommasToInt(ProgressionUtils.GetRequirementProgress(arena, profile))
					},
					{
						"target",
						StringUtils.AddCommasToInt(ProgressionUtils.GetRequirementValue(arena))
					}
				}, "[current]/[target]");
			}
			else
			{
				LevelText.text = StringUtils.AddCommasToInt(ProgressionUtils.GetRequirementProgress(arena, profile));
			}
		}
		int photoIndex = 0;
		Image[] photos = Photos;
		foreach (Image image in photos)
		{
			if (image != null)
			{
				if (photoIndex < arena.uiDisplayPhotos.Length)
				{
					UiUtils.SetIconAsset(image, arena.uiDisplayPhotos[photoIndex]);
					image.color = Color.white;
				}
				photoIndex++;
			}
		}
		if (ArenaImage != null)
		{
			if (arena != null)
			{
				UiUtils.SetIconAsset(ArenaImage, arena.uiIcon);
				float progressFill = ProgressionUtils.GetArenaProgressFill(arena, ProgressionUtils.GetRequirementProgress(arena, profile));
				// With showFill off, partial progress shows as empty and only completed arenas
				// show full colour. For example, a fill of 0.6 becomes 0, while 1.0 stays 1.
				if (!showFill && progressFill < 1f)
				{
					progressFill = 0f;
				}
				DesaturateFill desaturateFill = ArenaImage.gameObject.AddComponent<DesaturateFill>();
				desaturateFill.Set(progressFill);
				photos = Photos;
				foreach (Image image2 in photos)
				{
					if (image2 != null)
					{
						DesaturateFill desaturateFill2 = image2.gameObject.AddComponent<DesaturateFill>();
						desaturateFill2.Set(AdjustForPhotoFill(progressFill));
					}
				}
			}
			else
			{
				ArenaImage.gameObject.SetActive(false);
			}
		}
		if (ArenaText != null)
		{
			if (arena != null)
			{
				ArenaText.text = Lang.Tran(arena.name);
			}
			else
			{
				ArenaText.gameObject.SetActive(false);
			}
		}
		if (Lock != null)
		{
			Lock.SetActive(arena != null && locked);
		}
		if (ProgressHolder != null)
		{
			// Unlike the level-based overload, progress is hidden as soon as the requirement is
			// met.
			ProgressHolder.SetActive(arena != null && showProgress && !ProgressionUtils.MeetsRequirement(arena, profile));
		}
		if (PhotoHolder != null)
		{
			// Photos are always shown in this variant, whatever the caller wants.
			PhotoHolder.SetActive(true);
		}
		if (SubHeadingArenaText != null && ProgressionUtils.MeetsRequirement(arena, profile))
		{
			SubHeadingArenaText.text = Lang.Tran("arena-fully-unlocked");
		}
		GameObjectUtils.SetAllActive(false, UpgradeVFX);
		if (SpannerIcon != null && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
		{
			UiUtils.SetIconAsset(SpannerIcon, Config.Shared.Settings.Currencies.honor.icon);
		}
	}

	/// <summary>
	/// Scales arena progress so photos are fully coloured at 35% progress. For example, 0.2 gives
	/// about 0.571, while 0.35 and 0.8 both give 1.
	/// </summary>
	private float AdjustForPhotoFill(float input)
	{
		return Mathf.Min(input / 0.35f, 1f);
	}

	/// <summary>
	/// Writes the start value, waits 0.5 s, then writes the final value in a single step with no
	/// counting in between. It does nothing when levelText is null.
	/// </summary>
	private IEnumerator AnimateText(OrcaTextSymbol levelText, int lvlToAnimateFrom, int lvl, int req)
	{
		if (levelText != null)
		{
			levelText.text = Lang.Tran("arena-grg-lvl-prog-full", new Dictionary<string, string>
			{
				{
					"current",
					StringUtils.AddCommasToInt(lvlToAnimateFrom)
				},
				{
					"target",
					StringUtils.AddCommasToInt(req)
				}
			}, "[current]/[target]");
			yield return new WaitForSeconds(0.5f);
			levelText.text = Lang.Tran("arena-grg-lvl-prog-full", new Dictionary<string, string>
			{
				{
					"current",
					StringUtils.AddCommasToInt(lvl)
				},
				{
					"target",
					StringUtils.AddCommasToInt(req)
				}
			}, "[current]/[target]");
		}
	}
}
