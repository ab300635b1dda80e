using UnityEngine;
using System.Collections;

/// <summary>
/// プレイヤー名変更完了ダイアログ
/// </summary>
public class NameChangeCompletion : PopUpBase
{
    /// <summary>
    /// Filled by Show with the names before and after the change.
    /// </summary>
    [SerializeField] UnityEngine.UI.Text OldName;
    [SerializeField] UnityEngine.UI.Text NewName;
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
    /// 名前変更完了ダイアログ
    /// </summary>
    /// <param name="_OldName">変更前の名前</param>
    /// <param name="_NewName">変更後の名前</param>
    public void Show(string _OldName, string _NewName)
    {
        OldName.text = _OldName;
        NewName.text = _NewName;

        DispGenericDialog_OK(true, ShowStyle.Scale);
    }
}
