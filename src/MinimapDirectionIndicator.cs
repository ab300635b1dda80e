using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rotates this UI element each frame so it points from the player's minimap position toward the
/// current auto destination.
/// </summary>
public class MinimapDirectionIndicator : MonoBehaviour
{

	private GameObject __GObj;
	private bool isInitialized = false;

	private GameObject GObj
	{
		get
		{
			if(__GObj == null)
			{
				__GObj = gameObject;
			}
			return __GObj;
		}
	}

	public bool IsActive
	{
		get
		{
			return GObj.activeSelf;
		}
		set
		{
			GObj.SetActive(value);
		}
	}
    // Use this for initialization
    IEnumerator Start()
	{
		isInitialized = false;

		isInitialized = true;

		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if(!isInitialized)
		{
			return;
		}
		// get destination vector
		if(ActorManager.GetAutoDestination() == null)
		{
			return;
		}
		float angle = GetAimXZ(InGameHUD.MiniMapScr.MyPlayerPos, ActorManager.GetAutoDestination().position);
		// Atan2 gives 0 degrees along +X; a target straight ahead on +Z gives 90, which becomes 0
		// after the subtraction.
		angle -= 90f;	// adjust sprite's angle with mathemational one. 0deg = pointing Right

		// set rotation
		transform.localRotation = Quaternion.Euler(0, 0, angle);
	}

	float GetAimXZ(Vector3 origin, Vector3 target)
	{
		Vector3 delta = target - origin;

		// Uses only X and Z, so height differences between player and target never change the
		// arrow.
		float radian = Mathf.Atan2(delta.z, delta.x);	//value between -pi ~ +pi

		return radian * Mathf.Rad2Deg;
	}
}
