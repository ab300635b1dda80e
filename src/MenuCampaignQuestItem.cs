/*
 * Shows one campaign banner in the quest menu and opens that campaign's quests when tapped. Create
 * clones a prefab under a parent, resets its local transform and starts the banner load, which
 * shows the item only if a texture arrives. OnTapQuest requests the quest list for the stored
 * CampaignId, copies the reply into MainMenu's static fields, and then opens the campaign quest
 * detail unless the list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using FFOAPI;
using UnityEngine;
using UnityEngine.UI;

public class MenuCampaignQuestItem : MonoBehaviour
{
	//=============================================================================
	//	定数定義
	//=============================================================================
	public int CampaignId { get; set; }

	//=============================================================================
	//	メンバー変数
	//=============================================================================
	[SerializeField]
	private RawImage					BannerImage		= null;

	//==============================
	//	非テキスト変数
	//==============================
	bool	isInitialized;

	//=============================================================================
	//	関数
	//=============================================================================

	//==============================
	//	MonoBehaviourイベント
	//==============================

	IEnumerator Start()
	{
		isInitialized = false;

		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if (!isInitialized) return;
	}

	/// <summary>
	/// _out is assigned before the banner has loaded, so callers can yield the returned coroutine
	/// to wait for it; after that, the item may be hidden.
	/// </summary>
	public static Coroutine Create( Transform _parent, GameObject _prefab,
		int _CampaignId, out MenuCampaignQuestItem _out )
	{
		// オブジェクト生成
		GameObject		obj	= FFO.Instantiate<GameObject>( _prefab );
		Transform		trs	= obj.transform;

		// Parenting keeps the prefab's local values, which are then reset to zero position, no
		// rotation and unit scale.
		trs.SetParent( _parent, false );
		trs.localPosition	= Vector3.zero;
		trs.localRotation	= Quaternion.identity;
		trs.localScale		= Vector3.one;

		MenuCampaignQuestItem	item	= obj.GetComponent<MenuCampaignQuestItem>();
		_out	= item;

		// バナー読み込み
		return item.SetBanner( _CampaignId );
	}

	public Coroutine SetBanner( int _CampaignId )
	{
		CampaignId											= _CampaignId;

		return AssetBundleManager.LoadCampaignQuestBanner( CampaignId, ( Texture2D _ret ) => {
			// バナーが有効な場合はセット
			if( _ret != null ){
				BannerImage.texture							= _ret;
				BannerImage.enabled							= true;
				this.gameObject.SetActive( true );
			}
			// 無効な場合は非表示
			else{
				BannerImage.enabled							= false;
				this.gameObject.SetActive( false );
			}

		});
	}

	//==============================
	//	関数イベント
	//==============================

	public void	OnTapQuest()
	{
		LoadingAnimetion.Start();

		HttpLitJsonRequest.QuestList(
			CampaignId,
			( QuestListReturn _ret ) => {
				LoadingAnimetion.End();
				// The reply is stored and the header is processed before the empty check, so an
				// ended event still updates these fields.
				MenuCampaignQuestDetail.IsGetQuestListAPI =
					false;
				MainMenu.CampaignAreaId						= CampaignId;
				MainMenu.QuestArchetypes				    = _ret.quest_archetypes;
				MainMenu.Partys						        = _ret.parties;
				MainMenu.PassPhrase						    = _ret.pass_phrase;
				MainMenu.Rentals						    = _ret.rentals;

				MainMenuCommonManager.AceessHeader(_ret.header);

                // イベント期間が終了している場合は演出を入れる
                if(_ret.quest_archetypes.Length == 0)
                {
                    // An empty quest list stops here with an error dialog, and the detail screen
                    // is not opened.
                    GlobalDialog.DispGenericDialog_OK(
                        TextManager.GetOutGameTextByLabel("txt_t_EventError"),
                        TextManager.GetOutGameTextByLabel("txt_w_EventTimeOver"),
                        false
                    );
                    return;
                }

				MainMenu.AccessCampaignQuestDetail();
			}
		);
	}
}
