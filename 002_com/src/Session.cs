/*
 * A per-run singleton game object that owns the session's scene transitions, multiplayer, comms,
 * connection provider and requirements. It is created on first access to Instance and built once
 * by Init. It keeps a list of managed items, to which the profile setter adds the current profile,
 * and disposes them on destruction. It also moves the auto-save component whenever the profile
 * changes. Stop shuts things down once, and Destroy stops and then removes the object. The
 * ICoroutineRunner members forward to its MonoBehaviour coroutine methods.
 */
using com.torvinex.unityui;
using com.torvinex.apelink;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Session : MonoBehaviour, ICoroutineRunner
{
    /// <summary>
    /// Raised each time Instance creates a new singleton, after Init, so subscribers see every
    /// subsystem already built.
    /// </summary>
    public static event System.Action<Session> NewSession;
    public event Action Stopped;

    public static int LoginAttempts { get; private set; }

    public SceneTransitions Scenes { get; private set; }
    public Multiplayer Multiplayer { get; private set; }
    public OrcaComms Comms { get; private set; }
    public ConnectionProvider ConnectionProvider { get; private set; }
    public Requirements Requirements { get; private set; }

    private static Session _instance;

    public static Session Instance
    {
        get
        {
            // Creates nothing outside play mode and returns null there. After Destroy clears the
            // field, the next access builds a new session and raises NewSession again.
            if ( _instance == null && Application.isPlaying )
            {
                _instance = AppUtils.GetOrCreateStaticGameObject<Session>("Session");
                // DontSave keeps the session object out of saved scenes.
                _instance.hideFlags = HideFlags.DontSave;

                _instance.Init();

                Logger.Info("Session.Instance resetting singleton " + _instance.GetHashCode().ToString("X"));

                if ( NewSession != null ) NewSession.Invoke( _instance );
            }

            return _instance;
        }
    }

    public static bool IsHeadless { get; private set; }

    public static void InitHeadless()
    {
        IsHeadless = true;
    }

    public static bool Exists
    {
        get
        {
            // Exists is false in headless mode even when an instance exists, and false until Init
            // has finished.
            bool headlessTest = !IsHeadless;
            bool instanceTest = _instance != null;
            bool initTest = _instance != null && _instance._inited;
            return headlessTest && instanceTest && initTest;
        }
    }

    public static bool HasProfile
    {
        get
        {
            return _instance != null && _instance.Profile != null;
        }
    }

    public bool OnlineAndReady
    {
        get
        {
            return true;
        }
    }

    public bool IsStopped { get; private set; }

    public UserProfile Profile 
    { 
        get { 
            return _profile;
        }
        set {
            // Replacing the profile drops the old one from the managed list and destroys its
            // auto-save component before the new ones are attached.
            if(_profile != null)
            {
                managedItems.Remove(_profile);
                Destroy(AutoSave);
                AutoSave = null;
            }

           _profile = value; 
           if(value != null) {
              managedItems.Add(_profile);
              AutoSave = gameObject.AddComponent<UserProfileAutoSave>();
              // Relies on Comms already existing. Instance runs Init, which creates Comms, before
              // returning the session.
              AutoSave.Setup(_profile, Comms);
           }

            Logger.LogCh("Multiplayer", "Setting instance profile to " + _profile);
        }
    }

    private UserProfileAutoSave AutoSave;
    private List<ISessionManaged> managedItems = new List<ISessionManaged>();
    private bool _inited = false;
    
    public bool PreloadAssetBundlesFinished;
    public bool AssetLoginFinished;
    public bool CommsLoginFinished;

    private void Init()
    {
        // Guards against building the subsystems twice.
        if ( _inited ) return;

        Scenes = gameObject.AddComponent<SceneTransitions>();

        Multiplayer = new Multiplayer();
        
        Comms = new OrcaComms();
        Comms.Start();

        // Comms and Multiplayer must exist first because the connection provider is built from
        // both.
        ConnectionProvider = new ConnectionProvider(Comms, Multiplayer);

        Requirements = new Requirements(this);

        // Set only after every subsystem is built, so Exists turns true only for a fully
        // initialised session.
        _inited = true;

        OrcaAnalytics.TrackSessionEvent("session.start");
    }

    private UserProfile _profile = null;

    public UserProfile InitUserProfile()
    {
        if ( Profile == null )
        {
            Profile = new UserProfile();
        }

        return Profile;
    }

    void Update()
    {
        // After Stop, neither multiplayer updates nor notification scheduling run.
        if ( IsStopped ) return;

        if(Multiplayer != null) // Might be null in Orca3d debug level
        {
            Multiplayer.Update();
        }

        OrcaNotifications.ConsiderScheduling();
    }

    public void StartLoginFlow()
    {
        Comms.Mocked = false;
        ConnectionProvider.Start();
    }

    public void Pause()
    {
        TrySave();

        ConnectionProvider.Pause();
    }

    public void Resume()
    {
        // Resume is ignored after Stop, while Pause has no such guard.
        if ( IsStopped ) return;

        ConnectionProvider.Resume();
    }

    public void Stop()
    {
        // Only the first call does anything; later calls return without raising Stopped again.
        if ( !IsStopped )
        {
            OrcaAnalytics.TrackSessionEvent("session.end");
            Analytics.Flush();
            ConnectionProvider.Stop();
            TrySave();
            StopAllCoroutines();

            // Lets the scene component restore touch if a trip was still under way.
            if ( Scenes != null )
                Scenes.StopForDestroy();
            
            IsStopped = true;

            if ( Stopped != null ) Stopped.Invoke();
        }
    }

    private void TrySave()
    {
    }

    public void Destroy()
    {
        Stop();

        // The field is cleared before destroying, so the next Instance access builds a new
        // session.
        if ( this == _instance )
            _instance = null;

        AppUtils.Destroy(this);
    }

    void OnDestroy()
    {
        Dispose();
    }

    void Dispose()
    {
        // The field is also cleared here for destruction that does not go through Destroy, and
        // only if this object is still the current singleton.
        if ( this == _instance )
            _instance = null;

        managedItems.ForEach( item => 
        {
            item.Dispose();
        });
    }

    public Coroutine StartCoroutineAndGetCallback( IEnumerator enumerator, System.Action onDone)
    {
        return StartCoroutine(StartCoroutineAndGetCallbackTask(enumerator, onDone));
    }

    private IEnumerator StartCoroutineAndGetCallbackTask( IEnumerator enumerator, System.Action onDone )
    {
       // Steps the enumerator by hand and passes each yielded value on, so nested waits behave as
       // usual. onDone runs only if the enumerator finishes without throwing and is not stopped.
       while (enumerator.MoveNext()) 
           yield return enumerator.Current;
       onDone();
    }

    public Coroutine StartCoroutineAndGetCallback( Coroutine coroutine, System.Action onDone)
    {
        return StartCoroutine(StartCoroutineAndGetCallbackTask(coroutine, onDone));
    }

    private IEnumerator StartCoroutineAndGetCallbackTask( Coroutine coroutine, System.Action onDone )
    {
        // Yielding a Coroutine waits until it completes, then the callback runs.
        yield return coroutine;
        
        onDone();
    }

    Coroutine ICoroutineRunner.StartCoroutine( IEnumerator routine )
    {
        return StartCoroutine( routine );
    }

    void ICoroutineRunner.StopCoroutine( Coroutine routine )
    {
        StopCoroutine( routine );
    }

    void ICoroutineRunner.StopCoroutine( IEnumerator routine )
    {
        StopCoroutine( routine );
    }

    void ICoroutineRunner.StopAllCoroutines()
    {
        StopAllCoroutines();
    }
}
