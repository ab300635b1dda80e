/*
 * Holds a map warp point's hidden flag, set in the inspector and read through IsHide.
 */
using UnityEngine;

/// <summary>
/// マップ上のワープ地点.隠しワープは開始時に消しておく.
/// </summary>
public class WarpPoint : MonoBehaviour
{
	[SerializeField]
	private bool _IsHide = false;
	public bool IsHide
	{
		get { return _IsHide; }
	}
}
