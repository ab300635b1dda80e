/*
 * Collects a birth year and month through paired portrait and landscape input fields and passes
 * them on. Show reads the starting values from the portrait fields, picks the panel for the screen
 * mode and starts the modal coroutine. EndEditYear and EndEditMonth clamp each edit and write it
 * into both panels, so the panels stay in step. After the fade-out, Entry calls the entry callback
 * with the stored year, month and time-stop flag, and Close calls the close callback.
 */
using NORVIRIX;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IngameUserAgeEntryDialog : MonoBehaviour
{
	/// <summary>
	/// Bounds for the clamping in EndEditYear and EndEditMonth, which write the same numbers as
	/// literals.
	/// </summary>
	private const int YearMin = 1900;
	private const int YearMax = 2099;
	private const int MonthMin = 1;
	private const int MonthMax = 12;
	[SerializeField]
	private FadeSystem FadeSys;
	[SerializeField]
	private GameObject Dialog;
	[SerializeField]
	private InputField HeightYearInput;
	[SerializeField]
	private InputField HeightMonthInput;
	[SerializeField]
	private InputField WidthYearInput;
	[SerializeField]
	private InputField WidthMouthInput;
	[SerializeField]
	private GameObject Width;
	[SerializeField]
	private GameObject Height;
	private int YearNumber;
	private int MonthNumber;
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

	public void Show(System.Action _close, System.Action<int, int, bool> _entry, bool _isStopTime)
	{
		// int.Parse throws FormatException on non-numeric text, so the portrait fields must hold
		// numbers before Show is called; the landscape fields are not read here.
		YearNumber = int.Parse(HeightYearInput.text);
		MonthNumber = int.Parse(HeightMonthInput.text);
		SwichWindow();
		CoroutineManager.StartCR(DispGenericDialogCR(_close, _entry, _isStopTime));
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

	private IEnumerator DispGenericDialogCR(System.Action _close, System.Action<int, int, bool> _entry, bool _isStopTime)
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
		if (GenericDialogResult == 1 && _close != null)
		{
			_close();
		}
		if (GenericDialogResult == 2 && _entry != null)
		{
			// The values come from the last EndEditYear or EndEditMonth call, or from Show if no
			// edit was made.
			_entry(YearNumber, MonthNumber, _isStopTime);
		}
	}

	public void EndEditYear(string _number)
	{
		// Non-numeric or empty text falls back to the stored year before clamping.
		int num;
		if (!int.TryParse(_number, out num))
		{
			num = YearNumber;
		}
		// Clamped to 1900–2099, e.g. "1850" becomes 1900 and "2150" becomes 2099; the result is
		// mirrored into both year fields.
		num = Mathf.Max(1900, num);
		num = Mathf.Min(2099, num);
		YearNumber = num;
		HeightYearInput.text = num.ToString();
		WidthYearInput.text = num.ToString();
	}

	public void EndEditMonth(string _number)
	{
		int num;
		if (!int.TryParse(_number, out num))
		{
			num = MonthNumber;
		}
		// Clamped to 1–12, e.g. "0" becomes 1 and "13" becomes 12; non-numeric text keeps the
		// stored month.
		num = Mathf.Max(1, num);
		num = Mathf.Min(12, num);
		MonthNumber = num;
		HeightMonthInput.text = num.ToString();
		WidthMouthInput.text = num.ToString();
	}

	public void OnTapEntry()
	{
		// Sets the entry result at once, without the server call the confirmation popup makes.
		GenericDialogResult = 2;
	}

	public void OnTapClose()
	{
		GenericDialogResult = 1;
	}
}
