/*
 * Provides one modal dialog for the whole app. Static methods forward it to the single instance
 * that Awake registers. Each public Disp method first calls Initialize to restore the button
 * labels and the frame layout saved in Awake. It then starts a coroutine that locks the in-game
 * HUD, optionally freezes time, fades in, fills and shows the panel, and polls every frame until a
 * button handler or SuspendDialog writes the shared static result. It then hides the panel, fades
 * out, restores time and input, and runs the callback that matches the result; preset dialogs
 * build text for errors, maintenance, downloads and name entry, and some resize the frame after
 * the call returns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
/*

    どこからでも呼び出し可能な共通のダイアログ機能です。
    いつでも使われるものなので、メモリ上に最初にロードし、アンロード対象から外しています。

*/
public class GlobalDialog : MonoBehaviour {

	//=======================================================================
	//フェード処理
	[SerializeField]
	private FadeSystem FadeSys;

	//=======================================================================
	//メンテナンス
	[SerializeField]
	private GameObject MaintenanceObj;

	// ダイアログの中一覧
	// 汎用ダイアログ
	[SerializeField]
	private GameObject	_GenericDialog;
	[SerializeField]
	private Text		_GenericDialogTitleText;
	[SerializeField]
	private Text		_GenericDialogMessageText;
	[SerializeField]
	private GameObject	_GenericDialogYesButton;
	[SerializeField]
	private GameObject	_GenericDialogNoButton;
	[SerializeField]
	private GameObject	_GenericDialogOKButton;
	[SerializeField]
	private GameObject	_GenericDialogCloseButton;
	
	[SerializeField]
	private Text		_YesButtonText;
	[SerializeField]
	private Text		_NoButtonText;
	[SerializeField]
	private Text		_OKButtonText;
	[SerializeField]
	private Text		_CloseButtonText;
	
	// ダイアログ時の出現位置等の可変項目
	[SerializeField]
	private RectTransform	_DialogFrame;		//ダイアログのフレーム
	
	[SerializeField]
	private RectTransform	_TextWindow;		//文章があるウィンドウ
	
	[SerializeField]
	private RectTransform	_SmallWindow;		//小ウィンドウ
	[SerializeField]
	private Text			_SmallWindowText;
	
	[SerializeField]
	private GameObject		_InputBox;			//数字入力ボックス
	[SerializeField]
	private InputField		_BoxInputText;
	
	
	// シングルトン
	private static GlobalDialog _instance = null;

	/// <summary>
	/// Awake sets this to false and Start sets it to true; Update only returns early until then and
	/// has no other work.
	/// </summary>
	private bool isInitialized = false;
	
	/// <summary>
	/// Read once in Awake from the frame as laid out in the scene. Both Initialize overloads write
	/// these back, so a resized preset does not carry over into the next dialog.
	/// </summary>
	private static Vector3	InitDialogPos;		//初期ダイアログ位置
	private static Vector2	InitDialogScale;	//初期ダイアログ大きさ

	// ダイアログの結果 -1:待機中 0:いいえ 1:はい -2:中断
	private static int GenericDialogResult;



	// 他スクリプトから現在の値を取ることが出来る
	private static GameObject GenericDialog { get { return _instance._GenericDialog; } }
	/// <summary>
	/// These accessors read through the static instance, so they throw NullReferenceException
	/// before Awake runs or after OnDestroy clears it. The preset dialogs use them to adjust the
	/// panel after it is shown.
	/// </summary>
	public static Text GenericDialogTitleText { get { return _instance._GenericDialogTitleText; } }
	public static Text GenericDialogMessageText { get { return _instance._GenericDialogMessageText; } }
	public static GameObject GenericDialogYesButton { get { return _instance._GenericDialogYesButton; } }
	public static GameObject GenericDialogNoButton { get { return _instance._GenericDialogNoButton; } }
	public static GameObject GenericDialogOKButton { get { return _instance._GenericDialogOKButton; } }
	public static GameObject GenericDialogCloseButton { get { return _instance._GenericDialogCloseButton; } }
	
