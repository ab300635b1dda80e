/*
 * Builds one menu icon cell. The base's setters show, hide and resize child UI parts, and derived
 * classes supply the data through SetSprite, SetSize and the sort and filter overrides. A
 * thumbnail is loaded asynchronously by path, and its overlays (type icon, mysterious count,
 * rarity number) are revealed only once the load callback runs. Enabled state and filter blackout
 * share one tint path, UpdateDisable, so either one can grey the icon out. Favorite display
 * depends on two flags together, and it can also disable the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonMenuBase : MonoBehaviour, IMenuSortEntryBase
{
    public enum IconSize
    {
        Small,
        Medium,
        Large
    }
    #region const
    protected const float RARITYICON_HEIGHT_S_SIZE = 23f;
    protected const float RARITYICON_HEIGHT_M_SIZE = 28f;
    protected const float RARITYICON_HEIGHT_L_SIZE = 43f;
    protected const float TOUCH_TIME = 0.7f;
    #endregion
    #region public
    // ブランクアイコン
    [SerializeField]
    protected Image BlankIcon;
    // アイコン
    [SerializeField]
    protected RawImage Icon;
    [SerializeField]
    protected Image BackImage;
    [SerializeField]
    protected Image Frame;
    [SerializeField]
    protected Image MysteriousCountIcon;
    [SerializeField]
    protected CommonButton Button;

    /// <summary>
    /// Pixel sizes for the whole cell and its icon layers; SetSize picks one set per IconSize.
    /// </summary>
    protected readonly Vector2 ICON_L_SIZE = new Vector2(180f, 180f);
    protected readonly Vector2 ICON_M_SIZE = new Vector2(120f, 120f);
    protected readonly Vector2 ICON_S_SIZE = new Vector2(96f, 96f);
    /// <summary>
    /// Tint for an inactive or filtered-out cell: half-brightness grey with full alpha (Color's
    /// three-argument constructor defaults alpha to 1).
    /// </summary>
    protected readonly Color DISABLE_COLOR = new Color(0.5f, 0.5f, 0.5f);
    /// <summary>
    /// Anchored positions and sizes for overlay images in the small and medium layouts; the large
    /// layout in SetSize does not touch overlays.
    /// </summary>
    protected readonly Vector2 RARITY_NUM_S_OFFSETED_POS = new Vector2(29, -35);
    protected readonly Vector2 RARITY_NUM_S_OFFSETED_SIZE = new Vector2(23, 23);
    protected readonly Vector2 RARITY_NUM_M_OFFSETED_POS = new Vector2(35, -42);
    protected readonly Vector2 RARITY_NUM_M_OFFSETED_SIZE = new Vector3(28, 27);
    protected readonly Vector2 MYSTERIOUS_NUM_S_OFFSETED_POS = new Vector2(-5, 40);
    protected readonly Vector2 MYSTERIOUS_NUM_S_OFFSETED_SIZE = new Vector3(41, 30);
    protected readonly Vector2 MYSTERIOUS_NUM_M_OFFSETED_POS = new Vector2(-11, 45);
    protected readonly Vector2 MYSTERIOUS_NUM_M_OFFSETED_SIZE = new Vector3(41, 30);
    protected readonly Vector2 FAVORITE_S_OFFSETED_POS = new Vector2(0, 0);
    protected readonly Vector2 FAVORITE_S_OFFSETED_SIZE = new Vector2(24, 24);
    protected readonly Vector2 FAVORITE_M_OFFSETED_POS = new Vector2(0, 0);
    protected readonly Vector2 FAVORITE_M_OFFSETED_SIZE = new Vector2(30, 30);
    protected readonly Vector2 TYPE_ICON_S_OFFSETED_POS = new Vector2(-49, 49);
    protected readonly Vector2 TYPE_ICON_S_OFFSETED_SIZE = new Vector2(40, 40);
    protected readonly Vector2 TYPE_ICON_M_OFFSETED_POS = new Vector2(-61, 61);
    protected readonly Vector2 TYPE_ICON_M_OFFSETED_SIZE = new Vector2(40, 40);
    #endregion

    public CommonButton GetButton
    {
        get
        {
            return Button;
        }
    }

    // ソート結果の表示非表示
    public bool ShowSortResult
    {
        get
        {
            // Reads and writes the active state of the SortResult object, so SortResult must be
            // assigned in the inspector or this throws.
            return SortResult.activeSelf;
        }
        set
        {
            SortResult.SetActive(value);
        }
    }

    // タイプのアイコン
    [SerializeField]
    protected Image _TypeIcon;
    public Image TypeIcon
    {
        get
        {
            return _TypeIcon;
        }
        // Assigning a non-null image stores it and activates its GameObject; assigning null only
        // clears the reference and leaves the old image's visibility as it was.
        set
        {
            _TypeIcon = value;
            if (_TypeIcon != null)
            {
                _TypeIcon.gameObject.SetActive(value != null);
            }
        }
    }

    #region RarityIcon
    [SerializeField]
    protected GameObject RarityParentObj;
    [SerializeField]
    protected RarityIcon RarityIcon;
    [SerializeField]
    protected Image RarityNum;
    [SerializeField]
    private RectTransform ViewParent;
    /// <summary>
    /// Toggles the whole rarity group through its parent object rather than the individual rarity
    /// parts.
    /// </summary>
    public bool ShowRarity
    {
        get
        {
            return this.RarityParentObj.activeSelf;
        }
        set
        {
            this.RarityParentObj.SetActive(value);
        }
    }
    #endregion


    #region public
    // 操作可能か
    public bool IsEnable
    {
        get
        {
            return Button.IsActive;
        }
        // Writes the button's active flag, then re-tints through UpdateDisable, so the color
        // always reflects both this flag and BlackOut.
        set
        {
            Button.IsActive = value;
            UpdateDisable();
        }
    }

    protected bool _BlackOut = false;
    public bool BlackOut
    {
        get
        {
            return _BlackOut;
        }
        // Filtering reaches this through SetFilter; a blacked-out cell is tinted grey but its
        // button stays active.
        set
        {
            _BlackOut = value;
            UpdateDisable();
        }
    }

    // 操作受付に設定する
    protected bool _TouchPermit = true;
    public bool IsTouchPermit
    {
        get
        {
            return _TouchPermit;
        }
        // Only the stored flag and the button's sound are switched; this does not change IsEnable
        // or the tint.
        set
        {
            _TouchPermit = value;
            Button.IsSound = value;
        }
    }


    // お気に入りマーク
    [SerializeField]
    protected Image FavoriteIcon;
    bool _IsFavorite;
    public bool IsFavorite
    {
        get
        {
            return _IsFavorite;
        }
        // SetFavorite runs before _IsFavorite is updated, so an override reading IsFavorite still
        // sees the previous value. The mark is shown only when both ShowFavorite and IsFavorite
        // are true. With IsTouchForFavo set, marking a favorite disables the button (and greys
        // it); unmarking re-enables it.
        set
        {
            SetFavorite(value);
            _IsFavorite = value;
            if (FavoriteIcon != null)
            {
                FavoriteIcon.gameObject.SetActive(_ShowFavorite && _IsFavorite);
            }
            if (this._IsTouchForFavo)
            {
                this.IsEnable = !value;
            }
        }
    }
    bool _ShowFavorite;
    public bool ShowFavorite
    {
        get
        {
            return _ShowFavorite;
        }
        // Recomputes the same combined condition as IsFavorite, so the two setters can be called
        // in either order.
        set
        {
            _ShowFavorite = value;
            if (FavoriteIcon != null)
            {
                FavoriteIcon.gameObject.SetActive(_ShowFavorite && _IsFavorite);
            }
        }
    }
    bool _IsTouchForFavo = false;
    public bool IsTouchForFavo
    {
        get
        {
            return _IsTouchForFavo;
        }
        set
        {
            _IsTouchForFavo = value;
        }
    }

    bool _IsEquipment = false;
    public bool IsEquipment
    {
        get
        {
            return _IsEquipment;
        }
        set
        {
            _IsEquipment = value;
        }
    }

    [SerializeField]
    private GameObject SelectFrame;
    public bool IsSelect
    {
        get
        {
            return this.SelectFrame.activeSelf;
        }
        set
        {
            this.SelectFrame.SetActive(value);
        }
    }
    #endregion

    // レアリティ
    protected int MysteriousLevel;
    protected bool ShowRarityNum;
    protected bool ShowTypeIcon;
    // パスからアイコンテクスチャを設定する
    protected void SetSprite(string _image_path)
	{
        AssetBundleManager.LoadThumbnail(_image_path,
        (Texture2D t) =>
        {
            if (Icon != null)
            {
                Icon.texture = t;
                // A null texture is still assigned, but the icon is activated only for a real
                // texture; the back image is shown either way.
                if (t != null)
                {
                    Icon.gameObject.SetActive(true);
                }
                BackImage.gameObject.SetActive(true);
                // The frame is revealed only if a sprite was already assigned to it, so an empty
                // frame never appears.
                if (Frame.sprite != null)
                {
                    Frame.gameObject.SetActive(true);
                }
                if (ShowTypeIcon)
                {
                    TypeIcon.gameObject.SetActive(true);
                }
                if (MysteriousLevel >= 1)
                {
                    MysteriousCountIcon.gameObject.SetActive(true);
                }
                if (ShowRarityNum)
                {
                    RarityNum.gameObject.SetActive(true);
                }
            }
        });
    }

    /// <summary>
    /// Synchronous path for a ready sprite: it fills BlankIcon instead of the RawImage and always
    /// hides the frame. Nothing happens if BlankIcon is unassigned.
    /// </summary>
    protected void SetSprite(Sprite _sprite)
    {
        if (BlankIcon != null)
        {
            BlankIcon.sprite = _sprite;
            if (_sprite != null)
            {
                BlankIcon.gameObject.SetActive(true);
            }
            BackImage.gameObject.SetActive(true);
            Frame.gameObject.SetActive(false);
            if (ShowTypeIcon)
            {
                TypeIcon.gameObject.SetActive(true);
            }
            // Levels of 1 or more show the count icon; 0 or negative leaves it as it was.
            if (MysteriousLevel >= 1)
            {
                MysteriousCountIcon.gameObject.SetActive(true);
            }
            if (ShowRarityNum)
            {
                RarityNum.gameObject.SetActive(true);
            }
        }
    }


    public void SetSortText(string _Text)
    {
        SortResultText.text = _Text;
    }

    [SerializeField]
    protected GameObject SortResult;
    [SerializeField]
    protected Text SortResultText;

    /// <summary>
    /// Hook for derived classes, called from the IsFavorite setter; empty in the base.
    /// </summary>
    protected virtual void SetFavorite(bool _enable)
    {
    }
    /// <summary>
    /// Resizes the cell and its layers for a size class. With _rarity 0 the rarity icon is left
    /// untouched. The third SetIcon argument differs per size (18.4, 22.4, 34.4) alongside the
    /// matching height constant.
    /// </summary>
    public void SetSize(IconSize _size, int _rarity = 0)
    {
        switch (_size)
        {
            case IconSize.Small:
                // In the small layout the cell's own RectTransform keeps the medium 120×120
                // footprint, while ViewParent and the icon layers shrink to 96×96.
                this.GetComponent<RectTransform>().sizeDelta = this.ICON_M_SIZE;
                ViewParent.sizeDelta = this.ICON_S_SIZE;
                this.Icon.rectTransform.sizeDelta = this.ICON_S_SIZE;
                this.BackImage.rectTransform.sizeDelta = this.ICON_S_SIZE;
                this.Frame.rectTransform.sizeDelta = this.ICON_S_SIZE;
                // Overlay images are optional; each one is positioned only if assigned (Unity's
                // bool conversion on a component).
                if (this.TypeIcon)
                {
                    this.TypeIcon.rectTransform.anchoredPosition = this.TYPE_ICON_S_OFFSETED_POS;
                    this.TypeIcon.rectTransform.sizeDelta = this.TYPE_ICON_S_OFFSETED_SIZE;
                }
                if (this.FavoriteIcon)
                {
                    this.FavoriteIcon.rectTransform.anchoredPosition = this.FAVORITE_S_OFFSETED_POS;
                    this.FavoriteIcon.rectTransform.sizeDelta = this.FAVORITE_S_OFFSETED_SIZE;
                }
                if (this.MysteriousCountIcon)
                {
                    this.MysteriousCountIcon.rectTransform.anchoredPosition = this.MYSTERIOUS_NUM_S_OFFSETED_POS;
                    this.MysteriousCountIcon.rectTransform.sizeDelta = this.MYSTERIOUS_NUM_S_OFFSETED_SIZE;
                }
                if (_rarity != 0)
                {
                    this.RarityIcon.SetIconHeightSize(RARITYICON_HEIGHT_S_SIZE);
                    this.RarityIcon.SetIcon(_rarity, global::RarityIcon.RariytPositioning.Center, 18.4f);
                }
                if (this.RarityNum)
                {
                    this.RarityNum.rectTransform.anchoredPosition = this.RARITY_NUM_S_OFFSETED_POS;
                    this.RarityNum.rectTransform.sizeDelta = this.RARITY_NUM_S_OFFSETED_SIZE;
                }
                break;
            case IconSize.Medium:
                this.GetComponent<RectTransform>().sizeDelta = this.ICON_M_SIZE;
                this.BackImage.rectTransform.sizeDelta = this.ICON_M_SIZE;
                this.Icon.rectTransform.sizeDelta = this.ICON_M_SIZE;
                this.Frame.rectTransform.sizeDelta = this.ICON_M_SIZE;
                ViewParent.sizeDelta = this.ICON_M_SIZE;
                if (this.TypeIcon)
                {
                    this.TypeIcon.rectTransform.anchoredPosition = this.TYPE_ICON_M_OFFSETED_POS;
                    this.TypeIcon.rectTransform.sizeDelta = this.TYPE_ICON_M_OFFSETED_SIZE;
                }
                if (this.FavoriteIcon)
                {
                    this.FavoriteIcon.rectTransform.anchoredPosition = this.FAVORITE_S_OFFSETED_POS;
                    this.FavoriteIcon.rectTransform.sizeDelta = this.FAVORITE_M_OFFSETED_SIZE;
                }
                if (this.MysteriousCountIcon)
                {
                    this.MysteriousCountIcon.rectTransform.anchoredPosition = this.MYSTERIOUS_NUM_M_OFFSETED_POS;
                    this.MysteriousCountIcon.rectTransform.sizeDelta = this.MYSTERIOUS_NUM_M_OFFSETED_SIZE;
                }
                if (_rarity != 0)
                {
                    this.RarityIcon.SetIconHeightSize(RARITYICON_HEIGHT_M_SIZE);
                    this.RarityIcon.SetIcon(_rarity, global::RarityIcon.RariytPositioning.Center, 22.4f);
                }
                if (this.RarityNum)
                {
                    this.RarityNum.rectTransform.anchoredPosition = this.RARITY_NUM_M_OFFSETED_POS;
                    this.RarityNum.rectTransform.sizeDelta = this.RARITY_NUM_M_OFFSETED_SIZE;
                }
                break;
            // Only the cell and base layers are resized here; type, favorite, mysterious and
            // rarity-number overlays keep their previous position and size.
            case IconSize.Large:
                this.GetComponent<RectTransform>().sizeDelta = this.ICON_L_SIZE;
                this.Icon.rectTransform.sizeDelta = this.ICON_L_SIZE;
                this.BackImage.rectTransform.sizeDelta = this.ICON_L_SIZE;
                this.Frame.rectTransform.sizeDelta = this.ICON_L_SIZE;
                ViewParent.sizeDelta = this.ICON_L_SIZE;
                if (_rarity != 0)
                {
                    this.RarityIcon.SetIconHeightSize(RARITYICON_HEIGHT_L_SIZE);
                    this.RarityIcon.SetIcon(_rarity, global::RarityIcon.RariytPositioning.Center, 34.4f);
                }
                break;
        }
    }
    #region private
    /// <summary>
    /// Example: IsEnable true and BlackOut false gives white; any other combination gives
    /// DISABLE_COLOR on icon, back image and frame. BlankIcon is not tinted.
    /// </summary>
    private void UpdateDisable()
    {
        if (IsEnable && BlackOut == false)
        {
            Icon.color = Color.white;
            BackImage.color = Color.white;
            Frame.color = Color.white;
        }
        else
        {
            Icon.color = DISABLE_COLOR;
            BackImage.color = DISABLE_COLOR;
            Frame.color = DISABLE_COLOR;
        }
    }
    #endregion

    #region mem
    /// <summary>
    /// Sort keys stored on the cell so a sorting pass can write results and read them back.
    /// </summary>
    public long MainSortResult { get; set; }
    public int SubSortResult { get; set; }

    /// <summary>
    /// Default sort and filter answers; derived cells override these to supply real keys and filter
    /// matches.
    /// </summary>
    public virtual int GetSubSort()
    {
        return 0;
    }

    public virtual long GetSort(MenuSortPopup.SortName _sortNo)
    {
        return 0;
    }

    public virtual bool IsFilter(
        MenuSortPopup.FilterType _filterType,
        MenuSortPopup.FilterName _filterName)
    {
        return false;
    }

    /// <summary>
    /// Filtering is expressed only as BlackOut, so a filtered cell is dimmed but not hidden or
    /// disabled.
    /// </summary>
    public virtual void SetFilter(bool _enable)
    {
        BlackOut = _enable;
    }

    public virtual bool GetFilter()
    {
        return BlackOut;
    }
    #endregion
}
