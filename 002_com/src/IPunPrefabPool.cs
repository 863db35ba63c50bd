using UnityEngine;

/// <summary>A very simple interface for object pooling.</summary>
public interface IPunPrefabPool
{
	GameObject Instantiate( string prefabId, Vector3 position, Quaternion rotation);
	void Destroy( GameObject gameObject );
}
