/*
 * Shows one mail's title in a receive list row; Init copies the Mail title into the Name text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuPresentReceiveItem : MonoBehaviour {
	
	[SerializeField] Text Name;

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

	public void Init(FFOAPI.Mail _mail)
	{
		Name.text = _mail.title; 
	}
}
