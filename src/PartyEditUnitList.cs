/*
 * Arranges unit icons for a party edit list in a grid of up to three lines of five. Init creates
 * icons for an inclusive index range of a unit array, while Reposition moves icons that already
 * exist into this transform at the same grid positions. Both fill the shared UnitList, which
 * GetUnit reads by grid order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// パーティ編集ユニットリスト表示クラス
/// </summary>
public class PartyEditUnitList : MonoBehaviour
{
	[SerializeField]
	private int Width = 96;
	[SerializeField]
	private int Height = 96;
	[SerializeField]
	private int StartPosX;
	[SerializeField]
	private int StartPosY;
	[SerializeField]
	private int WidthSpace;
	[SerializeField]
	private int HeightSpace;

	/// <summary>
	/// The inner loop places ROW_NUMBER icons per line and the outer loop makes COLUMN_NUMBER
	/// lines, so one list holds at most 15 icons.
	/// </summary>
	private const int ROW_NUMBER = 5;
	private const int COLUMN_NUMBER = 3;

	private bool isInitialized;

	/// <summary>CommonMenuUnit管理リスト</summary>
	private List<CommonMenuUnit> UnitList = new List<CommonMenuUnit>();


	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;

		yield break;
	}

	void Update()
	{
		if (!isInitialized)
		{
			return;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public List<CommonMenuUnit> Init(FFOAPI.Unit[] _units, int _startIndex, int _endIndex, Action<FFOAPI.Unit> _tapCallBack, Action<FFOAPI.Unit> _pressCallBack)
	{
		Vector2 Pos = new Vector2(StartPosX, StartPosY);
		int Index = _startIndex;

		for (int i = 0; i < COLUMN_NUMBER; i++)
		{
			for (int ii = 0; ii < ROW_NUMBER; ii++)
			{
				if (Index  > _endIndex)
				{
					return UnitList;
				}

				if (i == 0 && ii == 0)
				{
					Pos.Set((Width * ii) + StartPosX, (-Height * i) + StartPosY);
				}
				else if (i == 0)
				{
					Pos.Set((Width + WidthSpace) * ii + StartPosX, -Height * i + StartPosY);
				}
				else
				{
					Pos.Set((Width + WidthSpace) * ii + StartPosX, (-Height + HeightSpace) * i + StartPosY);
				}

				var script = CommonMenuUnit.Create(transform, Pos, _units[Index], _tapCallBack, CommonMenuBase.IconSize.Medium);
				script.SetOnTapLongPressCallBack(_pressCallBack);
				script.ShowSortResult = true;
				script.ShowFavorite = true;
				UnitList.Add(script);
				Index++;
			}
		}

		return UnitList;
	}

	/// <summary>
	/// Clears UnitList so it holds only the reparented icons. The anchored position is set first
	/// and SetParent keeps local values, so the icon lands at that grid spot.
	/// </summary>
	public void Reposition(List<CommonMenuUnit> _IconList, int _startIndex, int _endIndex)
	{
		Vector2 Pos = new Vector2(StartPosX, StartPosY);
		UnitList.Clear();
		int Index = _startIndex;
		for (int i = 0; i < COLUMN_NUMBER; i++)
		{
			for (int ii = 0; ii < ROW_NUMBER; ii++)
			{
				if (Index > _endIndex)
				{
					return;
				}

				if (i == 0 && ii == 0)
				{
					Pos.Set((Width * ii) + StartPosX, (-Height * i) + StartPosY);
				}
				else if (i == 0)
				{
					Pos.Set((Width + WidthSpace) * ii + StartPosX, -Height * i + StartPosY);
				}
				else
				{
					Pos.Set((Width + WidthSpace) * ii + StartPosX, (-Height + HeightSpace) * i + StartPosY);
				}

				var childrenSet = _IconList[Index].GetComponent<RectTransform>();
				childrenSet.anchoredPosition = Pos;
				childrenSet.SetParent(transform, false);
				UnitList.Add(_IconList[Index]);
				Index++;
			}
		}
	}

	/// <summary>
	/// An index past the end returns null.
	/// </summary>
	public CommonMenuUnit GetUnit(int _index)
	{
		if (_index < UnitList.Count)
		{
			return UnitList[_index];
		}

		return null;
	}

	void OnTapUnitIcon(FFOAPI.Unit _unit)
	{

	}
}
