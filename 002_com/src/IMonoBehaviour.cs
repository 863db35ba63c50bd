using UnityEngine;

/// <summary>
/// A MonoBehaviour whose Start and OnEnable messages subclasses override.
/// </summary>
public abstract class IMonoBehaviour : MonoBehaviour
{
    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }
}
