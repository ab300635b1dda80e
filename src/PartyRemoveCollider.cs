/*
 * Acts as a drop zone for taking a unit out of the current party. While a party unit's dragged
 * icon touches this collider, it registers a release callback on that SelectUnitView. Releasing
 * the icon here clears the unit's slot through RemoveUnit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PartyRemoveCollider : MonoBehaviour {

	[SerializeField]
	private MenuPartyList PartyListManager;
	
	/// <summary>
	/// Records whether a party icon is currently inside the zone, so a release only counts while it
	/// overlaps.
	/// </summary>
	private bool IsEntry = false;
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

	private void OnCollisionEnter( Collision _collision )
	{
		// The colliding object is expected to be a child of the SelectUnitView, so the view is
		// looked up on its parent.
		var icon = _collision.transform.parent.GetComponent<SelectUnitView>();
		if( icon != null && icon.IsParty )
		{
			icon.SetReleaseTouchCallBack(ReleaseTouch);
			IsEntry = true;
		}
	}

	private void OnCollisionExit( Collision _collision )
	{
		var icon = _collision.transform.parent.GetComponent<SelectUnitView>();
		if( icon != null  && icon.IsParty)
		{
			icon.RemoveReleaseTouchCallBack(ReleaseTouch);
			IsEntry = false;
		}
	}


	private void  ReleaseTouch(bool _isParty, FFOAPI.Unit _unitData ){

		if(_unitData == null){ return; }

		if( IsEntry )
		{
			// Finds the slot that holds the dragged unit, then clears that slot by passing a null
			// unit.
			int _number = PartyListManager.GetCurrentPartyListItem.GetUnitView(_unitData.user_unit_id).GetPartyUnitNumber;

			PartyListManager.GetCurrentPartyListItem.RemoveUnit(null,false,_number);
		}
	}

}
