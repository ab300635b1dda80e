/*
 * Displays a user's paid and free gem totals in a popup. Show opens the base class's Yes/No dialog
 * with a scale animation and then writes paid_gem and free_gem from the given UserGemsReturn into
 * two text fields.
 */
using UnityEngine;
using System.Collections;
using FFOAPI;
using UnityEngine.UI;

public class GemViewPopup : PopUpBase
{
	[SerializeField] Text CompensationGemTotal;
	[SerializeField] Text NoCompensationGemTotal;

	bool isInitialized;
	IEnumerator Start ()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	
	void Update ()
	{
		if(!isInitialized)
		{
			return;
		}
	}

	public void Show(UserGemsReturn _gemsReturn)
	{
		DispGenericDialog_YesNo(true, PopUpBase.ShowStyle.Scale);
		GemsReturn(_gemsReturn);
	}

	public void GemsReturn(UserGemsReturn gemsReturn)
	{
		CompensationGemTotal.text = gemsReturn.paid_gem.ToString();
		NoCompensationGemTotal.text = gemsReturn.free_gem.ToString();
	}

	public void OnTapYes()
	{
		// Hands the tap to the base dialog's Yes handler.
		OnTapGenericDialogYesButton();
	}
}
