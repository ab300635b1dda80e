/*
 * Each instance is one square tile on the board minimap. CreateObject binds the tile to a square
 * number, shows the pin and frame when that square is the current stay position, and picks a
 * sprite from the square's kind in the local master data. A tap is passed to the callback set by
 * SetCallBack, together with the tile's position and square number. The scroll code then switches
 * the frame and pin on or off through ActiveFrame, NotActiveFrame, EndMoveEvent and NotActivePin.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SugorokuMiniMapObject : MonoBehaviour {
    [SerializeField]
    private GameObject PinObject;   //場所ピンオブジェクト

    [SerializeField]
    public GameObject FrameObject;  //選択中のフレーム

    public enum MovetateList {
        NONE = 0,
        FOCUS,
        SWIPE,
        TOUCH,
        DICE_MOVE
    }

    public MovetateList NowState;

    private Vector2 _InitPosition;   //生成時のポジション

    public Vector2 InitPosition {
        get { return _InitPosition; }
        set { _InitPosition = value; }
    }

    private float _MoveLog;
    public float MoveLog {
        get { return _MoveLog; }
        set { _MoveLog = value; }
    }

    /// <summary>
    /// Receives the tile's anchored position, its square number and an action that shows this
    /// tile's frame; the receiver decides whether to run that action. While it is null,
    /// OnTouchEvent does nothing.
    /// </summary>
    private System.Action<Vector2, int, System.Action> TouchCallBack;

    [SerializeField]
    private int _SquareNumber;
    public int SquareNumber {
        get { return _SquareNumber; }
        set { _SquareNumber = value; }
    }
    private bool isInitialized;

    void Start() {
        isInitialized = true;
    }

    void Update() {
        if(!isInitialized) {
            return;
        }
    }
    
    //タッチイベントを設定
    public void SetCallBack(System.Action<Vector2, int, System.Action> _callback) {
        TouchCallBack = _callback;
    }

    //ステージ情報を生成
    public void CreateObject(int _squareNumber) {
        // The number must be a valid index into sugoroku_squares, because the sprite lookup below
        // indexes that array with it.
        SquareNumber = _squareNumber;

        //自分のいるマスならピンとフレーム表示
        if(SquareNumber == MainMenu.SugorokuData.sugoroku.stay_position) {
            PinObject.SetActive(true);
            FrameObject.SetActive(true);
        } else {
            if(PinObject.activeSelf) {
                PinObject.SetActive(false);
            }
        }

        //マスの種類によって画像を決めてやる
        FFO_LocalMaster.sugorokusItem sugoroku = LocalMasterDataManager.GetSugorokus(MainMenu.SugorokuData.current_sugoroku_id);
        string kindName = sugoroku.sugoroku_squares[SquareNumber].square_kind;
        // SOUL gets a colour suffix from GetSoulType, FACILITY gets its kind id appended (id 3
        // gives "FACILITY3"), and ITEM uses the kind of the square's first item, so an ITEM square
        // needs at least one item.
        if(kindName == "SOUL") {
            kindName = GetSoulType(kindName, sugoroku.sugoroku_squares[SquareNumber].square_kind_id);
        }else if(kindName == "FACILITY") {
            kindName += sugoroku.sugoroku_squares[SquareNumber].square_kind_id;
        }else if(kindName == "ITEM"){
            kindName = sugoroku.sugoroku_squares[SquareNumber].sugoroku_square_items[0].kind;
        }

        Sprite sprite = MenuSugorokuConst.GetMiniMapSprite(kindName);
        // With no sprite for the kind name, the image keeps whatever sprite it already had.
        if(sprite != null) {
            Image image = GetComponent<Image>();
            image.sprite = sprite;
        }
        //御魂のマスが一部反映されないので処理を追加
        if(!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        isInitialized = true;
    }

    /// <summary>
    /// Maps the soul's name through a fixed colour table and appends the suffix to the kind name.
    /// For a name not in the table, TryGetValue leaves returnKind null, and appending null leaves
    /// "SOUL" unchanged.
    /// </summary>
    private string GetSoulType(string _kindName, int _id) {
        string returnKind = string.Empty;
        FFO_LocalMaster.soulsSoul soul = LocalMasterDataManager.GetSoul(_id);

        Dictionary<string, string> soulKind = new Dictionary<string, string>(){
            {"緑の御魂", "_GREEN"},
            {"黄の御魂", "_YELLOW"},
            {"赤の御魂", "_RED"},
            {"橙の御魂", "_ORANGE"},
            {"青の御魂", "_BLUE"},
            {"紫の御魂", "_PURPLE"},
        };

        soulKind.TryGetValue(soul.name, out returnKind);

        _kindName += returnKind;

        return _kindName;
    }

    //タッチイベント
    public void OnTouchEvent() {
        if(TouchCallBack != null) {
            TouchCallBack(GetComponent<RectTransform>().anchoredPosition,
                                               SquareNumber, delegate {
                                                   FrameObject.SetActive(true);
                                               });
        }
    }

    //フレーム非表示
    public bool NotActiveFrame() {
        if(FrameObject == null) {
            return false;
        }

        if(FrameObject.activeSelf) {
            FrameObject.SetActive(false);
            return true;
        }

        return false;
    }

    public void ActiveFrame(int _squareNumber) {
        if(SquareNumber == _squareNumber) {
            FrameObject.SetActive(true);
        } else {
            NotActiveFrame();
        }
    }

    /// <summary>
    /// Only finished dice moves show the pin, and only on the tile for _frameSquare; pins on other
    /// tiles are left as they are.
    /// </summary>
    public void EndMoveEvent(bool _isSquareMove, int _frameSquare) {
        if(!_isSquareMove) {
            return;
        }

        if(SquareNumber == _frameSquare) {
            PinObject.SetActive(true);
        }
    }

    //ピン非表示
    public bool NotActivePin() {
        if(PinObject.activeSelf) {
            PinObject.SetActive(false);
            return true;
        }
        return false;
    }
}
