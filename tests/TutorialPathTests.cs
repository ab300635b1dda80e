// The new player's path as the README's session takes it: from the title through the tutorial's
// quests and lessons to its name entry and the home screen, against the server stand-in in this process.
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using States = TutorialSequence.MustTutorialStates;

public class TutorialPathTests : GameTest
{
	readonly ServerState state;

	public TutorialPathTests()
	{
		state = StartServer();
	}

	/// <summary>A tap, then a moment (the tutorial's window takes taps once it has opened).</summary>
	static new void Tap(string target, string argument = null)
	{
		GameTest.Tap(target, argument);
		EngineLoop.RunFrames(5);
	}

	UserState Account
	{
		get { return state.Users.Single(u => u.uuid == UserData.Tutorial.UUID); }
	}

	/// <summary>A tutorial quest: drama A, the battle in auto, drama B, the result's pages.</summary>
	static void PlayQuest()
	{
		Tap("TalkView.EventOnSkipButton");
		RunUntil(() => ActorManager.IsInitialized, 10);
		Tap("InGameHUD.OnClickAutoBattleButton");
		RunUntil(() => UnityEngine.Object.FindObjectOfType<DramaSystem>() != null, 120);
		Tap("TalkView.EventOnSkipButton");
		for (int i = 0; i < 10 && SceneManager.GetActiveScene().name == ActorManager.ResultSceneName; i++)
		{
			Tap("ResultMenu.OnTapNext");
		}
	}

	static string Message
	{
		get { return GameStart.Screen().Split('\n').LastOrDefault(l => l.StartsWith("OutgameTutorialManager/Message/Text: ")); }
	}

	[Fact]
	public void ANewPlayerGoesFromTheTitleThroughTheTutorialToTheHomeScreen()
	{
		GameStart.Boot();
		Tap("TitleManager.OnClickedGameStartBtn");
		Tap("TermsOfConfirmationPopup.OnTapGenericDialogYesButton");
		PlayQuest();
		Assert.Contains(TutorialSequence.QuestId, Account.ClearedQuests);

		// The quest select, then the power-up lesson: HP raised with the account's souls and mana.
		Tap("MainMenuFooter.OnTapQuest");
		Tap("OutgameTutorialManager.OnTapMustNext");
		Tap("OutgameTutorialManager.OnTapMustNext");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("UnitDetailMenu.OnTapPowerUP");
		Tap("PowerUpUnitStatus.OnTapStatus");
		Tap("SoulViewDialog.OnTapGenericDialogYesButton");
		Tap("PowerUpUnitResultDialog.OnTapGenericDialogOKButton");
		Assert.Equal(1, Account.Units[0].lv_hp);
		Tap("OutgameTutorialManager.OnTapMustNext");

		// The equipment lessons, then the party lesson: a unit dragged in, saved at the server.
		Tap("MenuPowerUpUnit.OnTapEquipment");
		Assert.Equal(States.ModifyEquipWeapon, UserData.Tutorial.GetCurrentTutorialSequence());
		Tap("OutgameTutorialManager.OnTapMustNext");
		Tap("OutgameTutorialManager.OnTapMustNext");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("MenuUnitMenu.OnTapPartyEdit");
		const string party = "MainMenu/_MenuParent/PartyList(Clone)/";
		Assert.Null(GameStart.Drag(party + "UnitListManager/Lists/PartyEditUnitList(Clone)/MenuIconManager.CommonMenuUnitIcon(Clone)[1]", party + "ItemParent/PartyListScrollItem(Clone)/Unit1"));
		EngineLoop.RunUntilIdle();
		EngineLoop.RunFrames(5);
		Tap("MenuPartyList.OnTapOK");
		Assert.Equal(2, Account.Parties[0].Count(id => id != 0));

		// The quest again from the map, with a guest.
		Tap("MainMenuFooter.OnTapQuest");
		Tap("MenuQuestMapPoint.OnTapPoint");
		Tap("MenuQuestSelect.OnTapSingle");
		Tap("OutgameTutorialManager.OnTapMustNext");
		Tap("PartnersScrollItem.OnTapReadyQuestButton");
		Tap("QuestReadyManager.OnTapGotoQuest");
		Assert.Equal(States.Ingame2DramaA, UserData.Tutorial.GetCurrentTutorialSequence());
		PlayQuest();
		Assert.Equal(States.QuestSelect3, UserData.Tutorial.GetCurrentTutorialSequence());

		// The quest select once more, then the tutorial's gacha, free: a new unit joins the account.
		Tap("MainMenuFooter.OnTapQuest");
		Tap("OutgameTutorialManager.OnTapMustNext");
		int units = Account.Units.Count;
		Tap("MainMenuFooter.OnTapGacha");
		Tap("MenuGachaScrollItem.OnTapGacha");
		Tap("MenuGachaDetailView.OnTapGachaSingle");
		Tap("MenuGachaConfirmationPopup.OnTapGenericDialogYesButton");
		Assert.Equal(units + 1, Account.Units.Count);
		// The show runs through: the unit, then the tutorial's step.
		DragTheGachaGem();
		RunUntil(() => Message == "OutgameTutorialManager/Message/Text: A new ally joined you! Tap Home.", 20);
		EngineLoop.RunUntilIdle();
		Tap("MenuGachaResultView.OnTapHome");

		// The name makes the account; the tutorial ends at the home screen.
		Assert.Equal(States.NameEntry, UserData.Tutorial.GetCurrentTutorialSequence());
		Tap("InputField.set_text", "Alice");
		Tap("GlobalDialog.OnTapGenericDialogOKButton");
		Assert.Equal("Alice", Account.name);
		Assert.Equal(States.TutorialEnd, UserData.Tutorial.GetCurrentTutorialSequence());
		Assert.Equal(MenuEnums.SUB_MENUID.HOME, MainMenu.GetNowMenuID);
		Assert.Null(Message);
		Assert.Contains("MainMenuHead/NameText: Alice", GameStart.Screen());
	}
}
