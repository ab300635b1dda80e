/*
 * Shows an error popup that scales in with the given text. Start and Update only set and check an
 * initialization flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MenuErrorPopup : PopUpBase
{
	[SerializeField] private Text Text;

	//初期化
	private bool isInitialized;
	private IEnumerator Start()
	{
		isInitialized = false;
		
		// 後始末
		isInitialized = true;
		
		yield break;
	}
	
	
	/*============================================================================*/
	//    更新
	/*============================================================================*/
	private void Update()
	{
		if(!isInitialized)
			return;
	}
	
	public void Show(string _text, Action _CallBack)
	{
		Text.text = _text;
		// The callback is passed to the dialog routine along with the scale style.
		DispGenericDialog_Close(true, ShowStyle.Scale, _CallBack);
	}
}
