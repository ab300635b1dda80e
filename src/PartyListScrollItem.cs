/*
 * Represents one party row in the party edit list. The row has three unit slot views (Units) and a
 * row of larger icons (UnitIconView), backed by two parallel id lists: the saved ids and the
 * edited ids, each padded with 0 up to three entries. Create instantiates the prefab, and Init
 * fills both lists and both views from the party data. RemoveUnit applies a drop or a removal
 * under the MenuPartyList mask flags, updates the edited list, closes gaps, redraws both views and
 * asks MenuModelManager to reload the models. PartyEditSuccess commits the edited ids,
 * PartyEditCancel restores the saved ones, and IsChange compares the two lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PartyListScrollItem : MonoBehaviour
{
	[SerializeField]
	private PartyItemUnitView[] Units;

	[SerializeField]
	private FryTextView NotReleaseLeaderText;

	[SerializeField]
	private PartyUnitIconView UnitIconView;

	private System.Action<FFOAPI.Unit,int> UnitTapCallBack;

	private System.Action<FFOAPI.Unit,int> UnitLongPressCallBack;

	/// <summary>
	/// Holds the party's user unit ids as last saved, in slot order, with 0 for an empty slot; Init
	/// fills it to three entries.
	/// </summary>
	private List<int> _OriginalUserUnitIdList = new List<int>();
	public List<int> GetOriginalUserUnitIdList{
		get{ return _OriginalUserUnitIdList; }
		set{ _OriginalUserUnitIdList = value; }
	}
	private List<int> _EditUserUnitIdList = new List<int>();
	public List<int> GetEditUserUnitIdList{
		get{ return _EditUserUnitIdList; }
		set{ _EditUserUnitIdList = value; }
	}
	
	private FFOAPI.Party _PartyData;
	public FFOAPI.Party GetPartyData{
		get{ return _PartyData; }
		set{ _PartyData = value; }
	}
	
	private int _PartyNumber;
	public int GetPartyNumber{
		get{ return _PartyNumber; }
	}
	
	private bool _IsChange;
	/// <summary>
	/// Recomputed on every read by comparing the two lists position by position, so a value given
	/// to the setter only lasts until the next read. For example, saved [5,7,0] and edited [7,5,0]
	/// read as changed.
	/// </summary>
	public bool IsChange{
		get{
			int index = 0;
			_IsChange = false;
			foreach( var item in _OriginalUserUnitIdList){
				if(_EditUserUnitIdList[index] != item){
					_IsChange = true;
				}
				index++;
			}
			
			return _IsChange;
		}
		set{ _IsChange = value; }
	}
	private bool isInitialized = false;

	private IEnumerator Start ()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	
	private void Update ()
	{
		if (!isInitialized)
			return;
	}
	
	void OnDisable(){
		NotReleaseLeaderText.Reset();
	}

	/// <summary>
	/// Returns the last slot view whose unit has this user unit id, or null when no slot holds it.
	/// </summary>
	public PartyItemUnitView GetUnitView(int user_unit_id ){
		PartyItemUnitView data = null;
		foreach(var item in Units){
			if(item.GetUntiData == null){continue;}
			if(item.GetUntiData.user_unit_id == user_unit_id){
				data =item;
			}
		}
		return data;
	}

	public void PartyShowLevel(bool _isShow){

		foreach(var item in Units){
			item.ShowLevel = _isShow;
		}

	}


	/// <summary>
	/// The object is activated only after Init has parented it and filled its data.
	/// </summary>
	public static PartyListScrollItem Create(Transform _parent,GameObject _prefab,FFOAPI.Party _party,int _partyNumber,System.Action<FFOAPI.Unit,int> _longPressCbk,System.Action<FFOAPI.Unit,int> _cbk )
	{
		var go = Instantiate(_prefab, Vector3.zero, Quaternion.identity) as GameObject;
		var item = go.GetComponent<PartyListScrollItem >();
		item.Init(_parent,_party,_partyNumber,_longPressCbk,_cbk);
		go.SetActive(true);
		
		return item;
	}
	
	private void Init (Transform _parent,FFOAPI.Party _party,int _partyNumber,	System.Action<FFOAPI.Unit,int> _longPressCbk,System.Action<FFOAPI.Unit,int> _cbk) {

		// Passing false keeps the prefab's local layout rather than its world position under the
		// new parent.
		transform.SetParent (_parent,false);
		UnitTapCallBack = _cbk;
		UnitLongPressCallBack = _longPressCbk;
		_PartyData = _party;

		int count =0;
		// Null entries are skipped, so units are packed to the front; for example, party units
		// [A,null,B] give ids [A,B,0].
		foreach(var item in _party.units){
			if (item != null) {
				_OriginalUserUnitIdList.Add(item.user_unit_id);
				_EditUserUnitIdList.Add(item.user_unit_id);
				count++;
			}
		}

		for(;count<3;count++){
			_OriginalUserUnitIdList.Add(0);
			_EditUserUnitIdList.Add(0);
		}

		_PartyNumber = _partyNumber;
		InitUnitIcon(_party.units);
		UnitIconView.SetParty(_party.units,OnTapPartyUnitIcon,OnTapPartyUnitLongIcon);

	}

	private void InitUnitIcon(FFOAPI.Unit[]	_unitList)
	{
		int count = 0;
		foreach(var item in _unitList){
			if(item != null){
				Units[count].SetUnit(item,count,OnTapUnit);
				Units[count].SetRemoveUnitCallBack(RemoveUnit);
				Units[count].SetLongPressCallBack(OnTapLongPress);
				count++;
			}
		}
		
		for(;count<3;count++)
		{
			Units[count].SetUnit(null,count,OnTapUnit);
			Units[count].SetRemoveUnitCallBack(RemoveUnit);
			Units[count].SetLongPressCallBack(OnTapLongPress);
		}
	}
	
	public void UpDateUnitIconFavo( int _user_unit_id , bool _isFavo)
	{
		// Nothing happens when the unit has no icon in the icon row.
		var icon = UnitIconView.GetUnitInfo(_user_unit_id);
		if(icon != null){
			icon.UnitIcon.IsFavorite = _isFavo;
		}
	}
	
	public void PartyEditCancel()
	{
		int count = 0;
		foreach(int item in _OriginalUserUnitIdList){
			// Each edited id is reset to the saved one before the slot is redrawn from it.
			_EditUserUnitIdList[count] = item;
			// The lambda reads _EditUserUnitIdList[count] when Find runs, which is before count is
			// incremented, so it matches this slot's id. It yields null when no listed unit has
			// that id.
			Units[count].SetUnit(PartyEditUnitListManager.GetUnitDataList.Find((FFOAPI.Unit _r)=>{ return _r.user_unit_id == _EditUserUnitIdList[count]; }));
			count ++;
		}
		_IsChange = false;

	}
	
	/// <summary>
	/// Only the saved list is updated; the slot views already show the edited units.
	/// </summary>
	public void PartyEditSuccess()
	{
		int count = 0;
		foreach(int item in _EditUserUnitIdList){
			_OriginalUserUnitIdList[count] = item;
			count ++;
		}
		_IsChange = false;
	}

	
	public void OnTapUnit(FFOAPI.Unit unit,int _number)
	{
		if( UnitTapCallBack != null){
			UnitTapCallBack(unit,_number);
		}
	}

	public void OnTapLongPress(FFOAPI.Unit _unit,int _number)
	{
		if( UnitLongPressCallBack != null){
			UnitLongPressCallBack(_unit,_number);
		}
	}

	/// <summary>
	/// Maps an icon in the icon row back to its slot number through the PartyNumber stored on its
	/// position.
	/// </summary>
	private void OnTapPartyUnitLongIcon(FFOAPI.Unit _unit)
	{
		var unitInfo = UnitIconView.GetUnitInfo(_unit.user_unit_id);
		if(unitInfo.UnitIcon == null)
		{
		    return;
		}

		if( UnitLongPressCallBack != null){
			UnitLongPressCallBack(_unit,unitInfo.PartyNumber);
		}
	}
	
	private void OnTapPartyUnitIcon(FFOAPI.Unit _unit)
	{
		var unitInfo = UnitIconView.GetUnitInfo(_unit.user_unit_id);
		if(unitInfo.UnitIcon == null)
		{
			return;
		}

		if( UnitTapCallBack != null){
			UnitTapCallBack(_unit,unitInfo.PartyNumber);
		}
	}
	
	/// <summary>
	/// A null _unit means clearing the slot. _isParty true means _unit already sits in this party
	/// and is being moved onto slot _partyUnitNumber; otherwise it comes from the unit list.
	/// </summary>
	public void RemoveUnit (FFOAPI.Unit _unit,bool _isParty, int _partyUnitNumber  )
	{
		// Each active mask blocks one kind of action: clearing, moving within the party, placing a
		// list unit over an occupied slot, or placing any list unit.
		if(MenuPartyList.IsMaskRemove){
			if(_unit == null){return;}
		}

		if(MenuPartyList.IsMaskChange){
			if(_isParty){return;}
		}

		if(MenuPartyList.IsMaskOverride){
			if(_unit != null && !_isParty  &&  Units[_partyUnitNumber].GetUntiData != null ){return;}
		}

		if(MenuPartyList.IsMaskAdd){
			if(_unit != null && !_isParty ){return;}
		}

		// IsUnitChange serves as a busy flag. It is set here and cleared on each early return
		// below or in the model reload callback, so further edits are refused until the reload
		// finishes.
		if(MenuPartyList.IsUnitChange){return;}

		MenuPartyList.IsUnitChange = true;
		int count  = 0;
		foreach(var item in Units){
			if(item.GetUntiData != null){ count++;}
		}

		// Clearing the only remaining unit is refused and a message is shown instead.
		if(count == 1 && _unit == null)
		{
			NotReleaseLeaderText.SetActive("リーダーをはずすことはできません。");
			MenuPartyList.IsUnitChange = false;
			return;
		}

		_IsChange = true;

		// A move swaps the two slots. For example, with [A,B,C] and C dropped on slot 0, searchId
		// becomes 2 and the edited ids become [C,B,A].
		if( _isParty){
			if(Units[_partyUnitNumber].GetUntiData == null){
				MenuPartyList.IsUnitChange = false;
				return;
			}
			int searchId = 0;
			foreach(var item in Units){
				if(item.GetUntiData.user_unit_id == _unit.user_unit_id){break;}
				searchId++;
			}
			_EditUserUnitIdList[_partyUnitNumber] = _unit.user_unit_id;
			_EditUserUnitIdList[searchId] = Units[_partyUnitNumber].GetUntiData.user_unit_id;
			
			Units[_partyUnitNumber].SetUnit(PartyEditUnitListManager.GetUnitDataList.Find((FFOAPI.Unit _r)=>{ return _r.user_unit_id == _EditUserUnitIdList[_partyUnitNumber]; }));
			Units[searchId].SetUnit(PartyEditUnitListManager.GetUnitDataList.Find((FFOAPI.Unit _r)=>{ return _r.user_unit_id == _EditUserUnitIdList[searchId]; }));
		}else{

			if(_unit != null)
			{
				// Duplicates are checked by the master id rather than the user unit id, so two
				// copies of the same unit are rejected; the slot being replaced is exempt.
				int count2 = 0;
				foreach (int user_unit_id in _EditUserUnitIdList) {
					var target = PartyEditUnitListManager.GetUnitDataList.Find((FFOAPI.Unit _r) => {
						return _r.user_unit_id == user_unit_id;
					});
					if(_partyUnitNumber != count2 && target != null && target.id == _unit.id){
						NotReleaseLeaderText.SetActive("同じユニットを2人以上いれられません。");
						MenuPartyList.IsUnitChange = false;
						return;
					}
					count2     ++;
				}
			}


			if( _unit != null)
			{
				_EditUserUnitIdList[_partyUnitNumber ] = _unit.user_unit_id;
			}else{
				_EditUserUnitIdList[_partyUnitNumber ] = 0;
			}
			Units[_partyUnitNumber].SetUnit(_unit);
		}
		
		// Pulls a unit forward into an empty slot in one pass. For example, [0,B,C] becomes
		// [B,0,C] at i=0 and then [B,C,0] at i=1.
		for(int i=0;i<_EditUserUnitIdList.Count-1;i++)
		{
			if(_EditUserUnitIdList[i] == 0 )
			{
				_EditUserUnitIdList[i] = _EditUserUnitIdList[i+1];
				Units[i].SetUnit(PartyEditUnitListManager.GetUnitDataList.Find((FFOAPI.Unit _r)=>{ return _r.user_unit_id == _EditUserUnitIdList[i]; }));
				
				_EditUserUnitIdList[i+1] = 0;
				Units[i+1].SetUnit(null);
			}
		}

		// Rebuilds the icon row from the slot views after the edit.
		UnitIconView.SetParty(Units,OnTapPartyUnitIcon,OnTapPartyUnitLongIcon);

		List<FFOAPI.Unit> units = new List<FFOAPI.Unit>();

		foreach( var item in Units ){
			if( item.GetUntiData != null ){
				units.Add(item.GetUntiData);
			}
		}

		// The callback clears the busy flag only once the models have reloaded, and then places
		// them in edit positions.
		MenuModelManager.ReLoadUnits(_PartyNumber,units.ToArray (),delegate {
			MenuPartyList.IsUnitChange = false;
			MainMenuCommonManager.ModelView.SetUnitPosition(GetPartyNumber,MenuPartyModelView.UnitPosEdit);
		});

		PartyEditUnitListManager.SetPartyIconNotTouch(_EditUserUnitIdList);
	}
	
	
	
	
	/// <summary>
	/// Manages the icon row: three positions, each holding the icon created for it and the slot
	/// number that icon stands for.
	/// </summary>
	[System.Serializable]
	public class PartyUnitIconView
	{
		[System.Serializable]
		public class  IconPosition
		{
			public Transform Pos;
			private CommonMenuUnit  _UnitIcon;
			public  CommonMenuUnit UnitIcon
			{
				get{ return _UnitIcon; }
				set{ _UnitIcon = value; }
			}
			
			private int _PartyNumber;
			public int PartyNumber
			{
				get{ return _PartyNumber;}
				set{_PartyNumber = value; }
			}
		}

		[SerializeField]
		private IconPosition[]	IconPos;
		
		
		/// <summary>
		/// Returns the last position whose icon shows this user unit id, or null.
		/// </summary>
		public IconPosition GetUnitInfo(int _user_unit_id)
		{
			IconPosition data = null;
			foreach(var item in IconPos){
				if(item.UnitIcon == null){continue;}
				if(item.UnitIcon.UnitData.user_unit_id == _user_unit_id){
					data = item;
				}
			}
			return data;
		}



		/// <summary>
		/// Skips null units and packs icons to the front. An icon is recreated only when its
		/// position shows a different unit, and icons left in trailing positions are destroyed.
		/// </summary>
		public void SetParty(FFOAPI.Unit[]	_units , System.Action<FFOAPI.Unit> _OnTapIconCBK, System.Action<FFOAPI.Unit> _OnLongTapIconCBK)
		{
			
			int count  =0;
			{
				
				foreach(var item in _units)
				{
					if(item == null){continue;}
					var target = IconPos[count];
					
					CommonMenuUnit  icon = null;
					
					if(target.UnitIcon != null)
					{
						if(target.UnitIcon.UnitData.user_unit_id != item.user_unit_id)
						{
							icon =CommonMenuUnit.Create(target.Pos,item, _OnTapIconCBK,CommonMenuBase.IconSize.Medium);
							icon.SetOnTapLongPressCallBack( _OnLongTapIconCBK);
							icon.ShowFavorite = true;
							Destroy(target.UnitIcon.gameObject);
							target.UnitIcon  = icon;
							target.PartyNumber = count;
						}
					}else{
						
						icon =CommonMenuUnit.Create(target.Pos,item, _OnTapIconCBK,CommonMenuBase.IconSize.Medium);
						icon.SetOnTapLongPressCallBack( _OnLongTapIconCBK);
						icon.ShowFavorite = true;
						target.UnitIcon  = icon;
						target.PartyNumber = count;
					}
					
					count ++;
				}
			}
			
			for(;count<3;count++){
				
				var target = IconPos[count];
				if(target.UnitIcon != null)
				{
					Destroy(target.UnitIcon.gameObject);
					target.PartyNumber = count;
				}
			}
		}
		/// <summary>
		/// Walks the slot views in order; at the first empty slot it destroys that position's icon
		/// and returns, leaving later positions as they are.
		/// </summary>
		public void SetParty(PartyItemUnitView[]	_units , System.Action<FFOAPI.Unit> _OnTapIconCBK, System.Action<FFOAPI.Unit> _OnLongTapIconCBK)
		{
			
			int count  =0;
			
			foreach(var item in _units)
			{
				var target = IconPos[count];
				if(item.GetUntiData == null){
					if(target.UnitIcon != null)
					{
						Destroy(target.UnitIcon.gameObject);
						target.PartyNumber = count;
					}
					return;
				}

				CommonMenuUnit  icon = null;

				if(target.UnitIcon != null)
				{
					if(target.UnitIcon.UnitData.user_unit_id != item.GetUntiData.user_unit_id)
					{
						icon =CommonMenuUnit.Create(target.Pos,item.GetUntiData, _OnTapIconCBK,CommonMenuBase.IconSize.Medium);
						icon.SetOnTapLongPressCallBack( _OnLongTapIconCBK);
						icon.ShowFavorite = true;
						Destroy(target.UnitIcon.gameObject);
						target.UnitIcon  = icon;
						target.PartyNumber = count;
					}
				}else{
					icon =CommonMenuUnit.Create(target.Pos,item.GetUntiData, _OnTapIconCBK,CommonMenuBase.IconSize.Medium);
					icon.SetOnTapLongPressCallBack( _OnLongTapIconCBK);
					icon.ShowFavorite = true;
					target.UnitIcon  = icon;
					target.PartyNumber = count;
				}				
				count ++;
			}


			return;
			
		}
	}
}
