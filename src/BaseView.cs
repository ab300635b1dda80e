/*
 * Abstract base for drama views, tying a view to its canvases and to a background image that fades
 * with it. AttachGameObject must run before Setup, because Setup looks up "BasePanel" under the UI
 * canvas that AttachGameObject stores. Subclasses supply message display, end checks and node
 * handling through the abstract members. SkipDialogCR marks the skip, then runs the caller's
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ドラマのビュー（会話 TalkView・ストーリー StoryView）の基本
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public abstract class BaseView : MonoBehaviour
{
	/// <summary>
	/// ビューと一緒に透明度を変える静止画
	/// </summary>
	[SerializeField] protected Image linkBg = null;

	protected GameObject canvasObj = null;			// ビューのカンバス
	protected GameObject uiCanvasObj = null;		// ボタンのカンバス
	protected GameObject baseUiPanelObj = null;		// ボタンのカンバスの BasePanel
	protected GameObject dramaHubObj = null;		// ドラマの HUD（吹き出しやアイコンの画像）

	/// <summary>
	/// スキップが押された
	/// </summary>
	protected bool pushSKIP = false;

	/// <summary>
	/// 表示するか
	/// </summary>
	public bool DisplayFlag
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	protected virtual IEnumerator Start()
	{
		yield break;
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// 使うゲームオブジェクトをセットする
	/// </summary>
	public void AttachGameObject(GameObject canvas, GameObject uiCanvas, GameObject dramaHub)
	{
		canvasObj = canvas;
		uiCanvasObj = uiCanvas;
		dramaHubObj = dramaHub;
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public virtual void Setup()
	{
		// Transform.Find gives null when uiCanvasObj has no "BasePanel" child, so reading
		// gameObject then throws.
		baseUiPanelObj = uiCanvasObj.transform.Find("BasePanel").gameObject;
		// Clears the skip, so a reused view starts unskipped.
		pushSKIP = false;
	}

	/// <summary>
	/// 静止画の透明度
	/// </summary>
	public void SetAlpha4LinkBg(float alpha)
	{
		// Color is a struct, so the alpha is set on a copy and assigned back.
		Color color = linkBg.color;
		color.a = alpha;
		linkBg.color = color;
	}

	/// <summary>
	/// スキップ：文字送りを止めて、ドラマを終わりにする
	/// </summary>
	protected IEnumerator SkipDialogCR(TextSender sender, Action callback)
	{
		if (sender != null)
		{
			sender.SwitchStopText(true);
		}
		pushSKIP = true;
		// The callback runs one frame after pushSKIP becomes true.
		yield return null;
		if (callback != null)
		{
			callback();
		}
	}

	//	台詞セット
	public abstract bool SetMessage(ref DramaScript.Order order, float wait = 0.0f);

	//	次の台詞を待っているか
	public abstract bool CheckEnd();

	//	スキップで終わったか
	public abstract bool CheckAllEnd();

	//	ビューの高さ
	public abstract float GetViewHeight();

	//	表示中のノードが出終わったか
	protected abstract bool CheckNodeEnd();

	//	表示中のノードをすぐ出し終える
	protected abstract void SetNodeEnd();

	//	テキストオブジェクトをすべて消す
	public abstract void DeleteTextObject();
}
