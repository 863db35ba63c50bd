/*
 * Wraps the Fabric audio event system behind static calls for music, effects, volumes and mixer
 * presets. EnsureInitialized builds the audio stack lazily, once: it finds or creates a persistent
 * listener, attaches it to the main camera, instantiates the audio prefab under it, caches
 * Fabric's managers and loads the music and effects switches from device settings. Most calls
 * initialize first and do nothing when no event manager was found. Static flags for the current
 * music switch and playing state keep repeated calls from reposting the same music events.
 */
using System;
using UnityEngine;
using Fabric;

public class Sound
{
    /// <summary>
    /// Looked up as "/AudioListener", so only a root object with this name is reused.
    /// </summary>
    private const string SoundListenerName = "AudioListener";

    /// <summary>
    /// Carries the AudioListener and is moved under whichever camera is registered.
    /// </summary>
    public static GameObject SoundListener { get; private set; }

    public static FabricManager FabricRoot { get; private set; }

    // the following are prefixed based on the shared prefab "Audio": eg, Audio/DynamicMixer
    private const string MusicEvent = "Music";            // this Event controls music playback
    /// <summary>
    /// These group names are looked up as direct children of the instantiated prefab by
    /// GetAudioComponent.
    /// </summary>
    private const string MusicGroup = "Music";            // the name of the group that contains sound emmitter prefixes for music, eg "SongWipeout06"
    private const string SfxGroup = "Sfx";                // the name of th group that contains all the sound effects

    private const string DynamicMixer = "DynamicMixer";   // this allows the ambient level to adjust based on music

    /// <summary>
    /// Null means initialization has not yet reached the prefab instantiation; EnsureInitialized
    /// uses it as its only guard.
    /// </summary>
    private static GameObject soundEngineGO = null;

    public static int DebugLogging = 0; // 0 for none, 1 for just rejected events, 2 for all

    private static EventManager eventManager = null;

    /// <summary>
    /// Last value sent to the music switch; null or empty means no music has been chosen.
    /// </summary>
    private static string lastMusic = null;

    private static bool musicEnabled = true;
    private static bool sfxEnabled = true;

    /// <summary>
    /// True after a play event until the next stop, so play and stop are each posted only on a
    /// change of state.
    /// </summary>
    private static bool musicPlaying = false;

    // Returns the specified SoundListener game object. Sets it up for serialization.
    private static void InitListener()
    {
        // Unity's object truth test also treats a destroyed listener as missing.
        if (!SoundListener)
        {
            Logger.InfoCh("load", "InitListener - !SoundListener");

            SoundListener = GameObject.Find("/" + SoundListenerName);

            if (!SoundListener)
            {
                Logger.InfoCh("load", "InitListener - !SoundListener AFTER find.");

                SoundListener = new GameObject(SoundListenerName);
                SoundListener.transform.position = new Vector3(10000, 10000, 10000); // out of the way - if necessary
                SoundListener.AddComponent<AudioListener>();

                // Only root objects can be kept across scene loads, which is why the listener is
                // created at the root before being moved under a camera.
                GameObject.DontDestroyOnLoad(SoundListener);
            }
        }

        // Runs whether or not the listener already existed; when Camera.main is null the listener
        // stays where it is.
        RegisterCamera(Camera.main);
    }

    public static GameObject GetAudioPrefab()
    {
        return (AssetLoader.LoadResource("audio/Audio")) as GameObject;
    }

