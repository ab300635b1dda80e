// The new player's tutorial through the real classes, against the server stand-in in this process: a
// tutorial closed in its first quest and resumed after a restart; the rules its steps rest on (their
// order, the account they make, where a resumed lesson starts).
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using States = TutorialSequence.MustTutorialStates;

public class TutorialTests : GameTest
{
	readonly ServerState state;

	public TutorialTests()
	{
		state = StartServer();
	}

	public override void Dispose()
	{
		TutorialSequence.Debug_StartMustTutorialState = States.NotStarted;
		base.Dispose();
	}

	/// <summary>A tap, then a moment (the tutorial's window takes taps once it has opened).</summary>
	static new void Tap(string target, string argument = null)
	{
		GameTest.Tap(target, argument);
		EngineLoop.RunFrames(5);
	}

	/// <summary>The account the tutorial pre-created on the server.</summary>
	UserState Account
	{
		get { return state.Users.Single(u => u.uuid == UserData.Tutorial.UUID); }
	}

	[Fact]
	public void ATutorialClosedInItsFirstQuestGoesBackIntoItAfterARestartAndOnToTheMenu()
	{
		GameStart.Boot();
		Tap("TitleManager.OnClickedGameStartBtn");
		Tap("TermsOfConfirmationPopup.OnTapGenericDialogYesButton");
		Tap("TalkView.EventOnSkipButton");
		RunUntil(() => ActorManager.IsInitialized, 10);
		Assert.Equal(States.Ingame1Start, UserData.Tutorial.GetCurrentTutorialSequence());

		// Closed in the battle and started again: the start goes back into the quest.
		GameStart.Boot();
		Tap("TitleManager.OnClickedGameStartBtn");
		RunUntil(() => ActorManager.IsInitialized && ActorManager.Enemies.Count > 0, 10);
		Tap("InGameHUD.OnClickAutoBattleButton");
		RunUntil(() => UserData.Tutorial.GetCurrentTutorialSequence() == States.Ingame1DramaB, 120);
		Assert.Contains("TalkView/Content/1/nameText: Ares", GameStart.Screen());
		Tap("TalkView.EventOnSkipButton");
		for (int i = 0; i < 10 && SceneManager.GetActiveScene().name == ActorManager.ResultSceneName; i++)
		{
			Tap("ResultMenu.OnTapNext");
		}

		// The first lesson at the home screen; the server saw the quest cleared and the steps reached.
		Assert.Equal(States.QuestSelect1, UserData.Tutorial.GetCurrentTutorialSequence());
		Assert.Contains("OutgameTutorialManager/Message/Text: This is the main menu. Tap Quest to see where you can go.", GameStart.Screen());
		Assert.Equal((int)States.QuestSelect1, Account.tutorial);
		Assert.Contains(TutorialSequence.QuestId, Account.ClearedQuests);
		// Only the button the lesson points at takes a tap, not another button of the footer that holds it.
		Assert.Equal("tap: only _QuestButton can be tapped", GameStart.Tap("MenuHome.OnTapNews", null));
		Assert.Equal("tap: only _QuestButton can be tapped", GameStart.Tap("MainMenuFooter.OnTapUnit", null));
	}

