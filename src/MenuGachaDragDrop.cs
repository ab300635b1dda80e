/*
 * Moves a gem by drag along the line from StartPos to GoalPos and starts the gacha when it gets
 * close enough to the goal. While dragging, the cursor is projected onto that line, and a physics
 * impulse pulls the gem toward the cursor. Passing CrystalOutSize starts the crystal animation and
 * loop sound once per drag. Coming within GoalSize of the end switches the gem off, tweens it to
 * GoalPos and sets the "push" animator flag. Letting go before then tweens the gem back to
 * StartPos, and OnEnable resets it there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NORVIRIX;

/// <summary>
/// ガチャメニューの魔石をドラッグドロップで動かす
/// 
/// </summary>
public class MenuGachaDragDrop : MonoBehaviour
{
	/// <summary>
	/// ガチャを進めるカメラ
	/// </summary>
	[SerializeField]
	private Camera GachaCamera = null;

	/// <summary>
	/// 初期位置
	/// </summary>
	[SerializeField]
	private Vector3 StartPos = Vector3.zero;

	/// <summary>
	/// ゴール位置
	/// </summary>
	[SerializeField]
	private Vector3 GoalPos = Vector3.zero;

	/// <summary>
	/// ゴールから始まりまでの遊び
	/// </summary>
	[SerializeField]
	private float GoalSize = 1.5f;

	/// <summary>
	/// クリスタル出現の現在地
	/// </summary>
	[SerializeField]
	private float CrystalOutSize = 1.5f;

	/// <summary>
	/// 魔石の触れ合い判定
	/// </summary>
	[SerializeField]
	private Collider2D GemCollider = null;

	/// <summary>
	/// 魔石のRiggidbody
	/// </summary>
	[SerializeField]
	private Rigidbody2D GemRigidbody = null;

	/// <summary>
	/// イージングタイプ
	/// </summary>
	[SerializeField]
	private Easing MoveType;

	/// <summary>
	/// 魔石が動く時間
	/// </summary>
	[SerializeField]
	private float GemMoveTime = 0.2f;

	/// <summary>
	/// y軸のみの移動
	/// </summary>
	[SerializeField]
	private bool moveYOnly = false;

	/// <summary>
	/// 魔石　有効
	/// </summary>
	public bool IsActive
	{
		get
		{
			return GemCollider.enabled;
		}
		set
		{
			// Switching off removes gravity and clears all motion, so the gem stays where it is;
			// switching on restores a gravity scale of 1.
			GemCollider.enabled = value;
			Debug.Log(value + "\n" + GemRigidbody.velocity + "\n" + GemRigidbody.angularVelocity + "\n" + GemRigidbody.gravityScale);
			GemRigidbody.gravityScale = value ? 1 : 0;
			GemRigidbody.velocity = Vector2.zero;
			GemRigidbody.angularVelocity = 0;
		}
	}

	/// <summary>
	/// 魔石位置
	/// </summary>
	public Vector3 SetPosition
	{
		set
		{
			// Each write clears velocity and gravity, so a tween that writes this every frame is
			// not fought by the physics body.
			transform.localPosition = value;
			GemRigidbody.velocity = Vector2.zero;
			GemRigidbody.angularVelocity = 0;
			GemRigidbody.gravityScale = 0;
		}
	}

	/// <summary>
	/// ドラッグ開始時の魔石のスクリーン座標
	/// </summary>
	private Vector3 ScreenPoint;

	/// <summary>
	/// ドラッグしたオブジェクトの中心との距離
	/// </summary>
	private Vector3 Offset;

	/// <summary>
	/// ガチャ演出のアニメータ
	/// </summary>
	[SerializeField]
	private Animator GachaAnimator = null;

	/// <summary>
	/// クリスタルがでた
	/// </summary>
	private bool CrystalOutFlg = false;

	/// <summary>
	/// ガチャのループ音
	/// </summary>
	private AudioObject GachaSELoop = null;

	/// <summary>
	/// true : ループ音を流す
	/// </summary>
	private bool IsSound
	{
		set
		{
			if (value)
			{
				// The null check means repeated true values start only one loop, and a false value
				// fades only a loop that is actually playing.
				if (GachaSELoop == null)
				{
					GachaSELoop = MenuSoundManager.Play(MenuSoundManager.SoundType.GachaCrystalLoop);
					GachaSELoop.FadeIn(0.2f);
				}
			}
			else
			{
				if (GachaSELoop != null)
				{
					GachaSELoop.FadeOut(0.2f);
					// The reference is dropped as soon as the fade-out starts, so a later true
					// starts a fresh loop rather than reusing the fading one.
					GachaSELoop = null;
				}
			}
		}
	}

	/// <summary>
	/// 有効化
	/// </summary>
	void OnEnable()
	{
		// The order matters: IsActive sets gravity to 1, then SetPosition sets it back to 0, so
		// the gem waits at StartPos with its collider on but no gravity.
		IsActive = true;
		SetPosition = StartPos;
	}

	/// <summary>
	/// 無効化
	/// </summary>
	void OnDisable()
	{
		IsSound = false;
	}

	void Update()
	{
	}

	/// <summary>
	/// マウスクリック（ドラッグ）
	/// </summary>
	void OnMouseDown()
	{
		CrystalOutFlg = false;
		if (!enabled)
			return;
		// The gem's screen depth is kept so that ScreenToWorldPoint lands at the gem's depth, and
		// Offset keeps the grab point relative to the gem so it does not jump to the cursor.
		ScreenPoint = GachaCamera.WorldToScreenPoint(transform.position);
		// The first touch is used when there is one; otherwise the mouse position is used.
		if (Input.touchCount > 0)
		{
			var Finger = Input.touches[0];
			Offset = transform.position - GachaCamera.ScreenToWorldPoint(new Vector3(Finger.position.x, Finger.position.y, ScreenPoint.z));
		}
		else
		{
			Offset = transform.position - GachaCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenPoint.z));
		}
	}

	/// <summary>
	/// ドラッグ中
	/// </summary>
	void OnMouseDrag()
	{
		if (!enabled)
			return;
		if (!IsActive)
			return;
		// ドラッグされて入れば、オブジェクトを移動させる
		Vector3 pos = Vector3.zero;
		if (Input.touchCount > 0)
		{
			var Finger = Input.touches[0];
			pos = new Vector3(Finger.position.x, Finger.position.y, ScreenPoint.z);
		}
		else
		{
			pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenPoint.z);
		}
		Vector3 cursorPos = GachaCamera.ScreenToWorldPoint(pos) + Offset;
		// The movement is the scalar projection of the cursor offset onto the start-to-goal line.
		// With StartPos (0,0,0), GoalPos (0,5,0) and cursor (1,3,0), the offset length is √10 and
		// cos = 3/√10, so movement = 3.
		Vector3 gemLinePos = GoalPos - StartPos;
		Vector3 gemPos = cursorPos - StartPos;
		float angle = Vector3.Angle(gemPos, gemLinePos);
		float lineLength = gemLinePos.magnitude;
		float gemLength = gemPos.magnitude;
		float movement = gemLength * Mathf.Cos(angle * Mathf.Deg2Rad);
		// Dragging behind the start counts as no progress.
		if (movement < 0.0f)
		{
			movement = 0.0f;
		}
		// With a line length of 5 and GoalSize 1.5, the goal fires once movement passes 3.5.
		// Setting IsActive false makes later drag and release calls return early, so the gem is
		// not pulled back to the start.
		if (movement + GoalSize > lineLength)
		{
			movement = lineLength;
			IsActive = false;
			StartCoroutine(StartGacha());
		}
		// The flag limits the animator flag and loop sound to once per drag; OnMouseDown and
		// OnMouseUp clear it.
		if (movement > CrystalOutSize && !CrystalOutFlg)
		{
			GachaAnimator.SetBool("Crystal_out", true);
			CrystalOutFlg = true;
			IsSound = true;
		}
		if (moveYOnly)
		{
			// The target is snapped onto the line at the projected distance, so only motion along
			// the line remains.
			cursorPos = StartPos + gemLinePos.normalized * movement;
		}
		// 距離
		Vector3 direction = cursorPos - transform.position;
		// 長さ
		float length = direction.magnitude;
		// 長さ微小ならならかったことに
		if (length < 0.01f)
		{
			return;
		}
		// 修正
		length = Mathf.Min(15.0f, length);
		GemRigidbody.velocity = Vector3.zero;
		GemRigidbody.AddForce(direction.normalized * length * Time.unscaledDeltaTime, ForceMode2D.Impulse);
	}

	/// <summary>
	/// ドラッグが終わったら元に戻す
	/// </summary>
	void OnMouseUp()
	{
		// The sound stops even when the component is disabled or the goal has already been
		// reached.
		IsSound = false;
		if (!enabled)
			return;
		if (!IsActive)
			return;
		// The release position is captured once so the tween has a fixed start while SetPosition
		// moves the gem.
		Vector3 gemPos = transform.localPosition;
		StartCoroutine(Fade.FloatFade((float _f) =>
		{
			SetPosition = Fade.Lerp(gemPos, StartPos, _f, MoveType);
		}, GemMoveTime, true));
		CrystalOutFlg = false;
	}

	/// <summary>
	/// ドラッグが目標に到達した
	/// </summary>
	IEnumerator StartGacha()
	{
		IsSound = false;
		Vector3 gemPos = transform.localPosition;
		yield return StartCoroutine(Fade.FloatFade((float _f) =>
		{
			SetPosition = Fade.Lerp(gemPos, GoalPos, _f, MoveType);
		}, GemMoveTime, true));
		// The coroutine waits for the tween, so "push" is set only after the gem has arrived at
		// GoalPos.
		GachaAnimator.SetBool("push", true);
	}
}
