/*
 * While the profile, Container and tip prefab are present, this replaces the shown loading tip
 * every loadingTipDurationSeconds. It removes the current LoadingTipSymbol, instantiates a new one
 * under Container, and populates it with a tip drawn at random from those listed for the player's
 * current arena. Drawn tips leave a pool that refills only once it is empty, so each matching tip
 * is shown once before any repeats.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.orca.config;

public class LoadingTipSpawner : MonoBehaviour
{
    public Transform Container;

    /// <summary>
    /// Starting at 0 makes the first Update that meets the prerequisites spawn a tip at once.
    /// </summary>
    float spawnNext = 0f;
    LoadingTipSymbol current;
    string currentArenaTemplateId;

    List<LoadingTipTemplate> tips = new List<LoadingTipTemplate>();

    void Update()
    {
        // No container or prefab configured means no tips and no timer progress; nor does a
        // loading screen before there is a profile (at start and login), whose arena picks the tips.
        if (Container == null || Config.Shared.Settings.UI.loadingTipPrefab == null || !Session.HasProfile)
        {
            return;
        }

        if (Time.time > spawnNext)
        {
            // The timer advances even when no tip or prefab results, so the next try waits a full
            // interval.
            spawnNext = Time.time + Config.Shared.Settings.UI.loadingTipDurationSeconds;

            if (current != null)
            {
                current.Remove();
                current = null;
            }

            LoadingTipTemplate template = GetNextTip();

            if (template != null)
            {
                GameObject spawnablePrefab = AssetLoader.GetInstance().Load(Config.Shared.Settings.UI.loadingTipPrefab) as GameObject;

                if (spawnablePrefab != null)
                {
                    GameObject spawnedPrefab = GameObject.Instantiate(spawnablePrefab, Vector3.zero, Quaternion.identity, Container) as GameObject;
                    spawnedPrefab.transform.localScale = Vector3.one;

                    if (spawnedPrefab != null)
                    {
                        LoadingTipSymbol spawnedSymbol = spawnedPrefab.GetComponent<LoadingTipSymbol>();
                        spawnedSymbol.Populate(template);

                        current = spawnedSymbol;
                    }
                }
            }
        }
    }

    private LoadingTipTemplate GetNextTip()
    {
        // Read once and cached, so an arena change during this spawner's life keeps the old tip
        // set.
        if (currentArenaTemplateId == null)
        {
            ArenaTemplate arena = Session.Instance.Profile.Arena.GetCurrentArena();
            currentArenaTemplateId = arena.id;
        }

        // Refill. The break adds a tip once even if it lists the current arena more than once.
        if (tips.Count <= 0)
        {
            foreach (LoadingTipTemplate tip in Config.Shared.LoadingTips)
            {
                foreach (ArenaTemplate arena in tip.showInArenas)
                {
                    if (currentArenaTemplateId == arena.id)
                    {
                        tips.Add(tip);
                        break;
                    }
                }
            }
        }


        if (tips.Count > 0)
        {
            // The integer overload of Random.Range excludes its maximum, so 3 tips give an index
            // of 0 to 2. After three spawns the pool is empty and refills.
            int index = Random.Range(0, tips.Count);
            LoadingTipTemplate tip = tips[index];

            tips.RemoveAt(index);

            return tip;
        }

        // Returned when no tip matches the arena, in which case nothing spawns this interval.
        return null;
    }
}
