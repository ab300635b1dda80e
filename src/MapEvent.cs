/*
 * A base map event whose GetAction coroutine ends at once; derived classes override it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 中継地点(RelayTrigger)から起動されるマップイベントの基底.
/// 派生クラスがGetActionで起動時の処理を返す.
/// </summary>
public class MapEvent : MonoBehaviour
{
	public virtual IEnumerator GetAction()
	{
		yield break;
	}
}
