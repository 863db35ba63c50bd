/*
 * Drives a weapon's scene object from its WeaponEntity. Create loads the prefab, binds the weapon
 * and sets the scales. DoUpdate then runs on Start and every LateUpdate. It switches between the
 * projectile and area-effect containers and places the object by weapon type: at the track pose
 * for area effects, mines and around-caster weapons, or along an interpolated flight path for
 * guided and unguided ones.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.orca.config;

public class WeaponView : MonoBehaviour
{
	[SerializeField] private GameObject objectContainer;
	[SerializeField] private GameObject aoeContainer;
	[SerializeField] private AnimationCurve heightCurve;
	[SerializeField] private AnimationCurve lateralCurve;
	[SerializeField] private AnimationCurve distanceCurve;
	[SerializeField] private List<GameObject> hideWhenCarrying;

	private WeaponEntity weapon;

	private void Start()
	{
		DoUpdate();
	}

	private void LateUpdate()
	{
		DoUpdate();
	}

	private void DoUpdate()
	{
		if(weapon == null) return;

		if (aoeContainer != null) 
		{
			bool wasAoeActive = aoeContainer.activeInHierarchy;
			aoeContainer.SetActive(weapon.IsDoingAoe());

			// The impact sound plays only on the frame the area container goes from inactive to
			// active, not on every frame while the effect lasts.
			if (!wasAoeActive && aoeContainer.activeInHierarchy
				&& !string.IsNullOrEmpty(weapon.weaponTemplate.impactSfx))
			{
				Sound.PostEvent(weapon.weaponTemplate.impactSfx, null);
			}
		}

		if (objectContainer != null) 
		{
			objectContainer.SetActive(!weapon.IsDoingAoe());
		}
		
		if(weapon.IsDoingAoe())
		{
			transform.position = weapon.GetTrackPosition();
		}
		else if(OrcaConfigUtils.IsMine(weapon.weaponTemplate) || (weapon.weaponTemplate.weaponType == WeaponType.AroundCaster) )
		{
			transform.position = weapon.GetTrackPosition();
			transform.rotation = weapon.GetTrackRotation();
		}
		else if(OrcaConfigUtils.IsGuided(weapon.weaponTemplate) || OrcaConfigUtils.IsUnguided(weapon.weaponTemplate))
		{
			var start = weapon.GetStartPosition();
			var end = weapon.GetTargetPosition();
			// The raw progress drives the height and lateral curves, while distanceCurve remaps
			// only the distance travelled.
			var progress = weapon.GetProgress();
			float linearProgress = progress;

			if(distanceCurve != null)
				progress = distanceCurve.Evaluate(progress);

			if(weapon.weaponTemplate.followSpline && weapon.source != null 
				&& weapon.source.GetKart() != null && weapon.target != null)
			{
				var sourceDist = weapon.source.GetDistanceAroundSpline();
				var targetDist = weapon.target.GetDistanceAroundSpline();
				// A source at 100 and a target at 160 along the spline, at progress 0.5, give a
				// look-ahead of 30 on the source kart's current curve.
				var distDiff = (targetDist - sourceDist) * progress;

				var sourceLateral = weapon.source.GetSplineLateral();
				var targetLateral = weapon.target.GetSplineLateral();
				var lateralDiff = (targetLateral - sourceLateral) * progress;

				var kart = weapon.source.GetKart();

				Vector3 lookAheadRight;
				var pos = kart.GetTrackRunner().GetCurrentCurve().GetWorldPositionAndRightWithLookahead(distDiff, out lookAheadRight);
				// The lateral offset is blended from the source's value toward the target's value
				// by the same progress.
				pos += (sourceLateral + lateralDiff) * lookAheadRight;

				if(heightCurve != null)
					pos += weapon.GetUpDirection() * heightCurve.Evaluate(linearProgress);	

				if(lateralCurve != null)
					pos += weapon.GetRightDirection() * lateralCurve.Evaluate(linearProgress);	

				var lastPos = transform.position;
				transform.position = pos;
				// The rotation faces the direction of travel since the previous frame.
				transform.rotation = Quaternion.LookRotation( transform.position - lastPos );	
			}
			else if(weapon.IsMisfire() && weapon.HasMisfireAsset())
			{
				var sourceDist = weapon.source.GetDistanceAroundSpline();
				// A misfire flies to a fixed point 60 units ahead of the source along the spline
				// and keeps the source's lateral offset.
				var targetDist = sourceDist + 60f;
				var distDiff = (targetDist - sourceDist) * progress;

				var sourceLateral = weapon.source.GetSplineLateral();

				var kart = weapon.source.GetKart();

				Vector3 lookAheadRight;
				var pos = kart.GetTrackRunner().GetCurrentCurve().GetWorldPositionAndRightWithLookahead(distDiff, out lookAheadRight);
				pos += sourceLateral * lookAheadRight;

				var lastPos = transform.position;
				transform.position = pos;
				transform.rotation = Quaternion.LookRotation( transform.position - lastPos );
			}
			else
			{
				// Straight-line interpolation from the start to the target, with optional height
				// and side offsets added on top.
				Vector3 pos = start + (end - start) * progress;

				if(heightCurve != null)
					pos += weapon.GetUpDirection() * heightCurve.Evaluate(linearProgress);	

				if(lateralCurve != null)
					pos += weapon.GetRightDirection() * lateralCurve.Evaluate(linearProgress);	

				var lastPos = transform.position;
				transform.position = pos;
				transform.rotation = Quaternion.LookRotation( transform.position - lastPos );
			}
		}	
	}

	/// <summary>
	/// Deactivates the listed objects. Nothing in this class turns them back on.
	/// </summary>
	public void SetBeingCarried()
	{
		if(hideWhenCarrying != null)
		{
			foreach(var obj in hideWhenCarrying)
			{
				obj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns null if the weapon has no asset, the prefab fails to load, or instantiation fails.
	/// An existing WeaponView on the prefab is reused so its serialized containers and curves
	/// apply.
	/// </summary>
	public static WeaponView Create(WeaponEntity weapon)
	{
		var asset = weapon.GetAsset();
		if(asset != null)
		{
			var weaponPrefab = AssetLoader.GetInstance().Load(asset) as GameObject;

			if(weaponPrefab != null)
			{
				var instance = AssetLoader.Instantiate<GameObject>(weaponPrefab);
				if(instance != null)
				{
					var view = instance.GetComponent<WeaponView>();
					if(view == null)
						view = instance.AddComponent<WeaponView>();
					view.weapon = weapon;

					if(view.objectContainer != null)
					{
						view.objectContainer.transform.localScale = 
							new Vector3(weapon.weaponTemplate.scaleAsset, weapon.weaponTemplate.scaleAsset, weapon.weaponTemplate.scaleAsset);
					}
					
					if(view.aoeContainer != null)
					{
						view.aoeContainer.transform.localScale = 
							new Vector3(weapon.weaponTemplate.scaleAoe, weapon.weaponTemplate.scaleAoe, weapon.weaponTemplate.scaleAoe);
						
						// The area container starts hidden, so the first time it activates counts
						// as a transition and plays the impact sound.
						view.aoeContainer.SetActive(false);
					}



					// Applies Constants.MidLayer to the instance through SetLayerToChildren.
					instance.transform.SetLayerToChildren(Constants.MidLayer);

					return view;
				}
			}
		}

		return null;
	}

	public WeaponEntity GetWeapon()
	{
		return weapon;
	}
}
