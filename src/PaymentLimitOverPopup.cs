/*
 * Only opens the generic closable dialog; it sets no text and keeps no state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaymentLimitOverPopup : PopUpBase
{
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
        DispGenericDialog_Close();
    }
}
