using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// EventSystem の有効設定。タッチ判定の性質。
/// </summary>
public class EventSystemUtil : MonoBehaviour
{
	/// <summary>
	/// インスタンス
	/// </summary>
	private static EventSystemUtil _Instance = null;

	/// <summary>
	/// スタティックインスタンス
	/// </summary>
	private static EventSystemUtil Instance
	{
		get
		{
			// null の場合探す（常に探しても負荷はそうでもない）
			if ( _Instance == null )
			{
				// Returns null when no EventSystemUtil is in the scene, and then DragThresholdInch
				// and EveSystem throw NullReferenceException.
				_Instance = FindObjectOfType<EventSystemUtil>();
			}

			return _Instance;
		}
	}

	#region 通常時

	/// <summary>
	/// System 全体で状態共有する有効フラグ
	/// </summary>
	private static bool _UIEventEnabled = true;

	/// <summary>
	/// 共通：フェードの更新用
	/// </summary>
	private static bool _UIEventEnabled_GlobalFade = true;

	/// <summary>
	/// フェードが強制的に有効に切り替わったときフェードを対象とした無効化を一時的に無効現象
	/// </summary>
	private static bool _UIEventEnabled_GlobalDialog = false;

	/// <summary>
	/// 通常時の UI イベント有効フラグ
	/// </summary>
	public static bool UIEventEnabled
	{
		get
		{
			return _UIEventEnabled;
		}
		set
		{
			_UIEventEnabled = value;
			UpdateEventEnabled();
		}
	}

	/// <summary>
	/// フェードの時に無効化された判定
	/// </summary>
	public static bool UIEventEnabled_GlobalFade
	{
		get
		{
			return _UIEventEnabled_GlobalFade;
		}
		set
		{
			_UIEventEnabled_GlobalFade = value;
			UpdateEventEnabled();
		}
	}

	/// <summary>
	/// 強制的に有効に切り替えられるときの判定
	/// </summary>
	public static bool UIEventEnabled_GlobalDialog
	{
		get
		{
			return _UIEventEnabled_GlobalDialog;
		}
		set
		{
			_UIEventEnabled_GlobalDialog = value;
			UpdateEventEnabled();
		}
	}

	/// <summary>
	/// 有効フラグを更新
	/// </summary>
	private static void UpdateEventEnabled()
	{
		// 強制有効が立っていたら有効にして戻る
		if ( UIEventEnabled_GlobalDialog )
		{
			// The dialog flag overrides both other flags, so a dialog can take input during a fade
			// or while normal UI input is off.
			EveSystem.enabled = true;
			return;
		}

		// Input is on only when both the fade flag and the normal flag are true.
		EveSystem.enabled = ( UIEventEnabled_GlobalFade && UIEventEnabled );
	}

	/// <summary>
	/// 画面ジェスチャーの閾値
	/// </summary>
	[SerializeField]
	private float _DragThresholdInch = 0.1f;

	/// <summary>
	/// 画面ジェスチャーの閾値に応じて調整
	/// </summary>
	public static float DragThresholdInch
	{
		get { return Instance._DragThresholdInch; }
	}

	/// <summary>
	/// EventSystem への参照（シーン間を超えて保持する可能性があるのでインスペクタで）
	/// </summary>
	[SerializeField]
	private EventSystem _EventSystem = null;

	/// <summary>
	/// EventSystem への参照（準備が整っていない状態でアクセスしてはいけない）
	/// </summary>
	private static EventSystem EveSystem
	{
		get { return Instance._EventSystem; }
	}

	#endregion

	#region スタートアップ

	/// <summary>
	/// 起動してから画面指移動長を調整した
	/// </summary>
	private static float _ScreenDPI = -1f;

	/// <summary>
	/// ひくい値で計算されている Screen.dpi を補強する
	/// </summary>
	public static float ScreenDPI
	{
		get
		{
			// -1 means not computed yet. The value is taken once and never re-read from
			// Screen.dpi. Screen.dpi can report 0 or very low values, and the floor of 80 keeps
			// the drag threshold above zero.
			if ( _ScreenDPI == -1f )
			{
				// 数字が-1の状態でアクセス来たときは
				// 保持する数字をここでつくる
				_ScreenDPI = Mathf.Max( Screen.dpi, 80f );
			}

			return _ScreenDPI;
		}
	}

	/// <summary>
	/// 起動したときにシーン間を記憶できる参照を書き換える
	/// </summary>
	private void Awake()
	{
		// Awake runs before any Start, so SetDragThreshold in Start reads the values of this
		// object.
		_Instance = this;
	}

	/// <summary>
	/// 開始したら判定距離を動的変更
	/// </summary>
	private void Start()
	{
		SetDragThreshold();
	}

	/// <summary>
	/// 破棄されたら参照および更新時の Instantiate を抑止
	/// </summary>
	private void OnDestroy()
	{
		_Instance = null;
	}

	/// <summary>
	/// インスペクタ上か下画面のスライド移動長を定義しとけばよいのだが実際はデバイス画面サイズのほうが大事なので、
	/// スライドとジェスチャーの要求度に合わせてスライド移動長を調整する。
	/// </summary>
	private static void SetDragThreshold()
	{
		if ( EveSystem != null )
		{
			// EventSystemUtil == この段階で、インスペクタの値をつかむ
			var _dragThresholdPixcel = ( int )( ScreenDPI * DragThresholdInch );
			// Truncated to whole pixels, for example 326 dpi × 0.1 inch = 32.6, giving 32. At the
			// 80 dpi floor and the default 0.1 inch it gives 8.
			EveSystem.pixelDragThreshold = _dragThresholdPixcel;
		}
	}

	#endregion
}
