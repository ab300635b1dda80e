/*
 * Dialog that shows itself through PopUpBase's OK dialog with a scale animation, passing the
 * caller's callback on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class SendCoopRequestDialog : PopUpBase {

	#region Unity lifecycle

	bool isInitialized;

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

	public void Show( Action _CallBack)
	{
		this.DispGenericDialog_OK (true, ShowStyle.Scale, _CallBack);
	}


	#endregion
}
