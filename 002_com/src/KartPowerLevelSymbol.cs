/*
 * Shows a kart's level and a power figure, which is the uiSpeed of the upgrade path for that
 * level. The profile overload also hides or shows the whole object depending on whether the
 * profile has a level for the kart. The other two overloads leave visibility alone. When a config
 * lookup fails, the Level text is already updated and the Power text keeps its earlier value.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class KartPowerLevelSymbol : MonoBehaviour {

    [SerializeField]
    private OrcaTextSymbol Level;

    [SerializeField]
    private OrcaTextSymbol Power;

    /// <summary>
    /// A null level deactivates the object. A later call that finds a level fills the texts first
    /// and then reactivates it.
    /// </summary>
    public void Populate (PlayerProfile profile, uint kartId) {
        int? level = profile.KartLevels.GetLevel(kartId);
        if (level != null) {
            Populate(kartId, (int)level);
            Show(true);
        } else {
            Show(false);
        }
    }

    /// <summary>
    /// The level comes from the loadout's selected kart, while the kart id is taken from the
    /// argument.
    /// </summary>
    public void Populate (KartLoadoutData loadOutData, uint kartId) {
        Populate(kartId, loadOutData.GetSelectedKartLevel());
    }

    public void Populate (uint kartId, int level) {
        if (Level != null) {
            Level.text = level.ToString();
        }

        if (Power != null) {
            KartTemplate kart = Config.Shared.GetKartDatabaseById(kartId);
            // Returning here logs an error and leaves Power unchanged, though Level was already
            // written above.
            if (kart == null) {
                Logger.Error(ErrorCodes.Config, "Trying to get kart with id: " + kartId + ", but it failed.");
                return;
            }

            KartUpgradePathTemplate currentUpgradePath = OrcaConfigUtils.GetUpgradePathForLevel(kart, level);
            if (currentUpgradePath == null) {
                Logger.Error(ErrorCodes.Config, "Trying to get upgrade path with id: " + kartId + ", but it failed.");
                return;
            }

            int powerLevel = currentUpgradePath.uiSpeed;
            Power.text = StringUtils.AddCommasToInt(powerLevel);
        }
    }

    private void Show (bool show) {
        // Unity's bool check is false for a destroyed component, so the call does nothing then.
        if (this) {
            gameObject.SetActive(show);
        }
    }
}
