using System;
using UnityEngine;
using UnityEngine.Events;

// A simple utility for playing a sound while the object is enabled.
public class SoundEmitter : MonoBehaviour
{
    /// <summary>
    /// Fabric event name, posted on this object so the stop event reaches the same instance.
    /// </summary>
    public String Event;

    private void OnEnable()
    {
        Sound.PostEvent(Event, gameObject);
    }

    private void OnDisable()
    {
        Sound.PostStopEvent(Event, gameObject);
    }
}
