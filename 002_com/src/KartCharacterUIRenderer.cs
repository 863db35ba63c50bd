/*
 * Renders a kart, optionally with character, skin and tint, into a RawImage through an offscreen
 * camera. SetKart waits until the object is active, then builds or repopulates a preview scene
 * from the configured prefab. It either shows that scene's live RenderTexture or, when not
 * animated, copies one frame into a Texture2D and tears the scene down. Without a preview it
 * instantiates the kart prefab with its own camera instead. Destroy releases the scene, the
 * temporary texture and the button hook.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using com.torvinex.orca.config;

using System.Collections;

public class KartCharacterUIRenderer : MonoBehaviour
{
	public bool Rotates;
	public bool ShowFloor;
	
	public bool IsAnimated = true;
	public bool LoadAsync = true;
	
	private GameObject kartPreviewObj;
	private RenderTexture temporaryTexture;

	[SerializeField] private RawImage destination;

	private KartPreviewScene preview;

	private Texture2D renderOnceTexture;

	[SerializeField] private OrcaButton button;

	/// <summary>
	/// Holds only the latest SetKart call made while inactive; OnEnable runs it once and clears it.
	/// </summary>
	private Action QueuedOnEnable;
	
	public void SetDestination(RawImage dest)
	{
		destination = dest;
		// Caches the RawImage's OrcaButton when none was assigned, so clicks can reach the
		// preview.
		if (button == null && dest != null)
		{
			button = dest.GetComponent<OrcaButton>();
		}
	}

	private static readonly RenderTextureFormat renderTextureFormat = RenderTextureFormat.ARGB32;
	private static readonly TextureFormat textureFormat = TextureFormat.ARGB32;

	private void OnClicked()
	{
		if (preview != null)
		{
			preview.OnClicked();
		}
	}

	void OnEnable()
	{
		if (QueuedOnEnable != null)
		{
			QueuedOnEnable();
			QueuedOnEnable = null;
		}
	}

	/// <summary>
	/// Shared by all renderers: each legacy render places its kart 500 units further along x
	/// (-1000, -500, 0, …), keeping separate instances apart.
	/// </summary>
	private static int positionX = -1000;
	public void SetKart(KartTemplate kart,
		CharacterTemplate character = null,
		KartSkinTemplate skin = null, 
		KartTintTemplate tint = null,
		Transform transformParent = null,
		float initialAngle = 0f,
		float heightOffset = 0f,
		float camScale = 1f)
	{
		if (!gameObject.activeInHierarchy)
		{
			QueuedOnEnable = () =>
			{
				SetKart(kart, character, skin, tint, transformParent, initialAngle, heightOffset, camScale);
			};
		}
		else
		{
			if (button != null)
			{
				button.SetOnClick(OnClicked);
			}

			try
			{
				if (destination != null)
				{
					GeneratePreviewFromPrefab(kart, character, skin, tint);

					if (preview != null && preview.CameraRotator != null)
					{
						preview.CameraRotator.transform.Rotate(0f, initialAngle, 0f);
						preview.CameraRotator.transform.Translate(0f, heightOffset, 0f);
						// These camera-rig adjustments happen before rendering, so both live and
						// snapshot output include them.
						preview.CameraRotator.transform.localScale = new Vector3(camScale, camScale, camScale);
					}
						
					if (preview != null)
					{
						RenderPreviewFromPrefab();
					}
					else
					{
						LegacyRender(kart, character, transformParent);
					}
				}
			}
			catch (Exception e)
			{
				// Failures are logged as a warning rather than passed to the caller.
				Logger.WarnCh("UI", "Couldn't render ui kart: " + e);
			}
		}
	}

	public void PlayIntoAnimation()
	{
		if( preview )
		{
			preview.PlayFirstAnimation();
		}
	}

	void RenderPreviewFromPrefab()
	{
		if (!IsAnimated)
		{
			if (preview != null && !preview.IsLoaded())
			{
				// The image stays hidden until the preview finishes loading, then RenderOnce shows
				// the snapshot; the coroutine runs on Session's MonoBehaviour.
				destination.enabled = false;
				Session.Instance.StartCoroutine(RenderOnceLoaded(preview));
			}
			else
			{
				RenderOnce();
			}
		}
		else
		{
			// Animated mode: the RawImage shows temporaryTexture, which is set as the camera's
			// target.
			PrepareCam();

			destination.enabled = true;
			destination.texture = temporaryTexture;
			if (queuedMaterial != null)
			{
				destination.material = queuedMaterial;
			}
		}
	}

	IEnumerator RenderOnceLoaded(KartPreviewScene kartPreviewScene)
	{
		while (kartPreviewScene != null && !kartPreviewScene.IsLoaded())
		{
			// Polls once per frame until loaded; a destroyed preview also ends the wait.
			yield return new WaitForEndOfFrame();
		}

		RenderOnce();
	}

	void RenderOnce()
	{
		if (destination != null)
		{
			destination.enabled = true;
		}

		// Order matters: render into temporaryTexture, make it active, read it back, then restore
		// and tear down.
		var cam = PrepareCam();

		var lastActive = PrepareTexture();

		if (renderOnceTexture != null)
		{
			// Frees the previous snapshot before replacing it.
			Destroy(renderOnceTexture);
		}

		renderOnceTexture = ApplyTexture();

		if (destination != null)
		{
			destination.texture = renderOnceTexture;
		}

		if (queuedMaterial != null && destination != null)
		{
			destination.material = queuedMaterial;
		}

		CleanUp(cam, lastActive);
	}

	void CleanUp(Camera cam, RenderTexture lastActive)
	{
        RenderTexture.active = lastActive;
        
        if (cam != null)
        {
            cam.targetTexture = null;
        }

        // Snapshot mode needs no scene after the copy, so the preview object and the temporary
        // texture are released, and the button is unhooked too.
        Destroy();
	}

	Texture2D ApplyTexture()
	{
		if (temporaryTexture != null)
		{
			Texture2D screenShot = new Texture2D(temporaryTexture.width, temporaryTexture.height, textureFormat, false);
			// ReadPixels copies from RenderTexture.active, which PrepareTexture set to
			// temporaryTexture.
			screenShot.ReadPixels(new Rect(0, 0, temporaryTexture.width, temporaryTexture.height), 0, 0);
			screenShot.Apply();

			return screenShot;
		}

		return null;
	}

	RenderTexture PrepareTexture()
	{
		var lastActive = RenderTexture.active;
		RenderTexture.active = temporaryTexture;

		return lastActive;
	}

	Camera PrepareCam()
	{
		if (destination != null && destination.rectTransform != null)
		{
			var cam = preview.cam;

			if (temporaryTexture != null)
			{
				RenderTexture.ReleaseTemporary(temporaryTexture);
			}

			// The texture matches the RawImage rect, truncated to whole pixels (200.7 becomes
			// 200), with a 16-bit depth buffer.
			temporaryTexture = RenderTexture.GetTemporary((int) (destination.rectTransform.rect.width),
				(int) (destination.rectTransform.rect.height), 16, renderTextureFormat);
			cam.targetTexture = temporaryTexture;
			cam.Render();

			return cam;
		}

		return null;
	}

	void GeneratePreviewFromPrefab(KartTemplate kart, CharacterTemplate character, KartSkinTemplate skin, KartTintTemplate tint)
	{
		
		if (preview != null)
		{
			// An existing preview is reused and repopulated rather than instantiated again.
			preview.Populate(kart, character, skin, tint, LoadAsync);
		}
		else
		{
			if (Config.Shared.Settings.UI.kartPreviewPrefab != null)
			{
				var previewAsset = AssetLoader.GetInstance().Load(Config.Shared.Settings.UI.kartPreviewPrefab);
				if (previewAsset != null)
				{
					GameObject previewInstance = Instantiate(previewAsset) as GameObject;
					if (previewInstance != null)
					{
						// Named after this object so each instance can be told apart in the
						// hierarchy.
						previewInstance.name = "KartCharacterUIRenderer - " + gameObject.name;

						preview = previewInstance.GetComponent<KartPreviewScene>();
						if (preview != null)
						{
							preview.Init(kart, character, Rotates, ShowFloor, IsAnimated, skin, tint, LoadAsync);
						}
					}
				}
			}
		}
		
	}

	void OnDestroy()
	{
		Destroy();
		if (renderOnceTexture != null)
		{
			Destroy(renderOnceTexture);
		}
	}

	public void Destroy()
	{
		if (preview != null)
		{
			Destroy(preview.gameObject);
		}

		if (kartPreviewObj != null)
		{
			Destroy(kartPreviewObj);
			kartPreviewObj = null;
		}

		if (temporaryTexture != null)
		{
			RenderTexture.ReleaseTemporary(temporaryTexture);
			temporaryTexture = null;
		}

		if (button != null)
		{
			// After this, clicks stay unhooked until SetDestination supplies a button again.
			button.ClearOnClick();
			button = null;
		}
	}

	void LegacyRender(KartTemplate kart, CharacterTemplate character, Transform transformParent)
	{
		UnityEngine.Object kartPrefab = null;
		if (kart != null && kart.prefab != null)
		{
			Logger.LogCh("config", "About to load " + kart.prefab.id);
			kartPrefab = AssetLoader.GetInstance().Load(kart.prefab);
			if (kartPrefab != null)
			{
				Logger.Log("Prefab Loaded! " + kartPrefab);
			}
			else
			{
				Logger.Log("Prefab did not load " + kart.prefab.id);
			}
		}

		if (kartPrefab != null)
		{
			GameObject prefabInstance = Instantiate(kartPrefab) as GameObject;
			prefabInstance.transform.position = new Vector3(positionX, -1000f, -1000f);

			kartPreviewObj = prefabInstance;
			kartPreviewObj.transform.localScale = Vector3.one;

			if (transformParent != null)
			{
				kartPreviewObj.transform.parent = transformParent;
			}

			kartPreviewObj.name = "KartCharacterUIRenderer";

			positionX += 500;

			KartView kartView = prefabInstance.GetComponent<KartView>();
			if (kartView != null)
			{
				// The kart's view script is turned off on the preview copy.
				kartView.enabled = false;
			}

			if (character != null && character.prefab != null)
			{
				var characterPrefab = AssetLoader.GetInstance().Load(character.prefab);
				if (characterPrefab != null)
				{
					GameObject characterInstance = Instantiate(characterPrefab) as GameObject;
					characterInstance.transform.parent = kartPreviewObj.transform;
					characterInstance.transform.localPosition = Vector3.zero;
					characterInstance.transform.localRotation = Quaternion.identity;
				}
			}

			GameObject cameraObj = new GameObject();
			Camera cam = cameraObj.AddComponent<Camera>();
			cam.nearClipPlane = 0.01f;
			cam.farClipPlane = 10f;
			cam.fieldOfView = 60f;
			cam.renderingPath = RenderingPath.DeferredLighting;
			cam.transform.parent = prefabInstance.transform;
			cam.transform.localPosition = new Vector3(1.57f, 1.235f, 1.67f);
			// Fixed local pose relative to the kart; with a far plane of 10, the view covers only
			// the kart's surroundings.
			cam.transform.localRotation = Quaternion.Euler(19.47122f, 225f, 0f);
			if (temporaryTexture != null)
			{
				RenderTexture.ReleaseTemporary(temporaryTexture);
			}
			temporaryTexture = RenderTexture.GetTemporary(512, 512, 16, renderTextureFormat);
			cam.targetTexture = temporaryTexture;

			cam.clearFlags = CameraClearFlags.SolidColor;
			// White with zero alpha, so areas without geometry come out transparent.
			cam.backgroundColor = new Color(1f, 1f, 1f, 0);

			cam.Render();

			if (!IsAnimated)
			{
				RenderTexture lastActive = RenderTexture.active;
				RenderTexture.active = temporaryTexture;
				Texture2D screenShot = new Texture2D(temporaryTexture.width, temporaryTexture.height, textureFormat, false);
				screenShot.ReadPixels(new Rect(0, 0, temporaryTexture.width, temporaryTexture.height), 0, 0);
				screenShot.Apply();
				if (renderOnceTexture != null)
				{
					Destroy(renderOnceTexture);
				}
				renderOnceTexture = screenShot;
				destination.texture = screenShot;
				RenderTexture.active = lastActive;
				cam.targetTexture = null;
				// Releases the kart copy, which also removes the camera parented to it.
				Destroy();
			}
			else
			{
				destination.texture = temporaryTexture;
			}
		}
	}

	Material queuedMaterial = null;

	/// <summary>
	/// Applied now only when the RawImage already shows a texture; otherwise it is stored and
	/// applied by the next render path.
	/// </summary>
	public void SetMaterial(Material mat)
	{
		if (destination != null && destination.mainTexture != null)
		{
			destination.material = mat;
		}
		else
		{
			queuedMaterial = mat;
		}
	}

	public Texture GetTexture()
	{
		// The snapshot comes first because in snapshot mode the scene and live texture are gone.
		if (renderOnceTexture != null)
		{
			return renderOnceTexture;
		}
		else if (destination != null)
		{
			return destination.mainTexture;
		}

		return null;
	}

	public void HideAndDestroy()
	{
		if (destination != null)
		{
			// Hides the RawImage's object, then releases everything Destroy covers.
			destination.gameObject.SetActive(false);
		}
		Destroy();
	}
}
