/*
 * Opens a popup listing mystery entries and grows its frame to fit them. The list is built by
 * MysteryDetailViewManager and torn down again when the popup is closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ミステリー詳細ポップ
/// </summary>
public class MysteryDetailPopup : PopUpBase
{
    /// <summary>
    /// Frame size with an empty list; Show adds the manager's list height to y.
    /// </summary>
    private readonly Vector2 DEFAULT_SIZE = new Vector2(822f, 370f);
    [SerializeField]
    private RectTransform ViewRectTransform;
    [SerializeField]
    private MysteryDetailViewManager MysteryManager;

    private bool isInitialized = false; //!< 初期化判定用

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


    #region 表示処理


    public void Show(string[] _labels)
    {
        base.DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, this.OnTapClose);
        this.MysteryManager.SetMystery(_labels);
        // SetMystery must run first because it sets the height read here; three labels give 160 *
        // 3 = 480, so the frame becomes 822 by 850.
        ViewRectTransform.sizeDelta = new Vector2(DEFAULT_SIZE.x, DEFAULT_SIZE.y + MysteryManager.GetViewSize.y);        
    }



    /// <summary>
    /// ポップ内の閉じるボタンを押したときに実行される
    /// </summary>
    private void OnTapClose()
    {
        // Removes the rows created by SetMystery so the next Show starts from an empty list.
        this.MysteryManager.Destroy();
    }
    #endregion
}
