/*
 * Turns an arrow from pointing up toward the direction of a target's HUD-space position, taken
 * from either a Transform or a fixed world position through InGameHUD, and fades it in or out
 * through a CanvasGroup. Setting Target clears TargetPos and the reverse; Update re-aims every
 * frame and hides the arrow when neither gives a position, skipping all work while a fade runs.
 */
using System.Collections;
using UnityEngine;
using NORVIRIX;

/// <summary>方向表示矢印</summary>
public class TutorialDirectionIndicator : MonoBehaviour
{
	private GameObject __GObj;
	[SerializeField]
	private CanvasGroup DirectionCanvasGroup;	// 方向表示
	private bool IsFade;
	private int FadeId;
	private GameObject GObj
	{
		get
		{
			if(__GObj == null)
			{
				__GObj = this.gameObject;
			}
			return __GObj;
		}
	}
	/// <summary>表示のオン・オフ</summary>
	public bool IsActive
	{
		get
		{
			return GObj.activeSelf;
		}
		set
		{
			// Each assignment starts a new fade coroutine, even when the state does not change.
			NORVIRIX.CoroutineManager.StartCR(ActivateCR(value));
		}
	}
	private Transform _Target;
	public Transform Target
	{
		get
		{
			return _Target;
		}
		set
		{
			_Target = value;
			_TargetPos = null;
			if(_Target != null)
			{
				var pos = InGameHUD.WorldToHUDTransPoint(_Target.position);
				pos = pos.normalized;
				transform.rotation = Quaternion.FromToRotation(Vector3.up, pos);
			}
		}
	}
	private Vector3? _TargetPos;
	public Vector3? TargetPos
	{
		get
		{
			return _TargetPos;
		}
		set
		{
			_TargetPos = value;
			_Target = null;
			if(_TargetPos != null)
			{
				var pos = InGameHUD.WorldToHUDTransPoint(_TargetPos.Value);
				pos = pos.normalized;
				transform.rotation = Quaternion.FromToRotation(Vector3.up, pos);
			}
		}
	}
	public void Remove()
	{
		this.Target = null;
		this.TargetPos = null;
	}
	#region 初期化
	// Use this for initialization
	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	private bool isInitialized;
	#endregion

	private void Update()
	{
		if(!isInitialized)	return;

		Vector3? pos = null;

		// While a fade runs, the re-aim and the hide check are skipped; once a fade-out ends the
		// object is inactive, so Update stops running.
		if(IsFade)	return;

		// A Target whose GameObject is inactive counts as no position, since setting Target has
		// already cleared TargetPos.
		if(Target != null && Target.gameObject.activeSelf)
		{
			pos = Target.position;
		}
		else if(TargetPos != null)
		{
			pos = TargetPos;
		}

		if(pos == null)
		{
			// 非表示
			IsActive = false;
			return;
		}

		var uiPos = InGameHUD.WorldToHUDTransPoint(pos.Value);
		uiPos = uiPos.normalized;
		transform.rotation = Quaternion.FromToRotation(Vector3.up, uiPos);
	}

	/// <summary>表示のコルーチン処理</summary>
	private IEnumerator ActivateCR(bool _isActive)
	{
		float start = 0f;
		float end = 0f;
		float current = 0f;
		// Each call takes a new id; a fade whose id is no longer current stops writing alpha.
		int id = ++FadeId;
		IsFade = true;

		if(_isActive)
		{
			start = 0f;
			end = 1f;
			GObj.SetActive(true);
		}
		else
		{
			start = 1f;
			end = 0f;
		}
		yield return NORVIRIX.CoroutineManager.StartCR(Fade.FloatFade((_f)=>{
			if(id != FadeId) return;
			current = Fade.Lerp(start, end, _f, Easing.Linear);
			DirectionCanvasGroup.alpha = current;
		},0.15f, true));
		// A newer fade has taken over, so this one leaves IsFade and the active state to it.
		if(id != FadeId) yield break;
		if(!_isActive)
		{
			GObj.SetActive(false);
		}
		IsFade = false;
	}
}
