/*
 * Helpers that instantiate prefabs under a parent and switch particle systems on and off.
 * SpawnUIPrefabIntoContainer and InstantiateAndParent create objects through
 * AssetLoader.Instantiate. InitParticleSystem loads an asset and spawns it with
 * InstantiateAndParent. It returns the particle system stopped and inactive, ready for the
 * SetActive extensions to toggle.
 */
using UnityEngine;
using System.Collections.Generic;

public static class OrcaUtils
{
    public enum SetSiblingType
    {
        NONE,
        FIRST,
        LAST,
    }

    public enum SetScaleType
    {
        ONE,
        STRETCH_TO_PARENT,
    }

    /// <summary>
    /// Scale is reset after SetParent because parenting keeps world scale by default. Sizing and
    /// sibling order apply only when the new object has a RectTransform: ONE sets sizeDelta to (1,
    /// 1), STRETCH_TO_PARENT defers to StretchToParent, and NONE leaves sibling order unchanged.
    /// </summary>
    public static GameObject SpawnUIPrefabIntoContainer(GameObject prefab, Transform parentTransform, OrcaUtils.SetSiblingType siblingType = OrcaUtils.SetSiblingType.NONE, OrcaUtils.SetScaleType scaleType = OrcaUtils.SetScaleType.ONE)
    {
        var newObj = AssetLoader.Instantiate<GameObject>(prefab);
        newObj.transform.SetParent(parentTransform);
        newObj.transform.localScale = Vector3.one;

        var rt = newObj.GetComponent<RectTransform>();
        if (rt != null)
        {
            if (scaleType == OrcaUtils.SetScaleType.ONE)
            {
                rt.sizeDelta = Vector2.one;
            }
            else if (scaleType == OrcaUtils.SetScaleType.STRETCH_TO_PARENT)
            {
                rt.StretchToParent();
            }

            if (siblingType == OrcaUtils.SetSiblingType.FIRST)
            {
                rt.SetAsFirstSibling();
            }
            else if (siblingType == OrcaUtils.SetSiblingType.LAST)
            {
                rt.SetAsLastSibling();
            }
        }

        return newObj;
    }

    /// <summary>
    /// Returns null without instantiating anything when either argument is null.
    /// </summary>
    public static GameObject InstantiateAndParent(GameObject prefab, GameObject parent)
    {
        if (prefab != null && parent != null)
        {
            var newObj = AssetLoader.Instantiate<GameObject>(prefab);
            newObj.transform.SetParentLocal(parent.transform);
            return newObj;
        }
        return null;
    }

    /// <summary>
    /// Returns null in four cases: parent or asset is missing, the asset does not load as a
    /// GameObject, or the spawned object holds no ParticleSystem. In that last case an error is
    /// logged, and the instance stays under parent, moved to Constants.MidLayer.
    /// </summary>
    public static ParticleSystem InitParticleSystem(com.torvinex.assets.UnityAsset asset, GameObject parent, List<ParticleSystem> listToAdd = null)
    {
        if (!parent || asset == null)
        {
            return null;
        }

        GameObject prefab = AssetLoader.GetInstance().Load(asset) as GameObject;
        if (prefab)
        {
            var newObj = InstantiateAndParent(prefab, parent);
            var ps = newObj.GetComponentInChildren<ParticleSystem>();
            if (ps)
            {
                // Left inactive and stopped; the SetActive(true) extension below reactivates and
                // plays it.
                ps.gameObject.SetActive(false);
                ps.Stop();
                if (listToAdd != null)
                {
                    listToAdd.Add(ps);
                }
                return ps;
            }
            else
            {
                Logger.Error(ErrorCodes.Config, "No particle system in " + asset.name + " (" + asset.id + ")");
                newObj.transform.SetLayerToChildren(Constants.MidLayer);
            }
        }
        return null;
    }

    /// <summary>
    /// Applies the state to each entry, from the last to the first.
    /// </summary>
    public static void SetActive(this List<PooledVfxToggle> vfxs, bool enable)
    {
        for (int i = vfxs.Count - 1; i >= 0; i--)
        {
            vfxs[i].SetActive(enable);
        }
    }

    public static void SetActive(this ParticleSystem particle, bool enable)
    {
        if (!particle)
        {
            return;
        }

        // Does nothing when the playing state already matches. Disabling only stops the system and
        // leaves its GameObject active.
        if (particle.isPlaying != enable)
        {
            if (enable)
            {
                particle.gameObject.SetActive(true);
                if (!particle.isPlaying)
                {
                    particle.Play();
                }
            }
            else if (particle.isPlaying)
            {
                particle.Stop();
            }
        }
    }
}
