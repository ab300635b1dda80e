/*
 * Steps through a fixed list of child panels: Show activates the first and keeps a callback, each
 * OnTapNext hides the current panel and activates the next, and after the last one the callback
 * runs once and the whole object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class MenuTutorialView : MonoBehaviour
{
	[SerializeField]
	private GameObject[] Views;

	private int ViewNo;
	private Action EndCallBack;
	#region 初期化
	// Use this for initialization
	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	private bool isInitialized;
	#endregion

	private void Update()
	{
		if(!isInitialized)	return;
	}
	
	public bool Show(Action _endCallBack = null)
	{
		// An empty Views array returns false without activating anything.
		if(ViewNo < Views.Length)
		{
			this.EndCallBack = _endCallBack;
			ViewNo = 0;
			Views[ViewNo].SetActive(true);
			return true;
		}
		return false;
	}

	public void OnTapNext()
	{
		Views[ViewNo].SetActive(false);
		this.ViewNo++;
		if(ViewNo < Views.Length)
		{
			Views[ViewNo].SetActive(true);
		}
		else
		{
			if(EndCallBack != null)
			{
				EndCallBack();
			}
			EndCallBack = null;
			Destroy(gameObject);
		}

	}
}
