/*
 * Shows the result popup after equipment is sold. Show opens an OK-only dialog with no callback
 * and writes the before and after values into the Now and Next texts, each passed through
 * MainMenuUtility.ParameterCountLimit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EquipmentSellResultDailog : PopUpBase
{
    #region アタッチパーツ

    [SerializeField]
    private Text Now;

    [SerializeField]
    private Text Next;

    #endregion

    private bool isInitialized = false;

    private IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;

        yield break;
    }

    /// <summary>
    /// 更新処理です
    /// </summary>
    private void Update()
    {
        if (!isInitialized) return;
    }


    /// <summary>
    /// 開きます
    /// </summary>
    /// <param name="_now"></param>
    /// <param name="_next"></param>
    public void Show(int _now, int _next)
    {
        DispGenericDialog_OK(true, ShowStyle.Scale, null);
        this.Now.text = MainMenuUtility.ParameterCountLimit(_now);
        this.Next.text = MainMenuUtility.ParameterCountLimit(_next);

    }
}
