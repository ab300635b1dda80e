/*
 * Lets the player pick one unit from other copies of the main menu's current unit. Show clears old
 * icons and requests the unit list; when the list arrives, matching units are built into the
 * scroll view and a yes/no dialog opens. Units in a party or marked favorite appear disabled, and
 * the Yes action hands the selection to the callback given to Show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using FFOAPI;

public class MenuLimitOverUnitPopup : PopUpBase
{

	[SerializeField]
	private UnityEngine.UI.ScrollRect ScrollRect;
	[SerializeField]
	private SortList SortList;
	private List<CommonMenuUnit> UnitList = new List<CommonMenuUnit>();

	private Action<Unit[]> CallBack;
	private List<Unit> SelectUnitList = new List<Unit>();

	private bool isInitialized;

	private IEnumerator Start()
	{
		isInitialized = false;

		isInitialized = true;

		yield break;
	}

	private void Update()
	{
		if (!isInitialized)
		{
			return;
		}

	}

	public void Show(Unit _baseUnit, System.Action<Unit []> _callBack)
	{

		// Scrolling stays off until DialogShow turns it back on.
		this.ScrollRect.enabled = false;
		SelectUnitList.Clear();
		foreach (var item in UnitList)
		{
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
		}
		UnitList.Clear();
		UnitListAPI();

		this.CallBack = _callBack;
	}

	private void UnitListAPI()
	{
		LoadingAnimetion.Start(string.Empty);

		HttpLitJsonRequest.UnitList(
			(_ret) =>
			{
				LoadingAnimetion.End();
				this.CreateUnitList(_ret.units);

				// The dialog opens only after the icons are built, with OnTapYes as the Yes
				// action.
				DispGenericDialog_YesNo(true, ShowStyle.Scale, OnTapYes);
			}
		);
	}

	private void CreateUnitList(Unit [] _unitList)
	{
		foreach (var item in UnitList)
		{
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
		}
		UnitList.Clear();

		foreach (var item in _unitList)
		{
			var unit = this.CreateUnit(item);
			if (unit != null)
			{
				UnitList.Add(unit);
			}
		}

		UpdateSort();
	}

	private void UpdateSort()
	{
		this.SortList.UpdateScrollSize();
		this.SortList.Reposition();
	}

	/// <summary>
	/// Returns null to skip a unit: it needs the same id as MainMenu.UnitData but a different
	/// user_unit_id. For example, with current id 5 and user id 100, an entry 5/101 is shown, while
	/// 5/100 and 6/101 are skipped.
	/// </summary>
	private CommonMenuUnit CreateUnit(Unit _unit)
	{
		bool isSameClass = (_unit.id == MainMenu.UnitData.id);
		if (!isSameClass)
		{
			return null;
		}

		bool isSameUnit = (_unit.user_unit_id == MainMenu.UnitData.user_unit_id);
		if (isSameUnit)
		{
			return null;
		}

		var com = CommonMenuUnit.Create(ScrollRect.content, _unit, OnTapUnit, CommonMenuBase.IconSize.Medium);
		com.ShowFavorite = true;
		com.ShowSortResult = true;
		com.ShowLimitOverIcon = true;

		com.TypeIcon.enabled = false;

		//パーティに入っているかのチェック
		foreach (var party in MainMenu.Partys)
		{
			foreach (var punit in party.units)
			{
				if (punit.user_unit_id == _unit.user_unit_id)
				{
					//パーティに入っている
					com.IsParty = true;
					break;
				}
			}

			if (com.IsParty)
			{
				break;
			}
		}


		// Party members and favorites stay listed but cannot be chosen.
		com.IsEnable = !(com.IsParty || com.IsFavorite);

		return com;
	}

	protected override void DialogShow()
	{
		OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.LimitOverSelect);
		this.ScrollRect.enabled = true;
	}


	private void OnTapUnit(Unit _unit)
	{
		var com = UnitList.Find((ret) => { return (ret.UnitData.user_unit_id == _unit.user_unit_id); });
		// Toggles the tapped icon; a new selection clears every other icon, so at most one unit is
		// selected.
		com.IsSelect = !com.IsSelect;

		if (com.IsSelect)
		{
			//回りはFalseに
			foreach (var ret in UnitList)
			{
				if (com != ret)
				{
					ret.IsSelect = false;
				}
			}

			this.SelectUnitList.Clear();
			SelectUnitList.Add(com.UnitData);
		}
		else
		{
			this.SelectUnitList.Remove(com.UnitData);
		}
	}


	private void OnTapYes()
	{

		if (CallBack != null)
		{
			// The array holds zero or one unit, so with nothing selected the callback gets an
			// empty array.
			var array = new Unit[this.SelectUnitList.Count];
			int i = 0;
			foreach (var ret in SelectUnitList)
			{
				array[i] = ret;
				i++;
			}

			CallBack(array);
		}
	}

}
