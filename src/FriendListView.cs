/*
 * Builds and keeps up to date the scrolling friend list. Init creates one item per friend and sets
 * the count labels, and FriendListUpdata matches existing items against a new friend array by uid.
 * The fade methods slide the whole list in or out through FriendSortList. IsChangeFlag is cleared
 * while a slide runs and set again when it finishes, and IsChangeTab exposes it. Tapping delete on
 * an item opens DeletionDialog, and confirming sends the uid to MenuFriendList.FriendDeletionAPI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フレンドリストの表示
/// </summary>
public class FriendListView : MonoBehaviour
{
	#region serializefield
	[SerializeField]
	private Text FriendCountNow;

	[SerializeField]
	private Text FriendCountMax;

	//前回のフレンドがいない時のテキストオブジェクトの情報を引き継ぐ
	//Activeの切替でTextの色が変わるから真逆の設定にした
	[SerializeField]
	private GameObject NotFriendTextObj;

	[SerializeField]
	private GameObject FrinedScrollFrame;

	[SerializeField]
	private ScrollRect FriendScrollRect;

	[SerializeField]
	private FriendConfirmationPopup DeletionDialog;

	[SerializeField]
	private SortList FriendSortList;

	#endregion

	#region protected
	private GameObject __GObj;
	#endregion

	#region private

	private List<FriendScrollItem> FriendList = new List<FriendScrollItem>();

	private bool isInitialized;

	private System.Action FadeEndCallBack;

	#endregion

	#region property
	public int GetListNumber
	{
		get { return FriendList.Count; }
	}

	public bool IsFriendMax
	{
		// Counts the items held in FriendList, not the number last shown on the label.
		get{ return (FriendList.Count >= UserData.FriendCapacityCount); }
	}
    public GameObject GObj {
        get {
            if (__GObj == null) {
                __GObj = gameObject;
            }
            return __GObj;
        }
    }
    #endregion

    #region unity

    // Use this for initialization
    IEnumerator Start () {
		isInitialized = false;

		isInitialized = true;

        yield break;
	}

	// Update is called once per frame
	void Update () {
        if (isInitialized == false)
            return;

    }
	#endregion

	/// <summary>
	///フレンドのセット
	/// </summary>
	void SetFriend(FFOAPI.Friend[] _friends)
	{	
		//フレンドリストに表示
		foreach (FFOAPI.Friend friend in _friends)
		{
			// Each item is parented to the scroll content and gets FriendScrollItemDeletion as its
			// delete handler. Items are appended without clearing FriendList first.
			FriendScrollItem newItem = FriendScrollItem.Create();
			newItem.InitByList(FriendScrollRect.content, friend, false, FriendScrollItemDeletion);

			//リストに追加
			FriendList.Add(newItem);
		}
	}

	public void Init(FFOAPI.Friend[] _friends)
	{
		//フレンドの数によって、いないテキストを表示する
		if (_friends.Length == 0)
		{
			NotFriendTextObj.SetActive(true);
		}
		else
		{
			NotFriendTextObj.SetActive(false);
		}

		//フレンドのセット
		SetFriend(_friends);

		//表示更新
		SetFriendNumber(_friends.Length);
	}

	public void FadeInItem()
	{
		// With no items there is nothing to slide, so tab changes are allowed again at once.
		if (FriendList.Count == 0)
		{
			FinishFadeIn();
			return;
		}

		//変更は禁止(フェードが終わったタイミングで変更可能になる
		IsChangeFlag = false;
		//表示位置を最初に持っていく
		FriendScrollRect.content.anchoredPosition = new Vector2(FriendScrollRect.content.anchoredPosition.x, 0);

		foreach (var friend in FriendList)
		{
			friend.gameObject.SetActive(true);
		}

		//必要なセット
		FriendSortList.Reposition();

		//横移動でフェードイン
		FriendSortList.Slide(new Vector3(1200, 0, 0), Vector3.zero, 0.2f, 0, FinishFadeIn);
	}
	void FinishFadeIn()
	{
		IsChangeFlag = true;
	}

    public void FadeOutItem(System.Action _FadeEndCallBack)
    {
		// The callback is stored before the empty check so that FinishFadeOut can still call it
		// when there are no items.
		FadeEndCallBack = _FadeEndCallBack;
		//↑終了時のコールバックを保存しておく

		if (FriendList.Count == 0)
		{
			FinishFadeOut();
			return;
		}

		//変更は禁止(フェードが終わったタイミングで変更可能になる
		IsChangeFlag = false;

		foreach(var friend in FriendList)
		{
			// Items are made visible for the slide, and FinishFadeOut hides them again.
			friend.gameObject.SetActive(true);
		}

		//横移動でフェードアウト
		FriendSortList.Slide(Vector3.zero, new Vector3(-1200, 0, 0), 0.2f, 0, FinishFadeOut);

	}

	/// <summary>
	/// Both paths of FadeOutItem end here: it restores IsChangeFlag, hides every item, and then
	/// calls the stored callback if there is one.
	/// </summary>
	void FinishFadeOut()
	{
		IsChangeFlag = true;

		foreach (var friend in FriendList)
		{
			friend.gameObject.SetActive(false);
		}
		if (FadeEndCallBack != null)
		{
			FadeEndCallBack();
		}
	}

	/// <summary>
	/// Starts true so tabs can change before any fade has run.
	/// </summary>
	private bool IsChangeFlag = true;
	public bool IsChangeTab()
	{
		return IsChangeFlag;
	}
	
	/// <summary>
	/// フレンドのリストを更新
	/// </summary>
	public void FriendListUpdata(FFOAPI.Friend[] _friends)
	{
		//スクロールアイテム×誰何したReturnしたのデータリストの存在の有無でスクロールリストのから消す
		for (int i = FriendList.Count - 1; i >= 0; i--)
		{
			FFOAPI.Friend friend = null;
			foreach (var fri in _friends)
			{
				if (fri.uid == FriendList[i].GetFriendData.uid) {
                    friend = fri;
			}
			}
			if (friend == null)
			{
				Destroy(FriendList[i].gameObject);
				FriendList.RemoveAt(i);
			}
		}
		//誰何したReturnしたのデータリスト×スクロールアイテムの存在の有無でスクロールリストに出す
		foreach (var friendData in _friends)
		{
			//Listvariationに入ったデータをArrayVariationで表示するかの判定。
			FriendScrollItem find = null;
			// Adds an item for each uid that has no item yet. Existing items are kept as they are
			// and are not refilled with the new data.
			find = FriendList.Find((_r => _r.GetFriendData.uid == friendData.uid));
			if (find == null)
			{
				var newItem = FriendScrollItem.Create();

				//表示値を入れる
				newItem.InitByList(FriendScrollRect.content, friendData, false, FriendScrollItemDeletion);

				//リストに追加
				FriendList.Add(newItem);
			}
		}

		// The label uses the array length. If _friends repeats a uid, this length can exceed
		// FriendList.Count, because the second pass adds only one item per uid.
		SetFriendNumber(_friends.Length);
		FriendSortList.UpdatePosition();
	}

	void SetFriendNumber(int _now)
	{
		FriendCountNow.text = _now.ToString();

		// For example, with a capacity of 50, a count of 50 turns red and 49 stays white.
		if (_now >= UserData.FriendCapacityCount)
		{
			//赤にする
			FriendCountNow.color = Color.red;
		}
		else
		{
			//白にする
			FriendCountNow.color = Color.white;
		}

		FriendCountMax.text = UserData.FriendCapacityCount.ToString();

		//ﾌﾚﾝﾄﾞがいない場合のﾃｷｽﾄ表示
		if (_now == 0)
			NotFriendTextObj.SetActive(true);
		else
			NotFriendTextObj.SetActive(false);
	}

	private void FriendScrollItemDeletion(FFOAPI.Friend _friend)
	{
		Debug.Log("削除");

        // Only a Yes callback is given; No passes null, which the popup checks for.
        DeletionDialog.Show(_friend, (int _r) => OnTapDeletion(_r), null );
	}

	private void OnTapDeletion(int _uid)
	{
		//_friendを送っちゃう
        MenuFriendList.FriendDeletionAPI(_uid, (FFOAPI.FriendDropReturn _r) => {
            Debug.Log("削除完了");
        });
    }
}
