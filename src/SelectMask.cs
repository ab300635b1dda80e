/*
 * Moves a single mask with a number label onto a target RectTransform and back. SetTarget shows it
 * over the target; RemoveTarget hides it and parents it to the given transform.
 */
using UnityEngine;
using UnityEngine.UI;



public class SelectMask : MonoBehaviour {

	[SerializeField]
	RectTransform mask;
	[SerializeField]
	Text Number;

	RectTransform Target;
	public RectTransform GetTarget{
		get { return Target; }
	}

	int NumberNum = 11;
	public int SetNumber {
		set {
			this.NumberNum = value;
			this.Number.text = value.ToString ();
		}
	}
	public int GetNumber {
		get { return this.NumberNum; }
	}

	public bool IsActive
	{
		get { return mask.gameObject.activeSelf; }
		private set { mask.gameObject.SetActive (value); }
	}

	/// <summary>
	/// ターゲットの上にマスクを付与する
	/// </summary>
	/// <param name="_target">Target.</param>
	public void SetTarget(RectTransform _target)
	{
		IsActive = true;
		Target = _target;
		// 線主に表記されているユニットを親にする
		mask.SetParent (_target);
		// Zeroing after reparenting puts the mask on the target's anchor point, whatever its
		// former position.
		mask.anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// 渡された親からマスクを外す。
	/// </summary>
	/// <param name="_parent">Parent.</param>
	public void RemoveTarget(Transform _parent)
	{
		// 最初は味方一覧の親にしているので、親を非アクティブにしている味方一覧の子にする
		IsActive = false;
		mask.SetParent (_parent, false);
		Target = null;
	}

}
