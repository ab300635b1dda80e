/*
 * Forwards this object's collision enter and exit events to UnityEvents assigned in the Inspector.
 */
using UnityEngine;
using System.Collections;

public class PartyUnitIconCollider : MonoBehaviour {

	/// <summary>
	/// A concrete Serializable subclass is needed for Unity to show a generic UnityEvent in the
	/// Inspector.
	/// </summary>
	[System.Serializable]
	public class ColliderTrriger : UnityEngine.Events.UnityEvent<Collision>{
	};
	
	[SerializeField]
	private ColliderTrriger Entry;
	[SerializeField]
	private ColliderTrriger Exit;
	
	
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
	
	public void OnCollisionEnter( Collision _collision )
	{
		if(Entry != null){
			Entry.Invoke(_collision);
		}
	}
	
	public void OnCollisionExit( Collision _collision )
	{
		if(Exit != null){
			Exit.Invoke(_collision);
		}
	}
	
	
}
