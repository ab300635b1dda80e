/*
 * Shows a modal in-game dialog with either Yes/No buttons or a single OK button, and reports the
 * player's choice through callbacks. Each public Disp method decides which buttons are visible,
 * then starts DispGenericDialogCR through the coroutine manager. That coroutine locks the HUD, can
 * nearly freeze time, fades in, fills the texts and checks every frame until an OnTap method
 * writes GenericDialogResult. OnTap methods are called by the buttons, by the Escape key or by
 * SuspendDialog. The coroutine then hides the dialog, restores time and the HUD, and runs the
 * callback matching the stored code.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲーム内で使用するダイアログ表示用コンポーネント
/// </summary>
public class IngameCommonDialog : MonoBehaviour
{
	/// <summary>
	/// ダイアログ表示オブジェクト
	/// </summary>
	[SerializeField]
    private GameObject _Dialog;

	/// <summary>
	/// フェードシステム
	/// </summary>
	[SerializeField]
    private FadeSystem FadeSys;

	/// <summary>
	/// タイトルテキスト
	/// </summary>
	[SerializeField]
    private Text TitleText;

	/// <summary>
	/// メッセージテキスト
	/// </summary>
	[SerializeField]
    private Text MessageText;

	/// <summary>
	/// 残り時間
	/// </summary>
	[SerializeField]
	private Text TimeCounterText;

    /// <summary>
    /// 汎用ダイアログのYES用ボタンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _GenericDialogYesButton;

    /// <summary>
    /// 汎用ダイアログのNO用ボタンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _GenericDialogNoButton;

    /// <summary>
    /// 汎用ダイアログのOK用ボタンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _GenericDialogOKButton;

    /// <summary>
    /// 汎用ダイアログのYES用テキスト
    /// </summary>
    [SerializeField]
    private Text _GenericDialogYesButtonText;

    /// <summary>
    /// 汎用ダイアログのNO用テキスト
    /// </summary>
    [SerializeField]
    private Text _GenericDialogNoButtonText;

    /// <summary>
    /// 汎用ダイアログのOK用テキスト
    /// </summary>
    [SerializeField]
    private Text _GenericDialogOKButtonText;

	/// <summary>
	/// 終了理由
	/// </summary>
	public enum CloseType
	{
		/// <summary>
		/// 何もしない
		/// </summary>
		None,

		/// <summary>
		/// YES
		/// </summary>
		Yes,

		/// <summary>
		/// NO
		/// </summary>
		No,

		/// <summary>
		/// 閉じる
		/// </summary>
		Close,

		/// <summary>
		/// OK
		/// </summary>
		Ok,
	}

    /// <summary>
    /// 結果
    /// </summary>
    private int GenericDialogResult = -1;


	/// <summary>
	/// ダイアログ表示オブジェクト
	/// </summary>
    protected GameObject Dialog
    {
        get { return _Dialog; }
    }

    /// <summary>
    /// 汎用YESダイアログのボタン
    /// </summary>
    public GameObject GenericDialogYesButton
    {
        get { return this._GenericDialogYesButton; }
    }

    /// <summary>
    /// 汎用NOダイアログのボタン
    /// </summary>
    public GameObject GenericDialogNoButton
    {
        get { return this._GenericDialogNoButton; }
    }

    /// <summary>
    /// 汎用OKダイアログのボタン
    /// </summary>
    public GameObject GenericDialogOKButton
    {
        get { return this._GenericDialogOKButton; }
    }

    /// <summary>
    /// 汎用ダイアログのYES用テキスト
    /// </summary>
    public Text GenericDialogYesButtonText
    {
        get { return this._GenericDialogYesButtonText; }
    }

    /// <summary>
    /// 汎用ダイアログのNO用テキスト
    /// </summary>
    public Text GenericDialogNoButtonText
    {
        get { return this._GenericDialogNoButtonText; }
    }

    /// <summary>
    /// 汎用ダイアログのOK用テキスト
    /// </summary>
    public Text GenericDialogOKButtonText
    {
        get { return this._GenericDialogOKButtonText; }
    }

    /// <summary>
    /// 表示中か
    /// </summary>
    public bool IsOpen = false;

	/// <summary>
	/// 初期化されたか
	/// </summary>
	private bool isInitialized = false;


	/// <summary>
	/// Start
	/// </summary>
	/// <returns>IEnumerator</returns>
	private IEnumerator Start ()
	{
		// The flag goes to false and straight back to true with no waiting step between, so it is
		// already true when Start's only step ends.
		this.isInitialized = false;

		//初期化まち
		this.isInitialized = true;

		yield break;
	}

	/// <summary>
	/// Update
	/// </summary>
	private void Update ()
	{
		//初期化完了まち以下
		if (this.isInitialized == false)
		{
			return;
		}
        
	}

	#region GenericDialog

	/// <summary>
	/// 汎用ダイアログのボタンの名前を指定する
	/// </summary>
	/// <param name="_yes">YES用ボタンの名前</param>
	/// <param name="_no">NO用ボタンの名前</param>
	private void SetButtonText(string _yes = "はい", string _no = "いいえ")
	{
		// Only the Yes and No labels are written here; the OK label keeps whatever text the scene
		// gave it.
		this.GenericDialogYesButtonText.text = _yes;
		this.GenericDialogNoButtonText.text = _no;
	}

	public void SetUpTimeCounter()
	{
		// Both DispGenericDialog_YesNo overloads hide and blank the counter, so this must be
		// called after opening such a dialog for the counter to appear.
		TimeCounterText.gameObject.SetActive(true);
	}

	public void TimeCounterUpate(int _time)
	{
		// Updates are dropped while the counter is hidden, for example before SetUpTimeCounter or
		// after a Yes/No dialog has reset it.
		if (!TimeCounterText.gameObject.activeSelf)
			return;

		// For _time 12 this shows "残り12秒".
		TimeCounterText.text = "残り" + _time + "秒";
	}

	/// <summary>
	/// ダイアログを表示して結果([YES、NOボタン])を取得する
	/// </summary>
	/// <param name="_title">タイトル</param>
	/// <param name="_message">メッセージ</param>
	/// <param name="_stopTime">時間を止めるか</param>
	/// <param name="_YesCallback">選択してYESだった時に実行された</param>
	/// <param name="_NoCallBack">選択してNOだった時に実行された</param>
	public void DispGenericDialog_YesNo(string _title, string _message, bool _stopTime, System.Action _YesCallback = null, System.Action _NoCallBack = null)
	{
        // Yes and No are shown and OK is hidden; passing CloseType.No below makes the Escape key
        // act as the No button.
        this.GenericDialogNoButton.SetActive(true);
        this.GenericDialogYesButton.SetActive(true);
        this.GenericDialogOKButton.SetActive(false);

        // 文字列を設定
        this.SetButtonText("はい", "いいえ");

		// タイムカウントを消す
		TimeCounterText.gameObject.SetActive(false);
		// The counter is cleared as well as hidden, so a later SetUpTimeCounter shows no stale
		// number until TimeCounterUpate runs.
		TimeCounterText.text = string.Empty;

		// 実行
        NORVIRIX.CoroutineManager.StartCR(this.DispGenericDialogCR(_title, _message, _stopTime, CloseType.No, _YesCallback, _NoCallBack, null, null));
	}

    /// <summary>
    /// ダイアログを表示して結果([YES、NOボタン])を取得する
    /// </summary>
    public void DispGenericDialog_YesNo(string _titleText, string _messageText, string _yesButtonName, string _noButtonName, bool _stopTime, System.Action _YesCallback = null, System.Action _NoCallBack = null)
    {
        // Same flow as the other overload, but with caller-supplied button labels instead of the
        // default はい/いいえ.
        this.GenericDialogNoButton.SetActive(true);
        this.GenericDialogYesButton.SetActive(true);
        this.GenericDialogOKButton.SetActive(false);

        // 文字列を設定
        this.SetButtonText(_yesButtonName, _noButtonName);

        // タイムカウントを消す
        TimeCounterText.gameObject.SetActive(false);
        TimeCounterText.text = string.Empty;

        // 実行
        NORVIRIX.CoroutineManager.StartCR(this.DispGenericDialogCR(_titleText, _messageText, _stopTime, CloseType.No, _YesCallback, _NoCallBack, null, null));
    }

    /// <summary>
    /// ダイアログを表示して結果([OKボタン])を取得する
    /// </summary>
    public Coroutine DispGenericDialog_OK(string _title, string _message, bool _stopTime = false, System.Action _OkCallBack = null)
    {
        // Only button visibility changes here; button labels and the time counter are left as they
        // were.
        this.GenericDialogNoButton.SetActive(false);
        this.GenericDialogYesButton.SetActive(false);
        this.GenericDialogOKButton.SetActive(true);

        // Escape acts as OK. The returned Coroutine lets a caller yield on it, and it finishes
        // only after the OK callback has run.
        return NORVIRIX.CoroutineManager.StartCR(this.DispGenericDialogCR(_title, _message, _stopTime, CloseType.Ok, null, null, _OkCallBack, null));
    }

	/// <summary>
	/// ダイアログを表示
	/// </summary>
	/// <param name="_title">タイトル</param>
	/// <param name="_message">メッセージ</param>
	/// <param name="_stopTime">時間を止めるか</param>
    /// <param name="_closeType">ダイアログの終了タイプ</param>
	/// <param name="_YesCallBack">YESだった時に実行された</param>
	/// <param name="_NoCallBack">NOだった時に実行された</param>
    /// <param name="_OkCallBack">OKだった時に実行された</param>
    /// <param name="_CloseCallBack">Closeだった時に実行された</param>
	/// <returns></returns>
    private IEnumerator DispGenericDialogCR(string _title, string _message, bool _stopTime, CloseType _closeType, System.Action _YesCallBack, System.Action _NoCallBack, System.Action _OkCallBack, System.Action _CloseCallBack)
	{
        // The HUD is locked and the open flags are set before any waiting, so input and other
        // dialogs see the dialog as open during the fade.
        InGameHUD.Interactable = false;
        this.IsOpen = true;

        GlobalDialog.NowDisplayingGenericDialog = true;

		//ステータス指定があったらステータスも適用する
		if (_stopTime)
		{
			// Scaled time is brought to the smallest positive value rather than zero; it goes back
			// to 1.0 only on the normal close path below.
			Time.timeScale = float.Epsilon;
		}

        // フェード中は待機
        while (GlobalFade.IsFading)
        {
            // Waits until any global fade is finished before checking its state.
            yield return null;
        }

        bool wasGlobalFadeouted = false;

        // グローバルフェードがフェードアウトしていたら
        if (GlobalFade.IsFadeOuted)
        {
            // グローバルフェードをフェードインしておく
            GlobalFade.FadeIn(0f);
            // Remembered so the global fade-out can be put back once this dialog has closed.
            wasGlobalFadeouted = true;
        }

		//フェードイン
		yield return this.FadeSys.Fade(0.3f, 0.0f, 0.5f);

		//ダイアログにメッセージを埋め込む
		if (_title != string.Empty)
		{
			// An empty title keeps the title text from the previous dialog; only the message is
			// always replaced.
			this.TitleText.text = _title;
		}
		this.MessageText.text = _message;

		//ダイアログ表示
		this.Dialog.SetActive(true);
        // The result is reset after the dialog is shown, so a tap recorded during the fade-in is
        // overwritten and ignored.
        MenuSoundManager.Play(MenuSoundManager.SoundType.WindowOpen);
        
		//結果設定
		this.GenericDialogResult = -1;

		//リザルトが来るまでマジックナンバーで待機
		while (this.GenericDialogResult == -1)
		{
            // Escape presses the button matching _closeType. The Yes/No methods pass No and the OK
            // method passes Ok; None is ignored.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                switch (_closeType)
                {
                    case CloseType.Yes:
                        this.OnTapGenericDialogYesButton();
                        break;
                    case CloseType.No:
                        this.OnTapGenericDialogNoButton();
                        break;
                    case CloseType.Ok:
                        this.OnTapGenericDialogOKButton();
                        break;
                    case CloseType.Close:
                        this.OnTapGenericDialogCloseButton();
                        break;
                    default:
                        break;
                }
            }

            // ゲーム戻った場合
            if (FFO.GameState == FFO.GameStates.Exit)
            {
                // When the game is exiting, only the HUD and the display flag are reset before the
                // coroutine stops; no callback runs.
                GlobalDialog.NowDisplayingGenericDialog = false;
                InGameHUD.Interactable = true;

                yield break;
            }

			// Waits one frame between checks.
			yield return null;
		}

		//ダイアログ非表示
		this.Dialog.SetActive(false);

		//フェードアウト
		yield return this.FadeSys.Fade(0.3f, 0.5f, 0.0f);

        // Restores the global fade-out that was lifted before the dialog opened.
        if (wasGlobalFadeouted)
        {
            GlobalFade.FadeOut(0f);
        }

		//ステータス指定があったらステータスも適用する
		if (_stopTime)
		{
			// Undoes the near-freeze set at the start when _stopTime was true.
			Time.timeScale = 1.0f;
		}

        InGameHUD.Interactable = true;

        // IsOpen and the displaying flag are cleared before the callbacks run, so a dialog that a
        // callback opens keeps them set.
        this.IsOpen = false;
        GlobalDialog.NowDisplayingGenericDialog = false;

		//結果に応じてコールバック
		if (this.GenericDialogResult == (int)CloseType.Yes && _YesCallBack != null)
		{
			// The OnTap methods write 1 for Yes, 0 for No, 2 for OK and 3 for Close. Only the
			// callback for that code runs, and nothing runs if it is null.
			_YesCallBack();
		}
		else if (this.GenericDialogResult == 0 && _NoCallBack != null)
		{
			_NoCallBack();
		}
        else if (this.GenericDialogResult == 2 && _OkCallBack != null)
        {
            _OkCallBack();
        }
        else if (this.GenericDialogResult == (int)CloseType.Close && _CloseCallBack != null)
        {
            _CloseCallBack();
        }

		yield break;
	}

    /// <summary>
    /// YESタップ時の挙動
    /// </summary>
    public void OnTapGenericDialogYesButton()
    {
        // Any non-negative value ends the waiting loop on the coroutine's next check.
        this.GenericDialogResult = (int)CloseType.Yes;
        AudioController.Play("System_Button_Yes_M");
    }

    /// <summary>
    /// OKタップ時の挙動
    /// </summary>
    public void OnTapGenericDialogOKButton()
    {
        // Code 2 selects the OK callback.
        this.GenericDialogResult = 2;
        AudioController.Play("System_Button_Yes_M");
    }

	/// <summary>
	/// NOタップ時の挙動
	/// </summary>
    public void OnTapGenericDialogNoButton()
	{
		// Code 0 selects the No callback.
		this.GenericDialogResult = 0;
        AudioController.Play("System_Button_Yes_M");
    }

	/// <summary>
	/// ウィンドウ閉じるタップ時の挙動
	/// </summary>
    public void OnTapGenericDialogCloseButton()
    {
        // Code 3 selects the Close callback.
        this.GenericDialogResult = (int)CloseType.Close;
        AudioController.Play("System_Button_Yes_M");
    }
    #endregion

    /// <summary>
    /// ダイアログを中断させる
    /// </summary>
    public void SuspendDialog()
    {
        // Does nothing when no dialog is open; otherwise it ends the dialog as Close. Every Disp
        // method here passes a null Close callback, so no callback runs.
        if (!this.IsOpen) return;
        this.GenericDialogResult = (int)CloseType.Close;
    }


	/// <summary>
	/// ポーズ内ゲームに戻るダイアログ
	/// </summary>
	/// <param name="_yesCbk">YESだった時に実行された</param>
	/// <param name="_noCbk">NOだった時に実行された</param>
	public void DispPauseGameDialog(System.Action _yesCbk = null, System.Action _noCbk = null)
	{
		// Online or offline, the same labelled withdrawal texts are shown and time is not stopped.
		if (FFOPhotonClient.IsOnlinePlaying)
		{
            this.DispGenericDialog_YesNo(TextManager.GetInGameTextByLabel("wrd_t_QuestWithdrawal"), TextManager.GetInGameTextByLabel("txt_w_QuestWithdrawalExplanation"), false, _yesCbk, _noCbk);
		}
		else
		{
            this.DispGenericDialog_YesNo(TextManager.GetInGameTextByLabel("wrd_t_QuestWithdrawal"), TextManager.GetInGameTextByLabel("txt_w_QuestWithdrawalExplanation"), false, _yesCbk, _noCbk);
		}
	}
}
