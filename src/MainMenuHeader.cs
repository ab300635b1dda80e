/*
 * Drives the main menu's top bar from an FFOAPI Header. It shows player stats and an experience
 * gauge, badges for presents, vault and map counts, the coop request indicator, the menu title and
 * a return button. SetHeader fills the text fields and stores the header in MainMenu.Header.
 * HeaderInfoUpdate then refreshes the quest request image and, once the static IsPresentBoxUpdate
 * flag allows, the mailbox badges. MenuChange sets the title from MainMenuConst.MENU_ID_TO_NAME
 * and slides the bar closed for a fixed set of sub-menus. Return-button moves wait while IsMove
 * reports a header slide in progress.
 */
using UnityEngine;
using System.Collections;
using FFOAPI;
using UnityEngine.UI;

public class MainMenuHeader : MonoBehaviour
{
    /// <summary>
    /// Anchored position of the closed bar, 310 above its open position at zero. The CLOSE and
    /// DEFAULT pair place Title_Retun_Trasn for the closed and open bar. The NOTACTIVE and ACTIVE
    /// pair are the return button's two positions.
    /// </summary>
    private readonly Vector2 CLOSE_POS = new Vector2(0, 310);
    private readonly Vector2 RETURN_BUTTON_POS_FOR_CLOSE = new Vector2(0, -320);
    private readonly Vector2 RETURN_BUTTON_POS_FOR_DEFAULT = new Vector2(0, -250);
    private readonly Vector2 RETURN_BUTTON_POS_FOR_NOTACTIVE = new Vector2(-290, 0);
    private readonly Vector2 RETURN_BUTTON_POS_FOR_ACTIVE = new Vector2(-10, 0);

    [SerializeField]
    private Text Rank;
    [SerializeField]
    private Text DegreeText;
    [SerializeField]
    private Text NameText;
    [SerializeField]
    private Text GilText;
    [SerializeField]
    private Text GemText;
    [SerializeField]
    private Text ManaText;
    [SerializeField]
    private Text MapInformationText;
    [SerializeField]
    private Image QuestRequestImage;
    [SerializeField]
    private Sprite QuestRequest;
    [SerializeField]
    private Sprite NotQuestRequest;
    [SerializeField]
    private Text PresentInformationText;
    [SerializeField]
    private Text VaultInformationText;
    [SerializeField]
    private SpriteState PresentNormalSprites;
    [SerializeField]
    private SpriteState WarehouseMaxSprites;
    [SerializeField]
    private Text MenuName;
    [SerializeField]
    private BuffEffectView ItemBuffEffectView;
    [SerializeField]
    private CommonButton ItemButton;
    [SerializeField]
    private CommonButton PresentButton;
    [SerializeField]
    private CommonButton MapQuestButton;
    [SerializeField]
    private CommonButton CoopButton;
    [SerializeField]
    private Slider ExpGauge;
    [SerializeField]
    private CanvasGroup CanvasGroup;
    [SerializeField]
    private GameObject TitleObj;
    [SerializeField]
    private RectTransform ReturnButton;

    [SerializeField]
    private RectTransform Title_Retun_Trasn;
    [SerializeField] private CommonButton PurchaceButton;

    [SerializeField] private GameObject QuestRequestNone;
    [SerializeField] private GameObject QuestRequestNormal;
    [SerializeField] private GameObject QuestRequestEmergency;

    private bool IsClose;
    private static readonly float SCROLL_TIME = 0.15f;
    /// <summary>
    /// Vault count from which the present button switches to the warehouse-max sprites.
    /// </summary>
    public const int VaultWarningCount = 190;

    private bool IsMove;

    private RectTransform _RectTransfrom;

    private bool _IsReturnButton;

    private bool _IsReturnButtonEnable = true;

    /// <summary>
    /// Shared by all headers. While false, the mailbox badges wait in PresentBoxUpdateCR without
    /// refreshing.
    /// </summary>
    private static bool IsPresentBoxUpdate = true;
	
    private RectTransform RectTrans
    {
        get
        {
            if (_RectTransfrom == null)
            {
                _RectTransfrom = GetComponent<RectTransform>();
            }
            return _RectTransfrom;
        }
    }

