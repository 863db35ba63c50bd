using UnityEngine;

/// <summary>
/// A page of a TabScroller.
/// </summary>
public abstract class TabBase : MonoBehaviour
{
    [SerializeField] private bool secondaryIndicator;

    /// <summary>
    /// Whether the page dots mark this page with the secondary dot instead of the primary one.
    /// </summary>
    public bool UseSecondaryIndicator()
    {
        return secondaryIndicator;
    }
}
