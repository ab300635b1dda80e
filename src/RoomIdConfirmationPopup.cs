/*
 * Asks for confirmation and, on Yes, requests a new room id. It then writes the id to the profile
 * popup and to APIAccountManager.CurrentRoomPass, and shows the changed-id popup.
 */
using UnityEngine;
using System.Collections;
using FFOAPI;

/// <summary>
/// ルームID変更確認ダイアログ
/// </summary>
public class RoomIdConfirmationPopup : PopUpBase
{
	[SerializeField] MenuProfilePopup ProfilePopup;
	[SerializeField] RoomIdChangedPopup RoomIdChanged;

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
    /// ルームID変更確認ダイアログ
    /// </summary>
    public void Show()
    {
        DispGenericDialog_YesNo(true, ShowStyle.Scale, UpdateRoomId);
    }

    void UpdateRoomId()
    {
		StartCoroutine (UpdateRoomIdCR ());
    }
	IEnumerator UpdateRoomIdCR()
	{
		// The coroutine only issues the request and ends. All updates happen when the reply
		// callback runs.
		LoadingAnimetion.Start();

		HttpLitJsonRequest.ChangeRoomId ((_r) => {

			ProfilePopup.SetRoomId(_r.room_id);
			APIAccountManager.CurrentRoomPass = _r.room_id;
			// The loading animation ends before the completion popup opens, both inside the reply
			// callback.
			LoadingAnimetion.End();
			RoomIdChanged.Show(_r.room_id);
		});

		yield break;
	}
}
