/*
 * Shows the player's XP level and progress bar and animates them toward the profile's values.
 * Unless DisablePlayer was called, Update polls the profile and passes any change to SetValue as
 * an animated target. ProgressAnimation then moves the level and progress toward that target at
 * AnimateSpeed per second. A non-animated SetValue jumps straight to the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelSymbol : MonoBehaviour
{
	public Image Filler;
	public Text LevelText;
	public Text NextLevelText;
	public Text PlayerName;
	public float AnimateSpeed = 1;
	public bool StopAnimationOnEnable;
	private UserProfile player;
	private int currentLevel;
	private float progress;
	private bool disablePlayerCheck;
	private int targetLevel;
	private float targetProgress;
	private float delay;
	private int maxLevel;

	private void Awake()
	{
		if (player == null && Session.HasProfile)
		{
			SetPlayer(Session.Instance.Profile);
		}
	}

	private void Update()
	{
		if (delay > 0)
		{
			// While the delay counts down, neither the profile poll nor the animation runs, so a
			// delayed target is not overwritten.
			delay -= Time.deltaTime;
			return;
		}

		if (player != null && !disablePlayerCheck)
		{
			var level = player.XpLevel.GetLevel(); ;
			var p = player.XpLevel.GetXpAsProportionOfNextLevel();
			if (level != currentLevel || p != progress)
			{
				SetValue(level, p, true);
			}
		}

		if (currentLevel != targetLevel || progress != targetProgress)
		{
			ProgressAnimation(Time.deltaTime);
		}
	}

	void OnEnable()
	{
		// Re-enabling snaps to the profile's values instead of animating the changes made while
		// disabled.
		if (StopAnimationOnEnable && player != null && !disablePlayerCheck)
		{
			var level = player.XpLevel.GetLevel();
			var p = player.XpLevel.GetXpAsProportionOfNextLevel();
			if (level != currentLevel || p != progress)
			{
				SetValue(level, p, false);
			}
		}
	}

	public void SetPlayer(UserProfile userProfile)
	{
		if (player != null)
		{
			player.NameChanged -= UpdateName;
		}

		player = userProfile;
        maxLevel = player.XpLevel.CalculateMaxLevel();
        var level = player.XpLevel.GetLevel();
		var p = player.XpLevel.GetXpAsProportionOfNextLevel();

		if (!disablePlayerCheck)
		{
			SetValue(level, p, false);
		}

		player.NameChanged += UpdateName;
		UpdateName();
	}

	private void UpdateName()
	{
		if (PlayerName != null && player != null)
		{
			PlayerName.text = player.Name;
		}
	}

	private void OnDestroy()
	{
		if (player != null)
		{
			player.NameChanged -= UpdateName;
		}
	}

	public void SetValue(int lvl, float lvlProgress, bool animated = false, float delayTime = 0)
	{
		delay = delayTime;
		targetLevel = lvl;
		targetProgress = lvlProgress;
		if (!animated)
		{
			currentLevel = lvl;
			progress = lvlProgress;
			RefreshFields();
		}
	}

	private void RefreshFields()
	{
		RefreshText();
		RefreshBar();
	}

	private void RefreshText()
	{
		if (LevelText != null)
		{
            // At the top level the labels show one below it and the level itself. For example,
            // with maxLevel 30, level 30 shows 29 and 30, and level 12 shows 12 and 13.
            if (currentLevel == maxLevel)
            {
                LevelText.text = (currentLevel - 1).ToString();
            }
            else
            {
                LevelText.text = currentLevel.ToString();
            }
		}
		
		if (NextLevelText != null)
		{
            if (currentLevel == maxLevel)
            {
                NextLevelText.text = currentLevel.ToString();
            }
            else
            {
                NextLevelText.text = (currentLevel + 1).ToString();
            }
		}
	}

	private void RefreshBar()
	{
		if (Filler != null)
		{
			// A Filled image uses fillAmount; any other image type is scaled along x instead.
			if (Filler.type == Image.Type.Filled)
			{
				Filler.fillAmount = progress;
			}
			else
			{
				Filler.transform.localScale = new Vector3(progress, 1, 1);
			}
		}
	}

	private void ProgressAnimation(float deltaTime)
	{
		if (currentLevel > targetLevel)
		{
			currentLevel = targetLevel;
		}

		if (currentLevel < targetLevel)
		{
			// The bar fills to 1, resets to 0 and steps up one level, repeating until the level
			// matches the target. For example, going from level 3 at 0.5 to level 4 at 0.2 with
			// AnimateSpeed 1 takes about 0.5 s to fill, then 0.2 s more.
			if (progress < 1)
			{
				progress += AnimateSpeed * deltaTime;

				if (progress > 1)
				{
					progress = 1;
				}

				RefreshBar();
				return;
			}

			progress = 0;
			currentLevel += 1;
			RefreshFields();
		}

		if (progress < targetProgress)
		{
			progress += AnimateSpeed * deltaTime;

			if (progress > targetProgress)
			{
				progress = targetProgress;
			}

			RefreshBar();
			return;
		}

		// Progress above the target snaps down at once, then the labels and bar are refreshed.
		if (progress > targetProgress)
		{
			progress = targetProgress;
		}

		RefreshFields();
	}

	public void DisablePlayer()
	{
		disablePlayerCheck = true;
	}
}
