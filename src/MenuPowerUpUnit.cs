/*
 * Drives the unit power-up screen: it loads the player's souls, initialises the PowerUpUnitManager
 * and lets the player switch party units by flicking or tapping arrows. _Status is set to INIT in
 * Start, to FADE when GetAPI finishes and to EXEC in Fade, where any pending tutorial step is
 * shown and wired to a button by NextTutorialView. Update reads a press on this object's collider
 * and its release as a flick, except while zooming or loading. Switching units runs GetAPI again,
 * so loading and Manager.Init repeat for each unit shown.
 */
using NORVIRIX;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuPowerUpUnit : MainSubMenuBase
{
    private static MenuPowerUpUnit _instance; 
    /// <summary>
    /// Looks the component up in the scene the first time it is read and caches it; if none exists,
    /// it logs a warning and returns null.
    /// </summary>
    protected static MenuPowerUpUnit Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (MenuPowerUpUnit)FindObjectOfType(typeof(MenuPowerUpUnit));

                if (_instance == null)
                {
                    Debug.LogWarning(typeof(MenuPowerUpUnit) + "is nothing");
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Returns true when this component is, or becomes, the registered instance. A second copy
    /// destroys only its own component, not its GameObject, and returns false.
    /// </summary>
    protected bool CheckInstance()
    {
        if (_instance == null)
        {
            _instance = this;
            return true;
        }
        else if (Instance == this)
        {
            return true;
        }
        Destroy(this);
        return false;
    }

    RaycastHit hit = new RaycastHit();

    [SerializeField]
    PowerUpUnitManager Manager;

    #region Main
    Vector2 StartTouchPos = new Vector2();
    Vector2 EndTouchPos = new Vector2();

    bool isTouch;
    bool isZoom;

    /// <summary>
    /// True from the start of GetAPI until its load completes; Update skips touch handling
    /// meanwhile, so a flick cannot start another load.
    /// </summary>
    bool isUnitLoad = false;

    [SerializeField]
    CommonButton HpButton;
    [SerializeField]
    CommonButton MpButton;
    [SerializeField]
    CommonButton StrButton;
    [SerializeField]
    CommonButton DefButton;
    [SerializeField]
    CommonButton MStrButton;
    [SerializeField]
    CommonButton MDefButton;

    #endregion

    #region Initialized

    // Use this for initialization
    void Awake()
    {
        CheckInstance();
        Initialized();
    }

    void OnDestroy()
    {
        // Clears the power-up background and the cached instance, so a later lookup does not
        // return a destroyed component.
        ChangeUnitAndBg(false);
        _instance = null;
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        isInitialized = false;

        Debug.Log("メインメニュー初期化");

        _Status = MENUSTATUS.INIT;

        isInitialized = true;
        yield break;
    }

    void Update()
    {
        // check system state.
        if (!isInitialized)
            return;

        // ズーム中・ロード中はタッチ判定しない.
        if (!isZoom && !isUnitLoad)
            TouchCheck();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        // API.
        GetAPI();

        // キャラとBGを表示.
        ChangeUnitAndBg(true);
    }

    protected override void Fade()
    {
        _Status = MENUSTATUS.EXEC;

        MenuTutorialScriptable.ViewInfo view = OutgameTutorialManager.GetView();
        if (view != null)
            OutgameTutorialManager.Show();

        NextTutorialView(view);
    }

    protected override void Exec()
    {
        // サブメニューのBGとCHARACTERを閉じる.
        UnitSubMenu.EndUnitSubMenu();

        // ローディング画面を閉じる
        LoadingAnimetion.End();

        // 管理者に指示して画面遷移ボタンを表示して貰う.
        MainMenu.IsReturnButtonActive = true;

        MenuClose();
    }
    #endregion
    #region Event

    public override void NextTutorialView(MenuTutorialScriptable.ViewInfo _view)
    {
        if (_view == null)
            return;

        // The Action string picks a stat button. Any other value leaves button null and falls
        // through to the special actions below, and an unknown value wires nothing.
        CommonButton button = null;
        switch (_view.Action)
        {
            case "HP":
                button = HpButton;
                break;

            case "MP":
                button = MpButton;
                break;

            case "STR":
                button = StrButton;
                break;

            case "DEF":
                button = DefButton;
                break;

            case "MSTR":
                button = MStrButton;
                break;

            case "MDEF":
                button = MDefButton;
                break;
        }

        if (button != null)
        {
            // Limits input to this one button; tapping it advances the tutorial through
            // NextView(true).
            OutgameTutorialManager.SetOnlyButton(button, () =>
            {
                OutgameTutorialManager.NextView(true);
            });
        }
        else if (_view.Action == "POWERUP_OK")
        {
            OutgameTutorialManager.SetOnlyButton(Manager.GetSoulView.GetYesButton, () =>
            {
                OutgameTutorialManager.NextView();

                // Installed after the confirm tap, so the next tutorial step only appears once the
                // manager reports the power-up result.
                Manager.ResultShowCallBack = () =>
                {
                    OutgameTutorialManager.Show();
                };
            });
        }
        else if (_view.Action == "SCENE_UNIT_EQUIPMENT")
        {
            OutgameTutorialManager.SetOnlyButton(Manager.GetUnitHeader.EquipmentButton, () =>
            {
                OutgameTutorialManager.NextView();
            });
        }
        else if (_view.Action == "OK")
        {
            OutgameTutorialManager.SetOnlyButton(Manager.GetPowerUpUnitResultDialog.OkButton, () =>
            {
                OutgameTutorialManager.NextView();

                Manager.ResultEndCallBack = () =>
                {
                    OutgameTutorialManager.Show();
                };
            });
        }
    }

    #region API

    // GetAPI.
    private void GetAPI()
    {
        // ローディング画面を出す
        LoadingAnimetion.Start();

        // Raised before loading, so Update stops reading touches until the souls are in and the
        // manager is initialised.
        isUnitLoad = true;

        if(TutorialSequence.IsTutorial)
        {
            // Tutorial souls replace the list just as the server response does in the other
            // branch, so both paths leave MainMenu.SoulList holding only the freshly loaded souls.
            MainMenu.SoulList.Clear();
            MainMenu.SoulList.AddRange(TutorialSequence.GetSouls().souls);

            // Managerを初期化するのに必要なAPI.
            // 一緒に呼んでます.
            Manager.Init(() =>
            {
                LoadingAnimetion.End();
            });

            // ロード終了.
            isUnitLoad = false;

            // GetAPI also runs after a unit switch, when the screen is already in EXEC; this check
            // keeps that reload from sending the status back to FADE.
            if (_Status != MENUSTATUS.EXEC)
                _Status = MENUSTATUS.FADE;
        }
        else
        {
            HttpLitJsonRequest.SoulList((_r) =>
            {
                // 持っているソウルを全て取得しておく.
                // このとき上書きする.
                MainMenu.SoulList.Clear();
                MainMenu.SoulList.AddRange(_r.souls);

                // Managerを初期化するのに必要なAPI.
                // 一緒に呼んでます.
                Manager.Init(() =>
                {
                    LoadingAnimetion.End();
                });

                // ロード終了.
                isUnitLoad = false;

                if (_Status != MENUSTATUS.EXEC)
                    _Status = MENUSTATUS.FADE;
            });
        }
    }
    #endregion

    /// <summary>
    /// パーティ内のユニットを左右に動かす
    /// </summary>
    private void SearchUnit(bool isLeft)
    {
        // チュートリアル中は処理しない.
        MenuTutorialScriptable.ViewInfo view = OutgameTutorialManager.GetView();
        if (view != null)
            return;

        // アニメーション中は処理しない.
        if (LoadingAnimetion.IsFade)
            return;

        // ポップアップ表示中は処理しない.
        if (PopUpBase.ShowPopupCount > 0)
            return;

        // アニメーション中なら処理しない.
        if (Manager.IsAnime)
            return;

        // 次のユニット取得.
        FFOAPI.Unit next = MainMenuUtility.ChangeUnitInParty(isLeft, MainMenu.UnitData, MainMenu.SelectedParty);
        if (next != null)
        {
            // 次のユニットと入れ替え.
            MainMenu.UnitData = next;

            // サブメニューのBGとCHARACTERを閉じる.
            UnitSubMenu.EndUnitSubMenu();

            // Ability説明欄を閉じる
            Manager.AbilityDetaiViewClose();

            // 更新.
            GetAPI();
        }
    }

    private float ScreenRatioTouchPosAtY(float touchPosY)
    {

        // Converts a pixel coordinate into a fraction of the screen; for example, y = 540 on a
        // 1080-pixel-high screen gives 0.5.
        float y = (float)(touchPosY / Screen.height);

        return y;
    }

    private float ScreenRatioTouchPosAtX(float touchPosX)
    {

        float x = (float)(touchPosX / Screen.width);

        return x;
    }

    private bool TouchRayCast()
    {
        // Requires a collider on this GameObject; a ray that hits any other collider, or nothing,
        // returns false.
        Ray ray = MainMenu.GetMainCamera.ScreenPointToRay(Input.mousePosition);
        // Rayを投射して当たり判定を取得.		
        if (Physics.Raycast(ray, out hit))
        {
            // 接触したオブジェクトが自身が設定されているオブジェクトなら
            if (hit.collider.gameObject == this.gameObject)
            {
                return true;
            }
        }

        return false;
    }

    private void TouchCheck()
    {
        // A press only starts a touch if it lands on this object, but the release is accepted
        // anywhere, so the flick may end off the unit.
        if (!isTouch)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (TouchRayCast())
                {
                    isTouch = true;
                    StartTouchPos = Input.mousePosition;
                }
            }
        }
        else if (isTouch && Input.GetMouseButtonUp(0))
        {
            isTouch = false;
            EndTouchPos = Input.mousePosition;
            FlickCheck();
        }
    }

    private void FlickCheck()
    {
        float distance;

        // Only horizontal travel counts. For example, a press at x = 100 and a release at x = 200
        // give 100, which is above 80, so SearchUnit(true) runs, the same as OnTapLeft. A travel
        // of 80 or less in either direction does nothing.
        distance = EndTouchPos.x - StartTouchPos.x;

        if (distance > 80)
        {
            SearchUnit(true);
        }
        else if (distance < -80)
        {
            SearchUnit(false);
        }
        else
        {
            return;
        }
    }

    private void TouchReset()
    {
        isTouch = false;
        StartTouchPos = Vector2.zero;
        EndTouchPos = Vector2.zero;
    }

    /// <summary>
    /// Buttons stay disabled for the length of a long press and are re-enabled by OnLongTapUnit or
    /// OnLongTapExit.
    /// </summary>
    public void OnLongTapStart()
    {
        Manager.AllPowerUpButtonSwitch(false);
    }

    /// <summary>
    /// キャラ長タップ
    /// </summary>
    public void OnLongTapUnit()
    {

        // While a stat is selected, the long press only restores the buttons and shows no popup.
        if (Manager.IsSelectStatus)
        {
            Manager.AllPowerUpButtonSwitch(true);
            // Clearing isTouch means the finger lifting after the long press is not also read as a
            // flick.
            TouchReset();
            return;
        }

        // ユニット詳細ポップアップ表示.
        MenuPopupManager.ShowUnitDetailPopup(MainMenu.UnitData , true);

        Manager.AllPowerUpButtonSwitch(true);
        TouchReset();
    }

    public void OnLongTapExit()
    {
        Manager.AllPowerUpButtonSwitch(true);
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnTapReturn()
    {
        // 前の画面に戻る.
        MainMenu.AccessReturn();
    }

    /// <summary>
    /// パワーアップ
    /// </summary>
    public void OnTapPowerUP()
    {
        
    }

    /// <summary>
    /// アビリティ
    /// </summary>
    public void OnTapAbility()
    {
        // ユニットアビリティ表示画面に移行.
        MainMenu.AccessUnitAbilityTop();
    }

    /// <summary>
    /// 装備
    /// </summary>
    public void OnTapEquipment()
    {
        // 見た目変更画面（装備変更画面）に移行.
        MainMenu.AccessEquipmentChangeUnit();
    }

    /// <summary>
    /// 限界突破
    /// </summary>
    public void OnTapLimitOverUnit()
    {
        // ユニット限界突破画面に移行.
        MainMenu.AccessLimitOverUnit();
    }

    /// <summary>
    /// 左にユニット送り
    /// </summary>
    public void OnTapLeft()
    {
        // 左にキャラクターを送る
        SearchUnit( true );
    }

    /// <summary>
    /// 右にユニット送り
    /// </summary>
    public void OnTapRight()
    {
        // 右にキャラクターを送る.
        SearchUnit( false );
    }

    #endregion

    #region サブメニューのBGとCHARACTER

    /// <summary>
    /// Static, so OnDestroy can hide the shared background; true shows the power-up background and
    /// false hides every background.
    /// </summary>
    private static void ChangeUnitAndBg(bool ena)
    {
        if (ena)
        {
            // キャラとBG.
            UnitSubMenu.Bg.VisibleBg(UnitSubMenuBg.BG_KIND.POWERUP , true);
        }
        else
        {
            // キャラとBG.
            UnitSubMenu.Bg.HiddenAllBg();
        }
    }

    #endregion
}