    /// <summary>
    /// Setting a name always makes the title visible, whereas MenuChange can hide it.
    /// </summary>
    public string SetHeaderName
    {
        set
        {
            if (!TitleObj.activeSelf)
            {
                TitleObj.SetActive(true);
            }
            MenuName.text = value;
        }
    }

    public bool IsActive
    {
        get { return this.gameObject.activeSelf; }
        set { this.gameObject.SetActive(value); }
    }
    public bool IsBlocksRaycast
    {
        get { return CanvasGroup.blocksRaycasts; }
        set { CanvasGroup.blocksRaycasts = value; }
    }

    public bool IsReturnButton
    {
        // True only when the last ReturnButtonActive call passed true and the button object is
        // active.
        get { return _IsReturnButton && ReturnButton.gameObject.activeSelf; }
    }

    public bool IsReturnButtonEnable { get { return _IsReturnButtonEnable; } set { _IsReturnButtonEnable = value; } }

    public BuffEffectView ItemBuff
    {
        get
        {
            return ItemBuffEffectView;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetHeader(Header _header)
    {
        if (_header == null)
        {
            return;
        }
        DegreeText.text = _header.title;
        NameText.text = _header.name;
        Rank.text = _header.rank.ToString();
        GemText.text = MainMenuUtility.ParameterCountLimit(_header.gem);
        GilText.text = MainMenuUtility.ParameterCountLimit(_header.gil);
        ManaText.text = MainMenuUtility.ParameterCountLimit(_header.mana);
        ItemBuffEffectView.SetEffectContent(_header.item_boost);
        //経験値
        if (_header.rank >= LocalMasterDataManager.MasterRanks.Items.Length)
        {
            ExpGauge.value = 1;
        }
        else
        {
            // Otherwise the gauge shows progress between table entry rank - 1 (start) and entry
            // rank (goal). For example, with entries 100 and 250 and exp 175, the value is (175 -
            // 100) / (250 - 100) = 0.5. Mathf.Abs makes a negative result positive.
            int MaxExp = LocalMasterDataManager.MasterRanks.Items[_header.rank].exp;
            int MinExp = LocalMasterDataManager.MasterRanks.Items[_header.rank - 1].exp;
            float _per = (float)(_header.exp - MinExp) / (MaxExp - MinExp);
            ExpGauge.value = Mathf.Abs(_per);
        }

        // The null check looks at QuestRequestNormal alone, so the other two indicators are used
        // whenever it is assigned. All three are cleared first. Then coop_request 1 shows normal,
        // 2 shows emergency, and any other value shows none.
        if (QuestRequestNormal != null)
        {
            QuestRequestNormal.SetActive(false);
            QuestRequestEmergency.SetActive(false);
            QuestRequestNone.SetActive(false);
            switch (_header.coop_request)
            {
                case 1:
                    QuestRequestNormal.SetActive(true);
                    break;
                case 2:
                    QuestRequestEmergency.SetActive(true);
                    break;
                default:
                    QuestRequestNone.SetActive(true);
                    break;
            }
        }
        // MainMenu.Header must be set before HeaderInfoUpdate, which reads its counts from there
        // rather than from _header.
        MainMenu.Header = _header;
        HeaderInfoUpdate();
    }

    private void MoveHeader(bool _isClose)
    {
        // A request for the current state is ignored. IsClose changes before the slide starts, so
        // MenuChange's default branch sees the new state at once.
        if (IsClose == _isClose)
        {
            return;
        }
        IsClose = _isClose;

        if (_isClose)
        {
            StartCoroutine(MoveHeaderCR(CLOSE_POS, SCROLL_TIME));
            // The title's return position jumps immediately, while the bar itself slides.
            Title_Retun_Trasn.anchoredPosition = RETURN_BUTTON_POS_FOR_CLOSE;
        }
        else
        {
            StartCoroutine(MoveHeaderCR(Vector2.zero, SCROLL_TIME));
            Title_Retun_Trasn.anchoredPosition = RETURN_BUTTON_POS_FOR_DEFAULT;
        }
    }

    private IEnumerator MoveHeaderCR(Vector2 targetPos, float time)
    {
        // IsMove marks the slide for ReturnButtonActiveCR, which waits until it clears. The factor
        // counts down from 1 to 0, and the final assignment snaps to targetPos.
        this.IsMove = true;

        Vector2 pos = RectTrans.anchoredPosition;
        float maxTime = time;
        while (time > 0)
        {
            time = time - Time.unscaledDeltaTime;
            RectTrans.anchoredPosition = Vector2.Lerp(targetPos, pos, (float) time / maxTime);
            yield return null;
        }
        RectTrans.anchoredPosition = targetPos;

        this.IsMove = false;
    }

    /// <summary>
    /// _IsReturnButton changes right away. The move itself runs after _standTime seconds, after any
    /// header slide ends, and takes 0.2 s. Calls made close together each start their own
    /// coroutine.
    /// </summary>
    public void ReturnButtonActive(bool _isActive, float _standTime = 0)
    {
        _IsReturnButton = _isActive;
        if (_isActive)
        {
            StartCoroutine(ReturnButtonActiveCR(RETURN_BUTTON_POS_FOR_ACTIVE, 0.2f, _standTime));
        }
        else
        {
            StartCoroutine(ReturnButtonActiveCR(RETURN_BUTTON_POS_FOR_NOTACTIVE, 0.2f, _standTime));
        }
    }

    public void ReturnButtonShow(bool _isActive)
    {
        ReturnButton.gameObject.SetActive(_isActive);
	}

    private IEnumerator ReturnButtonActiveCR(Vector2 _target, float _time, float _standTime)
    {
        if (_standTime > 0)//便利
        {
            // WaitForSeconds uses scaled time, unlike the slides, which use unscaled time.
            yield return new WaitForSeconds(_standTime);
        }

        while (IsMove)
        {
            yield return null;
        }

        float current = 0;
        Vector2 target = _target;
        // The start point is read after the waits, so the button eases with quad in-out from
        // wherever it is then to _target.
        Vector2 now = ReturnButton.anchoredPosition;
        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((_f) =>
        {
            current = NORVIRIX.Fade.Lerp(0, 1, _f, NORVIRIX.Easing.QuadInOut);
            Vector2 _pos = Vector2.Lerp(now, target, current);
            ReturnButton.anchoredPosition = _pos;
        }, _time, true));
    }

    /// <summary>
    /// ヘッダーの機能ボタンを消すことができるようになりました。
    /// </summary>
    /// <param name="_isActive"></param>
    public void HeaderButtonActive(bool _isActive)
    {
        // Leaves the purchase button alone; PerchaceButtonActive controls that one.
        CoopButton.IsActive = _isActive;
        ItemButton.IsActive = _isActive;
        PresentButton.IsActive = _isActive;
        MapQuestButton.IsActive = _isActive;
    }

    private void HeaderInfoUpdate()
    {
        // Any nonzero quest_request_count selects the QuestRequest sprite.
        if (MainMenu.Header.quest_request_count == 0)
        {
            QuestRequestImage.sprite = NotQuestRequest;
        }
        else
        {
            QuestRequestImage.sprite = QuestRequest;
        }

        NORVIRIX.CoroutineManager.StartCR(PresentBoxUpdateCR());
    }

	public void PerchaceButtonActive(bool _isActive)
    {
        PurchaceButton.IsActive = _isActive;
	}

	private IEnumerator PresentBoxUpdateCR()
    {
        // Polls every frame until IsPresentUpdate(true) is called. An update made while blocked is
        // then applied using whatever MainMenu.Header holds at that moment.
        while (!IsPresentBoxUpdate) {
            yield return null;
        }
        PresentBoxUpdate();
    }

    private void PresentBoxUpdate()
    {
        // Present and unnei counts share one badge. Each badge's parent object is hidden when its
        // count is zero.
        int _total = MainMenu.Header.mailbox_present_count + MainMenu.Header.mailbox_unnei_count;

        PresentInformationText.transform.parent.gameObject.SetActive(_total > 0);
        PresentInformationText.text = _total.ToString();

        VaultInformationText.transform.parent.gameObject.SetActive(MainMenu.Header.mailbox_vault_count > 0);
        VaultInformationText.text = MainMenu.Header.mailbox_vault_count.ToString();

        MapInformationText.transform.parent.gameObject.SetActive(MainMenu.Header.map_pos_count > 0);
        MapInformationText.text = MainMenu.Header.map_pos_count.ToString();

        // Counts below VaultWarningCount, such as 189, use the normal sprites; 190 and above use
        // the warehouse-max ones. The image takes the chosen set's highlighted sprite as its
        // resting sprite.
        SpriteState _sprite = WarehouseMaxSprites;
        if (MainMenu.Header.mailbox_vault_count < VaultWarningCount)
        {
            _sprite = PresentNormalSprites;
        }

        PresentButton.Button.image.sprite = _sprite.highlightedSprite;
        PresentButton.Button.spriteState = _sprite;
    }

    //===ボタンアクション

    public void OnTapHide()
    {
    }

    public void OnTapItem()
    {
        MenuPopupManager.ShowSoulPoup();
    }

    public void OnTapMapQuest()
    {
        MainMenu.AccessMapQuestList();
    }

    public void OnTapPresent()
    {
        MenuPopupManager.ShowPresentPopup();
    }

    /// <summary>
    /// メニュー遷移イベント
    /// </summary>
    public void MenuChange()
    {
        string _name;
        //名前の処理
        if (MainMenuConst.MENU_ID_TO_NAME.TryGetValue(MainMenu.GetNowMenuID, out _name))
        {
            // An empty name hides the title. "custom" shows the title but keeps whatever
            // SetHeaderName last wrote. An unmapped sub-menu hides it.
            if (_name == string.Empty)//フォルダータブ
            {
                TitleObj.SetActive(false);
            }
            else
            {
                TitleObj.SetActive(true);
                if (_name != "custom")//直リテラル
                {
                    MenuName.text = _name;
                }
            }
        }
        else
        {
            //NULLCHECK ノン見送り
            TitleObj.SetActive(false);
        }

        // The listed sub-menus close the bar; every other sub-menu reopens it if it is closed.
        switch (MainMenu.GetNowMenuID)
        {
            case MenuEnums.SUB_MENUID.PARTY_LIST:
            case MenuEnums.SUB_MENUID.EQUIPMENT_CHANGE_UNIT:
            case MenuEnums.SUB_MENUID.EQUIPMENT_SELECT:
            case MenuEnums.SUB_MENUID.POWERUP_UNIT:
            case MenuEnums.SUB_MENUID.COOP_ROOM:
            case MenuEnums.SUB_MENUID.GACHA_DETAIL:
            case MenuEnums.SUB_MENUID.GACHA_RESULT:
            case MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT_SELECT:
            case MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT:
            case MenuEnums.SUB_MENUID.EQUIPMENT_SELL:
            case MenuEnums.SUB_MENUID.UNIT_ABILITY_TOP:
            case MenuEnums.SUB_MENUID.SELECT_ASTERISK_ABILITY:
            case MenuEnums.SUB_MENUID.SELECT_ASTERISK_UNIT:
            case MenuEnums.SUB_MENUID.LIMIT_OVER_UNIT:
            case MenuEnums.SUB_MENUID.UNIT_RELEASE:
                MoveHeader(true);
                break;
            default:
                if (IsClose)
                {
                    MoveHeader(false);
                }
                break;
        }
    }

    //2014/3/5 ヘッダーのカレンダーが機能しないので
    public static void IsPresentUpdate(bool _IsUpdate)
    {
        IsPresentBoxUpdate = _IsUpdate;
    }

    /// <summary>
    /// 宝石購入ポップアップ
    /// </summary>
    public void OnTapCrystalPlusButton()
    {
        // On a successful purchase, the returned paid_gem is copied into the cached gacha list if
        // one is loaded. Any other result changes nothing.
        MenuPopupManager.ShowGemShopPopup((_ret, _item, _retGem) =>
        {
            if (_ret != FFOPurchaseUtility.PurchaseEndState.SUCCESS)
            {
                return;
            }
            if (MainMenu.GachaListData != null)
            {
                MainMenu.GachaListData.paid_gem = _retGem.paid_gem;
            }
        });
    }

    public void OnTapCoop()
    {
        MenuPopupManager.ShowCoopRoomSearchPopup(string.Empty);
    }
}