	public static Text YesButtonText { get { return _instance._YesButtonText; } }
	public static Text NoButtonText { get { return _instance._NoButtonText; } }
	public static Text OKButtonText { get { return _instance._OKButtonText; } }
	public static Text CloseButtonText { get { return _instance._CloseButtonText; } }
	
	public static RectTransform DialogFrame { get { return _instance._DialogFrame; } }
	
	public static RectTransform TextWindow { get { return _instance._TextWindow; } }
	public static RectTransform SmallWindow { get { return _instance._SmallWindow; } }
	public static Text SmallWindowText { get { return _instance._SmallWindowText; } }
	public static GameObject InputBox { get { return _instance._InputBox; } }
	public static InputField BoxInputText { get { return _instance._BoxInputText; } }


	/// <summary>
	/// A second instance only logs an error and then replaces the first as the static instance.
	/// </summary>
	void Awake() {
		if (_instance != null) Debug.LogError("シングルトンのスクリプト「GlobalDialog」が複数存在するようです。");

		_instance = this;

		// Stored here, before any dialog can move the frame, as the baseline that Initialize
		// restores.
		InitDialogPos = DialogFrame.localPosition;
		InitDialogScale = DialogFrame.sizeDelta;

		isInitialized = false;
	}

	IEnumerator Start() {
		isInitialized = false;

		isInitialized = true;
		yield break;
	}

	void Update() {
		if (!isInitialized) return;
	}

	/// <summary>
	/// Clearing the reference makes later static calls fail instead of reaching a destroyed object.
	/// </summary>
	void OnDestroy() { _instance = null; }
	

	//=======================================================================
	// 汎用ダイアログ=========================================================
	public static bool NowDisplayingGenericDialog { get; set; }

	/// <summary>
	/// Initialize runs before the coroutine starts, and StartCoroutine runs only up to the first
	/// yield, the fade. A caller can therefore change labels or layout right after this returns,
	/// and the coroutine will not overwrite them.
	/// </summary>
	public static Coroutine DispGenericDialog_YesNo(string _titleText, string _messageText, bool _stopTime, Action _YesCallback = null, Action _NoCallBack = null) {
		_instance.Initialize();
		return _instance.StartCoroutine(DispGenericDialog_YesNoCR(_titleText, _messageText,_stopTime, _YesCallback, _NoCallBack));
	}
	
	/// <summary>
	/// A null or empty button name falls back to the default Yes or No label inside Initialize.
	/// </summary>
	public static Coroutine DispGenericDialog_YesNo(string _titleText, string _messageText, string _yesButtonName, string _noButtonName, bool _stopTime, Action _YesCallback = null, Action _NoCallBack = null) {
		_instance.Initialize(_yesButtonName, _noButtonName);
		return _instance.StartCoroutine(DispGenericDialog_YesNoCR(_titleText, _messageText,_stopTime, _YesCallback, _NoCallBack));
	}

