using UnityEngine;
using System.Collections;
using NORVIRIX;

/// <summary>
/// メニュー画面から起動するサブメニューの表示制御を行います。
/// </summary>
public class UnitSubMenu : MonoBehaviour {

  /// <summary>
  /// インスタンス化させたUnitSubMenuのオブジェクト。
  /// </summary>
  private static UnitSubMenu _instance;
  private static GameObject __GObj;
  private static GameObject GObj {
    get {
      if ( __GObj == null ) {
        __GObj = _instance.gameObject;
      }
      return __GObj;
    }
  }

  /// <summary>
  /// プレイヤー背景群のスクリプト。
  /// </summary>
  public static UnitSubMenuPlayer Player { get { return _instance.modelBaseClass; } }

  /// <summary>
  /// 背景群のスクリプト、
  /// </summary>
  public static UnitSubMenuBg Bg { get { return _instance.bgBaseClass; } }

  /// <summary>
  /// アビリティイベントスクリプト。
  /// </summary>
  public static EventAbility Ability { get { return _instance.eventAbility; } }

  /// <summary>
  /// リミットオーバーイベントスクリプト。
  /// </summary>
  public static EventLimitOver Limitover { get { return _instance.eventLimitover; } }


  public static Camera PrgCamera { get { return _instance.calcCamera; } }
  public static Transform PrgCameraTrans { get { return _instance.calcCamera.transform; }}

  public static void EventAbilityTouchCheck() {
    Ability.stateTouch = true;
  }

  

  /// <summary>
  /// 演算に使用するカメラ。
  /// </summary>
  [SerializeField]
  private Camera calcCamera;

  /// <summary>
  /// 演算専用カメラのTransform値。これを操作するとカメラの挙動が見れる。
  /// </summary>
  [SerializeField]
  private Transform calcCameraTrans;

  /// <summary>
  /// プレイヤーベースオブジェクト。モデル生成やアニメーション更新などを行う。
  /// </summary>
  [SerializeField]
  private UnitSubMenuPlayer modelBaseClass;

  /// <summary>
  /// 背景&光源群のベースオブジェクト。
  /// </summary>
  [SerializeField]
  private UnitSubMenuBg bgBaseClass;

  /// <summary>
  /// アビリティイベントスクリプト。
  /// </summary>
  [SerializeField]
  private EventAbility eventAbility;

  /// <summary>
  /// リミットオーバーイベントスクリプト。
  /// </summary>
  [SerializeField]
  private EventLimitOver eventLimitover;

  /// <summary>
  /// 初期化用。
  /// </summary>
  private bool isInitialized;

  private void Awake() {
    if ( _instance != null ) {
      Debug.LogError("シングルトンのスクリプト「UnitSubMenu」が複数存在するようです。");
    }
    _instance = this;
    isInitialized = false;
  }

  private IEnumerator Start() {
    isInitialized = false;


    isInitialized = true;
    yield break;
  }

  private void Update() {
    if ( !isInitialized ) {
      return;
    }
  }

  private void OnDestroy() {
    if ( _instance == this ) {
      Destroy( _instance.gameObject );
      _instance = null;
    }
  }

  public static void EndUnitSubMenu() {
    Player.RemovePlayer();
  }

  /// <summary>
  /// 指定したオブジェクトを全部非表示に
  /// </summary>
  /// <param name="hiddenList">非表示したい配列オブジェクト一覧</param>
  public static void AllHiddenObject(GameObject[] hiddenList, bool flag = false) {
    foreach ( GameObject obj in hiddenList ) {
      if ( obj == null ) {
        continue;
      }
      obj.SetActive(flag);
    }
  }

  public static bool CheckTouch() {

    bool NoTouch = false;
    bool Comp = false;

#if UNITY_EDITOR
    if ( Input.GetMouseButtonDown( 0 )) {
      NoTouch = true;
    }
#else
    if ( Input.touchCount > 0 ) {
      NoTouch = true;
    }
#endif
    if(NoTouch) {
      Comp = true;
    }

    return Comp;
  }
}
