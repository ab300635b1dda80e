/*
 * Shows a yes/no confirmation for raising one status, filling in the status name and its current
 * and next values. SetDialog stores the caller's callbacks, and the dialog's buttons forward to
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DialogBase
{
    public Text StatusName;
    public Text NowStatus;
    public Text NextStatus;
}

public class PowerUpConfirmationDialog : PopUpBase
{
    [SerializeField]
    DialogBase DialogInfo;

    Action GemDialogYesCallBack;
    Action DialogYesCallBack;
    Action DialogNoCallBack;

    // check system state.
    private bool isInitialized;

    #region MAIN
    
    // Use this for initialization
    private IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;

        yield break;
    }

    void Update()
    {
        // check system state.
        if (!isInitialized) { return; }
    }

    public void SetDialog(string _name, int _nowStatusNum, int _nextStatusNum, Action _yesCbk, Action _noCbk)
    {
        DispGenericDialog_YesNo(true, PopUpBase.ShowStyle.Scale, OnTapDialogYes, OnTapDialogNo);

        // Moved to the last sibling so it draws above the other children of the same parent.
        transform.SetAsLastSibling();

        DialogInfo.StatusName.text = _name + TextManager.GetOutGameTextByLabel("txt_w_Strengthen");
        DialogInfo.NowStatus.text = _nowStatusNum.ToString();
        DialogInfo.NextStatus.text = _nextStatusNum.ToString();

        DialogYesCallBack = _yesCbk;
        DialogNoCallBack = _noCbk;
    }
    #endregion

    #region Event
    void OnTapDialogYes()
    {
        // SetDialog must have run first, because a null stored callback would throw here.
        DialogYesCallBack();
    }

    void OnTapDialogNo()
    {
        DialogNoCallBack();
    }
    #endregion

}
