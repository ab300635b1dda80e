using UnityEngine;
using System.Collections;

/// <summary>
/// プレイヤー名変更エラーダイアログ
/// </summary>
public class NameChangeErrorPopup : PopUpBase
{
    /// <summary>
    /// Receives either server error text or a localized label, depending on the caller.
    /// </summary>
    [SerializeField] UnityEngine.UI.Text ErrorMessage;
    bool isInitialized = false;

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
            return;
    }

    /// <summary>
    /// 名前変更失敗ダイアログ
    /// </summary>
    /// <param name="_ErrorMessage">失敗理由</param>
    public void Show(string _ErrorMessage)
    {
        ErrorMessage.text = _ErrorMessage;
        DispGenericDialog_OK(true, ShowStyle.Scale);
    }
}
