/*
 * Keeps a list of objects hidden until the player's kart has travelled a set distance along the
 * current lap, then shows them once. The kart is fetched lazily from the current world view in
 * Update, and the distance check can also require the last lap. When parentToKart is set, each
 * shown object is reparented to the kart's view with a reset local transform so it follows the
 * kart.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.orca;

public class TrackVfxTrigger : MonoBehaviour
{
    private enum LapTriggerType {Any, Last }

    [SerializeField] private float distanceAroundSpline;
    [SerializeField] private bool parentToKart;
    [SerializeField] private List<GameObject> objectsToActivate;

    [SerializeField] private LapTriggerType lapTrigger = LapTriggerType.Last;

    private KartEntity kart;
    private bool hasTriggered;

    private void Awake()
    {
        if (objectsToActivate != null)
        {
            foreach (var i in objectsToActivate)
            {
                if (i != null)
                    i.SetActive(false);
            }
        }
    }

    public void Update()
    {
        if (!hasTriggered && objectsToActivate != null)
        {
            // The kart is looked up each frame until one is found, and the distance check starts
            // only on the frame after that.
            if (kart == null)
            {
                if (WorldView.Current != null)
                {
                    kart = WorldView.Current.GetPlayerKart();
                }
            }
            else
            {
                if (kart.GetTravelledOnLap() >= distanceAroundSpline)
                {
                    if (lapTrigger == LapTriggerType.Any || kart.IsOnLastLap())
                    {
                        Trigger();
                    }
                }
            }
        }
    }

    private void Trigger()
    {
        GameObject parent = null;

        if (parentToKart && kart != null)
        {
            var kartView = WorldView.Current.GetKartView(kart);
            if (kartView != null)
            {
                parent = kartView.gameObject;
            }
        }

        // Set before activating so the effect fires only once, even though the kart passes this
        // distance again on later laps.
        hasTriggered = true;

        foreach (var i in objectsToActivate)
        {
            if (i != null)
            {
                i.SetActive(true);

                if (parent != null)
                {
                    i.transform.SetParent(parent.transform);
                    i.transform.localPosition = Vector3.zero;
                    i.transform.localRotation = Quaternion.identity;
                    i.transform.localScale = Vector3.one;
                }
            }
        }
    }
}
