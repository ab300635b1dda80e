using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// InGameHUD:ゲーム内にて表示するUI等をまとめたHUDクラス
/// </summary>
public class InGameHUD : MonoBehaviour
{
    private static bool _Enabled = false;
    private static bool _EnabledFromSkill = true;
    public static bool _Interactable = true;

    [SerializeField]private GameObject _HUDCanvasGObj;//プレイヤーのHUD親
    [SerializeField]private CanvasGroup _Raycaster;//外部干渉防止
    [SerializeField]private GameObject _IngameDialogParent;//いくつかの表示物の親

    [SerializeField] private GameObject[] _AutoIcon;

    /// <summary>画面サイズ用</summary>
    [SerializeField] private CanvasScaler _CvsScaler;

    [SerializeField] private HUDCharIcon _MainCharIconObj;
    public static HUDCharIcon MainCharIconObj { get { return Instance._MainCharIconObj; } }

    [SerializeField] private HUDCharIcon _OtherCharIcon1Obj;
    public static HUDCharIcon OtherCharIcon1Obj { get { return Instance._OtherCharIcon1Obj; } }

    [SerializeField] private HUDCharIcon _OtherCharIcon2Obj;
    public static HUDCharIcon OtherCharIcon2Obj { get { return Instance._OtherCharIcon2Obj; } }

    [SerializeField] private HUDSummonGauge _SummonGaugeObj;
    public static HUDSummonGauge SummonGaugeObj { get { return Instance._SummonGaugeObj; } }

    [SerializeField] private GameObject _RadioChatTabObj;
    public static GameObject RadioChatTabObj { get { return Instance._RadioChatTabObj; } }

    [SerializeField] private HUDRadioChat _RadioChatObj;
    public static HUDRadioChat RadioChatObj { get { return Instance._RadioChatObj; } }

    [SerializeField] private HUDLog _LogObj;
    public static HUDLog LogObj { get { return Instance._LogObj; } }

    [SerializeField] private HUDTarget _TargetObj;
    public static HUDTarget TargetObj { get { return Instance._TargetObj; } }

    [SerializeField] private HUDBossStatus _BossStatusObj;
    public static HUDBossStatus BossStatusObj { get { return Instance._BossStatusObj; } }
    [SerializeField] private HUDDirectionIndicator _DirectionIndicator;
    public static HUDDirectionIndicator DirectionIndicator { get { return Instance._DirectionIndicator; } }

    [SerializeField] private HUDDamageFlash _DamageFlashObj;
    public static HUDDamageFlash DamegeFlashObj { get { return Instance._DamageFlashObj; } }

    [SerializeField] private GameObject[] _InGameUiEffObj;
    /// <summary>ゲーム内HUD用エフェクトオブジェクト</summary>
    public static GameObject[] InGameUiEffObj { get { return Instance._InGameUiEffObj; } }

    [SerializeField] private SkillButtonState[] _SkillButton;
    public static SkillButtonState[] SkillButton { get { return Instance._SkillButton; } }

    [SerializeField] private MiniMap _MiniMapScr;
    public static MiniMap MiniMapScr { get { return Instance._MiniMapScr; } }

    [SerializeField] private GameObject _GuardButtonEffect;
    /// <summary>ガード中かの表示用エフェクトオブジェクト</summary>
    public static GameObject GuardButtonEffect { get { return Instance._GuardButtonEffect; } }

    [SerializeField] private GameObject _CriticalFontEffect;
    /// <summary>クリティカル用のフィールド</summary>
    public static GameObject CriticalFontEffect { get { return Instance._CriticalFontEffect; } }

    [SerializeField] private GameObject _PartsDestination;
    /// <summary>パーツ移動終了通知用フィールド</summary>
    public static GameObject PartsDestination { get { return Instance._PartsDestination; } }

    [SerializeField] private IngameOptionDialog _OptionDialog;
    public static IngameOptionDialog OptionDialog { get { return Instance._OptionDialog; } }

    static private bool _IsOpenOption = false;
    public static bool IsOpenOption
    {
        get { return _IsOpenOption; }

        set
        {
            Debug.Log("IsOpenOption:" + value);
            _IsOpenOption = value;
            // オプションの開閉時に、立ち状態の再計算をする
            if (ActorManager.MyPlayerController != null && ActorManager.MyPlayerController.CurrentActivePlayer != null)
            {
                ActorManager.MyPlayerController.CurrentActivePlayer.ReloadAutoAttackState();
            }
        }
    }

    [SerializeField] private GameObject _MissionFailedObj;
    public static GameObject MissionFailedObj { get { return Instance._MissionFailedObj; } }

    [SerializeField] private IngameUserAgeEntryDialog _UserAgeEntryDialog;
    public static IngameUserAgeEntryDialog UserAgeEntryDialog { get { return Instance._UserAgeEntryDialog; } }
    [SerializeField] private IngameUserAgeEntryConfirmationPopup _UserAgeConfirmationDialog;
    public static IngameUserAgeEntryConfirmationPopup UserAgeConfirmationDialog { get { return Instance._UserAgeConfirmationDialog; } }

    [SerializeField] private IngameGemShopDialog _GemShopDialog;
    public static IngameGemShopDialog GemShopDialog { get { return Instance._GemShopDialog; } }
    [SerializeField] private IngameCommonDialog _CommonDialog;
    public static IngameCommonDialog CommonDialog { get { return Instance._CommonDialog; } }

    [SerializeField] private HUDLoadingAnimetion _LoadingAnimetion;
    public static HUDLoadingAnimetion LoadingAnimetion { get { return Instance._LoadingAnimetion; } }


    #region アンカー類

    public enum Anchors : byte
    {
        UPLEFT,   UPCENTER,   UPRIGHT,
        CENTERLEFT,   CENTER,   CENTERRIGHT,
        DOWNLEFT, DOWNCENTER, DOWNRIGHT
    }

    public enum ScreenModes : byte
    {
        PortraitRightHand,
        PortraitLeftHand,
        LandscapeRightHand,
        LandscapeLeftHand
    }

    static private ScreenModes _CurrentScreenMode;

    static private bool _IsLandscapeMode;

    [SerializeField]private RectTransform[] _AnchorTranses;
    
    [SerializeField]private HUDAnchorAdjuster[] _Adjusters;
    

    public static RectTransform[] AnchorTranses { get { return Instance._AnchorTranses; } }
    public static HUDAnchorAdjuster[] Adjusters { get { return Instance._Adjusters; } }

    public static RectTransform GetAnchor(Anchors _anchor)
    {
        return AnchorTranses[(byte)_anchor];
    }

    public static void ReplaceHUDObjects(ScreenModes _mode)
    {
        if( ! IsInitialized) return;

        if(_mode == ScreenModes.LandscapeLeftHand || _mode == ScreenModes.LandscapeRightHand)
        {
            CvsScaler.referenceResolution = new Vector2(1600,   900);
        }
        else
        {
            CvsScaler.referenceResolution = new Vector2(900,   1600);
        }

        foreach( var a in Adjusters )
        {
            a.AdjustAnchor(_mode);
        }

        RadioChatObj.SwichLandscapeMode();
        OptionDialog.SwichLandscapeMode();
        UserAgeConfirmationDialog.SwichLandscapeMode();
        UserAgeEntryDialog.SwichLandscapeMode();
        GemShopDialog.SwichLandscapeMode();
    }

