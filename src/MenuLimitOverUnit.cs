/*
 * Breaks the limit of the unit in MainMenu.UnitData. The player picks material units in a popup
 * and confirms, then LimitOverCR sends the request, replaces the unit with the one returned and
 * plays the effect through UnitSubMenu.Limitover. The limit-over button is active only while
 * materials are chosen, and the chosen array is reset after each run.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using FFOAPI;

/// <summary>
/// 限界突破：MainMenu.UnitData と同じユニットを素材に選び、確認して突破する（素材一体で1ポイント）
/// 突破の演出は UnitSubMenu の EventLimitOver
/// </summary>
public class MenuLimitOverUnit : MainSubMenuBase
{
	[SerializeField] private MenuUnitHeader UnitHeader;
	[SerializeField] private MenuLimitOverUnitPopup SelectPopup;
	[SerializeField] private MenuLimitOverUnitConfirmationPopup ConfirmationPopup;
	[SerializeField] private CommonButton LimitOverButton;

	/// <summary>
	/// An empty array rather than null, so the Length checks work before anything is selected.
	/// </summary>
	private Unit[] SelectUnits = new Unit[0];

	IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;
		LimitOverButton.IsActive = false;
		isInitialized = true;
		yield break;
	}

	void OnDestroy()
	{
		UnitSubMenu.Bg.HiddenAllBg();
	}

	protected override void Init()
	{
		// The background and the 3D model are set up here, and the status moves to FADE only when
		// SetupPlayer calls back.
		UnitSubMenu.Bg.VisibleBg(UnitSubMenuBg.BG_KIND.LIMITOVER, true);
		UnitHeader.SetUnit(MainMenu.UnitData);
		StartCoroutine(UnitSubMenu.Player.SetupPlayer(MainMenu.UnitData, UnitSubMenu.Player.gameObject, 180f, () => _Status = MENUSTATUS.FADE));
	}

	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		UnitSubMenu.EndUnitSubMenu();
		MenuClose();
	}

	/// <summary>
	/// 素材のユニットを選ぶ
	/// </summary>
	public void OnTapSelectUnit()
	{
		SelectPopup.Show(MainMenu.UnitData, (_units) =>
		{
			SelectUnits = _units;
			LimitOverButton.IsActive = SelectUnits.Length > 0;
		});
	}

	/// <summary>
	/// 突破する：確認してから
	/// </summary>
	public void OnTapLimitOver()
	{
		if (SelectUnits.Length == 0)
		{
			return;
		}
		ConfirmationPopup.Show(() => StartCoroutine(LimitOverCR()));
	}

	private IEnumerator LimitOverCR()
	{
		// The unit as it was before the request is kept so the effect can compare old and new
		// values.
		Unit before = MainMenu.UnitData;
		UnitLimitoverReturn ret = null;
		LoadingAnimetion.Start();
		yield return HttpLitJsonRequest.UnitLimitover(before.user_unit_id, SelectUnits.Select(_u => _u.user_unit_id).ToArray(), (_r) => ret = _r);
		LoadingAnimetion.End();
		MainMenuCommonManager.AceessHeader(ret.header);
		// The response carries a list of units; the one with the same user_unit_id as the target
		// is the updated target, and it replaces the party entry and MainMenu.UnitData.
		Unit after = ret.units.First(_u => _u.user_unit_id == before.user_unit_id);
		MainMenuUtility.UpdatePartyUnit(after);
		MainMenu.UnitData = after;
		// The effect parameters are set before SelectUnits is cleared, because they need the
		// material units and the points gained.
		UnitSubMenu.Limitover.SetUnitParam(before, SelectUnits, ret.add_point);
		SelectUnits = new Unit[0];
		LimitOverButton.IsActive = false;
		yield return UnitSubMenu.Limitover.MainLimitOver(ret);
		// The header switches to the new unit only after the effect coroutine has finished.
		UnitHeader.SetUnit(after);
	}
}
