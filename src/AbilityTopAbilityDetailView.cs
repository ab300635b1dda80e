/*
 * Fills a detail panel for one ability. The ability master decides whether it is passive or
 * active. Passive ones take their name and text from the status-ailment data and hide the
 * MP/recast block. Active ones take them from the skill data and show MP cost and recast. The
 * use-condition view is then given the unit, or told there is none.
 */
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;
using FFO_LocalMaster;

/// <summary>
/// アビリティの詳細：名前、説明、消費MPとリキャスト（アクション）、使える条件
/// </summary>
public class AbilityTopAbilityDetailView : MonoBehaviour
{
	[SerializeField] private Text Name;
	[SerializeField] private Text Explanation;
	[SerializeField] private Text CostMP;
	[SerializeField] private Text Recast;
	[SerializeField] private GameObject ActiveInfo;
	[SerializeField] private AbilityUseTermView UseTermView;

	public void SetAbility(unit_abilitiesUnit_ability _ability, Unit _unit)
	{
		// An entry whose ability_id is 0 falls back to the unit's own set ability; with no unit
		// the 0 is passed on as it is.
		SetAbility(_ability.ability_id == 0 && _unit != null ? _unit.ability_id : _ability.ability_id, _unit);
	}

	public void SetAbility(int _abilityId, Unit _unit)
	{
		abilitiesAbility ability = LocalMasterDataManager.GetAbilityById(_abilityId);
		// An id the master does not know leaves the whole panel unchanged, including the
		// use-condition view.
		if (ability == null)
		{
			return;
		}
		if (ability.is_passive == 1)
		{
			StatusAilmentDB.Data data = MainMenuUtility.GetSuppoutAbilityDataById(_abilityId);
			Name.text = data.name;
			Explanation.text = data.text;
			ActiveInfo.SetActive(false);
		}
		else
		{
			SkillDB.Data data = MainMenuUtility.GetActionAbilityDataById(_abilityId);
			Name.text = data.name;
			Explanation.text = data.text;
			CostMP.text = MainMenuUtility.SkillParameterFormat(data.mp).ToString();
			// The stored recast is divided by 1000 before display, so 5000 shows as 5.
			Recast.text = (data.Recast / 1000).ToString();
			ActiveInfo.SetActive(true);
		}
		if (_unit != null)
		{
			UseTermView.SetAbilityInfo(_unit, _abilityId);
		}
		else
		{
			UseTermView.SetNothingAbilityInfo();
		}
	}
}
