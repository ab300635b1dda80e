/*
 * Popup whose Show opens the base class's close-style dialog with a scale animation and no
 * callback.
 */
using UnityEngine;

public class MenuTopMenuOtherPopup : PopUpBase
{
    [SerializeField]
    private System.Action YesCallback;

    #region // 基本処理

    /// <summary>
    /// Start時処理
    /// </summary>
    void Start()
    {

    }

    void Update()
    {
    }

    public void Show()
    {
        DispGenericDialog_Close(true,ShowStyle.Scale,null);
    }

    public  void OnTapClose()
    {
    }

    #endregion
}
