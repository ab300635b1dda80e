/*
 * Shows the base equipment being powered up, either a weapon or an armor, with its level, two
 * stats and progress toward the next level, next to the level and stats the chosen materials would
 * reach and their gil cost. SetWeapon or SetArmor decides which of the two data fields is live,
 * and every later lookup branches on whether the weapon field is non-null. Update rebuilds the
 * projected exp and cost from the material list, and Show redraws everything. After the upgraded
 * item comes back, WeaponUpdate or ArmorUpdate stores the old and new exp, and
 * RunExpCountUpAnimation animates between them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// 装備強化の母材の表示：レベル、ステータス、経験値と、選んだ素材で上がった後の見込みと費用
/// 強化の後は経験値を数え上げ、レベルが上がるたびに LevelUpAnimation を呼ぶ
/// </summary>
public class PowerUpEquipmentView : MonoBehaviour
{
	/// <summary> 素材一つあたりのギル（サーバーと同じ） </summary>
	private const int COST_PER_MATERIAL = 100;
	/// <summary> 経験値の数え上げの時間 </summary>
	private const float COUNT_UP_TIME = 1f;

	[SerializeField] private Transform IconParent;
	[SerializeField] private Text Name;
	[SerializeField] private Text Level;
	[SerializeField] private Text NextLevel;
	[SerializeField] private Text Physics;
	[SerializeField] private Text Magic;
	[SerializeField] private Text NextPhysics;
	[SerializeField] private Text NextMagic;
	[SerializeField] private Text NextExp;
	[SerializeField] private Image ExpGauge;
	[SerializeField] private Text Cost;
	[SerializeField] private Text UnitName;

	/// <summary> レベルが上がったときの演出 </summary>
	public Action LevelUpAnimation;

	private Weapon WeaponData;
	private Armor ArmorData;
	private GameObject Icon;
	private int AddExp;
	private int _Cost;
	private int CountFromExp;
	private int CountToExp;
	private bool _RunCountUpAnimation;

	public int GetCost { get { return _Cost; } }
	public bool GetRunCountUpAnimation { get { return _RunCountUpAnimation; } }

	/// <summary>
	/// 経験値ゲージの割合：_base から _next までのうち _now の位置（0 から 1）
	/// </summary>
	public static float CalculateExpPercentageValue(int _base, float _now, int _next)
	{
		// A zero or inverted range means there is no next level, so the gauge is full. Example:
		// base 100, now 150, next 200 gives 0.5.
		if (_next <= _base)
		{
			return 1f;
		}
		return Mathf.Clamp01((_now - _base) / (_next - _base));
	}

	public void SetWeapon(Weapon _weapon)
	{
		WeaponData = _weapon;
		// The other field must be cleared because GetLevel, GetThresholds and GetStatus test the
		// weapon field first.
		ArmorData = null;
		SetIcon(CommonMenuWeapon.Create(IconParent, _weapon, null, CommonMenuBase.IconSize.Large).gameObject);
		Name.text = LocalMasterDataManager.GetWeapon(_weapon.id).name;
		Show(_weapon.exp);
	}

	public void SetArmor(Armor _armor)
	{
		ArmorData = _armor;
		WeaponData = null;
		SetIcon(CommonMenuArmor.Create(IconParent, _armor, null, CommonMenuBase.IconSize.Large).gameObject);
		Name.text = LocalMasterDataManager.GetArmor(_armor.id).name;
		Show(_armor.exp);
	}

	/// <summary>
	/// 装備しているユニット（null なら装備していない）
	/// </summary>
	public void SetUnitData(Unit _unit)
	{
		UnitName.text = _unit == null ? string.Empty : LocalMasterDataManager.GetUnit(_unit.id).name;
	}

	/// <summary>
	/// 強化の後のデータ：数え上げは今の経験値から新しい経験値まで
	/// </summary>
	public void WeaponUpdate(Weapon _weapon)
	{
		// Reads the old exp before replacing the data, so these three lines must stay in this
		// order.
		CountFromExp = WeaponData.exp;
		CountToExp = _weapon.exp;
		WeaponData = _weapon;
	}

	public void ArmorUpdate(Armor _armor)
	{
		CountFromExp = ArmorData.exp;
		CountToExp = _armor.exp;
		ArmorData = _armor;
	}

	/// <summary>
	/// 選んだ素材の見込み（素材のレベルの add_exp × (1 + 謎 × 0.1)）と費用
	/// </summary>
	public void Update(List<CommonMenuWeapon> _materials)
	{
		// The projection is rebuilt from zero on each call. Each material adds the add_exp of its
		// own level, scaled by 1 + mystery × 0.1 and truncated; for example, add_exp 200 with
		// mystery 3 gives (int)(200 × 1.3) = 260. The level lookup must yield at least 1, because
		// index level - 1 is read.
		AddExp = 0;
		foreach (CommonMenuWeapon material in _materials)
		{
			FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(material.WeaponData.id);
			FFO_LocalMaster.weapon_parametersWeapon_parameter parameter = LocalMasterDataManager.GetWeaponParameter(weapon.weapon_archetype_id);
			int level = UnitParameterCalculation.WeaponLevelCalculate(material.WeaponData.id, material.WeaponData.exp);
			AddExp += (int)(parameter.parameters[level - 1].add_exp * (weapon.mystery * 0.1 + 1));
		}
		// The cost is 100 gil per material, whatever the material level. Show then redraws with
		// the base item's unchanged exp, so only the projected columns move.
		SetCost(_materials.Count);
		Show(WeaponData.exp);
	}

	public void Update(List<CommonMenuArmor> _materials)
	{
		AddExp = 0;
		foreach (CommonMenuArmor material in _materials)
		{
			FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(material.ArmorData.id);
			FFO_LocalMaster.armor_parametersArmor_parameter parameter = LocalMasterDataManager.GetArmorParameter(armor.armor_archetype_id);
			int level = UnitParameterCalculation.ArmorLevelCalculate(material.ArmorData.id, material.ArmorData.exp);
			AddExp += (int)(parameter.parameters[level - 1].add_exp * (armor.mystery * 0.1 + 1));
		}
		SetCost(_materials.Count);
		Show(ArmorData.exp);
	}

	/// <summary>
	/// 素材の選択を無しにする
	/// </summary>
	public void Reset()
	{
		// Only the cost label is redrawn here; the level and stat labels keep their values until
		// Show runs again.
		AddExp = 0;
		SetCost(0);
	}

	public void RunExpCountUpAnimation()
	{
		StartCoroutine(CountUpCR());
	}

	private IEnumerator CountUpCR()
	{
		_RunCountUpAnimation = true;
		int level = GetLevel(CountFromExp);
		float time = 0f;
		while (time < COUNT_UP_TIME)
		{
			time += Time.deltaTime;
			// The exp moves linearly over COUNT_UP_TIME and the cast truncates it. Example: from
			// 1000 to 1600, the shown exp is 1300 at 0.5 s.
			int exp = (int)Mathf.Lerp(CountFromExp, CountToExp, time / COUNT_UP_TIME);
			Show(exp);
			// The level is compared with the last one seen, so LevelUpAnimation fires once in each
			// frame where the level rises. Several levels crossed in one frame give a single call.
			if (GetLevel(exp) > level)
			{
				level = GetLevel(exp);
				if (LevelUpAnimation != null)
				{
					LevelUpAnimation();
				}
			}
			yield return null;
		}
		Show(CountToExp);
		_RunCountUpAnimation = false;
	}

	private void SetIcon(GameObject _icon)
	{
		if (Icon != null)
		{
			Destroy(Icon);
		}
		Icon = _icon;
	}

	private void SetCost(int _count)
	{
		// Example: 3 materials give 300.
		_Cost = COST_PER_MATERIAL * _count;
		Cost.text = MainMenuUtility.ParameterCountLimit(_Cost);
	}

	/// <summary>
	/// 経験値 _exp のときの表示と、素材を足したときの見込み
	/// </summary>
	private void Show(int _exp)
	{
		// Show treats thresholds[k] as the exp at which level k + 1 begins, so at level L the bar
		// runs from thresholds[L-1] to thresholds[L].
		int[] thresholds = GetThresholds();
		int level = GetLevel(_exp);
		int nextLevel = GetLevel(_exp + AddExp);
		Level.text = level.ToString();
		NextLevel.text = nextLevel.ToString();
		int[] now = GetStatus(level);
		int[] next = GetStatus(nextLevel);
		Physics.text = now[0].ToString();
		Magic.text = now[1].ToString();
		NextPhysics.text = next[0].ToString();
		NextMagic.text = next[1].ToString();
		// At or past the last table entry there is no next level: the remaining exp is 0 and the
		// gauge is full. Otherwise, with a floor of 100 and a next threshold of 300, exp 150 shows
		// 150 remaining and a 0.25 gauge.
		if (level >= thresholds.Length)
		{
			NextExp.text = "0";
			ExpGauge.fillAmount = 1f;
		}
		else
		{
			int floor = level == 0 ? 0 : thresholds[level - 1];
			NextExp.text = (thresholds[level] - _exp).ToString();
			ExpGauge.fillAmount = CalculateExpPercentageValue(floor, _exp, thresholds[level]);
		}
	}

	private int GetLevel(int _exp)
	{
		// If the weapon field is null, armor is assumed, so one of SetWeapon or SetArmor must have
		// run first.
		return WeaponData != null ? UnitParameterCalculation.WeaponLevelCalculate(WeaponData.id, _exp) : UnitParameterCalculation.ArmorLevelCalculate(ArmorData.id, _exp);
	}

	/// <summary>
	/// 各レベルに必要な経験値
	/// </summary>
	private int[] GetThresholds()
	{
		List<int> thresholds = new List<int>();
		if (WeaponData != null)
		{
			foreach (var parameter in LocalMasterDataManager.GetWeaponParameter(LocalMasterDataManager.GetWeapon(WeaponData.id).weapon_archetype_id).parameters)
			{
				thresholds.Add(parameter.exp);
			}
		}
		else
		{
			foreach (var parameter in LocalMasterDataManager.GetArmorParameter(LocalMasterDataManager.GetArmor(ArmorData.id).armor_archetype_id).parameters)
			{
				thresholds.Add(parameter.exp);
			}
		}
		return thresholds.ToArray();
	}

	/// <summary>
	/// レベルの物理と魔法（武器は攻撃と魔攻、防具は防御と魔防）
	/// </summary>
	private int[] GetStatus(int _level)
	{
		// A level of 0 or below shows zeros and skips the stat calculation.
		if (_level < 1)
		{
			return new int[] { 0, 0 };
		}
		if (WeaponData != null)
		{
			UnitParameterCalculation.ParameterData param = UnitParameterCalculation.WeaponParameterCalculate(WeaponData.id, _level);
			return new int[] { param.STR, param.MSTR };
		}
		UnitParameterCalculation.ParameterData armorParam = UnitParameterCalculation.ArmorParameterCalculate(ArmorData.id, _level);
		return new int[] { armorParam.DEF, armorParam.MDEF };
	}
}
