/*
 * Shows a plain OK dialog through the PopUpBase helper; MenuPresentPopup opens it after a single
 * mail is opened successfully.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuPresentReceivePopup : PopUpBase {
	
	bool isInitialized;
	IEnumerator Start () {
		isInitialized = false;
		
		isInitialized = true;
		
		yield break;
	}
	
	void Update () {
		if (!isInitialized)
		{
			return;
		}
	}
	
	public void Show()
	{
		DispGenericDialog_OK();
	}
}
