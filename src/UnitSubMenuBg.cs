/*
 * Switches the sub-menu 3D background between four kinds, each with its own object, camera and
 * optional camera preset. VisibleBg moves the shared UnitSubMenu.Player to the chosen background's
 * local position, activates that background and makes its camera ActiveCamera. It then applies the
 * preset position, rotation and field of view through the activeCamera properties. Start caches
 * the three animators and hides every background, so the Animator properties are null until Start
 * has run. The Wait variants wait one frame and then for GlobalFade to stop fading before hiding
 * or showing.
 */
using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// サブメニュー画面ボタン選択ごとの、背景と光源とカメラと光源の表示非表示を行う
/// </summary>
public class UnitSubMenuBg : MonoBehaviour {

  /// <summary>
  /// When enable is false, SetDefaultCameraParam leaves the camera untouched. The defaults here
  /// apply unless set in the inspector.
  /// </summary>
  [Serializable]
  private class DefaultCameraParameter{
    [SerializeField]
    public bool enable = true;
    [SerializeField]
    public Vector3 pos = new Vector3(0.0f,1.2f,-5.5f);
    [SerializeField]
    public Vector3 rot = new Vector3(0.0f,0.0f,0.0f);
    [SerializeField]
    public float fov = 65.0f;
  }

  [SerializeField]
  private GameObject powerupObj;      // パワーアップの背景部分
  [SerializeField]
  private GameObject abilityObj;      // アビリティの背景部分
  [SerializeField]
  private GameObject equipchangeObj;      // 装備変更の背景部分
  [SerializeField]
  private GameObject limitoverObj;        // リミットオーバーの背景部分

  [SerializeField]
  private Camera powerupCamera;       // パワーアップのカメラ
  [SerializeField]
  private Camera abilityCamera;       // アビリティのカメラ
  [SerializeField]
  private Camera equipchangeCamera;       // 装備変更のカメラ
  [SerializeField]
  private Camera limitoverCamera;       // リミットオーバーのカメラ

  [SerializeField]
  private GameObject powerupPlayerAnimeTrigerObj;

  [SerializeField]
  private DefaultCameraParameter powerupCameraParam;

  [SerializeField]
  private DefaultCameraParameter abilityCameraParam;

  [SerializeField]
  private DefaultCameraParameter equipChangeCameraParam;
  
  /// <summary>
  /// Used when LimitOverCameraMode is false; limitOverCameraCompParam is used when it is true,
  /// which is the default.
  /// </summary>
  [SerializeField]
  private DefaultCameraParameter limitOverCameraNoCompParam;

  [SerializeField]
  private DefaultCameraParameter limitOverCameraCompParam;

  /// <summary>
  /// 初期化用
  /// </summary>
  [NonSerialized]
  private bool isInitialized;

  public enum BG_KIND {
    NONE,       // どれも非表示
    POWERUP,    // 強化
    ABILITY,    // アビリティ
    EQUIPCHANGE,// 装備変更
    LIMITOVER,  // リミットオーバー

  }

  // 今の背景
  private BG_KIND bg_kind;

  
  /// <summary>
  /// 登録カメラを取得する
  /// </summary>
  private Camera _ActiveCamera;
  /// <summary>
  /// Set by VisibleBg for the four visible kinds and cleared by DisableBG; the kind NONE leaves it
  /// unchanged.
  /// </summary>
  public Camera ActiveCamera
  {
    get { return _ActiveCamera; }
    private set { _ActiveCamera = value; }
  }


  private Animator _AnimatorPowerUp;
  public Animator AnimatorPowerUp {
    get { return _AnimatorPowerUp; }
  }

  private Animator _AnimatorAbility;
  public Animator AnimatorAbility {
    get { return _AnimatorAbility; }
  }

  private Animator _AnimatorLimitover;
  public Animator AnimatorLimitover {
    get { return _AnimatorLimitover; }
  }

  /// <summary>
  /// These properties write the camera's local transform and field of view, so ActiveCamera must be
  /// set; SetDefaultCameraParam checks this before using them.
  /// </summary>
  public Vector3 activeCameraPosion {
    get { return ActiveCamera.transform.localPosition; }
    set { ActiveCamera.transform.localPosition = value; }
  }

  public Vector3 activeCameraRotation {
    get { return ActiveCamera.transform.localRotation.eulerAngles; }
    // Stores the angles as a quaternion, so reading them back can return equivalent but different
    // Euler values.
    set { ActiveCamera.transform.localRotation = Quaternion.Euler(value); }
  }

  public Vector3 activeCameraScale {
    get { return ActiveCamera.transform.localScale; }
    set { ActiveCamera.transform.localScale = value; }
  }
  
  public float activeCameraFov{
    get { return ActiveCamera.fieldOfView; }
    set { ActiveCamera.fieldOfView = value; }
  }

  public bool powerupAnimeTrigerFlag {
    // True while the power-up trigger object is active.
    get { return powerupPlayerAnimeTrigerObj.GetActive();  }
  }

  private bool _LimitOverCameraMode = true;
  public bool LimitOverCameraMode {
    get { return _LimitOverCameraMode; }
    set { _LimitOverCameraMode = value; }
  }

  /// <summary>
  /// Set together with bg_kind by VisibleBg and reset to NONE by HiddenAllBg; HiddenAllBgOnce
  /// leaves it unchanged.
  /// </summary>
  public BG_KIND CurrentBackKind;

  
  private IEnumerator Start() {
    isInitialized = false;

    // アニメーターオブジェクトの取得
    _AnimatorPowerUp = powerupObj.GetComponent<Animator>();
    // The ability animator sits on the child "prd_accession_ev", not on abilityObj itself.
    _AnimatorAbility = abilityObj.transform.FindChild("prd_accession_ev").gameObject.GetComponent<Animator>();
    _AnimatorLimitover = limitoverObj.GetComponent<Animator>();

    // 背景非表示
    HiddenAllBg();

    limitoverObj.transform.FindChild("2D").gameObject.SetActive(false);


    isInitialized = true;
    yield break;
  }