    public static void EnsureInitialized()
    {
        try
        {
            if (soundEngineGO == null)
            {
                Logger.InfoCh("load", "EnsureInitialized - soundEngineGO");
                // Reset so the first ResumeMusic after initialization posts a play event.
                musicPlaying = false;

                // initialise the sound listener
                InitListener();

                // ready the prefab, so AudioSource and script are on the game object
                GameObject audioPrefab = GetAudioPrefab();
                if (audioPrefab == null)
                {
                    Logger.InfoCh("load", "EnsureInitialized - audioPrefab IS NULL");
                }
                else
                {
                    Logger.InfoCh("load", "EnsureInitialized - audioPrefab IS NOT NULL");
                }

                // Assigned before the remaining steps, so the nested EnsureInitialized reached
                // through RestoreDeviceSettings returns at once, and a failure after this point is
                // logged but not retried.
                soundEngineGO = AssetLoader.Instantiate(audioPrefab);

                GameObject.DontDestroyOnLoad(soundEngineGO);
                // Parenting under the listener makes the audio engine follow whichever camera the
                // listener is attached to.
                soundEngineGO.transform.parent = SoundListener.transform;
                soundEngineGO.transform.localPosition = Vector3.zero;

                Logger.InfoCh("load", "EnsureInitialized - Getting fabric");
                FabricRoot = FabricManager.Instance;
                Logger.InfoCh("load", "EnsureInitialized - FabricRoot = " + FabricRoot);

                // Without a Fabric manager, eventManager stays null and event calls below return
                // false or do nothing.
                if (FabricRoot)
                {
                    eventManager = EventManager.Instance;

                    Logger.InfoCh("load", "EnsureInitialized - fabric done - eventManager = " + eventManager);
                }

                Logger.InfoCh("load", "EnsureInitialized - RestoreDeviceSettings");
                RestoreDeviceSettings();

                Logger.InfoCh("load", "Sound Loaded");
            }
        }
        catch (Exception e)
        {
            // The exception is logged and not rethrown, so callers carry on without sound.
            Logger.Error(ErrorCodes.Audio, "Error initialising sound engine: " + e);
        }
    }

    public static void RegisterCamera(Camera cam)
    {
        if (cam != null)
        {
            // Needs SoundListener to exist, so EnsureInitialized must have run before a camera is
            // registered.
            SoundListener.gameObject.transform.parent = cam.transform;
            SoundListener.gameObject.transform.localPosition = Vector3.zero;
            SoundListener.gameObject.SetActive(true);
        }
    }

    public static void UnregisterCamera(Camera cam)
    {
        // Detaches only when the listener is still under this camera, so unregistering an old
        // camera does not take the listener off a newer one.
        if (cam != null && cam.gameObject.transform == SoundListener.gameObject.transform.parent)
        {
            // Moving the listener back to the root keeps it from being destroyed along with the
            // camera or its scene; PreUnloadScene does the same for scene changes.
            SoundListener.gameObject.transform.parent = null;
            SoundListener.gameObject.SetActive(true);
        }
    }

    public static void PreUnloadScene()
    {
        if (SoundListener != null)
        {
            SoundListener.gameObject.transform.parent = null;
            SoundListener.gameObject.SetActive(true);
        }
    }

    public static bool IsMusicActive()
    {
        // True for any chosen track, even while music is paused or disabled.
        return !String.IsNullOrEmpty(lastMusic);
    }

    public static bool SwitchMusic(string music)
    {
        Debug.Log("Switching music " + music);
        return SwitchMusicInternal(music);
    }

    private static bool SwitchMusicInternal(string music)
    {
        bool result = false;

        EnsureInitialized();

        Logger.Info("SwitchMusic: " + music + " lastMusic: " + lastMusic);
        if (eventManager != null)
        {
            // Tracing SwitchMusic("A") twice: the first call sets the switch, posts the music
            // event and stores "A"; the second skips straight to result = true and only resumes.
            if (lastMusic != music)
            {
                // The switch is set and lastMusic updated even when music is disabled, so the
                // choice takes effect when music is turned back on.
                result = eventManager.PostEvent(MusicEvent, EventAction.SetSwitch, music);
                if (result && musicEnabled)
                {
                    // musicPlaying is not set here, so if it was false ResumeMusic below also
                    // posts PlaySound.
                    eventManager.PostEvent(MusicEvent);
                }
                lastMusic = music;
            }
            else
            {
                result = true;
            }

            if (result && musicEnabled)
            {
                // The result becomes the playing state returned by ResumeMusic.
                result = ResumeMusic();
            }
        }

        // False when there is no event manager or setting the switch failed; with music disabled
        // it is the switch result alone.
        return result;
    }

    public static void StopMusic()
    {
        if (musicPlaying)
        {
            // musicPlaying is cleared even when no event manager exists.
            if (eventManager)
            {
                eventManager.PostEvent(MusicEvent, EventAction.StopSound);
            }
            musicPlaying = false;
        }
    }

