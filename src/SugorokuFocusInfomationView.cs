/*
 * Shows an icon and caption for a focused board square. Init reads the square from the current
 * board's master data, clamps the square's stay count into its item array and picks a kind from
 * the first item or the square kind. It then hands off to a setter that fills the sprite image,
 * loads a map texture into the raw image, or creates an item icon under Trans. Item icons start
 * hidden, and EndTweenAnimation reveals them by ItemKind. SetActiveSquareFocusInfomation(false)
 * clears the caption and images and destroys a created icon.
 */
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

public class SugorokuFocusInfomationView : MonoBehaviour {
  [SerializeField]
  private GameObject FocusSquareInfomationGmObj;
  [SerializeField]
  private RectTransform Trans;
  [SerializeField]
  private CommonMenuBase Icon;
  [SerializeField]
  private RawImage IconRawImage;
  [SerializeField]
  private Image IconImage;
  [SerializeField]
  private Text FocusSquareInfomationComment;

  private string ItemKind = string.Empty;

  /// <summary>
  /// Both visibility properties call SetActive only when the state changes.
  /// </summary>
  private bool MapImageActive {
    get {
      return IconRawImage.gameObject.activeSelf;
    }
    set {
      if (IconRawImage.gameObject.activeSelf != value) {
        IconRawImage.gameObject.SetActive(value);
      }
    }
  }

  private bool ImageActive {
    get {
      return IconImage.gameObject.activeSelf;
    }
    set {
      if (IconImage.gameObject.activeSelf != value) {
        IconImage.gameObject.SetActive(value);
      }
    }
  }

  /// <summary>
  /// マップにフォーカスした時に表示されるオブジェクトの表示を切り替える
  /// </summary>
  /// <param name="_active">If set to <c>true</c> active.</param>
  public void SetActiveSquareFocusInfomation(bool _active) {
    if (!_active) {
      ImageActive = false;
      MapImageActive = false;
      FocusSquareInfomationComment.text = string.Empty;
      // GetComponentInChildren also checks this object itself and, by default, only active
      // objects, so at most one active icon is destroyed.
      CommonMenuBase _cmb = base.gameObject.GetComponentInChildren<CommonMenuBase>();
      if (_cmb != null) {
        Destroy(_cmb.gameObject);
      }
      Icon = null;
    }

    if (FocusSquareInfomationGmObj.activeSelf != _active) {
      FocusSquareInfomationGmObj.SetActive(_active);
    }
  }

  public bool Init(int _focusSquare) {
    // The focused index must lie inside the board's squares; stay_counts is indexed the same way
    // below.
    FFO_LocalMaster.sugorokusItemSugoroku_square _square = LocalMasterDataManager.GetSugorokus(MainMenu.SugorokuData.current_sugoroku_id).sugoroku_squares[_focusSquare];
    // Squares with no items return false and change nothing, except FACILITY squares, which go on
    // even with no items.
    if (_square.sugoroku_square_items.Length == 0 && _square.square_kind != "FACILITY") {
      //なにも入っていないマスなのでなにもしない
      return false;
    }

    //アイコンリセット
    IconImage.sprite = null;
    IconRawImage.texture = null;
    // Icon is nulled here, so SetIconEquipment only sees an icon it creates itself.
    Icon = null;
    int _stayCnt = MainMenu.SugorokuData.sugoroku.stay_counts[_focusSquare];

    // The stay count indexes the square's items. Outside facility-icon squares it is clamped: with
    // 3 items, a count of 5 becomes 2 and -1 becomes 0.
    if (_square.square_kind != MenuSugorokuConst.FacilityIconImageName) {
      if (_stayCnt >= _square.sugoroku_square_items.Length) {
        _stayCnt = _square.sugoroku_square_items.Length - 1;
      } else if (_stayCnt < 0) {
        _stayCnt = 0;
      }
    }
    // Squares without items take the square kind, so a facility square with no items lands in the
    // FACILITY case.
    if (_square.sugoroku_square_items.Length == 0) {
      ItemKind = _square.square_kind;  
    } else {
      ItemKind = _square.sugoroku_square_items[0].kind;
    }

    // Kinds not listed here set no icon or caption.
    switch (ItemKind) {
    case "PARAMETER":
      SetIconParameter(_square.square_kind);
      break;
    case "SOUL":
      SetSoulIcon(_square.sugoroku_square_items[_stayCnt].item_id, new Vector2(128 , 128));
      break;
    case "FACILITY":
      SetFacilityIcon(_square.square_kind, _square.square_kind_id, new Vector2(150 , 135));
      break;
    case "MAP":
    case "WEAPON":
    case "ARMOR":
    case "ACCESSORY":
    case "UNIT":
      SetItemIcon (_focusSquare, _square);
      break;
    case "BLANK":
      FocusSquareInfomationComment.text = "空き地";
      MapImageActive = false;
      ImageActive = false;
      break;
    }

    // Squares with items, other than FACILITY, DIE and BLANK, get the clamped item's count
    // appended; for example, a count of 3 adds ×3.
    if (_square.sugoroku_square_items.Length != 0 && _square.square_kind != "FACILITY" && _square.square_kind != "DIE" && _square.square_kind != "BLANK") {
      FocusSquareInfomationComment.text += "×" + _square.sugoroku_square_items[_stayCnt].count;
    }

    return true;

  }


