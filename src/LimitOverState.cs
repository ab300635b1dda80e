/*
 * Drives the limit-over result window: base stats, stat changes, rank icons and a level gauge.
 * InitParameter takes the old level from PlayerUnit.limitover and a target level capped at the
 * master maximum. StertCalcLimitOver shows the target stats and icons and sets calcFlag. Update
 * then calls AddParameter each frame, which counts the gauge from the old to the target level over
 * MAX_ADDCOUNT seconds of unscaled time. The button becomes interactable when the count ends with
 * no rank-up animation shown, or when RankUpEventAnimeCR finishes. A TweenPos on the same object
 * slides the window in and out.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using NORVIRIX;
using System.Collections;
using System.Collections.Generic;
using FFO_LocalMaster;

public class LimitOverState : MonoBehaviour {
  [SerializeField]
  private  StatusData nowStatus;
  /// <summary>
  /// Groups the window's UI references; each method fills one part of the display from unit data.
  /// </summary>
  [Serializable]
  private class StatusData {
    [SerializeField]
    private Image RankIcon;

    [SerializeField]
    private Text Percent;
    
    [SerializeField]
    private List<Slider> SliderList;


    /** ゲージ長さ */
    public float LimitValue {
      private get { return SliderList[0].value; }
      // Every slider gets the same value so they stay in step; the getter reads only the first, so
      // SliderList must not be empty.
      set {
        foreach(Slider sl in SliderList) {
          sl.value = value;
        }
      }
    }
    
    
    [SerializeField]
    private Text HP;

    [SerializeField]
    private Text MP;

    [SerializeField]
    private Text STR;

    [SerializeField]
    private Text DEF;
    
    [SerializeField]
    private Text MSTR;

    [SerializeField]
    private Text MDEF;
    

    [SerializeField]
    private Text AddHP;

    [SerializeField]
    private Text AddMP;

    [SerializeField]
    private Text AddSTR;

    [SerializeField]
    private Text AddDEF;

    [SerializeField]
    private Text AddMSTR;

    [SerializeField]
    private Text AddMDEF;

    public void SetBase(FFOAPI.Unit _unit) {
      var pardata = UnitParameterCalculation.UnitBaseParameterCalculate(_unit);
      SetBase( pardata.HP , pardata.MP , pardata.STR , pardata.DEF , pardata.MSTR , pardata.MDEF );
    }

    /// <summary>
    /// Both stat sets come from the same base stats, one at the unit's stored limitover and one at
    /// newLv. For example, HP going from 50 to 80 shows AddHP as "+80" in green.
    /// </summary>
    public void SetNextValue(FFOAPI.Unit _unit , float newLv) {
      var basepardata = UnitParameterCalculation.UnitBaseParameterCalculate(_unit);
      var pardataBef = UnitParameterCalculation.UnitLimitOverParameterCalculate( basepardata , _unit.limitover );
      var pardataNow = UnitParameterCalculation.UnitLimitOverParameterCalculate( basepardata , (int)newLv );

      SetTextColor(AddHP,pardataBef.HP,pardataNow.HP);
      SetTextColor(AddMP,pardataBef.MP,pardataNow.MP);
      SetTextColor(AddSTR,pardataBef.STR,pardataNow.STR);
      SetTextColor(AddDEF,pardataBef.DEF,pardataNow.DEF);
      SetTextColor(AddMSTR,pardataBef.MSTR,pardataNow.MSTR);
      SetTextColor(AddMDEF,pardataBef.MDEF,pardataNow.MDEF);

      SetAdd( pardataNow.HP , pardataNow.MP , pardataNow.STR , pardataNow.DEF , pardataNow.MSTR , pardataNow.MDEF );
    }

    public void SetRankIcon(Sprite imgSpr) {
      RankIcon.gameObject.SetActive(imgSpr != null);
      if(imgSpr != null) {
        RankIcon.sprite = imgSpr;
      }
    }

    /// <summary>
    /// The master row is looked up by nowLevel truncated to int. Its rate times 0.1 is shown with
    /// one decimal, so a rate of 125 shows "12.5%".
    /// </summary>
    public void SetGaugeLevel(float nowLevel , float oldLevel , float maxLevel) {
      limitover_parametersLimitover_parameter limitoverData = LocalMasterDataManager.GetLimitoverParameters((int)nowLevel);

      // A maximum of zero or less shows an empty gauge instead of dividing by zero.
      if(maxLevel <= 0.0f) {
        LimitValue = 0.0f;
      }
      else {
        // For example, level 30 of 100 sets every slider to 0.3.
        LimitValue = (float)nowLevel / (float)maxLevel;
      }
      Percent.text = string.Format("{0:0.0}%",limitoverData.rate * 0.1f);
    }

    
    private void SetBase(int _hp , int _mp , int _str , int _def , int _mstr , int _mdef ) {
      HP.text = _hp.ToString(); 
      MP.text = _mp.ToString(); 
      STR.text = _str.ToString();
      DEF.text = _def.ToString();
      MSTR.text = _mstr.ToString();
      MDEF.text = _mdef.ToString();
    }

    private void SetAdd( int _hp , int _mp , int _str , int _def , int _mstr , int _mdef) {
      AddHP.text = "+" + _hp.ToString(); 
      AddMP.text ="+" + _mp.ToString(); 
      AddSTR.text = "+" + _str.ToString(); 
      AddDEF.text ="+" + _def.ToString(); 
      AddMSTR.text = "+" + _mstr.ToString(); 
      AddMDEF.text ="+" + _mdef.ToString();
    }

    /// <summary>
    /// Green for an increase, red for a decrease, white when equal.
    /// </summary>
    private void SetTextColor( Text _text , int _prev , int _next) {
      if(_prev < _next) {
        _text.color = Color.green;
      }
      else if(_prev > _next){
        _text.color = Color.red;
      }
      else {
        _text.color = Color.white;
      }
    }
  }
  
  // 加算ゲージの長さ
  [System.NonSerialized]
  const float TWEEN_SPEED = 0.2f;
  /// <summary>
  /// Length of the gauge count in unscaled seconds; addLevelCount is clamped to it.
  /// </summary>
  const float MAX_ADDCOUNT = 1.0f;

  [SerializeField]
  private GameObject limitOverRootObj;

  [SerializeField]
  private Image nowSmallImage;

  [SerializeField]
  private Image nextSmallImage;

  [SerializeField]
  private Image nextBigImage;

  [SerializeField]
  private UnitSubMenuButton limitOverBtn;

  private bool calcFlag;

  /** ボタンにタッチしたかのフラグ */
  private bool touchButton;

  
  private System.Action calcEndCallback;

  /** 加算レベル */
  private float addLevelCount;

  /** 最大値 */
  private int maxLimitLevel;

  /** 現在の値 */
  private int nowLimitLevel;
  
  /** 処理前の値 */
  private int oldLimitLevel;

  /** 処理後の値 */
  private int newLimitLevel;

  // -------------------------
  // プロパティ
  // -------------------------

  public FFOAPI.Unit PlayerUnit {
    get {
      return _playerUnit;
    }
    set {
      _playerUnit = value;
    }
  }

  public FFOAPI.Unit[] LoUnits {
    get {
      return _loUnits;
    }
    set {
      _loUnits = value;
    }
  }

  public int LoPoint {
    get {
      return _loPoint;
    }
    set {
      _loPoint = value;
    }
  }

  private FFOAPI.Unit _playerUnit;
  private FFOAPI.Unit[] _loUnits;
  private int _loPoint;

  public bool stateTouchButton {
    get { return limitOverBtn.touchState; }
  }

  // 初期化
  void Start() {
    Init();
  }
  
  void Update() {
    AddParameter();
  }

  public void InitParameter() {
    Init();

    // For example, a maximum of 100, a limitover of 90 and LoPoint 20 give newLimitLevel =
    // min(110, 100) = 100.
    maxLimitLevel = LocalMasterDataManager.GetLimitoverMax().point;
    nowLimitLevel = oldLimitLevel = PlayerUnit.limitover;
    newLimitLevel = Mathf.Min(nowLimitLevel + LoPoint , maxLimitLevel);
    addLevelCount = 0;
    nowStatus.SetBase(PlayerUnit);
    touchButton = false;
    // Both levels compared here equal the unit's own limitover, so every change text starts white.
    nowStatus.SetNextValue( PlayerUnit , nowLimitLevel );
    // mark = true forces the icons to be set even when the rank does not change, and suppresses
    // the rank-up sound and animation.
    SetRankIcon( true,nowLimitLevel , oldLimitLevel , maxLimitLevel );
    nowStatus.SetGaugeLevel( nowLimitLevel , oldLimitLevel , maxLimitLevel );
  }

  public void StertCalcLimitOver() {
    nowStatus.SetNextValue(PlayerUnit , newLimitLevel);
    // With mark = false, the rank-up sound and animation play only when the rank at the new level
    // differs from the old rank.
    SetRankIcon(false , newLimitLevel , oldLimitLevel , maxLimitLevel);
    // The gauge still shows the old level here; AddParameter animates it towards newLimitLevel.
    nowStatus.SetGaugeLevel( nowLimitLevel , oldLimitLevel , maxLimitLevel );
    calcFlag = true;
    AudioController.Play("Awaken_RiseGauge");
  }

  private void AddParameter() {
    if ( ! calcFlag ) return;

    addLevelCount += Time.unscaledDeltaTime;
    if ( addLevelCount > MAX_ADDCOUNT ) addLevelCount = MAX_ADDCOUNT;

    // The progress is truncated to an int. With old 90, new 100 and 0.5 s elapsed: 90 + (int)(10 *
    // 0.5 / 1) = 95.
    nowLimitLevel = oldLimitLevel + (int)((newLimitLevel - oldLimitLevel) * addLevelCount / MAX_ADDCOUNT);

    // If a rank-up animation was started, limitOverRootObj is active and RankUpEventAnimeCR
    // enables the button instead.
    if ( addLevelCount >= MAX_ADDCOUNT ) {
      if(limitOverRootObj.activeSelf == false) {
        limitOverBtn.enableState = true;
      }
      calcFlag = false;
    }

    nowStatus.SetGaugeLevel( nowLimitLevel , oldLimitLevel , maxLimitLevel);
  }

  /// <summary>
  /// リミットオーバーのランク表示。
  /// </summary>
  public void SetRankIcon(bool mark , int nowLevel , int oldLevel, int maxLevel) {
    // Clamping keeps the rank and icon lookups within the maximum level.
    nowLevel = Mathf.Min( nowLevel , maxLevel );

    int oldLeme = MenuIconManager.GetLimitOverRank( oldLevel );
    int nowLeme = MenuIconManager.GetLimitOverRank( nowLevel );
    Sprite oldSpr = MenuIconManager.GetLimitOverIcon( oldLevel );
    Sprite nowSpr = MenuIconManager.GetLimitOverIcon( nowLevel );

    // Without mark and without a rank change, the icons keep what InitParameter set.
    if ( mark || nowLeme != oldLeme ) {
      nowStatus.SetRankIcon(oldSpr);
      
      nowSmallImage.enabled = oldSpr != null ? true : false;
      nextSmallImage.enabled = nowSpr != null ? true : false;
      nextBigImage.enabled = nowSpr != null ? true : false;

      if(oldSpr != null) {
        nowSmallImage.sprite = oldSpr;
      }
      if(nowSpr != null ) {
        nextSmallImage.sprite = nowSpr;
        nextBigImage.sprite = nowSpr;
      }
      if(mark == false) {
        if(nowLeme != oldLeme) {
          AudioController.Play("Awaken_Complete");
          // Passes "Complete" as true only when the new level equals the master maximum.
          StartCoroutine(RankUpEventAnimeCR(nowLevel == LocalMasterDataManager.GetLimitoverMax().point));
        }
      }
    }
  }

  private IEnumerator RankUpEventAnimeCR(bool _isComplete) {
    var anm = limitOverRootObj.GetComponent<Animator>();

    limitOverRootObj.SetActive(true);
    anm.enabled = true;
    anm.SetBool("Complete" , _isComplete );
    
    // The first yield lets the animator start; the loop then polls each frame until layer 0
    // reaches normalizedTime 1.0.
    yield return null;
    AnimatorStateInfo animStateInfo = anm.GetCurrentAnimatorStateInfo(0);
    while(true) {
      yield return null;
      animStateInfo = anm.GetCurrentAnimatorStateInfo(0);
      if(animStateInfo.normalizedTime >= 1.0f) {
        break;
      }
    }

    limitOverBtn.enableState = true;

    yield break;
  }

  /// <summary>
  /// Called from Start and from InitParameter. It resets the window to a stopped tween, hides and
  /// rewinds the rank-up root, and makes the button untouched and non-interactable.
  /// </summary>
  public void Init() {

    var tpos = gameObject.GetComponent<TweenPos>();
    tpos.enabled = false;
    tpos.duration = 0.0f;


    var anm = limitOverRootObj.GetComponent<Animator>();
    limitOverRootObj.SetActive(false);
    anm.enabled = false;
    anm.SetTime(0.0);

    // Zero scale keeps nextSmallImage invisible until something scales it up again.
    nextSmallImage.GetComponent<RectTransform>().localScale = Vector3.zero;

    limitOverBtn.touchState = false;
    limitOverBtn.enableState = false;
  }

  /// <summary>
  /// ウインドウの移動が稼働中かどうか
  /// </summary>
  public bool TweenActiveFlag {
    get { return gameObject.GetComponent<TweenPos>().enabled; }
    set { gameObject.GetComponent<TweenPos>().enabled = value; }
  }

  /// <summary>
  /// Plays the tween forward and waits until tweenFactor reaches 1. It then runs the callback and
  /// disables the tween with a zero duration, so Init and a later call start from a known state.
  /// </summary>
  public IEnumerator TweenMoveDisplayWindow( System.Action callback = null ) {
    var tpos = gameObject.GetComponent<TweenPos>();
    tpos.enabled = true;
    tpos.duration = TWEEN_SPEED;
    tpos.PlayForward();
    while ( tpos.tweenFactor < 1.0f ) {
      yield return null;
    }

    if(callback != null) {
      callback();
    }

    tpos.duration = 0.0f;
    tpos.enabled = false;
  }

  /// <summary>
  /// Mirrors TweenMoveDisplayWindow, playing in reverse and waiting until tweenFactor falls back to
  /// 0.
  /// </summary>
  public IEnumerator TweenMoveHiddenWindow( System.Action callback = null ) {
    var tpos = gameObject.GetComponent<TweenPos>();
    tpos.enabled = true;
    tpos.duration = TWEEN_SPEED;
    tpos.PlayReverse();
    while(tpos.tweenFactor > 0.0f ) {
      yield return null;
    }

    if(callback != null) {
      callback();
    }

    tpos.duration = 0.0f;
    tpos.enabled = false;
  }

  public void EventOnButton() {
    touchButton = true;
  }

}
