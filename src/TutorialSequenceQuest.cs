using System.Collections;
using FFOAPI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 必須チュートリアル：クエスト（ドラマ A、クエスト、クリアでドラマ B、結果）
/// The tutorial's quest is the first quest of the master data (the one a new player's rank opens),
/// played twice: first with the starting party, then with the party lesson's party and the guest
/// chosen in its lesson. It is started and ended at the server as any solo quest is.
/// </summary>
public partial class TutorialSequence
{
	// チュートリアルのクエスト
	public const int QuestId = 101;

	// ドラマ
	private const string Drama1A = "Drama_tutorial_1A";
	private const string Drama1B = "Drama_tutorial_1B";
	private const string Drama2A = "Drama_tutorial_2A";
	private const string Drama2B = "Drama_tutorial_2B";

	/// <summary>
	/// ドラマを見て次の段階へ
	/// </summary>
	private static void PlayDrama( MustTutorialStates _state )
	{
		string _id = _state == MustTutorialStates.Ingame1DramaA ? Drama1A
			: _state == MustTutorialStates.Ingame1DramaB ? Drama1B
			: _state == MustTutorialStates.Ingame2DramaA ? Drama2A
			: Drama2B;
		DramaSystem.LoadAndExecuteDrama( _id, () =>
		{
			AdvanceNext( _state );
		} );
	}

	/// <summary>
	/// クエスト開始：作って始め、インゲームへ
	/// </summary>
	private static IEnumerator QuestStartCR( MustTutorialStates _state )
	{
		yield return LoadCR();
		if( !_IsLoaded )
		{
			yield break;
		}

		Rental _partner = _state == MustTutorialStates.Ingame1Start ? null : MainMenu.PartnerData;

		LoadingAnimetion.Start( string.Empty, false );
		QuestCreateReturn _create = null;
		yield return HttpLitJsonRequest.QuestCreate( QuestId, "solo", ( _r ) =>
		{
			_create = _r;
		} );
		QuestStartReturn _start = null;
		if( _create != null )
		{
			yield return HttpLitJsonRequest.QuestStart( _partner != null ? _partner.uid : 0, _create.room_key, 0, ( _r ) =>
			{
				_start = _r;
			}, null );
		}
		LoadingAnimetion.End();
		if( _start == null )
		{
			yield break;
		}

		var _quest = LocalMasterDataManager.GetQuest( QuestId );
		UserData.QuestData.QuestId = QuestId;
		UserData.QuestData.ResultQuestId = QuestId;
		UserData.SaveQuestData();
		InGameQuestIntro.SetWorldNameAndQuestName( _quest.area_name, _quest.name );

		MainMenu.Header = _start.header;
		IngameTutorialManager.IsTutorial = true;
		EventSystemUtil.UIEventEnabled = true;
		FFO.GotoQuest( _quest.quest_scene_name, _quest.map_scene_name, _quest.map_bgm_id, _start, _Parties[ 0 ], _partner, false );
	}

	/// <summary>
	/// クエストクリア（ActorManager：結果を受け取った）：結果の前にドラマ B
	/// </summary>
	public static void QuestClear()
	{
		IngameTutorialManager.IsTutorial = false;
		AdvanceNext( UserData.Tutorial.GetCurrentTutorialSequence() );
	}

	/// <summary>
	/// 結果：見終わったら次の段階へ。再開したときは結果がもう無いので次へ
	/// </summary>
	private static IEnumerator QuestResultCR( MustTutorialStates _state )
	{
		if( ResultMenu.QuestResultReturn != null )
		{
			yield return SceneManager.LoadSceneAsync( ActorManager.ResultSceneName );
			while( ResultMenu.IsInstance )
			{
				yield return null;
			}
		}
		AdvanceNext( _state );
	}
}
