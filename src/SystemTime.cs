/*
 * Gives wall-clock seconds from DateTime.Now ticks, which are 100 ns each, hence the factor
 * 0.0000001.
 */
using UnityEngine;

public static class SystemTime
{
	/// <summary>
	/// Captured at static initialization, so timeSinceLaunch counts from the class's first use
	/// rather than from app start.
	/// </summary>
	private static double _timeAtLaunch = time;
	/// <summary>経過秒数取得</summary>
	public static double time
	{
		get
		{
			return ( System.DateTime.Now.Ticks * 0.0000001d );
		}
	}
	/// <summary>経過秒数取得</summary>
	public static double timeSinceLaunch
	{
		get
		{
			return ( time - _timeAtLaunch );
		}
	}
}
