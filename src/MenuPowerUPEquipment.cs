/*
 * Runs the equipment power-up screen. It fetches the player's weapons or armors, depending on
 * MainMenu.EquipmentCategory, builds an icon grid across several frames, and lets the player pick
 * up to ten material items whose experience is fed into the equipment held in MainMenu.WeaponData
 * or MainMenu.ArmorData. Init starts the list and unit requests, the list coroutine moves _Status
 * to FADE, and Fade moves it on to EXEC. Each tap updates the selection list, the numbered
 * selection masks and EquipView, then works out the projected level and locks or unlocks the other
 * icons through OtherIconTouch. Confirming the dialog sends the power-up request, and its reply
 * replaces the target's data, destroys the consumed icons, plays the effects and shows the result
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides the base menu's Init, Fade and Exec steps. _Status moves from INIT (set in Start) to
/// FADE (set once the icon list is built) to EXEC (set in Fade).
/// </summary>
public class MenuPowerUPEquipment : MainSubMenuBase
{
    [SerializeField] private ScrollRect ScrollRect;
    /// <summary>
    /// Pool of selection masks, where a mask counts as free while IsActive is false. SetSelectMask
    /// takes the first free one, so the size of this list caps how many selected icons get a
    /// visible number.
    /// </summary>
    [SerializeField] private List<SelectMask> SelectMaskList;//対象の装備に対してのマスクオブジェクト
    /// <summary>
    /// Masks are handed back under this transform whenever RemoveTarget releases them from an icon.
    /// </summary>
    [SerializeField] private GameObject SelectMaskParent;//Mask用Prefabの親
    [SerializeField] private PowerUpEquipmentView EquipView;
    [SerializeField] private CommonButton PowerUPButton;//強化ボタン
    [SerializeField] private CommonButton AllResetButton;//全解除ボタン
    [SerializeField] private PowerUpEquipConfirmationDialog ConfirmationDialog;
    /// <summary>
    /// Made visible by SetWeapon or SetArmor when the target's computed level is already at or
    /// above the configured maximum.
    /// </summary>
    [SerializeField] private GameObject NotLevelUPObj;//レベルアップできない時に表示するオブジェクト
    [SerializeField] private SortList SortList;
    [SerializeField] private CommonButton SortButton;
    [SerializeField] private Text HaveGillNumeText;//所持ギル数を表示するテキスト
    /// <summary>
    /// Used only in the list coroutines' max-level check. The tap handlers instead cap the level at
    /// the length of the master parameter table.
    /// </summary>
    [SerializeField] private int _WeponMaxLevel = 100;
    [SerializeField] private int _ArmorMaxLevel = 100;
    [SerializeField] private GameObject _PowerUpSuccessEffect;
    /// <summary>
    /// Seconds the success effect stays on screen before it is destroyed and the experience
    /// count-up begins.
    /// </summary>
    [SerializeField] private float PowerUpSuccessEffectTime;
    [SerializeField] private GameObject _LevelUpEffect;
    [SerializeField] private PowerUpEquipmentResultDialog PowerUpResultDialog;//結果ダイアログ

    /// <summary>
    /// Stays null until the weapon list reply arrives; it is recreated on each reply.
    /// </summary>
    private List<CommonMenuWeapon> WeaponList;
    /// <summary>
    /// Stays null until the armor list reply arrives. OtherIconTouch treats a non-null ArmorList as
    /// meaning the armor screen is in use.
    /// </summary>
    private List<CommonMenuArmor> ArmorList;
    /// <summary>
    /// Material weapons in tap order, capped at ten by OnTapWeapon. Their user ids are sent with
    /// the power-up request.
    /// </summary>
    private List<CommonMenuWeapon> SelectWeaponList = new List<CommonMenuWeapon>();//素材武器用リスト
    private List<CommonMenuArmor> SelectArmorList = new List<CommonMenuArmor>();//素材防具用リスト
    /// <summary>
    /// Collects every icon created by SetWeapon and SetArmor, including hidden ones.
    /// </summary>
    private List<CommonMenuBase> EquipmentList = new List<CommonMenuBase>();//全装備アイコンリスト
    /// <summary>
    /// Kept so PowerUPEffect can destroy the cloned effect after the delay. It is set back to null
    /// afterwards.
    /// </summary>
    private GameObject PowerUpSuccessEffectSave;//生成したエフェクトの情報

    //ウェポン最大レベル
    public int WeponMaxLevel { get { return _WeponMaxLevel; } }
    //アーマー最大レベル
    public int ArmorMaxLevel { get { return _ArmorMaxLevel; } }

    //強化成功エフェクト
    public GameObject PowerUpSuccessEffect { get { return _PowerUpSuccessEffect; } }
    //レベルアップエフェクト
    public GameObject LevelUpEffect { get { return _LevelUpEffect; } }

    private void Awake()
    {
        Initialized();
    }

    /// <summary>
    /// Disables both buttons and sets the status to INIT. isInitialized stays false until this
    /// finishes, and Update checks it.
    /// </summary>
    private IEnumerator Start()
    {
        isInitialized = false;

        Debug.Log("メインメニュー初期化");

        _Status = MENUSTATUS.INIT;
        PowerUPButton.IsActive = false;
        AllResetButton.IsActive = false;

        PowerUpSuccessEffectSave = null;

        isInitialized = true;

        yield break;
    }

    private void Update()
    {
        if (!isInitialized) return;
    }

    //Main立ち上がり
    protected override void Init()
    {
        // Both requests start without waiting for each other. The list reply builds the icons and
        // advances the status, while the unit reply only fills EquipView's unit data.
        GetAPI();
        GetUnitData();

        // Shows the gil currently cached in MainMenu.Header; the power-up replies refresh it
        // again.
        HaveGillNumeText.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.gil);

        PowerUPButton.IsActive = false;
        AllResetButton.IsActive = false;

        // Shows the target equipment straight from cached MainMenu data, before the list reply
        // arrives. Any other category shows nothing here.
        switch (MainMenu.EquipmentCategory)
        {
            case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:
                EquipView.SetWeapon(MainMenu.WeaponData);
                break;

            case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:
                EquipView.SetArmor(MainMenu.ArmorData);
                break;
        }
    }

    //メイン遷移
    protected override void Fade()
    {
        // Starts the screen's tutorial and moves straight on to EXEC in the same call.
        OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.EquipmentPowerUP);
        _Status = MENUSTATUS.EXEC;
    }

    protected override void Exec()
    {
        MenuClose();
    }

    //PowerUPのEFF処理
    IEnumerator PowerUPEffect(bool _isGreate, System.Action _endCbk = null)
    {
        //画面のTouchを禁止
        EventSystemUtil.UIEventEnabled = false;

        //大成功Effectの生成
        if (PowerUpSuccessEffect)
        {
            // Clones the template at its own position and rotation. Reparenting with
            // worldPositionStays false keeps those values as local values under this menu's
            // parent.
            PowerUpSuccessEffectSave = Instantiate(PowerUpSuccessEffect, PowerUpSuccessEffect.transform.position, PowerUpSuccessEffect.transform.rotation) as GameObject;
            PowerUpSuccessEffectSave.SetActive(true);
            PowerUpSuccessEffectSave.transform.SetParent(gameObject.transform.parent, false);
        }
        else
        {
            Debug.Log("Effect is NULL");
            PowerUpSuccessEffectSave = null;
        }

        // Hands LevelUpEffectAnimation to the view before the count-up starts, so the callback is
        // already in place when RunExpCountUpAnimation runs.
        EquipView.LevelUpAnimation = LevelUpEffectAnimation;

        // Touch stays disabled during this wait and the count-up that follows.
        yield return new WaitForSeconds(PowerUpSuccessEffectTime);

        if (PowerUpSuccessEffectSave)
        {
            Destroy(PowerUpSuccessEffectSave);
        }

        // The count-up starts only after the success effect has been removed.
        EquipView.RunExpCountUpAnimation();

        PowerUpSuccessEffectSave = null;

        // Polls once per frame until the view reports that the count-up has finished, then waits a
        // further half second.
        while (EquipView.GetRunCountUpAnimation)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        // Touch is turned back on before the callback runs, so the result dialog that _endCbk
        // shows can take input.
        EventSystemUtil.UIEventEnabled = true;

        if (_endCbk != null)
        {
            _endCbk();
        }
    }

    //レベルアップEFFの処理
    public void LevelUpEffectAnimation()
    {
        NORVIRIX.CoroutineManager.StartCR(LevelUpEffectAnimationCR());
    }

    IEnumerator LevelUpEffectAnimationCR()
    {
        // Takes its position and rotation from PowerUpSuccessEffect's transform, so that template
        // must be assigned even though LevelUpEffect is the object cloned.
        var levelupEffect = Instantiate(LevelUpEffect, PowerUpSuccessEffect.transform.position, PowerUpSuccessEffect.transform.rotation) as GameObject;
        levelupEffect.SetActive(true);
        levelupEffect.transform.SetParent(gameObject.transform.parent, false);

        MenuSoundManager.Play(MenuSoundManager.SoundType.Awaken_KimePose);

        // Each level-up effect lives for a fixed five seconds and then destroys itself; several
        // may overlap.
        yield return new WaitForSeconds(5.0f);

        Destroy(levelupEffect);
    }

    //武具のリストを持って来る
    void GetAPI()
    {
        // This loading indicator is ended at the end of SetWeapon or SetArmor, or right away when
        // the category matches neither.
        LoadingAnimetion.Start(string.Empty, false);

        switch (MainMenu.EquipmentCategory)
        {
            case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:

                // The reply replaces WeaponList with a new empty list, then SetWeapon fills it
                // across frames as a coroutine.
                HttpLitJsonRequest.EquipWeaponList(0, (_r) =>
                {
                    WeaponList = new List<CommonMenuWeapon>();

                    StartCoroutine(SetWeapon(_r.equipments));
                });
                break;

            case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:

                // The armor path mirrors the weapon path, with a fresh ArmorList filled by
                // SetArmor.
                HttpLitJsonRequest.EquipArmorList(0, (_r) =>
                {
                    ArmorList = new List<CommonMenuArmor>();

                    StartCoroutine(SetArmor(_r.equipments));
                });
                break;

            default:
                LoadingAnimetion.End();
                break;
        }

    }

    //装備しているキャラデータの取得
    void GetUnitData()
    {
        // Looks up the unit that has the target equipped, reading the unit id from whichever
        // cached item matches the category.
        switch (MainMenu.EquipmentCategory)
        {
            case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:
                GetUnitDataAPI(MainMenu.WeaponData.user_unit_id);
                break;
            case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:
                GetUnitDataAPI(MainMenu.ArmorData.user_unit_id);
                break;
        }
    }

    //キャラの情報取得API
    void GetUnitDataAPI(int _id)
    {
        // A unit id of 0 means nobody has the item equipped, so the view is cleared without
        // sending a request.
        if (_id == 0)
        {
            EquipView.SetUnitData(null);
            return;
        }

        LoadingAnimetion.Start(string.Empty, false);

        HttpLitJsonRequest.UnitInfo(_id, (_r) =>
        {
            EquipView.SetUnitData(_r.unit);
            LoadingAnimetion.End();
        });
    }

    //防具強化API
    void ArmorPowerUP()
    {
        // Collects the selected materials' user armor ids in selection order. The reply uses the
        // same array to find which icons to remove.
        var ids = new int[SelectArmorList.Count];
        for (int i = 0; i < SelectArmorList.Count; i++)
        {
            ids[i] = SelectArmorList[i].ArmorData.user_armor_id;
        }

        LoadingAnimetion.Start(string.Empty, false);

        // The reply callback runs later. The code after this call, which resets the view, clears
        // the selection and masks and disables the buttons, runs at once, before the reply
        // arrives.
        HttpLitJsonRequest.ArmorPowerUP(MainMenu.ArmorData.user_armor_id, (ids), (_r) =>
        {
            MainMenuCommonManager.AceessHeader(_r.header);//ヘッダー情報の更新
            HaveGillNumeText.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.gil);//表示している所持ギル数を更新

            //強化結果に表示する用のデータ(強化する前の防具データ)
            var armorPara = UnitParameterCalculation.ArmorParameterCalculate(MainMenu.ArmorData);
            // The pre-upgrade stats and level must be read before the loop below overwrites
            // MainMenu.ArmorData with the server's copy.
            var pre_physics = armorPara.DEF;
            var pre_magic = armorPara.MDEF;
            var pre_level = UnitParameterCalculation.ArmorLevelCalculate(MainMenu.ArmorData.id, MainMenu.ArmorData.exp);

            //強化を行った防具のデータ更新
            for (int ii = 0; ii < _r.equipments.Length; ii++)
            {
                // Only the entry whose user id matches the target replaces MainMenu.ArmorData. The
                // other entries in the reply are ignored here.
                if (_r.equipments[ii].user_armor_id == MainMenu.ArmorData.user_armor_id)
                {
                    MainMenu.ArmorData = _r.equipments[ii];
                    EquipView.ArmorUpdate(MainMenu.ArmorData);
                }
            }

            //素材の表示非表示切り替え
            for (int iii = ArmorList.Count - 1; iii >= 0; iii--)
            {
                // The outer loop walks backwards so that RemoveAt does not shift entries still to
                // be visited. Each icon whose id is among the consumed ids is hidden, destroyed
                // and dropped from ArmorList.
                foreach (var Idd in ids)
                {
                    if (ArmorList[iii].ArmorData.user_armor_id == Idd)
                    {
                        ArmorList[iii].gameObject.SetActive(false);

                        Destroy(ArmorList[iii].gameObject);

                        ArmorList.RemoveAt(iii);

                        break;
                    }
                }

            }

            //UP処理
            SortList.UpdatePosition();

            // This callback runs after the effect and the count-up have ended and touch is back
            // on, so it reads the already updated MainMenu.ArmorData.
            StartCoroutine(PowerUPEffect(_r.great, () =>
            {
                //経験値UPのアニメーションが終わった後に行う処理

                //経験値UPの結果取得

                FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(MainMenu.ArmorData.id);
                FFO_LocalMaster.armor_parametersArmor_parameter parameter =
                    LocalMasterDataManager.GetArmorParameter(armor.armor_archetype_id);

                int level = UnitParameterCalculation.ArmorLevelCalculate(MainMenu.ArmorData.id, MainMenu.ArmorData.exp);

                float ValueRatio = 0.0f;
                int nextLevelExp = 0;

                // A level equal to the table length means the item is maxed: the bar is shown full
                // and nextLevelExp stays 0.
                if (level == parameter.parameters.Length)
                {
                    ValueRatio = 1;
                }
                else
                {
                    if (level == 0)
                    {
                        // At level 0 the fraction is exp divided by the first threshold. For
                        // example, exp 30 with a threshold of 120 gives 0.25, with 90 still to go.
                        ValueRatio = (float)MainMenu.ArmorData.exp / (float)parameter.parameters[level].exp;
                        nextLevelExp = parameter.parameters[level].exp - MainMenu.ArmorData.exp;
                    }
                    else
                    {
                        // Both differences are taken from the previous threshold downward, so
                        // their signs cancel. With thresholds 100 and 250 and exp 160, this gives
                        // -60 / -150 = 0.4.
                        int nextlevel = parameter.parameters[level - 1].exp - parameter.parameters[level].exp;
                        int currentlevel = parameter.parameters[level - 1].exp - MainMenu.ArmorData.exp;
                        ValueRatio = (float)currentlevel / (float)nextlevel;
                        nextLevelExp = parameter.parameters[level].exp - MainMenu.ArmorData.exp;
                    }
                }

                //表示用パラメーターの取得
                armorPara = UnitParameterCalculation.ArmorParameterCalculate(MainMenu.ArmorData);

                // The dialog gets the level and DEF/MDEF from before and after, plus the bar
                // fraction and the experience still needed.
                PowerUpResultDialog.Show(pre_level, level, pre_physics, pre_magic, armorPara.DEF, armorPara.MDEF, ValueRatio, nextLevelExp, MenuEnums.EQUIPMENT_CATEGORY.ARMOR);

                //タッチ禁止の解除
                OtherIconTouch(level < parameter.parameters.Length);
            }));

            // Runs inside the reply right after the effect coroutine starts, so the view already
            // shows the updated armor while the effect plays.
            EquipView.SetArmor(MainMenu.ArmorData);
            LoadingAnimetion.End();

            AchievementManager.ReportAchievement(_r.achievement_notices);
        });
        // Runs as soon as the request is sent, not on reply. It clears the view and selection,
        // releases every mask and disables both buttons.
        EquipView.Reset();
        SelectArmorList.Clear();
        //マスクのリセット
        foreach (var Mask in SelectMaskList)
        {
            Mask.RemoveTarget(SelectMaskParent.transform);
        }
        //ボタンの押下可能状態のリセット
        PowerUPButton.IsActive = false;
        AllResetButton.IsActive = false;
    }

    //武器強化API
    void WeaponPowerUp()
    {
        // Same id collection as the armor path, using user weapon ids.
        var ids = new int[SelectWeaponList.Count];
        for (int i = 0; i < SelectWeaponList.Count; i++)
        {
            ids[i] = SelectWeaponList[i].WeaponData.user_weapon_id;
        }

        LoadingAnimetion.Start(string.Empty, false);

        HttpLitJsonRequest.WeaponPowerUP(MainMenu.WeaponData.user_weapon_id, (ids), (_r) =>
        {
            MainMenuCommonManager.AceessHeader(_r.header);//ヘッダー情報の更新
            HaveGillNumeText.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.gil);//表示している所持ギル数を更新

            //強化結果に表示する用のデータ(強化する前の武器データ)
            var weaponPara = UnitParameterCalculation.WeaponParameterCalculate(MainMenu.WeaponData);
            // Pre-upgrade STR, MSTR and level are captured before MainMenu.WeaponData is replaced
            // below.
            var pre_physics = weaponPara.STR;
            var pre_magic = weaponPara.MSTR;
            var pre_level = UnitParameterCalculation.WeaponLevelCalculate(MainMenu.WeaponData.id, MainMenu.WeaponData.exp);

            //強化を行った武器のデータ更新
            for (int ii = 0; ii < _r.equipments.Length; ii++)
            {
                // Only the target's entry in the reply overwrites MainMenu.WeaponData and
                // refreshes the view.
                if (_r.equipments[ii].user_weapon_id == MainMenu.WeaponData.user_weapon_id)
                {
                    MainMenu.WeaponData = _r.equipments[ii];
                    EquipView.WeaponUpdate(MainMenu.WeaponData);
                }
            }

            //強化用の素材の表示削除
            //素材の表示非表示切り替え
            for (int iii = WeaponList.Count - 1; iii >= 0; iii--)
            {
                Debug.Log(iii);
                // The backward walk lets consumed icons be destroyed and removed from WeaponList
                // without skipping entries.
                foreach (var Idd in ids)
                {
                    if (WeaponList[iii].WeaponData.user_weapon_id == Idd)
                    {
                        WeaponList[iii].gameObject.SetActive(false);

                        Destroy(WeaponList[iii].gameObject);

                        WeaponList.RemoveAt(iii);

                        break;
                    }
                }

            }

            SortList.UpdatePosition();

            SetWeapon(_r.equipments);

            // The callback runs once the effect and count-up finish and touch has been re-enabled.
            StartCoroutine(PowerUPEffect(_r.great, () =>
            {
                //経験値UPのアニメーションが終わった後に行う処理

                //経験値UPの結果取得

                FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(MainMenu.WeaponData.id);
                FFO_LocalMaster.weapon_parametersWeapon_parameter parameter =
                    LocalMasterDataManager.GetWeaponParameter(weapon.weapon_archetype_id);

                int level = UnitParameterCalculation.WeaponLevelCalculate(MainMenu.WeaponData.id, MainMenu.WeaponData.exp);

                float ValueRatio = 0.0f;
                int nextLevelExp = 0;

                if (level == parameter.parameters.Length)
                {
                    ValueRatio = 1;
                }
                else
                {
                    if (level == 0)
                    {
                        ValueRatio = (float)MainMenu.WeaponData.exp / (float)parameter.parameters[level].exp;
                        nextLevelExp = parameter.parameters[level].exp - MainMenu.WeaponData.exp;
                    }
                    else
                    {
                        // With thresholds 100 and 250 and exp 160 at level 1, this gives (160 −
                        // 100) / (250 − 100) = 0.4, and nextLevelExp is 90.
                        int nextlevel = parameter.parameters[level].exp - parameter.parameters[level - 1].exp;
                        int currentlevel = MainMenu.WeaponData.exp - parameter.parameters[level - 1].exp;
                        ValueRatio = (float)currentlevel/ (float)nextlevel;
                        nextLevelExp = parameter.parameters[level].exp - MainMenu.WeaponData.exp;
                    }
                }

                // Stats are recomputed from the updated data so the dialog can show them next to
                // the captured pre-upgrade values.
                weaponPara = UnitParameterCalculation.WeaponParameterCalculate(MainMenu.WeaponData);

                PowerUpResultDialog.Show(pre_level, level, pre_physics, pre_magic, weaponPara.STR, weaponPara.MSTR, ValueRatio, nextLevelExp, MenuEnums.EQUIPMENT_CATEGORY.WEAPON);

                //タッチ禁止の解除
                OtherIconTouch(level < parameter.parameters.Length);
            }));

            EquipView.SetWeapon(MainMenu.WeaponData);
            LoadingAnimetion.End();

            AchievementManager.ReportAchievement(_r.achievement_notices);
        });

        // Runs before the reply arrives: the view is reset and then shown again with the cached,
        // pre-upgrade weapon.
        EquipView.Reset();
        EquipView.SetWeapon(MainMenu.WeaponData);

        SelectWeaponList.Clear();

        //マスクのリセット
        foreach (var Mask in SelectMaskList)
        {
            Mask.RemoveTarget(SelectMaskParent.transform);
        }

        //ボタンの押下可能状態のリセット
        PowerUPButton.IsActive = false;
        AllResetButton.IsActive = false;
    }

    //武器リストの生成
    IEnumerator SetWeapon(FFOAPI.Weapon[] _weaponList)
    {
        // Builds icons in batches of MainMenuConst.OnceCreateLimit per frame. With a limit of 20
        // and 45 weapons, frames create 20, 20 and then 5. An empty list skips straight to the
        // level check.
        int TotalCreateWeaponNumber = 0;
        int CreateWeaponNumber = 0;

        while (TotalCreateWeaponNumber < _weaponList.Length)
        {
            CreateWeaponNumber = 0;

            for (int i = TotalCreateWeaponNumber; i < _weaponList.Length; i++)
            {
                if (CreateWeaponNumber >= MainMenuConst.OnceCreateLimit)
                {
                    break;
                }

                //詳細表示用ボタンのためのボタン追加
                var icon = CommonMenuWeapon.Create(ScrollRect.content, _weaponList[i], OnTapWeapon, CommonMenuBase.IconSize.Medium);
                icon.SetMainMenuDetail(OnTapWeaponDetailClose);
                icon.ShowSortResult = true;
                icon.ShowFavorite = true;
                icon.ShowEquipment = true;
                icon.IsTouchForFavo = true;

                //装備しているキャラがいる場合表示しない
                if (_weaponList[i].user_unit_id != 0)
                {
                    icon.gameObject.SetActive(false);
                }

                //お気に入りを素材に出来ない
                if (icon.IsFavorite)
                {
                    icon.IsEnable = false;
                }

                if (_weaponList[i].user_weapon_id == MainMenu.WeaponData.user_weapon_id)
                {
                    icon.gameObject.SetActive(false);
                }

                WeaponList.Add(icon);
                EquipmentList.Add(icon);
                TotalCreateWeaponNumber++;
                CreateWeaponNumber++;
            }

            yield return null;
        }

        // If the target is already at or above WeponMaxLevel, both buttons are disabled, the
        // notice is shown and every icon is locked.
        var Level = UnitParameterCalculation.WeaponLevelCalculate(MainMenu.WeaponData.id, MainMenu.WeaponData.exp);

        if (Level >= WeponMaxLevel)
        {
            PowerUPButton.IsActive = false;
            AllResetButton.IsActive = false;
            NotLevelUPObj.SetActive(true);
            OtherIconTouch(false);
        }

        // Applies the player's saved sort setting to the sort button and to the freshly built
        // list.
        MenuSortPopup.SetSortButton(MenuSortPopup.SortType.Weapon, UserData.SortData.PowerUpEquipmentWeapon, SortButton);
        MenuSortPopup.UpdateSortWeapon(WeaponList, UserData.SortData.PowerUpEquipmentWeapon, true);

        // A short wait comes before the scroll size and positions are recalculated.
        yield return new WaitForSeconds(0.1f);

        SortList.UpdateScrollSize();
        SortList.Reposition();

        LoadingAnimetion.End();

        // Reaching FADE lets the base menu call Fade once the list is complete.
        _Status = MENUSTATUS.FADE;
    }

    //防具リストの生成
    IEnumerator SetArmor(FFOAPI.Armor[] _armorList)
    {
        // Same batching as SetWeapon, with OnceCreateLimit armor icons per frame.
        int TotalCreateArmorNumber = 0;
        int CreateArmorNumber = 0;

        while (TotalCreateArmorNumber < _armorList.Length)
        {
            CreateArmorNumber = 0;

            for (int i = TotalCreateArmorNumber; i < _armorList.Length; i++)
            {
                if (CreateArmorNumber >= MainMenuConst.OnceCreateLimit)
                {
                    break;
                }

                //詳細表示用ボタンのためのボタン追加
                var icon = CommonMenuArmor.Create(ScrollRect.content, _armorList[i], OnTapArmor, CommonMenuBase.IconSize.Medium);
                icon.SetMainMenuDetail(OnTapArmorDetailClose);
                icon.ShowSortResult = true;
                icon.ShowFavorite = true;
                icon.ShowEquipment = true;
                icon.IsTouchForFavo = true;

                //装備しているキャラがいる場合表示しない
                if (_armorList[i].user_unit_id != 0)
                {
                    icon.gameObject.SetActive(false);
                }

                //お気に入りを素材に出来ない
                if (icon.IsFavorite)
                {
                    icon.IsEnable = false;
                }

                if (_armorList[i].user_armor_id == MainMenu.ArmorData.user_armor_id)
                {
                    icon.gameObject.SetActive(false);
                }

                ArmorList.Add(icon);
                EquipmentList.Add(icon);
                TotalCreateArmorNumber++;
                CreateArmorNumber++;
            }

            yield return null;
        }

        // The armor screen's max-level lock, compared against ArmorMaxLevel.
        var Level = UnitParameterCalculation.ArmorLevelCalculate(MainMenu.ArmorData.id, MainMenu.ArmorData.exp);

        if (Level >= ArmorMaxLevel)
        {
            PowerUPButton.IsActive = false;
            AllResetButton.IsActive = false;
            NotLevelUPObj.SetActive(true);
            OtherIconTouch(false);
        }

        MenuSortPopup.SetSortButton(MenuSortPopup.SortType.Armor, UserData.SortData.PowerUpEquipmentArmor, SortButton);
        MenuSortPopup.UpdateSortArmor(ArmorList, UserData.SortData.PowerUpEquipmentArmor, true);

        yield return new WaitForSeconds(0.1f);

        SortList.UpdateScrollSize();
        SortList.Reposition();

        LoadingAnimetion.End();

        _Status = MENUSTATUS.FADE;
    }

    //見た目のIDだけでMenuArmorBaseの取得
    CommonMenuWeapon SearchCommonWeapon(FFOAPI.Weapon _wepon)
    {
        // Matches by user weapon id and returns null when no icon has that id.
        return WeaponList.Find(_r => _r.WeaponData.user_weapon_id == _wepon.user_weapon_id);
    }

    //見た目のIDだけでMenuArmorBaseの取得
    CommonMenuArmor SearchCommonArmor(FFOAPI.Armor _Armor)
    {
        // Matches by user armor id and returns null when no icon has that id.
        return ArmorList.Find(_r => _r.ArmorData.user_armor_id == _Armor.user_armor_id);
    }

    //選択マスクの有効化
    void SetSelectMask(CommonMenuBase _iconBase)
    {
        // IsSelect is set even when every mask is in use, in which case no number is shown.
        _iconBase.IsSelect = true;
        var _transform = _iconBase.GetComponent<RectTransform>();

        var Activelist = SelectMaskList.FindAll(_mask => _mask.IsActive);

        foreach (var Mask in SelectMaskList)
        {
            if (!Mask.IsActive)
            {
                Mask.SetTarget(_transform);

                // The count of active masks is taken before assigning, so with two active masks
                // the new mask shows 3.
                Mask.SetNumber = Activelist.Count + 1;
                break;
            }
        }
    }

    //選択マスクの無効化
    void RemoveSelectMask(CommonMenuBase _iconBase)
    {
        _iconBase.IsSelect = false;

        var _trans = _iconBase.GetComponent<RectTransform>();

        // Finds the mask by the icon's RectTransform. With no match, only IsSelect is cleared.
        var Mask = SelectMaskList.Find(_r => _r.GetTarget == _trans);

        if (Mask == null)//無かった場合はSlectMaskの親が入っていないから
        {
            return;
        }

        Mask.RemoveTarget(SelectMaskParent.transform);

        //要素の並びを再び入れる
        var LinqMaskList =
            from mask in SelectMaskList
            let it = new { mask }
            orderby it.mask.GetNumber
            select it.mask;

        // Active masks are renumbered in order of their current number. For example, 1, 2, 3 with
        // 2 removed becomes 1, 2.
        var CurrentNo = 1;

        foreach (var Mask2 in LinqMaskList)
        {
            if (Mask2.IsActive)
            {
                Mask2.SetNumber = CurrentNo;

                CurrentNo++;
            }
        }
    }

    //オーダーの母材リストをリセットする
    void SelectAllReset()
    {
        // Clears IsSelect on every material, empties the list and refreshes the view. Icons are
        // unlocked only while the target's level is below the table length.
        switch (MainMenu.EquipmentCategory)
        {
            case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:
                {
                    foreach (var Act in SelectWeaponList)
                    {
                        Act.IsSelect = false;
                    }
                    SelectWeaponList.Clear();

                    EquipView.Update(SelectWeaponList);

                    //レベルアップ上限に達してないかチェック
                    var Level = UnitParameterCalculation.WeaponLevelCalculate(MainMenu.WeaponData.id, MainMenu.WeaponData.exp);

                    FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(MainMenu.WeaponData.id);
                    FFO_LocalMaster.weapon_parametersWeapon_parameter parameter =
                        LocalMasterDataManager.GetWeaponParameter(weapon.weapon_archetype_id);

                    // The limit checked here is the parameter table length, not WeponMaxLevel.
                    OtherIconTouch(Level < parameter.parameters.Length);
                    break;
                }
            case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:
                {
                    foreach (var Act in SelectArmorList)
                    {
                        Act.IsSelect = false;
                    }
                    SelectArmorList.Clear();

                    EquipView.Update(SelectArmorList);

                    //レベルアップ上限に達してないかチェック
                    var Level2 = UnitParameterCalculation.ArmorLevelCalculate(MainMenu.ArmorData.id, MainMenu.ArmorData.exp);

                    FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(MainMenu.ArmorData.id);
                    FFO_LocalMaster.armor_parametersArmor_parameter parameter =
                        LocalMasterDataManager.GetArmorParameter(armor.armor_archetype_id);

                    OtherIconTouch(Level2 < parameter.parameters.Length);
                    break;
                }
        }

        //マスクのリセット
        foreach (var Mask in SelectMaskList)
        {
            // Every mask is released after either branch, including masks not tied to the current
            // category.
            Mask.RemoveTarget(SelectMaskParent.transform);
        }
    }

    //アイコンのタッチ禁止を切り替え
    void OtherIconTouch(bool _permit)
    {
        // A non-null ArmorList selects the armor branch; otherwise WeaponList is used.
        if (ArmorList != null)
        {
            foreach (var Icon in ArmorList)
            {
                // When permitted, favorite and equipped icons stay locked and every other icon is
                // unlocked. When not permitted, all icons are locked.
                if (_permit)
                {
                    //お気に入り武器かつ、装飾品装備ができないので、タップできないようにする
                    if (Icon.IsFavorite || Icon.IsEquipment)
                    {
                        Icon.IsEnable = false;
                        Icon.IsTouchPermit = false;
                    }
                    else
                    {
                        Icon.IsEnable = true;
                        Icon.IsTouchPermit = true;
                    }
                }
                else
                {
                    Icon.IsEnable = false;
                    Icon.IsTouchPermit = false;
                }

            }

            // Selected materials are re-enabled afterwards so they can still be tapped to
            // deselect, even when everything else is locked.
            foreach (var Icon in SelectArmorList)
            {
                Icon.IsEnable = true;
                Icon.IsTouchPermit = true;
            }
        }
        else
        {
            foreach (var Icon in WeaponList)
            {
                if (_permit)
                {
                    //お気に入り武器かつ、装飾品装備ができないので、タップできないようにする
                    if (Icon.IsFavorite || Icon.IsEquipment)
                    {
                        Icon.IsEnable = false;
                        Icon.IsTouchPermit = false;
                    }
                    else
                    {
                        Icon.IsEnable = true;
                        Icon.IsTouchPermit = true;
                    }
                }
                else
                {
                    Icon.IsEnable = false;
                    Icon.IsTouchPermit = false;
                }
            }

            foreach (var Icon in SelectWeaponList)
            {
                Icon.IsEnable = true;
                Icon.IsTouchPermit = true;
            }
        }
    }

    //お気に入り登録／解除を行った時の処理
    void OnTapWeaponDetailClose()
    {
        // Walks backwards so removals are safe, dropping any selected weapon that is now a
        // favorite and releasing its mask.
        for (int i = SelectWeaponList.Count - 1; i >= 0; i--)
        {
            var Weapon = SelectWeaponList[i];

            if (Weapon.IsFavorite)
            {
                SelectWeaponList.Remove(Weapon);
                RemoveSelectMask(Weapon);
                EquipView.Update(SelectWeaponList);
            }
        }

        // Ten or more selections lock the remaining icons; otherwise the locks are lifted without
        // checking the projected level.
        if (SelectWeaponList.Count >= 10)
        {
            OtherIconTouch(false);
        }
        else
        {
            OtherIconTouch(true);
        }
    }

    //お気に入り登録／解除を行った時の処理
    void OnTapArmorDetailClose()
    {
        // Same favorite pruning as the weapon handler, applied to selected armors.
        for (int i = SelectArmorList.Count - 1; i >= 0; i--)
        {
            var Armor = SelectArmorList[i];

            if (Armor.IsFavorite)
            {
                SelectArmorList.Remove(Armor);
                RemoveSelectMask(Armor);
                EquipView.Update(SelectArmorList);
            }
        }

        if (SelectArmorList.Count >= 10)
        {
            OtherIconTouch(false);
        }
        else
        {
            OtherIconTouch(true);
        }
    }

    void OnTapWeapon(FFOAPI.Weapon _weapon)
    {
        var Level = UnitParameterCalculation.WeaponLevelCalculate(_weapon.id, _weapon.exp);

        // Finds the icon for the tapped data. That icon is what the selection list and masks hold.
        var commonWeapon = SearchCommonWeapon(_weapon);

        // A tap toggles the item: an icon already selected is removed, and a new one is added only
        // while fewer than ten are selected.
        if (SelectWeaponList.Contains(commonWeapon))
        {
            SelectWeaponList.Remove(commonWeapon);
            RemoveSelectMask(commonWeapon);
            EquipView.Update(SelectWeaponList);
        }
        else
        {
            if (SelectWeaponList.Count < 10)
            {
                SelectWeaponList.Add(commonWeapon);
                SetSelectMask(commonWeapon);
                EquipView.Update(SelectWeaponList);
            }
        }

        // At ten selections, every unselected icon is locked.
        if (SelectWeaponList.Count > 9)
        {
            OtherIconTouch(false);
        }
        else
        {
            var SelectTotalExp = 0;

            foreach (var Act in SelectWeaponList)
            {
                FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(Act.WeaponData.id);
                FFO_LocalMaster.weapon_parametersWeapon_parameter parameter =
                    LocalMasterDataManager.GetWeaponParameter(weapon.weapon_archetype_id);

                var Level2 = UnitParameterCalculation.WeaponLevelCalculate(Act.WeaponData.id, Act.WeaponData.exp);

                // Each material adds the add_exp from row Level2 − 1, scaled by mystery × 0.1 + 1
                // and truncated. For example, add_exp 100 with mystery 2 gives 120.
                SelectTotalExp += (int)((float)parameter.parameters[Level2 - 1].add_exp * (((weapon.mystery * 0.1) + 1)));
            }

            // Projects the target's level as if the summed material experience were already added.
            var level3 = UnitParameterCalculation.WeaponLevelCalculate(MainMenu.WeaponData.id, MainMenu.WeaponData.exp + SelectTotalExp);

            FFO_LocalMaster.weaponsWeapon MyManiWeapon = LocalMasterDataManager.GetWeapon(MainMenu.WeaponData.id);
            FFO_LocalMaster.weapon_parametersWeapon_parameter MyManiParameter =
                LocalMasterDataManager.GetWeaponParameter(MyManiWeapon.weapon_archetype_id);

            // If the projected level reaches or passes the table length, further picks are locked;
            // below it, they are unlocked.
            if (level3 <= MyManiParameter.parameters.Length)
            {
                OtherIconTouch(!(level3 == MyManiParameter.parameters.Length));
            }
            else
            {
                OtherIconTouch(false);
            }
        }
    }

    void OnTapArmor(FFOAPI.Armor _armor)
    {
        // Armor taps follow the same toggle, ten-item cap and projected-level lock as weapon taps.
        var commonArmor = SearchCommonArmor(_armor);

        if (SelectArmorList.Contains(commonArmor))
        {
            SelectArmorList.Remove(commonArmor);
            RemoveSelectMask(commonArmor);
            EquipView.Update(SelectArmorList);
        }
        else
        {
            //選択リストに追加可能か
            if (SelectArmorList.Count < 10)
            {
                SelectArmorList.Add(commonArmor);
                SetSelectMask(commonArmor);
                EquipView.Update(SelectArmorList);
            }
        }

        if (SelectArmorList.Count > 9)
        {
            OtherIconTouch(false);
        }
        else
        {
            var SelectTotalExp = 0;

            foreach (var Act in SelectArmorList)
            {
                FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(Act.ArmorData.id);
                FFO_LocalMaster.armor_parametersArmor_parameter parameter =
                    LocalMasterDataManager.GetArmorParameter(armor.armor_archetype_id);

                var Level2 = UnitParameterCalculation.ArmorLevelCalculate(Act.ArmorData.id, Act.ArmorData.exp);

                // Same per-material experience formula as weapons, using the armor's own mystery
                // and parameter table.
                SelectTotalExp += (int)((float)parameter.parameters[Level2 - 1].add_exp * (((armor.mystery * 0.1) + 1)));
            }

            var level3 = UnitParameterCalculation.ArmorLevelCalculate(MainMenu.ArmorData.id, MainMenu.ArmorData.exp + SelectTotalExp);

            FFO_LocalMaster.armorsArmor MyManiWeapon = LocalMasterDataManager.GetArmor(MainMenu.ArmorData.id);
            FFO_LocalMaster.armor_parametersArmor_parameter MyManiParameter =
                LocalMasterDataManager.GetArmorParameter(MyManiWeapon.armor_archetype_id);

            // Reaching or passing the last table row locks the other armor icons.
            if (level3 <= MyManiParameter.parameters.Length)
            {
                OtherIconTouch(!(level3 == MyManiParameter.parameters.Length));
            }
            else
            {
                OtherIconTouch(false);
            }
        }
    }

    //強化ボタンを押したときの処理
    public void OnTapPowerUP()
    {
        // The confirmation dialog gets the current selection and EquipView's cost. Its Yes path
        // starts the power-up.
        switch (MainMenu.EquipmentCategory)
        {
            case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:
                ConfirmationDialog.Show(OnTapDialogYes, OnTapDialogNo,SelectWeaponList,EquipView.GetCost);
                break;
            case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:
                ConfirmationDialog.Show(OnTapDialogYes, OnTapDialogNo, SelectArmorList, EquipView.GetCost);
                break;
        }
    }

    //全解除ボタンを押した時の処理
    public void OnTapAllReset()
    {
        SelectAllReset();
    }

    //はい・いいえのイベント本体
    void OnTapDialogYes()
    {
        // Sends the request that matches the category. The selection is cleared inside those
        // methods, not here.
        switch (MainMenu.EquipmentCategory)
        {
            case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:
                WeaponPowerUp();
                break;
            case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:
                ArmorPowerUP();
                break;
        }
    }

    /// <summary>
    /// Declining leaves the selection and masks as they were.
    /// </summary>
    void OnTapDialogNo()
    {

    }

    public void OnTapSort()
    {
        switch (MainMenu.EquipmentCategory)
        {
            case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:
                // The popup calls UpdateSort after the player picks a sort order.
                MenuPopupManager.ShowSortPopup(MenuSortPopup.SortType.Weapon, UserData.SortData.PowerUpEquipmentWeapon, SortButton, UpdateSort);
                break;

            case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:
                MenuPopupManager.ShowSortPopup(MenuSortPopup.SortType.Armor, UserData.SortData.PowerUpEquipmentArmor, SortButton, UpdateSort);
                break;
        }
    }

    /// <summary>
    /// Re-sorts the current category's icons with the saved setting, then recalculates the scroll
    /// size and positions.
    /// </summary>
    void UpdateSort()
    {
        switch (MainMenu.EquipmentCategory)
        {
            case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:
                MenuSortPopup.UpdateSortWeapon(WeaponList, UserData.SortData.PowerUpEquipmentWeapon,true);
                break;

            case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:
                MenuSortPopup.UpdateSortArmor(ArmorList, UserData.SortData.PowerUpEquipmentArmor,true);
                break;
        }

        SortList.UpdateScrollSize();
        SortList.Reposition();
    }
}
