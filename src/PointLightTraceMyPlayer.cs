/*
 * Each frame after Start, moves this object to the world position of the player's currently active
 * character; the frame is skipped while the actor manager is uninitialized, the controller is
 * missing or that character has no transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PointLightTraceMyPlayer : MonoBehaviour
{
	private Transform __Trans;
	private bool isInitialized = false;

	private Transform Trans
	{
		get
		{
			if(__Trans == null) { __Trans = transform; }
			return __Trans;
		}
	}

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

		UpdateTrace();
	}

	void UpdateTrace()
	{
		if(!ActorManager.IsInitialized)
		{
			return;
		}

		if(ActorManager.MyPlayerController == null)
		{
			return;
		}

		if(ActorManager.MyPlayerController.CurrentActivePlayer.Trans == null)
		{
			return;
		}
		// set to render(to show) selected player
		Vector3 pos = ActorManager.MyPlayerController.CurrentActivePlayer.Trans.position;

		// Only position is copied; rotation is left as it is.
		Trans.position = pos;
	}
}
