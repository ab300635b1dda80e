/*
 * Shows an OK dialog naming the item just used, taking its id from the static MenuItemPopup fields
 * and its name from local master data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuItemUseResultPopup : PopUpBase
{
    [SerializeField]
    private Text Text;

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
        // Dice data takes precedence, as in the confirmation popup. If neither field is set, the
        // text keeps its previous value but the dialog still opens.
        if (MenuItemPopup.DiceData != null)
        {
            var db = LocalMasterDataManager.GetDice(MenuItemPopup.DiceData.id);
            Text.text = db.name + TextManager.GetOutGameTextByLabel("txt_w_Used");
        }
        else if (MenuItemPopup.SupplementData != null)
        {
            var db = LocalMasterDataManager.GetSupplements(MenuItemPopup.SupplementData.id);
            Text.text = db.name + TextManager.GetOutGameTextByLabel("txt_w_Used");
        }
        DispGenericDialog_OK(true);
    }
}
