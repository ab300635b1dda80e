/*
 * Fills a unit's status texts. SetUnitStatus gets all parameters from one in-game calculation. It
 * writes each stat as its localized label, a space and the value. The level text joins its label
 * and the level with no space between them.
 */
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// ユニット詳細のステータス面：レベル、限界突破と装備を含めた各ステータス
/// </summary>
public class UnitDetailStatusViewManager : MonoBehaviour
{
	[SerializeField] private Text Level;
	[SerializeField] private Text Hp;
	[SerializeField] private Text Mp;
	[SerializeField] private Text Str;
	[SerializeField] private Text Def;
	[SerializeField] private Text Mstr;
	[SerializeField] private Text Mdef;

	public void SetUnitStatus(Unit _unit)
	{
		// The calculation runs once per call and feeds all six stat texts below.
		UnitParameterCalculation.ParameterData param = UnitParameterCalculation.CalculateUnitALLParameterByInGame(_unit);
		Level.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + MainMenuUtility.GetUnitLevel(_unit);
		Hp.text = TextManager.GetOutGameTextByLabel("wrd_p_HP") + " " + param.HP;
		Mp.text = TextManager.GetOutGameTextByLabel("wrd_p_MP") + " " + param.MP;
		Str.text = TextManager.GetOutGameTextByLabel("wrd_p_ATK") + " " + param.STR;
		Def.text = TextManager.GetOutGameTextByLabel("wrd_p_DEF") + " " + param.DEF;
		Mstr.text = TextManager.GetOutGameTextByLabel("wrd_p_MATK") + " " + param.MSTR;
		Mdef.text = TextManager.GetOutGameTextByLabel("wrd_p_MDEF") + " " + param.MDEF;
	}
}
