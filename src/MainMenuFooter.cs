/*
 * Controls the main menu's bottom bar: six navigation buttons with a highlighted current one, a
 * sugoroku point badge, and a slide between shown and hidden positions. MenuChange reads
 * MainMenu.GetNowMenuID and either hides the bar or picks a highlight index. It then reopens a
 * closed bar and sets the ticker text through MainMenuCommonManager. IsHide, OnTapHide and
 * MenuChange all go through Change, which keeps the state in IsClose and starts a slide only when
 * that state flips. Button taps forward to MainMenu navigation methods.
 */
using UnityEngine;
using System.Collections;
using FFOAPI;
using UnityEngine.UI;

public class MainMenuFooter : MonoBehaviour
{
    private const int WarehouseMaxCount = 200;
    private const int CautionWarehouseMaxCount = 10;

    [SerializeField]
    private CanvasGroup CanvasGroup;
    [SerializeField]
    private RectTransform SugorokuInformation;
    [SerializeField]
    private Text SugorokuInformationText;
    /// <summary>
    /// Anchored position of the bar when hidden, 270 units below its shown position at zero.
    /// </summary>
    private readonly Vector2 CLOSE_POS = new Vector2(0, -270f);

	[SerializeField]
    private CommonButton _HomeButton;
    [SerializeField]
    private CommonButton _QuestButton;
    [SerializeField]
    private CommonButton _UnitButton;
    [SerializeField]
    private CommonButton _SugorokuButton;
    [SerializeField]
    private CommonButton _GachaButton;
    [SerializeField]
    private CommonButton _MenuButton;

    private bool _IsHide = true;
    private bool IsClose;
    private static readonly float SCROLL_TIME = 0.15f;

    [SerializeField]
    private Image[] buttonImages;
    [SerializeField]
    private Sprite[] buttonNormalSprites;
    [SerializeField]
    private Sprite[] buttonHighlightSprites;

    [SerializeField]
    private WareHouseOverVergePopup OverVergePopup;

    public CommonButton HomeButton { get { return _HomeButton; } }
    public CommonButton QuestButton { get { return _QuestButton; } }
    public CommonButton UnitButton { get { return _UnitButton; } }
    public CommonButton SugorokuButton { get { return _SugorokuButton; } }
    public CommonButton GachaButton { get { return _GachaButton; } }
    public CommonButton MenuButton { get { return _MenuButton; } }

    private RectTransform _RectTransfrom;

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

