/*
 * Confirmation pop-up for giving a base unit an ability by using up another unit. Show opens a
 * yes/no dialog and picks the window size from whether the base unit already has an ability. It
 * then fills the nested views for the current ability, the new ability with its mana cost, and the
 * unit being used. The ability id and both units are handed back through the yes callback. Either
 * answer destroys the icons Show created, so the next Show does not stack new icons on top of old
 * ones.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using FFOAPI;
using System.Collections.Generic;

public class AsteriskConfimationDailog : PopUpBase{
	[SerializeField] private RectTransform ParentTransForm;
	/// <summary>
	/// The shorter size is used when the current-ability panel is hidden, and the taller one when
	/// it is shown.
	/// </summary>
	private readonly Vector2 SET_ABILITY_WINDOW_SIZE = new Vector2 (880f, 1130f);
	private readonly Vector2 UPDATE_ABILITY_WINDOW_SIZE = new Vector2 (880f, 1360f);
	[SerializeField] private GameObject AbilitySetTextObj;
	[SerializeField] private GameObject AbilityUpDateTextObj;

	#region not set view
	[Serializable]
	public class NowAbilityView{
		[SerializeField] private GameObject ParentObj;
		[SerializeField] private Transform IconPos;
		[SerializeField] private Text Name;
		[SerializeField] private Image AbilityType;
		[SerializeField] private Sprite ActionAbility;
		[SerializeField] private Sprite SupportAbility;
		[SerializeField] private Text Effect;
		[SerializeField] private Text costMp;
		[SerializeField] private Text Recast;
		[SerializeField] private GameObject CostMpObj;
		[SerializeField] private AbilityUseTermView UseTermView;

		private GameObject Icon;

		public bool IsActive{
			get {return ParentObj.activeSelf;}
			set {ParentObj.SetActive (value);}
		}
		
		/// <summary>
		/// Creates a new icon on each call and keeps only the latest one in Icon, so DestroyIcon
		/// removes just that one.
		/// </summary>
		public void SetAiblity(int _abilityId, Unit _unit){
			var ability = LocalMasterDataManager.GetAbilityById (_abilityId);
			Icon = CommonMenuAbility.Create (IconPos, _abilityId, ability.is_passive == 1, CommonMenuAbility.ICON_SIZE.SMALL_MIDDOLE, null).gameObject;
			// The ability lookup has no null check, so _abilityId must exist in master data.
			if (ability.is_passive == 1) {
				CostMpObj.SetActive(false);
				var Data =  MainMenuUtility.GetSuppoutAbilityDataById(_abilityId);
				Name.text = Data.name;
				Effect.text = Data.text;
				AbilityType.sprite = SupportAbility;
				UseTermView.SetAbilityInfo(_unit,_abilityId);
			}else{
				CostMpObj.SetActive(true);
				var Data =  MainMenuUtility.GetActionAbilityDataById(_abilityId);
				costMp.text = MainMenuUtility.SkillParameterFormat(Data.mp).ToString();
				if(Recast != null){
					Recast.text = (Data.Recast/1000).ToString();
				}
				Name.text = Data.name;
				Effect.text = Data.text;
				AbilityType.sprite = ActionAbility;
				UseTermView.SetAbilityInfo(_unit,_abilityId);
			}
		}

		public void DestroyIcon(){
			GameObject.Destroy (Icon);
		}
	}
	[SerializeField] private NowAbilityView NowAbility;
	#endregion

	#region set view
	[Serializable]
	public class SetAbilityView : NowAbilityView{
		[SerializeField] private GameObject SelectFrame;
		[SerializeField] private Text MustManaText;

		public bool IsSelectFrame{
			get {return SelectFrame.activeSelf;}
			set {SelectFrame.SetActive (value);}
		}
		public void SetCostSoul(int _abilityId){
			var ability = LocalMasterDataManager.GetAbilityById (_abilityId);
			MustManaText.text = ability.mana.ToString();
		}
	}
	[SerializeField] private SetAbilityView SetAbility;
	#endregion


	[Serializable]
	public class SelectUnitView{
		[SerializeField] private Transform IconPos;
		[SerializeField] private Text Level;
		[SerializeField] private Text Name;
		[SerializeField] private Image LimitOvetIcon;
		private GameObject IconObj;

		public void SetUnit(Unit _unit){
			var UnitData = LocalMasterDataManager.GetUnit (_unit.id);
			Name.text =UnitData.name;
			Level.text = MainMenuUtility.GetUnitLevel(_unit).ToString ();
			var icon =CommonMenuUnit.Create (IconPos, _unit, null, CommonMenuBase.IconSize.Medium);
			icon.ShowSortResult = false;
			icon.ShowFavorite = true;
			IconObj = icon.gameObject;
			var limitovericon = MenuIconManager.GetLimitOverIcon (_unit.limitover);
			// When GetLimitOverIcon returns null, the badge is hidden rather than shown as an
			// empty image.
			if (limitovericon == null) {
				LimitOvetIcon.gameObject.SetActive (false);
			} else {
				LimitOvetIcon.gameObject.SetActive (true);
				LimitOvetIcon.sprite = limitovericon;
			}
		}
		public void DestroyIcon(){
			GameObject.Destroy (IconObj);
		}
	}
	[SerializeField] private SelectUnitView SelectUnit;
	[SerializeField] private Text HaveManaText;

	private int abilityId;
	private Unit BaseUnit;
	private Unit UsedUnit;
	private Action<int,Unit,Unit> OnTapYesCalllBack;
	private bool isInitialized;
	private IEnumerator Start() {
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	private void Update() {
		if(!isInitialized) return;
	}	

	/// <summary>
	/// ウインドウを表示する
	/// </summary>
	/// <param name="_baseUnit">基の魂のキャラ</param>
	/// <param name="_usedUnit">使用する魂のキャラ</param>
	/// <param name="_setAbilityId">設定するアビリティID</param>
	/// <param name="_yesCbk">はいを押したときのコールバック</param>

	public void Show(Unit _baseUnit, Unit _usedUnit, int _setAbilityId, Action<int,Unit,Unit> _yesCbk){
		this.DispGenericDialog_YesNo( true, ShowStyle.Scale,OnTapYes, OnTapNo );
		abilityId = _setAbilityId;
		BaseUnit = _baseUnit;
		UsedUnit = _usedUnit;
		OnTapYesCalllBack = _yesCbk;
		// An ability_id of 0 means the base unit has no ability yet. The window then shows the
		// "set" text and hides the current-ability panel. Otherwise it shows both abilities, with
		// the select frame on the new one.
		if (_baseUnit.ability_id == 0) {
			ParentTransForm.sizeDelta = SET_ABILITY_WINDOW_SIZE;
			NowAbility.IsActive = false;
			AbilitySetTextObj.SetActive (true);
			AbilityUpDateTextObj.SetActive (false);
			SetAbility.IsSelectFrame = false;
		} else {
			ParentTransForm.sizeDelta = UPDATE_ABILITY_WINDOW_SIZE;
			NowAbility.IsActive = true;
			NowAbility.SetAiblity (_baseUnit.ability_id, _baseUnit);
			AbilitySetTextObj.SetActive (false);
			AbilityUpDateTextObj.SetActive (true);
			SetAbility.IsSelectFrame = true;
		}
		// The new ability's terms are judged against the base unit, the one that would receive it,
		// not against the unit being used.
		SetAbility.SetAiblity (_setAbilityId, _baseUnit);
		SetAbility.SetCostSoul (_setAbilityId);
		SelectUnit.SetUnit (_usedUnit);
		// Shows the player's current mana, formatted through ParameterCountLimit, next to the cost
		// from SetCostSoul.
		HaveManaText.text = MainMenuUtility.ParameterCountLimit (MainMenu.Header.mana);
	}

	private void DestoryIcon(){
		// NowAbility creates an icon only when the base unit already had an ability, which is also
		// the only case where the panel is active.
		if (NowAbility.IsActive) {
			NowAbility.DestroyIcon ();
		}
		SetAbility.DestroyIcon ();
		SelectUnit.DestroyIcon ();
	}

	private void OnTapYes(){
		// The callback runs before the icons are destroyed. A null callback is skipped, but the
		// icons are still cleaned up.
		if (OnTapYesCalllBack != null) {
			OnTapYesCalllBack (abilityId, BaseUnit, UsedUnit);
		}
		DestoryIcon ();
	}
	private void OnTapNo(){
		DestoryIcon ();
	}
}
