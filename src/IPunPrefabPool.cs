using UnityEngine;

/// <summary>
/// Defines a pool API used by PUN to "Instantiate" and "Destroy" GameObjects.
/// </summary>
/// <example>
/// An IPunPrefabPool can be registered with PhotonNetwork.PrefabPool.
/// </example>
/// <seealso cref="PhotonNetwork.PrefabPool"/>
public interface IPunPrefabPool
{
	/// <summary>
	/// Called to get an instance of a prefab (to network-Instantiate).
	/// </summary>
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

	/// <summary>
	/// Called to destroy (or return to pool) a networked Instance.
	/// </summary>
	void Destroy(GameObject gameObject);
}