    public bool IsHide
    {
        get { return _IsHide; }
        // Setting stores the value and slides the bar. OnTapHide calls Change directly, so _IsHide
        // records only values set through this property.
        set
        {
            _IsHide = value;
            Change(value);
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
        //すごろく
        if (_header.sugoroku_point > 0)
        {
            SugorokuInformation.gameObject.SetActive(true);
            SugorokuInformationText.text = _header.sugoroku_point.ToString();
        }
        else
        {
            SugorokuInformation.gameObject.SetActive(false);
        }
        NORVIRIX.CoroutineManager.StartCR(Resize());
    }

    private void MoveFooter(Vector2 targetPos, float time)
    {
        // While the footer is inactive nothing moves, even though Change has already updated
        // IsClose.
        if (!this.gameObject.activeSelf) return;
        // Started on NORVIRIX.CoroutineManager instead of this component.
        NORVIRIX.CoroutineManager.StartCR(MoveFooterCR(targetPos, time));
    }

    private IEnumerator MoveFooterCR(Vector2 targetPos,float time)
    {
        Vector2 pos = RectTrans.anchoredPosition;
        float maxTime = time;
        while (time > 0)
        {
            time = time - Time.unscaledDeltaTime;
            // time counts down from maxTime, so the lerp factor runs from 1 to 0 and the position
            // moves from the start toward targetPos. For example, with 0.15 s and 0.05 s frames
            // the factors are about 0.67, 0.33, then below 0. Vector2.Lerp clamps that last
            // negative factor to the target, and the line after the loop snaps exactly to
            // targetPos.
            RectTrans.anchoredPosition = Vector2.Lerp(targetPos, pos, (float) time / maxTime);
            yield return null;
        }
        RectTrans.anchoredPosition = targetPos;
    }

    //===ボタンアクション
    public void OnTapHome()
    {
        Debug.Log("=>ホーム");
        MainMenu.AccessHome();
    }
    public void OnTapUnit()
    {
        Debug.Log("=>ユニット");
        MainMenu.AccessUnitMenu();
    }
    public void OnTapGacha()
    {
        Debug.Log("=>ガチャ");
        MainMenu.AccessGachaView();
    }
    public void OnTapMenu()
    {
        Debug.Log("=>メニュー");
        MainMenu.AccessMenuTopMenu();
    }
    public void OnTapQuest()
    {
        Debug.Log("=>>クエスト");
        // The selected quest ID is cleared only when arriving from another sub-menu, so tapping
        // Quest again while on quest select keeps it.
        if (MainMenu.GetNowMenuID != MenuEnums.SUB_MENUID.QUEST_SELECT)
        {
            UserData.QuestData.QuestId = 0;
        }
        MainMenu.AccessQuestSelect();
    }
    public void OnTapSugoroku()
    {
        Debug.Log("=>>すごろく");
        MainMenu.AccessSugoroku();
    }

    /// <summary>
    /// Index no gets its highlight sprite and every other button its normal sprite. Both sprite
    /// arrays are indexed in parallel with buttonImages, so they must be at least as long. An index
    /// outside the range leaves every button normal.
    /// </summary>
    private void SetButtonImages(int no)
    {
        for (int i = 0; i < buttonImages.Length; i++)
        {
            if (i == no)
            {
                buttonImages[i].sprite = buttonHighlightSprites[i];
            }
            else
            {
                buttonImages[i].sprite = buttonNormalSprites[i];
            }
        }
    }

    public void OnTapHide()
    {
        Change(!IsClose);
    }

    /// <summary>
    /// メニュー遷移イベント
    /// </summary>
    public void MenuChange()
    {
        // The first group hides the footer and returns early, so neither the highlight nor the
        // ticker text changes for those sub-menus. Sub-menus not listed at all keep the previous
        // highlight.
        switch (MainMenu.GetNowMenuID)
        {
            case MenuEnums.SUB_MENUID.EQUIPMENT_CHANGE_UNIT:
            case MenuEnums.SUB_MENUID.EQUIPMENT_SELECT:
            case MenuEnums.SUB_MENUID.POWERUP_UNIT:
            case MenuEnums.SUB_MENUID.COOP_QUEST_READY:
            case MenuEnums.SUB_MENUID.COOP_ROOM:
            case MenuEnums.SUB_MENUID.UNIT_ABILITY_TOP:
            case MenuEnums.SUB_MENUID.SELECT_ASTERISK_ABILITY:
            case MenuEnums.SUB_MENUID.SELECT_ASTERISK_UNIT:
            case MenuEnums.SUB_MENUID.LIMIT_OVER_UNIT:
                IsHide = true;
                return;
            case MenuEnums.SUB_MENUID.HOME: SetButtonImages(0); break;
            case MenuEnums.SUB_MENUID.WORLD_SELECT:
            case MenuEnums.SUB_MENUID.QUEST_SELECT:
            case MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_LIST:
            case MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_DETAIL:
            case MenuEnums.SUB_MENUID.MAP_QUEST_LIST:
                SetButtonImages(1);
                break;
            case MenuEnums.SUB_MENUID.UNIT_MENU:
				SetButtonImages(2);
                break;
            case MenuEnums.SUB_MENUID.SUGOROKU: SetButtonImages(3); break;
            case MenuEnums.SUB_MENUID.GACHA_LIST:
            case MenuEnums.SUB_MENUID.GACHA_DETAIL:
                SetButtonImages(4);
                break;
            case MenuEnums.SUB_MENUID.MENU:
            case MenuEnums.SUB_MENUID.FRIEND_LIST:
                SetButtonImages(5);
                break;
        }

        // Any sub-menu that did not return above reopens a hidden footer.
        if (IsClose)
        {
            IsHide = false;
        }

        //フッターのテキスト表示
        if (MainMenuConst.MENU_ID_TO_TIKKER.ContainsKey(MainMenu.GetNowMenuID))
        {
            string _outgamt = TextManager.GetOutGameTextByLabel(MainMenuConst.MENU_ID_TO_TIKKER[MainMenu.GetNowMenuID]);
            MainMenuCommonManager.SetTextContent = _outgamt;
        }
        else
        {
            MainMenuCommonManager.SetTextContent = string.Empty;
        }

    }

    private void Change(bool _IsClose)
    {
        // A request for the current state is ignored, so a running slide is not restarted.
        if (IsClose == _IsClose)
        {
            return;
        }
        IsClose = _IsClose;

        if (IsClose)
        {
            MoveFooter(CLOSE_POS, SCROLL_TIME);
        }
        else
        {
            MoveFooter(Vector2.zero, SCROLL_TIME);
        }
    }

    /// <summary>
    /// すごろくの上線のサイズを変える
    /// </summary>
    /// <returns></returns>
    private IEnumerator Resize()
    {
        // Waits one frame before reading the text's width. The badge then becomes 40 units wider
        // than the text and 60 tall.
        yield return null;

        var delta = new Vector2(this.SugorokuInformationText.GetComponent<RectTransform>().sizeDelta.x + 40, 60);
        this.SugorokuInformation.sizeDelta = delta;
    }
}