	// ダイアログを出して、返ってくるまで待つ
	private static IEnumerator DispGenericDialog_YesNoCR(string _titleText, string _messageText, bool _stopTime, Action _YesCallback, Action _NoCallBack) {
		// Set before the first yield, so other code can see that a dialog is pending while the
		// fade-in runs.
		NowDisplayingGenericDialog = true;

		// インゲーム下でのボタンを制御
		InGameHUD.Interactable = false;
		
		// ゲーム停止
		if (_stopTime) Time.timeScale = float.Epsilon;

		// フェードイン
		yield return _instance.FadeSys.Fade(0.3f, 0f, 0.5f);
		
		// 操作許可
		EventSystemUtil.UIEventEnabled_GlobalDialog = true;

		// テキスト変更
		GenericDialogTitleText.text = _titleText;
		// The text is filled only after the fade-in finishes, while the panel is still inactive.
		GenericDialogMessageText.text = _messageText;

		// ボタン変更
		GenericDialogYesButton.SetActive(true);
		// Yes and No are shown and OK and Close are hidden; the OK and Close coroutines set other
		// combinations on the same shared buttons.
		GenericDialogNoButton.SetActive(true);
		GenericDialogOKButton.SetActive (false);
		GenericDialogCloseButton.SetActive (false);

		// 表示
		GenericDialog.SetActive(true);

		// Reset just before polling, so a result left by an earlier dialog cannot end this one at
		// once.
		GenericDialogResult = -1;

		// 返ってくるまで待つ
		while (GenericDialogResult == -1) {
			// エスケープでダイアログを閉じる
			if (Input.GetKeyUp(KeyCode.Escape)) _instance.OnTapGenericDialogNoButton();

			// yield return null resumes once per frame whatever the time scale, so polling
			// continues while time is frozen near zero. Escape counts as No.
			yield return null;
		}

		// 非表示
		GenericDialog.SetActive(false);

		// フェードアウト
		yield return _instance.FadeSys.Fade(0.3f, 0.5f, 0f);

		// ゲーム再生
		if (_stopTime) Time.timeScale = 1;

		// インゲーム下でのボタンを制御
		InGameHUD.Interactable = true;

		// 操作不許可
		EventSystemUtil.UIEventEnabled_GlobalDialog = false;

		// Cleared after the fade-out and input restore, but before the callback runs.
		NowDisplayingGenericDialog = false;

		// 結果に応じたコールバック実行
		if (GenericDialogResult == 1 && _YesCallback != null) {
			// The callbacks run last, as in the OK and Close variants, so a dialog they open keeps
			// the HUD locked and the displaying flag set.
			_YesCallback();
		}
		else if (GenericDialogResult == 0 && _NoCallBack != null) {
			// A result of -2 from SuspendDialog matches neither branch, so the dialog closes with
			// no callback.
			_NoCallBack();
		}

		yield break;
	}



	/// <summary>
	/// Here stopTime defaults to false, while the Yes/No and Close entry points require it.
	/// </summary>
	public static Coroutine DispGenericDialog_OK(string _titleText, string _messageText, bool _stopTime = false, Action _callback = null) {
		_instance.Initialize();
		return _instance.StartCoroutine(DispGenericDialog_OKCR(_titleText, _messageText,_stopTime, _callback));
	}

	private static IEnumerator DispGenericDialog_OKCR(string _titleText, string _messageText, bool _stopTime, Action _callback) {
		NowDisplayingGenericDialog = true;

		// インゲーム下でのボタンを制御
		InGameHUD.Interactable = false;
		
		// ゲーム停止
		if (_stopTime) Time.timeScale = float.Epsilon;

		// フェードイン
		yield return _instance.FadeSys.Fade(0.3f, 0f, 0.5f);
		
		// 操作許可
		EventSystemUtil.UIEventEnabled_GlobalDialog = true;

		// テキスト変更
		GenericDialogTitleText.text = _titleText;
		GenericDialogMessageText.text = _messageText;

		// ボタン変更
		GenericDialogYesButton.SetActive(false);
		GenericDialogNoButton.SetActive(false);
		// Only OK is shown; its handler and Escape both set the result to 1.
		GenericDialogOKButton.SetActive (true);
		GenericDialogCloseButton.SetActive (false);

		// 表示
		GenericDialog.SetActive(true);

		// Reset before polling for the same reason as in the Yes/No coroutine.
		GenericDialogResult = -1;

		// 返ってくるまで待つ
		while (GenericDialogResult == -1) {
			// エスケープでダイアログを閉じる
			if (Input.GetKeyUp(KeyCode.Escape)) _instance.OnTapGenericDialogOKButton();

			// Escape calls the OK handler, so it confirms rather than cancels.
			yield return null;
		}

		// 非表示
		GenericDialog.SetActive(false);

		// フェードアウト
		yield return _instance.FadeSys.Fade(0.3f, 0.5f, 0f);

		// ゲーム再生
		if (_stopTime) Time.timeScale = 1;

		// インゲーム下でのボタンを制御
		InGameHUD.Interactable = true;

		// 操作不許可
		EventSystemUtil.UIEventEnabled_GlobalDialog = false;

		NowDisplayingGenericDialog = false;

		// 結果に応じたコールバック実行
		if (GenericDialogResult == 1 && _callback != null) {
			// Runs only when the result is 1, so a suspended dialog ends without calling it.
			_callback();
		}

		yield break;
	}




