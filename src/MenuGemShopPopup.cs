/*
 * Shows the gem shop as a scrollable list built from FFOPurchaseUtility.CrystalDataList. If the
 * user has no birthday data, the age-entry popup opens instead. Each row gets OnTapGemItem as its
 * purchase-end callback, so every purchase result goes from the row to this popup and, on success,
 * on to the caller's optional callback. That caller callback is kept only until the first
 * successful purchase or until the dialog's close action clears it. Scrolling is off while the
 * dialog opens, and DialogShow turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MenuGemShopPopup : PopUpBase
{
	[SerializeField] private ScrollRect ScrollRect;
	[SerializeField] private SortList SortList;
	[SerializeField] private GameObject BaseItem;

	/// <summary>オファーメインのスクロールアイテムリスト.</summary>
	private List<MenuGemShopScrollItem> ItemList = new List<MenuGemShopScrollItem>();


    /// <summary>
    /// Caller's callback from Show; it is cleared after one successful purchase and by the dialog's
    /// close action.
    /// </summary>
    private System.Action< FFOPurchaseUtility.PurchaseEndState, MenuGemShopScrollItem, FFOAPI.UserGemsReturn > PurchaseEndCallBack;

	/// <summary>初期化済みか.</summary>
	private bool isInitialized = false;

	// Use this for initialization
	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if( !isInitialized )
			return;
	}

    public void Show(System.Action<FFOPurchaseUtility.PurchaseEndState, MenuGemShopScrollItem, FFOAPI.UserGemsReturn> _purchaseEndCallBack = null)
	{
        if (FFOPurchaseUtility.NotHaveBirthdayData)
        {
            MenuPopupManager.ShowUserAgeEntryPopup();
        }
        else
        {
		ScrollRect.enabled = false;
		DispGenericDialog_Close( true, ShowStyle.Scale,
			() => {
                PurchaseEndCallBack = null;
			} );

		CreateGemList();
        }

        // Stored after the branch, so it is also kept when the age-entry popup was shown instead
        // of the shop.
        if (_purchaseEndCallBack != null) PurchaseEndCallBack = _purchaseEndCallBack;
	}

	protected override void DialogShow()
	{
		ScrollRect.enabled = true;
	}

	private void CreateGemList()
	{
		// Destroys the rows from a previous Show, so reopening the shop does not duplicate
		// entries.
		ClearList();

		foreach( var ret in FFOPurchaseUtility.CrystalDataList )
		{
			var obj = Instantiate<GameObject>( BaseItem );
			var objTrans = obj.transform;
			objTrans.SetParent( ScrollRect.content, false );
			objTrans.localPosition = Vector3.zero;
			objTrans.localScale = Vector3.one;
			objTrans.localRotation = Quaternion.identity;

			var item = obj.GetComponent<MenuGemShopScrollItem>();
            item.Init( ret, OnTapGemItem );
			ItemList.Add( item );
		}

		SortList.UpdateScrollSize();
		SortList.Reposition();
	}
	private void ClearList()
	{
		foreach( var item in ItemList )
		{
			// Deactivated first because Destroy only takes effect at the end of the frame.
			item.gameObject.SetActive( false );
			Destroy( item.gameObject );
		}
		ItemList.Clear();
	}


    /// <summary> クリスタルを押したときの処理 </summary>
    private void OnTapGemItem(FFOPurchaseUtility.PurchaseEndState _purchaseState, MenuGemShopScrollItem _item, FFOAPI.UserGemsReturn _ret)
    {
        //購入に成功したら最終処理をして終了
        if( _purchaseState == FFOPurchaseUtility.PurchaseEndState.SUCCESS)
        {
            // Forwarded and then cleared, so later purchases in the same opening of the shop do
            // not reach the caller again.
            if (PurchaseEndCallBack != null) PurchaseEndCallBack(_purchaseState, _item, _ret);

            PurchaseEndCallBack = null;

            // The message is built from the row's name and count: a row named X with count 120
            // gives X(120個) followed by the purchased text. Pressing OK also closes the shop.
            GlobalDialog.DispGenericDialog_OK(TextManager.GetOutGameTextByLabel("wrd_b_Buy"), _item.Name + "(" + _item.Count + "個)\n"
            + "を購入しました。", false,
            () => {
                OnTapGenericDialogCloseButton();
            });
        }
        //もう購入できない場合はポップアップを提示する
        else if (_purchaseState == FFOPurchaseUtility.PurchaseEndState.LIMITOVER)
        {
            MenuPopupManager.ShowPaymentOverPopup();
        }
        //購入に失敗したので終了
        else if (_purchaseState == FFOPurchaseUtility.PurchaseEndState.FAILED)
        {
            // The shop stays open after a failure, because the OK action does nothing.
            GlobalDialog.DispGenericDialog_OK(TextManager.GetOutGameTextByLabel("wrd_b_Buy"), _item.Name + "(" + _item.Count + "個)\n"
            + "の購入に失敗しました。", false,
            () => {
            });
        }
    }

    /// <summary> 支払いについての案内ボタンを押したときの処理 </summary>
    public void OnTapShowPaymentInfo()
    {
        MenuPopupManager.ShowPaymentPopup();
    }

    /// <summary> 資金決済法に関する表記ボタンを押したときの処理 </summary>
    public void OnTapShowFundSettlemen()
    {
        MenuPopupManager.ShowFundSettlemenPopup();
    }
}
