/*
 * Asks the player to confirm using the item picked in a list row, reading that item from static
 * MenuItemPopup fields. Show chooses the message, resets the guards and opens a yes/no dialog.
 * OnTapYes runs a login check, then the matching use request; its response updates the header,
 * closes this dialog and opens the use-result popup. Two flags keep the request from being sent
 * before the dialog is shown or more than once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuItemUseConfirmationPopup : PopUpBase
{
    [SerializeField]
    private Text Text;

    /// <summary>
    /// UseFlag blocks repeat taps once a request has started; ShowFlag is set only by the
    /// DialogShow override and stays false until then.
    /// </summary>
    private bool UseFlag;
    private bool ShowFlag;
    private bool isInitialized;

    private System.Collections.IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;
        yield break;
    }

    private void Update()
    {
        if (!isInitialized)
        {
            return;
        }
    }

    public void Show()
    {
        // Dice are checked before supplements. When a dice or boost is already active, the message
        // uses the cancel-confirmation label and names that active item instead of the selected
        // one.
        if (MenuItemPopup.DiceData != null)
        {
            if (MainMenu.Header.die_id != 0)
            {
                var db = LocalMasterDataManager.GetDice(MainMenu.Header.die_id);
                Text.text = TextManager.InsertValueOutLabel("txt_w_ItemCancelConfirmation", db.name);
            }
            else
            {
                var db = LocalMasterDataManager.GetDice(MenuItemPopup.DiceData.id);
                Text.text = TextManager.InsertValueOutLabel("txt_w_ItemUseConfirm", db.name);
            }
        }
        else if (MenuItemPopup.SupplementData != null)
        {
            if (MainMenu.Header.item_boost != null)
            {
                var db = LocalMasterDataManager.GetSupplements(MainMenu.Header.item_boost.supplement_id);
                Text.text = TextManager.InsertValueOutLabel("txt_w_ItemCancelConfirmation", db.name);
            }
            else
            {
                var db = LocalMasterDataManager.GetSupplements(MenuItemPopup.SupplementData.id);
                Text.text = TextManager.InsertValueOutLabel("txt_w_ItemUseConfirm", db.name);
            }
        }

        // Reset before opening, so taps on the new dialog are ignored until DialogShow runs.
        ShowFlag = false;
        UseFlag = false;
        DispGenericDialog_YesNo(true);
    }

    protected override void DialogShow()
    {
        ShowFlag = true;
    }

    public void OnTapYes()
    {
        if (UseFlag || !ShowFlag)
        {
            return;
        }

        UseFlag = true;
        LoadingAnimetion.Start();
        // Only a false result from CheckLogin goes on to a request; for true the callback does
        // nothing.
        NORVIRIX.CoroutineManager.StartCR(MainMenu.CheckLogin(_r => {
            if (!_r)
            {
                if (MenuItemPopup.SupplementData != null)
                {
                    HttpLitJsonRequest.ItemUsedSupplement(MenuItemPopup.SupplementData.id, _ret =>
                    {
                        // Marks the item list for redisplay and applies the returned header before
                        // the result popup opens, so the shared header matches the server.
                        MenuItemPopup.RedisplayFlg = true;
                        LoadingAnimetion.End();
                        MainMenuCommonManager.AceessHeader(_ret.header);
                        OnTapGenericDialogYesButton();
                        MenuPopupManager.ShowItemUseResultPopup();
                    });
                }
                else if (MenuItemPopup.DiceData != null)
                {
                    Debug.Log("アイテム使用");
                    HttpLitJsonRequest.ItemUsedDice(MenuItemPopup.DiceData.id, _ret =>
                    {
                        MenuItemPopup.RedisplayFlg = true;
                        LoadingAnimetion.End();
                        MainMenuCommonManager.AceessHeader(_ret.header);
                        // The dice path also records the used dice id in a shared static before
                        // closing this dialog.
                        MenuSugorokuConst.UseDiceItemId = MenuItemPopup.DiceData.id;
                        OnTapGenericDialogYesButton();
                        MenuPopupManager.ShowItemUseResultPopup();
                    });
                }
                else
                {
                    // Neither item is set, so only the loading animation stops; UseFlag stays
                    // true.
                    LoadingAnimetion.End();
                }
            }
        }));
    }

    private System.Collections.IEnumerator NextShowPopup()
    {
        OnTapGenericDialogYesButton();
        yield return new WaitForSeconds(0.5f);
        MenuPopupManager.ShowItemUseResultPopup();
        OnTapGenericDialogYesButton();
        LoadingAnimetion.End();
    }
}
