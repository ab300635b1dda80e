/*
 * Drives one row of an item list for two product kinds, supplements and dice. InitBoost or
 * InitSugoroku fills the texts from local master data, picks one of three button states and starts
 * an async icon load. The ButtonFlg setter toggles every state-dependent object: it hides them
 * all, then enables the set for the new state. While the row is Used, Update rewrites the
 * remaining-time label every frame from the shared header buff. The tap handlers copy the stored
 * product into static MenuItemPopup fields, which the confirmation popups then read.
 */
using UnityEngine;
using FFOAPI;

public class MenuItemScrollItem : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text _Name;
    public string Name
    {
        get
        {
            return _Name.text;
        }
        set
        {
            _Name.text = value;
        }
    }

    [SerializeField]
    private UnityEngine.UI.Text _Count;
    public string Count
    {
        get
        {
            return _Count.text;
        }
        set
        {
            _Count.text = value;
        }
    }

    [SerializeField]
    private UnityEngine.UI.Text _Text;
    public string Text
    {
        get
        {
            return _Text.text;
        }
        set
        {
            _Text.text = value;
        }
    }

    [SerializeField]
    private UnityEngine.UI.Text _Limit;
    public string Limit
    {
        get
        {
            return _Limit.text;
        }
        set
        {
            _Limit.text = value;
        }
    }

    [SerializeField]
    private UnityEngine.UI.RawImage Icon;

    [SerializeField]
    private GameObject UsedFrame;

    [SerializeField]
    private GameObject Used;
    [SerializeField]
    private GameObject UseButton;
    [SerializeField]
    private GameObject BuyButton;
    [SerializeField]
    private UnityEngine.UI.Text LestTime;
    [SerializeField]
    private UnityEngine.UI.Text PurchaseCostNum;
    [SerializeField]
    private GameObject PurchaseParent;
    
    /// <summary>
    /// Only the field that matches the Init method called is set; the other stays null, and the
    /// popups use that null test to tell the item kind.
    /// </summary>
    private ProductSupplement SupplementData;
    private ProductDice DiceData;

    public enum ItemButton
    {
        Used = 0,
        UseButton = 1,
        BuyButton = 2,
    }
    
    private ItemButton _ButtonFlg;
    public ItemButton ButtonFlg
    {
        get
        {
            return _ButtonFlg;
        }
        set
        {
            // Resets every state-dependent object, the remaining-time label included, so nothing
            // from the previous state shows. A caller that wants the label must enable it after
            // setting the state, as InitBoost does.
            Used.SetActive(false);
            UseButton.SetActive(false);
            BuyButton.SetActive(false);
            UsedFrame.SetActive(false);
            LestTime.gameObject.SetActive(false);
            PurchaseParent.gameObject.SetActive(false);
            _ButtonFlg = value;

            switch(value)
            {
                case ItemButton.Used:
                    Used.SetActive(true);
                    UsedFrame.SetActive(true);
                    break;
                case ItemButton.UseButton:
                    UseButton.SetActive(true);
                    break;
                case ItemButton.BuyButton:
                    BuyButton.SetActive(true);
                    PurchaseParent.SetActive(true);
                    break;
            }
        }
    }
    /// <summary>
    /// Set on the first frame by Start; until then Update returns at once.
    /// </summary>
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

        if (ButtonFlg == ItemButton.Used)
        {
            // Refreshed every frame rather than once, so the shown time follows the header buff as
            // it changes.
            LestTime.text = TimeConvert(MainMenuCommonManager.GetHeader.ItemBuff.LestTime);
        }
    }

    public void InitBoost(ProductSupplement _item)
    {
        SupplementData = _item;

        var db = LocalMasterDataManager.GetSupplements(_item.id);
        Name = db.name;
        Text = db.description;
        PurchaseCostNum.text = string.Format("{0}", db.price);
        Count = GetCountText(_item.user_count);
        // Used takes priority over the count: an active boost with a matching id shows Used even
        // at zero. Otherwise a count of zero or below offers buying, and any positive count offers
        // use.
        if (MainMenu.Header.item_boost != null && MainMenu.Header.item_boost.supplement_id == _item.id)
        {
            ButtonFlg = ItemButton.Used;
            // Needed after the state assignment because the ButtonFlg setter has just hidden the
            // label.
            LestTime.gameObject.SetActive(true);
        }
        else if (_item.user_count <= 0)
        {
            ButtonFlg = ItemButton.BuyButton;
        }
        else
        {
            ButtonFlg = ItemButton.UseButton;
        }

        // The icon stays hidden until the load callback runs, and it becomes visible here only
        // when a texture came back.
        Icon.gameObject.SetActive(false);
        AssetBundleManager.LoadBoostItemSprite(_item.id, _r =>
        {
            Icon.texture = _r;
            Icon.gameObject.SetActive(_r != null);
        });
    }
    public void InitSugoroku(ProductDice _item)
    {
        DiceData = _item;

        var db = LocalMasterDataManager.GetDice(_item.id);
        Name = db.name;
        Text = db.description;
        // Unlike InitBoost, the price shown here comes from the product record, not from the
        // master data entry.
        PurchaseCostNum.text = string.Format("{0}", _item.price);
        Count = GetCountText(_item.user_count);
        // Dice rows compare against the header's die_id and never enable the remaining-time label,
        // though Update still refreshes its text while Used.
        if (MainMenu.Header.die_id == _item.id)
        {
            ButtonFlg = ItemButton.Used;
        }
        else if (_item.user_count <= 0)
        {
            ButtonFlg = ItemButton.BuyButton;
        }
        else
        {
            ButtonFlg = ItemButton.UseButton;
        }

        Icon.gameObject.SetActive(false);
        AssetBundleManager.LoadDiceItemSprite(_item.id, _r =>
        {
            Icon.texture = _r;
            Icon.gameObject.SetActive(true);
        });
    }

    private string GetCountText(int _count)
    {
        return MainMenuUtility.HaveCountLimit(_count);
    }

    private string TimeConvert(float min)
    {
        // Integer division and remainder split the truncated value: 125.7 becomes 125, which gives
        // 2 and 5 and is formatted as "2:05", the remainder padded to two digits.
        var time = ((int)min / 60) + ":" + ((int)min % 60).ToString("D2");
        var text = TextManager.InsertValueOutLabel("txt_w_LestTime", time);
        return text;
    }

    public void OnTapUse()
    {
        // Both fields are overwritten so no value from an earlier row lingers; the popups check
        // DiceData first, so a leftover dice value would take precedence.
        MenuItemPopup.SupplementData = SupplementData;
        MenuItemPopup.DiceData = DiceData;
        MenuPopupManager.ShowItemUseConfimationPopup();
    }

    public void OnTapBuy()
    {
        MenuItemPopup.SupplementData = SupplementData;
        MenuItemPopup.DiceData = DiceData;
        MenuPopupManager.ShowItemBuyConfimationPopup();
    }
}
