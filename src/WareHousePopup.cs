/*
 * Shows the text under the txt_t_SendWareHouse label in an OK dialog, keeping the end callback so
 * that OnTapOK can run it when one is set.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class WareHousePopup : PopUpBase
{
	private Action EndCallBack;

	[SerializeField]
	private Text MessageTex;

	private void Start ()
	{

		
	}
	
	private void Update ()
	{

	}


	public void Show(Action _endCallBack)
	{
		MessageTex.text = TextManager.GetOutGameTextByLabel("txt_t_SendWareHouse");
		PopUpBase.SetCenterPoint();

		EndCallBack = _endCallBack;
		DispGenericDialog_OK(true,PopUpBase.ShowStyle.Scale,_endCallBack);
	}

	public void OnTapOK()
	{
		if(EndCallBack != null)EndCallBack();
	}
}