    public static void ResumeMusicIfEnabled()
    {
        if (musicEnabled)
        {
            ResumeMusic();
        }
    }

    public static bool ResumeMusic()
    {
        // Posts PlaySound only on a change from stopped to playing and ignores musicEnabled;
        // ResumeMusicIfEnabled adds that check.
        if (!musicPlaying && eventManager)
        {
            eventManager.PostEvent(MusicEvent, EventAction.PlaySound);
            musicPlaying = true;
        }
        return musicPlaying;
    }

    /// <summary>
    /// Same steps as StopMusic: posts StopSound once and clears musicPlaying.
    /// </summary>
    public static void PauseMusic()
    {
        if (musicPlaying)
        {
            if (eventManager)
            {
                eventManager.PostEvent(MusicEvent, EventAction.StopSound);
            }
            musicPlaying = false;
        }
    }

    /// <summary>
    /// The sting posts straight to the event manager, so it skips EnsureInitialized and the
    /// sfxEnabled check; music is not resumed afterwards.
    /// </summary>
    public static void PlaySting(string eventName)
    {
        if (musicEnabled)
        {
            // one off sounds take the music back to a stop
            StopMusic();

            // play the sound
            if (eventManager)
            {
                eventManager.PostEvent(eventName);
            }
        }
    }

    public static void SetMusicVolume(float volume)
    {
        // Affects only a direct child of the prefab named "Music"; without initialization or that
        // child nothing changes.
        Fabric.Component audioComponent = GetAudioComponent(MusicGroup);
        if (audioComponent != null)
        {
            audioComponent.Volume = volume;
        }
    }

    public static void SetSfxVolume(float volume)
    {
        Fabric.Component audioComponent = GetAudioComponent(SfxGroup);
        if (audioComponent != null)
        {
            audioComponent.Volume = volume;
        }
    }

    private static Fabric.Component GetAudioComponent(string name)
    {
        if (!soundEngineGO)
            return null;

        Transform child = soundEngineGO.transform.Find(name);
        return (child != null) ? child.GetComponent<Fabric.Component>() : null;
    }

    public static bool PostPrefixed(string prefix, string eventName)
    {
        // A null or empty prefix returns false without posting; otherwise prefix P and name E post
        // the event "PE".
        return !String.IsNullOrEmpty(prefix) && PostEvent(prefix + eventName, null);
    }

    public static void AddPreset(string preset)
    {
        if (eventManager)
        {
            // Presets go to the DynamicMixer event without initializing first and regardless of
            // sfxEnabled.
            eventManager.PostEvent(DynamicMixer, EventAction.AddPreset, preset);
        }
    }

    public static void RemovePreset(string preset)
    {
        if (eventManager)
        {
            eventManager.PostEvent(DynamicMixer, EventAction.RemovePreset, preset);
        }
    }

    public static void SetGroupVolume(String group, float volume)
    {
        // Unlike SetMusicVolume, this searches nested groups through FindGroup.
        if (!soundEngineGO)
            return;

        GroupComponent groupObj = FindGroup(group);
        if (groupObj != null)
        {
            groupObj.Volume = volume;
        }
        else
        {
            Logger.Debug("Group not found in " + soundEngineGO, group);
        }
    }

    private static GroupComponent FindGroup(String name)
    {
        if (!soundEngineGO)
            return null;

        // Depth 4 lets the search descend through up to four nested "addon" objects, reaching
        // groups five levels below the prefab root.
        return FindGroupRecursive(soundEngineGO.transform, name, 4);
    }

    private static GroupComponent FindGroupRecursive(Transform parent, String name, int maxDepth)
    {
        int count = parent.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                GroupComponent group = child.GetComponent<GroupComponent>();
                if (group != null)
                    return group;
            }

