/*
 * Shows a generic yes/no dialog with a scale animation, passing the caller's callback as its Yes
 * action; Update does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using FFOAPI;

public class MenuLimitOverUnitConfirmationPopup : PopUpBase
{
	private bool isInitialized;

	private IEnumerator Start()
	{
		isInitialized = false;

		isInitialized = true;

		yield break;
	}

	private void Update()
	{
		if (!isInitialized)
		{
			return;
		}

	}

	public void Show(System.Action _YesCallBack)
	{
		DispGenericDialog_YesNo(true, ShowStyle.Scale, _YesCallBack);
	}

}
