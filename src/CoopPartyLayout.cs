/*
 * Fills a row of party unit views from a Party and passes tap sound and level display settings on
 * to every view. SetPartyInformation gives each unit, with its slot index and the tap callback, to
 * the matching view, then hides the views left over up to the third slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using FFOAPI;

/// <summary>
/// コーオプパーティのレイアウト
/// </summary>
public class CoopPartyLayout : MonoBehaviour {
    [SerializeField] PartyItemUnitView[] PartyUnits;
	/// <summary>
	/// Defaults to true. The setter pushes each new value to every view in PartyUnits, so the views
	/// only follow changes made through IsTapSound.
	/// </summary>
	bool _IsTapSound = true;

	bool isInitialized = false;
	// Use this for initialization
	IEnumerator Start()
	{
		isInitialized = false;
		
		isInitialized = true;
		yield break;
	}

	#region プロパティ
	public bool SetActive
	{
		set
		{
			gameObject.SetActive(value);
		}
	}

	public bool IsTapSound
	{
		get
		{ 
			return _IsTapSound;
		}
		set
		{ 
			_IsTapSound = value;
			foreach(var party_unit in PartyUnits)
				party_unit.IsTapButtonSound = _IsTapSound;
		}
	}
	#endregion

	// Update is called once per frame
	void Update()
	{
		if (!isInitialized)
			return;
	}

	/// <summary>
	/// パーティー情報を元に作成
	/// </summary>
	public void SetPartyInformation(Party _party,System.Action<Unit,int> _unitTapCallBack)
	{
		SetParty (_party,_unitTapCallBack);
	}

	/// <summary>
	/// パーティー情報セット
	/// </summary>
	void SetParty(Party _party,System.Action<Unit,int> _unitTapCallBack)
	{
		int i = 0;
		foreach(var unit in _party.units)
		{
			PartyUnits[i].SetUnit(unit,i,_unitTapCallBack);
			i++;
		}

		// i carries over from the unit loop, so only the slots after the last filled one are
		// hidden. For example, two units fill slots 0 and 1 and hide slot 2.
		for(;i < 3;i++)
			PartyUnits[i].IsActive = false;
	}

	public void ShowLevel(bool _isShow)
	{
		foreach(var party_unit in PartyUnits)
			party_unit.ShowLevel = _isShow;
	}

}
