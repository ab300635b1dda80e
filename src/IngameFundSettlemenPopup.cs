/*
 * Shows a scrollable settlement notice over a fade and waits for the player to close it. Show
 * disables the scroll view and starts DispGenericDialogCR, which locks the HUD and can nearly
 * freeze time. It then fades in, turns scrolling back on and shows the dialog. It checks each
 * frame for a result from OnTapOK or the Escape key, hiding or reshowing the dialog as
 * ScreenRotateEvent.Enabled changes. On close it reverses these steps and calls the close
 * callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 決済資金・アイテム増減通知クラス
/// </summary>
public class IngameFundSettlemenPopup : MonoBehaviour
{
    /// <summary>
    /// フェードシステム
    /// </summary>
    [SerializeField]
    private FadeSystem FadeSys;

    /// <summary>
    /// ダイアログ表示オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject Dialog;

    /// <summary>
    /// ダイアログ内スクロールビュー
    /// </summary>
    [SerializeField]
    private ScrollRect ScRect;

    /// <summary>
    /// 結果
    /// </summary>
    private int GenericDialogResult = -1;

    /// <summary>
    /// 初期化されたか
    /// </summary>
    private bool isInitialized = false;

    /// <summary>
    /// Start
    /// </summary>
    /// <returns>IEnumerator</returns>
    private IEnumerator Start()
    {
        this.isInitialized = false;

        //初期化まち
        this.isInitialized = true;

        yield break;
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        //初期化完了まち以下
        if (this.isInitialized == false)
        {
            return;
        }

    }

    /// <summary>
    /// ダイアログを表示
    /// </summary>
    /// <param name="_close">閉じるを押した際のコールバック</param>
    /// <param name="_isStopTime">時間を止めるか</param>
    public void Show(System.Action _close, bool _isStopTime)
    {
        // Scrolling stays off until the fade-in has finished and the dialog is shown.
        this.ScRect.enabled = false;
        NORVIRIX.CoroutineManager.StartCR(this.DispGenericDialogCR(_close, _isStopTime));
    }

    /// <summary>
    /// ダイアログ表示コルーチン
    /// </summary>
    /// <param name="_ok">閉じるを押した際のコールバック</param>
    /// <param name="_isStopTime">時間を止めるか</param>
    /// <returns>コルーチン</returns>
    private IEnumerator DispGenericDialogCR(System.Action _ok, bool _isStopTime)
    {
        InGameHUD.Interactable = false;

        //ステータス指定があったらステータスも適用する
        if (_isStopTime)
        {
            // Scaled time is set to the smallest positive value; it is restored to 1.0 only on the
            // normal close path.
            Time.timeScale = float.Epsilon;
        }

        //フェードイン
        yield return this.FadeSys.Fade(0.3f, 0.0f, 0.5f);

        //ダイアログ表示
        this.ScRect.enabled = true;
        this.Dialog.SetActive(true);

        //結果設定
        this.GenericDialogResult = -1;

        // Snapshot used to detect a change in rotation handling while the dialog is open.
        bool screenRotateEventEnabled = ScreenRotateEvent.Enabled;

        //リザルトが来るまでマジックナンバーで待機
        while (this.GenericDialogResult == -1)
        {
            // 画面の回転にあわせてサイズを変える
            if (screenRotateEventEnabled != ScreenRotateEvent.Enabled)
            {
                // スクロールバーの有効化
                this.ScRect.enabled = !ScreenRotateEvent.Enabled;

                // When rotation handling turns on, the dialog and its scrolling are hidden; when
                // it turns off they return, and HUD objects are placed again for the current
                // screen mode.
                this.Dialog.SetActive(!ScreenRotateEvent.Enabled);

                // ポジションを変える
                InGameHUD.ReplaceHUDObjects(InGameHUD.CurrentScreenMode);
                screenRotateEventEnabled = ScreenRotateEvent.Enabled;
            }
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape closes the dialog in the same way as the close button.
                this.OnTapOK();
            }

            // ゲーム戻った場合
            if (FFO.GameState == FFO.GameStates.Exit)
            {
                // When the game is exiting, the coroutine stops after resetting the HUD; the
                // dialog stays as it is and no callback runs.
                GlobalDialog.NowDisplayingGenericDialog = false;
                InGameHUD.Interactable = true;

                yield break;
            }

            yield return null;
        }

        //ダイアログ非表示
        this.Dialog.SetActive(false);

        //フェードアウト
        yield return this.FadeSys.Fade(0.3f, 0.5f, 0.0f);

        //ステータス指定があったらステータスも適用する
        if (_isStopTime)
        {
            Time.timeScale = 1.0f;
        }

        InGameHUD.Interactable = true;

        //結果に応じてコールバック
        if (this.GenericDialogResult == 1 && _ok != null)
        {
            _ok();
        }

        yield break;
    }

    /// <summary>
    /// 閉じるタップ時のボタン挙動
    /// </summary>
    public void OnTapOK()
    {
        // 1 is the only result this class sets; it ends the waiting loop and lets the close
        // callback run.
        this.GenericDialogResult = 1;
    }
}
