/*
 * Debug action that logs and then clears Unity's cache of downloaded asset bundles.
 */
using UnityEngine;
using NORVIRIX;



public class PlayDebugger : MonoBehaviour
{
	public void CleanCache()
	{
		Debug.Log ("CleanCache");
		Caching.CleanCache();
	}
}