  private void Update() {
    if ( !isInitialized ) {
      return;
    }
  }

  /// <summary>
  /// 背景を非表示にして、メインのカメラ制御を止める
  /// </summary>
  public void DisableBG() {
    HiddenAllBg();
    // Clearing the camera stops any later camera preset from being applied until VisibleBg sets
    // one again.
    ActiveCamera = null;
  }

  /// <summary>
  /// 全ての背景を非表示
  /// </summary>
  public void HiddenAllBg() {
    if ( powerupObj != null ) {
      powerupObj.SetActive( false);
    }
    if(abilityObj != null) {
      abilityObj.SetActive(false);
    }
    if(equipchangeObj != null) {
      equipchangeObj.SetActive(false);
    }
    if(limitoverObj != null) {
      limitoverObj.SetActive(false);
    }
    CurrentBackKind = BG_KIND.NONE;
  }

  /// <summary>
  /// Same hiding as HiddenAllBg, but CurrentBackKind keeps its last value.
  /// </summary>
  public void HiddenAllBgOnce()
  {
    if ( powerupObj != null ) {
      powerupObj.SetActive( false);
    }
    if(abilityObj != null) {
      abilityObj.SetActive(false);
    }
    if(equipchangeObj != null) {
      equipchangeObj.SetActive(false);
    }
    if(limitoverObj != null) {
      limitoverObj.SetActive(false);
    }
  }

  public void HiddenAllBgWait()
  {
    StartCoroutine(HiddenAllBgWaitCR());
  }

  private IEnumerator HiddenAllBgWaitCR()
  {
    // Skips the calling frame before polling GlobalFade.IsFading, then hides only once no fade is
    // running.
    yield return null;
    while(GlobalFade.IsFading)
    {
      yield return null;
    }
    HiddenAllBg();
    yield break;
  }
  
  /// <summary>
  /// Shows the chosen background without hiding the others, so callers hide first when switching.
  /// NONE changes only the stored kind.
  /// </summary>
  public void VisibleBg(BG_KIND kind, bool camPos = true) {

    bg_kind = kind;
    CurrentBackKind = kind;

    // 背景表示
    switch ( kind ) {
    case BG_KIND.POWERUP:
      UnitSubMenu.Player.transform.localPosition = this.powerupObj.transform.localPosition ;
      powerupObj.SetActive(true);
      ActiveCamera = powerupCamera;
      // POWERUP always enables its animator and ignores camPos; no camera preset is applied for
      // it.
      SetAnimePowerUP(true);
      break;
    case BG_KIND.ABILITY:
      UnitSubMenu.Player.transform.localPosition = this.abilityObj.transform.localPosition;
      abilityObj.SetActive(true);
      ActiveCamera = abilityCamera;
      if(camPos) {
        SetDefaultCameraParam(abilityCameraParam);
      }
      break;
    case BG_KIND.EQUIPCHANGE:
      UnitSubMenu.Player.transform.localPosition = this.equipchangeObj.transform.localPosition;
      equipchangeObj.SetActive(true);
      ActiveCamera = equipchangeCamera;
      if(camPos) {
        SetDefaultCameraParam(equipChangeCameraParam);
      }
      break;
    case BG_KIND.LIMITOVER:
      UnitSubMenu.Player.transform.localPosition = this.limitoverObj.transform.localPosition;
      limitoverObj.SetActive(true);
      ActiveCamera = limitoverCamera;
      // The limit-over animator is left disabled here; the limit-over event enables it when it
      // starts playing.
      SetAnimeLimitover(false);
      if(camPos) {
        SetLimitOverCameraParam();
      }
      break;
    }
  }

  private void SetDefaultCameraParam(DefaultCameraParameter paramData) {
    if(paramData.enable == false) {
      return;
    }
    if(ActiveCamera == null) {
      return;
    }
    this.activeCameraPosion = paramData.pos;
    this.activeCameraRotation = paramData.rot;
    this.activeCameraFov = paramData.fov;
  }

  public void SetLimitOverCameraParam() {
    if(LimitOverCameraMode == false) {
      SetDefaultCameraParam(limitOverCameraNoCompParam);
    }
    else {
      SetDefaultCameraParam(limitOverCameraCompParam);
    }
  }

  public void VisibleBgWait(BG_KIND kind)
  {
    StartCoroutine(VisibleBgCR(kind));
  }

  private IEnumerator VisibleBgCR(BG_KIND kind)
  {
    yield return null;
    while(GlobalFade.IsFading)
    {
      yield return null;
    }
    // Uses the default camPos, so the camera preset is applied.
    VisibleBg(kind);
    yield break;
  }
  /// <summary>
  /// 強化
  /// </summary>
  public void SetAnimePowerUP(bool ena) {
    // AnimatorPowerUp is cached in Start, so this needs Start to have run first.
    AnimatorPowerUp.enabled = ena;
  }
  /// <summary>
  /// アビリティ
  /// </summary>
  public void SetAnimeAbility(bool ena) {
    AnimatorAbility.enabled = ena;
  }
  /// <summary>
  /// リミットオーバー
  /// </summary>
  public void SetAnimeLimitover(bool ena) {
    AnimatorLimitover.enabled = ena;
  }
}
