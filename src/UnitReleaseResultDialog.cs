/*
 * Popup that reports mana before and after a unit release. Show opens a generic OK dialog and
 * writes both values, each formatted through ParameterCountLimit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitReleaseResultDialog : PopUpBase 
{
    [SerializeField]
    private Text Now = null;
    [SerializeField]
    private Text Next = null;

    private bool isInitialized;

	/// <summary>
    /// 初期化(開幕に一度だけの呼出)
    /// </summary>
    private IEnumerator Start()
    {
        isInitialized = false;
        isInitialized = true;
        yield break;
    }
    private void Update()
    {
        if (isInitialized == false) return;
    }

    /// <summary>
    /// 数値を書き換える関数
    /// </summary>
    /// <param name="_now"></param>
    /// <param name="_next"></param>
    public void Show(int _now, int _next)
    {
        DispGenericDialog_OK(true, ShowStyle.Scale, null);
        Now.text = MainMenuUtility.ParameterCountLimit(_now);
        Next.text = MainMenuUtility.ParameterCountLimit(_next);
    }

}