	/// <summary>
	/// Every variant writes the same buttons and polls the same static result, so a dialog started
	/// while another is open shares that state.
	/// </summary>
	public static Coroutine DispGenericDialog_Close(string _titleText, string _messageText, bool _stopTime, Action _callback = null) {
		_instance.Initialize();
		return _instance.StartCoroutine(DispGenericDialog_CloseCR(_titleText, _messageText,_stopTime, _callback));
	}

	private static IEnumerator DispGenericDialog_CloseCR(string _titleText, string _messageText, bool _stopTime, Action _callback) {
		// インゲーム下でのボタンを制御
		InGameHUD.Interactable = false;

		// ゲーム停止
		if (_stopTime) Time.timeScale = float.Epsilon;

		// フェードイン
		yield return _instance.FadeSys.Fade(0.3f, 0f, 0.5f);

		// 操作許可
		EventSystemUtil.UIEventEnabled_GlobalDialog = true;

		// テキスト変更
		GenericDialogTitleText.text = _titleText;
		GenericDialogMessageText.text = _messageText;

		// ボタン変更
		GenericDialogYesButton.SetActive(false);
		GenericDialogNoButton.SetActive(false);
		GenericDialogOKButton.SetActive (false);
		// Only Close is shown, and its handler sets 1, so the callback runs on any normal close.
		GenericDialogCloseButton.SetActive (true);

		// 表示
		GenericDialog.SetActive(true);

		// Reset before polling so a stale result cannot end this dialog.
		GenericDialogResult = -1;

		// 返ってくるまで待つ
		while (GenericDialogResult == -1) {
			// エスケープでダイアログを閉じる
			if (Input.GetKeyUp(KeyCode.Escape)) _instance.OnTapGenericDialogCloseButton();

			// Escape calls the Close handler.
			yield return null;
		}

		// 非表示
		GenericDialog.SetActive(false);

		// フェードアウト
		yield return _instance.FadeSys.Fade(0.3f, 0.5f, 0f);

		// ゲーム再生
		if (_stopTime) Time.timeScale = 1;

		// インゲーム下でのボタンを制御
		InGameHUD.Interactable = true;

		// 操作不許可
		EventSystemUtil.UIEventEnabled_GlobalDialog = false;
		
		// 結果に応じたコールバック実行
		if (GenericDialogResult == 1 && _callback != null) {
			_callback();
		}

		yield break;
	}



	//ダイアログのテキストを初期化する
	private void Initialize() {

		// Restores the default labels, the saved frame position and size, and the layout that
		// shows only the text window; the download and name-entry presets change these.
		YesButtonText.text = "はい";
		NoButtonText.text = "いいえ";
		OKButtonText.text = "OK";
		CloseButtonText.text = "閉じる";

		_DialogFrame.localPosition = InitDialogPos;
		_DialogFrame.sizeDelta = InitDialogScale;

		_TextWindow.gameObject.SetActive(true);
		_SmallWindow.gameObject.SetActive(false);
		_InputBox.SetActive(false);
		// This also clears the eight-character limit that DispWriteUserNameDialog sets.
		_BoxInputText.characterLimit = 0; //キャラの文字制限　0:無制限

	}



