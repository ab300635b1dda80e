/*
 * Keeps the app-wide static state: game state, coop flag, quest names, render settings and enemy
 * shaders. Awake resets that state and finds the shaders. Start loads the saves, waits for the
 * local master data callback and then for DataStack initialization, and only then sets
 * Isinitialized. OnDestroy of the registered instance clears the flag again. Scene changes run as
 * coroutines on CoroutineManager and fade the screen around each load.
 */
using System;
using System.Collections;
using NORVIRIX;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// アプリのルート
/// It sits with the global systems in the first scene and stays for the whole run. Its start-up
/// reads the saves and loads the master data and the battle tables (the title waits for
/// Isinitialized). Scene changes go through its static methods (FFOMainMenu.cs, FFOQuest.cs).
/// </summary>
public partial class FFO : MonoBehaviour
{
	/// <summary>
	/// ゲームの状態：Base はタイトルとメニュー、Exit はクエストを抜けたところ
	/// </summary>
	public enum GameStates
	{
		Base,
		MainMenu,		// メニューへのロード中
		InGame,
		Exit,
	}

	// シーン名
	public const string TitleScene = "Title";
	public const string MainMenuScene = "MainMenu";

	// 画面切り替えのフェード時間
	private const float FadeTime = 0.5f;

	// 引き継ぎのリンク（ffo://takeover?uuid=<account>）
	private const string TakeOverUri = WebViewManager.AppUriScheme + "takeover?uuid=";

	/// <summary>
	/// A second instance logs an error but still replaces the first as the registered one.
	/// </summary>
	private static FFO _instance;

	/// <summary>
	/// 起動時の準備（保存データ、マスターデータ、バトルの表）が済んだ
	/// </summary>
	public static bool Isinitialized { get; private set; }

	public static string APPVersion
	{
		get { return Application.version; }
	}

	public static GameStates GameState { get; set; }

	/// <summary>
	/// 協力プレイのクエスト中
	/// </summary>
	public static bool IsCoopPlay { get; set; }

	/// <summary>
	/// デバッグ：どの武器・職業でも全スキルを使える
	/// </summary>
	public static bool AllSkillOpenFlag { get; set; }

	// インゲームの表示名
	public static string CurrentQuestName { get; set; }
	public static string CurrentStageName { get; set; }

	// レイヤー
	public static int Layer_Default { get { return LayerMask.NameToLayer( "Default" ); } }
	public static int Layer_Player { get { return LayerMask.NameToLayer( "Player" ); } }
	public static int Layer_Ally { get { return LayerMask.NameToLayer( "Ally" ); } }
	public static int Layer_TouchEnemy { get { return LayerMask.NameToLayer( "TouchEnemy" ); } }
	public static int Layer_TouchCharacter { get { return LayerMask.NameToLayer( "TouchCharacter" ); } }

	// 敵のシェーダー（狙われている間は輪郭つき）
	public static Shader BossShader { get; private set; }
	public static Shader BossOutlineShader { get; private set; }
	public static Shader ZakoShader { get; private set; }
	public static Shader ZakoOutlineShader { get; private set; }

	// 描画の設定（端末の性能に合わせる）
	public static bool UseProjectorShadowForZakoEnemy { get; set; }
	public static bool InGameClothSimulationIsEnabled { get; set; }

	/// <summary>
	/// 描画解像度の画面に対する倍率
	/// </summary>
	public static float DisplayResolutionScale { get; set; }

	public static bool IsLandscapeMode
	{
		// A square screen counts as not landscape.
		get { return Screen.width > Screen.height; }
	}

	void Awake()
	{
		if( _instance != null )
		{
			Debug.LogError( "シングルトンのスクリプト「FFO」が複数存在するようです。" );
		}
		_instance = this;

		Isinitialized = false;
		GameState = GameStates.Base;
		IsCoopPlay = false;
		AllSkillOpenFlag = false;
		UseProjectorShadowForZakoEnemy = false;
		InGameClothSimulationIsEnabled = true;
		DisplayResolutionScale = 1.0f;

		// Each shader is null if Shader.Find cannot find it.
		BossShader = Shader.Find( "FFO/Enemy/Boss" );
		BossOutlineShader = Shader.Find( "FFO/Enemy/BossOutline" );
		ZakoShader = Shader.Find( "FFO/Enemy/Zako" );
		ZakoOutlineShader = Shader.Find( "FFO/Enemy/ZakoOutline" );
	}

	IEnumerator Start()
	{
		UserData.Load();

		bool _isLoaded = false;
		// Master data loading reports through a callback, so it is polled each frame.
		// DataStack.Initialize runs only after the master data is in.
		LocalMasterDataManager.LoadLocalMasterData( () =>
		{
			_isLoaded = true;
		} );
		while( !_isLoaded )
		{
			yield return null;
		}
		yield return DataStack.Initialize();

		Isinitialized = true;
	}

	void OnDestroy()
	{
		// Only the instance last registered in Awake clears the registration and Isinitialized.
		if( _instance == this )
		{
			_instance = null;
			Isinitialized = false;
		}
	}

	/// <summary>
	/// タイトルへ戻る
	/// </summary>
	public static void GotoTitle()
	{
		CoroutineManager.StartCR( GotoTitleCR() );
	}

	private static IEnumerator GotoTitleCR()
	{
		LoadingAnimetion.End();
		yield return GlobalFade.FadeOut( FadeTime );
		// State is reset only after the fade-out finishes, and the fade-in starts only once the
		// title scene has loaded.
		GameState = GameStates.Base;
		IsCoopPlay = false;
		TutorialSequence.IsTutorial = false;
		yield return SceneManager.LoadSceneAsync( TitleScene );
		GlobalFade.FadeIn( FadeTime );
	}

	/// <summary>
	/// ストアのこのアプリのページ（アプリの更新）
	/// </summary>
	public static void GotoAppStore()
	{
		Application.OpenURL( "market://details?id=" + Application.identifier );
	}

	/// <summary>
	/// アプリを開いたリンク（URIスキーム）とアカウントの確認：引き継ぎページのリンクなら、その
	/// アカウントを次のスタートで引き継ぐ（この端末のアカウントならそのまま）
	/// </summary>
	public static void CheckUriSchemeAndAccount()
	{
		string _uri = Application.absoluteURL;
		// Any link other than one starting with the takeover prefix is left alone.
		if( string.IsNullOrEmpty( _uri ) || !_uri.StartsWith( TakeOverUri ) )
		{
			return;
		}
		// 一度だけ
		Application.absoluteURL = string.Empty;

		string _uuid = _uri.Substring( TakeOverUri.Length );
		Guid _guid;
		// The rest of the link must parse as a GUID and differ from this device's saved UUID. A
		// link to the device's own account changes nothing.
		if( !Guid.TryParse( _uuid, out _guid ) || _uuid == APIAccountManager.LoadUUIDFromPrefs() )
		{
			return;
		}
		UserData.TakeOverData.IsTakeOver = true;
		UserData.TakeOverData.TakeOver_UUID = _uuid;
		// Saved at once so that the takeover applies on the next start.
		UserData.SaveTakeOverData();
	}

	/// <summary>
	/// 実績画面（端末の別の画面）へ切り替える
	/// </summary>
	public static void OnChangedToAchievement()
	{
		// Only logs a message.
		Dbg.Log( "実績画面へ" );
	}
}
