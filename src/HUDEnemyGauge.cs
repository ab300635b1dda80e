/*
 * Floats an HP gauge and an element icon over one enemy on the HUD. Activate(ActorEnemy) binds the
 * enemy, fills in the gauge and icon and shows the object. Update then follows the enemy each
 * frame. It hides the gauge when the enemy is gone or IsInbox, or when the gauge is not targeted
 * and InGameHUD.EnemyGaugeDispTime has passed since LastModifiedTime. Release and
 * Activate(ActorPlayer) hide it and clear IsTarget.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HUDEnemyGauge : MonoBehaviour
{
    [SerializeField]
    private Slider _HPSlider;

    [SerializeField]
    private Image _TypeSpr;

    private RectTransform __Trans;
    
    private GameObject __GObj;

    /// <summary>
    /// 初期化完了判定
    /// </summary>
    private bool isInitialized;

    #region Property

    /// <summary>
    /// このゲームオブジェクトのTransform。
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
    /// このゲームオブジェクト。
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
    /// HP値の表示ゲージ
    /// </summary>
    public Slider HPSlider
    {
        get { return _HPSlider; }
    }

    /// <summary>
    /// 属性アイコンのUI.Image
    /// </summary>
    public Image TypeSpr
    {
        get { return _TypeSpr; }
        set { _TypeSpr = value; }
    }


    /// <summary>
    /// HP値の追加Y座標
    /// </summary>
    public float AddPosY
    {
        get;
        set;
    }

    /// <summary>
    /// ステータスモジュールの最終値変更時間
    /// </summary>
    public float LastModifiedTime
    {
        get;
        set;
    }

    /// <summary>
    /// ターゲットとなるActorEnemy
    /// </summary>
    private ActorEnemy TargetEnemy
    {
        get;
        set;
    }

    /// <summary>
    /// ターゲットID格納用
    /// </summary>
    public int TargetID
    { 
        get;
        private set;
    }
    
    /// <summary>
    /// ターゲットするフラグ
    /// </summary>
    public bool IsTarget
    {
        get;
        set;
    }

    #endregion

    #region Method

    /// <summary>
    /// Use this for initialization
    /// </summary>
    IEnumerator Start()
    {
        isInitialized = false;

        // Overrides any AddPosY that was assigned before Start ran.
        AddPosY = 70f;
        LastModifiedTime = 0.0f;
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

        // Activate does not update LastModifiedTime, so a gauge that is not targeted stays visible
        // only while Time.time is within EnemyGaugeDispTime of the last value set. This check
        // hides the object, but the positioning below still runs in this frame.
        if (!IsTarget
          && Time.time > LastModifiedTime + InGameHUD.EnemyGaugeDispTime)
        {
            GObj.SetActive(false);
        }

        if (TargetEnemy != null
            && !TargetEnemy.IsInbox
            )
        {
            Vector3 addPos = new Vector3(0f, AddPosY, 0f);
            Trans.localPosition = InGameHUD.WorldToHUDTransPoint(TargetEnemy.transform.position);
            Trans.localPosition = Trans.localPosition + addPos;
        }
        else
        {
            // With no enemy, or an enemy flagged IsInbox, the gauge is hidden and targeting is
            // dropped.
            GObj.SetActive(false);
            IsTarget = false;
        }
    }

    /// <summary>
    /// 情報の同期
    /// </summary>
    public void Activate(ActorPlayer _act)
    {
        // A player target only clears the gauge.
        Release();
    }


    public void Activate(ActorEnemy _act)
    {
        // The gauge shows current HP divided by the max HP from DynaParam.
        float ret = _act.CurrentHitPoint / _act.DynaParam.MaxHitPoint;
        HPSlider.value = ret;
        // TargetID holds the Unity instance ID of the enemy component.
        TargetID = _act.GetInstanceID();
        TargetEnemy = _act;

        // Positioned at once, so the first visible frame already sits over the enemy.
        Vector3 addPos = new Vector3(0f, AddPosY, 0f);
        Trans.localPosition = InGameHUD.WorldToHUDTransPoint(TargetEnemy.transform.position);
        Trans.localPosition = Trans.localPosition + addPos;

        Sprite tsp = SkillIconManager.GetElementIcon((int)_act.EnemyStatus.ActorStates.CharDefenceType);
        bool isEventSprite = false;
        TypeSpr.color = Color.white;

        // Defence type 0 hides the icon; any other type shows it only when SkillIconManager
        // returns a sprite.
        if ((int)_act.EnemyStatus.ActorStates.CharDefenceType == 0 && !isEventSprite)
        {
            TypeSpr.enabled = false;
        }
        else
        {
            if (tsp != null)
            {
                TypeSpr.enabled = true;
                TypeSpr.sprite = tsp;
            }
            else
            {
                TypeSpr.enabled = false;
            }
        }

        // Shown last, after the gauge, position and icon are set.
        GObj.SetActive(true);
    }

    /// <summary>
    /// 情報の解放
    /// </summary>
    public void Release()
    {
        GObj.SetActive(false);
        IsTarget = false;
    }

    #endregion
}
