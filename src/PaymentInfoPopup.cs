/*
 * Shows the player's registered birth month and, for age-limited accounts, this month's billed
 * amount. Show starts a coroutine that waits for the server reply under a loading animation, fills
 * the labels, and only then opens the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaymentInfoPopup : PopUpBase
{
    [SerializeField]
    private Text UserInfoText;
    [SerializeField]
    private Text UserChargeText;

    [SerializeField]
    private RectTransform Frame;
    [SerializeField]
    private GameObject CautionText;

    private bool isInitialized;

    private System.Collections.IEnumerator Start()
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

    public void Show()
    {
        NORVIRIX.CoroutineManager.StartCR(ShowCR());
    }

    private System.Collections.IEnumerator ShowCR()
    {
        LoadingAnimetion.Start();
        FFOAPI.PaymentInfoThisMonthReturn PaymentInfo = null;
        yield return HttpLitJsonRequest.PaymentInfoThisMonth(_r=> {
            PaymentInfo = _r; }
        );
        UserInfoText.text = TextManager.GetOutGameTextByLabel("txt_w_BirthRegistration") + "：" + PaymentInfo.birth + " " + TextManager.GetOutGameTextByLabel("txt_w_Birth");
        // Age-limited accounts get the charge line and caution text in a taller frame; for the
        // others the charge line is hidden and the frame is shorter.
        if (PaymentInfo.is_age_limited)
        {
            UserChargeText.text = TextManager.GetOutGameTextByLabel("txt_w_MonthBillingAmount") + "：" + PaymentInfo.charge_this_month + TextManager.GetOutGameTextByLabel("wrd_w_Yen");
            Frame.sizeDelta = new Vector2(Frame.sizeDelta.x, 1100);
            CautionText.SetActive(true);
        }
        else
        {
            UserChargeText.gameObject.SetActive(false);
            Frame.sizeDelta = new Vector2(Frame.sizeDelta.x, 900);
            CautionText.SetActive(false);
        }

        LoadingAnimetion.End();

        DispGenericDialog_Close();
    }
}