	//ダイアログのテキストを初期化する
	private void Initialize(string _yesButtonName, string _noButtonName) {
		
		// A null or empty name falls back to the default label. Unlike the other overload, this
		// one leaves the Close label unchanged.
		if (string.IsNullOrEmpty(_yesButtonName))
			YesButtonText.text = "はい";
		else
			YesButtonText.text = _yesButtonName;
		
		if (string.IsNullOrEmpty(_noButtonName))
			NoButtonText.text = "いいえ";
		else
			NoButtonText.text = _noButtonName;

		OKButtonText.text = "OK";
		
		_DialogFrame.localPosition = InitDialogPos;
		_DialogFrame.sizeDelta = InitDialogScale;
		
		_TextWindow.gameObject.SetActive(true);
		_SmallWindow.gameObject.SetActive(false);
		_InputBox.SetActive(false);
		_BoxInputText.characterLimit = 0; //キャラの文字制限　0:無制限
		

	}



	/// <summary>
	/// The handlers are public instance methods for UI click events. They only store the result and
	/// play a sound, and the waiting coroutine reacts on its next frame.
	/// </summary>
	public void OnTapGenericDialogYesButton() {
		GenericDialogResult = 1;
		AudioController.Play("System_Button_Yes_M");
	}

	/// <summary>
	/// Gives the same result as Yes, which is the value the OK coroutine checks before running its
	/// callback.
	/// </summary>
	public void OnTapGenericDialogOKButton() {
		GenericDialogResult = 1;
		AudioController.Play("System_Button_Yes_M");
	}

	/// <summary>
	/// Result 0 selects the No callback in the Yes/No coroutine.
	/// </summary>
	public void OnTapGenericDialogNoButton() {
		GenericDialogResult = 0;
		AudioController.Play("System_Button_Yes_M");
	}

	// 結果に関わらずコールバックが呼ばれる
	public void OnTapGenericDialogCloseButton() {
		GenericDialogResult = 1;
		AudioController.Play("System_Button_Yes_M");
	}

	public static void SuspendDialog() {
		// The open dialog's polling loop ends on its next frame with -2, so it fades out and
		// restores state but runs no callback.
		GenericDialogResult = -2;
	}
	
	//=======================================================================
	// 共通ダイアログ=========================================================
	//======================================================

	// インゲーム内での中断ダイアログ
	public static void DispPauseGameDialog(Action _yesCbk = null, Action _noCbk = null) {

		// オンラインならYesを押した際に演出を見せる
		if (FFOPhotonClient.IsOnlinePlaying) {
			// Both branches show the same withdrawal dialog with stopTime false, so time keeps
			// running.
			DispGenericDialog_YesNo(
				TextManager.GetInGameTextByLabel("wrd_t_QuestWithdrawal"),
				TextManager.GetInGameTextByLabel("txt_w_QuestWithdrawalExplanation"),
				false, _yesCbk, _noCbk);

		} else {
			float saveTime = Time.unscaledTime;
			DispGenericDialog_YesNo(
				TextManager.GetInGameTextByLabel("wrd_t_QuestWithdrawal"),
				TextManager.GetInGameTextByLabel("txt_w_QuestWithdrawalExplanation"),
				false, _yesCbk, _noCbk);
		}

	}


	/// <summary>
	/// Photon通信エラー時ポップアップ呼び出し
	/// </summary>
	public static void DispPhotonDisconnectedDialog() {

		// Re-enables UI events first. Outside the InGame state no dialog is shown.
		EventSystemUtil.UIEventEnabled = true;
		if (FFO.GameState == FFO.GameStates.InGame) {

			// Time is frozen while this OK dialog is up, and confirming ends the game through
			// ActorManager.GameOver.
			InGameHUD.CommonDialog.DispGenericDialog_OK("回線切断", "回線が切断されました。\nメニューに戻ります。", true, () => {
				ActorManager.GameOver(false, false);
			});

		}
	}


