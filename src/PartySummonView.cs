/*
 * Shows or hides a party's summon name, image and level; a null summon hides all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using NORVIRIX;
using System.Collections.Generic;


public class PartySummonView : MonoBehaviour {
	[SerializeField]
	Text SummonName;
	[SerializeField]
	RawImage Image;
	[SerializeField]
	Text	Level;
	[SerializeField]
	GameObject LevelTextObj;

	public bool SetActive
	{
		set { this.gameObject.SetActive (value); }
	}

	#region Unity lifecycle

	private bool isInitialized;
	IEnumerator Start()
	{
		this.isInitialized = false;
		this.isInitialized = true;
		yield break;
	}

	void Update()
	{
		if( this.isInitialized == false )
			return;

	}

	public void SetSummonInfrmation( FFOAPI.Summon _summon )
	{
		if (_summon != null) {

			Image.gameObject.SetActive (true);
			SummonName.gameObject.SetActive (true);

			SummonName.text = "イフリート";
			// The null check on Level also guards LevelTextObj, so a prefab that sets Level needs
			// LevelTextObj set as well.
			if (Level != null) {
				Level.text = _summon.lv.ToString ();
				Level.gameObject.SetActive (true);
				LevelTextObj.SetActive (true);
			}

		} else {
			Image.gameObject.SetActive (false);
			SummonName.gameObject.SetActive (false);
			if (Level != null) {
				Level.gameObject.SetActive (false);
				LevelTextObj.SetActive (false);
			}
		}
	}

	#endregion
}