            // Only children whose lowercase name contains "addon" are searched deeper; a name
            // match without a GroupComponent does not stop the search.
            if (maxDepth > 0 && child.name.ToLower().Contains("addon"))
            {
                GroupComponent group = FindGroupRecursive(child, name, maxDepth - 1);
                if (group != null)
                    return group;
            }
        }
        return null;
    }

    public static bool PostEvent(string eventName, EventAction action, float parameter, GameObject parent = null)
    {
        EnsureInitialized();

        // Disabling effects refuses every event posted here, but music calls use the event manager
        // directly and are not affected.
        if (!sfxEnabled)
            return false;

        if (!eventManager)
            return false;

        bool result;

        if (parent != null)
        {
            result = eventManager.PostEvent(eventName, action, parameter, parent);
        }
        else
        {
            result = eventManager.PostEvent(eventName, action, parameter);
        }

        // DebugLogging 1 logs only rejected events, as warnings; 2 also logs accepted ones.
        if (DebugLogging > 0)
        {
            if (!result || DebugLogging > 1)
            {
                if (result)
                {
                    Debug.Log("PostEvent " + eventName + ": " + action + " " + parameter, parent);
                }
                else
                {
                    Debug.LogWarning("PostEvent " + eventName + ": " + action + " " + parameter, parent);
                }
            }
        }

        return result;
    }

    public static bool PostEvent(string eventName, GameObject parent=null)
    {
        EnsureInitialized();

        if (!sfxEnabled)
            return false;

        if (!eventManager)
            return false;

        bool result;

        if (parent)
        {
            result = eventManager.PostEvent(eventName, parent);
        }
        else
        {
            result = eventManager.PostEvent(eventName);
        }

        if (DebugLogging > 0)
        {
            if (!result || DebugLogging > 1)
            {
                if (result)
                {
                    Debug.Log("PostEvent " + eventName, parent);
                }
                else
                {
                    Debug.LogWarning("PostEvent " + eventName, parent);
                }
            }
        }

        return result;
    }

    public static void PostStopEvent(string eventName, GameObject parent=null)
    {
        // Returns before initializing, so a stop request never starts the audio engine; stops are
        // not gated by sfxEnabled, so sounds can still be stopped after effects are turned off.
        if (soundEngineGO == null)
            return;

        EnsureInitialized();

        // Covers emitters whose event name was never set.
        if (String.IsNullOrEmpty(eventName))
            return;

        if (eventManager)
        {
            bool result;

            if (parent)
            {
                result = eventManager.PostEvent(eventName, EventAction.StopSound, parent);
            }
            else
            {
                result = eventManager.PostEvent(eventName, EventAction.StopSound);
            }

            if (DebugLogging > 0)
            {
                if (!result || DebugLogging > 1)
                {
                    // Rejected and accepted stops are both logged as plain messages.
                    Debug.Log("PostStopEvent " + eventName, parent);
                }
            }
        }
    }

    public static bool SetParameter(string eventName, string parameterName, float parameterValue, GameObject parent=null)
    {
        EnsureInitialized();

        if (!sfxEnabled)
            return false;

        if (!eventManager)
            return false;

        return eventManager.SetParameter(eventName, parameterName, parameterValue, parent);
    }

    private static void RestoreDeviceSettings()
    {
        // When reached from EnsureInitialized this returns at once because soundEngineGO is
        // already set; called directly, it would initialize first.
        EnsureInitialized();
        musicEnabled = DeviceSettings.MusicEnabled;
        sfxEnabled = DeviceSettings.SoundEffectsEnabled;
    }

    public static bool MusicEnabled
    {
        get
        {
            EnsureInitialized();
            return musicEnabled;
        }

        set
        {
            // Saved to device settings first, so a value set before initialization is picked up
            // later by RestoreDeviceSettings; music resumes or pauses only on a real change, e.g.
            // setting false while playing posts StopSound.
            DeviceSettings.MusicEnabled = value;
            if (musicEnabled != value)
            {
                musicEnabled = value;
                if (value)
                {
                    ResumeMusic();
                }
                else
                {
                    PauseMusic();
                }
            }
        }
    }

    public static bool SfxEnabled
    {
        get
        {
            EnsureInitialized();
            return sfxEnabled;
        }

        set
        {
            // Takes effect without initializing; sounds already playing continue, and only later
            // PostEvent and SetParameter calls are refused.
            sfxEnabled = value;
            DeviceSettings.SoundEffectsEnabled = value;
        }
    }

    public static void SetAndBroadcastSfxSetting(bool enable)
    {
    }
}