  /// <summary>
  /// Uses a 105 by 105 size and the caption from SquareNameDic; START/GOAL swaps in the gem sprite,
  /// its own caption and a 98 by 114 size. The caption and visibility change only when a sprite was
  /// found, so any other name only resizes the image.
  /// </summary>
  public void SetIconParameter(string _itemName) {
    Vector2 _vec = new Vector2(105, 105);
    Sprite _sp = null;
    string _crmListWord = string.Empty;

    MenuSugorokuConst.SquareNameDic.TryGetValue(_itemName, out _crmListWord);
    switch (_itemName) {
    case "MANA":
      _sp = MenuIconManager.GetMana();
      break;
    case "GIL":
      _sp = MenuIconManager.GetGil();
      break;
    case "START/GOAL":
      _sp = MenuIconManager.GetGem();
      _crmListWord = "クリスタル";
      _vec = new Vector2(98, 114);
      break;
    }

    IconImage.rectTransform.sizeDelta = _vec;

    if (_sp != null) {
      IconImage.sprite = _sp;
      FocusSquareInfomationComment.text = _crmListWord;
      MapImageActive = false;
      ImageActive = true;
    }
  }

  public void SetSoulIcon(int _soulID, Vector2 _sizeDelta) {
    Sprite _sp = MenuIconManager.GetSoulItemIcon(_soulID);
    IconImage.rectTransform.sizeDelta = _sizeDelta;
    string _soulSize = MainMenuConst.GetSoulSizeKind(_soulID);

    if (_sp != null) {
      IconImage.sprite = _sp;
      MapImageActive = false;
      ImageActive = true;
    }
    // The caption is set even when no sprite was found.
    FocusSquareInfomationComment.text = "御魂" + _soulSize;

  }

  private void SetFacilityIcon(string _name, int _id ,Vector2 _sizeDelta) {
    string _addLevelStr = string.Empty;
    // The level comes from the live facility list matched by id, while the caption name comes from
    // master data; for example, level 3 gives the name, a line break and Lv.3.
    FFOAPI.Facility _fInfo = System.Array.Find(MainMenu.SugorokuFacility.facilities, _ret => _ret.facility_id == _id);
    int _lv = _fInfo.lv;
    _addLevelStr = "\nLv." + _lv;
    string _name2 = LocalMasterDataManager.GetFacilities(_id).name;

    IconImage.rectTransform.sizeDelta = _sizeDelta;
    Sprite _icon = MenuSugorokuConst.GetFacilityIcon(_fInfo.facility_id);
    if (_icon != null) {
      IconImage.sprite = _icon;
      MapImageActive = false;
      ImageActive = true;
    }
    FocusSquareInfomationComment.text = _name2 + _addLevelStr;
  }

  public void SetItemIcon(int _position, FFO_LocalMaster.sugorokusItemSugoroku_square _square) {
    // Repeats Init's clamp of the stay count; for example, 4 with 2 items gives 1.
    int _stayCnt = MainMenu.SugorokuData.sugoroku.stay_counts[_position];
    if (_stayCnt >= _square.sugoroku_square_items.Length) {
      _stayCnt = _square.sugoroku_square_items.Length - 1;
    } else if (_stayCnt < 0) {
      _stayCnt = 0;
    }
    string _itemName = _square.sugoroku_square_items[_stayCnt].kind;

    if (IconRawImage.gameObject.activeSelf) {
      IconRawImage.gameObject.SetActive(false);
    }
    // The kind of the clamped item, not the first item, decides between the map and equipment
    // paths.
    if (_itemName == "MAP") {
      SetMapIcon(_square.sugoroku_square_items[_stayCnt].item_id, _square.sugoroku_square_items[_stayCnt].kind);
    } else {
      SetIconEquipment(_square, _stayCnt);
    }
  }

