/*
 * Decides, before a gacha draw, whether the player can afford one of five gacha kinds, and shows
 * either that kind's confirmation panel or a warning panel. First each public Show method checks
 * unit capacity. Next it reads that kind's consume entry and the player's balance from the static
 * MainMenu data. It then hands them to the private Show, which fills the shared texts and opens
 * the yes/no dialog with the right callback. Last, it sets MenuGachaResultView.IsNotRetryGacha and
 * switches the matching can't-draw text through SetNotText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using FFO_LocalMaster;

public class MenuGachaConfirmationPopup : PopUpBase {

    #region --- 変数・プロパティ ---
    /// <summary>
    /// ガチャした時に可能な購入並びにルビーに関する数値
    /// </summary>
    [Serializable]
    public class GachaInfo {
        // ガチャ情報のオブジェクト
        public GameObject View;
        // CommonButにしているけど、こっちで動かしている(よくない)
        public CommonButton Button;
        // ガチャに必要なルビー数
        public Text      CostGem;
        // 現在所持しているルビー数
        public Text      UserGem;
        // もう一回できる回数
        public Text      RemainGemCount;
    }
    #region InspectorSetting
    /// <summary>
    /// Show calls SetActive on the View of all five GachaInfo entries and on this panel, so each of
    /// them must be assigned in the inspector.
    /// </summary>
    [SerializeField]
    private GameObject CanNotView;          // ガチャ購入できない時の警告パネル

    //--- 通常ガチャ ---
    [SerializeField]
    private GachaInfo SingleGacha;
    //--- 連続ガチャ ---
    [SerializeField]
    private GachaInfo SequentialGacha;
    //--- 有料ガチャ ---
    [SerializeField]
    private GachaInfo PayGacha;
    //--- 無料ガチャ ---
    [SerializeField]
    private GachaInfo FreeGacha;
    //--- チケットガチャ ---
    [SerializeField]
    private GachaInfo TicketGacha;

    [SerializeField]
    private Text[] GachaTitle;          // ガチャのタイトル

    //--- 以下、ガチャを回せないときのテキスト ---
    /// <summary>普通のガチャを回せないとき</summary>
    [SerializeField]
    private GameObject CanNotNormalText;   
    /// <summary>有料ガチャを回せないとき</summary>
    [SerializeField]
    private GameObject CanNotPayText;        
    /// <summary>チケットガチャを回せないとき</summary>
    [SerializeField]
    private GameObject CanNotTicketText;      

    [SerializeField]
    private RawImage[] TicketImages;        // チケット画像
    #endregion

    // フラグ
    bool isInitialized = false;
    #endregion

    #region Properties
    /// <summary>
    /// Only the single and sequential panels expose their buttons; the other panels' buttons stay
    /// private.
    /// </summary>
    public CommonButton SingleOkButton { get { return SingleGacha.Button; } }
    public CommonButton SequentialOkButton { get { return SequentialGacha.Button; } }
    #endregion

    // Use this for initialization
    IEnumerator Start() {
        isInitialized = false;
       
        isInitialized = true;
        yield break;
    }

    // Update is called once per frame
    void Update() {
        if( !isInitialized ) { return; }
    }

    /// <summary>
    /// 通常ガチャの表示
    /// </summary>
    public void ShowSingle( Action _Can, Action _CanNot ) {
        // When owned units reach capacity (for example 100 of 100), an OK dialog is shown and the
        // method returns. Neither callback is called, and IsNotRetryGacha keeps its previous
        // value.
        if( MainMenu.HaveUnitNumber >= UserData.UnitCapacityCount ) {
            GlobalDialog.DispGenericDialog_OK(
                TextManager.GetOutGameTextByLabel( "txt_w_PossessionLimit" ),
                TextManager.GetOutGameTextByLabel( "txt_w_UnitLimitOver" )
            );
            return;
        }
        var consumeAmount = 0;
        var usableAmount = 0;
        var discount = false;

        // Stays true unless a SINGLE consume entry exists, and Show then takes the warning branch
        // whatever the balance is.
        var bIsNot = true;      

        usableAmount = MainMenu.Header.gem; // デフォルトだと無料ガチャのため

        if( MainMenu.GachaData.consumes.SINGLE != null ) {
            consumeAmount = MainMenu.GachaData.consumes.SINGLE.consume_amount;
            discount = MainMenu.GachaData.consumes.SINGLE.is_discount;
            bIsNot = false;
        }
        // Show must run before SetNotText. Show opens the dialog, and SetNotText only picks which
        // warning text is visible inside it.
        Show( bIsNot, SingleGacha, consumeAmount, usableAmount, discount, _Can, _CanNot );

        // Single, sequential and ticket set this flag false, while pay and free set it true.
        MenuGachaResultView.IsNotRetryGacha = false;
        SetNotText( MainMenuConst.GachaType.Single );
    }

    /// <summary>
    /// 連続ガチャの表示
    /// </summary>
    public void ShowSequential( Action _Can, Action _CanNot ) {
        if( MainMenu.HaveUnitNumber >= UserData.UnitCapacityCount ) {
            GlobalDialog.DispGenericDialog_OK(
                TextManager.GetOutGameTextByLabel( "txt_w_PossessionLimit" ),
                TextManager.GetOutGameTextByLabel( "txt_w_UnitLimitOver" )
            );
            return;
        }
        var consumeAmount = 0;
        var usableAmount = 0;
        var discount = false;

        var bIsNot = true;

        usableAmount = MainMenu.Header.gem; // デフォルトだと無料ガチャのため

        // A missing SEQUENTIAL entry leaves the cost at 0 but forces the warning panel through
        // bIsNot.
        if( MainMenu.GachaData.consumes.SEQUENTIAL != null ) {
            consumeAmount = MainMenu.GachaData.consumes.SEQUENTIAL.consume_amount;
            discount = MainMenu.GachaData.consumes.SEQUENTIAL.is_discount;
            bIsNot = false;
        }
        Show( bIsNot, SequentialGacha, consumeAmount, usableAmount, discount, _Can, _CanNot );

        MenuGachaResultView.IsNotRetryGacha = false;
        SetNotText( MainMenuConst.GachaType.Sequential );
    }

    public void ShowPay( Action _Can, Action _CanNot ) {
        if(MainMenu.HaveUnitNumber >= UserData.UnitCapacityCount) {
            GlobalDialog.DispGenericDialog_OK(
                TextManager.GetOutGameTextByLabel("txt_w_PossessionLimit"),
                TextManager.GetOutGameTextByLabel("txt_w_UnitLimitOver")
            );
            return;
        }
        var consumeAmount = 0;      // 消費するルビー
        var usableAmount = 0;       // 使用できるルビー
        var discount = false;       // セール中

        var bIsNot = true;         // 回せないガチャかどうか

        // Only the paid balance counts here, not the header gem total. For example, with 500
        // header gems but a paid_gem of 100, a PAY_SINGLE cost of 300 leads to the warning panel.
        usableAmount = MainMenu.GachaListData.paid_gem; // デフォルトだと無料ガチャのため

        if( MainMenu.GachaData.consumes.PAY_SINGLE != null ) {
            consumeAmount = MainMenu.GachaData.consumes.PAY_SINGLE.consume_amount;
            discount = MainMenu.GachaData.consumes.PAY_SINGLE.is_discount;
            bIsNot = false;
        }
        Show( bIsNot, PayGacha, consumeAmount, usableAmount, discount, _Can, _CanNot );

        MenuGachaResultView.IsNotRetryGacha = true;
        SetNotText( MainMenuConst.GachaType.Pay );

    }

    /// <summary>
    /// 無料ガチャの表示
    /// </summary>
    public void ShowFree( Action _Can, Action _CanNot ) {
        if(MainMenu.HaveUnitNumber >= UserData.UnitCapacityCount) {
            GlobalDialog.DispGenericDialog_OK(
                TextManager.GetOutGameTextByLabel("txt_w_PossessionLimit"),
                TextManager.GetOutGameTextByLabel("txt_w_UnitLimitOver")
            );
            return;
        }
        var consumeAmount = 0;
        var usableAmount = 0;
        var discount = false;

        var bIsNot = true;

        usableAmount = MainMenu.Header.gem; // デフォルトだと無料ガチャのため

        // A DAILY_FREE cost of 0 hides the remaining-count text. With 0 cost, the affordability
        // test passes for any balance of zero or more.
        if( MainMenu.GachaData.consumes.DAILY_FREE != null) {
            consumeAmount = MainMenu.GachaData.consumes.DAILY_FREE.consume_amount;
            discount = MainMenu.GachaData.consumes.DAILY_FREE.is_discount;
            bIsNot = false;
        }
        Show( bIsNot, FreeGacha, consumeAmount, usableAmount, discount, _Can, _CanNot );

        MenuGachaResultView.IsNotRetryGacha = true;
        SetNotText( MainMenuConst.GachaType.Free );
    }

    /// <summary>
    /// チケットガチャの表示
    /// </summary>
    public void ShowTicket( Action _Can, Action _CanNot ) {
        if(MainMenu.HaveUnitNumber >= UserData.UnitCapacityCount) {
            GlobalDialog.DispGenericDialog_OK(
                TextManager.GetOutGameTextByLabel("txt_w_PossessionLimit"),
                TextManager.GetOutGameTextByLabel("txt_w_UnitLimitOver")
            );
            return;
        }
        var consumeAmount = 0;
        var usableAmount = 0;
        var discount = false;

        var bIsNot = true;

        // 所有しているチケットの情報
        var consumeItem = Array.Find( MainMenu.GachaData.consumes.ITEM, _item => _item.item_id == MainMenu.TicketGachaID );
        // ガチャの内容
        var ticketData = LocalMasterDataManager.GetGachaTicket( MainMenu.TicketGachaID );   
        // チケット情報が有るとき
        if( consumeItem != null ) {
            // ガチャの内容を読み込めたとき
            if( ticketData != null ) {
                // The texture arrives through a callback, so the images may update after Show has
                // already opened the dialog. They are visible only when a texture was loaded.
                AssetBundleManager.LoadGachaTicketSprite( ticketData.image_name, _tex => {
                    foreach( var ti in TicketImages ) {
                        ti.gameObject.SetActive( _tex != null );
                        ti.texture = _tex;
                    } 
                } );
            }
            // For tickets, the balance is the usable ticket count from the consume entry, not
            // gems.
            usableAmount = consumeItem.usable_amount;
            consumeAmount = consumeItem.consume_amount;
            discount = consumeItem.is_discount;
            bIsNot = false;
        }

        // A non-null ticketData switches the cost text to ticket wording. This happens even when
        // consumeItem was null, and the text then reads a cost of 0.
        Show( bIsNot, TicketGacha, consumeAmount, usableAmount, discount, _Can, _CanNot, ticketData );

        MenuGachaResultView.IsNotRetryGacha = false;
        SetNotText( MainMenuConst.GachaType.Ticket );
    }

    /// <summary>
    /// ガチャを回せるかどうかの判定と表示
    /// </summary>
    /// <param name="_isNot">回せないガチャかどうか</param>
    /// <param name="_gacha">回すガチャの種類</param>
    /// <param name="_consumeAmount">このガチャに必要なルビー数</param>
    /// <param name="_usableAmount">今持ってるルビー数</param>
    /// <param name="_isDiscount">割引中のガチャかどうか</param>
    /// <param name="_Can">回せるとき時に呼ぶメソッド</param>
    /// <param name="_CanNot">回せないときに呼ぶメソッド</param>
    private void Show( bool _isNot, GachaInfo _gacha, int _consumeAmount, int _usableAmount, bool _isDiscount, 
        Action _Can, Action _CanNot, itemsItem _ticket = null ) {

        // ガチャのタイトルを書き換え
        foreach( var t in GachaTitle ) {
            // Every title text gets the same gacha name from MainMenu.GachaData.
            t.text = MainMenu.GachaData.name;
        }

        // All five panels are hidden first. Only the affordable branch below turns the chosen one
        // back on, so an unaffordable draw shows only the warning panel.
        SingleGacha.View.SetActive( false );
        SequentialGacha.View.SetActive( false );
        PayGacha.View.SetActive( false );
        FreeGacha.View.SetActive( false );
        TicketGacha.View.SetActive( false );

        var consumeAmount = _consumeAmount;    // このガチャに必要なルビー数
        var usableAmount = _usableAmount;      // 今持ってるルビー

        // ガチャの必要ルビー
        if( _gacha.CostGem != null ) {
            if(_ticket != null) {
                // The ticket wording names the ticket and the number of sheets consumed.
                _gacha.CostGem.text = string.Format( "{0}を\n{1}枚消費してガチャをまわします。", _ticket.name, consumeAmount );
            }
            else {
                _gacha.CostGem.text = string.Format( "{0}消費してガチャをまわします。", consumeAmount );
            }
        }

        // もう一回できるかの表示
        if( _gacha.RemainGemCount != null ) {
            // 割引中or無料ガチャの時は非表示
            _gacha.RemainGemCount.gameObject.SetActive( !_isDiscount && consumeAmount != 0 );
            // 値が０の時は、非表示のため処理も行わない
            if( consumeAmount != 0 ) {
                // Integer division floors the count, so 1000 usable with a cost of 300 reads 3.
                _gacha.RemainGemCount.text = string.Format( "<color=#ff0000>あと</color>{0}<color=#ff0000>回利用できます</color>", 
                    usableAmount / consumeAmount );
            }
        }
        // 現在持ってるルビー
        if( _gacha.UserGem != null ) {
            // The balance passes through MainMenuUtility.ParameterCountLimit before display.
            _gacha.UserGem.text = MainMenuUtility.ParameterCountLimit( usableAmount );
        }

        // 回せないガチャの場合はここで止める
        if( consumeAmount > usableAmount || _isNot ) {
            _gacha.View.SetActive( false );
            CanNotView.SetActive( true );
            DispGenericDialog_YesNo( true, ShowStyle.Scale, _CanNot );

        } else {
            _gacha.View.SetActive( true );
            CanNotView.SetActive( false );
            DispGenericDialog_YesNo( true, ShowStyle.Scale, _Can );
        }
    }

    /// <summary>
    /// 回 せ な い テ キ ス ト ー ー ー !
    /// </summary>
    /// <param name="_gachaType">ガチャの種類</param>
    private void SetNotText(MainMenuConst.GachaType _gachaType) {
        // Single and sequential share one warning text. Free matches none of these three, so all
        // three stay hidden for it.
        CanNotNormalText.SetActive( _gachaType == MainMenuConst.GachaType.Single || _gachaType == MainMenuConst.GachaType.Sequential );
        CanNotPayText.SetActive( _gachaType == MainMenuConst.GachaType.Pay );
        CanNotTicketText.SetActive( _gachaType == MainMenuConst.GachaType.Ticket );
    }

}
