/*
 * Fills a detail panel for one weapon, armor or accessory, or for an empty slot, and keeps a
 * single large icon under IconParentTrans in IconObj. The weapon and armor paths reuse the current
 * icon when it belongs to the same user item, and otherwise destroy it and create a new one. They
 * then read master data, compute level and stats, write the stat labels through SetStatus and size
 * the experience gauge through SetExp. The accessory path fills the accessory panel and effect
 * text, while SetBlank removes the icon and shows a category sprite instead. Each public setter
 * switches which of the two info panels is active.
 */
using FFOAPI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装備品詳細View
/// </summary>
public class EquipmentDetailView : MonoBehaviour
{
    [SerializeField] private Text EquipName;            // 装備名
    [SerializeField] private Text AcceName;             // アクセサリー名
    [SerializeField] private Image ElementIcon;         // 属性アイコン
    [SerializeField] private Text PhysicsStatusText;    // 物理ステータス
    [SerializeField] private Text PhysicsStatusNum;     // 物理ステータスの値
    [SerializeField] private Text MagicStatusText;      // 魔法ステータス
    [SerializeField] private Text MagicStatusNum;       // 魔法ステータスの値
    [SerializeField] private Text Level;                // レベル

    [SerializeField] private Text NextExp;              // 次のレベルに必要な経験値

    [SerializeField] private Image ExpGauge;            // 経験値ゲージ
    private readonly float MAX_GAUGE_WIDTH_SIZE = 590f;  //!< ゲージの最大横幅
    private readonly int MAX_GAUGE_HEIGHT_SIZE = 20;   //!< ゲージの最大高さ
    /// <summary>
    /// Gauge size at full experience; SetExp scales only x by the progress fraction and keeps y as
    /// the height.
    /// </summary>
    [SerializeField] private Vector2 GaugeSize = new Vector2(590f, 20); //!< ゲージのデフォルトサイズ
    /// <summary>
    /// Scratch vector that SetExp fills and then assigns to the gauge's sizeDelta.
    /// </summary>
    private Vector2 GaugeValue = new Vector2();         //!< ゲージの操作用

    [SerializeField] private Text AccessoryEffectText;  // アクセサリー効果
    [SerializeField] private Transform IconParentTrans; // アイコンの親Transform
    [SerializeField] private GameObject AcceViewParentObj;  // アクセサリ情報を表示するオブジェクト
    [SerializeField] private GameObject EquipViewParentObj; // 装備品情報を表示するオブジェクト

    [SerializeField] private Image BlankImage;              // 開けた時のない場合のイメージ
    /// <summary>
    /// SetBlank indexes this list by the integer value of EQUIPMENT_CATEGORY, so it needs an entry
    /// at every category position; a null entry skips showing BlankImage.
    /// </summary>
    [SerializeField] private List<Sprite> BlankIconSprite;  // 装備の種別に応じたスプライト

    /// <summary>
    /// Icon currently on screen; each setter checks it to decide between reuse and replacement, and
    /// SetBlank destroys it.
    /// </summary>
    private GameObject IconObj;     //!< アイコンPrefab

