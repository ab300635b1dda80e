/*
 * Scene-wide access point for the main menu's header, footer, quest map, map controller, party
 * model view and scrolling info text. Awake registers this component in a static field. The static
 * properties dereference that field without a check, so they need a live manager; AceessHeader
 * alone handles its absence. AceessHeader sends header data to both the header and the footer.
 * With no manager present, it stores the data in MainMenu.Header instead. Update scrolls the info
 * text leftward each frame and wraps it back to the canvas width.
 */
using UnityEngine;
using UnityEngine.UI;


public class MainMenuCommonManager : MonoBehaviour
{
    [SerializeField] private RectTransform InfoTextRectTransform;
    private const int TextScrollSpeed = 1;
    [SerializeField]
    private MainMenuHeader MainMenuHead;
    [SerializeField]
    private MainMenuFooter MainMenuFoot;
    [SerializeField]
    private RectTransform CanvasTrans;
    [SerializeField]
    private MenuQuestMap _QuestMap;
    [SerializeField]
    private MenuQuestMapController _QuestMapController;
    [SerializeField]
    private MenuPartyModelView _ModelView;
    //==面倒なのでインスタンス同じ環境なら使い回そう
    private static MainMenuCommonManager _instance;

    public static MenuQuestMap QuestMap { get { return _instance._QuestMap; } }
    public static MenuQuestMapController QuestMapController { get { return _instance._QuestMapController; } }
    public static MenuPartyModelView ModelView { get { return _instance._ModelView; } }

    
    public static MainMenuHeader GetHeader
    {
        get { return _instance.MainMenuHead; }
    }

    /// <summary>
    /// Each new text restarts the scroll from x equal to the canvas width. With no info text
    /// assigned, the value is dropped.
    /// </summary>
    public static string SetTextContent
    {
        set
        {
            if (_instance.InfoTextRectTransform != null)
            {
                _instance.InfoTextRectTransform.anchoredPosition = new Vector2(_instance.CanvasTrans.sizeDelta.x, 0);
                _instance.InfoTextRectTransform.GetComponent<Text>().text = value;
            }
        }
    }

    public static string SetHeaderMenuName
    {
        set { _instance.MainMenuHead.SetHeaderName = value; }
    }

    public static MainMenuFooter GetFooter
    {
        get { return _instance.MainMenuFoot; }
    }

    public static bool IsHeaderActive
    {
        get { return _instance.MainMenuHead.IsActive; }
        set { _instance.MainMenuHead.IsActive = value; }
    }

    private void Awake()
    {
        _instance = this;
    }

    void OnDestory()
    {
        _instance = null;
    }

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
        TextScroll();
    }

    /// <summary>
    /// このクラスが破棄されるタイミング
    /// </summary>
    void OnDestroy()
    {
        // Only the registered manager destroys its GameObject and clears the static reference, so
        // later AceessHeader calls take the out-of-menu path; an older one leaves both alone.
        if (_instance == this)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }

    //===固有メソッド
    /// <summary>
    /// テキストの内容を右から左へスクロール
    /// </summary>
    private void TextScroll()
    {
        // Moves left at 180 units per second times TextScrollSpeed, using unscaled time so it
        // keeps moving while timeScale is 0. Once x reaches minus the text's width, it jumps back
        // to the canvas width. For example, a 300-wide text resets when x is at or below -300.
        if (InfoTextRectTransform.anchoredPosition.x > -InfoTextRectTransform.sizeDelta.x)
        {
            RectTransform t = InfoTextRectTransform;
            t.localPosition += 180 * Vector3.left * TextScrollSpeed * Time.unscaledDeltaTime;
        }
        else
        {
            InfoTextRectTransform.anchoredPosition = new Vector2(CanvasTrans.sizeDelta.x, 0);
        }

    }

    /// <summary>
    /// ヘッダーに情報を渡す
    /// </summary>
    public static void AceessHeader(FFOAPI.Header _header)
    {
        //メニューシーン以外
        if (_instance == null)
        {
            if (_header != null)
            {
                MainMenu.Header = _header;
            }
            return;
        }
        _instance.MainMenuHead.SetHeader(_header);
        _instance.MainMenuFoot.SetHeader(_header);
    }
}
