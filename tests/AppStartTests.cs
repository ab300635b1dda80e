// The start and the title (app part): from the start to the home screen with a stored account, and the
// rules the title rests on: the option volumes' defaults, the account takeover, the cache clear, the
// environment switch.
using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class AppStartTests : GameTest
{
	/// <summary>
	/// xUnit makes a new instance for each test, so the constructor gives each test its own server
	/// state.
	/// </summary>
	readonly ServerState state;

	public AppStartTests()
	{
		state = StartServer();
	}

	/// <summary>
	/// Only the end of a screen line is matched, so any parent path passes, but the text must be
	/// whole: a line ending "/NameText: Tester" matches "Tester", while one ending "/NameText:
	/// Testers" does not.
	/// </summary>
	static bool OnScreen(string name, string text)
	{
		return GameStart.Screen().Split('\n').Any(l => l.EndsWith("/" + name + ": " + text));
	}

	[Fact]
	public void StartWithAStoredAccountLogsInAndReachesTheHomeWithTheServersUser()
	{
		UserState user = state.CreateUser(Guid.NewGuid().ToString(), "Tester");
		// The stored uuid is what makes the start find an account instead of making one.
		APIAccountManager.SaveUUIDToPrefs(new Guid(user.uuid));

		GameStart.Boot();
		Assert.Contains("TitleManager/VersionText: Version." + Application.version + "\n", GameStart.Screen());

		Tap("TitleManager.OnClickedGameStartBtn");

		Assert.True(UnityEngine.Object.FindObjectOfType<MenuHome>() != null);
		Assert.True(OnScreen("NameText", "Tester"));
		// A nonzero LastLogin on the server's user shows that the log-in reached the server.
		Assert.NotEqual(0UL, user.LastLogin);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TheTitleGivesSilentVolumesTheirDefaultsOrAlmostNothingWhenTheSoundIsOff()
	{
		// Saved before Boot, so the title reads these silent volumes on its start.
		UserData.SaveOptionData = new UserData.OptionData { IsBGM = false, VolumeBGM = 0f, VolumeSE = 0f, VolumeVoice = 0f };
		UserData.OptionDataSave();

		GameStart.Boot();

		Assert.Equal(0.001f, UserData.SaveOptionData.VolumeBGM);
		Assert.Equal(0.5f, UserData.SaveOptionData.VolumeSE);
		Assert.Equal(1.0f, UserData.SaveOptionData.VolumeVoice);
	}

	[Fact]
	public void ATakeoverChosenOnThePageMovesTheAccountOnStartOrSaysThereIsNone()
	{
		GameStart.Boot();

		Tap("TitleManager.OnTapTakeOver");
		// This uuid is fresh and unknown to the server, so the takeover fails and leaves no
		// account stored.
		Tap("WebViewManager.OnCallFromJS", "ffo://takeover?uuid=" + Guid.NewGuid());
		Tap("TitleManager.OnClickedGameStartBtn");
		Assert.True(OnScreen("MessageText", TextManager.GetOutGameTextByLabel("txt_w_TakeOverFailure")));
		Assert.False(UserData.TakeOverData.IsTakeOver);
		Assert.False(APIAccountManager.CheckExistAccountInfo());
		Tap("TakeOverFailurePopup.OnTapGenericDialogOKButton");

		// The second round uses a user the server knows, on the same title after the failure popup
		// is closed.
		UserState old = state.CreateUser(Guid.NewGuid().ToString(), "Old");
		Tap("TitleManager.OnTapTakeOver");
		Tap("WebViewManager.OnCallFromJS", "ffo://takeover?uuid=" + old.uuid);
		Tap("TitleManager.OnClickedGameStartBtn");
		Assert.Equal(old.uuid, APIAccountManager.LoadUUIDFromPrefs());
		Assert.False(UserData.TakeOverData.IsTakeOver);
		Assert.Equal(1, UserData.QuestData.AreaId);
		Assert.NotEqual(0UL, old.LastLogin);
	}

	[Fact]
	public void TheCacheClearEmptiesTheCacheOnYesAndItsAnswerHoldsTheTitleBehindIt()
	{
		GameStart.Boot();
		// The file is written after Boot, so only the clear can remove it.
		string bundle = Path.Combine(Application.persistentDataPath, "Cache", "bundles", "menu.unity3d");
		Directory.CreateDirectory(Path.GetDirectoryName(bundle));
		File.WriteAllText(bundle, "data");

		Tap("TitleManager.OnTapCacheClear");
		Tap("GlobalDialog.OnTapGenericDialogYesButton");
		Assert.False(File.Exists(bundle));
		// The text is compared as a literal here, not looked up through TextManager as the failure
		// message is.
		Assert.True(OnScreen("MessageText", "キャッシュのクリアに成功しました。"));

		// The back key closes the answer; the title behind it does not ask to quit.
		Input.PressKey(KeyCode.Escape);
		// Settle runs the frames that handle the pressed key.
		GameStart.Settle();
		Assert.DoesNotContain("MessageText", GameStart.Screen());
	}

	[Fact]
	public void TheReviewEnvironmentSwitchesTheServerAndMarksTheVersion()
	{
		// Set before Boot so the start sees it, switches to StagingMaster and adds "b" to the
		// version text.
		state.EnvironmentCode = 1;

		GameStart.Boot();

		Assert.Equal(FFO_ServerAddress.APIServers.StagingMaster, HttpLitJsonRequest.UsingAPIServer);
		Assert.Contains("TitleManager/VersionText: Version." + Application.version + "b\n", GameStart.Screen());
	}
}
