/*
 * Asks the user to confirm buying the item selected in MenuItemPopup's static DiceData or
 * SupplementData. On Yes it checks the header's gems against the price and sends the purchase
 * request. ShowFlag is set only once the dialog has finished showing, and BuyFlag once Yes is
 * accepted. Together they make the popup ignore taps that come before the dialog is up, and
 * repeated taps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MenuItemBuyConfirmationPopup : PopUpBase
{
	[SerializeField]
	private Text Text;

	private bool ShowFlag = false;
	private bool BuyFlag = false;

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

	/// <summary>ポップアップを表示する.</summary>
	public void Show()
	{
		// Dice takes priority for the message when both selections are set.
		if( MenuItemPopup.DiceData != null )
		{
			
			var item = LocalMasterDataManager.GetDice(MenuItemPopup.DiceData.id);
			Text.text = TextManager.InsertValueOutLabel( "txt_w_ItemBuyConfirm", item.name );
		}
		else if( MenuItemPopup.SupplementData != null )
		{
			var item = LocalMasterDataManager.GetSupplements(MenuItemPopup.SupplementData.id);
			Text.text = TextManager.InsertValueOutLabel( "txt_w_ItemBuyConfirm", item.name );
		}

		ShowFlag = false;
		BuyFlag = false;

		DispGenericDialog_YesNo( true, ShowStyle.Scale );
	}
	protected override void DialogShow()
	{
		ShowFlag = true;
	}

	public void OnTapYes()
	{
		if( !ShowFlag || BuyFlag ) return;

		BuyFlag = true;

		LoadingAnimetion.Start( string.Empty, false );
		// The purchase steps run inside the login-check callback, and only when it passes false.
		NORVIRIX.CoroutineManager.StartCR( MainMenu.CheckLogin(
		( _r ) =>
		{
			if( !_r )
			{

				if( MenuItemPopup.SupplementData != null )
				{
					// Compared with the header's gem count: 50 gems against a price of 80 opens
					// the shortage popup and sends no request.
					if( MainMenu.Header.gem < MenuItemPopup.SupplementData.price )
					{
						LoadingAnimetion.End();
						MenuPopupManager.ShowItemGemShortagePopup();
						return;
					}

					HttpLitJsonRequest.ItemPurchaseSupplement( MenuItemPopup.SupplementData.id,
					( FFOAPI.ItemPurchaseSupplementReturn _ret ) =>
					{
						// Makes the item list refetch its products when it is redisplayed.
						MenuItemPopup.RedisplayFlg = true;
						LoadingAnimetion.End();

						MainMenuCommonManager.AceessHeader( _ret.header );
						MenuPopupManager.ShowItemBuyResultPopup();
						OnTapGenericDialogYesButton();
					} );
				}
				else if( MenuItemPopup.DiceData != null )
				{
					if( MainMenu.Header.gem < MenuItemPopup.DiceData.price )
					{
						LoadingAnimetion.End();
						MenuPopupManager.ShowItemGemShortagePopup();
						// Closes this dialog and clears both flags, so it can be opened and used
						// again.
						OnTapGenericDialogYesButton();
						ShowFlag = false;
						BuyFlag = false;
						return;
					}

					HttpLitJsonRequest.ItemPurchaseDice( MenuItemPopup.DiceData.id,
					( FFOAPI.ItemPurchaseDieReturn _ret ) =>
					{
						MenuItemPopup.RedisplayFlg = true;
						LoadingAnimetion.End();

						MainMenuCommonManager.AceessHeader( _ret.header );
						MenuPopupManager.ShowItemBuyResultPopup();
						OnTapGenericDialogYesButton();
					} );
				}
				else
				{
					LoadingAnimetion.End();
				}
			}
		} ) );
	}
}
