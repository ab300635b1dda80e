/*
 * Draws a virtual pad from touch events that other code reports. Activate shows the pad base at
 * the touch and centers the cursor. UpdateCursor offsets the cursor within a radius, and
 * OnStateChanged shows it only while moving or guarding. Deactivate hides the pad. The attack
 * effect appears at the pad, or at a second finger's position.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 仮想パッドの表示（触れた位置にパッドを出し、指の移動でカーソルを動かす）
/// </summary>
public class VirtualPadHUD : MonoBehaviour
{
	[SerializeField] private RectTransform _PadBase;		// パッドの土台
	[SerializeField] private RectTransform _PadCursor;		// カーソル
	[SerializeField] private GameObject _AttackEffect;		// 攻撃時の表示
	[SerializeField] private float _CursorRadius = 60f;	// カーソルが動ける半径

	/// <summary>
	/// 触れた位置にパッドを出す
	/// </summary>
	public void Activate(Vector2 _position)
	{
		_PadBase.gameObject.SetActive(true);
		_PadBase.position = new Vector3(_position.x, _position.y, 0f);
		// The cursor is reset so that each new touch starts centered.
		_PadCursor.localPosition = Vector3.zero;
	}

	public void Deactivate()
	{
		_PadBase.gameObject.SetActive(false);
		_PadCursor.localPosition = Vector3.zero;
	}

	/// <summary>
	/// パッドの状態による表示の切り替え（移動中だけカーソルを出す）
	/// </summary>
	public void OnStateChanged(FFOVirtualPad.States _state)
	{
		_PadCursor.gameObject.SetActive(_state == FFOVirtualPad.States.Moving || _state == FFOVirtualPad.States.Guarding);
	}

	/// <summary>
	/// カーソルを指の位置へ（差分は開始位置 - 現在位置）
	/// </summary>
	public void UpdateCursor(Vector2 _deltaMove)
	{
		// The delta is negated to point toward the finger and then clamped; e.g. a delta of (-90,
		// 0) with radius 60 gives (60, 0).
		Vector2 offset = Vector2.ClampMagnitude(-_deltaMove, _CursorRadius);
		_PadCursor.localPosition = new Vector3(offset.x, offset.y, 0f);
	}

	/// <summary>
	/// 攻撃した（別の指での攻撃ならその位置に表示）
	/// </summary>
	public void OnAttackStateChanged(bool _isOtherFinger, Vector2 _position)
	{
		_AttackEffect.SetActive(true);
		if (_isOtherFinger)
		{
			_AttackEffect.transform.position = new Vector3(_position.x, _position.y, 0f);
		}
		else
		{
			_AttackEffect.transform.position = _PadBase.position;
		}
	}
}
