/*
 * Shows the running combo count as digit sprites and looks up combo-based critical multipliers,
 * through one static instance that every public static method reads. Awake registers that
 * instance, works out the highest count the digit spots can show and hides everything through
 * EndComboCount. AddCount raises the count, clamps it, reports it to ActorManager and redraws the
 * digits and popup animation. EndComboCount resets the count to zero and hides every spot.
 * DBDataInit loads combo thresholds from the chain database, and GetComboCriticalMagni reads them
 * for the current count, so DBDataInit must run before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンボ数ポップアップHUD.
/// </summary>
public class HUDComboCount : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static methods dereference it with no null check,
    /// so they need a live instance.
    /// </summary>
    private static HUDComboCount _instance;

    /// <summary>
    /// Label images that AddCount shows whenever a combo is on screen.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Image[] FontImageSpot = null;

    /// <summary>
    /// One image per digit, lowest place first; the array length sets ComboMax in Awake.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Image[] NumberImageSpot = null;

    /// <summary>
    /// Digit sprites indexed by digit value, so entries 0 to 9 are read.
    /// </summary>
    [SerializeField]
    private Sprite[] CountNumber = null;

    /// <summary>
    /// Both AddCount and EndComboCount hide these, together with CriticalNumberImageSpot.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Image[] CriticalFontImageSpot = null;

    [SerializeField]
    private UnityEngine.UI.Image[] CriticalNumberImageSpot = null;

    [SerializeField]
    private Sprite[] CriticalNumber = null;

    /// <summary>
    /// Popup animation object that AddCount switches off and on to replay it.
    /// </summary>
    [SerializeField]
    private GameObject AnimeObj = null;

    /// <summary>
    /// コンボ数.
    /// </summary>
    private int ComboCount;

    /// <summary>
    /// コンボ有効フラグ.
    /// </summary>
    private bool ComboActive;

    /// <summary>
    /// コンボ上限値.
    /// </summary>
    private int ComboMax;

    private RectTransform __Trans;

    private GameObject __GObj;


    /// <summary>
    /// 会心倍率.
    /// </summary>
    private float CriticalMagni;

    [Serializable]
    public struct ComboCritState
    {
        public int ComboCount;
        public float CriticalMagni;
    }
    /// <summary>
    /// Thresholds kept in database order; GetComboCriticalMagni relies on ascending ComboCount and
    /// throws while this is still null.
    /// </summary>
    public List<ComboCritState> ComboCriticalStateList = null;


    /// <summary>
    /// 初期化完了判定
    /// </summary>
    private bool isInitialized;


    /// <summary>
    /// インスタンスの取得.
    /// </summary>
    public static HUDComboCount Instance
    {
        get { return _instance; }
    }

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
    /// 起動時処理.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("シングルトンのスクリプト「InGameQuestIntro」が複数存在するようです。");
        }
        _instance = this;

        // 数字最大値を設定.
        int itemp1 = 1;
        int itemp2 = 10;
        // ComboMax is 10 to the power of the digit-spot count, minus one: with 3 number spots the
        // loop reaches 1000, so the cap is 999.
        for (int i = 0; i < _instance.NumberImageSpot.Length; i++)
        {
            itemp1 *= itemp2;
        }
        itemp1--;

        _instance.ComboMax = itemp1;
        CriticalMagni = 0.0f;

        // The HUD starts hidden, with a zero count.
        EndComboCount();
    }


    /// <summary>
    /// Use this for initialization
    /// </summary>
    IEnumerator Start()
    {
        // Update does nothing until this flag is set.
        isInitialized = false;
        
        isInitialized = true;
        yield break;
    }

    /// <summary>
    /// 毎フレーム起こる更新処理.
    /// </summary>
    private void Update()
    {
        if (!isInitialized) return;

        ComboCountUpdate();
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {

        if (_instance == this)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }


    /// <summary>
    /// Rebuilds the threshold list from scratch in the row order of the chain database: each row's
    /// Combo becomes the threshold and its Gain the multiplier.
    /// </summary>
    public static void DBDataInit()
    {
        var list = SingletonMonoBehaviourFast<DataSocket>.Instance.GetAllCainDBList();
        _instance.ComboCriticalStateList = new List<ComboCritState>();

        foreach ( ChainDB.Data tData in list )
        {
            var data = new ComboCritState();
            data.ComboCount = tData.Combo;
            data.CriticalMagni = tData.Gain;
            _instance.ComboCriticalStateList.Add(data);
        }
    }



    #region "外部から呼ばれる系".

    /// <summary>
    /// コンボカウント加算.
    /// </summary>
    public static void AddCount(int _addPoint = 1)
    {
        _instance.ComboCount += _addPoint;
        _instance.ComboActive = true;
        // The voice plays only when the count lands exactly on 20 before clamping, so an increment
        // that jumps past 20 does not trigger it.
        if (_instance.ComboCount == 20)
        {
            FFOAudio.PlayVoice(
                FFOAudio.VoicePattern.Action_000,
                ActorManager.MyPlayerController.CurrentActivePlayer.UnitInfo.id,
                100);
        }
        

        // Clamping keeps the count within what the digit spots can display.
        if (_instance.ComboMax < _instance.ComboCount)
        {
            _instance.ComboCount = _instance.ComboMax;
        }
        ActorManager.RegistMaxChain(_instance.ComboCount);

        foreach (var tItem in _instance.FontImageSpot)
        {
            tItem.gameObject.SetActive(true);
        }

        // コンボ数.
        int itemp1 = 1;

        // Digits are filled from the lowest place upward, and a spot whose place value exceeds the
        // count is hidden. For 47 with three spots: place 1 shows 7, place 10 shows 4 and place
        // 100 is hidden.
        foreach (var tItem in _instance.NumberImageSpot)
        {
            // アクティブ設定と値へのスプライト代入.
            if (itemp1 > _instance.ComboCount)
            {
                // 表示する必要が無いので非アクティブ設定.
                tItem.gameObject.SetActive(false);
            }
            else
            {
                // 表示する必要を感じたので値を書き込んだ後にアクティブ設定.
                int itemp2 = (_instance.ComboCount / itemp1) % 10; 
                tItem.sprite = _instance.CountNumber[itemp2];
                tItem.gameObject.SetActive(true);

                itemp1 *= 10;
            }
        }

        // Turning the object off and then on makes Unity run its enable-time behaviour again, so
        // the popup replays on each hit.
        _instance.AnimeObj.SetActive(false);
        _instance.AnimeObj.SetActive(true);

        // 会心系アクティブ設定.
        foreach (var tItem in _instance.CriticalFontImageSpot)
        {
            tItem.gameObject.SetActive(false);
        }

        foreach (var tItem in _instance.CriticalNumberImageSpot)
        {
            tItem.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// コンボ終了処理.
    /// </summary>
    public static void EndComboCount()
    {
        // Awake also calls this, so the HUD starts blank.
        _instance.ComboActive = false;
        _instance.ComboCount = 0;

        foreach (var tItem in _instance.NumberImageSpot)
        {
            tItem.gameObject.SetActive(false);
        }

        foreach (var tItem in _instance.FontImageSpot)
        {
            tItem.gameObject.SetActive(false);
        }

        foreach (var tItem in _instance.CriticalFontImageSpot)
        {
            tItem.gameObject.SetActive(false);
        }

        foreach (var tItem in _instance.CriticalNumberImageSpot)
        {
            tItem.gameObject.SetActive(false);
        }
    }

    #endregion
    #region "updateから呼ばれる系".

    /// <summary>
    /// コンボカウント更新系.
    /// </summary>
    public static void ComboCountUpdate()
    {
    }

    /// <summary>
    /// Walks the list in order, keeping the multiplier of the last threshold the count has reached
    /// and stopping at the first one it has not. With thresholds (10, 1.1) and (30, 1.2), a count
    /// of 25 gives 1.1, 5 gives 1.0 and 40 gives 1.2. The early break assumes ascending thresholds.
    /// </summary>
    public static float GetComboCriticalMagni()
    {
        float ret = 1.0f;

        foreach (var data in _instance.ComboCriticalStateList)
        {
            if ( _instance.ComboCount >= data.ComboCount )
            {
                ret = data.CriticalMagni;
            }
            else
            {
                break;
            }
        }

        return ret;

    }

    #endregion
}
