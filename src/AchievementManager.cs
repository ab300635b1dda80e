/*
 * Signs the player in to Google Play Games and reports achievements through Unity's Social API.
 * Start activates the platform and, one frame later, tries an automatic sign-in. Login is the
 * user-driven path, with a loading animation and an error dialog. Both paths save the result in
 * UserData.AchievementData.LockStartLogin, and StartLogin checks it so that automatic sign-in is
 * skipped after a failure. The static IsLogin flag is shared by both paths, and reporting runs as
 * a coroutine on the single instance set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NORVIRIX;
using GooglePlayGames;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

public class AchievementManager : MonoBehaviour
{
	private static bool _IsShowed;
	private bool isInitialized = false;
	/// <summary>
	/// Set when either sign-in path gets its Authenticate callback; after that StartLogin does
	/// nothing and Login answers false at once.
	/// </summary>
	private static bool IsLogin = false;

	private static AchievementManager _instance = null;

	public static bool IsShowed
	{
		get
		{
			return _IsShowed;
		}
		set
		{
			_IsShowed = value;
			// Every assignment re-syncs the stored LockStartLogin with the current sign-in state.
			SaveLockStartLogin();
		}
	}
	
	/********************************************************************************/

	#region Action.
	// 初期化完了時のコールバック
	private static Action<bool> initCallBack;
	// ログイン完了時のコールバック
	private static Action<bool> loginCallBack;
	#endregion

	void Awake()
	{
		if (_instance != null)
		{
			Debug.LogError("シングルトンのスクリプト「AchievementManager」が複数存在するようです。");
		}
		_instance = this;
		isInitialized = false;
	}

	IEnumerator Start()
	{
		// 縦固定
		Screen.orientation = ScreenOrientation.Portrait;

		this.isInitialized = false;

		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate();
		// Waits one frame after Activate before the first Authenticate call.
		yield return null;
		StartLogin();
		isInitialized = true;
	}

	void Update()
	{
		if (!this.isInitialized) {
			return;
		}
	}

	void OnApplicationQuit()
	{
		SaveLockStartLogin();
	}

	void OnDestroy()
	{
		_instance = null;
	}

	#region static メソッド
	public static void StartLogin()
	{
		if (Social.Active.localUser.authenticated) {
			// ここは通らなくて大丈夫
			Dbg.Log("ログインしてる");
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Dbg.Log("通信状況が悪い");
			return;
		}

		if (IsLogin)
		{
			Dbg.Log("ログイン処理2度目");
			return;
		}

		// True after a failed sign-in was saved, so automatic sign-in is skipped until Login or
		// SaveLockStartLogin clears it.
		if (UserData.AchievementData.LockStartLogin)
		{
			Dbg.Log("ログインしない");
			return;
		}

		Social.localUser.Authenticate((bool _b) =>
		{
			Dbg.Log("ログイン:" + _b);
			UserData.AchievementData.LockStartLogin = !_b;
			UserData.SaveAchievementData();
			IsLogin = true;
		});
	}

	public static void Login(Action<bool> _endCallBack = null)
	{
		if (IsLogin)
		{
			if (_endCallBack != null)
			{
				_endCallBack.Invoke(false);
			}
			return;
		}
		LoadingAnimetion.Start(string.Empty, false);

		Social.localUser.Authenticate((bool _b) =>
		{
			LoadingAnimetion.End();
			// ログインしに行かなくする
			UserData.AchievementData.LockStartLogin = !_b;
			UserData.SaveAchievementData();
			IsLogin = true;

			if (!_b)
			{
				GlobalDialog.DispGenericDialog_OK("ログインエラー",
				 "GooglePlayにログインできませんでした。\n時間をおいてもう一度お試しください。", true, () =>
				{
					if (_endCallBack != null)
					{
						//　⑧　画面を更新
						_endCallBack.Invoke(_b);
					}
				});
			}
			else
			{
				if (_endCallBack != null)
				{
					//　⑧　画面を更新
					_endCallBack.Invoke(_b);
				}
			}
		});
	}

	public static Coroutine ReportAchievement(FFOAPI.AchievementNotice[] _achievements, Action _endCallBack = default(Action))
	{
		// Needs a live instance; _instance is null before Awake and after OnDestroy.
		return CoroutineManager.StartCR(_instance.ReportAchievementCR(_achievements, _endCallBack));
	}

	public IEnumerator ReportAchievementCR(FFOAPI.AchievementNotice[] _achievements, Action _endCallBack)
	{
		if (_achievements == null || !Social.Active.localUser.authenticated || TutorialSequence.IsTutorial)
		{
			if(_endCallBack != null)
			{ 
				_endCallBack();
			}
			yield break;
		}

		bool _next = false;
		List<int> _achievementMissionIds = new List<int>();
		foreach (var _achi in _achievements)
		{ 
			// Waits until the previous ReportProgress callback clears _next, so reports are sent
			// one at a time.
			while( _next)
			{
				yield return null;
			}
			_next = true;
			PlayGamesPlatform.Instance.ReportProgress(_achi.notice_id, 100, (_b) => 
			{
				_next = false;
				if (_b)
				{
					// Example: three notices with two successful reports send two mission ids.
					_achievementMissionIds.Add(_achi.achievement_mission_id);
				}
			});
		}


		// Waits for the last report's callback before the count below is read.
		while (_next)
		{
			yield return null;
		}

		if (_achievementMissionIds.Count > 0)
		{
			// 送る
			HttpLitJsonRequest.AchivementNoticeSent(_achievementMissionIds.ToArray(), (_ret) =>
			{
				if (_endCallBack != null)
				{
					_endCallBack();
				}
			});
		}
		else
		{
			// ないのでそのまま終了
			if (_endCallBack != null)
			{
				_endCallBack();
			}
		}
	}

	public static void ShowAchievement()
	{
		Dbg.Log("ログイン状態:" + Social.Active.localUser.authenticated);

		if (Social.Active.localUser.authenticated) 
		{
			FFO.OnChangedToAchievement();

			// すでにログインしている場合
			Social.ShowAchievementsUI();
		}
		else
		{
			// ログインしていない場合
			Login(
				(_b) => 
				{
					if (_b) 
					{
						FFO.OnChangedToAchievement();
						Social.ShowAchievementsUI();
					}
				});
		}
	}

	public static void SaveLockStartLogin()
	{
		bool _localUserAuthenticated = Social.Active.localUser.authenticated;
		Debug.Log("終了時のログイン情報:"+ _localUserAuthenticated+"\nLockStartLogin:"+ UserData.AchievementData.LockStartLogin);

		// LockStartLoginに値が入っていない場合は、アプリを終了するときのUserData.Achievement.LockLoginをセット
		if (UserData.AchievementData.LockStartLogin == _localUserAuthenticated)
		{
			// Makes LockStartLogin the negation of the sign-in state. Signed in with the lock true
			// sets it to false, and signed out with it false sets it to true; it saves only when
			// the value changes.
			UserData.AchievementData.LockStartLogin = !_localUserAuthenticated;
			UserData.SaveAchievementData();
			Debug.Log("LockStartLogin:" + UserData.AchievementData.LockStartLogin);
		}
	}
	#endregion
}
