/*
 * Static tutorial helpers: per-profile counters kept in PlayerPrefs, a single tutorial arrow that
 * can be attached to any object, and lookups that map feature flags and config to the active
 * control mode, weapon mode and tutorial race list. The arrow lives in one static field, so each
 * PointAtSomething call replaces whatever arrow was shown before.
 */
using UnityEngine;
using com.torvinex.orca.config;

public static class TutorialUtils
{
    public const int DRAG_STEER_COUNT = 5;
    public const string DRAG_STEER_FLAG = "tut_steer";
    public const int TAP_WEAPON_COUNT = 5;
    public const string TAP_WEAPON_FLAG = "tut_tap_weapon";
    public enum ControlMode { Arrow, Wheel, Buttons }
    public enum WeaponMode { ClickToFire, WeaponButton }

    private static TutorialArrow arrow;

    /// <summary>
    /// The key is the profile's Clide, an underscore and the flag, for example
    /// "&lt;Clide&gt;_tut_steer". With no profile the count reads 0 and IncFlagCount writes
    /// nothing.
    /// </summary>
    public static int GetFlagCount(string flag)
    {
        if (Session.HasProfile)
        {
            return PlayerPrefs.GetInt(Session.Instance.Profile.Clide + "_" + flag, 0);
        }
        return 0;
    }

    public static void IncFlagCount(string flag)
    {
        if (Session.HasProfile)
        {
            PlayerPrefs.SetInt(Session.Instance.Profile.Clide + "_" + flag, GetFlagCount(flag) + 1);
        }
    }

    public static void PointAtSomething(GameObject obj, bool withLightbox = false)
    {
        if (obj != null)
        {
            // The previous arrow is released before the new one loads, so if loading fails no
            // arrow remains. A null obj leaves any existing arrow untouched.
            if (arrow != null)
            {
                arrow.StartDestroy();
                arrow = null;
            }

            GameObject tutArrow = AssetLoader.GetInstance().Load(Config.Shared.Settings.UI.tutorialArrow) as GameObject;
            if (tutArrow != null)
            {
                GameObject kTutorialArrow = UnityEngine.Object.Instantiate<GameObject>(tutArrow);
                if (kTutorialArrow != null)
                {
                    arrow = kTutorialArrow.GetComponent<TutorialArrow>();
                }
            }
            if (arrow != null)
            {
                // Parenting to the target and zeroing the local transform puts the arrow at the
                // target's origin.
                arrow.transform.SetParent(obj.transform);
                arrow.transform.localPosition = Vector3.zero;
                arrow.transform.localScale = Vector3.one;
                arrow.transform.localRotation = Quaternion.identity;
                arrow.SetLightboxEnabled(withLightbox);
            }
        }
    }

    public static GameObject GetPointer()
    {
        // Unity's bool check also treats an arrow destroyed elsewhere as absent.
        return arrow ? arrow.gameObject : null;
    }

    public static void DestroyPointer()
    {
        if (arrow != null)
        {
            arrow.StartDestroy();
            arrow = null;
        }
    }

    /// <summary>
    /// Only deactivates the arrow; the reference is kept so RestoreArrow can show the same arrow
    /// again.
    /// </summary>
    public static void HideArrow()
    {
        if (arrow != null)
        {
            arrow.gameObject.SetActive(false);
        }
    }

    public static void RestoreArrow()
    {
        if (arrow != null)
        {
            arrow.gameObject.SetActive(true);
        }
    }

    public static ControlMode GetCurrentControlMode()
    {
        // Wheel wins over buttons if both flags are on; arrow is the default when neither is.
        if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WheelSteeringControl))
        {
            return ControlMode.Wheel;
        }
        else if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ButtonSteeringControl))
        {
            return ControlMode.Buttons;
        }
        else
        {
            return ControlMode.Arrow;
        }
    }

    public static WeaponMode GetCurrentWeaponMode()
    {
        if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WeaponFireButton))
        {
            return WeaponMode.WeaponButton;
        }
        else
        {
            return WeaponMode.ClickToFire;
        }
    }

    /// <summary>
    /// TutorialV2 selects the second race list. GetTutorialRace and GetTutorialRacesLength both
    /// read through here, so they always agree on which list is active.
    /// </summary>
    static TutorialRace[] GetTutorialRaces()
    {
        if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.TutorialV2))
        {
            return Config.Shared.Settings.Tutorial.tutorialRacesV2;
        }
        else
        {
            return Config.Shared.Settings.Tutorial.tutorialRaces;
        }
    }

    public static TutorialRace GetTutorialRace(int index)
    {
        var races = GetTutorialRaces();
        // Indices that are negative or past the end return null instead of throwing.
        if (index >= 0 && index < races.Length)
        {
            return races[index];
        }
        return null;
    }

    public static int GetTutorialRacesLength()
    {
        return GetTutorialRaces().Length;
    }

    public static bool ShouldGoStraightToLoadoutMenu()
    {
        // True only on the first tutorial race (index 0), when the config flag is set and a
        // profile exists.
        return Config.Shared.Settings.Tutorial.goStraightToLoadoutOnFirstRace &&
            Session.HasProfile &&
            Session.Instance.Profile.TutorialProgress.GetTutorialRaceIndex() == 0;
    }
}