    private bool isInitialized = false; //!< 初期化判定用


    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        isInitialized = false;
        isInitialized = true;
        yield break;
    }


    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        if (!isInitialized)
        {
            return;
        }
    }


    /// <summary>
    /// 武器のセット
    /// </summary>
    public CommonMenuWeapon SetWeapon(Weapon _weapon)
    {
        CommonMenuWeapon weapon = null;

        // 装備の値から新しくアイコンかどうか判定
        if (this.IconObj != null)
        {
            weapon = this.IconObj.GetComponent<CommonMenuWeapon>();
            if (weapon != null)
            {
                // Reuse only when the icon holds the same user weapon and that id is nonzero; an
                // id of 0 always forces a fresh icon.
                if (weapon.WeaponData.user_weapon_id == _weapon.user_weapon_id && _weapon.user_weapon_id != 0)
                {
                    weapon.UppdateIcon(_weapon);
                }
                else
                {
                    // Clearing the reference sends a mismatched or zero-id icon down the
                    // destroy-and-create path below.
                    weapon = null;
                }
            }
        }

        // Hides the empty-slot image that SetBlank may have shown.
        this.BlankImage.gameObject.SetActive(false);

        // 作成時
        if (weapon == null)
        {
            // 削除
            Destroy(this.IconObj);
            // 作成
            weapon = CommonMenuWeapon.Create(this.IconParentTrans, _weapon, null, CommonMenuBase.IconSize.Large);
            this.IconObj = weapon.gameObject;
        }

        var param = LocalMasterDataManager.GetWeapon(_weapon.id);
        var paramData = LocalMasterDataManager.GetWeaponParameter(param.weapon_archetype_id);
        var calcData = UnitParameterCalculation.WeaponParameterCalculate(_weapon);
        int level = UnitParameterCalculation.WeaponLevelCalculate(_weapon.id, _weapon.exp);

        EquipName.text = param.name;
        Level.text = level.ToString();
        PhysicsStatusText.text = TextManager.GetOutGameTextByLabel("wrd_p_ATK");
        MagicStatusText.text = TextManager.GetOutGameTextByLabel("wrd_p_MATK");
        ElementIcon.sprite = SkillIconManager.GetElementIcon(param.attribute);
        this.ElementIcon.gameObject.SetActive(true);

        this.SetStatus(calcData.STR, calcData.MSTR);

        // The parameter table is indexed by level - 1, so this branch expects level to be at least
        // 1; for level 3 with 10 rows, base is parameters[2].exp and next is parameters[3].exp.
        if ((level) < paramData.parameters.Length)
        {
            this.SetExp(paramData.parameters[level - 1].exp, _weapon.exp, paramData.parameters[level].exp);
        }
        else
        {
            // At the last table row there is no next threshold, so 0, 1, 1 is passed and the
            // remaining-exp label reads 1 - 1 = 0.
            this.SetExp(0, 1, 1);
        }

        // Weapons use the stat panel, so the accessory panel is hidden.
        this.EquipViewParentObj.SetActive(true);
        this.AcceViewParentObj.SetActive(false);

        return weapon;
    }


    /// <summary>
    /// 防具のセット
    /// </summary>
    public CommonMenuArmor SetArmor(Armor _armor)
    {
        CommonMenuArmor armor = null;

        // 装備の値から新しくアイコンかどうか判定
        if (this.IconObj != null)
        {
            armor = this.IconObj.GetComponent<CommonMenuArmor>();
            if (armor != null)
            {
                // Same reuse rule as SetWeapon, keyed on user_armor_id, with 0 always forcing a
                // new icon.
                if (armor.ArmorData.user_armor_id == _armor.user_armor_id && _armor.user_armor_id != 0)
                {
                    armor.UppdateIcon(_armor);
                }
                else
                {
                    armor = null;
                }
            }
        }

        this.BlankImage.gameObject.SetActive(false);

        // 作成時
        if (armor == null)
        {
            // 削除
            Destroy(this.IconObj);
            // 作成
            armor = CommonMenuArmor.Create(this.IconParentTrans, _armor, null, CommonMenuBase.IconSize.Large);
            this.IconObj = armor.gameObject;
        }
        var param = LocalMasterDataManager.GetArmor(_armor.id);
        var paramData = LocalMasterDataManager.GetArmorParameter(param.armor_archetype_id);
        var calcData = UnitParameterCalculation.ArmorParameterCalculate(_armor);
        int level = UnitParameterCalculation.ArmorLevelCalculate(_armor.id, _armor.exp);

        EquipName.text = param.name;
        this.Level.text = level.ToString();
        // Armor shows defense labels where weapons show attack labels, through the same two label
        // fields.
        PhysicsStatusText.text = TextManager.GetOutGameTextByLabel("wrd_p_DEF");
        MagicStatusText.text = TextManager.GetOutGameTextByLabel("wrd_p_MDEF");
        ElementIcon.sprite = SkillIconManager.GetElementIcon(param.attribute);
        this.ElementIcon.gameObject.SetActive(true);

        this.SetStatus(calcData.DEF, calcData.MDEF);

        // Same table layout as the weapon path: row level - 1 holds this level's threshold and row
        // level holds the next one.
        if ((level) < paramData.parameters.Length)
        {
            this.SetExp(paramData.parameters[level - 1].exp, _armor.exp, paramData.parameters[level].exp);
        }
        else
        {
            this.SetExp(0, 1, 1);
        }

        this.EquipViewParentObj.SetActive(true);
        this.AcceViewParentObj.SetActive(false);

        return armor;
    }


    /// <summary>
    /// アクセサリーのセット
    /// </summary>
    public CommonMenuAccessory SetAccessory(Accessory _accessory)
    {
        // 装備の値から新しくアイコンかどうか判定
        if (this.IconObj != null)
        {
            CommonMenuAccessory accessory = this.IconObj.GetComponent<CommonMenuAccessory>();
            // Accessories are matched on their master id rather than a user id; on a match the
            // existing icon is returned at once and no label, effect text or panel toggle below
            // runs.
            if (accessory != null && accessory.AccessoryData.id == _accessory.id)
            {
                return accessory;
            }
            else
            {
                // 削除
                Destroy(this.IconObj);
            }
        }

        this.BlankImage.gameObject.SetActive(false);

        var param = LocalMasterDataManager.GetAccessory(_accessory.id);

        // The equipment type id from master data picks the slot category the accessory icon is
        // created for.
        var equipPos = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[param.equipment_type_id];

        // 作成
        CommonMenuAccessory setAccessory = CommonMenuAccessory.Create(
                this.IconParentTrans, equipPos, _accessory, null, CommonMenuBase.IconSize.Large
            );

        AcceName.text = param.name;

        // Only the first label supplies the effect text.
        var st_Abl = MainMenuUtility.GetSuppoutAbilityDataByLabel(param.labels[0].Value);
        AccessoryEffectText.text = st_Abl.text;

        this.IconObj = setAccessory.gameObject;

        // Accessories have no element, so the element icon is hidden.
        ElementIcon.gameObject.SetActive(false);

        this.EquipViewParentObj.SetActive(false);
        this.AcceViewParentObj.SetActive(true);

        return setAccessory;
    }


    /// <summary>
    /// 空いている箇所のセット
    /// </summary>
    public void SetBlank(MenuEnums.EQUIPMENT_CATEGORY _equipCate)
    {
        // 削除
        if (this.IconObj != null)
        {
            Destroy(this.IconObj);
        }

        // The enum value is used directly as the list index.
        var icon = BlankIconSprite[(int)_equipCate];

        if (icon != null)
        {
            BlankImage.sprite = icon;
            this.BlankImage.gameObject.SetActive(true);
        }

        // Empty slots reuse the accessory panel to show the not-equipped name and a fixed "none"
        // effect text.
        AcceName.text = TextManager.GetOutGameTextByLabel("txt_w_NotEquip");
        AccessoryEffectText.text = "なし";

        this.EquipViewParentObj.SetActive(false);
        this.AcceViewParentObj.SetActive(true);
    }


    #region 装備品

    /// <summary>
    /// ステータスのセット
    /// </summary>
    private void SetStatus(int _physics, int _magic)
    {
        this.PhysicsStatusNum.text = _physics.ToString();
        this.MagicStatusNum.text = _magic.ToString();
    }


    /// <summary>
    /// 経験値の算出
    /// </summary>
    ///
    /// <param name="_base">
    /// 算出する上での基準となる値
    /// </param>
    /// <param name="_now">
    /// 現在の経験値
    /// </param>
    /// <param name="_next">
    /// 次のレベルに必要な経験値
    /// </param>
    private void SetExp(float _base, float _now, float _next)
    {
        // Remaining experience is _next - _now; for example 250 and 180 give 70.
        this.NextExp.text = (_next - _now).ToString();

        /// ゲージ系
        int width = (int)(this.GaugeSize.x * PowerUpEquipmentView.CalculateExpPercentageValue((int)_base, _now, (int)_next));
        this.GaugeValue.Set(width, this.GaugeSize.y);
        // Only the width changes; the height comes from GaugeSize.y.
        this.ExpGauge.rectTransform.sizeDelta = this.GaugeValue;
    }
    #endregion
}
