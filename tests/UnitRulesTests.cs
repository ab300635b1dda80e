// The rules the unit screens rest on: a unit's parameters from its stat levels, limit-over and
// equipment (UnitParameterCalculation), as the unit list, detail and power-up screens show them.
using System.Linq;
using FFOAPI;
using UnityEngine;
using Xunit;

public class UnitRulesTests : GameTest
{
	[Fact]
	public void ParametersAddStatLevelsLimitOverAndTheWeaponOfItsLevel()
	{
		LoadMasterData();
		// Unit 1001: HP 900 + 20 a level, STR 120 + 4 a level; limit-over point 2 adds 50 per mille,
		// rounded up; weapon 1 reaches level 2 at 100 exp (STR 36).
		var unit = new Unit { id = 1001, lv_hp = 3, lv_str = 2, limitover = 2, weapon = new Weapon { id = 1, exp = 150 } };

		UnitParameterCalculation.ParameterData total = UnitParameterCalculation.CalculateUnitALLParameterByInGame(unit);

		Assert.Equal(960 + 48, total.HP);
		Assert.Equal(128 + 7 + 36, total.STR);
		Assert.Equal(new[] { 1, 1, 2, 3, 3 }, new[] { 0, 99, 100, 300, 5000 }.Select(exp => UnitParameterCalculation.WeaponLevelCalculate(1, exp)));
	}
}
