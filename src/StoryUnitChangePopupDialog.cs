/*
 * Shows an OK-only popup telling the player that their playable character changes in a story
 * quest, with the message chosen by quest ID. Show is the only entry point, and only the quest IDs
 * it lists produce a popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using FFO_LocalMaster;
/// <summary>
/// ストーリーでのプレイアブルキャラが変わる時のポップアップの制御クラス
/// </summary>
public class StoryUnitChangePopupDialog : PopUpBase
{

	/// <summary>
	/// メッセージテキスト
	/// </summary>
    [SerializeField]
    private Text Message;


    /// <summary>
    /// 初期化処理が全て完了したかどうかのフラグ
    /// </summary>
    private bool isInitialized;
    #region Mono methods

    IEnumerator Start()
    {
        // 一度falseにする
        isInitialized = false;
        
        // isInitializedをtrueにする
        isInitialized = true;
        
        yield break;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        if (!isInitialized)
            return;
    }
    #endregion

    /// <summary>
    /// ポップウィンドウを表示
    /// </summary>
    /// <param name="_questID">クエスト番号</param>
    public void Show(int _questID)
    {

        // Each known ID sets the message, then breaks to the dialog call below. The default case
        // logs a warning and returns before that call, so no popup opens for any other ID.
        switch (_questID)
        {
            case 70:
                // クエスト５章のコリン戦
                Message.text = TextManager.GetOutGameTextByLabel("txt_w_NaraiJobChange");
                break;
            case 140:
                // クエスト１０章のヴェルドフ戦
                Message.text = TextManager.GetOutGameTextByLabel("txt_w_ShinonomePlayerChange");
                break;
            default :
                // 単純にデバッグの為に用意したクリッコ戦等の場合
                Debug.LogWarning("クエスト番号" + _questID.ToString() + "ではストーリーユニットの変更は行われません。");
                return;
        }
        // The OK button is given no callback, so closing the popup triggers nothing further here.
        DispGenericDialog_OK(true, ShowStyle.Scale, null);
    }
}