	/// <summary>
	/// パーティリセットダイアログ (2014/08/07)
	/// </summary>
	/// <param name="_yesCallBack">はいを選択したら呼ばれるメソッド</param>
	/// <param name="_noCallBack">いいえを選択したら呼ばれるメソッド</param>
	public static void DispPartyResetDialog(Action _yesCallBack = null, Action _noCallBack = null) {

		// The title is a single space. The lambdas wrap the optional callbacks so that null ones
		// are skipped.
		DispGenericDialog_YesNo(
			" " ,
			TextManager.GetOutGameTextByLabel("txt_w_PartyReset"),
			false,
			() => {
				if (_yesCallBack != null) _yesCallBack();
			},
			() => {
				if (_noCallBack != null) _noCallBack ();
			}
		);
	}
	
	// 汎用的な通信エラー時の挙動
	public static void DispConnectionErrorDialog_Retriable (string _errorCode, Action _RetryCallback = null, Action _DontRetryCallback = null) {
		// For example, code "E42" appends two blank lines and "エラーコード:E42" to the message; a null
		// or empty code adds nothing.
		string addLog = string.Empty;
		if (!string.IsNullOrEmpty(_errorCode)) {
			addLog = "\n\nエラーコード:" + _errorCode;
		}
		
		// Only the Base and InGame states show a dialog and set a recovery mode. In any other
		// state the method returns without doing either.
		if (FFO.GameState == FFO.GameStates.Base) {
			// The RETRY_MENU recovery state is set as soon as the dialog starts, before the player
			// picks Retry or Cancel.
			DispGenericDialog_YesNo(
				"通信エラー",
				"通信に失敗しました。\n電波の良いところでリトライしてください。" + addLog,
				"リトライ",
				"キャンセル",
				false, _RetryCallback, _DontRetryCallback);
			
			// リトライをする場合
			PhaseController.Instance.ChangeErrorRecoverState(PhaseController.ErrorRecoverMode.RETRY_MENU);

		} else if(FFO.GameState == FFO.GameStates.InGame) {

			// Time is frozen only when no online session is running.
			bool isPauseGame = false;
			if(!FFOPhotonClient.IsOnlinePlaying) isPauseGame = true;

			// As in the Base branch, RETRY_INGAME is set right after the dialog starts, not after
			// the answer.
			InGameHUD.CommonDialog.DispGenericDialog_YesNo(
				"通信エラー",
				"通信に失敗しました。\n電波の良いところでリトライしてください。" + addLog,
				"リトライ",
				"キャンセル",
				isPauseGame,
				_RetryCallback,
				_DontRetryCallback
			);

			// リトライをする場合
			PhaseController.Instance.ChangeErrorRecoverState(PhaseController.ErrorRecoverMode.RETRY_INGAME);
		}


	}


	// 汎用的な通信エラー時の挙動
	public static Coroutine DispConnectionErrorDialog_Unretriable (string _errorCode, Action _callback = null) {
		string addLog = string.Empty;
		if (!string.IsNullOrEmpty(_errorCode)) {
			addLog = "\n\nエラーコード:" + _errorCode;
		}
		
		// Every state other than Base uses the in-game dialog, with time frozen.
		if (FFO.GameState == FFO.GameStates.Base) {
			return DispGenericDialog_OK(
				"通信エラー",
				"通信に失敗しました。\nタイトルに戻ります。" + addLog,
				false, _callback);
			
		} else {
			return InGameHUD.CommonDialog.DispGenericDialog_OK(
				"通信エラー",
				"通信に失敗しました。\nタイトルに戻ります。" + addLog,
				true, _callback);
		}
	}

	// サーバーメンテナンス時の挙動
	public static Coroutine DispServerMaintainanceDialog (string _startTime, string _endTime) {
		// The start and end times are inserted exactly as given, without parsing.
		string addLog = "サーバーメンテナンス中です\n\n開始時刻:" + _startTime + "\n\n終了時刻:" + _endTime;
		// Confirming calls FFO.GotoTitle.
		return DispGenericDialog_OK(
			"サーバーメンテナンス",
			addLog,
			false, FFO.GotoTitle);
	}