	[Fact]
	public void TheTermsComeFirstThenTheAccountIsPreCreatedAndEachStepIsSavedHereAndAtTheServer()
	{
		GameStart.Boot();
		Tap("TitleManager.OnClickedGameStartBtn");
		Assert.Equal(States.ShowTermsofService, UserData.Tutorial.GetCurrentTutorialSequence());
		// Declined: back to the title; the next start asks again.
		Tap("TermsOfConfirmationPopup.OnTapGenericDialogNoButton");
		Assert.False(TutorialSequence.IsTutorial);
		Assert.Empty(state.Users);
		Tap("TitleManager.OnClickedGameStartBtn");
		Tap("TermsOfConfirmationPopup.OnTapGenericDialogYesButton");

		// The first download pre-creates the account of a new UUID (not yet the device's account):
		// its first unit in the party, souls and mana for the lessons; then drama A of the first quest.
		Assert.Equal(States.Ingame1DramaA, UserData.Tutorial.GetCurrentTutorialSequence());
		Assert.False(APIAccountManager.CheckExistAccountInfo());
		Assert.Equal(Account.hashed_id, UserData.Tutorial.HashedId);
		Assert.True(Account.precreated);
		Assert.Equal(new[] { Account.Units[0].user_unit_id, 0, 0 }, Account.Parties[0]);
		Assert.Equal(Api.TutorialMana, Account.mana);
		Assert.Equal((int)States.Ingame1DramaA, Account.tutorial);

		// A step is saved before it starts; the steps follow the states' order.
		TutorialSequence.AdvanceMustTutorial(States.NameEntry);
		EngineLoop.RunUntilIdle();
		Assert.Equal((int)States.NameEntry, Account.tutorial);
		Assert.Equal(States.NameEntry, UserData.Tutorial.GetCurrentTutorialSequence());
		Assert.Equal(Enum.GetValues(typeof(States)).Cast<States>().OrderBy(s => (int)s), Enum.GetValues(typeof(States)).Cast<States>());
	}

	[Fact]
	public void NameEntryRefusesABadNameThenMakesTheAccountOfTheDeviceAndEndsAtHome()
	{
		// The title's tutorial switch off: the tutorial starts at its name entry.
		GameStart.Boot();
		Tap("TitleManager.OnTapTutorialEnable", "false");
		Tap("TitleManager.OnClickedGameStartBtn");
		Tap("InputField.set_text", " ");
		Tap("GlobalDialog.OnTapGenericDialogOKButton");
		Assert.Contains("名前は1～8文字で入力してください。", GameStart.Screen());
		Assert.True(Account.precreated);

		Tap("GlobalDialog.OnTapGenericDialogOKButton");
		Tap("InputField.set_text", "Alice");
		Tap("GlobalDialog.OnTapGenericDialogOKButton");
		Assert.False(Account.precreated);
		Assert.Equal("Alice", Account.name);
		Assert.Equal(Account.uuid, APIAccountManager.LoadUUIDFromPrefs());
		Assert.Equal(States.TutorialEnd, UserData.Tutorial.GetCurrentTutorialSequence());
		Assert.False(TutorialSequence.IsTutorial);
		Assert.Equal(MenuEnums.SUB_MENUID.HOME, MainMenu.GetNowMenuID);
		Assert.Contains("MainMenuHead/NameText: Alice", GameStart.Screen());
	}

	[Fact]
	public void AResumedLessonStartsWhereItsScreenIsReachedWithThePreCreatedAccountsData()
	{
		GameStart.Boot();
		Tap("TitleManager.OnClickedGameStartBtn");
		Tap("TermsOfConfirmationPopup.OnTapGenericDialogYesButton");

		// Closed at the weapon lesson (on the power-up screen): it starts again at the power-up lesson.
		UserData.Tutorial.MustState = States.ModifyEquipWeapon;
		UserData.TutorialSave();
		GameStart.Boot();
		Tap("TitleManager.OnClickedGameStartBtn");
		Assert.Equal(States.UnitPowerUP, UserData.Tutorial.GetCurrentTutorialSequence());
		Assert.Contains("OutgameTutorialManager/Message/Text: Tap Unit.", GameStart.Screen());

		// The tutorial's party is the account's; its party lesson adds the first unit not in it.
		Assert.Equal(Account.Units[0].user_unit_id, TutorialSequence.GetParty(false)[0].units.Single().user_unit_id);
		Assert.Equal(Account.Units.Take(2).Select(u => u.user_unit_id), TutorialSequence.GetParty(true)[0].units.Select(u => u.user_unit_id));
		Assert.Equal(Api.TutorialSouls, TutorialSequence.GetSouls().souls[0].count);
	}
}
