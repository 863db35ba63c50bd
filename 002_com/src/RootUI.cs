/*
 * Supplies the scene's single root UI object: it looks the object up by name at the top of the
 * hierarchy or, in play mode, instantiates it from a resource prefab. When the object wakes, it
 * registers the default and quick loading transitions. Touch-control toggling maps onto one
 * interaction lock token held by the instance. Dialog assets are loaded and handed to the base
 * dialog system.
 */
using UnityEngine;
using com.torvinex.unityui;
using com.torvinex.assets;


public class RootUI : SARootUI
{
	public const string NAME = "RootUI";

	public const string TRANSITION_DEFAULT = "";
	public const string TRANSITION_QUICK = "quick";
	private static RootUI instance;
	/// <summary>
	/// Held while touch controls are disabled; null means this instance holds no interaction lock.
	/// </summary>
	private SALocker.LockToken lockToken = null;
	public static RootUI Instance
	{
		get
		{
			// search for instance in the scene
			if (instance == null || !instance)
			{
				GameObject o = GameObject.Find("/" + NAME);
				if (o != null)
					instance = o.GetComponent<RootUI>();
					// instance not found in the scene and we are in play mode let's create it
				if (!instance && Application.isPlaying)
				{
					// load the default skin
					GameObject root = AssetLoader.LoadResource<GameObject>(NAME);

					if (null == root)
						Logger.WarnCh("UI", "RootUI could not be loaded");

					// instantiate the prefab
					o = AssetLoader.Instantiate<GameObject>(root);

					if (null == o)
						Logger.WarnCh("UI", "RootUI asset not instantiated");

					// set the name
					o.name = NAME;

					instance = o.GetComponent<RootUI>();
				}
			}
			return instance;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		LoadingTransition loadingTransition = AssetLoader.LoadResource<LoadingTransition>(@"UI/transitions/Loading");
		Transitions.RegisterDefaultTransition(loadingTransition);
		Transitions.RegisterTransitionType(loadingTransition, TRANSITION_DEFAULT);

		LoadingTransition quickTransition = AssetLoader.LoadResource<LoadingTransition>(@"UI/transitions/QuickLoad");
		Transitions.RegisterTransitionType(quickTransition, TRANSITION_QUICK);
	}

	/// <summary>
	/// Reports only the cached static reference; unlike Instance it never searches the scene or
	/// creates anything.
	/// </summary>
	public static bool Exists
	{
		get
		{
			return instance != null;
		}
	}

	public bool TouchControlsEnabled
	{
		set
		{
			// Disabling retains one lock and keeps its token, and a second disable warns instead
			// of retaining again; enabling releases the stored token and clears it.
			if (!value)
			{
				if (null == lockToken)
				{
					lockToken = InteractionLocker.Retain();
				}
				else
				{
					Logger.WarnCh("Locking interaction whilst already locked :S");
				}
			}
			else
			{
				InteractionLocker.Release(lockToken);
				lockToken = null;
			}
		}
		get
		{
			return InteractionLocked;
		}
	}

	public virtual void CloseAllDialogs() 
	{
		if (Dialogs != null)
		{
			Dialogs.CloseAllDialogs();
		}
	}

	public GameObject AddDialogAsset(UnityAsset dlg) 
	{
		if (dlg != null)
		{
			GameObject loadedObject = AssetLoader.GetInstance().Load(dlg) as GameObject;
			if (loadedObject != null)
			{
				return AddDialogPrefab(loadedObject);
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when the asset is null, does not load as a GameObject, or has no TYPE
	/// component.
	/// </summary>
	public TYPE AddDialogAsset<TYPE>(UnityAsset dlg) where TYPE : SABaseDialog
	{
		if (dlg != null)
		{
			GameObject loadedObject = AssetLoader.GetInstance().Load(dlg) as GameObject;
			if (loadedObject != null)
			{
				TYPE component = loadedObject.gameObject.GetComponent<TYPE>();	
				if (component != null)
				{
					return AddDialogPrefab(component);
				}
			}
		}
		return null;
	}

	public OrcaUiDialogs OrcaDialogs
	{
		get
		{
			return GetComponent<OrcaUiDialogs>();
		}
	}
}
