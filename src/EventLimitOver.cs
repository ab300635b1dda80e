/*
 * Runs the limit-over presentation. It builds a second player model from stateWindow.PlayerUnit
 * and hides the menu's own player, header and footer. It plays the background's limit-over
 * animator until it ends or a skip tap sets IsSkip, then slides in the LimitOverState window,
 * starts its gauge count and waits for that window's button before fading out and restoring
 * everything. SetUnitParam must run before MainLimitOver, because the coroutine reads the window's
 * PlayerUnit and LoUnits[0].
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using NORVIRIX;
using System.Collections;
using FFO_LocalMaster;


public class EventLimitOver : MonoBehaviour {

  [SerializeField]
  private GameObject sourceModelObj;

  [SerializeField]
  private GameObject sourceRootObj;

  [SerializeField]
  private GameObject d2Obj;
  

  [SerializeField]
  private LimitOverState stateWindow;

  [SerializeField]
  private GameObject iconRootObj;

  [SerializeField]
  private GameObject[] hiddenObj;

  [System.NonSerialized]
  private CommonMenuUnit unitIcon;

  [SerializeField]
  private GameObject SkipGmObj;
  private bool IsSkip;
  // Use this for initialization
  IEnumerator Start () {
    IsSkip = false;
    yield break;
  }

  public Coroutine MainLimitOver( FFOAPI.UnitLimitoverReturn _ret , Action endcallback = null ) {
    // Cleared here as well as in Start, so a skip tapped during an earlier run cannot end this
    // run's animation wait at once.
    IsSkip = false;

    return StartCoroutine(MainLimitOverCR(_ret,endcallback));
  }
  

  private IEnumerator MainLimitOverCR( FFOAPI.UnitLimitoverReturn _ret ,Action endcallback ) {

    var anm = UnitSubMenu.Bg.AnimatorLimitover;
    var orgPlayer = UnitSubMenu.Player;
    var sorPlayer = sourceModelObj.GetComponent<UnitSubMenuPlayer>();
    bool sorFlag = false;
    stateWindow.TweenActiveFlag = false;

    // Removing first means a repeated run replaces the icon rather than adding a second one.
    RemoveLimitOverIcon();
    SetLimitOverIcon();
    
    stateWindow.Init();

    MainMenuCommonManager.GetHeader.IsActive = false;
    MainMenuCommonManager.GetFooter.IsActive = false;

    // The loop below also waits for the setup callback to set sorFlag, so the code continues only
    // once the model is ready, even if the setup coroutine returns before calling back.
    yield return StartCoroutine(sorPlayer.SetupPlayer(stateWindow.PlayerUnit,sourceRootObj,0.0f,()=>{ sorFlag = true;}));
    while(true) {
      yield return null;
      if(sorFlag) break;
    }

    orgPlayer.gameObject.SetActive(false);  // 元プレイヤーのクリア
    Animator sorAnime = sorPlayer.CharacterObj.GetComponent<Animator>();



    d2Obj.SetActive(true);
    anm.enabled = true;
    // Rewinding matters because the wait loop below ends when normalizedTime reaches 1.0; a
    // leftover time from an earlier run would end it early.
    anm.SetTime(0.0);
    anm.SetBool("skip" , false);
    anm.SetBool("play" , true);
    SkipGmObj.SetActive(true);

    // 演出を開始させるために一回ウェイト
    yield return new WaitForSeconds(0.1f);


    yield return GlobalFade.FadeIn(0.2f);

    // 演出の終了待ち
    while(true) {
      yield return null;
      AnimatorStateInfo animStateInfo = anm.GetCurrentAnimatorStateInfo(0);
      // Exits after one full play of layer 0 (normalizedTime 1.0) or as soon as OnTapSkip has set
      // IsSkip.
      if(animStateInfo.normalizedTime >= 1.0f || IsSkip) {
        break;
      }
    }


    anm.SetBool("skip" , true);
    SkipGmObj.SetActive(false);

    // "kime" is held true for exactly one frame and then cleared, so the model's animator sees it
    // on one update only.
    sorAnime.SetBool("kime", true);
    sorAnime.SetBool("set_idle", false);
    yield return null;

    sorAnime.SetBool("kime", false);
  

    stateWindow.gameObject.SetActive(true);
    // The gauge count starts only after the window has finished sliding in.
    yield return StartCoroutine(stateWindow.TweenMoveDisplayWindow(() => {
      stateWindow.StertCalcLimitOver();
    }));

    // This stays false until the window's button is tapped. The button is made non-interactable by
    // Init and enabled only when the count or rank-up animation ends.
    while(!stateWindow.stateTouchButton) {
      yield return null;
    }

    yield return StartCoroutine(stateWindow.TweenMoveHiddenWindow());

    yield return GlobalFade.FadeOut(0.2f);

    anm.SetBool("up_ok" , true);
    yield return new WaitForSeconds(0.15f);

    orgPlayer.gameObject.SetActive(true);   // 元プレイヤーの戻す
    orgPlayer.SetStartAnime();
    anm.enabled = false;
    d2Obj.SetActive(false);

    UnitSubMenu.AllHiddenObject(hiddenObj);
    stateWindow.gameObject.SetActive(false);
    sorPlayer.RemovePlayer();

    MainMenuCommonManager.GetHeader.IsActive = true;
    MainMenuCommonManager.GetFooter.IsActive = true;

    RemoveLimitOverIcon();

    if(endcallback != null) {
      endcallback();
    }
  }


  private void SetLimitOverIcon() {
    // Requires LoUnits to have at least one element.
    unitIcon = CommonMenuUnit.Create ( iconRootObj.transform , stateWindow.LoUnits[0] , null , CommonMenuBase.IconSize.Small );
  }

  private void RemoveLimitOverIcon() {
    if(unitIcon != null) {
      unitIcon.transform.DestroyAllChildren();
      Destroy(unitIcon.gameObject);
      unitIcon = null;
    }
  }

  /// <summary>
  /// Order matters: InitParameter reads PlayerUnit and LoPoint, so both are stored first.
  /// </summary>
  public void SetUnitParam(FFOAPI.Unit _unit , FFOAPI.Unit[] _units , int point ) {
    stateWindow.PlayerUnit = _unit;
    stateWindow.LoUnits = _units;
    stateWindow.LoPoint = point;
    stateWindow.InitParameter();
  }
  public void OnTapSkip()
  {
    IsSkip = true;
  }
}