	// アプリの更新が要求された時の挙動
	public static Coroutine DispRequestAppUpdateDialog() {
		// Confirming calls FFO.GotoAppStore.
		return DispGenericDialog_OK(
			"アプリバージョン更新",
			"アプリのバージョンが更新されました。ストアから最新版をダウンロードしてください。",
			false, FFO.GotoAppStore);
	}


	/// <summary>
	///確認ウィンドウ用データ表示
	/// </summary>
	/// <param name="_yesCallBack">Yes call back.</param>
	/// <param name="_noCallBack">No call back.</param>
	/// <param name="_bytes">Bytes.</param>
	public static void DispABUpdateDownloadVerifyDialog(Action _yesCallBack, Action _noCallBack, long _bytes) {

		string downloadByteByString = "";

		if (_bytes > 1024 * 1024)
		{
			// For example, 5,000,000 bytes is over 1,048,576 and gives 5,000,000 / 1,048,576 ≈
			// 4.77, which floors to "4MB". Exactly 1,048,576 bytes is not greater and shows
			// "1024KB", and 500 bytes shows "0KB".
			downloadByteByString = Mathf.FloorToInt((float)_bytes / 1024 / 1024) + "MB";
		}
		else
		{
			downloadByteByString = Mathf.FloorToInt((float)_bytes / 1024) + "KB";
		}

		// The label and layout changes come after this call because the Initialize inside it
		// resets them. The coroutine does not touch them, so they stay for this dialog.
		DispGenericDialog_YesNo(
			"データダウンロード:" + downloadByteByString ,
			"ゲームデータをダウンロードします。\n\n\n\n\n\n",
			false, _yesCallBack, _noCallBack
		);

		YesButtonText.text = "ダウンロード";
		NoButtonText.text = "キャンセル";

		// Raises the frame to y 30, grows it to height 600, and swaps the text window for the
		// small window placed at y -15 with height 150.
		DialogFrame.localPosition = new Vector2(DialogFrame.localPosition.x, 30f);
		DialogFrame.sizeDelta = new Vector2(DialogFrame.sizeDelta.x, 600f);

		TextWindow.gameObject.SetActive(false);
		SmallWindow.gameObject.SetActive(true);

		SmallWindow.localPosition = new Vector2(SmallWindow.localPosition.x, -15f);
		SmallWindow.sizeDelta = new Vector2(SmallWindow.sizeDelta.x, 150f); 

		// The rich-text Color tag renders this notice in yellow.
		SmallWindowText.text = "<Color=#ffff00>Wi-Fi環境でのダウンロードを\n強く推奨いたします </Color>";

	}


	public static void DispWriteUserNameDialog ( Action _okCallBack ) {
		DispGenericDialog_OK(
			TextManager.GetOutGameTextByLabel("txt_w_NameInput"),
			TextManager.GetOutGameTextByLabel("txt_w_InputYourName"),
			false, _okCallBack
		);
		
		// Replaces the text window with the input box and limits entry to 8 characters. The next
		// dialog's Initialize hides the box and clears the limit.
		DialogFrame.localPosition = new Vector2(DialogFrame.localPosition.x, 60f);
		DialogFrame.sizeDelta = new Vector2(DialogFrame.sizeDelta.x, 670f);
		
		TextWindow.gameObject.SetActive(false);
		SmallWindow.gameObject.SetActive(false);		
		InputBox.SetActive(true);
		BoxInputText.characterLimit = 8;

	}




	public static void DateChangeDialog()
	{
		// Confirming calls FFO.LoginAndGotoMainMenu.
		DispGenericDialog_OK(
			TextManager.GetOutGameTextByLabel("txt_w_DateChangeTitile"),
			TextManager.GetOutGameTextByLabel("txt_w_DateChange"),
			false, FFO.LoginAndGotoMainMenu);
	}


	//メンテナンス表示
	public static void ShowMainte()
	{
		// FindChild looks only among direct children of the maintenance object for one named View.
		// This method only activates it.
		GameObject obj = _instance.MaintenanceObj.transform.FindChild("View").gameObject;
		obj.SetActive(true);
	}
}
