using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shown when gems are too few; choosing Yes opens the gem shop.
/// </summary>
public class MenuItemGemShortagePopup : PopUpBase
{
	/// <summary>初期化済みか.</summary>
	private bool isInitialized = false;

	// Use this for initialization
	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if( !isInitialized )
			return;
	}

	public void Show()
	{
		DispGenericDialog_YesNo( true, ShowStyle.Scale, OnTapYes );
	}

	private void OnTapYes()
	{
        MenuPopupManager.ShowGemShopPopup();
	}
}
