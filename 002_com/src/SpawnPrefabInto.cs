/*
 * On Awake, when AutoSpawn is set, spawns Prefab into Destination through
 * OrcaUtils.SpawnUIPrefabIntoContainer with the chosen sibling and scale modes. Spawn returns null
 * if either Prefab or Destination is unset.
 */
using UnityEngine;
using com.torvinex.unityui;

public class SpawnPrefabInto : MonoBehaviour
{
    [SymbolVariable] public GameObject Prefab;
    [SymbolVariable] public OrcaUtils.SetSiblingType SiblingType;
    [SymbolVariable] public OrcaUtils.SetScaleType ScaleType;
    public Transform Destination;
    [SymbolVariable] public bool AutoSpawn = true;

    void Awake()
    {
        if (AutoSpawn)
        {
            Spawn();
        }
    }

    public GameObject Spawn()
    {
        if (Prefab != null && Destination != null)
        {
            return OrcaUtils.SpawnUIPrefabIntoContainer(Prefab, Destination, SiblingType, ScaleType);
        }
        return null;
    }
}
