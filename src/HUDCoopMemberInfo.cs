/*
 * Draws one party member's name and HP gauge over that member on the HUD, keeps the marker inside
 * a fixed area and shows an edge arrow when the member lies beyond it. Start works out the area
 * and hides the object, so Update runs only after Activate or SwapTarget sets a target and shows
 * it. Each frame Update writes the HP ratio to the gauge, projects the target position to HUD
 * space, clamps it and adds AddPosY. With no target it hides itself.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HUDCoopMemberInfo : MonoBehaviour
{
    [SerializeField]
    private float _AddPosY = 40;

    [SerializeField]
    private PlayerController _TargetPlayerController;

    [SerializeField]
    private ActorPlayer _TargetActorPlayer;

    [SerializeField]
    private Transform _TargetTrans;

    [SerializeField]
    private Text _PlayerName;

    /// <summary>
    /// The longest name PlayerName shows before truncating it.
    /// </summary>
    [SerializeField]
    private int _CharacterLimit;

    [SerializeField]
    private Slider _HpGauge;


    [SerializeField]
    private Image _Arrow;

    /// <summary>
    /// Extra inset that Start applies on every side of the clamp area.
    /// </summary>
    public Vector2 OffsetPosition = new Vector2(0, 0);
    private RectTransform __Trans;

    private GameObject __GObj;

    private Vector2 CurrentPos = Vector2.zero;
    private Vector2 MinPosition; 
    private Vector2 MaxPosition;

    /// <summary>
    /// How far from the marker centre the edge arrow is placed, on the side it points to.
    /// </summary>
    public Vector2 ArrowPosition;
    /// <summary>
    /// 初期化完了判定
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// This RectTransform
    /// </summary>
    public RectTransform Trans
    {
        get
        {
            if (__Trans == null)
            {
                __Trans = GetComponent<RectTransform>();
            }
            return __Trans;
        }
    }

    /// <summary>
    /// This GameObject
    /// </summary>
    private GameObject GObj
    {
        get
        {
            if (__GObj == null)
            {
                __GObj = gameObject;
            }
            return __GObj;
        }
    }

    /// <summary>
    /// HP値の追加Y座標
    /// </summary>
    public float AddPosY
    {
        get { return _AddPosY; }
        set { _AddPosY = value; }
    }

    /// <summary>
    /// ターゲットとなるPlayerController
    /// </summary>
    public PlayerController TargetPlayerController
    {
        get { return _TargetPlayerController; }
        set { _TargetPlayerController = value; }
    }

    /// <summary>
    /// ターゲットとなるActorPlayer
    /// </summary>
    public ActorPlayer TargetActorPlayer
    {
        get { return _TargetActorPlayer; }
        set { _TargetActorPlayer = value; }
    }

    /// <summary>
    /// ターゲットのTransform
    /// </summary>
    public Transform TargetTrans
    {
        get { return _TargetTrans; }
        set { _TargetTrans = value; }
    }

    /// <summary>
    /// プレイヤー名
    /// </summary>
    public string PlayerName
    {
        get { return _PlayerName.text; }
        set
        {
            // Names longer than the limit are cut and given an ellipsis: with a limit of 8, a
            // 14-character name keeps its first 8 characters plus "…". Null and empty names pass
            // through unchanged.
            if (!string.IsNullOrEmpty(value) && value.Length > CharacterLimit)
            {
                _PlayerName.text = value.Substring(0, CharacterLimit) + "…";
            }
            else
            {
                _PlayerName.text = value;
            }
        }
    }

    /// <summary>
    /// プレイヤー名の最大文字数
    /// </summary>
    public int CharacterLimit
    {
        get { return _CharacterLimit; }
        set { _CharacterLimit = value; }
    }

    /// <summary>
    /// HPゲージ
    /// </summary>
    public Slider HpGauge
    {
        get { return _HpGauge; }
        set { _HpGauge = value; }
    }
    
    /// <summary>
    /// 方向矢印のUI.Image
    /// </summary>
    public Image Arrow
    {
        get { return _Arrow; }
        set { _Arrow = value; }
    }


    /// <summary>
    /// Use this for initialization
    /// </summary>
    IEnumerator Start()
    {
        isInitialized = false;

        // The ±450 by ±800 box is shrunk on each side by OffsetPosition, half the marker size and
        // the full arrow size. Start computes the bounds once, so later changes to sizes or
        // OffsetPosition do not move them.
        MinPosition = new Vector2(
                      -450 + OffsetPosition.x + Trans.rect.width / 2 + Arrow.rectTransform.rect.width,
                      -800 + OffsetPosition.y + Trans.rect.height / 2 + Arrow.rectTransform.rect.height);

        MaxPosition = new Vector2(
                      450 - OffsetPosition.x - Trans.rect.width / 2 - Arrow.rectTransform.rect.width,
                      800 - OffsetPosition.y - Trans.rect.height / 2 - Arrow.rectTransform.rect.height);


        // Stays hidden until Activate or SwapTarget; Update does not run while the object is
        // inactive.
        GObj.SetActive(false);
        isInitialized = true;
        yield break;
    }

    /// <summary>
    /// Update は毎フレーム呼びだされます。
    /// </summary>
    void Update()
    {
        if (!isInitialized) return;

        if (TargetTrans != null && TargetActorPlayer != null)
        {
            // The gauge receives current HP divided by max HP.
            HpGauge.value = (TargetActorPlayer.CurrentHitPoint / TargetActorPlayer.MaxHitPoint);

            Vector3 addPos= new Vector3(0f, AddPosY, 0f);
            CurrentPos = InGameHUD.WorldToHUDTransPoint(TargetTrans.position);

            // The clamp leaves room for AddPosY, which is added on the next line.
            Trans.localPosition = ForceCornerHUDTransPoint(CurrentPos, addPos);
            Trans.localPosition = Trans.localPosition + addPos;
        }
        else
        {
            GObj.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the actor's Trans, so it needs a non-null actor; SwapTarget has the same requirement.
    /// </summary>
    public void Activate(ActorPlayer _act)
    {
        GObj.SetActive(true);
        TargetActorPlayer = _act;
        TargetTrans = _act.Trans;
    }

    /// <summary>
    /// Has the same effect as Activate; the SetActive call is skipped when the object is already
    /// active.
    /// </summary>
    public void SwapTarget(ActorPlayer _act)
    {
        if (!GObj.activeSelf)
        {
            GObj.SetActive(true);
        }
        TargetTrans = _act.Trans;
        TargetActorPlayer = _act;
    }

    /// <summary>
    /// The two axes clamp separately; if both clamp, the vertical branch sets the arrow last. The
    /// arrow gets 180, 0, 270 or 90 degrees for the left, right, bottom or top edge and is moved to
    /// that side by ArrowPosition.
    /// </summary>
    private Vector2 ForceCornerHUDTransPoint(Vector2 _vec2, Vector3 addPos)
    {
        Vector3 _vec3 = _vec2;
        bool active = false;
        if (_vec3.x < MinPosition.x)
        {
            _vec2.x = MinPosition.x;
            Arrow.rectTransform.eulerAngles = new Vector3(0, 0, 180);
            Arrow.rectTransform.localPosition = new Vector3(-ArrowPosition.x, 0, 0);
            active = true;
        }
        else if (MaxPosition.x < _vec3.x)
        {
            _vec2.x = MaxPosition.x;
            Arrow.rectTransform.eulerAngles = new Vector3(0, 0, 0);
            Arrow.rectTransform.localPosition = new Vector3(ArrowPosition.x, 0, 0);
            active = true;
        }

        if (_vec3.y < MinPosition.y)
        {
            _vec2.y = MinPosition.y;
            Arrow.rectTransform.eulerAngles = new Vector3(0, 0, 270);
            Arrow.rectTransform.localPosition = new Vector3(0, -ArrowPosition.y, 0);
            active = true;
        }
        else if(MaxPosition.y < _vec3.y + addPos.y * 2)
        {
            _vec2.y = MaxPosition.y - addPos.y * 2;
            Arrow.rectTransform.eulerAngles = new Vector3(0, 0, 90);
            Arrow.rectTransform.localPosition = new Vector3(0, ArrowPosition.y, 0);
            active = true;
        }

        Arrow.gameObject.SetActive(active);
        return _vec2;
    }
}
