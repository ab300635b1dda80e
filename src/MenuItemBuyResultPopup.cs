/*
 * Tells the user the selected item was bought and offers to use it now. On Yes, it either sends a
 * use request or hands off to the use-confirmation popup. The hand-off happens when the header
 * already has an item_boost (for a supplement) or a nonzero die_id (for dice). Like the buy
 * confirmation, it reads the selection from MenuItemPopup's static fields. It uses ShowFlag and
 * BuyFlag to ignore taps before the dialog is shown and after the first accepted one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MenuItemBuyResultPopup : PopUpBase
{
    [SerializeField]
    private Text Text;

    private bool BuyFlag = false;

    private bool ShowFlag = false;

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
        if (!isInitialized)
            return;
    }

    public void Show()
    {
        if (MenuItemPopup.DiceData != null)
        {
            var item = LocalMasterDataManager.GetDice(MenuItemPopup.DiceData.id);
            this.Text.text = item.name + TextManager.GetOutGameTextByLabel("txt_w_BuyAndUse");
        }
        else if (MenuItemPopup.SupplementData != null)
        {
            var item = LocalMasterDataManager.GetSupplements(MenuItemPopup.SupplementData.id);
            this.Text.text = item.name + TextManager.GetOutGameTextByLabel("txt_w_BuyAndUse");
        }

        ShowFlag = false;
        BuyFlag = false;

        DispGenericDialog_YesNo(true, ShowStyle.Scale);
    }
    protected override void DialogShow()
    {
        ShowFlag = true;
    }

    public void OnTapYes()
    {
        if (BuyFlag || !ShowFlag) return;

        BuyFlag = true;

        if (MenuItemPopup.SupplementData != null)
        {
            // A non-null item_boost sends the user to the confirmation popup instead of using the
            // supplement right away.
            if (MainMenu.Header.item_boost != null)
            {
                OnTapGenericDialogYesButton();

                MenuPopupManager.ShowItemUseConfimationPopup();
            }
            else
            {
                LoadingAnimetion.Start(string.Empty, false);
                HttpLitJsonRequest.ItemUsedSupplement(MenuItemPopup.SupplementData.id,
                ( FFOAPI.ItemUseSupplementReturn _ret ) =>
                {
                    MenuItemPopup.RedisplayFlg = true;
                    LoadingAnimetion.End();

                    MainMenuCommonManager.AceessHeader( _ret.header );
                    // RedisplayFlg makes the item list refetch when it is redisplayed, and the
                    // returned header is applied before the result popup opens.
                    OnTapGenericDialogYesButton();
                    MenuPopupManager.ShowItemUseResultPopup();
                } );
            }
        }
        else if (MenuItemPopup.DiceData != null)
        {
            // Only a die_id of 0 uses the dice at once; any other value goes through the
            // confirmation popup.
            if (MainMenu.Header.die_id != 0)
            {
                OnTapGenericDialogYesButton();
                MenuPopupManager.ShowItemUseConfimationPopup();
            }
            else
            {
                LoadingAnimetion.Start(string.Empty, false);
                HttpLitJsonRequest.ItemUsedDice(MenuItemPopup.DiceData.id,
                ( FFOAPI.ItemUseDieReturn _ret ) =>
                {
                    MenuItemPopup.RedisplayFlg = true;
                    LoadingAnimetion.End();

                    MainMenuCommonManager.AceessHeader( _ret.header );
                    // Read from the static selection inside the response callback, so DiceData
                    // must still hold the same item when the response arrives.
                    MenuSugorokuConst.UseDiceItemId = MenuItemPopup.DiceData.id;
                    OnTapGenericDialogYesButton();
                    MenuPopupManager.ShowItemUseResultPopup();
                } );
            }
        }
    }


    /// <summary>
    /// Closes this dialog, waits half a second, opens the use-confirmation popup, then calls the
    /// Yes close handler again.
    /// </summary>
    private IEnumerator ShowItemUse()
    {
        OnTapGenericDialogYesButton();

        yield return new WaitForSeconds(0.5f);

        MenuPopupManager.ShowItemUseConfimationPopup();

        OnTapGenericDialogYesButton();
    }
}
