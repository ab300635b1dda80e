using UnityEngine;
using System.Collections;
using FFOAPI;

/// <summary>
/// ルームIDダイアログ
/// </summary>
public class RoomIdDescriptionPopup : PopUpBase
{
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
    /// ルームIDダイアログ
    /// </summary>
    public void Show()
    {
        DispGenericDialog_Close(true, ShowStyle.Scale,Close);
    }

	public void OnTapReturn()
	{
		Close ();
	}

	public void Close()
	{
		OnTapGenericDialogCloseButton ();
	}
}
