/*
 * Shows a popup describing one weapon, armor or accessory. Each Show overload builds a large icon
 * under IconPos, fills the labels from local master data and calculated parameters, then activates
 * the popup. Weapons and armor show attack or defense stats, level and experience progress, and
 * can offer a power-up button. Accessories show only their effect text. Close hides the popup and
 * destroys the icon made by the latest Show.
 */
using FFOAPI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentMenuPopup : MonoBehaviour
{
	[SerializeField] private RectTransform IconPos;
	[SerializeField] private Image ElementIcon;
	[SerializeField] private Text Name;
	[SerializeField] private Text PhysicsStatusName;
	[SerializeField] private Text MagicStatusName;
	[SerializeField] private Text PhysicsStatusNum;
	[SerializeField] private Text MagicStatusNum;
	[SerializeField] private Slider ExpSlider;
	[SerializeField] private GameObject StatusViewObj = null;
	[SerializeField] private Text AccessoryEffect;
	[SerializeField] private GameObject PowerUpButtonObj;
	[SerializeField] private Text Level;
	[SerializeField] private Text NextExp;

	/// <summary>
	/// Set by each Show call and invoked by OnTapPowerUP; the accessory overload clears it so
	/// tapping does nothing.
	/// </summary>
	private System.Action PowerUpCallBack = null;

	/// <summary>
	/// Holds the icon created by the latest Show so that Close can destroy it.
	/// </summary>
	private GameObject IconObj = null;
	private bool isInitialized = false;

	// Use this for initialization
	IEnumerator Start ()
	{
		isInitialized = false;

		isInitialized = true;
		yield break;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isInitialized) {
			return;
		}
	}

	public void Show( Weapon _weapon, bool _isLevelMax, System.Action _cbk )
	{
		PowerUpCallBack = _cbk;
		AccessoryEffect.gameObject.SetActive (false);
		// At max level the power-up button is hidden, so the callback cannot be triggered from the
		// UI.
		PowerUpButtonObj.SetActive (!_isLevelMax);

		CommonMenuWeapon com = CommonMenuWeapon.Create (IconPos, _weapon, null, CommonMenuBase.IconSize.Large);
		com.ShowFavorite = true;
		IconObj = com.gameObject;

		// STR and MSTR from this result fill the physical and magic attack numbers.
		UnitParameterCalculation.ParameterData param = UnitParameterCalculation.WeaponParameterCalculate (_weapon);

		PhysicsStatusName.text = TextManager.GetOutGameTextByLabel ("wrd_p_ATK");
		MagicStatusName.text = TextManager.GetOutGameTextByLabel ("wrd_p_MATK");

		PhysicsStatusNum.text = param.STR.ToString();
		MagicStatusNum.text = param.MSTR.ToString();

		FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon (_weapon.id);
		FFO_LocalMaster.weapon_parametersWeapon_parameter weaponParam = LocalMasterDataManager.GetWeaponParameter (weapon.weapon_archetype_id);

		// parameters[level].exp is used as the experience target for the next level, and
		// parameters[level - 1].exp as the start of the current level.
		int level = UnitParameterCalculation.WeaponLevelCalculate (_weapon.id, _weapon.exp);
		float sliderVal = 0;
		int nextExp = 0;
		// A level equal to the table length means no further level, so the slider is full and
		// nextExp stays 0.
		if (level == weaponParam.parameters.Length) {
			sliderVal = 1.0f;
		} else if( level == 0 )
		{
			// At level 0 progress is measured from zero; for example, exp 20 with a first
			// threshold of 50 gives 0.4 and nextExp 30.
			sliderVal = (float)_weapon.exp / (float)weaponParam.parameters [level].exp;
			nextExp = weaponParam.parameters [level].exp - _weapon.exp;
		} else
		{
			// Progress is measured within the current level's band; for example, thresholds 100
			// and 300 with exp 200 at level 1 give range 200, remainder 100, slider 0.5 and
			// nextExp 100.
			int levelRange = weaponParam.parameters [level].exp - weaponParam.parameters [level - 1].exp;
			int levelRemainder = _weapon.exp - weaponParam.parameters [level - 1].exp;
			sliderVal = (float)levelRemainder / (float)levelRange;
			nextExp = weaponParam.parameters [level].exp - _weapon.exp;
		}
		ExpSlider.value = sliderVal;
		NextExp.text = nextExp.ToString ();
		Level.text = level.ToString ();

		ElementIcon.sprite = SkillIconManager.GetElementIcon (weapon.attribute);
		ElementIcon.gameObject.SetActive (true);
		Name.text = weapon.name;
		StatusViewObj.SetActive(true);
		this.gameObject.SetActive (true);
	}

	public void Show( Armor _armor, bool _isLevelMax, System.Action _cbk )
	{
		PowerUpCallBack = _cbk;
		AccessoryEffect.gameObject.SetActive (false);
		PowerUpButtonObj.SetActive (!_isLevelMax);
		CommonMenuArmor com = CommonMenuArmor.Create (IconPos, _armor, null, CommonMenuBase.IconSize.Large);
		com.ShowFavorite = true;
		IconObj = com.gameObject;

		// DEF and MDEF from this result fill the same two stat slots that weapons use for attack.
		UnitParameterCalculation.ParameterData param = UnitParameterCalculation.ArmorParameterCalculate (_armor);

		PhysicsStatusName.text = TextManager.GetOutGameTextByLabel ("wrd_p_DEF");
		MagicStatusName.text = TextManager.GetOutGameTextByLabel ("wrd_p_MDEF");

		PhysicsStatusNum.text = param.DEF.ToString();
		MagicStatusNum.text = param.MDEF.ToString();

		FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor (_armor.id);
		FFO_LocalMaster.armor_parametersArmor_parameter armParam = LocalMasterDataManager.GetArmorParameter (armor.armor_archetype_id);

		int level = UnitParameterCalculation.ArmorLevelCalculate (_armor.id, _armor.exp);
		float sliderVal = 0;
		int nextExp = 0;
		// As with weapons, a level equal to the table length fills the slider and leaves nextExp
		// at 0.
		if (level == armParam.parameters.Length) {
			sliderVal = 1.0f;
		} else if( level == 0 )
		{
			sliderVal = (float)_armor.exp / (float)armParam.parameters [level].exp;
			nextExp = armParam.parameters [level].exp - _armor.exp;
		} else
		{
			int levelRange = armParam.parameters [level - 1].exp - armParam.parameters [level].exp;
			int levelRemainder = armParam.parameters [level - 1].exp - _armor.exp;
			sliderVal = (float)levelRemainder / (float)levelRange;
			nextExp = armParam.parameters [level].exp - _armor.exp;
		}
		ExpSlider.value = sliderVal;
		NextExp.text = nextExp.ToString ();
		Level.text = level.ToString ();

		ElementIcon.sprite = SkillIconManager.GetElementIcon (armor.attribute);
		ElementIcon.gameObject.SetActive (true);
		Name.text = armor.name;
		StatusViewObj.SetActive(true);
		this.gameObject.SetActive (true);
	}
	public void Show( Accessory _acccessory )
	{
		PowerUpCallBack = null;
		// Accessories have no stats, element or level, so those views and the power-up button are
		// hidden.
		StatusViewObj.SetActive (false);
		ElementIcon.gameObject.SetActive (false);
		PowerUpButtonObj.SetActive (false);
		FFO_LocalMaster.accessoriesAccessory acc = LocalMasterDataManager.GetAccessory (_acccessory.id);
		// Maps the accessory's equipment type id to the menu category that the icon factory needs.
		MenuEnums.EQUIPMENT_CATEGORY cat = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM [acc.equipment_type_id];
		CommonMenuAccessory com = CommonMenuAccessory.Create (IconPos, cat, _acccessory, null, CommonMenuBase.IconSize.Large);
		com.ShowFavorite = true;
		IconObj = com.gameObject;

		Name.text = acc.name;

		// Only the first label is read, so the accessory needs at least one entry in labels.
		StatusAilmentDB.Data supLabelData = MainMenuUtility.GetSuppoutAbilityDataByLabel (acc.labels [0].Value);
		AccessoryEffect.text = supLabelData.text;

		AccessoryEffect.gameObject.SetActive (true);

		this.gameObject.SetActive (true);
	}
	
	public void Close()
	{
		this.gameObject.SetActive (false);
		// Removes the icon so that the next Show can create a fresh one under IconPos.
		Destroy (IconObj);
	}

	public void OnTapPowerUP()
	{
		// Null check covers accessories and any Show that was given no callback.
		if (PowerUpCallBack != null) {
			PowerUpCallBack ();
		}
	}
}
