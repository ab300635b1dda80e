/*
 * Shows whether a unit meets an ability's usage terms. It displays an equipment-type icon and a
 * job icon for each requirement the ability sets, or a "no terms" text when it sets none.
 * SetAbilityInfo checks these requirements against the unit's equipped weapon or, if there is
 * none, against the unit's master data. It then tints the text background positive or negative.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using FFOAPI;


public class AbilityUseTermView : MonoBehaviour {
	[SerializeField] private Image EquipmentIcon;
	[SerializeField] private Image JobIcon;
	[SerializeField] private Image TextBack;
	[SerializeField] private GameObject NotTermText;
	[SerializeField] private Color32  TextBackPositiveColor;
	[SerializeField] private Color32  TextBackNagativeColor;
	/// <summary>
	/// Update returns early until Start has set this flag.
	/// </summary>
	private bool isInitialized;

	private IEnumerator Start() {
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	
	private void Update() {
		if(!isInitialized) return;
	}	

	public void SetNothingAbilityInfo(){
		NotTermText.SetActive (true);
		EquipmentIcon.gameObject.SetActive (false);
		JobIcon.gameObject.SetActive (false);
	}
	/// <summary>
	/// Returns without changing the view when no ability matches _abilityId.
	/// </summary>
	public void SetAbilityInfo(Unit _unit, int _abilityId){
		var ability = LocalMasterDataManager.GetAbilityById (_abilityId);
		if (ability == null)
			return;
		// Zero in both ids means the ability has no terms. This branch leaves TextBack's colour
		// and this object's active state as they were.
		if (ability.equipment_type_id == 0 && ability.job_id == 0) {
			NotTermText.SetActive (true);
			EquipmentIcon.gameObject.SetActive (false);
			JobIcon.gameObject.SetActive (false);
			return;
		} else {
			NotTermText.SetActive (false);
			bool isEquipmentTrue = false;
			bool isJobTrue = false;

			var UnitData = LocalMasterDataManager.GetUnit (_unit.id);
			// An equipped weapon's type decides the check. Only when weapon is null is the unit's
			// own master equipment_type_id compared. For example, ability type 3 with weapon type
			// 5 and unit type 3 gives a failed check.
			if (ability.equipment_type_id != 0) {
				EquipmentIcon.sprite = MenuIconManager.GetEquipmentIcon (ability.equipment_type_id);
				EquipmentIcon.gameObject.SetActive (true);
				if (_unit.weapon != null) {
					var WeaponData = LocalMasterDataManager.GetWeapon (_unit.weapon.id);
					if (ability.equipment_type_id == WeaponData.equipment_type_id) {
						isEquipmentTrue = true;
					} else {
						isEquipmentTrue = false;
					}
				} else if(ability.equipment_type_id == UnitData.equipment_type_id) {
					isEquipmentTrue = true;
				}else{
					isEquipmentTrue = false;
				}
			} else {
				// A requirement of 0 is not shown and counts as met, so only the job requirement
				// can make the result negative.
				EquipmentIcon.gameObject.SetActive (false);
				isEquipmentTrue = true;
			}
			if (ability.job_id != 0) {
				JobIcon.sprite = MenuIconManager.GetJobIcon (ability.job_id);
				JobIcon.gameObject.SetActive (true);
				if(ability.job_id == UnitData.job_id){
					isJobTrue = true;
				}else{
					isJobTrue = false;
				}
			} else {
				// As with equipment, a job_id of 0 hides the icon and counts as met.
				JobIcon.gameObject.SetActive (false);
				isJobTrue = true;
			}
			// Either failed check gives the negative colour. Both must pass for the positive
			// colour.
			if (isEquipmentTrue == false || isJobTrue == false) {
				TextBack.color = TextBackNagativeColor;
			} else {
				TextBack.color = TextBackPositiveColor;
			}
			this.gameObject.SetActive (true);
		}
	}

	
}
