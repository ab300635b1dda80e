using UnityEngine;

namespace NORVIRIX
{
	/// <summary>
	/// Unity の入力まわりの補助
	/// </summary>
	public class UnityManager
	{
		/// <summary>
		/// 指 ID のタッチを探す：画面に無ければ false
		/// </summary>
		public static bool GetTouchFromFingerID( int _fingerID, out Touch _touch )
		{
			for ( int i = 0; i < Input.touchCount; i++ )
			{
				_touch = Input.GetTouch( i );
				if ( _touch.fingerId == _fingerID )
				{
					return true;
				}
			}

			_touch = new Touch();
			return false;
		}
	}
}
