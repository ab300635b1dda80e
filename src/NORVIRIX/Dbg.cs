/*
 * Thin wrapper that hands any message object straight to Unity's Debug.Log.
 */
using UnityEngine;

namespace NORVIRIX
{
	/// <summary>
	/// デバッグ用ログ
	/// </summary>
	public class Dbg
	{
		public static void Log( object _message )
		{
			Debug.Log( _message );
		}
	}
}
