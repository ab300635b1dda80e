/*
 * Popup that takes a numeric room pass phrase and joins that closed co-op room. On yes it parses
 * the text, fetches the Photon server address and joins the room. On success it loads the room's
 * quest into MainMenu.QuestData, opens the co-op room menu and runs the stored callback; a parse
 * or join failure shows the failure popup instead.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 協力ルームにルームID（合言葉）で入る：入れたらルーム画面へ、入れなければ失敗を見せる
/// </summary>
public class MenuCoopJoinPasswardInputPopup : PopUpBase
{
	[SerializeField] private InputField InputField;
	[SerializeField] private MenuCoopRoomSearchFaildPopup FaildDialog;

	private Action JoinCallBack;

	/// <summary>
	/// _coopRoomID があれば入れておく。入室できたら _joinCallBack
	/// </summary>
	public void Show(string _coopRoomID, Action _joinCallBack)
	{
		JoinCallBack = _joinCallBack;
		InputField.text = _coopRoomID ?? string.Empty;
		DispGenericDialog_YesNo(true, ShowStyle.Scale, OnTapYes, null);
	}

	protected override void DialogShow()
	{
		InputField.ActivateInputField();
	}

	private void OnTapYes()
	{
		UInt32 passPhrase;
		// Empty, non-numeric, negative or over-32-bit text fails here, before any request is sent.
		if (!UInt32.TryParse(InputField.text, out passPhrase))
		{
			ShowFaild();
			return;
		}

		LoadingAnimetion.Start(string.Empty, false);
		HttpLitJsonRequest.GetPhoton((_pr) =>
		{
			FFOPhotonClient.SetServerAddress(_pr.photon);
			FFOPhotonClient.JoinClosedRoom(passPhrase, true, JoinCoopRoom);
		});
	}

	private void JoinCoopRoom(bool _success)
	{
		if (!_success)
		{
			LoadingAnimetion.End();
			ShowFaild();
			return;
		}

		// 入った部屋のクエスト
		FFOPhotonClient.FFORoomInfo room = FFOPhotonClient.GetCurrentRoomInfo();
		HttpLitJsonRequest.QuestView(room.QuestID, (_r) =>
		{
			// Takes the first quest of the first archetype that the quest view returns, and resets
			// UserMapId to 0.
			MainMenu.QuestData.Quest = _r.quest_archetypes[0].quests[0];
			MainMenu.QuestData.UserMapId = 0;
			LoadingAnimetion.End();

			MainMenu.AccessCoopRoom();
			if (JoinCallBack != null)
			{
				JoinCallBack();
			}
		});
	}

	private void ShowFaild()
	{
		string message = TextManager.GetOutGameTextByLabel("txt_w_RoomNotFound2");
		// Falls back to a built-in message when the label has no text.
		if (string.IsNullOrEmpty(message))
		{
			message = "マルチプレイ部屋への入室に失敗しました。";
		}
		FaildDialog.SetMessage(message);
		FaildDialog.Show(null);
	}
}
