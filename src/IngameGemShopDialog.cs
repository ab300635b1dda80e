/*
 * Shows an in-game gem shop built from the purchase item list, with one copy of each item in a
 * portrait list and one in a landscape list. Show rebuilds both lists, turns on the layout for the
 * current screen mode and starts DispGenericDialogCR. That coroutine locks the HUD, can nearly
 * freeze time, fades in and checks each frame until GenericDialogResult is set. OnTapClose sets 1,
 * which runs the close callback. A successful purchase reported to BuyGem sets 2 once its
 * confirmation is accepted, which runs the buy callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// ゲーム内-ガレージ-ジェムショップダイアログクラス
/// </summary>
public class IngameGemShopDialog : MonoBehaviour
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
    /// Height holds the portrait layout and Width the landscape one; SwichWindow turns exactly one
    /// of them on for the two portrait and two landscape modes.
    /// </summary>
    [SerializeField]
    private GameObject Height;

    [SerializeField]
    private GameObject Width;

    /// <summary>
    /// ガレージのガレポ項目部分のスクロールレクト
    /// </summary>
    [SerializeField]
    private ScrollRect HeightScrollRect;

    /// <summary>
    /// ガレージのガレポ項目部分のスクロールレクト
    /// </summary>
    [SerializeField]
    private ScrollRect WidthScrollRect;

    /// <summary>
    /// ソートリスト
    /// </summary>
    [SerializeField]
    private SortList HeightSortList;

    /// <summary>
    /// ソートリスト
    /// </summary>
    [SerializeField]
    private SortList WidthSortList;

    /// <summary>
    /// ガレポ項目のベース
    /// </summary>
    [SerializeField]
    private GameObject BaseItem;

    /// <summary>
    /// アイテムアイコンスプライト
    /// </summary>
    [SerializeField]
    private List<Sprite> ItemIconSprites;

    /// <summary>
    /// 購入内容確認ダイアログ
    /// </summary>
    [SerializeField]
    private IngamePaymentInfoDialog PaymentInfoDialog;

    /// <summary>
    /// 購入制限オーバーダイアログ
    /// </summary>
    [SerializeField]
    private IngamePaymentLimitOverDialog PaymentLimitoverDialog;

    /// <summary>
    /// 資金決済表示ダイアログ
    /// </summary>
    [SerializeField]
    private IngameFundSettlemenPopup FundSettlemenPopup;

    /// <summary>
    /// Parallel lists: the entries at the same index come from the same purchase entry, and
    /// ClearList destroys both sets together.
    /// </summary>
    private List<MenuGemShopScrollItem> HeightItemList = new List<MenuGemShopScrollItem>();
    private List<MenuGemShopScrollItem> WidthItemList = new List<MenuGemShopScrollItem>();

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
    /// <param name="_buy">購入を押した際のコールバック</param>
    /// <param name="_isStopTime">時間を止めるか</param>
    public void Show(System.Action _close, System.Action _buy, bool _isStopTime)
    {
        // ジェムリスト生成
        this.CreateGemList();

        // 表示するSortListを切り替える
        this.SwichWindow();

        // The lists are built and the layout is chosen before the fade starts, so the dialog
        // appears already filled.
        NORVIRIX.CoroutineManager.StartCR(this.DispGenericDialogCR(_close, _buy, _isStopTime));
    }

    /// <summary>
    /// 横画面モードへの変更
    /// </summary>
    public void SwichLandscapeMode()
    {
        // Ignored while the shop is hidden; otherwise it picks the layout again and passes the
        // change to the payment info dialog.
        if (!this.Dialog.activeSelf) return;
        this.SwichWindow();
        this.PaymentInfoDialog.SwichLandscapeMode();
    }

    /// <summary>
    /// 表示するSortListを切り替える
    /// </summary>
    private void SwichWindow()
    {
        // Screen modes outside these four leave both layouts as they were.
        if (InGameHUD.CurrentScreenMode == InGameHUD.ScreenModes.LandscapeRightHand ||
            InGameHUD.CurrentScreenMode == InGameHUD.ScreenModes.LandscapeLeftHand)
        {
            this.Width.SetActive(true);
            this.Height.SetActive(false);
        }
        else if (InGameHUD.CurrentScreenMode == InGameHUD.ScreenModes.PortraitRightHand ||
            InGameHUD.CurrentScreenMode == InGameHUD.ScreenModes.PortraitLeftHand)
        {
            this.Width.SetActive(false);
            this.Height.SetActive(true);
        }
    }

    /// <summary>
    /// ダイアログ表示コルーチン
    /// </summary>
    /// <param name="_close">閉じるを押した際のコールバック</param>
    /// <param name="_buy">購入を押した際のコールバック</param>
    /// <param name="_isStopTime">時間を止めるか</param>
    /// <returns>コルーチン</returns>
    private IEnumerator DispGenericDialogCR(System.Action _close, System.Action _buy, bool _isStopTime)
    {
        // Scaled time is nearly frozen only when _isStopTime is true, and it is restored only
        // after a normal close.
        InGameHUD.Interactable = false;

        //ステータス指定があったらステータスも適用する
        if (_isStopTime)
        {
            Time.timeScale = float.Epsilon;
        }

        //フェードイン
        yield return this.FadeSys.Fade(0.3f, 0.0f, 0.5f);

        //ダイアログ表示
        this.Dialog.SetActive(true);

        //結果設定
        this.GenericDialogResult = -1;

        // Snapshot used to detect a change in rotation handling while the shop is open.
        bool screenRotateEventEnabled = ScreenRotateEvent.Enabled;

        //リザルトが来るまでマジックナンバーで待機
        while (this.GenericDialogResult == -1)
        {
            // 画面の回転にあわせてサイズを変える
            if (screenRotateEventEnabled != ScreenRotateEvent.Enabled)
            {
                // When rotation handling turns on the dialog is hidden, and when it turns off the
                // dialog is shown again; HUD objects are then placed for the current mode.
                this.Dialog.SetActive(!ScreenRotateEvent.Enabled);

                // ポジションを変える
                InGameHUD.ReplaceHUDObjects(InGameHUD.CurrentScreenMode);
                screenRotateEventEnabled = ScreenRotateEvent.Enabled;
            }
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape is ignored while the loading animation fades or an HTTP request is
                // waiting. GetKeyUp is true only on the release frame, so that press is dropped,
                // not queued, and continue also skips the exit check for that frame.
                if (LoadingAnimetion.IsFade)
                {
                    yield return null;
                    continue;
                }
                if (HttpLitJsonRequest.ConnectWaiting)
                {
                    yield return null;
                    continue;
                }
                this.OnTapClose();
            }

            // ゲーム戻った場合
            if (FFO.GameState == FFO.GameStates.Exit)
            {
                // When the game is exiting, the coroutine stops with only the HUD and display flag
                // reset; neither callback runs.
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
        if (this.GenericDialogResult == 1 && _close != null)
        {
            // 1 comes from OnTapClose and 2 from an accepted purchase; the result holds one value,
            // so at most one of these callbacks runs.
            _close();
        }
        if (this.GenericDialogResult == 2 && _buy != null)
        {
            _buy();
        }


        yield break;
    }

    /// <summary>
    /// ジェムリスト生成
    /// </summary>
    private void CreateGemList()
    {
        // Old items are removed first so that repeated Show calls do not stack copies.
        this.ClearList();

        // 購入アイテムリスト
        foreach(var item in FFOPurchaseUtility.CrystalDataList)
        {
             // Every purchase entry yields two instances, so three entries give three portrait and
             // three landscape items, all reporting to BuyGem.
             GameObject baseItem = FFO.Instantiate(this.BaseItem);
            Transform baseItemTransform = baseItem.transform;
            // Passing false keeps the prefab's local position and scale under the scroll content.
            baseItemTransform.SetParent(this.HeightScrollRect.content, false);
            MenuGemShopScrollItem heightScrollItem = baseItem.GetComponent<MenuGemShopScrollItem>();

            // 購入通知の追加
            heightScrollItem.Init(item, this.BuyGem);

            this.HeightItemList.Add(heightScrollItem);

             baseItem = FFO.Instantiate(this.BaseItem);
            baseItemTransform = baseItem.transform;
            baseItemTransform.SetParent(this.WidthScrollRect.content, false);
            MenuGemShopScrollItem widthScrollItem = baseItem.GetComponent<MenuGemShopScrollItem>();

            // 購入通知の追加
            widthScrollItem.Init(item, this.BuyGem);

            this.WidthItemList.Add(widthScrollItem);
        }

        // 項目の整理
        this.HeightSortList.UpdatePosition();
        // Both lists are laid out once, after all items have been added.
        this.WidthSortList.UpdatePosition();
    }

    /// <summary>
    /// ジェム生成(テスト用)
    /// </summary>
    private void CreateGem(int _money, int _count, string _name, string _bonus)
    {

        // 縦画面用
        GameObject baseItem = FFO.Instantiate(this.BaseItem);
        Transform baseItemTransform = baseItem.transform;
        baseItemTransform.SetParent(this.HeightScrollRect.content, false);
        MenuGemShopScrollItem heightScrollItem = baseItem.GetComponent<MenuGemShopScrollItem>();

        // The fields are written directly, and no Init call is made, so these items get no
        // purchase callback, unlike those from CreateGemList.
        heightScrollItem.Money = _money;
        heightScrollItem.Count = _count;
        heightScrollItem.Name = _name;
        heightScrollItem.Bonus = _bonus;

        this.HeightItemList.Add(heightScrollItem);

        //横画面用
        baseItem = FFO.Instantiate(this.BaseItem);
        baseItemTransform = baseItem.transform;
        baseItemTransform.SetParent(this.WidthScrollRect.content, false);
        MenuGemShopScrollItem widthScrollItem = baseItem.GetComponent<MenuGemShopScrollItem>();

        widthScrollItem.Money = _money;
        widthScrollItem.Count = _count;
        widthScrollItem.Name = _name;
        widthScrollItem.Bonus = _bonus;

        this.WidthItemList.Add(widthScrollItem);
    }
    /// <summary>
    /// ゲームの品目リストの初期化
    /// </summary>
    private void ClearList()
    {
        foreach (MenuGemShopScrollItem list in this.HeightItemList)
        {
            // Destroy only takes effect at the end of the frame, so the item is deactivated first
            // to hide it at once.
            list.gameObject.SetActive(false);
            Destroy(list.gameObject);
        }
        // Only the references are dropped here; the objects were already queued for destruction
        // above.
        this.HeightItemList.Clear();

        foreach (MenuGemShopScrollItem list in this.WidthItemList)
        {
            list.gameObject.SetActive(false);
            Destroy(list.gameObject);
        }
        this.WidthItemList.Clear();
    }

    /// <summary>
    /// 閉じるタップ時のボタン挙動
    /// </summary>
    public void OnTapClose()
    {
        // Ends the waiting loop; the close callback runs after the fade-out.
        this.GenericDialogResult = 1;
    }
    
    /// <summary>
    /// 課金生成
    /// </summary>
    /// <param name="_purchaseState">課金結果</param>
    /// <param name="_item">生成元の情報</param>
    /// <param name="_ret">ジェム情報</param>
    public void BuyGem(FFOPurchaseUtility.PurchaseEndState _purchaseState, MenuGemShopScrollItem _item, FFOAPI.UserGemsReturn _ret)
    {
        // 課金成功時
        if (_purchaseState == FFOPurchaseUtility.PurchaseEndState.SUCCESS)
        {
            // On success an OK dialog is shown, with time stopped only in online play. For Name
            // "Gem" and Count 100 the text is "Gem(100個)\nを購入しました。". Accepting it sets 2, which
            // closes the shop and runs the buy callback.
            InGameHUD.CommonDialog.DispGenericDialog_OK(
                "購入",
                _item.Name + "(" + _item.Count + "個)\nを購入しました。", FFOPhotonClient.IsOnlinePlaying, () =>
                {
                    this.GenericDialogResult = 2;
                });
        }
        // ジェム購入制限オーバー時
        else if (_purchaseState == FFOPurchaseUtility.PurchaseEndState.LIMITOVER)
        {
            // When the purchase limit is exceeded, the limit dialog opens with an empty callback
            // and the shop stays open.
            this.PaymentLimitoverDialog.Show(() => { },
                FFOPhotonClient.IsOnlinePlaying);
        }
        // 課金失敗時
        else if (_purchaseState == FFOPurchaseUtility.PurchaseEndState.FAILED)
        {
            // On failure only a notice is shown; the shop stays open and no result is set.
            // Purchase states other than these three are ignored.
            InGameHUD.CommonDialog.DispGenericDialog_OK(
                "購入",
                _item.Name + "(" + _item.Count + "個)\nの購入に失敗しました。",
                FFOPhotonClient.IsOnlinePlaying, () =>
                {
                });
        }
    }

    /// <summary>
    /// 購入情報遷移
    /// </summary>
    public void OnTapPaymentInfo()
    {
        // Opens the payment details with no follow-up action; time is stopped only during online
        // play.
        this.PaymentInfoDialog.Show(() => { }, FFOPhotonClient.IsOnlinePlaying);
    }

    /// <summary>
    /// 資金決済・アイテム増減通知ダイアログ
    /// </summary>
    public void OnTapFundSettlemen()
    {
        // Opens the settlement notice with an empty close callback; time is stopped only during
        // online play.
        this.FundSettlemenPopup.Show(() => { }, FFOPhotonClient.IsOnlinePlaying);
    }
}
