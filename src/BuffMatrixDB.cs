/*
 * Three tables of pattern-ID pairs, each entry mapping one FromPatternID to the ToPatternIDs
 * listed in its rows; lists start empty rather than null, so an unfilled asset reads as having no
 * pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BuffMatrixDB : ScriptableObject
{
	[Serializable]
	public class BuffMatrixData
	{
		public int FromPatternID;
		public List<BuffMatrixRowData> rowDataList = new List<BuffMatrixRowData>();
	}

	[Serializable]
	public class BuffMatrixRowData
	{
		public int ToPatternID;
	}

	/// <summary>上書き用</summary>
	public List<BuffMatrixData> OverwriteData = new List<BuffMatrixData>();

	/// <summary>打ち消し用</summary>
	public List<BuffMatrixData> NegationData = new List<BuffMatrixData>();

	/// <summary>特別に個別更新</summary>
	public List<BuffMatrixData> UpdatableData = new List<BuffMatrixData>();
}
