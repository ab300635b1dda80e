using UnityEngine;
using System;
using System.Collections.Generic;
using static AIController;

[System.Serializable]
public class AIMasterData : ScriptableObject
{
	/// <summary>
	/// カードデータ
	/// </summary>
	public List<CardData> CardData;

	/// <summary>
	/// AIデータ
	/// </summary>
	public List<AIDataSlot> AIDataSlot;

	/// <summary>
	/// 絶望状態フラグ
	/// </summary>
	public bool WithAnger = false;

	/// <summary>
	/// 状態異常群
	/// </summary>
	public List<StatusData> StatusData;

	/// <summary>
	/// カードにパーツを追加できるパーツ
	/// </summary>
	[SerializeField]
	public List<CardBREAKOFF> _CardBREAKOFFList;

	/// <summary>
	/// カード追加可能な部位情報をクラスにして返すプロパティ
	/// </summary>
	public List<CardBREAKOFF> CardBREAKOFFList
	{
		// Assigns the serialized list itself, so the asset and the caller share one list.
		set
		{
			_CardBREAKOFFList = value;
		}
		get
		{
			return _CardBREAKOFFList;
		}
	}

	/// <summary>
	/// カード数値が取得できる部位情報クラス
	/// </summary>
	[Serializable]
	public class CardBREAKOFF
	{
		/// <summary>
		/// パーツID
		/// </summary>
		public int partsID;

		/// <summary>
		/// 差し込むカードのID
		/// </summary>
		public int CardID;
	}

	/// <summary>
	/// モーションラベルをIDに置き換えるために使う
	/// </summary>
	/// <param name="_label"></param>
	/// <returns></returns>
	public AIDataSlot Slot(string _label)
	{
		//仮データ
		if (AIDataSlot.Count >= 2)
		{
			// The label is not read. With two or more slots the second is always returned, with
			// one slot the first.
			return AIDataSlot[1];
		}
		else if (AIDataSlot.Count == 1)
		{
			return AIDataSlot[0];
		}
		else
		{
			Debug.LogError("スロットの設定が異常です :");
		}
		// Reached only when the slot list is empty; callers then get null.
		return null;
	}

	/// <summary>
	/// 名前でカードを検索する
	/// </summary>
	/// <param name="_name"></param>
	/// <param name="_slot"></param>
	/// <returns></returns>
	public CardData GetCardByName(string _name, string _slot)
	{
		AIDataSlot dataSlot = Slot(_slot);

		int id = -1;
		// No break, so when several cards share a name the last match wins.
		foreach (SetCard data in dataSlot.SetCard)
		{
			if (data.CardName == _name)
			{
				id = data.CardID;
			}
		}
		if (id == -1)
		{
			Debug.LogWarning("存在しないカードを検索しています :" + _name);
			// An unknown name falls back to index 1, so CardData needs at least two entries for
			// this fallback.
			id = 1;
		}
		// CardID is used directly as a list index, not searched for by value.
		return CardData[id];
	}
}
