using UnityEngine;
using System.Collections;

/// <summary>
/// 各Viewの基底
/// </summary>
public class ResultBaseView : MonoBehaviour
{
	/// <summary>表示フラグ</summary>
	[HideInInspector]
	public bool IsShow = false;

	/// <summary>非表示フラグ</summary>
	[HideInInspector]
	public bool IsHide = false;

	/// <summary>データ更新アニメーションフラグ</summary>
	private bool _IsUpdate = false;

	/// <summary>子アニメーションフラグ</summary>
	private bool _CanChildAnimation = false;

	/// <summary>アニメーション終了フラグ</summary>
	private bool _IsAnimeEnd = false;

	#region プロパティ
	#region データ更新アニメーションフラグ
	/// <summary>
	/// データ更新アニメーションフラグ（取得関数）
	/// </summary>
	public bool IsUpdate
	{
		get
		{
			return _IsUpdate;
		}
		set
		{
			_IsUpdate = value;
		}
	}
	#endregion

	#region 子アニメーションフラグ
	/// <summary>
	/// 子アニメーションフラグ（取得関数）
	/// </summary>
	public bool CanChildAnimation
	{
		get
		{
			return _CanChildAnimation;
		}
		set
		{
			_CanChildAnimation = value;
		}
	}
	#endregion

	#region アニメーション終了フラグ
	/// <summary>
	/// アニメーション終了フラグ（取得関数）
	/// </summary>
	public bool IsAnimeEnd
	{
		get
		{
			return _IsAnimeEnd;
		}
		set
		{
			_IsAnimeEnd = value;
		}
	}
	#endregion
	#endregion

	#region 初期化完了確認用変数
	/// <summary>初期化完了フラグ</summary>
	private bool isInitialized;
	#endregion

	#region 起動時処理
	/// <summary>
		/// 起動時処理
		/// </summary>
	private IEnumerator Start()
	{
		// 変数初期化
		this.isInitialized = false;

		// 処理に時間のかかる初期化処理を書く場合は
		// Load中フラグをつけてここでフラグを立ててください

		// 変数初期化
		this.isInitialized = true;

		yield break;
	}
	#endregion

	#region 更新処理
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// 初期化出来ていなければ処理しない
		if (!this.isInitialized) { return; }

		// フェード中
		if (ResultMenu.IsFade)
		{
			return;
		}

		// アニメーション終了
		if (!IsAnimeEnd)
		{
			return;
		}

		// UpdateView runs every frame only while IsUpdate stays true, and only after the fade is
		// over and IsAnimeEnd is set.
		if (!IsUpdate)
		{
			return;
		}

		UpdateView();
	}
	#endregion

	#region 表示フラグ制御
	/// <summary>
	/// 表示フラグ制御
	/// </summary>
	///  <param name="_aspect">進行度</param>
	public void Fade(float _aspect)
	{
		// Both ends default to 0, so whichever branch is not taken leaves the panel resting at x =
		// 0 at the end of the transition.
		float startX = 0;
		float endX = 0;

		//表示遷移
		if (!IsHide || !IsShow)
		{
			// Showing slides in from the right: x goes 2000 -> 0 as _aspect runs 0 -> 1, e.g. 1000
			// at the halfway point before easing.
			if (IsShow)
			{
				startX = 2000;
			}
			else if (IsHide)
			{
				// Hiding slides out to the left: x goes 0 -> -2000; with both flags set the panel
				// stays at 0.
				endX = -2000;
			}
		}

		//X座標を代入
		float posX = NORVIRIX.Fade.Lerp(startX, endX, _aspect, NORVIRIX.Easing.QuadOut);

		//現在の位置を取得
		Vector3 pos = this.transform.localPosition;
		//X座標代入
		pos.x = posX;

		//位置更新
		this.transform.localPosition = pos;
	}
	#endregion

	#region 結果発表会スキップ判定
	/// <summary>
	/// 結果発表会スキップ判定
	/// </summary>
	public virtual bool IsSkip()
	{
		// Default never skips; subclasses decide when the result presentation may be skipped.
		return false;
	}
	#endregion

	#region 結果発表会スキップ更新
	/// <summary>
		/// 結果発表会スキップ更新
		/// </summary>
	public virtual void UpdateSkip()
	{
	}
	#endregion

	#region 初期化
	/// <summary>
		/// 初期化
		/// </summary>
	public virtual void Init()
	{
	}
	#endregion

	#region 表示更新処理
	/// <summary>
		/// 表示更新処理
		/// </summary>
	public virtual void UpdateView()
	{
	}
	#endregion

	#region 表示フラグ
	/// <summary>
		/// 表示フラグ
		/// </summary>
	public virtual bool IsViewShow()
	{
		// Default is always visible; subclasses override this to hide a view.
		return true;
	}
	#endregion
}
