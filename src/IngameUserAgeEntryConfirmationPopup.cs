/*
 * Asks the player to confirm a birth year and month before they are registered. Show stores the
 * values, writes them into both orientation panels and starts the modal coroutine. The coroutine
 * waits for one of three results, and after the fade-out it calls the callback for that result.
 * OnTapEntry sends the values to the server and sets the entry result only on success, so a failed
 * registration leaves the popup open.
 */
using FFOAPI;
using NORVIRIX;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IngameUserAgeEntryConfirmationPopup : MonoBehaviour
{
	[SerializeField]
	private FadeSystem FadeSys;
	[SerializeField]
	private GameObject Dialog;
	[SerializeField]
	private GameObject Height;
	[SerializeField]
	private GameObject Width;
	[SerializeField]
	private Text HeightUserAgeText;
	[SerializeField]
	private Text WidthUserAgeText;
	/// <summary>
	/// Kept for OnTapEntry, which sends them with the registration request.
	/// </summary>
	private int Year;
	private int Month;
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

	public void Show(int _year, int _month, System.Action _close, System.Action _entry, System.Action _correction, bool _isStopTime)
	{
		Year = _year;
		Month = _month;
		// The alignment widths pad the year to 4 and the month to 2 characters, e.g. month 5
		// appears as " 5".
		HeightUserAgeText.text = $"{_year,4} 年 {_month,2} 月 生まれ";
		WidthUserAgeText.text = $"{_year,4} 年 {_month,2} 月 生まれ";
		SwichWindow();
		CoroutineManager.StartCR(DispGenericDialogCR(_close, _entry, _correction, _isStopTime));
	}

	public void SwichLandscapeMode()
	{
		if (Dialog.activeSelf)
		{
			SwichWindow();
		}
	}

	private void SwichWindow()
	{
		switch (InGameHUD.CurrentScreenMode)
		{
		case InGameHUD.ScreenModes.LandscapeLeftHand:
		case InGameHUD.ScreenModes.LandscapeRightHand:
			Width.SetActive(value: true);
			Height.SetActive(value: false);
			break;
		case InGameHUD.ScreenModes.PortraitLeftHand:
		case InGameHUD.ScreenModes.PortraitRightHand:
			Width.SetActive(value: false);
			Height.SetActive(value: true);
			break;
		}
	}

	private IEnumerator DispGenericDialogCR(System.Action _close, System.Action _entry, System.Action _correction, bool _isStopTime)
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
		// Result codes: 1 for close or Escape, 2 for a successful registration, 3 for correction.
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
				OnTapClose();
			}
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
		// At most one of the three callbacks runs, because the result holds a single value.
		if (GenericDialogResult == 1 && _close != null)
		{
			_close();
		}
		if (GenericDialogResult == 2 && _entry != null)
		{
			_entry();
		}
		if (GenericDialogResult == 3 && _correction != null)
		{
			_correction();
		}
	}

	public void OnTapCorrection()
	{
		GenericDialogResult = 3;
	}

	public void OnTapEntry()
	{
        InGameHUD.LoadingAnimetion.Show();

        // The loading animation ends inside the callback before the error check, so it stops on
        // success and on failure alike.
        HttpLitJsonRequest.PaymentSetBirth(Year, Month, delegate (PaymentSetBirthReturn _ret)
		{
            InGameHUD.LoadingAnimetion.End();
			// A non-empty error_type leaves GenericDialogResult unchanged, which keeps the popup
			// open. The three known types show the same error dialog, and any other type shows
			// nothing.
			if (!string.IsNullOrEmpty(_ret.error_type))
			{
				if (_ret.error_type == "range")
				{
					InGameHUD.CommonDialog.DispGenericDialog_OK("登録エラー", "誕生日の登録に失敗しました。");
				}
				if (_ret.error_type == "bridge")
				{
					InGameHUD.CommonDialog.DispGenericDialog_OK("登録エラー", "誕生日の登録に失敗しました。");
				}
				if (_ret.error_type == "other")
				{
					InGameHUD.CommonDialog.DispGenericDialog_OK("登録エラー", "誕生日の登録に失敗しました。");
				}
			}
			else
			{
				GenericDialogResult = 2;
				// On success, FFOPurchaseUtility.NotHaveBirthdayData is cleared in the same
				// callback that lets the coroutine see result 2.
				FFOPurchaseUtility.NotHaveBirthdayData = false;
			}
		});
	}

	public void OnTapClose()
	{
		GenericDialogResult = 1;
	}
}