  /// <summary>
  /// 武器・防具・御魂のIconを作る
  /// </summary>
  /// <param name="_square">Square.</param>
  /// <param name="_stayCnt">Stay count.</param>
  private void SetIconEquipment(FFO_LocalMaster.sugorokusItemSugoroku_square _square, int _stayCnt) {
    string _kindName = _square.sugoroku_square_items[_stayCnt].kind;
    // ItemKind is overwritten with the clamped item's kind, so EndTweenAnimation acts on this
    // item's kind.
    ItemKind = _kindName;
    switch (_kindName) {
    case "WEAPON":
      FFO_LocalMaster.weaponsWeapon _w = LocalMasterDataManager.GetWeapon(_square.sugoroku_square_items[_stayCnt].item_id);
      if (_w != null) {
        Icon = CommonMenuWeapon.Create(Trans ,_w ,CommonMenuBase.IconSize.Medium);
        // Here, name is this component's Object.name, so each case renames this GameObject, and
        // SetComment below reads it back.
        name = _w.name;
      }
      break;
    case "ARMOR":
      FFO_LocalMaster.armorsArmor _a = LocalMasterDataManager.GetArmor(_square.sugoroku_square_items[_stayCnt].item_id);
      if (_a != null) {
        Icon = CommonMenuArmor.Create(Trans ,_a ,CommonMenuBase.IconSize.Medium);
        name = _a.name;
      }
      break;
    case "ACCESSORY":
      FFO_LocalMaster.accessoriesAccessory _ac = LocalMasterDataManager.GetAccessory(_square.sugoroku_square_items[_stayCnt].item_id);
      if (_ac != null) {
        MenuEnums.EQUIPMENT_CATEGORY _category = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[_ac.equipment_type_id];
        Icon = CommonMenuAccessory.Create(Trans , _category ,_ac ,CommonMenuBase.IconSize.Medium);
        name = _ac.name;
      }
      break;
    case "UNIT":
      FFO_LocalMaster.unitsUnit _u = LocalMasterDataManager.GetUnit(_square.sugoroku_square_items[_stayCnt].item_id);
      if (_u != null) {
        Icon = CommonMenuUnit.Create(Trans ,_u ,CommonMenuBase.IconSize.Medium);
        name = _u.name;
      }
      break;
    default:
      break;
    }
    // The icon is moved from Trans to this object while keeping its world position, stays hidden
    // until EndTweenAnimation and is shifted 15 units left; both images are hidden.
    if (Icon != null) {

      SetComment(name);
      Icon.transform.SetParent(gameObject.transform);
      Icon.ShowRarity = true;
      Icon.ShowSortResult = false;

      Icon.gameObject.SetActive(false);
      RectTransform _rectTrans = Icon.gameObject.GetComponent<RectTransform>();
      Vector2 _position = _rectTrans.localPosition;
      _position.x -= 15;
      _rectTrans.localPosition = _position;
      ImageActive = false;
      MapImageActive = false;

    }
  }

  /// <summary>
  /// マップのIconをセット
  /// </summary>
  /// <param name="_id">Identifier.</param>
  /// <param name="_itemName">アイテムの名前.</param>
  private void SetMapIcon(int _id, string _itemName) {

    ItemKind = _itemName;
    if (IconImage.gameObject.activeSelf) {
      IconImage.gameObject.SetActive(false);
    }

    FFO_LocalMaster.mapsMap _mapData = LocalMasterDataManager.GetMap(_id);
    if (_mapData != null) {
      SetComment(_mapData.name);

      // A failed load retries once with a fixed default icon; the retry passes no failure
      // callback, so it stops there.
      LoadMapIcon(_mapData.image_name, ()=> {
        // 画像読み込めなかった場合はデフォルト画像読み込み
        LoadMapIcon("THUM_MAP_0001", null);
      });
    }

    return;
  }

  private void LoadMapIcon(string _mapName, System.Action _failureCallBack) {

    // The result arrives in a callback; on success, the raw image shows as soon as the callback
    // fires, before EndTweenAnimation.
    AssetBundleManager.LoadMapQuestIcon(_mapName
      , (_ret) => {
        if (_ret != null) {
          IconRawImage.texture = _ret;
          MapImageActive = true;
        } else {
          Debug.LogWarning("マップアイコン" + _mapName + "がありません。");

          if (_failureCallBack != null) {
            _failureCallBack();
          }
        }
      });
  }


  private void SetComment(string _name) {
    FocusSquareInfomationComment.text = _name;

    // A caption of exactly seven characters gets a trailing line break; captions of other lengths
    // are left as is.
    if (FocusSquareInfomationComment.text.Length == 7) {
      FocusSquareInfomationComment.text += "\n";
    }
  }

  public void EndTweenAnimation() {
    // Reveals what the setters prepared. Equipment kinds expect Icon to have been created by
    // SetIconEquipment, and MAP shows the raw image only once a texture has loaded. Kinds not
    // listed, such as PARAMETER, SOUL or FACILITY, keep what their setters already showed.
    switch (ItemKind) {
    case "ARMOR":
    case "WEAPON":
    case "ACCESSORY":
    case "UNIT":
      Icon.gameObject.SetActive(true);
      break;
    case "MAP":
      if (IconRawImage.texture != null) {
        MapImageActive = true;
      }
      ImageActive = false;
      break;
    case "ITEM":
      MapImageActive = false;
      ImageActive = true;
      break;
    default:
      break;
    }

  }

}
