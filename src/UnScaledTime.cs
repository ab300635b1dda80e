/*
 * Provides a time and a per-frame delta that ignore Time.timeScale, backed by a persistent object
 * spawned on first access during play. Outside play mode, time falls back to realtimeSinceStartup
 * and the delta is zero.
 */
using UnityEngine;

public class UnScaledTime : MonoBehaviour
{
	private static UnScaledTime Instance;

	private float RealTime;
	private float RealDeltaTime;
	
	public static float time
	{
		get
		{
			if(!Application.isPlaying)
			{
				return Time.realtimeSinceStartup;
			}

			if(Instance == null)
			{
				Spawn();
			}
			
			return Instance.RealTime;
		}
	}
	
	public static float deltaTime
	{
		get
		{
			if(!Application.isPlaying)
			{
				return 0.0f;
			}
			
			if(Instance == null)
			{
				Spawn();
			}
			
			return Instance.RealDeltaTime;
		}
	}


	private static void Spawn()
	{
		GameObject GO = new GameObject("_UnScaledTime");
		DontDestroyOnLoad(GO);
		Instance = GO.AddComponent<UnScaledTime>();
		// Seeds RealTime so the first Update measures one frame rather than the whole time since
		// startup.
		Instance.RealTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		float Now = Time.realtimeSinceStartup;
		// Clamp01 caps the delta at 1 second, so after a 3-second stall deltaTime reads 1.
		RealDeltaTime = Mathf.Clamp01(Now - RealTime);
		RealTime = Now;
	}
}
