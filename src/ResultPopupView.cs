/*
 * Popup dialog that shows either a single OK button or Yes and No buttons, using PopUpBase's
 * generic dialog display. Callers set the text and optional callbacks, then call OpenOk or
 * OpenYesNo, which pass the matching tap handlers to the base dialog and show only the matching
 * buttons. Each handler invokes its callback only when one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class ResultPopupView : PopUpBase
{
    [SerializeField]
    private CommonButton YesButton;
    [SerializeField]
    private CommonButton NoButton;
    [SerializeField]
    private CommonButton OkButton;
    [SerializeField]
    private UnityEngine.UI.Text Text;
    [HideInInspector]
    public Action YesCallBack;
    [HideInInspector]
    public Action NoCallBack;
    [HideInInspector]
    public Action OkCallBack;

    private bool isInitialized = false;

    IEnumerator Start()
    {
        this.isInitialized = false;
        
        this.isInitialized = true;
        yield break;
    }
    void Update()
    {
        if (!this.isInitialized) { return; }
    }

    public string SetText
    {
        set
        {
            Text.text = value;
        }
    }

    /// <summary>
    /// Callbacks are read when a tap occurs, so they can be assigned before or after opening.
    /// </summary>
    public void OpenOk()
    {
        this.DispGenericDialog_OK(true , ShowStyle.Scale, OnTapOk);
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        OkButton.gameObject.SetActive(true);
    }

    public void OpenYesNo()
    {
        this.DispGenericDialog_YesNo(true, ShowStyle.Scale, OnTapYes, OnTapNo);
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        OkButton.gameObject.SetActive(false);
    }

    void OnTapYes()
    {
        if (YesCallBack != null)
        {
            YesCallBack();
        }
    }

    void OnTapNo()
    {
        if (NoCallBack != null)
        {
            NoCallBack();
        }
    }

    void OnTapOk()
    {
        if (OkCallBack != null)
        {
            OkCallBack();
        }
    }
}
