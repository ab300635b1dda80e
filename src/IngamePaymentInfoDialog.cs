/*
 * Shows a modal dialog with the player's registered birth month and, for age-limited accounts,
 * this month's billing total. Show lays out the portrait or landscape panel for the current screen
 * mode and starts DispGenericDialogCR. That coroutine locks the HUD, can freeze time, and waits
 * for SetPaymentInfoCR to fetch the data and fill both panels. It then fades in and checks each
 * frame for OnTapClose, Escape or game exit. After a normal close it fades out, restores time and
 * the HUD, and calls the close callback.
 */
using FFOAPI;
using NORVIRIX;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IngamePaymentInfoDialog : MonoBehaviour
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
	private Text HightUserInfoText;
	[SerializeField]
	private Text HightUserChargeText;
	[SerializeField]
	private RectTransform HightFrame;
	[SerializeField]
	private GameObject HightCautionText;
	[SerializeField]
	private Text WidthUserInfoText;
	[SerializeField]
	private Text WidthUserChargeText;
	[SerializeField]
	private RectTransform WidthFrame;
	[SerializeField]
	private GameObject WidthCautionText;
	/// <summary>
	/// -1 while the dialog waits for input, 1 after a close tap or Escape.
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
		SwichWindow();
		CoroutineManager.StartCR(DispGenericDialogCR(_close, _isStopTime));
	}

	private Coroutine SetPaymentInfo()
	{
		// Returns the Coroutine so DispGenericDialogCR can wait on it and show the dialog only
		// after the texts are set.
		return StartCoroutine(SetPaymentInfoCR());
	}

	private IEnumerator SetPaymentInfoCR()
	{
        InGameHUD.LoadingAnimetion.Show();

        PaymentInfoThisMonthReturn PaymentInfo = null;
        // PaymentInfo is assigned inside the callback; the lines below read it only after this
        // request has been waited on.
        yield return HttpLitJsonRequest.PaymentInfoThisMonth(delegate (PaymentInfoThisMonthReturn _r)
		{
			PaymentInfo = _r;
		});
		// Both panels are filled whatever the orientation, so SwichWindow can swap them later
		// without another request.
		HightUserInfoText.text = TextManager.GetOutGameTextByLabel("txt_w_BirthRegistration") + "：" + PaymentInfo.birth + " " + TextManager.GetOutGameTextByLabel("txt_w_Birth");
		// Age-limited accounts get the billing line, the caution text and a taller frame: 1100
		// against 900 in portrait, 850 against 800 in landscape.
		if (PaymentInfo.is_age_limited)
		{
			HightUserChargeText.text = TextManager.GetOutGameTextByLabel("txt_w_MonthBillingAmount") + "：" + PaymentInfo.charge_this_month + TextManager.GetOutGameTextByLabel("wrd_w_Yen");
			HightFrame.sizeDelta = new Vector2(HightFrame.sizeDelta.x, 1100f);
			HightCautionText.SetActive(true);
		}
		else
		{
			// Without an age limit the billing line is hidden rather than emptied.
			HightUserChargeText.gameObject.SetActive(false);
			HightFrame.sizeDelta = new Vector2(HightFrame.sizeDelta.x, 900f);
			HightCautionText.SetActive(false);
		}
		WidthUserInfoText.text = TextManager.GetOutGameTextByLabel("txt_w_BirthRegistration") + "：" + PaymentInfo.birth + " " + TextManager.GetOutGameTextByLabel("txt_w_Birth");
		if (PaymentInfo.is_age_limited)
		{
			WidthUserChargeText.text = TextManager.GetOutGameTextByLabel("txt_w_MonthBillingAmount") + "：" + PaymentInfo.charge_this_month + TextManager.GetOutGameTextByLabel("wrd_w_Yen");
			WidthFrame.sizeDelta = new Vector2(WidthFrame.sizeDelta.x, 850f);
			WidthCautionText.SetActive(true);
		}
		else
		{
			WidthUserChargeText.gameObject.SetActive(false);
			WidthFrame.sizeDelta = new Vector2(WidthFrame.sizeDelta.x, 800f);
			WidthCautionText.SetActive(false);
		}

        InGameHUD.LoadingAnimetion.End();
    }

	public void SwichLandscapeMode()
	{
		// Only re-lays out while the dialog is open; otherwise Show picks the panel.
		if (Dialog.activeSelf)
		{
			SwichWindow();
		}
	}

	private void SwichWindow()
	{
		// Screen modes other than these four leave both panels as they were.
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

	private IEnumerator DispGenericDialogCR(System.Action _close, bool _isStopTime)
	{
		InGameHUD.Interactable = false;
		if (_isStopTime)
		{
			// The smallest positive float, so scaled time nearly stops without reaching zero; it
			// is set back to 1 only on a normal close.
			Time.timeScale = float.Epsilon;
		}
		yield return SetPaymentInfo();
		yield return FadeSys.Fade(0.3f, 0f, 0.5f);
		Dialog.SetActive(value: true);
		GenericDialogResult = -1;
		bool screenRotateEventEnabled = ScreenRotateEvent.Enabled;
		// While the screen-rotation event is active the dialog is hidden and the HUD rebuilt for
		// the current mode; the dialog reappears when the event ends.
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
			// Game exit ends the coroutine at once, with no fade-out, no time-scale reset and no
			// callback.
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
		// The callback runs only after the fade-out, once the HUD is interactive again.
		if (GenericDialogResult == 1 && _close != null)
		{
			_close();
		}
	}

	public void OnTapClose()
	{
		GenericDialogResult = 1;
	}
}
