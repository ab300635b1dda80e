/*
 * Timed popup. Show starts a countdown of _time seconds and chooses which message object is
 * visible. Update fills every gauge as time passes and presses OK itself when the time runs out,
 * and SuspendTimer halts the countdown.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ResultTimeOverPopup : PopUpBase
{

	[SerializeField]
	private GameObject ActiveText;
	[SerializeField]
	private GameObject NoneText;

	private float EndTime;
	private float MaxTime;
	[SerializeField]
	private Slider[] Gauges;



	private bool IsGauge;
	private bool isInitialized;
	
	private System.Collections.IEnumerator Start ()
	{
		isInitialized = false;

		isInitialized = true;
		yield break;
	}

	private void Update ()
	{
		if (!isInitialized) return;
		if(IsGauge)
		{
			var nokori = EndTime - Time.time;
			if(nokori < 0)
			{
				OnTapGenericDialogOKButton();
				IsGauge = false;
			}

			foreach(var item in Gauges)
			{
				// The fill is elapsed time over total time. For example, 10 s total with 4 s left
				// gives 0.6.
				item.value = 1.0f - nokori/MaxTime;
			}
		}
	}


	public void Show(bool _reqest,float _time,Action _endCallBack)
	{
		IsGauge = true;
		MaxTime = _time;
		EndTime = _time + Time.time;
		ActiveText.SetActive(_reqest);
		NoneText.SetActive(!_reqest);

		DispGenericDialog_OK(true,PopUpBase.ShowStyle.Scale,_endCallBack);

	}

	public void SuspendTimer()
	{
		IsGauge = false;

		StopAllCoroutines();
	}
}
