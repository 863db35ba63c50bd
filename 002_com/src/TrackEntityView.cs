/*
 * Builds and drives the scene objects for a track entity. Create instantiates one prefab per asset
 * position. Objects that are not weapon boxes are tilted to fit the ground under them. Each frame,
 * Update copies moving positions onto the objects, hides everything once the entity is gone or
 * destroyed, and hides or shows weapon boxes while they respawn.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.orca.config;

public class TrackEntityView : MonoBehaviour
{
	private List<GameObject> objects;
	private List<WeaponBoxView> boxes;

	private TrackEntity entity;
	private WeaponBox box;

	public static TrackEntityView Create(TrackEntity entity)
	{
		var go = new GameObject();
		var view = go.AddComponent<TrackEntityView>();
		// SetUp runs before entity is assigned. A null entity yields an empty view whose Update
		// does nothing, because objects stays null.
		if (view != null && entity != null) {
			view.SetUp(entity);
			view.name = entity.GetName();
			view.entity = entity;
			view.box = entity as WeaponBox;
		}

		return view;
	}

	void Update()
	{
		if(entity == null || entity.IsDestroyed())
		{
			if(objects != null)
			{
				foreach(var o in objects)
					o.SetActive(false);
				gameObject.SetActive(false);
			}
		}
		else
		{
			// Positions match objects by index: objects[i] takes assetPositions[i], and objects
			// past the end of the list keep their last pose.
			if(entity != null && entity.Moves())
			{
				var assetPositions = entity.GetAssetPositions();
				int i = 0;
				if(objects != null)
				{
					foreach(var o in objects)
					{
						if(o != null && assetPositions != null && i < assetPositions.Count)
						{
							o.transform.position = assetPositions[i].Key;
							o.transform.rotation = assetPositions[i].Value;
						}
						i++;
					}
				}		
			}

			if(box != null)
			{
				// When the prefabs carry WeaponBoxView components, those views handle showing and
				// hiding. Otherwise the raw objects are switched on and off.
				if(boxes != null)
				{
					foreach(var o in boxes)
					{
						if(box.IsRespawning())
						{
							o.Hide();
						}
						else
						{
							o.Show();
						}
					}
				}
				else if(objects != null)
				{
					foreach(var o in objects)
						o.SetActive(!box.IsRespawning());
				}			
			}
		}
	}

	private void SetUp(TrackEntity entity)
	{
		var assetPositions = entity.GetAssetPositions();

		foreach(var assetPos in assetPositions)
		{

			GameObject assetPrefab = null;

			var stringAsset = entity.GetStringAsset();

			// A string resource path takes priority over the asset reference.
			if(!string.IsNullOrEmpty(stringAsset))
			{
				assetPrefab = AssetLoader.LoadResource(stringAsset) as GameObject;
			}
			else
			{
				var asset = entity.GetAsset();
				if(asset != null)
				{
					assetPrefab = AssetLoader.GetInstance().Load(asset) as GameObject;
				}				
			}

			if(assetPrefab != null)
			{
				var assetInstance = AssetLoader.Instantiate<GameObject>(assetPrefab);
				if(assetInstance != null)
				{
					assetInstance.transform.parent = transform;
					assetInstance.transform.position = assetPos.Key;
					assetInstance.transform.rotation = assetPos.Value;
					assetInstance.transform.localScale = entity.GetScale();

					// Weapon boxes keep the exact rotation they were given. Every other object is
					// fitted to the ground.
					if(!(entity is WeaponBox))
					{
						CalculateRotationFromGround(assetInstance);
					}

					if(objects == null)
						objects = new List<GameObject>();
					objects.Add(assetInstance);

					var weaponBoxView = assetInstance.GetComponent<WeaponBoxView>();
					if(weaponBoxView != null)
					{
						if(boxes == null)
							boxes = new List<WeaponBoxView>();
						boxes.Add(weaponBoxView);
					}
				}
			}
		}
	}

	/// <summary>
	/// Casts down from the four corners of the object's scaled footprint. When all four hit, it
	/// builds two triangles, (0,1,2) and (1,3,2), and averages their normals to get the new up.
	/// Forward runs from the back-left hit to the front-left hit. The object is then shifted along
	/// its new up by the negated average distance to the two planes. For example, distances of 0.3
	/// and 0.1 give a move of -0.2. With fewer than four hits, it keeps its rotation and does not
	/// move.
	/// </summary>
	private void CalculateRotationFromGround(GameObject obj)
	{
		float move = 0f;
		var points = new List<Vector3>();
		Vector3 up = obj.transform.rotation * Vector3.up;
		Vector3 right = obj.transform.rotation * Vector3.right * (obj.transform.localScale.x * 0.5f);
		Vector3 forward = obj.transform.rotation * Vector3.forward * (obj.transform.localScale.z * 0.5f);

		AddPoint(points, obj.transform.position + forward - right, up);
		AddPoint(points, obj.transform.position + forward + right, up);
		AddPoint(points, obj.transform.position - forward - right, up);
		AddPoint(points, obj.transform.position - forward + right, up);

		if(points.Count >= 4)
		{
			var plane1 = new Plane(points[0], points[1], points[2]);
			var plane2 = new Plane(points[1], points[3], points[2]);
			var dist1 = plane1.GetDistanceToPoint(obj.transform.position);
			var dist2 = plane2.GetDistanceToPoint(obj.transform.position);
			move = -(dist1 + dist2) / 2f;
			up = (plane1.normal + plane2.normal).normalized;
			forward = (points[0] - points[2]).normalized;
		}
		else
		{
			up = obj.transform.up;
			forward = obj.transform.forward;
		}


		obj.transform.rotation = Quaternion.LookRotation(forward, up);
		obj.transform.position = obj.transform.position + obj.transform.up * move;		
	}

	void AddPoint(List<Vector3> points, Vector3 testPos, Vector3 initialUp)
	{
		LayerMask mask = LayerMask.GetMask("TRACK");
		RaycastHit hit;
		// The ray starts 5 units above the point and reaches 12 units, so it finds only "TRACK"
		// surfaces between 5 above and 7 below the corner.
		if (Physics.Raycast(new Ray(testPos + initialUp * 5f, -initialUp), out hit, 12f, mask))
		{
			points.Add(hit.point);
		}
	}
}
