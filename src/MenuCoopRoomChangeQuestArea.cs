/*
 * A collapsible area row in the quest change popup. Init stores the area and fills its name and
 * number from local master data. The first tap requests the area's quest list, builds one item per
 * archetype and keeps only the items whose Init returns true. Each tap toggles the row open or
 * closed, then UpdateSort stacks the items, resizes the row and asks the popup to re-sort its
 * areas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// コーオプルームのクエスト変更に出るクエストエリア
/// </summary>
public class MenuCoopRoomChangeQuestArea : MonoBehaviour
{
	#region プロパティ
	public QuestListReturn QuestList{ get; private set; }
	public FFOAPI.QuestAreaReturn.AreaList AreaData{ get; private set;}
	public RectTransform RectTrans { get; private set; }
	#endregion
	#region シリアライズ変数

	[SerializeField] GameObject OpenObj;				// 矢印 開いた時
	[SerializeField] GameObject CloseObj;				// 矢印 閉じた時
	[SerializeField] Text AreaNo;					// エリア番号
	[SerializeField] Text AreaName;					// エリア名前
	[SerializeField] GameObject BaseQuestItem;			// クエストアイテムのprefab
	[SerializeField] Transform Parent;					// アイテム生成する際の親

	[SerializeField] MenuCoopRoomChangeQuestPopup CoopRoomQuestSelectPopup;
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_AreaData">エリアIDの入った情報</param>
	public void Init(FFOAPI.QuestAreaReturn.AreaList _AreaData)
	{
		RectTrans = GetComponent<RectTransform>();
		AreaData = _AreaData;
		var local_area_data = LocalMasterDataManager.GetAreas(AreaData.area_id);
		if(local_area_data != null)
		{
			AreaName.text = local_area_data.name;
			TextManager.InsertValueOutLabel(AreaNo,"wrd_b_Area",local_area_data.id);
		}
	}

	#region Quest関係

	bool _IsOpen;
	/// <summary>
	/// Setting this shows or hides the quest container and swaps the open and closed arrow objects
	/// to match.
	/// </summary>
	bool IsOpen
	{
		get{ return _IsOpen;}
		set
		{
			_IsOpen = value;
			Parent.gameObject.SetActive(value);
			OpenObj.SetActive(value);
			CloseObj.SetActive(!value);
		}
	}

	List<MenuCoopRoomChangeQuestNormal> ItemList = new List<MenuCoopRoomChangeQuestNormal>();

	/// <summary>
	/// クエストの生成
	/// </summary>
	void CreateQuests()
	{
		if(QuestList == null)
		{
			StartCoroutine(CreateQuestsCR());
		}
	}

	IEnumerator CreateQuestsCR()
	{
		// エリアごとのクエストを表示する
		LoadingAnimetion.Start ();
		// The callback sets QuestList, and the loop below polls once per frame until it does, so
		// items are built only after the reply arrives.
		HttpLitJsonRequest.QuestList(AreaData.area_id,(_ret) => {QuestList = _ret;});
		while(QuestList == null)yield return null;

		for(int i = 0 ; i < QuestList.quest_archetypes.Length; i++)
		{
			FFOAPI.QuestListReturn.QuestArchetypes archetypes = QuestList.quest_archetypes[i];
			var obj = GameObject.Instantiate(
				BaseQuestItem);
			var trans = obj.transform;
			trans.SetParent(Parent,false);
			var item = obj.GetComponent<MenuCoopRoomChangeQuestNormal>();
			if(item.Init(archetypes.quests,this))
				ItemList.Add(item);
		}

		LoadingAnimetion.End ();

		UpdateSort();
	}

	public void UpdateSort()
	{
		var size = RectTrans.sizeDelta;
		// The row height is 150 when closed. When open, each item is placed below the one before
		// it, and their total height is added. For example, items of height 100 and 120 sit at 0
		// and -100, and the row becomes 370.
		size.y = 150;
		if(IsOpen)
		{
			var vec = Vector2.zero;
			for(var i = 0 ; i < ItemList.Count; i++)
			{
				var item = ItemList[i];
				item.RectTrans.anchoredPosition = -vec;
				vec.y += item.RectTrans.sizeDelta.y;
			}
			size.y += vec.y;
		}
		RectTrans.sizeDelta = size;
		CoopRoomQuestSelectPopup.SortNormalQuest();
	}

	/// <summary>
	/// クエストを選択解除する
	/// </summary>
	public void DiselectQuests()
	{
		foreach(var item in ItemList)
			item.DiselectQuest();
	}
	#endregion

	#region ボタンリスポンス

	public void OnTapArea()
	{
		if(QuestList == null)
		{
			CreateQuests();
		}
		// If the reply has not arrived yet, this UpdateSort lays out an empty list; the coroutine
		// sorts again after building the items.
		IsOpen = !IsOpen;
		UpdateSort();
	}

	#endregion
}
