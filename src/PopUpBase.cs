/*
 * One coroutine runs each showing. A DispGenericDialog_* call stores the callbacks and, when the
 * popup is not already showing, pushes it on the static list, refreshes the mask and starts DispCR
 * on the shared coroutine manager. DispCR waits out IsFadeWait, animates in, and polls until a
 * button, the back key or DestroyPopup sets Result. It then removes the popup from the list, runs
 * the matching callback, animates out and restores the dialog's transform for the next showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ポップアップの基底。DispGenericDialog_* で Dialog を出し（拡大かフェード、背面に PopUpMaskFade）、
/// ボタン（OnTapGenericDialog*）が押されたら結果のコールバックを呼んで閉じる。
/// 表示中のものは ShowPopupList に積まれ、一番上だけが戻るキー（Escape）を受ける。
/// _active で出したものが一つでも出ている間は背面マスクで後ろのタッチを止める
/// </summary>
public class PopUpBase : MonoBehaviour
{
	/// <summary>
	/// 出し方
	/// </summary>
	public enum ShowStyle
	{
		Scale,	// タップ位置（PushPos）から拡大
		Fade,	// フェード
	}

	/// <summary>
	/// 閉じ方（押されたボタン）
	/// </summary>
	public enum CloseType
	{
		None,
		Yes,
		No,
		OK,
		Close,
	}

	// 出し入れの時間
	private const float ANIME_TIME = 0.2f;

	/// <summary>
	/// Shared by all popups; reads go through ShowPopupList so destroyed entries are purged first.
	/// </summary>
	private static readonly List<PopUpBase> _ShowPopupList = new List<PopUpBase>();

	/// <summary>
	/// 拡大を始める位置（スクリーン座標）：タップした位置
	/// </summary>
	public static Vector2 PushPos { get; set; }

	/// <summary>
	/// 表示中のポップアップ（後ろほど手前）
	/// </summary>
	public static List<PopUpBase> ShowPopupList
	{
		get
		{
			// シーン切り替えなどで破棄されたものを外す
			if (_ShowPopupList.RemoveAll(_p => _p == null) > 0)
			{
				UpdateMask();
			}
			return _ShowPopupList;
		}
	}

	public static int ShowPopupCount
	{
		get { return ShowPopupList.Count; }
	}

	/// <summary>
	/// ダイアログ本体：表示中だけアクティブ
	/// </summary>
	[SerializeField]
	private GameObject _Dialog;

	protected GameObject Dialog
	{
		get { return _Dialog; }
	}

	/// <summary>
	/// true の間は出す演出を待つ（読み込み待ちなど）
	/// </summary>
	protected bool IsFadeWait;

	private bool IsShow = false;		// 出ている（閉じる演出中も含む）
	private bool IsModal = false;		// 背面マスクつき
	private ShowStyle Style;
	private CloseType BackKeyType;
	private CloseType Result = CloseType.None;
	private bool IsDestroy = false;
	private float HideTime = ANIME_TIME;

	private Action YesCallBack;
	private Action NoCallBack;
	private Action OKCallBack;
	private Action CloseCallBack;

	// 一番手前か
	private bool IsTop
	{
		get
		{
			List<PopUpBase> list = ShowPopupList;
			// Example: with popups A then B in the list, only B is top.
			return list.Count > 0 && list[list.Count - 1] == this;
		}
	}

	/// <summary>
	/// 拡大の始まりを画面の中央にする
	/// </summary>
	public static void SetCenterPoint()
	{
		// Example: a 1080 × 1920 screen gives (540, 960).
		PushPos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
	}

	/// <summary>
	/// はい・いいえ（戻るキーはいいえ）
	/// </summary>
	/// <param name="_active">出している間、背面マスクで後ろのタッチを止めるか</param>
	public void DispGenericDialog_YesNo(bool _active = true, ShowStyle _style = ShowStyle.Scale, Action _yesCallBack = null, Action _noCallBack = null)
	{
		SetCallBack(_yesCallBack, _noCallBack, null);
		Disp(_active, _style, CloseType.No);
	}

	/// <summary>
	/// OK（戻るキーも OK）：OK でも閉じるでも _callBack
	/// </summary>
	public void DispGenericDialog_OK(bool _active = true, ShowStyle _style = ShowStyle.Scale, Action _callBack = null)
	{
		SetCallBack(null, null, _callBack);
		Disp(_active, _style, CloseType.OK);
	}

	/// <summary>
	/// 閉じる（戻るキーも閉じる）：閉じるでも OK でも _callBack
	/// </summary>
	public void DispGenericDialog_Close(bool _active = true, ShowStyle _style = ShowStyle.Scale, Action _callBack = null)
	{
		SetCallBack(null, null, _callBack);
		Disp(_active, _style, CloseType.Close);
	}

	public void OnTapGenericDialogYesButton()
	{
		SetResult(CloseType.Yes);
	}

	public void OnTapGenericDialogNoButton()
	{
		SetResult(CloseType.No);
	}

	public void OnTapGenericDialogOKButton()
	{
		SetResult(CloseType.OK);
	}

	public void OnTapGenericDialogCloseButton()
	{
		SetResult(CloseType.Close);
	}

	/// <summary>
	/// 出し終わったとき
	/// </summary>
	protected virtual void DialogShow()
	{
	}

	/// <summary>
	/// 手前のポップアップが閉じて、また一番手前になったとき
	/// </summary>
	protected virtual void DialogRedisplay()
	{
	}

	/// <summary>
	/// 戻るキー：true なら _close のボタンを押したことにする
	/// </summary>
	protected virtual bool DialogBackKey(CloseType _close)
	{
		return true;
	}

	/// <summary>
	/// コールバック無しで閉じて、オブジェクトを破棄する
	/// </summary>
	protected void DestroyPopup(float _time)
	{
		// Callbacks are cleared first, so closing this way calls none of them.
		SetCallBack(null, null, null);
		if (!IsShow)
		{
			Destroy(gameObject, _time);
			return;
		}
		IsDestroy = true;
		// The given time becomes the length of the close animation; when the popup is not showing,
		// the object is instead destroyed after that delay.
		HideTime = _time;
		SetResult(CloseType.Close);
	}

	private void SetCallBack(Action _yes, Action _no, Action _close)
	{
		YesCallBack = _yes;
		NoCallBack = _no;
		OKCallBack = _close;
		// OK and Close share one callback, so both buttons call it for the OK and Close dialogs;
		// the Yes/No dialog leaves it null.
		CloseCallBack = _close;
	}

	private void SetResult(CloseType _type)
	{
		// 出ていて、まだ結果が無いときだけ
		if (!IsShow || Result != CloseType.None)
		{
			return;
		}
		Result = _type;
	}

	private void Disp(bool _active, ShowStyle _style, CloseType _backKeyType)
	{
		BackKeyType = _backKeyType;
		// 出ている（閉じている途中も含む）ならコールバックの差し替えだけ
		if (IsShow)
		{
			return;
		}

		IsShow = true;
		IsModal = _active;
		Style = _style;
		Result = CloseType.None;
		IsDestroy = false;
		HideTime = ANIME_TIME;

		ShowPopupList.Add(this);
		UpdateMask();

		// 自身が非アクティブにされても閉じ終えられるよう共通のコルーチンで回す
		NORVIRIX.CoroutineManager.StartCR(DispCR());
	}

	private IEnumerator DispCR()
	{
		MenuSoundManager.Play(MenuSoundManager.SoundType.WindowOpen);

		// 読み込み待ち（その間は出さない）
		Dialog.SetActive(false);
		// A result set during this wait, e.g. by DestroyPopup, ends the wait, and DialogShow is
		// then skipped.
		while (IsFadeWait && Result == CloseType.None)
		{
			yield return null;
			// Unity's overloaded null check is true once the popup is destroyed, so the coroutine
			// stops without touching it.
			if (this == null)
			{
				yield break;
			}
		}

		// 出す
		Vector3 basePos = Dialog.transform.position;
		// Captured while the dialog is at its resting place; the close step restores these values.
		Vector3 baseScale = Dialog.transform.localScale;
		Dialog.SetActive(true);
		yield return AnimeCR(true, ANIME_TIME, basePos, baseScale);
		if (this == null)
		{
			yield break;
		}
		if (Result == CloseType.None)
		{
			DialogShow();
		}

		// ボタン待ち：戻るキーは一番手前のものだけ（チュートリアルやローディング中は受けない）
		while (Result == CloseType.None)
		{
			// DialogBackKey lets a subclass refuse the back key; when it returns true, the key
			// counts as the button given by BackKeyType.
			if (Input.GetKeyUp(KeyCode.Escape) && IsTop && CommonButton.OnlyButton == null && !LoadingAnimetion.IsFade)
			{
				if (DialogBackKey(BackKeyType))
				{
					SetResult(BackKeyType);
				}
			}
			yield return null;
			if (this == null)
			{
				yield break;
			}
		}

		// 一覧から外し、マスクを戻し、下のポップアップが一番手前になったら知らせる
		bool isTop = IsTop;
		List<PopUpBase> list = ShowPopupList;
		list.Remove(this);
		UpdateMask();
		if (isTop && list.Count > 0)
		{
			list[list.Count - 1].DialogRedisplay();
		}

		// 結果のコールバック（閉じ終わるまでの DispGenericDialog_* は差し替えだけ）
		Action callBack = null;
		switch (Result)
		{
			case CloseType.Yes:		callBack = YesCallBack;		break;
			case CloseType.No:		callBack = NoCallBack;		break;
			case CloseType.OK:		callBack = OKCallBack;		break;
			case CloseType.Close:	callBack = CloseCallBack;	break;
		}
		// Callbacks are cleared before the captured one is invoked.
		SetCallBack(null, null, null);
		if (callBack != null)
		{
			callBack();
		}
		if (this == null)
		{
			yield break;
		}

		// 閉じる
		MenuSoundManager.Play(MenuSoundManager.SoundType.WindowClose);
		// HideTime is the standard time unless DestroyPopup supplied another.
		yield return AnimeCR(false, HideTime, basePos, baseScale);
		if (this == null)
		{
			yield break;
		}
		// 次に出すときのため元に戻す
		Dialog.SetActive(false);
		Dialog.transform.position = basePos;
		Dialog.transform.localScale = baseScale;
		// Hiding with the fade style leaves alpha at the low end, so it is reset to 1.
		if (Style == ShowStyle.Fade)
		{
			Dialog.GetComponent<CanvasGroup>().alpha = 1f;
		}
		IsShow = false;

		if (IsDestroy)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// 出し入れの演出：拡大は PushPos から元の位置へ（閉じるときはその場で縮小）、フェードは透明度
	/// </summary>
	private IEnumerator AnimeCR(bool _isShow, float _time, Vector3 _basePos, Vector3 _baseScale)
	{
		Transform trans = Dialog.transform;
		CanvasGroup group = null;
		if (Style == ShowStyle.Fade)
		{
			group = Dialog.GetComponent<CanvasGroup>();
			if (group == null)
			{
				group = Dialog.AddComponent<CanvasGroup>();
			}
		}
		// Showing moves from PushPos, keeping the dialog's z, to the base position; hiding starts
		// and ends at the base, so the dialog shrinks in place.
		Vector3 startPos = _isShow ? new Vector3(PushPos.x, PushPos.y, _basePos.z) : _basePos;

		yield return NORVIRIX.Fade.FloatFade((_f) =>
		{
			if (this == null)
			{
				return;
			}
			// rate runs 0→1 when showing and 1→0 when hiding and drives scale or alpha; position
			// uses the raw progress.
			float rate = _isShow ? _f : 1f - _f;
			if (Style == ShowStyle.Fade)
			{
				group.alpha = NORVIRIX.Fade.Lerp(0f, 1f, rate, NORVIRIX.Easing.QuadOut);
			}
			else
			{
				trans.localScale = NORVIRIX.Fade.Lerp(Vector3.zero, _baseScale, rate, NORVIRIX.Easing.QuadOut);
				trans.position = NORVIRIX.Fade.Lerp(startPos, _basePos, _f, NORVIRIX.Easing.QuadOut);
			}
		}, _time, true);
	}

	/// <summary>
	/// 背面マスク：マスクつきのポップアップがあれば一番手前のすぐ下に出し、無くなったら消す
	/// </summary>
	private static void UpdateMask()
	{
		// Nothing happens when the scene has no PopUpMaskFade.
		if (FindObjectOfType<PopUpMaskFade>() == null)
		{
			return;
		}
		// With no modal popup left, FadeIn is called. Otherwise FadeOut is called, the topmost
		// popup moves to last sibling so it draws above, and then the mask is repositioned.
		if (!_ShowPopupList.Exists(_p => _p.IsModal))
		{
			PopUpMaskFade.FadeIn(ANIME_TIME);
			return;
		}
		PopUpMaskFade.FadeOut(ANIME_TIME);
		_ShowPopupList[_ShowPopupList.Count - 1].transform.SetAsLastSibling();
		PopUpMaskFade.SetMaskPosition();
	}
}
