/*
 * Second step of birth year and month entry: it shows the entered values, then either sends them
 * to the server or goes back to the entry popup. The next popup is chosen in Close, which runs
 * when the dialog closes, from two flags set by the tap handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUserAgeEntryConfirmationPopup : PopUpBase
{
    [SerializeField]
    private Text UserAgeText;

    private int Year;
    private int Month;

    private bool IsEntry;
    private bool IsCorrection;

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

    public void Show(int _year, int _month)
    {
        Year = _year;
        Month = _month;
        // Field widths pad the values: 1990 and 4 give "1990 年  4 月 生まれ".
        UserAgeText.text = string.Format("{0,4} 年 {1,2} 月 生まれ", _year, _month);
        DispGenericDialog_Close(true, ShowStyle.Scale, Close);

        IsEntry = false;
        IsCorrection = false;
    }

    public void OnTapCorrection()
    {
        IsCorrection = true;
        OnTapGenericDialogCloseButton();
    }

    public void OnTapEntry()
    {
        LoadingAnimetion.Start();
        HttpLitJsonRequest.PaymentSetBirth(Year, Month, _ret =>
        {
            LoadingAnimetion.End();
            // On a server error the dialog stays open with IsEntry false. On success the stored
            // flag is cleared, and closing moves on to the gem shop.
            if (!string.IsNullOrEmpty(_ret.error_type))
            {
                GlobalDialog.DispGenericDialog_OK("登録エラー", "生年月の登録に失敗しました。", false);
                return;
            }
            FFOPurchaseUtility.NotHaveBirthdayData = false;
            IsEntry = true;
            OnTapGenericDialogCloseButton();
        });
    }

    private void Close()
    {
        if (IsCorrection)
        {
            MenuPopupManager.ShowUserAgeEntryPopup();
        }
        if (IsEntry)
        {
            MenuPopupManager.ShowGemShopPopup();
        }
    }
}
