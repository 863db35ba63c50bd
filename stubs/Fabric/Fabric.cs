// Stand-in for the Fabric audio middleware (namespace Fabric): the managers that an audio view
// would carry, its components' volume, and events that are accepted and not played.
using UnityEngine;

namespace Fabric
{
    public enum EventAction { PlaySound, StopSound, SetSwitch, AddPreset, RemovePreset }

    public class Component : MonoBehaviour
    {
        public float Volume = 1f;
    }

    public class GroupComponent : Component { }

    public class FabricManager : MonoBehaviour
    {
        public static FabricManager Instance { get; private set; }

        private void Awake() { Instance = this; }
    }

    public class EventManager : MonoBehaviour
    {
        public static EventManager Instance { get; private set; }

        private void Awake() { Instance = this; }

        public bool PostEvent(string eventName, GameObject parentGameObject = null) { return true; }

        public bool PostEvent(string eventName, EventAction eventAction, GameObject parentGameObject = null) { return true; }

        public bool PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject = null) { return true; }

        public bool SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject) { return true; }
    }
}
