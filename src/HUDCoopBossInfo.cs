/*
 * Places a marker over the current boss on the HUD, keeps it inside a fixed area and points an
 * edge arrow toward the boss when the boss lies beyond that area. Start works out the area from
 * the marker and arrow sizes and hides the object, so Update runs only after Activate(int) shows
 * it again. Update then polls ActorManager.CurrentBossEnemy until a boss is bound. Each frame
 * after that it projects the boss position to HUD space, clamps it and offsets it by AddPosY.
 * FlashArrow arms a timed alpha pulse on the arrow, which Update plays while a target is bound.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HUDCoopBossInfo : MonoBehaviour
{
    [SerializeField]
    private float _AddPosY = 40;

    [SerializeField]
    private ActorEnemy _TargetActorEnemy;

    [SerializeField]
    private Transform _TargetTrans;

    [SerializeField]
    private Image _Arrow;
    [SerializeField]
    private Vector2 _ArrowPosition;


    [SerializeField]
    private int _BossID = -1;

    [HideInInspector]
    public float LastModifiedTime;

    private bool _isFlash = false;

    /// <summary>
    /// Seconds since FlashArrow armed the pulse; compared against _startTime and _alertTime.
    /// </summary>
    private float _dletaTime = 0;
    private float _alertTime = 0;
    private float _intervalTime = 0;
    private float _startTime = 0;


    private RectTransform __Trans;

    private GameObject __GObj;

    private Vector2 CurrentPos = Vector2.zero;
    private Vector2 MinPosition;
    private Vector2 MaxPosition;



    /// <summary>
    /// 初期化完了判定
    /// </summary>
    private bool isInitialized;
    private bool loadEnemy;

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
    /// ターゲットとなるActorEnemy
    /// </summary>
    public ActorEnemy TargetActorEnemy
    {
        get { return _TargetActorEnemy; }
        set { _TargetActorEnemy = value; }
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
    /// 方向矢印のUI.Image
    /// </summary>
    public Image Arrow
    {
        get { return _Arrow; }
        set { _Arrow = value; }
    }


    public Vector2 ArrowPosition
    {
        get { return _ArrowPosition; }
        set { _ArrowPosition = value; }
    }

    public int BossID
    {
        get { return _BossID; }
        set { _BossID = value; }
    }

    public bool isFlash
    {
        get { return _isFlash; }
        private set { _isFlash = value; }
    }



    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        isInitialized = false;
        // The ±450 by ±800 box is shrunk by half the marker size plus the full arrow size. For a
        // 100-wide marker and a 20-wide arrow, x ranges from -380 to 380.
        MinPosition = new Vector2(
                      -450 + Trans.rect.width / 2 + Arrow.rectTransform.rect.width,
                      -800 + Trans.rect.height / 2 + Arrow.rectTransform.rect.height);

        MaxPosition = new Vector2(
                      450 - Trans.rect.width / 2 - Arrow.rectTransform.rect.width,
                      800 - Trans.rect.height / 2 - Arrow.rectTransform.rect.height);

        GObj.SetActive(false);
        Arrow.gameObject.SetActive(false);
        isInitialized = true;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {

        if (!isInitialized) return;
        // Binding is retried every frame until a boss exists and both target fields are set. After
        // that the poll stops until Activate(int) clears loadEnemy.
        if(!loadEnemy)
        {

            ActorEnemy tActorEnemy = ActorManager.CurrentBossEnemy;
            if (tActorEnemy == null) return;

            Activate(tActorEnemy);

            if (TargetTrans != null && TargetActorEnemy != null)
            {
                loadEnemy = true;
            }
        }

        if (TargetTrans != null && TargetActorEnemy != null )
        {
            Vector3 addPos = new Vector3(0f,  AddPosY, 0f);
            CurrentPos = InGameHUD.WorldToHUDTransPoint(TargetTrans.position);

            // The clamp leaves room for AddPosY, which is added on the next line.
            Trans.localPosition = ForceCornerHUDTransPoint(CurrentPos, addPos);
            Trans.localPosition = Trans.localPosition + addPos;

            if (isFlash)
            {
                _dletaTime += Time.deltaTime;
                // Nothing happens for _startTime seconds; then the alpha pulses for _alertTime
                // seconds; then it returns to 1 and the flash ends.
                if (_dletaTime > _startTime)
                {
                    if (_dletaTime > _alertTime + _startTime)
                    {
                        Arrow.color = new Color(Arrow.color.r, Arrow.color.g, Arrow.color.b, 1);
                        isFlash = false;
                    }
                    else
                    {
                        // Alpha is |sin(π·t/interval)|, one fade to zero and back per interval.
                        // With an interval of 0.4, alpha is 1 at 0.2 seconds into the pulse and 0
                        // at 0.4.
                        float _result = Mathf.PI / _intervalTime * (_dletaTime - _startTime);
                        _result = Mathf.Abs(Mathf.Sin(_result));
                        Arrow.color = new Color(Arrow.color.r, Arrow.color.g, Arrow.color.b, _result);
                    }
                }
            }
        }
        else
        {
            // Losing the target hides the marker, which also stops Update until the next
            // Activate(int).
            GObj.SetActive(false);
            Arrow.gameObject.SetActive(false);
        }
    }

    public void Activate(int _bossID)
    {
        // Enables the marker so Update runs; loadEnemy is set below from the new ID.
        GObj.SetActive(true);
        BossID = _bossID;

        TargetTrans = null;
        TargetActorEnemy = null;
        // An ID of -1 marks binding as done with no target, so the next Update hides the marker
        // instead of polling for a boss.
        loadEnemy = (BossID == -1);

        // Cancels any running pulse and restores full arrow opacity.
        isFlash = false;
        Arrow.color = new Color(Arrow.color.r, Arrow.color.g, Arrow.color.b, 1);
    }

    [ContextMenu("Debug Flash Arrow")]
    public void FlashArrow()
    {
        // Waits 0.4, then pulses for 2 at 0.4 per pulse, which gives five pulses.
        FlashArrow(0.4f, 2f, 0.4f);
    }

    public void FlashArrow(float _start)
    {
        FlashArrow(_start, 2f, 0.4f);
    }

    public void FlashArrow(float _start, float _alert, float _interval)
    {
        // Ignored while the marker is hidden; otherwise it restarts the timer and replaces any
        // pulse in progress.
        if (GObj.activeSelf)
        {
            isFlash = true;
            _startTime = _start;
            _alertTime = _alert;
            _intervalTime = _interval;
            _dletaTime = 0;
        }
    }


    private void Activate(ActorEnemy _act)
    {
        TargetActorEnemy = _act;
        TargetTrans = _act.Trans;
    }

    /// <summary>
    /// The two axes are clamped separately. When both clamp, the vertical branch runs last and
    /// decides the arrow's angle and position. The arrow is shown only if some clamp happened.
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
        else if (MaxPosition.y < _vec3.y + addPos.y * 2)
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
