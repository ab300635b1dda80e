/*
 * Stores the quest's start data, party, partner and BGM id in static properties for the in-game
 * scenes to read, then switches scenes. It also plays a drama from the quest details and reloads
 * the menu afterwards.
 */
using System;
using System.Collections;
using FFOAPI;
using NORVIRIX;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// アプリのルート：クエストへ（インゲームのシーン）、クエスト詳細からのドラマ
/// </summary>
public partial class FFO
{
	// クエストの開始データ（インゲームが読む）
	public static QuestStartReturn QuestStartData { get; private set; }
	public static Party QuestParty { get; private set; }
	public static Rental QuestRental { get; private set; }
	public static int QuestBGMId { get; private set; }

	/// <summary>
	/// クエストへ：クエストのシーンに地図のシーンを重ねて読む
	/// </summary>
	public static void GotoQuest( string _questScene, string _mapScene, int _bgmId, QuestStartReturn _start, Party _party, Rental _partner, bool _isCoop )
	{
		// Set before the coroutine starts, so the values are in place when the quest scenes load.
		QuestStartData = _start;
		QuestParty = _party;
		QuestRental = _partner;
		QuestBGMId = _bgmId;
		IsCoopPlay = _isCoop;
		CoroutineManager.StartCR( GotoQuestCR( _questScene, _mapScene ) );
	}

	private static IEnumerator GotoQuestCR( string _questScene, string _mapScene )
	{
		if( !GlobalFade.IsFadeOuted )
		{
			yield return GlobalFade.FadeOut( FadeTime );
		}
		GameState = GameStates.InGame;
		// The quest scene replaces the loaded scenes, the map scene is added on top of it, and the
		// fade-in starts only after both have loaded.
		yield return SceneManager.LoadSceneAsync( _questScene );
		yield return SceneManager.LoadSceneAsync( _mapScene, LoadSceneMode.Additive );
		GlobalFade.FadeIn( FadeTime );
	}

	/// <summary>
	/// クエスト詳細からドラマを見る：見終わったらメニューを読み直し、_callback（元の画面に戻す）
	/// </summary>
	public static void QuestDetailDrama( string _dramaId, Action _callback )
	{
		CoroutineManager.StartCR( QuestDetailDramaCR( _dramaId, _callback ) );
	}

	private static IEnumerator QuestDetailDramaCR( string _dramaId, Action _callback )
	{
		yield return GlobalFade.FadeOut( FadeTime );
		bool _isEnd = false;
		// The drama reports its end through a callback, which is polled each frame.
		DramaSystem.LoadAndExecuteDrama( _dramaId, () =>
		{
			_isEnd = true;
		} );
		while( !_isEnd )
		{
			yield return null;
		}
		// The menu is reloaded before the callback runs, and no fade-in is started here.
		yield return SceneManager.LoadSceneAsync( MainMenuScene );
		if( _callback != null )
		{
			_callback();
		}
	}
}
