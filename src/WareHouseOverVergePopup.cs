/*
 * A popup that shows the warehouse overflow message, centred, in a generic OK dialog. It keeps the
 * callback so OnTapOK can invoke it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WareHouseOverVergePopup: PopUpBase {

	Action EndCallBack;

	[SerializeField] Text MessageTex =null;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show( Action _endCallBack ){
		MessageTex.text = TextManager.GetOutGameTextByLabel("txt_t_WareHouseOverVerge");
		SetCenterPoint();
		EndCallBack = _endCallBack;
		DispGenericDialog_OK(true, PopUpBase.ShowStyle.Scale, _endCallBack );
	}

	public void OnTapOK(){
		// The null check covers a tap that comes before Show has stored a callback.
		if( EndCallBack != null ) EndCallBack();
	}
}
