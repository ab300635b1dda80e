/*
 * Shows one unit: name, level, gender, job weapon icons, limit-over icon, enemy race icons, a
 * freshly built unit icon, and an arrow over its party slot. SetUnit stores the unit and its party
 * and slot numbers, which the owning menu reads back through the getters. Each of the four action
 * handlers runs a callback the owner installed. If no callback is set, it copies the unit into
 * MainMenu.UnitData, clears the edit flag and navigates itself. Both paths then turn header and
 * footer raycasts back on. The detail popup's favorite toggles go to an optional callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using NORVIRIX;

public class UnitDetailMenu : MonoBehaviour
{
    [SerializeField]
    private Text UnitName = null;    //ユニット名

    [SerializeField]
    private Text UnitLevel = null;   //ユニットレベル

    [SerializeField]
    private Image GenderIcon = null;   //性別アイコン

    [SerializeField]
    private Image[] EquipmentCateIcon = null;   //装備アイコン

    [SerializeField]
    private Transform UnitIconPos = null;   //アイコンポジション
    /// <summary>
    /// Replaced on every SetUnit; the previous icon is destroyed only after the new one exists.
    /// </summary>
    private CommonMenuUnit UnitIcon = null; //アイコン

    //対属性
    [SerializeField]
    private Image[] AttackIconList = null;

    [SerializeField]
    private GameObject NonAttackText = null;


    //アローオブジェクト
    [SerializeField]
    private RectTransform Arrow = null;

    //リミットブレイクイコン
    [SerializeField]
    private Image LimitOverIcon = null;

    [SerializeField]
    private CommonButton _PowerUpUnitButton = null;          //強化ボタン

    public CommonButton PowerUpUnitButton { get { return _PowerUpUnitButton; } }

    [SerializeField]
    private CommonButton _ChangeEquipmentButton = null;      //装備変更ボタン

    public CommonButton ChangeEquipmentButton { get { return _ChangeEquipmentButton; } }

    [SerializeField]
    private CommonButton _AbilityUnitButton = null;          //伝授ボタン

    public CommonButton AbilityUnitButton { get { return _AbilityUnitButton; } }

    [SerializeField]
    private CommonButton _LimitOverUnitButton = null;        //限界突破ボタン

    public CommonButton LimitOverUnitButton { get { return _LimitOverUnitButton; } }
             
    //各方向の位置
    private readonly float[] ARROW_POS_X = new float[3] { 0f, -285f, 285f };

    /// <summary>
    /// Null by default; a null callback makes OnTapEquipment use its own navigation.
    /// </summary>
    private System.Action _OnTapEquipmentCallBack;

    public System.Action SetOnTapEquipmentCallBack { set { _OnTapEquipmentCallBack = value; } }

    private System.Action _OnTapPowerUpCallBack;

    public System.Action SetOnTapPowerUPCallBack { set { _OnTapPowerUpCallBack = value; } }

    private System.Action _OnTapAsteriskCallBack;

    public System.Action SetAsteriskCallBack { set { _OnTapAsteriskCallBack = value; } }

    private System.Action _OnTapLimitBreak;

    /// <summary>
    /// リミットブレイクボタンのコールバックのセッター
    /// </summary>
    public System.Action SetTapLimitBreak { set { _OnTapLimitBreak = value; } }

    /// <summary>
    /// Optional; when null, OnTapUnitFavo ignores favorite changes.
    /// </summary>
    private System.Action<int, bool> _OnTapUnitDetailFavo;

    public System.Action<int, bool> SetOnTapUnitDetailFavo { set { _OnTapUnitDetailFavo = value; } }

    //defaultデータ
    private int PartyNumber = -1;
    /// <summary>
    /// Stays -1 and null until the first SetUnit.
    /// </summary>
    private int PartyUnitNumber = -1;
    private FFOAPI.Unit UnitData = null;

    //getter
    public int GetPartyNumber { get { return PartyNumber; } }
    public int GetPartyUnitNumber { get { return PartyUnitNumber; } }
    public FFOAPI.Unit GetUnitData { get { return UnitData; } }

    //isShow
    public bool IsShow { get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }

    private bool isInitialized = false;

    /// <summary>
    /// スタート
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {
        //初期化状態をオフにする
        isInitialized = false;

        //初期化状態を有効にする
        isInitialized = true;

        yield break;
    }

    /// <summary>
    /// アップデート
    /// </summary>
    private void Update()
    {
        if (!isInitialized)
        {
            return;
        }
    }

    /// <summary>
    /// ユニットセット処理
    /// </summary>
    /// <param name="_unit"></param>
    public void SetUnit(FFOAPI.Unit _unit, int _partyNumber, int _partyUnitNumber)
    {
        CommonMenuUnit _oldObj = null;

        if (UnitIcon != null)
        { _oldObj = UnitIcon; }

        //finger create
        if (_partyUnitNumber != -1)
        {
            Vector2 _pos = Arrow.anchoredPosition;
            // Slot 0, 1 and 2 map to x 0, -285 and 285; for example, slot 1 puts the arrow at
            // -285. A slot of -1 hides the arrow instead.
            _pos.x = ARROW_POS_X[_partyUnitNumber];
            Arrow.anchoredPosition = _pos;

            Arrow.gameObject.SetActive(true);
        }
        else
        {
            Arrow.gameObject.SetActive(false);
        }

        //limitover icon
        Sprite _limitIcon = MenuIconManager.GetLimitOverIcon(_unit.limitover);
        // A null sprite for the unit's limit-over value hides the icon.
        if (_limitIcon != null)
        {
            LimitOverIcon.sprite = _limitIcon;

            LimitOverIcon.gameObject.SetActive(true);
        }
        else
        {
            LimitOverIcon.gameObject.SetActive(false);
        }

        //unit info
        //ユニットデータ
        UnitData = _unit;
        PartyNumber = _partyNumber;
        PartyUnitNumber = _partyUnitNumber;

        //ユニットのセットアップ
        FFO_LocalMaster.unitsUnit _unitData = LocalMasterDataManager.GetUnit(_unit.id);
        // Name and gender come from local master data looked up by the unit's id, while the level
        // comes from the unit itself.
        UnitName.text = _unitData.name;
        UnitLevel.text = MainMenuUtility.GetUnitLevel(_unit).ToString();
        GenderIcon.sprite = MenuIconManager.GetGenderIcon(_unitData.gender);

        //ジョブのセットアップ
        FFO_LocalMaster.jobsJob _job = LocalMasterDataManager.GetJob(_unitData.job_id);
        int Index = 0;
        // One icon is shown per weapon of the job and the rest are hidden; 2 weapons with 4 slots
        // show slots 0 and 1 and hide 2 and 3.
        foreach (FFO_LocalMaster.jobsJobWeapon _weapons in _job.weapons)
        {
            EquipmentCateIcon[Index].sprite = MenuIconManager.GetEquipmentIcon(_weapons.Value);
            EquipmentCateIcon[Index].gameObject.SetActive(true);
            Index++;
        }

        for (; Index < EquipmentCateIcon.Length; Index++)
        {
            EquipmentCateIcon[Index].gameObject.SetActive(false);
        }

        SetAttack(_unit);

        //アイコン生成
        UnitIcon = CommonMenuUnit.Create(UnitIconPos, Vector2.zero, _unit, CommonMenuBase.IconSize.Medium);
        // The new icon hides sort results and shows the favorite mark.
        UnitIcon.ShowSortResult = false;
        UnitIcon.ShowFavorite = true;

        //古いオブジェクトを削除
        if (_oldObj != null)
        {
            Destroy(_oldObj.gameObject);
        }
    }

    /// <summary>
    /// 参照する属性をセットアップ
    /// </summary>
    /// <param name="_unit"></param>
    private void SetAttack(FFOAPI.Unit _unit)
    {
        // Does nothing when the race icons or the no-race text are not assigned.
        if (AttackIconList == null || NonAttackText == null)
        {
            return;
        }

        //種族取得
        List<int> _races = MainMenuUtility.GetTribeAttackForUnit(_unit);

        //画像をすべて非アクティブにする
        foreach (Image _img in AttackIconList)
        {
            _img.gameObject.SetActive(false);
        }

        //参照する属性が無い場合
        if (_races.Count == 0)
        {
            // With no races, only the text is shown, since every icon was hidden above.
            NonAttackText.gameObject.SetActive(true);

            return;
        }
        else
        {
            NonAttackText.gameObject.SetActive(false);
        }

        //アイコン生成
        int Index = 0;
        // Each race id fills the next icon in order; with 3 ids and 5 icons, icons 0 to 2 show.
        foreach (int _i in _races)
        {
            AttackIconList[Index].sprite = MenuIconManager.GetEnemyIcon(_i);
            AttackIconList[Index].gameObject.SetActive(true);

            Index++;
        }

        //余りは非アクティブ
        for (; Index < AttackIconList.Length; Index++)
        {
            AttackIconList[Index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// タップ装備
    /// </summary>
    public void OnTapEquipment()
    {
        Debug.Log("装備");

        // An owner's callback fully replaces the fallback navigation.
        if (_OnTapEquipmentCallBack != null)
        {
            _OnTapEquipmentCallBack();
        }
        else
        {
            MainMenu.UnitData = UnitData;
            MainMenu.AccessEquipmentChangeUnit();
            MainMenu.PartiesEditData.IsEdit = false;
        }
        // Runs on both paths, so header and footer take taps again after any action.
        MainMenuCommonManager.GetHeader.IsBlocksRaycast = true;
        MainMenuCommonManager.GetFooter.IsBlocksRaycast = true;
    }

    /// <summary>
    /// タップ強化
    /// </summary>
    public void OnTapPowerUP()
    {
        Debug.Log("強化");

        if (_OnTapPowerUpCallBack != null)
        {
            _OnTapPowerUpCallBack();
        }
        else
        {
            MainMenu.UnitData = UnitData;
            MainMenu.AccessPowerUpUnit();
            MainMenu.PartiesEditData.IsEdit = false;
        }
        MainMenuCommonManager.GetHeader.IsBlocksRaycast = true;
        MainMenuCommonManager.GetFooter.IsBlocksRaycast = true;
    }

    /// <summary>
    /// タップ伝授
    /// </summary>
    public void OnTapAsterisk()
    {
        Debug.Log("伝授");

        if (_OnTapAsteriskCallBack != null)
        {
            _OnTapAsteriskCallBack();
        }
        else
        {
            // In this fallback, and in the limit-over one, the edit flag is cleared before
            // navigating; the equipment and power-up fallbacks clear it after.
            MainMenu.UnitData = UnitData;

            MainMenu.PartiesEditData.IsEdit = false;
            MainMenu.AccessUnitAbilityTop();
        }
        MainMenuCommonManager.GetHeader.IsBlocksRaycast = true;
        MainMenuCommonManager.GetFooter.IsBlocksRaycast = true;
    }

    /// <summary>
    /// タップ限界突破
    /// </summary>
    public void OnTapLimitBreak()
    {
        if (_OnTapLimitBreak != null)
        {
            _OnTapLimitBreak();
        }
        else
        {
            MainMenu.UnitData = UnitData;
            MainMenu.PartiesEditData.IsEdit = false;
            MainMenu.AccessLimitOverUnit();
        }
        Debug.Log("限界突破");

        MainMenuCommonManager.GetHeader.IsBlocksRaycast = true;
        MainMenuCommonManager.GetFooter.IsBlocksRaycast = true;
    }

    /// <summary>
    /// タップユニット詳細
    /// </summary>
    public void OnTapUnitDetail()
    {
        Debug.Log("詳細");

        // Opens the popup on the current icon and routes favorite changes through OnTapUnitFavo.
        MenuPopupManager.ShowUnitDetailPopup(UnitIcon, true, null, OnTapUnitFavo);
    }

    private void OnTapUnitFavo(int _user_unit_id, bool _isFavo)
    {
        // Forwards the unit id and the new favorite state only if the owner set a callback.
        if (_OnTapUnitDetailFavo != null)
        {
            _OnTapUnitDetailFavo(_user_unit_id, _isFavo);
        }
    }
}