    #endregion

    #region アンカー類

    public static bool IsRightHandedModeWhenLandscape
    {
        get { return UserData.SaveOptionData.IsWidth; }
    }

    public static bool IsRightHandedModeWhenPortrait
    {
        get { return UserData.SaveOptionData.IsHeight; }
    }

    static public bool IsLandscapeMode
    {
        get { return _IsLandscapeMode; }

        set 
        {
            if(value == _IsLandscapeMode) return;//意味無し

            _IsLandscapeMode = value;

            ReloadCurrentScreenMode();
        }
    }

    static public void ReloadCurrentScreenMode()
    {
        if (IsLandscapeMode)
        {
            CurrentScreenMode = 
                (IsRightHandedModeWhenLandscape) ? 
                ScreenModes.LandscapeRightHand : 
                ScreenModes.LandscapeLeftHand;
        }
        else
        {
            CurrentScreenMode = 
                (IsRightHandedModeWhenPortrait) ?
                ScreenModes.PortraitRightHand : 
                ScreenModes.PortraitLeftHand;
        }
    }

    static public ScreenModes CurrentScreenMode
    {
        get { return _CurrentScreenMode; }
        set 
        {
            _CurrentScreenMode = value;

            ReplaceHUDObjects(_CurrentScreenMode);
        }
    }

    #endregion

    static InGameHUD _Instance;
    private static InGameHUD Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = FindObjectOfType<InGameHUD>();

