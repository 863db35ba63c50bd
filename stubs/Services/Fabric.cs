// Stand-in for the Fabric audio middleware (namespace Fabric): no sound is played. The
// EventManager keeps each event posted to it, in order, in Posted.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    public enum EventAction { PlaySound, StopSound, SetSwitch, AddPreset, RemovePreset, SetParameter }

    public class Component : MonoBehaviour
    {
        public float Volume = 1f;
    }

    public class GroupComponent : Component { }

    public class FabricManager : MonoBehaviour
    {
        public static FabricManager Instance { get; private set; }

        void Awake() { Instance = this; }

        void OnDestroy() { if (Instance == this) { Instance = null; } }
    }

    public class EventManager : MonoBehaviour
    {
        public struct PostedEvent
        {
            public string name;
            public EventAction action;
            public object parameter;
            public GameObject parent;
        }

        public static EventManager Instance { get; private set; }

        public readonly List<PostedEvent> Posted = new List<PostedEvent>();

        void Awake() { Instance = this; }

        void OnDestroy() { if (Instance == this) { Instance = null; } }

        public bool PostEvent(string eventName, GameObject parentGameObject = null)
        {
            return PostEvent(eventName, EventAction.PlaySound, null, parentGameObject);
        }

        public bool PostEvent(string eventName, EventAction eventAction, GameObject parentGameObject)
        {
            return PostEvent(eventName, eventAction, null, parentGameObject);
        }

        public bool PostEvent(string eventName, EventAction eventAction, object parameter = null, GameObject parentGameObject = null)
        {
            Posted.Add(new PostedEvent { name = eventName, action = eventAction, parameter = parameter, parent = parentGameObject });
            return true;
        }

        public bool SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject)
        {
            return PostEvent(eventName, EventAction.SetParameter, parameterName + "=" + value, parentGameObject);
        }
    }
}
