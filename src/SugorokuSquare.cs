/*
 * Wraps one placed board square. It names the object from SquareStr plus its number, passes scale
 * and rotation to its transform, and plays "open" or "close" on the first Animator found in its
 * children only when the tracked open flag changes.
 */
using UnityEngine;

/// <summary>
/// すごろくのマス一つ：盤に置いたマスのオブジェクトと番号。
/// 開く・閉じるはマスのアニメーター（"open" / "close"）で見せる
/// </summary>
public class SugorokuSquare
{
	public GameObject Square;

	private int SquareNumber;
	private Animator SquareAnimator;
	private bool IsOpen = false;

	public SugorokuSquare(GameObject _square, int _squareNumber)
	{
		Square = _square;
		SquareNumber = _squareNumber;
		Square.name = MenuSugorokuConst.SquareStr + SquareNumber;
		SquareAnimator = Square.GetComponentInChildren<Animator>();
	}

	public void SetActive(bool _active)
	{
		// Calling SetActive only on a real change skips needless activation work.
		if (Square.activeSelf != _active)
		{
			Square.SetActive(_active);
		}
	}

	public void SetScale(Vector3 _scale)
	{
		Square.transform.localScale = _scale;
	}

	public void SetRotate(Vector3 _rotate)
	{
		// Replaces the local rotation, while AddRotate turns relative to the current one in local
		// space.
		Square.transform.localRotation = Quaternion.Euler(_rotate);
	}

	public void AddRotate(Vector3 _rotate)
	{
		Square.transform.Rotate(_rotate);
	}

	/// <summary>
	/// マスを開く（開いていれば何もしない）
	/// </summary>
	public void IsPlayOpen()
	{
		if (IsOpen)
		{
			return;
		}
		// The flag changes even when there is no Animator, so later open and close calls still
		// alternate correctly.
		IsOpen = true;
		if (SquareAnimator != null)
		{
			SquareAnimator.Play("open");
		}
	}

	/// <summary>
	/// マスを閉じる（閉じていれば何もしない）
	/// </summary>
	public void IsPlayClose()
	{
		if (!IsOpen)
		{
			return;
		}
		IsOpen = false;
		if (SquareAnimator != null)
		{
			SquareAnimator.Play("close");
		}
	}
}
