/*
 * Opens a dialog with a scale animation. Scrolling is disabled while it opens and re-enabled in
 * the DialogShow override.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FundSettlemenPopup : PopUpBase
{
    [SerializeField]
    ScrollRect ScRect;

    bool isInitialized;

    // Use this for initialization
    IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;
        yield break;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isInitialized)
        {
            return;
        }
    }



    public void Show()
    {
        ScRect.enabled = false;
        DispGenericDialog_OK(true, ShowStyle.Scale);
    }

    protected override void DialogShow()
    {
        ScRect.enabled = true;
    }
}
