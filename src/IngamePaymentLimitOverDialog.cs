/*
 * Shows a modal notice with a single OK action. The HUD is locked, time can be frozen, and the
 * panel fades in. Each frame the coroutine checks for OnTapOK, Escape, a screen-rotation change or
 * game exit. A normal close fades out, restores time and the HUD, then calls the OK callback.
 */
using FFOAPI;
using NORVIRIX;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IngamePaymentLimitOverDialog : MonoBehaviour
{
	[SerializeField]
	private FadeSystem FadeSys;
	[SerializeField]
	private GameObject Dialog;
	/// <summary>
	/// -1 while waiting, 1 after OK or Escape.
	/// </summary>
	private int GenericDialogResult;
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

	public void Show(System.Action _close, bool _isStopTime)
	{
		CoroutineManager.StartCR(DispGenericDialogCR(_close, _isStopTime));
	}

	private IEnumerator DispGenericDialogCR(System.Action _ok, bool _isStopTime)
	{
		InGameHUD.Interactable = false;
		if (_isStopTime)
		{
			Time.timeScale = float.Epsilon;
		}
		yield return FadeSys.Fade(0.3f, 0f, 0.5f);
		Dialog.SetActive(value: true);
		GenericDialogResult = -1;
		bool screenRotateEventEnabled = ScreenRotateEvent.Enabled;
		while (GenericDialogResult == -1)
		{
			if (screenRotateEventEnabled != ScreenRotateEvent.Enabled)
			{
				Dialog.SetActive(!ScreenRotateEvent.Enabled);
				InGameHUD.ReplaceHUDObjects(InGameHUD.CurrentScreenMode);
				screenRotateEventEnabled = ScreenRotateEvent.Enabled;
			}
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				OnTapOK();
			}
			// On game exit the coroutine stops without fading out or calling _ok.
			if (FFO.GameState == FFO.GameStates.Exit)
			{
				GlobalDialog.NowDisplayingGenericDialog = false;
				InGameHUD.Interactable = true;
				yield break;
			}
			yield return null;
		}
		Dialog.SetActive(value: false);
		yield return FadeSys.Fade(0.3f, 0.5f, 0f);
		if (_isStopTime)
		{
			Time.timeScale = 1f;
		}
		InGameHUD.Interactable = true;
		if (GenericDialogResult == 1 && _ok != null)
		{
			_ok();
		}
	}

	public void OnTapOK()
	{
		GenericDialogResult = 1;
	}
}
