/*
 * A single scene instance that shows a maintenance dialog with a title, message and link, then
 * waits until it is closed. ShowEvent starts the ShowDialog coroutine on the instance registered
 * in Awake. ShowDialog blocks HUD input, fades, fills the texts and link, then polls
 * ButtonTapState each frame until FinishButton sets it to 0. It then restores the UI event state,
 * fades back and runs the close callback. Show fills only the message and link and does not
 * activate Dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MaintenancePopup : MonoBehaviour
{
    /// <summary>
    /// Set by Awake and cleared by OnDestroy; ShowEvent, ShowDialog and FinishButton all go through
    /// it, so an instance must exist before they are called.
    /// </summary>
    private static MaintenancePopup _instance;

    [SerializeField]
    private GameObject Dialog;
    [SerializeField]
    private Text TitleText;
    [SerializeField]
    private Text MessageText;
    [SerializeField]
    private ScrollRect Scroll;

    private string url;
    private System.Action CallBack;
    /// <summary>
    /// Read only by OpenButton; it stays true, so the link opens unless this is changed.
    /// </summary>
    private bool IsPopUp = true;

    /// <summary>
    /// -1 means ShowDialog is still waiting; FinishButton sets 0 to end the wait loop.
    /// </summary>
    private int ButtonTapState = -1;

    public void Show(string _message,string _url, System.Action _CloseCallback = null ) {
        if (string.IsNullOrEmpty(_message))
        {
            MessageText.text = "只今メンテナンス中です。\n申し訳ありませんが、しばらくしてから再度アクセスお願いします。\n開始時間 19:00 終了予定時間5: 00";
        }
        else {
            MessageText.text = _message;
        }
        url = _url;

        PopUpBase.SetCenterPoint();

        //スクロールリストの先頭に持ってくる
        Scroll.verticalNormalizedPosition = 1f;

        Scroll.enabled = true;
    }

    public void OnTapClose() {
    }

    public void OpenButton() {
        AudioController.Play("System_Button_Yes_M");
        if (IsPopUp)
        {
            Application.OpenURL(url);
        }
    }

    public void FinishButton() {
        _instance.Dialog.gameObject.SetActive(false);
        _instance.ButtonTapState = 0;
        AudioController.Play("System_Button_Yes_M");
    }

    public static Coroutine ShowEvent(string _title, string _message, string _url, System.Action _CloseCallback = null)
    {
        // The coroutine runs on the instance's object, so it stops if that object is deactivated
        // or destroyed.
        return _instance.StartCoroutine(ShowDialog(_title, _message, _url, _CloseCallback));
    }

    public static IEnumerator ShowDialog(string _title, string _message, string _url, System.Action _CloseCallback = null)
    {
        InGameHUD.Interactable = false;
        // Captured before the fade so the value in force before the dialog can be put back once it
        // closes.
        bool previousEventState = EventSystemUtil.UIEventEnabled;
        yield return GlobalFade.Fade(0.3f, 0f, 0.5f, null);
        // Forced on so the dialog's buttons take taps even if UI events were off.
        EventSystemUtil.UIEventEnabled = true;
        _instance.TitleText.text = _title;
        _instance.Dialog.gameObject.SetActive(true);
        if (string.IsNullOrEmpty(_message))
        {
            _instance.MessageText.text = "只今メンテナンス中です。\n申し訳ありませんが、しばらくしてから再度アクセスお願いします。\n開始時間 19:00 終了予定時間5: 00";
        }
        else
        {
            _instance.MessageText.text = _message;
        }
        _instance.url = _url;

        //スクロールリストの先頭に持ってくる
        _instance.Scroll.verticalNormalizedPosition = 1f;

        _instance.Scroll.enabled = true;

        _instance.CallBack = _CloseCallback;
        // Reset so a 0 left over from an earlier close does not end the loop at once.
        _instance.ButtonTapState = -1;
        while (_instance.ButtonTapState != 0)
        {
            yield return null;
        }


        EventSystemUtil.UIEventEnabled = previousEventState;
        yield return GlobalFade.Fade(0.3f, 0.5f, 0f, null);

        // Without a callback, UI events end up enabled whatever previousEventState was.
        if (_instance.CallBack != null)
            _instance.CallBack();
        else
            EventSystemUtil.UIEventEnabled = true;
    }



    //--------


    void Awake()
    {
        // A second instance only logs an error; the newest one still replaces the old.
        if (_instance != null)
        {
            Debug.LogError("シングルトンのスクリプト「GlobalDialog」が複数存在するようです。");
        }
        _instance = this;
    }

    void OnDestroy()
    {
        // インスタンスを破棄
        if (_instance == this)
        {
            // Destroys this component's own GameObject.
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }
}
