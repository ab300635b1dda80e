/*
 * Builds a popup list with one node per facility, showing its current level, what the next level
 * adds, and either the upgrade cost or the reason it cannot be upgraded. Show sets the title and
 * close callback and opens the dialog. Each CretateFacility coroutine waits 0.3 s, stores one
 * facility's current and next-level parameters in shared fields, builds the effect text with
 * SetComment and appends a node with AddNode, which reads those fields at once. Closing destroys
 * the nodes, and ClosePopup runs the stored callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FFOAPI;

public class SugorokuFacilityScrollView : PopUpBase {
  [SerializeField]
  private GameObject NodeGmObj;
  [SerializeField]
  private GameObject ContentGmObj;
  [SerializeField]
  private RectTransform ContentTransform;
  [SerializeField]
  private ScrollRect Scroll;
  [SerializeField]
  private RectTransform ScrollBar;
  [SerializeField]
  private int FacilityMax;
  [SerializeField]
  private Text NameText;
  [SerializeField]
  private List<Sprite> TableSpriteList;

  [SerializeField]
  private List<SugorokuFacilityNode> FacilityList = new List<SugorokuFacilityNode>();

  private System.Action CloseCallback;
  private System.Action CloseOneShotCallback;

  //施設のデータで優勢するもの
  private int FacilityID;

  private FFO_LocalMaster.facilitiesFacility FacilityData;
  private FFO_LocalMaster.facilitiesFacilityFacility_parameter NowParameter;
  private FFO_LocalMaster.facilitiesFacilityFacility_parameter NextParameter;

  private int UnlockRank;
  private int ItemID;
  private int AmountCount;
  private string AmountComment = string.Empty;
  private bool AmountActiveFlag;
  private string Comment = string.Empty;
  private bool UpgradeFlag = false;

  /// <summary>
  /// Maps facility_type to a sprite name in TableSpriteList; an unlisted type leaves the name null,
  /// so the node gets no card sprite.
  /// </summary>
  public static readonly Dictionary<string, string> TableImageNameDic = new Dictionary<string,string> {
    { "ENHANCE", "Facility_list_01" },
    { "CAPACITY", "Facility_list_02" },
  };

  void Start() {

  }

  void Update() {

  }

  /// <summary>
  /// 施設一覧を作る
  /// </summary>
  public void Show(string _name, System.Action _callback) {
    NameText.text = _name;

    CloseCallback = _callback;
    // Cleared so that a one-shot callback stored by an earlier Close does not run when this dialog
    // closes.
    CloseOneShotCallback = null;

    // ポップアップの初期状態設定.
    DispGenericDialog_Close(true, ShowStyle.Scale, ClosePopup);
  }

  /// <summary>
  /// ダイアログ出現直後時に呼ばれる.
  /// </summary>
  protected override void DialogShow() {
    OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.SugorokuFacilityList);
  }

  public void OnTapReturn() {
    //連打されると困るのでCloseの方にぬく
    Close();
  }

  public void Close(System.Action _closeCallback = null) {
    // An already inactive dialog runs the callback at once; the callback is still stored
    // afterwards for ClosePopup either way.
    if(!Dialog.activeSelf && _closeCallback != null) {
      _closeCallback();
    }
    ClearNode();
    OnTapGenericDialogCloseButton();

    CloseOneShotCallback = _closeCallback;
  }

  /// <summary>
  /// 做製施設の情報から表示
  /// </summary>
  /// <param name="_staySquareID">Stay square I d.</param>
  /// <param name="_facilityData">Facility data.</param>
  /// <param name="_nowParameter">Now parameter.</param>
  /// <param name="_nextParameter">Next parameter.</param>
  /// <param name="_action">Action.</param>
  public IEnumerator CretateFacility(int _staySquareID, FFO_LocalMaster.facilitiesFacility _facilityData, FFO_LocalMaster.facilitiesFacilityFacility_parameter _nowParameter, FFO_LocalMaster.facilitiesFacilityFacility_parameter _nextParameter, UnityEngine.Events.UnityAction _action) {
    // Everything after this wait runs within one frame, so the fields set below are read by
    // AddNode before any other call can change them.
    yield return new WaitForSeconds(0.3f);

    FacilityData = _facilityData;
    NowParameter = _nowParameter;
    NextParameter = _nextParameter;
    if (NextParameter != null) {
      ItemID = NextParameter.expand_item_id;
      AmountCount = NextParameter.amount;
      UnlockRank = NextParameter.available_rank;
      SetComment();
    } else {
      Comment = string.Empty;
    }
    AddNode(_action);
  }

  public IEnumerator CretateFacility(FFO_LocalMaster.facilitiesFacility _facilityData, UnityEngine.Events.UnityAction _action) {
    yield return new WaitForSeconds(0.3f);
    FacilityData = _facilityData;
    // Offsets 0 and 1 request the current and next level's parameters; a null next level means no
    // effect text is built.
    NowParameter = MenuSugorokuConst.GetFacilityParameter(FacilityData, 0);
    NextParameter = MenuSugorokuConst.GetFacilityParameter(FacilityData, 1);

    Comment = string.Empty;
    if (NextParameter != null) {
      ItemID = NextParameter.expand_item_id;
      AmountCount = NextParameter.amount;
      UnlockRank = NextParameter.available_rank;
      SetComment();
    }
    AddNode(_action);
  }

  /// <summary>
  /// Needs FacilityData and a non-null NextParameter. The gain shown is the next parameter minus
  /// the current one, or the next value alone when there is no current level; for example, 25 and
  /// 20 give 5.
  /// </summary>
  public void SetComment() {
    Comment = TextManager.GetOutGameTextByLabel("txt_w_IncreaseLevel");
    int _calcParam = NextParameter.parameter;
    if (NowParameter != null) {
      _calcParam = NextParameter.parameter - NowParameter.parameter;
    }
    // The five named facilities append a limit-up text. Any other name must contain the wrd_w_Dojo
    // word, and the part of the name before it starts the text; with a current level, the
    // increase-level prefix is dropped.
    switch (FacilityData.name)
    {
    case "茶の間":
      Comment += TextManager.InsertValueOutLabel("txt_w_FriendLimitUp", _calcParam);
      break;
    case "宿屋":
      Comment += TextManager.InsertValueOutLabel("txt_w_UnitLimitUp", _calcParam);
      break;
    case "武器庫":
      Comment += TextManager.InsertValueOutLabel("txt_w_WeaponLimitUp", _calcParam);
      break;
    case "防具庫":
      Comment += TextManager.InsertValueOutLabel("txt_w_ArmorLimitUp", _calcParam);
      break;
    case "装飾庫":
      Comment += TextManager.InsertValueOutLabel("txt_w_AccessoryLimitUp", _calcParam);
      break;
    default:
      if (NowParameter != null)
      {
        Comment = string.Empty;
        // Without that word, IndexOf gives -1 and Substring throws ArgumentOutOfRangeException.
        Comment += FacilityData.name.Substring(0, FacilityData.name.IndexOf(TextManager.GetOutGameTextByLabel("wrd_w_Dojo")));
        Comment += TextManager.InsertValueOutLabel("txt_w_DojoPowerUpAndNextLevel", NowParameter.parameter, _calcParam);
      }
      else
      {
        Comment += FacilityData.name.Substring(0, FacilityData.name.IndexOf(TextManager.GetOutGameTextByLabel("wrd_w_Dojo")));
        Comment += TextManager.InsertValueOutLabel("txt_w_DojoPowerUp", _calcParam);
      }
      break;
    }
  }

  public void AddNode(UnityEngine.Events.UnityAction _action) {
    // CheckUpGrade runs first because it sets AmountComment and AmountActiveFlag, which are used
    // below.
    bool _upgradeFlag = CheckUpGrade();
    GameObject _gmObj = FFO.Instantiate<GameObject>(NodeGmObj);
    SugorokuFacilityNode _createObj = _gmObj.GetComponent<SugorokuFacilityNode>();
    Sprite _icon = null;
    Sprite _card = null;
    Sprite _item = null;
    string _tableResName = string.Empty;
    string _itemName = string.Empty;

    var _facilityData = LocalMasterDataManager.GetFacilities(FacilityData.facility_id);
    _icon = MenuSugorokuConst.GetFacilityIcon(FacilityData.facility_id);

    TableImageNameDic.TryGetValue(_facilityData.facility_type ,out _tableResName);
    foreach (Sprite _tableSprite in TableSpriteList) {
      if (_tableSprite.name.Equals(_tableResName)) {
        _card = _tableSprite;
      }
    }


    // A currency icon is chosen only when the cost is shown and above zero; item names that match
    // neither case leave it null.
    if (AmountActiveFlag && AmountCount > 0 && NextParameter != null) {
      MenuSugorokuConst.UpgreadItemListDic.TryGetValue(NextParameter.expand_item_id, out _itemName);
      switch (_itemName) {
      case "クリスタル":
        _item = MenuIconManager.GetGem();
        break;
      case "ギル":
        _item = MenuIconManager.GetGil();
        break;
      }

    }

    //作成する時は次のレベルの情報ではなく 現在のレベルの情報を表示する
    int _level = 0;
    if (NowParameter != null) {
      _level = NowParameter.lv;
    }

    _createObj.Init(_facilityData.name, _level, Comment, _facilityData.facility_id, AmountComment, _icon, _card, _item, _upgradeFlag, _action);
    _gmObj.SetActive(true);
    _gmObj.transform.SetParent(ContentGmObj.transform, false);
  }

  /// <summary>
  /// Returns whether the node may upgrade, and sets AmountComment and AmountActiveFlag along the
  /// way. The default text joins the consumption and multiplication labels with the count, so a
  /// count of 500 ends in 500. LEVEL_MAX and NOT_UNLOCK swap it for a limit or unlock-rank text and
  /// hide the cost; NOT_ENOUGH keeps the cost but shows it in red.
  /// </summary>
  private bool CheckUpGrade() {
    AmountComment = " " + TextManager.GetOutGameTextByLabel("wrd_w_Consumption") + " " + TextManager.GetOutGameTextByLabel("wrd_w_Multiplication") + AmountCount;
    var _state = MenuSugorokuConst.CheckUpGrade(FacilityData ,NowParameter ,NextParameter);
    {
      if (_state == MenuSugorokuConst.FacilityUpgradeState.LEVEL_MAX) {
        AmountActiveFlag = false;
        //施設のレベルが上限
        AmountComment = TextManager.GetOutGameTextByLabel("txt_w_ReachedLimit2");
        return false;
      }
      else if (_state == MenuSugorokuConst.FacilityUpgradeState.NOT_UNLOCK) {
        AmountActiveFlag = false;
        //施設開放のRankになっている
        AmountComment = TextManager.InsertValueOutLabel("wrd_w_Unlock", UnlockRank);
        return false;
      }
      else {
        AmountActiveFlag = true;
      }
    }

    {
      if (_state == MenuSugorokuConst.FacilityUpgradeState.NOT_ENOUGH) {
        AmountComment = " <color=Red>" + TextManager.GetOutGameTextByLabel("wrd_w_Consumption") + " " + TextManager.GetOutGameTextByLabel("wrd_w_Multiplication") + AmountCount + "</color>";
        return false;
      }
    }

    bool _levelUpFlag = MainMenu.SugorokuData.sugoroku.is_facility_levelup;
    // An affordable ENHANCE facility still needs is_facility_levelup to be false and the stay
    // position to equal its facility id.
    if (FacilityData.facility_type == "ENHANCE") {
      if (_levelUpFlag || MainMenu.SugorokuData.sugoroku.stay_position != FacilityData.facility_id) {
        return false;
      }
    }

    return true;
  }

  //CloseCallbackを呼ぶ
  public void ClosePopup() {
    // Serves as the dialog's close callback: nodes are destroyed first, then Show's callback runs,
    // then the one stored by Close.
    ClearNode();

    if (CloseCallback != null) {
      CloseCallback();
    }
    if (CloseOneShotCallback != null) {
      CloseOneShotCallback();
    }
  }

  public void ClearNode() {
    // Destroy is deferred to the end of the frame, so the nodes remain children until then.
    foreach (Transform _child in ContentGmObj.transform) {
      Destroy(_child.gameObject);
    }
  }

  public void SetActive(bool _active) {
    if (gameObject.activeSelf != _active) {
      gameObject.SetActive(_active);
    }
  }
}
