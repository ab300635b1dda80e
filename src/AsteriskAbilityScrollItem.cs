/*
 * One selectable row in an ability list. Init fills the name, effect, cost and usage terms, using
 * support data for passive abilities and action data otherwise. It also blocks selection when the
 * player lacks the mana cost. Tapping the row reports the ability id and passive flag through the
 * callback given to Init.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using FFOAPI;

public class AsteriskAbilityScrollItem : MonoBehaviour {

	[SerializeField] private Text Name;
	[SerializeField] private Text CostMP;
	[SerializeField] private Text Recast;
	[SerializeField] private GameObject CostMPObj;
	[SerializeField] private Transform AbilityIconPos;
	[SerializeField] private CommonButton SelectButton;
	[SerializeField] private Text MustGillText;
	[SerializeField] private Text AbilityEffect;
	[SerializeField] private AbilityUseTermView UseTermView;

	private FFO_LocalMaster.abilitiesAbility LocalAbilityData;
	private Action<int,bool> OnTapSelfCallBack;

	private bool isInitialized;
	private IEnumerator Start() {
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	
	private void Update() {
		if(!isInitialized) return;
	}	
	public void Init(FFO_LocalMaster.abilitiesAbility _ability, Action<int,bool> _callBack){
		LocalAbilityData = _ability;
		OnTapSelfCallBack = _callBack;
		// An is_passive value of 1 marks a support ability, which has no MP cost, so the cost row
		// is hidden.
		if (LocalAbilityData.is_passive == 1) {
			var Data = MainMenuUtility.GetSuppoutAbilityDataById (_ability.id);
			CostMPObj.SetActive (false);
			Name.text = Data.name;
			AbilityEffect.text = Data.text;
			// Terms are checked against MainMenu.UnitData, not against a unit passed in.
			UseTermView.SetAbilityInfo (MainMenu.UnitData, _ability.id);
		} else {
			var Data = MainMenuUtility.GetActionAbilityDataById (LocalAbilityData.id);
			CostMP.text = MainMenuUtility.SkillParameterFormat (Data.mp).ToString ();
			if (Recast != null) {
				// Recast is divided by 1000 before display, so 5000 shows as 5.
				Recast.text =(Data.Recast/1000).ToString();
			}
			Name.text = Data.name; 
			AbilityEffect.text = Data.text;
			UseTermView.SetAbilityInfo (MainMenu.UnitData, _ability.id);
		}
		var abilityitem = CommonMenuAbility.Create (AbilityIconPos, LocalAbilityData.id, LocalAbilityData.is_passive == 1, 
			CommonMenuAbility.ICON_SIZE.SMALL_MIDDOLE, null);
		MustGillText.text = LocalAbilityData.mana.ToString (); 
		// A cost equal to the header's mana still allows selection. Only a higher cost turns the
		// text red and deactivates the button.
		if (LocalAbilityData.mana > MainMenu.Header.mana) {
			MustGillText.color = Color.red;
			SelectButton.IsActive = false;
		}
	}
	/// <summary>
	/// Init must run first, because the stored callback is invoked without a null check.
	/// </summary>
	public void OnTapSelf(){
		OnTapSelfCallBack (LocalAbilityData.id , LocalAbilityData.is_passive == 1);
	}
}
