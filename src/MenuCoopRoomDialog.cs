/*
 * Shows a message popup in one of two button layouts. The three-argument Show enables the Yes/No
 * view and passes both callbacks to the PopUpBase yes/no dialog, while the two-argument Show
 * enables the OK view and passes a single callback. Start and Update only manage an initialization
 * flag and do no other work.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 協力プレイ汎用ダイアログ
/// </summary>
public class MenuCoopRoomDialog : PopUpBase
{
    /// <summary>メッセージ</summary>
    [SerializeField]
    private Text text;

    /// <summary>Yes,Noボタンの表示時に表示するオブジェクト</summary>
    [SerializeField]
    private GameObject YesNoView;
    /// <summary>Okボタンの表示時に表示するオブジェクト</summary>
    [SerializeField]
    private GameObject OkView;

    /// <summary>
    /// 初期化済みフラグ
    /// </summary>
    private bool isInitialized;
    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;
        yield break;
    }
    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        if (!isInitialized)
        {
            return;
        }
    }

    /// <summary>
    /// Yes,Noボタンによるポップアップ表示
    /// </summary>
    /// <param name="_text">popupに表示するメッセージ</param>
    /// <param name="_YesCallBack">Yesボタンを押したときのcallBack</param>
    /// <param name="_NoCallBack">Noボタンを押したときのcallBack</param>
    public void Show(string _text, Action _YesCallBack, Action _NoCallBack)
    {
        // Exactly one of the two button views is active at a time, and the message is set before
        // the dialog is displayed.
        YesNoView.SetActive(true);
        OkView.SetActive(false);
        text.text = _text;
        DispGenericDialog_YesNo(true, PopUpBase.ShowStyle.Scale, _YesCallBack, _NoCallBack);
    }

    /// <summary>
    /// Okボタンによるポップアップ表示
    /// </summary>
    /// <param name="_text">popupに表示するメッセージ</param>
    /// <param name="_OkCallBack">Okボタンを押したときのcallBack</param>
    public void Show(string _text, Action _OkCallBack)
    {
        // Mirror of the Yes/No overload, with the views swapped and only one callback.
        YesNoView.SetActive(false);
        OkView.SetActive(true);
        text.text = _text;
        DispGenericDialog_OK(true, PopUpBase.ShowStyle.Scale, _OkCallBack);
    }
}
