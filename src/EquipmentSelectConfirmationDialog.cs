using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Confirmation popup with only an OK button.
/// </summary>
public class EquipmentSelectConfirmationDialog : PopUpBase
{
	private bool isInitialized = false;

	// Use this for initialization
	IEnumerator Start () {
		isInitialized = false;
	
		isInitialized = true;
		yield break;
	}
	
	// Update is called once per frame
	void Update () {
		if (!isInitialized) {
			return;
		}
	}

	public void Show()
	{
		// Shown with a scale animation and no callback, so closing it triggers nothing here.
		DispGenericDialog_OK ( true, ShowStyle.Scale, null );
	}
}
