/*
 * Shows a quest's details in a close-only dialog and lets the player switch to another quest. Show
 * reuses the quest it already holds when the id matches; otherwise it fetches the quest with
 * QuestView and opens the dialog once the reply arrives. SetQuest fills the detail view and labels
 * from local master data. OnTapChangeQuest opens the change popup and passes its choice to the
 * callback given to Show, until OnTapClose clears that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// Quest詳細表示windowName
/// </summary>
public class MenuCoopQuestDetailPopup : PopUpBase
{
	[SerializeField] QuestDetail QuestDetail;

	[SerializeField] MenuCoopRoomChangeQuestPopup CoopRoomChangeQuestPopup;

	FFOAPI.Quest Quest;
	System.Action<int,FFOAPI.Quest,int> CallBack;

	[SerializeField] Text AreaName;
	[SerializeField] Text QuestNameMap;
	[SerializeField] Text QuestName;
	[SerializeField] Image Difficult;
	[SerializeField] Sprite NormalIcon;
	[SerializeField] Sprite HardIcon;
	[SerializeField] Sprite ExtraIcon;

	public void Show(int _questId,System.Action<int,FFOAPI.Quest,int> _callBack) 
	{
		CallBack = _callBack;

		// きったら
		if (Quest != null && Quest.id == _questId) {
			DispGenericDialog_Close(true, ShowStyle.Scale,OnTapClose);
		}else{
			LoadingAnimetion.Start ();
			// クエストをリストアップしたで
			HttpLitJsonRequest.QuestView (_questId,(_ret)=>{
				SetQuest(_ret.quest_archetypes[0].quests[0]);
				DispGenericDialog_Close(true, ShowStyle.Scale,OnTapClose);
				LoadingAnimetion.End();});
			};
	}

	public void SetQuest(FFOAPI.Quest _quest)
	{
		Quest = _quest;
		QuestDetail.SetQuestDetail (_quest,_quest,_quest,_quest);

		var local_quest = LocalMasterDataManager.GetQuest(_quest.id);
		QuestName.text = local_quest.name;
		QuestNameMap.text = local_quest.name;
		AreaName.text = local_quest.area_name;
		// Map quests show the map-style name and no difficulty icon. For other quests, a
		// difficulty string other than the three listed leaves the previous sprite in place.
		if (MainMenuUtility.GetQuestType(local_quest) == MenuEnums.QuestType.Map) {
			QuestName.gameObject.SetActive(false);
			QuestNameMap.gameObject.SetActive(true);
			Difficult.gameObject.SetActive(false);
		} else {
			QuestName.gameObject.SetActive(true);
			QuestNameMap.gameObject.SetActive(false);
			Difficult.gameObject.SetActive(true);
			switch (local_quest.difficulty) {
			case "NORMAL":Difficult.sprite = NormalIcon;break;
			case "HARD":Difficult.sprite = HardIcon;break;
			case "EXTRA":Difficult.sprite = ExtraIcon;break;
			}
		}
	}

	/// <summary>
	/// クエスト変更ボタン
	/// </summary>
	public void OnTapChangeQuest()
	{
		CoopRoomChangeQuestPopup.Show (Quest.id,(_questId,_quest,_userMapId)=>{
			// The same id only redraws from the held quest, while a new id is fetched. The
			// callback below fires at once, without waiting for that request.
			if(Quest != null && Quest.id == _questId){
				SetQuest(Quest);
			}
			else{
				LoadingAnimetion.Start ();
				// クエストをリストアップしたで
				HttpLitJsonRequest.QuestView(_questId,(_ret)=>{
					SetQuest(_ret.quest_archetypes[0].quests[0]);
					LoadingAnimetion.End();});
			}
			if(CallBack != null)
				CallBack(_questId,_quest,_userMapId);
		});
	}

	public void OnTapClose()
	{
		CallBack = null;
	}
}
