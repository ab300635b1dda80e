/*
 * Opens one detail popup for a map or for a single kind of reward item, choosing between a map
 * layout and an item layout through SetView. Each Show method fills the name and count, shows the
 * count row only for a positive count, sets the icon, and then opens the dialog through the base
 * class with a scale animation and OnTapClose as the close handler. Map, die and supplement
 * lookups that return null end the call before anything is shown. Icons come either as sprites
 * from MenuIconManager or as textures loaded through AssetBundleManager callbacks. SetItemSprite
 * and SetItemTexture keep just one of the two image components active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューのアイテム詳細ポップアップ
/// </summary>
public class MenuItemDetailPopup : PopUpBase
{
    [SerializeField] private GameObject MapView;
    [SerializeField] private Text MapName;
    [SerializeField] private GameObject MapCountView;
    [SerializeField] private Text MapCountText;
    [SerializeField] private RawImage MapRawImage;

    [SerializeField] private GameObject ItemView;
    [SerializeField] private Text ItemTitle;
    [SerializeField] private Text ItemName;
    [SerializeField] private GameObject ItemCountView;
    [SerializeField] private Text ItemCountText;
    [SerializeField] private Image ItemImage;
    [SerializeField] private RawImage ItemRawImage;


    #region 表示処理

    public void ShowMap(int _mapId, int _count)
    {
        var map_master = LocalMasterDataManager.GetMap(_mapId);
        if(map_master == null)
        {
            return;
        }

        this.SetView(true);

        MapName.text = map_master.name;
        // A count of 0 or less hides the count row but the text is still written.
        MapCountView.SetActive(_count > 0);
        MapCountText.text = _count.ToString();

        // The map image stays hidden until the load callback delivers its texture.
        this.MapRawImage.gameObject.SetActive(false);
        AssetBundleManager.LoadMapQuestIcon(map_master.image_name, (_tex) => 
        {
            this.MapRawImage.gameObject.SetActive(true);
            MapRawImage.texture = _tex;
        });
        base.DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, this.OnTapClose);
    }

    public void ShowGil(int _count)
    {
        this.SetView(false);

        // Currency entries use fixed names instead of master data.
        this.ItemName.text = "ギル";
        this.ItemCountView.SetActive(_count > 0);
        this.ItemCountText.text = _count.ToString();
        this.SetItemSprite(MenuIconManager.GetGil());

        base.DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, this.OnTapClose);
    }

    public void ShowMana(int _count)
    {
        this.SetView(false);

        this.ItemName.text = "オーブ";
        this.ItemCountView.SetActive(_count > 0);
        this.ItemCountText.text = _count.ToString();
        this.SetItemSprite(MenuIconManager.GetMana());

        base.DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, this.OnTapClose);
    }

    public void ShowGem(int _count)
    {
        this.SetView(false);

        this.ItemCountView.SetActive(_count > 0);
        this.ItemCountText.text = _count.ToString();
        this.SetItemSprite(MenuIconManager.GetGem());

        ItemName.text = "クリスタル";

        base.DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, this.OnTapClose);
    }

    public void ShowSoul(int _soulId, int _count)
    {
        this.SetView(false);

        this.ItemCountView.SetActive(_count > 0);
        this.ItemCountText.text = _count.ToString();
        this.SetItemSprite(MenuIconManager.GetSoulItemIcon(_soulId));

        // The name is only written when the soul record is found; otherwise text from an earlier
        // show stays.
        var soul = LocalMasterDataManager.GetSoul(_soulId);
        if (soul != null)
        {
            ItemName.text = soul.name + MainMenuConst.GetSoulSizeKind(soul);
        }

        base.DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, this.OnTapClose);
    }

    public void ShowDie(int _itemId, int _count)
    {
        var die = LocalMasterDataManager.GetDice(_itemId);
        if(die == null)
        {
            return;
        }

        this.SetView(false);

        this.ItemName.text = die.name;
        this.ItemCountView.SetActive(_count > 0);
        this.ItemCountText.text = _count.ToString();

        // Both image components are hidden while the die texture loads, so an icon from an earlier
        // show does not linger.
        this.SetNoneItem();
        AssetBundleManager.LoadDiceItemSprite(die.id, (_tex)=>
        {
            SetItemTexture(_tex);
        });

        base.DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, this.OnTapClose);
    }

    public void ShowSupplement(int _itemId, int _count)
    {
        var boost = LocalMasterDataManager.GetSupplements(_itemId);
        if (boost == null)
        {
            return;
        }

        this.SetView(false);

        this.ItemName.text = boost.name;
        this.ItemCountView.SetActive(_count > 0);
        this.ItemCountText.text = _count.ToString();

        // Same hide-then-load order as ShowDie.
        this.SetNoneItem();

        AssetBundleManager.LoadBoostItemSprite(boost.id, (_tex) =>
        {
            this.SetItemTexture(_tex);
        });

        base.DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, this.OnTapClose);
    }



    /// <summary>
    /// True shows the map layout and hides the item layout; false does the reverse.
    /// </summary>
    private void SetView(bool _isMap)
    {
        MapView.SetActive(_isMap);
        ItemView.SetActive(!_isMap);
    }

    private void SetNoneItem()
    {
        this.ItemImage.gameObject.SetActive(false);
        this.ItemRawImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Textures go to the RawImage; the sprite Image is hidden so only one icon is visible.
    /// </summary>
    private void SetItemTexture(Texture2D _tex)
    {
        this.ItemImage.gameObject.SetActive(false);
        this.ItemRawImage.gameObject.SetActive(true);
        this.ItemRawImage.texture = _tex;
    }

    private void SetItemSprite(Sprite _sprite)
    {
        this.ItemRawImage.gameObject.SetActive(false);
        this.ItemImage.gameObject.SetActive(true);
        this.ItemImage.sprite = _sprite;
    }
    #endregion



    /// <summary>
    /// ポップ内の閉じるボタンを押したときに実行される
    /// </summary>
    private void OnTapClose()
    {

    }
}
