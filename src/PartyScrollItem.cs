/*
 * One party card. Init packs the party's non-null units into the first view slots, empties the
 * remaining slots and passes each slot index with the tap callback; the two toggles apply to every
 * slot.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// クエスト準備のパーティ一枚：三人のユニット（空きの枠も）とパーティの番号
/// </summary>
public class PartyScrollItem : MonoBehaviour
{
	[SerializeField]
	private PartyItemUnitView[] Units;

	private FFOAPI.Party _PartyData;
	public FFOAPI.Party GetPartyData
	{
		get { return _PartyData; }
	}

	private int _PartyNumber;
	public int GetPartyNumber
	{
		get { return _PartyNumber; }
	}

	/// <summary>
	/// パーティを枠に入れる（空のユニットは詰める）。ユニットのタップで _tapCallBack
	/// </summary>
	public void Init(Transform _parent, int _partyNumber, FFOAPI.Party _party, System.Action<FFOAPI.Unit, int> _tapCallBack)
	{
		transform.SetParent(_parent, false);
		_PartyNumber = _partyNumber;
		_PartyData = _party;

		int count = 0;
		// Example: units [A, null, B] with three slots put A in slot 0 and B in slot 1 and leave
		// slot 2 empty; units beyond the slot count are skipped.
		foreach (var unit in _party.units)
		{
			if (unit != null && count < Units.Length)
			{
				Units[count].SetUnit(unit, count, _tapCallBack);
				count++;
			}
		}
		for (; count < Units.Length; count++)
		{
			Units[count].SetUnit(null, count, _tapCallBack);
		}
	}

	public void IsTapSound(bool _isSound)
	{
		foreach (var unit in Units)
		{
			unit.IsTapButtonSound = _isSound;
		}
	}

	public void PartyShowLevel(bool _isShow)
	{
		foreach (var unit in Units)
		{
			unit.ShowLevel = _isShow;
		}
	}

	public void DestroyItem()
	{
		Destroy(gameObject);
	}
}
