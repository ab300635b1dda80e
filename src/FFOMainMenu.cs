/*
 * Moves into the menu scene from login, the tutorial or a finished quest. The login path fills the
 * account and user data from the server answer, starts purchasing, may show a login message, and
 * then either resumes the required tutorial or fades into the menu.
 */
using System.Collections;
using FFOAPI;
using NORVIRIX;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// アプリのルート：メニューへ（ログイン、チュートリアル、クエストの結果から）
/// </summary>
public partial class FFO
{
	/// <summary>
	/// ログインしてメニューへ：この端末のアカウントでログインし、お知らせがあれば見せてから、
	/// 必須チュートリアルの途中ならその続き、でなければメニュー（ホーム）へ。
	/// A failed login goes back to the title.
	/// </summary>
	public static void LoginAndGotoMainMenu()
	{
		CoroutineManager.StartCR( LoginAndGotoMainMenuCR() );
	}

	private static IEnumerator LoginAndGotoMainMenuCR()
	{
		GlobalLoadingAnimation.Show();
		LoginReturn _login = null;
		yield return HttpLitJsonRequest.Login( APIAccountManager.LoadUUIDFromPrefs(), ( _r ) =>
		{
			_login = _r;
		} );
		// A null answer means the login gave nothing, so loading is hidden and the game returns to
		// the title.
		if( _login == null )
		{
			GlobalLoadingAnimation.End();
			GotoTitle();
			yield break;
		}

		APIAccountManager.APIUserID = _login.uid;
		APIAccountManager.CurrentRoomPass = _login.room_id;
		UserData.UserID = _login.uid;
		UserData.UnitCapacityCount = _login.capacities.unit;
		UserData.WeaponCapacityCount = _login.capacities.weapon;
		UserData.ArmorCapacityCount = _login.capacities.armor;
		UserData.AccessoryCapacityCount = _login.capacities.accessory;
		UserData.FriendCapacityCount = _login.capacities.friend;
		UserData.EnhanceData = _login.enhances;
		MainMenu.Header = _login.header;
		MainMenu.Partys = null;

		// 課金：魔石の商品一覧と生年月の有無、ストアの初期化
		yield return FFOPurchaseUtility.Initialize();

		// ログイン時のお知らせ（ログイン停止なら閉じるとタイトルへ）
		if( _login.login_message != null && !string.IsNullOrEmpty( _login.login_message.message ) )
		{
			GlobalLoadingAnimation.End();
			bool _isClosed = false;
			LoginMessagePopup.Show( _login.login_message, () =>
			{
				_isClosed = true;
			} );
			if( _login.login_message.type == "ban" )
			{
				yield break;
			}
			while( !_isClosed )
			{
				yield return null;
			}
			GlobalLoadingAnimation.Show();
		}

		// 必須チュートリアルのメニューの段階なら続きから
		if( OutgameTutorialManager.GetLoginStartScene() > 0 )
		{
			GlobalLoadingAnimation.End();
			// Returns without loading the menu scene.
			TutorialSequence.AdvanceMustTutorial( UserData.Tutorial.GetCurrentTutorialSequence() );
			yield break;
		}

		TutorialSequence.IsTutorial = false;
		yield return GlobalFade.FadeOut( FadeTime );
		yield return SceneManager.LoadSceneAsync( MainMenuScene );
		GlobalLoadingAnimation.End();
		// The game state is set only after the menu scene has loaded and loading is hidden.
		GameState = GameStates.Base;
	}

	/// <summary>
	/// チュートリアルのメニューへ（チュートリアルのデータで）
	/// </summary>
	public static void GoToTutorialMainMenu()
	{
		TutorialSequence.IsTutorial = true;
		MainMenu.Partys = null;
		GameState = GameStates.Base;
		// Loads synchronously, with no fade.
		SceneManager.LoadScene( MainMenuScene );
	}

	/// <summary>
	/// クエストの結果からメニューへ（ヘッダーは結果のもの）
	/// </summary>
	public static void EndResultGoToMainMenu( QuestResultReturn _result )
	{
		CoroutineManager.StartCR( EndResultGoToMainMenuCR( _result ) );
	}

	private static IEnumerator EndResultGoToMainMenuCR( QuestResultReturn _result )
	{
		if( _result != null && _result.header != null )
		{
			MainMenu.Header = _result.header;
		}
		// The fade-out is skipped when the screen is already faded out.
		if( !GlobalFade.IsFadeOuted )
		{
			yield return GlobalFade.FadeOut( FadeTime );
		}
		// The coop flag and game state are reset before the menu scene loads.
		IsCoopPlay = false;
		GameState = GameStates.Base;
		yield return SceneManager.LoadSceneAsync( MainMenuScene );
	}
}
