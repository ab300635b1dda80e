using UnityEngine;
using System.Collections;
using FFOAPI;

/// <summary>
/// ルームID変更完了ダイアログ
/// </summary>
public class RoomIdChangedPopup : PopUpBase
{
	/// <summary>
	/// Receives the room ID returned by the server.
	/// </summary>
	[SerializeField] UnityEngine.UI.Text NewId;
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
    /// ルームID変更完了ダイアログ
    /// </summary>
    /// <param name="_id">新しいルームID</param>
    public void Show(string _id)
    {
		NewId.text = _id;
        DispGenericDialog_OK(true, ShowStyle.Scale);
    }

}
