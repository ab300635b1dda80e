using System.Collections;
using UnityEngine;

namespace NORVIRIX
{
	/// <summary>
	/// コルーチン実行
	/// </summary>
	public class CoroutineExecuter : MonoBehaviour
	{
		/// <summary>
		/// コルーチン実行と自殺
		/// </summary>
		public IEnumerator ExecCRAndDie( IEnumerator _routine )
		{
			yield return StartCoroutine( _routine );
			// Removes only this component and leaves the shared GameObject, so other executers on
			// it keep running.
			Destroy( this );
		}

		/// <summary>
		/// 実行中のコルーチンを停止して自殺
		/// </summary>
		public void StopCRs()
		{
			StopAllCoroutines();
            Destroy( this );
		}
	}
}