            return _Instance;
        }
    }

    private bool isInitialized = false;

    public static bool InstanceNullCheck()
    {
        return _Instance == null;
    }

    public static bool IsInitialized
    {
        get
        {
            if (Instance == null)
            {
                return false;
            }
            return Instance.isInitialized;
        }
    }

    /// <summary>
    /// 戦闘中プレイヤー登録
    /// </summary>
    public static ActorPlayer ActPlayer
    {
        get
        {
            return ActorManager.MyPlayerController != null ?
                ActorManager.MyPlayerController.CurrentActivePlayer : null;
        }
    }

    public static bool IsSuspended
    {
        get;
        set;
    }
    /* 同期してるからっていって，参照しないでっ！ */
    private int _EDITORSKILLID;
    public static UnityEngine.GameObject HUDCanvasGObj
    {
        get { return Instance._HUDCanvasGObj; }
    }

    public static CanvasGroup Raycaster
    {
        get { return Instance._Raycaster; }
    }

    public static GameObject IngameDialogParent
    {
        get { return Instance._IngameDialogParent; }
    }
    /// <summary>
    /// オートバトルボタンの参照
    /// </summary>
    public static GameObject[] AutoIcon
    {
        get { return Instance._AutoIcon; }
    }

    /// <summary>
    /// 画面サイズ用
    /// </summary>
    public static CanvasScaler CvsScaler
    {
        get { return Instance._CvsScaler; }
        set { Instance._CvsScaler = value; }
    }

    /// <summary>
    /// ミッション失敗画面をタップしたかのフラグ
    /// </summary>
    private bool _IsTapMisstionFaild = false;

    public static bool IsTapMisstionFaild
    {
        get { return Instance._IsTapMisstionFaild; }
        private set { Instance._IsTapMisstionFaild = value; }
    }

    static private Dictionary<int, int> _ChashMp;


    [SerializeField] private float _EnemyGaugeDispTime;
    /// <summary>復帰時に表示しておく時間</summary>
    public static float EnemyGaugeDispTime { get { return Instance._EnemyGaugeDispTime; } }

    [SerializeField] private Transform _EnemyGaugesParent;
    public static Transform EnemyGaugesParent { get { return Instance._EnemyGaugesParent; } }

    [SerializeField] private HUDEnemyGauge[] _EnemyGauges;
    public static HUDEnemyGauge[] EnemyGauges { get { return Instance._EnemyGauges; } }

    [SerializeField] private int EnemyGaugeNum;
    [SerializeField] private GameObject EnemyGaugePrefab;

    //ジェム購入フラグ　及び　コールバック
    System.Action GemBuyCallBack;
    System.Action GemBuyCancelCallBack;
    bool IsPurchase = false;

    [SerializeField] private GameObject _BossStartObj;
    public static GameObject BossStartObj { get { return Instance._BossStartObj; } }

    [SerializeField] private Animator _BossStartAnim;
    public static Animator BossStartAnim { get { return Instance._BossStartAnim; } }



    [SerializeField] private float _PopupDamagePopSpd;
    /// <summary>ポップアップ_上昇速度</summary>
    public static float PopupDamagePopSpd { get { return Instance._PopupDamagePopSpd; } }

    [SerializeField] private float _PopupDamageInvisTime;
    /// <summary>ポップアップ_消えるまでの時間</summary>
    public static float PopupDamageInvisTime { get { return Instance._PopupDamageInvisTime; } }

    [SerializeField] private float _PopupDamageInvisSpd;
    /// <summary>ポップアップ_フレームごとの透明度下げる速度</summary>
    public static float PopupDamageInvisSpd { get { return Instance._PopupDamageInvisSpd; } }

    [SerializeField] private Transform _PopupDamageParent;
    public static Transform PopupDamageParent { get { return Instance._PopupDamageParent; } }

    [SerializeField] private HUDPopupDamage[] _PopupDamages;
    public static HUDPopupDamage[] PopupDamages { get { return Instance._PopupDamages; } }

    [SerializeField] private int PopupDamageNum;

    /// <summary>キャラクタアイコン用ポップアップダメージ</summary>
    private HUDPopupDamage[] _PopupDamages_CharaIcon;
    private int PopupDamageNum_CharaIcon = 6;

    [SerializeField] private GameObject PopupDamagePrefab;

    private bool[] DebFlag = new bool[4];


    /// <summary>
    /// 多人数プレイ用のボス情報
    /// </summary>
    [SerializeField] private HUDCoopBossInfo[] _CoopBossInfo;

    /// <summary>
    /// 多人数プレイ用のボス情報
    /// </summary>
    public static HUDCoopBossInfo[] CoopBossInfo
    {
        get { return Instance._CoopBossInfo; }
        set { Instance._CoopBossInfo = value; }
    }


    /// <summary>
    /// キャラアイコンのポップアップ表示取得(プレイヤー個別の動的な数増減に対応する場合はここを動的なものにすれば良い)
    /// </summary>
    public static HUDPopupDamage[] PopupDamages_CharaIcon { get { return Instance._PopupDamages_CharaIcon; } }

    #region Methods
    private static IEnumerator SearchPlayerCR()
    {
        while (!ActorManager.IsInitialized)
        {
            yield return null;
        }

        ActorManager.HUDPlayerGaugeUpdate();

        // オートバトルボタンの目印
        int num = AutoIcon.Length;
        AutoIcon[0].SetActive(ActPlayer.GetAutoAttack());
        AutoIcon[1].SetActive(!ActPlayer.GetAutoAttack());

        InitChashMp();    // スキル消費MPを数値キャッシュを入れる
        UpdateSkillObj();
    }
	#endregion

    void Awake()
    {
        _Instance = this;
        isInitialized = false;
    }


    IEnumerator Start()
    {
        isInitialized = false;

        PlayerAvoidFlag = false;
        PlayerDamageMagni = 1f;
        PlayerAttackMagni = 1f;

        while (ActorManager.MyPlayerController == null)
        {
            yield return null;
        }

        while (!ActorManager.MyPlayerController.PlayersSpawnEnd)
        {
            yield return null;
        }

        HUDCharInit();
        InitCharaIconPopuGage();
        InitCommonDamagePopupGage();

        while (!HUDRadioChat.IsInitialized)
        {
            yield return null;
        }
        HUDRadioChat.SetRadioChat(null);

        ResetCoopBossInfo();
		
        if( ! UserData.SaveOptionData.IsLog)
        {
            LogObj.gameObject.SetActive(false);
        }
        SkillButtonPushInit();

        isInitialized = true;
        ReplaceHUDObjects(CurrentScreenMode);
        // The HUD (pad, skill buttons, dialogs) and the camera following the player come up once
        // the party is there.
        Enabled = true;
        FFOCamera.InitCamera();

        yield break;
    }

    public static void HUDCharInit()
    {
        HUDCharIcon[] charIcon = new HUDCharIcon[2]{OtherCharIcon1Obj, OtherCharIcon2Obj};
        for (int i = 0; i < charIcon.Length; i++)
        {
            charIcon[i].gameObject.SetActive(false);
        }

        ActorManager.MyPlayerController.Players[0].CharIconID = MainCharIconObj.CharIconID;
        for (int i = 0; i < ActorManager.MyPlayerController.Players.Count - 1; i++)
        {
            if (i >= charIcon.Length)
            {
                break;
            }
            if (ActorManager.MyPlayerController.Players[i + 1].ThisAlly ) 
            {
                break;
            }
            charIcon[i].gameObject.SetActive(true);
            ActorManager.MyPlayerController.Players[i + 1].CharIconID = charIcon[i].CharIconID;
        }
    }



    void Update()
    {
        if (!isInitialized)
            return;

        if (!ActorManager.IsInitialized)
            return;

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!Enabled)
            {
                return;
            }
            if (!Interactable)
            {
                return;
            }
            if (IsOpenOption)
            {
                return;
            }
            if (IsPurchase)
            {
                return;
            }
            if (_CommonDialog.IsOpen)
            {
                return;
            }
            PauseGame();
        }
        FallBackFlag = true;
    }

    void OnDestroy()
    {
        if (_Instance != null)
        {
            Destroy(_Instance.gameObject);
        }
        _Instance = null;
        _ChashMp = null;
    }


    public static bool EnabledFromSkill
    {
        get { return _EnabledFromSkill; }
        set
        {
            if (_EnabledFromSkill != value)
            {
                _EnabledFromSkill = value;
                ChangeEnabled();
            }
        }
    }
    public static bool Enabled
    {
        get { return _Enabled; }
        set { 
            _Enabled = value;
            ChangeEnabled();
        }
    }

    public static void ChangeEnabled()
    {
        if (Enabled && EnabledFromSkill)
        {
            HUDCanvasGObj.SetActive(true);
            IngameDialogParent.SetActive(true);
            Instance.StartCoroutine(SearchPlayerCR());
        }
        else
        {
            HUDCanvasGObj.SetActive(false);
            IngameDialogParent.SetActive(false);
        }
    }

    public static bool Interactable
    {
        get { return _Interactable; }
        set
        {
            if (_Interactable != value)
            {
                _Interactable = value;
                ChangeInteractable();
            }
        }
    }

    private static void ChangeInteractable()
    {
        if (Instance == null)
        {
            return;
        }
        if (Interactable)
        {
            Raycaster.blocksRaycasts = true;
        }
        else
        {
            Raycaster.blocksRaycasts = false;
        }
    }


    /// <summary>
    /// オートバトルを初期化して、オートフラグを指定した値にする
    /// </summary>
    /// <param name="_flag">指定フラグ</param>
    public static void InitAutoMode(bool _flag)
    {
        ActPlayer.SetAutoAttack(_flag);

        // 各インジケータを反転位置にする
        AutoIcon[0].SetActive(_flag);
        AutoIcon[1].SetActive(!_flag);
    }

    /// <summary>
    /// ワールド座標をHUD上の座標に変換する（中心起点を原点とした比率変換座標）
    /// </summary>
    /// <param name="_worldPosition">ワールド座標</param>
    /// <returns>HUD上の座標</returns>
    public static Vector2 WorldToHUDTransPoint(Vector3 _worldPosition)
    {
        Vector3 screenPoint = WorldToScreen(FFOCamera.Cam, _worldPosition);

        float hrh;
        float hrw;
        if (IsLandscapeMode)
        {
            hrh = 1600.0f;
            hrw = 900.0f;
        }
        else
        {
            // HUDのキャンバス比率
            hrh = 900.0f;
            hrw = 1600.0f;
        }

        // HUDのスケール比（何ピクセルで1になるか求めている）
        float scaleW = Screen.width / hrh;
        float scaleH = Screen.height / hrw;

        // カメラビューポート比率
        float cameraViewRatio = (float)Screen.width / Screen.height;
        // 1倍時のcameraViewRatio
        float baseRatio32 = cameraViewRatio / (hrh / hrw);

        // 中心座標にする
        float x_ = screenPoint.x - Screen.width / 2.0f;
        float y_ = screenPoint.y - Screen.height / 2.0f;

        screenPoint.x = x_ / scaleW * baseRatio32;
        screenPoint.y = y_ / scaleH;

        return new Vector2(screenPoint.x, screenPoint.y);
    }

    /// <summary>
    /// ワールド座標をスクリーン座標に変換する
    /// </summary>
    public static Vector3 WorldToScreen(Camera _cam, Vector3 _worldPos)
    {
        var screenPoint = _cam.WorldToScreenPoint(_worldPos);
        if (screenPoint.z < 0)
        {
            var r = _cam.transform.rotation;
            var p = _cam.transform.position;
            var local = Quaternion.Inverse(r) * (_worldPos - p);
            local.z = -local.z;
            var worldPos = p + r * local;
            return _cam.WorldToScreenPoint(worldPos);
        }
        else
        {
            return screenPoint;
        }
    }

    //========
    //スキルシステムテスト
    //========

    public void OnClickSkilButton( GameObject _obj )
    {
        string str = _obj.transform.parent.name.Replace("skill_0", string.Empty);
        int result = int.Parse(str);

        for (int i = 0; i < SkillButtonPushFlag.Length; i++)
        {
            if (SkillButtonPushFlag[i] == true)
            {
                return;
            }
        }


        int nums = ActorManager.MyPlayerController.Players[MainCharIconObj.DisplayingCharacterIndex].PlayerUsedSkillList.Length;
        int id = GetPlayerSkill(MainCharIconObj.DisplayingCharacterIndex)[result].SkillID;

        ActPlayer.DoSkillPlay(id, result, isSkillInput:true);
        UpdateSkillObj();

        StartButtonEffect(_obj);
    }

    /// <summary>
    /// デバッグ用のスキルID
    /// </summary>
    public static int EDITORSKILLID
    {
        get { return _Instance._EDITORSKILLID; }
        set { _Instance._EDITORSKILLID = value; }
    }

    public static void DoSkilButton()
    {
        ActPlayer.DoSkillPlay(EDITORSKILLID, 0, isSkillInput:true);
    }


    /// <summary>
    /// スキルの設定
    /// </summary>
    /// <param name="_index">スキルボタン番号</param>
    /// <param name="_skillID">スキルID</param>
    /// <returns>スキル変更に成功したかどうか</returns>
    public static bool SetSkill(int _index, int _skillID)
    {
        bool result = ActPlayer.SetSkill(_index, _skillID);

        SetSkillButton(GetPlayerSkill(MainCharIconObj.DisplayingCharacterIndex), ActPlayer.GetWeaponID(), ActPlayer.GetJobID());

        UpdateSkillObj();

        return result;
    }

    /// <summary>
    /// スキルの設定
    /// </summary>
    /// <param name="_index">スキルボタン番号</param>
    /// <param name="_skillID">スキルID</param>
    /// <returns>スキル変更に成功したかどうか</returns>
    public static bool SetSkill(int _index, int _skillID, int _playerID)
    {
        // ゲーム中
        bool result = ActorManager.PlayerControllers[_playerID].CurrentActivePlayer.SetSkill(_index, _skillID);

        // ゲーム中だけ表示されるスキルは、設定後変更に表示は変わらない（ゲーム外から設定しているので）

        return result;
    }

    #region OnClick HUD radio button
    //MainGUIを表示する。
    public void OnClickRadioButton(GameObject _obj)
    {
        if (_obj != null)
        {
            RadioChatObj.SetActiveWindow(_obj.activeSelf);
        }
    }
    #endregion

    #region OnClick HUD Player Change button

    // プレイヤー変更ボタン
    public void OnClickPlayerChangeButton(HUDCharIcon _icon)
    {
        if (ActorManager.MyPlayerController.ChangeDylay > 0.0f)
        {
            return;
        }
        foreach (var p in ActorManager.MyPlayerController.Players)
        {
            if ((p.PlayerStateAliment & (int)AbilityNames.ABILITY_NAMES.CANT_CHANGE_CHAR) != 0)
            {
                return;
            }
        }

        int num = _icon.DisplayingCharacterIndex;
        ActorPlayer before = ActorManager.MyPlayerController.CurrentActivePlayer;
        ActorPlayer after = ActorManager.MyPlayerController.Players[num];

        if (after.CheckDeath())
        {
            after.PlayerCtrler.OnTappedMember(num, FFOPhotonClient.IsOnlinePlaying);
            return;
        }

        // 入れ替え可能
        if (!before.IsChangePlayer())
        {
            Debug.Log("変更できない");
            return;
        }

        if (after == null)
        {
            return;
        }
        ActorManager.MyPlayerController.ChangePlayerOnTapedButton(num);

        // 入れ替え不能時間
        ActorManager.MyPlayerController.ChangeDylay = 1.0f;

        // 変更された時の属性の取得
        UpdateElementAttackIcon();
    }
    #endregion

    #region OnClick HUD autoBattle button
    // オートバトルボタン
    public void OnClickAutoBattleButton()
    {
        bool flag = !ActPlayer.GetAutoAttack();
        ActPlayer.SetAutoAttack(flag);

        // 各インジケータを反転位置にする
        int num = AutoIcon.Length;
        AutoIcon[0].SetActive(flag);
        AutoIcon[1].SetActive(!flag);

        if (isInitialized)
        {
            //=========================
            //自動・手動切り替え時の音を再生する
            //=========================
            AudioController.Play("System_Button_Yes_S");
        }
    }
    #endregion

    #region OnClick HUD guard button

    public static void GuardStart(bool _move = true)
    {
        if (ActPlayer.DoGuardStart(_move))
        {
            GuardButtonEffect.SetActive(true);
        }
    }
    public static void GuardContinue()
    {
        if (ActPlayer.DoGuardContinue())
        {
            GuardButtonEffect.SetActive(true);
        }
    }
    public static void GuardEnd()
    {
        GuardButtonEffect.SetActive(false);
        ActPlayer.DoGuardEnd(0.1f);
    }


    /// <summary>ガードボタン使用時のメソッド</summary>
    public void OnClickGuardButton(GameObject _effectObj)
    {
        if (ActPlayer.GetGuardBreak())
        {
            return;
        }
        GuardStart(false);

        OnClickedButtonScaleEffect(_effectObj);
    }



    //ガードボタンを離した場合のエフェクトの制御を行うメソッド
    public void OnTapEndedGuardButton()
    {
        GuardEnd();
    }

    #endregion

    public static void StopAutoMode()
    {
        if (ActPlayer != null)
        {
            ActPlayer.SetAutoAttack(false);
        }

        float _TimeStopCounter = Time.unscaledTime;
        Interactable = true;
        ActorManager.AddSuspendTime(0f);
        Debug.LogWarning("ForcusOutTest StopAutoMode");
    }

    public static void PauseGame()
    {
        if (IsSuspended)
        {
            Time.timeScale = float.Epsilon;
        }
        else
        {
            if (FFOPhotonClient.IsOnlinePlaying)
            {
                OptionDialog.Show(null, ExitGame, false);
            }
            else
            {
                float _TimeStopCounter = Time.unscaledTime; 
                OptionDialog.Show(() => {
                    Interactable = true;
                    ActorManager.AddSuspendTime(Time.unscaledTime - _TimeStopCounter);
                }, ExitGame, true);
            }
        }
    }

    public static void PauseGameCancel()
    {
        if (IsSuspended)
        {
            Time.timeScale = 1.0f;
        }
    }

    public void OnClickPauseButton()
    {
        PauseGame();
    }

    public static void ExitGame()
    {
        ActorManager.GameOver(false, false);
    }

    void OnTapOptonDialogExit()
    {
        ExitGame();
    }

    public static void InGameOptionHudClose(bool _isCoop)
    {
        OptionDialog.OnTapClose();
        CommonDialog.SuspendDialog();
        if (_isCoop)
        {
            RadioChatObj.OnTapCloseTab();
        }
    }

    public void OnTapMisstionFaild()
    {
        _IsTapMisstionFaild = true;
    }

    public static void UpdateElementAttackIcon()
    {
        MainCharIconObj.SetElementImage();
        OtherCharIcon1Obj.SetElementImage();
        OtherCharIcon2Obj.SetElementImage();
    }

    /// <summary>ボタンのエフェクトを行うメソッド</summary>
    public void OnClickedButtonScaleEffect(GameObject _effectObj)
    {
        SpriteScaleAnimation _temp = _effectObj.GetComponent<SpriteScaleAnimation>();
        OnClickedButtonScaleEffect(_temp);
    }

    /// <summary>ボタンのエフェクトを行うメソッド</summary>
    public void OnClickedButtonScaleEffect(SpriteScaleAnimation _effectAnim)
    {
        if (_effectAnim != null)
        {
            _effectAnim.StartAnim();
        }
    }

    /// <summary>スキルボタンを連打してもエフェクトが流れるように、コルーチンで処理する</summary>
    private static IEnumerator SkillButtonEffectCR(GameObject _obj, float _time)
    {
        yield return new WaitForSeconds(_time);
        _obj.SetActive(false);
    }

    void StartButtonEffect(GameObject _obj, float _time = 0.25f)
    {
        if (_obj == null)
        {
            return;
        }
        var loopAnim = _obj.GetComponent<SpriteLoopAnimation>();

        if (loopAnim != null)
        {
            if (_obj.activeSelf)
            {
                return;
            }
            loopAnim.Reset();
            _obj.SetActive(true);
            StartCoroutine(SkillButtonEffectCR(_obj, _time));
        }
    }

    /// <summary>
    /// 自分のキャラクターとSupport取得したキャラクターの位置を変更する
    /// </summary>
    /// <param name="_bef">前のキャラ</param>
    /// <param name="characterID_A">キャラのID</param>
    /// <param name="_aft">後のキャラ</param>
    /// <param name="characterID_B">キャラのID</param>
    public static void SwapCharacterIcon(ActorPlayer _bef, int characterID_A, ActorPlayer _aft, int characterID_B)
    {
        HUDCharIcon charA = GetCharIconByCharacterID(characterID_A);
        HUDCharIcon charB = GetCharIconByCharacterID(characterID_B);

        _bef.CharIconID = charB.CharIconID;
        _aft.CharIconID = charA.CharIconID;

        charA.ChangePlayer(characterID_B);
        charB.ChangePlayer(characterID_A);

        AudioController.Play("Action_CharaChange", AudioController.GetGlobalVolume(), 0f, 0f);
        FFOAudio.PlayVoice(FFOAudio.VoicePattern.Action_012, _aft.UnitInfo.id);

        ChangeEnabled();
    }

    public static HUDCharIcon GetCharIconByCharacterID(int characterID)
    {
        if (MainCharIconObj.DisplayingCharacterIndex == characterID)
        {
            return MainCharIconObj;
        }
        else if (OtherCharIcon1Obj.DisplayingCharacterIndex == characterID)
        {
            return OtherCharIcon1Obj;
        }
        else if (OtherCharIcon2Obj.DisplayingCharacterIndex == characterID)
        {
            return OtherCharIcon2Obj;
        }
        return null;
    }

    public static void SummonGaugeUpdate()
    {
        SummonGaugeObj.SummonGaugeUpdate();
    }

    public static bool ActiveSupportSummon(float _cost)
    {
        return SummonGaugeObj.ActiveSupportSummonButton(_cost);
    }

    public static void SwapCharacterChatIcon(ActorPlayer beforePlayer, ActorPlayer afterPlayer)
    {
        RadioChatObj.SwapRadioChatIcon(beforePlayer, afterPlayer);
    }

    public static void SetAilmentIcon(int _charIconNum, int _id, int _begine)
    {
        if (_id < 0)
        {
            //状態異常ID指定なしなどでIconなし
            return;
        }

        switch (_charIconNum)
        {
            case 0:
                MainCharIconObj.SetStateAilment(_id, _begine);
                break;
            case 1:
                OtherCharIcon1Obj.SetStateAilment(_id, _begine);
                break;
            case 2:
                OtherCharIcon2Obj.SetStateAilment(_id, _begine);
                break;
        }
    }

    public static void ReleaseAilmentIcon(int _charIconNum, int _id, int _begine)
    {
        switch (_charIconNum)
        {
            case 0:
                MainCharIconObj.ReleaseStateAilment(_id, _begine);
                break;
            case 1:
                OtherCharIcon1Obj.ReleaseStateAilment(_id, _begine);
                break;
            case 2:
                OtherCharIcon2Obj.ReleaseStateAilment(_id, _begine);
                break;
        }
    }


    // スキルIDの取得（武器IDはXMLに登録されてないので内部で操作している感じ

    public static int GetPlayerSkillWeaponID(int _jobID)
    {
        return GetPlayerSkillJob(_jobID);
    }


    /// <summary>
    /// 通常攻撃の名前を取得
    /// </summary>
    public static List<string> GetPlayerNormalAttackName(int _job)
    {
        var strList = new List<string>();
        for (int i = 1; i < 10; i++)
        {
            string atkName = string.Format("Skill_PL_NA_{0}_{1:D2}", _job, i);

            strList.Add(atkName);
        }
        return strList;
    }

    /// <summary>
    /// クラスに応じた初期化用IDの取得
    /// </summary>
    public static int GetPlayerSkillJob(int _job)
    {
        int result;
        string skillName = "Skill_PL_NA_" + _job + "_01";
        result = ActorSkillManager.GetSkillIDByName(skillName);
        return result;
    }

    public static SetAbilitySkillData[] GetPlayerSkill(int _playerNum)
    {
        return ActorManager.MyPlayerController.Players[_playerNum].PlayerUsedSkillList;
    }

    /// <summary>
    /// 選択されたキャラクターのスキルIDの代入
    /// </summary>
    /// <param name="_skill">排出されたスキルリスト</param>
    /// <param name="_wepID">武器ID</param>
    /// <param name="_jobID">職ID</param>
    public static void SetSkillButton(SetAbilitySkillData[] _skill, int _wepID, int _jobID)
    {
        //==========================
        //スキルボタンが三つになったので、[0] -> [1] 先頭のスキルが見えないようになっている
        //==========================
        for (int i = 1; i < 4; i++)
        {
            GameObject obj = SkillButton[i - 1].SkillObj;
            if (i >= _skill.Length)
            {
                // 表示因数が多い場合は、非表示
                Debug.Log("番号：" + i + "_false" + _skill.Length);
                obj.SetActive(false);
            }
            else
            {
                if (_skill[i].SkillID <= 0)
                {
                    obj.SetActive(false);
                }
                else
                {
                    obj.SetActive(true);
                    SkillButton[i - 1].SkillElementImg.sprite = SkillIconManager.GetAbilityElementIcon(_skill[i].SkillElementID);
                    SkillButton[i - 1].SkillIconImg.sprite = SkillIconManager.GetAbilityIcon(_skill[i].SkillIconID);
                    SkillButton[i - 1].SkillMaskImg.sprite = SkillIconManager.GetAbilityElementIcon(_skill[i].SkillElementID);

                    //==========================
                    //属性によるゲージ色変更
                    //==========================
                    SkillButton[i - 1].RecastGauge.SetMaskSprite(_skill[i].SkillElementID);
                    //==========================

                    // スキル不可能画像
                    SkillButton[i - 1].SkillWeaponNonUse.sprite = SkillIconManager.GetSkillNonUseIcon();

                    if (_skill[i].SkillAbnormalIconID != (int)AbilityNames.ABILITY_NAMES.ABILITY_NON)
                    {
                        // 状態異常アイコン
                        SkillButton[i - 1].SkillAbnormalImg.sprite = SkillIconManager.GetAbilityAbnormalIcon(_skill[i].SkillAbnormalIconID);
                        SkillButton[i - 1].SkillAbnormalImg.gameObject.SetActive(true);
                    }
                    else
                    {
                        SkillButton[i - 1].SkillAbnormalImg.gameObject.SetActive(false);
                    }

                    if ((_skill[i].SkillUseWeapon != 0) && (_skill[i].SkillUseWeapon != _wepID) && !FFO.AllSkillOpenFlag)
                    {
                        SkillButton[i - 1].SkillWeaponNonUse.gameObject.SetActive(true);
                        SkillButton[i - 1].SkillButtonObj.interactable = false;

                        //=========================
                        //スキルリキャストゲージの非表示化
                        //=========================
                        SkillButton[i - 1].RecastGauge.IsShow = false;
                    }
                    else if ((_skill[i].SkillUseJob != 0) && (_skill[i].SkillUseJob != _jobID) && !FFO.AllSkillOpenFlag)
                    {
                        SkillButton[i - 1].SkillWeaponNonUse.gameObject.SetActive(true);
                        SkillButton[i - 1].SkillButtonObj.interactable = false;

                        //=========================
                        //スキルリキャストゲージの非表示化
                        //=========================
                        SkillButton[i - 1].RecastGauge.IsShow = false;
                    }
                    else
                    {
                        SkillButton[i - 1].SkillWeaponNonUse.gameObject.SetActive(false);
                    }

                    // ボタンのエフェクトが発動しないように、スキル名を表示するオブジェクトの遮断と、thumupの表示する機能をオフ
                    SkillButton[i - 1].SkillLabeleObj.interactable = false;
                    SkillButton[i - 1].SkillLabeleObj.blocksRaycasts = false;
                }
            }
        }
    }

    /// <summary>
    /// スキルのMP消費数値化キャッシュ
    /// </summary>
    public static Dictionary<int, int> ChashMp
    {
        get
        {
            if (_ChashMp == null)
                _ChashMp = new Dictionary<int, int>();

            return _ChashMp;
        }
        set { _ChashMp = value; }
    }

    /// <summary>
    /// チェンジキャラクター時に作成しなおす。スキルのキャラは何も変わってないはずだから作り直す必要ないとは思うけど一応
    /// </summary>
    public static void InitChashMp()
    {
        _ChashMp = new Dictionary<int, int>();
    }


    /// <summary>
    /// 状態によって不可能スキルボタンを変更
    /// ロックするしないは、別のメソッド
    /// </summary>
    public static void UpdateSkillObj()
    {
        //スキルボタンが三つになったので、[0] -> [1] 先頭のスキルが見えないようになっている
        for (int i = 1; i < 4; i++)
        {
            if (SkillButton[i - 1].SkillButtonObj.gameObject.activeSelf)
            {
                if (SkillButton[i - 1].SkillWeaponNonUse.gameObject.GetActive())
                {
                    SkillButton[i - 1].SkillButtonObj.interactable = false;
                    //===========================
                    //状態異常によるリキャストゲージ表示抑制
                    //===========================
                    SkillButton[i - 1].RecastGauge.IsShow = false;

                }
                else
                {
                    float useMp = 9999.0f;
                    SetAbilitySkillData[] actives = GetPlayerSkill(MainCharIconObj.DisplayingCharacterIndex);

                    // キャッシュが存在すれば内部キャッシュを、そうでなければ取得しキャッシュする
                    if (ChashMp.ContainsKey(actives[i].SkillID))
                    {
                        useMp = ChashMp[actives[i].SkillID];
                    }
                    else if (DataSocket.Instance.GetSkillDataByID(actives[i].SkillID) != null)
                    {
                        useMp = DataSocket.Instance.GetSkillDataByID(actives[i].SkillID).mp / 1000.0f;
                        ChashMp.Add(actives[i].SkillID, (int)useMp);
                    }

                    //アビリティのみのチュートリアル中か、チュートリアルでない状態
                    if (IngameTutorialManager.IsTutorial == false || IngameTutorialManager.IsAbilityOnly)
                    {
                        if (ActPlayer.CurrentMagicPoint >= useMp)
                        {
                            SkillButton[i - 1].SkillButtonObj.interactable = true;

                            //=========================
                            //リキャストゲージ表示
                            //=========================
                            SkillButton[i - 1].RecastGauge.IsShow = true;

                        }
                        else
                        {
                            SkillButton[i - 1].SkillButtonObj.interactable = false;
                            //=========================
                            //リキャストゲージ非表示
                            //=========================
                            SkillButton[i - 1].RecastGauge.IsShow = false;

                        }
                    }
                    else
                    {
                        SkillButton[i - 1].SkillButtonObj.interactable = false;
                        //=========================
                        //リキャストゲージ非表示
                        //=========================
                        SkillButton[i - 1].RecastGauge.IsShow = false;

                    }

                }
            }
        }
    }


    /// <summary>
    /// 状態によって不可能スキルボタンを変更
    /// ロックするしないは、別のメソッド
    /// </summary>
    public static void UpdateSkillObjTrue()
    {
        for (int i = 1; i < 4; i++)
        {
            if (SkillButton[i - 1].SkillWeaponNonUse.gameObject.GetActive())
            {
                SkillButton[i - 1].SkillButtonObj.interactable = false;
                //===========================
                //状態異常によるリキャストゲージ表示抑制
                //===========================
                SkillButton[i - 1].RecastGauge.IsShow = false;
            }
            else
            {
                SkillButton[i - 1].SkillButtonObj.interactable = true;
                //=========================
                //リキャストゲージ表示
                //=========================
                SkillButton[i - 1].RecastGauge.IsShow = true;

            }
        }
    }


    public static bool FallBackFlag { get; private set; }

    /// <summary>スキルボタンのリキャストフラグ</summary>
    public static bool[] SkillButtonPushFlag { get; private set; }
    public static void BlockFallBackSt()
    {
        _Instance.BlockFallBack();
    }
    public static void SkillButtonPushEndSt(int number)
    {
        _Instance.SkillButtonPushEnd(number);
    }

    public void BlockFallBack()
    {
        FallBackFlag = false;
    }
    public void SkillButtonPushEnd(int num)
    {
        SkillButtonPushFlag[num] = false;
    }
    public void SkillButtonPushStart(int num)
    {
        SkillButtonPushFlag[num] = true;
    }
    public void SkillButtonPushInit()
    {
        SkillButtonPushFlag = new bool[3];
        for (int i = 0; i < SkillButtonPushFlag.Length; i++)
        {
            SkillButtonPushFlag[i] = false;
        }
    }

    /// <summary>
    /// エネミー体力ゲージを表示
    /// </summary>
    public static void ShowPlayerReactionGauge(ActorPlayer _act)
    {
        HUDEnemyGauge gauge = GetSameOrOldestGauge(_act.GetInstanceID());

        gauge.Activate(_act);
    }

    /// <summary>
    /// エネミー体力ゲージを表示
    /// </summary>
    public static void ShowEnemyHPGauge(ActorEnemy _act, bool _isTarget = false)
    {
        HUDEnemyGauge gauge = GetSameOrOldestGauge(_act.GetInstanceID());

        gauge.LastModifiedTime = Time.time;

        if (!gauge.IsTarget)
        {
            if (_isTarget)
            {
                ReleaseTargetEnemyHPGauge();
                gauge.LastModifiedTime = 0;
            }

            gauge.IsTarget = _isTarget;
        }

        gauge.Activate(_act);
    }
    private static HUDEnemyGauge GetSameOrOldestGauge(int _targetID)
    {
        float lastModifiedTime = float.MaxValue;
        int num = 0;
        for (int i = 0; i < EnemyGauges.Length; i++)
        {
            if (EnemyGauges[i].TargetID == _targetID)
            {
                // ターゲットが同じ場合
                return EnemyGauges[i];
            }
            if ((EnemyGauges[i].LastModifiedTime < lastModifiedTime) && !EnemyGauges[i].IsTarget)
            {
                // 最終更新時刻が最古のもののIndexと時間を保存
                lastModifiedTime = EnemyGauges[i].LastModifiedTime;
                num = i;
            }
        }

        return EnemyGauges[num];
    }

    /// <summary>
    /// ターゲットゲージを解除
    /// </summary>
    public static void ReleaseTargetEnemyHPGauge()
    {
        for (int i = 0; i < EnemyGauges.Length; i++)
        {
            if (EnemyGauges[i].IsTarget)
            {
                // 解除
                EnemyGauges[i].IsTarget = false;
                return;
            }
        }
    }

    /// <summary>ゲーム内HUD用エフェクトオブジェクトの番号</summary>
    private enum InGameUiEffNum
    {
        Attack,
        Skill_1,
        Skill_2,
        Skill_3,
        Guard,
        Auto,
        Char_2,
        Char_3,
    }

    private enum DebFlagName
    {
        CHAR_CHANGE_2,
        DODGE,
        GUARD,
        MOVE,
    }

    //デバッグ用系---

    private void DebugCharChange(int _num)
    {
        if (InGameUiEffObj[_num].activeSelf)
        {
            return;
        }
        HUDCharIcon[] charIcon = new HUDCharIcon[2] { OtherCharIcon1Obj, OtherCharIcon2Obj };
        int num = charIcon[_num].DisplayingCharacterIndex;
        ActorPlayer before = ActorManager.MyPlayerController.CurrentActivePlayer;
        ActorPlayer after = ActorManager.MyPlayerController.Players[num];

        if (!before.IsChangePlayer())
        {
            return;
        }

        if (after == null)
        {
            return;
        }

        ActorManager.MyPlayerController.ChangePlayer(num);
    }
    private void DebugSkillButton(int _num)
    {
        int skillNum = GetPlayerSkill(MainCharIconObj.DisplayingCharacterIndex).Length;
        if (skillNum <= _num)
        {
            return;
        }

        if (!SkillButton[_num - 1].SkillButtonObj.interactable)
        {
            return;
        }

        int id = GetPlayerSkill(MainCharIconObj.DisplayingCharacterIndex)[_num].SkillID;

        ActPlayer.DoSkillPlay(id);

        UpdateSkillObj();
    }




    private Vector3 KeyMoveTest(Vector3 _camVec)
    {
        Vector3 pos = Vector3.zero;

        // 自分の位置を初期位置とする
        Vector3 pos2 = ActPlayer.Trans.position;
        Vector3 independentCamVecNorm = _camVec;
        
        independentCamVecNorm.y = 0f;
        independentCamVecNorm.Normalize();

        pos = (pos2 + independentCamVecNorm);

        return pos;
    }

    public static void ShowGemShop(System.Action _buy, System.Action  _cancel, bool _isTimeStop)
    {
#if UNITY_WEBGL
        if (_buy != null)
        {
            _buy();
        }
        return;
#endif
        _Instance.IsPurchase = true;
        Instance.GemBuyCallBack = _buy;
        Instance.GemBuyCancelCallBack = _cancel;

        if(FFOPurchaseUtility.NotHaveBirthdayData)
        {
            ShowAgeEntry(Instance.GemBuyCancel, _isTimeStop);
            return;
        }

        GemShopDialog.Show(Instance.GemBuyCancel, Instance.GemBuy, _isTimeStop);
    }
    void GemBuy()
    {
        if (GemBuyCallBack != null) 
        {
            _Instance.IsPurchase = false;
            GemBuyCallBack.Invoke();
        }
    }

    public static void ShowAgeEntry(System.Action _close, bool _isTimeStop)
    {
        UserAgeEntryDialog.Show(Instance.GemBuyCancel, Instance.AgeEntry, _isTimeStop);
    }

    void AgeEntry(int _year, int _mouth ,bool _isTimeStop)
    {

        UserAgeConfirmationDialog.Show(_year, _mouth, GemBuyCancel, ()=>{
                GemShopDialog.Show(GemBuyCancel, GemBuy, _isTimeStop);
            },()=>{
                UserAgeEntryDialog.Show(GemBuyCancel, Instance.AgeEntry, _isTimeStop);
            }, _isTimeStop);
    }

    void GemBuyCancel()
    {
        if (GemBuyCancelCallBack != null)
        {
            _Instance.IsPurchase = false;
            GemBuyCancelCallBack.Invoke();
        }
    }

    public static Coroutine PlayBossStartCut(bool _isGenericBoss, System.Action _callBack = null)
    {
        return NORVIRIX.CoroutineManager.StartCR(PlayBossStartCutCR(_isGenericBoss, _callBack));
    }

    private static IEnumerator PlayBossStartCutCR(bool _isGenericBoss, System.Action _callBack)
    {
        BossStartObj.SetActive(true);
        if (_isGenericBoss)
        {
            BossStartAnim.PlayInFixedTime("prd_etc_battle_start_01");
            yield return new WaitForSeconds(5.5f);
        }
        else
        {
            BossStartAnim.PlayInFixedTime("prd_battle_start_01");
            yield return new WaitForSeconds(2.3f);
        }

        if (Instance != null)
        {
            if (BossStartObj != null)
            {
                BossStartObj.SetActive(false);
                if (IngameTutorialManager.IsTutorial)
                {
                    IngameTutorialManager.SpownBoss();
                }
                if (_callBack != null)
                {
                    _callBack();
                }
            }
        }
    }

    public static void ShowPopupCriticalFont()
    {
        CriticalFontEffect.SetActive(false);
        CriticalFontEffect.SetActive(true);
        CriticalFontEffect.transform.localPosition = (Vector3)WorldToHUDTransPoint(ActPlayer.Trans.position);
    }
    public static void ShowPopupPartsDestination()
    {
        PartsDestination.SetActive(false);
        PartsDestination.SetActive(true);
    }
    public static void ShowPopupDamage(Vector3 _pos, int _point, bool _crit, HUDPopupDamage.PopupMode _mode)
    {
        HUDPopupDamage popup = GetSameOrOldestPopup(PopupDamages);

        popup.StartPopupDamage(_pos, _point, _crit, _mode);
    }

    public static void ShowCharaIconPopupDamage(Vector3 _pos, int _point, bool _crit, HUDPopupDamage.PopupMode _mode, bool _useUIPos = false, float _useUIPosAdjustPosX = 0, float _useUIPosAdjustPosY = 0)
    {
        HUDPopupDamage popup = GetSameOrOldestPopup(PopupDamages_CharaIcon);
        popup.InitNumberImageSize(new Vector2(74f, 92f));//キャラアイコンドメイン
        popup.StartPopupDamage(_pos, _point, _crit, _mode, _useUIPos, _useUIPosAdjustPosX, _useUIPosAdjustPosY);
    }
    private static HUDPopupDamage GetSameOrOldestPopup(HUDPopupDamage[] popupArray)
    {
        float lastModifiedTime = float.MaxValue;
        int num = 0;
        for (int i = 0; i < popupArray.Length; i++)
        {
            if (!popupArray[i].IsActive)
            {
                return popupArray[i];
            }
            if (popupArray[i].LastModifiedTime < lastModifiedTime)
            {
                // 最終更新時刻が最古のもののIndexと時間を保存
                lastModifiedTime = popupArray[i].LastModifiedTime;
                num = i;
            }
        }
        return popupArray[num];
    }

    public static void SetCoopBossInfo(int _bossID)
    {
        HUDCoopBossInfo _targetInfo = GetCoopBossInfo();
        if (_targetInfo != null)
        {
            _targetInfo.Activate(_bossID);
        }
    }

    public static void ResetCoopBossInfo()
    {
        for (int i = 0; i < CoopBossInfo.Length; i++)
        {
            CoopBossInfo[i].Activate(-1);
        }
    }

    public static void ResetCoopBossInfo(int _bossID)
    {
        for (int i = 0; i < CoopBossInfo.Length; i++)
        {
            if (CoopBossInfo[i].BossID == _bossID)
            {
                CoopBossInfo[i].Activate(-1);
            }
        }
    }

    public static void FlashArrow(ActorEnemy _enemy, float _start)
    {
        for (int i = 0; i < CoopBossInfo.Length; i++)
        {
            if (CoopBossInfo[i].TargetActorEnemy == _enemy)
            {
                CoopBossInfo[i].FlashArrow(_start);
            }
        }
    }

    private static HUDCoopBossInfo GetCoopBossInfo()
    {
        for (int i = 0; i < CoopBossInfo.Length; i++)
        {
            if (!CoopBossInfo[i].gameObject.activeSelf)
            {
                return CoopBossInfo[i];
            }
        }
        return null;
    }

    public static void SetBossStatus(int _bossId)
    {
        BossStatusObj.Activate(_bossId);
    }
    public static void BossStatusUpdataHp(ActorEnemy _act)
    {
        BossStatusObj.UpdateHp(_act);
    }
    public static void BossStatusSetStateAilment(int _id, int _begine)
    {
        BossStatusObj.SetStateAilment(_id, _begine);
    }
    public static void BossStatusReleaseAilmentIcon(int _id, int _begine)
    {
        BossStatusObj.ReleaseStateAilment(_id, _begine);
    }

    //ログ入力
    public static void LogEntry(LOG_STYLE _style, int _fromViewId, int _toViewId = 0, bool _All = true)
    {
        Instance._LogObj.LogEntry(_style, _fromViewId, _toViewId, _All);
    }
    //多段ヒット
    public static void LogEntryByContinue(int _fromViewId, int _continueCount)
    {
        Instance._LogObj.LogEntryByContinue(_fromViewId, _continueCount);
    }
    //属性攻撃
    public static void LogEntryByAttributeAttack(int _fromViewId, UserType _Element)
    {
        Instance._LogObj.LogEntryByAttributeAttack(_fromViewId, _Element);
    }
    //状態異常
    public static void LogEntryByAdnormalityAttack(int _fromViewId, int _abirityAbnormality)
    {
        Instance._LogObj.LogEntryByAdnormalityAttack(_fromViewId, _abirityAbnormality);
    }
    //スキル呼出
    public static void LogEntryBySoul(int _fromViewId, string _soulName)
    {
        Instance._LogObj.LogEntryBySoul(_fromViewId, _soulName);
    }

    public static void TargetForEnemy_2D(ActorEnemyBase _act)
    {
        TargetObj.ActivateForEnemy(_act);
    }

    public static void TargetForFriend_2D()
    {
    }

    public static void TargetDisactivate_2D()
    {
        TargetObj.Disactivate();
    }

    public static void TargetBossPartsBreak_2D(int _childID)
    {
        TargetObj.PartsBreak(_childID);
    }


    public static void AbilityRecast(int _number, ActorCharActiveRecast.ActiveRecastData _recastData)
    {
        if (_recastData != null)
        {
            SkillButton[_number - 1].RecastGauge.Start(_recastData);
        }
        else
        {
            SkillButton[_number - 1].RecastGauge.ResetMaskGauge();
        }
    }

    public static void DamegeFlashActivate()
    {
        DamegeFlashObj.DamegeFlashActivate();
    }

    #region スキルボタン用クラス
    [System.Serializable]
    public struct SkillButtonState
    {
        public string Name;

        public GameObject SkillObj;
        /// <summary>スキルのエレメント画像オブジェクト</summary>
        public Image SkillElementImg;
        /// <summary>状態異常スキル発動時画像オブジェクト</summary>
        public Image SkillAbnormalImg;
        /// <summary>スキルの画像オブジェクト</summary>
        public Image SkillIconImg;

        public Button SkillButtonObj;
        public CanvasGroup SkillLabeleObj;
        public Image SkillMaskImg;//リキャスト中その他を示す白表示用
        public HUDActiveRecastGauge RecastGauge;
        /// <summary>装備変更によるスキル不可能画像オブジェクト</summary>
        public Image SkillWeaponNonUse;
    }
    #endregion 

    public void InitCharaIconPopuGage()
    {
        _PopupDamages_CharaIcon = new HUDPopupDamage[PopupDamageNum_CharaIcon];

        for (int i = 0; i < PopupDamageNum_CharaIcon; i++)
        {
            GameObject damage = FFO.Instantiate(PopupDamagePrefab);
            HUDPopupDamage hud_damage = damage.GetComponent<HUDPopupDamage>();
            hud_damage._RandomCircleRadius = 0f;
            hud_damage._BounceGravity = 3000f;
            hud_damage.Trans.parent = _OtherCharIcon1Obj.transform.parent;
            hud_damage.Trans.localPosition = Vector3.zero;
            hud_damage.Trans.localScale = PopupDamagePrefab.transform.localScale;

            _PopupDamages_CharaIcon[i] = hud_damage;
        }
    }

    private void InitCommonDamagePopupGage()
    {
        int nums = (FFOPhotonClient.RoomPhotonPlayers != null) ? FFOPhotonClient.RoomPhotonPlayers.Count : 0;
        PopupDamageNum = 60 + 20 * nums;

        if (_PopupDamageParent.childCount < PopupDamageNum)
        {
            List<HUDPopupDamage> damages = new List<HUDPopupDamage>(_PopupDamages);
            for (int i = _PopupDamageParent.childCount; i < PopupDamageNum; i++)
            {
                GameObject damage = FFO.Instantiate(PopupDamagePrefab);
                HUDPopupDamage hud_damage = damage.GetComponent<HUDPopupDamage>();
                hud_damage.Trans.parent = _PopupDamageParent;
                hud_damage.Trans.localPosition = Vector3.zero;
                hud_damage.Trans.localScale = PopupDamagePrefab.transform.localScale;

                damages.Add(hud_damage);
            }
            _PopupDamages = damages.ToArray();
        }
    }

    public static bool PlayerAvoidFlag
    {
        get;
        set;
    }
    public static float PlayerDamageMagni
    {
        get;
        set;
    }
    public static float PlayerAttackMagni
    {
        get;
        set;
    }
    public static void DebugParty(bool _revivl)
    {
        foreach (ActorPlayer p in ActorManager.MyPlayerController.Players)
        {
            ActorPlayer current = ActorManager.MyPlayerController.CurrentActivePlayer;
            if (current == p)
            {
                continue;
            }
            if (_revivl)
            {
                p.Reborn(100.0f, 100.0f);
                p.OnLifeControl(9999.0f, isPopupDamage:true, isDamageSync:true);
                p.OnMagicControl(9999, false, isPopupDamage:true, isDamageSync:true);
            }
            else
            {
                p.DebugDeath();
            }
        }
        MainCharIconObj.UpdateIcon();
        OtherCharIcon1Obj.UpdateIcon();
        OtherCharIcon2Obj.UpdateIcon();
    }

    public static void DebugDamage(float _damage = 9999f, bool _isAlly = false)
    {
        if (!_isAlly)
        {
            ActorManager.MyPlayerController.CurrentActivePlayer.OnDamagedPlayer(0, 0.0f, _damage, 0.0f, Vector3.zero, false, false);
        }
        else
        {
            int allyNum = ActorManager.PlayerControllers.Count - 1;
            ActorManager.PlayerControllers[allyNum].Players[0].OnDamagedPlayer(0, 0.0f, _damage, 0.0f, Vector3.zero, false, false);
        }
    }
}
