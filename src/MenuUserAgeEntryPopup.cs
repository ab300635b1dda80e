/*
 * First step of birth year and month entry. It has two input fields whose values are clamped when
 * editing ends, and an entry button enabled only when both fields hold text. Its Close callback
 * opens the confirmation popup with the stored numbers if entry was tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUserAgeEntryPopup : PopUpBase
{
    private const int YearMin = 1900;
    private const int YearMax = 2099;
    private const int MonthMin = 1;
    private const int MonthMax = 12;

    [SerializeField]
    private InputField YearInput;
    [SerializeField]
    private InputField MonthInput;

    [SerializeField]
    private CommonButton EntryButton;

    private int YearNumber;
    private int MonthNumber;

    private bool IsEntry;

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
        DispGenericDialog_Close(true, ShowStyle.Scale, Close);
        // Text already in a field wins and is parsed into the stored number. An empty field is
        // filled from the stored number instead, which is 0 before any value has been entered.
        if (YearInput.text != string.Empty)
        {
            YearNumber = int.Parse(YearInput.text);
        }
        else
        {
            YearInput.text = YearNumber.ToString();
        }
        if (MonthInput.text != string.Empty)
        {
            MonthNumber = int.Parse(MonthInput.text);
        }
        else
        {
            MonthInput.text = MonthNumber.ToString();
        }
        IsEntry = false;
    }

    public void EndEditYear(string _number)
    {
        if (_number != string.Empty)
        {
            var number = int.Parse(_number);
            // Clamped to 1900–2099: 1850 becomes 1900 and 3000 becomes 2099, and the input then
            // shows the clamped value.
            number = Mathf.Max(YearMin, number);
            number = Mathf.Min(YearMax, number);
            YearNumber = number;
            YearInput.text = number.ToString();
            // The button is enabled only if the month field also has text; clearing either field
            // disables it.
            if (MonthInput.text != string.Empty)
            {
                EntryButton.IsActive = true;
            }
        }
        else
        {
            EntryButton.IsActive = false;
        }
    }

    public void EndEditMonth(string _number)
    {
        if (_number != string.Empty)
        {
            var number = int.Parse(_number);
            // Same clamp for months: 0 becomes 1 and 13 becomes 12.
            number = Mathf.Max(MonthMin, number);
            number = Mathf.Min(MonthMax, number);
            MonthNumber = number;
            MonthInput.text = number.ToString();
            if (YearInput.text != string.Empty)
            {
                EntryButton.IsActive = true;
            }
        }
        else
        {
            EntryButton.IsActive = false;
        }
    }

    public void OnTapEntry()
    {
        IsEntry = true;
        OnTapGenericDialogCloseButton();
    }

    private void Close()
    {
        if (IsEntry)
        {
            MenuPopupManager.ShowUserAgeEntryConfirmationPopup(YearNumber, MonthNumber);
        }
    }
}
