// The shop part's jobs through their screens: items, the present box, missions, the gem shop with its
// age entry, the profile, the options and the gacha; then the rules they rest on.
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a new server and logs in with a new account. Tests reach into the server's user
/// record to set up a case and to check it. xUnit makes a new instance for every test, so the
/// constructor and Dispose frame each test.
/// </summary>
public class ShopTests : GameTest
{
	/// <summary>
	/// The server the client talks to. Tests read and write its records directly, so setup needs no
	/// screens.
	/// </summary>
	readonly ServerState state;
	/// <summary>
	/// Null until Login or EnterQuest runs. After that it is the server's record for the account
	/// that just logged in.
	/// </summary>
	UserState user;

	public ShopTests()
	{
		state = StartServer();
	}

	public override void Dispose()
	{
		// Tests set this static switch to true so the store pays. It is reset here, before the
		// base cleanup, so a paying store does not carry over into the next test.
		UnityPurchasing.AnswerPaid = false;
		base.Dispose();
	}

	/// <summary>Starts with a stored account (made by its first login) and reaches the main menu.</summary>
	void Login()
	{
		// A new GUID for each login gives a new account. The user is looked up only after the
		// start tap, because the server makes the account on that first login.
		var uuid = Guid.NewGuid();
		APIAccountManager.SaveUUIDToPrefs(uuid);
		GameStart.Boot();
		Tap("TitleManager.OnClickedGameStartBtn");
		user = state.UserByUuid(uuid.ToString());
	}

	/// <summary>Starts a quest as the quest-ready screen does (create, start, FFO.GotoQuest) until the battle is on.</summary>
	void EnterQuest(int _questId)
	{
		Login();
		FFOAPI.QuestCreateReturn room = null;
		FFOAPI.QuestStartReturn start = null;
		// The answer comes through the callback. Run drains the loop, so room is set before the
		// next line reads room.room_key.
		Run(() => HttpLitJsonRequest.QuestCreate(_questId, "solo", _r => room = _r));
		Run(() => HttpLitJsonRequest.QuestStart(0, room.room_key, 0, _r => start = _r, null));
		UserData.QuestData.QuestId = _questId;
		// The quest's scene, map and music all come from the local master for this id. The start
		// answer and the first party are passed along with them.
		FFO_LocalMaster.questsQuest quest = LocalMasterDataManager.GetQuest(_questId);
		Run(() => FFO.GotoQuest(quest.quest_scene_name, quest.map_scene_name, quest.map_bgm_id, start, MainMenu.Partys[0], null, false));
		Assert.True(ActorManager.IsInitialized);
	}

	static void Run(Action action)
	{
		// The action runs first, then the loop runs until idle. Callbacks and coroutines the
		// action started are done before the next assertion reads state.
		action();
		EngineLoop.RunUntilIdle();
	}

	static T Active<T>(Func<T, bool> which = null) where T : Component
	{
		// First throws when nothing matches, so a missing screen fails the test at the caller.
		// Tests pass a filter wherever more than one instance can exist.
		return UnityEngine.Object.FindObjectsOfType<T>().First(c => which == null || which(c));
	}

	static bool OnScreen(string text)
	{
		// This is a substring test on the screen dump, so part of a line is enough to match.
		return GameStart.Screen().Contains(text);
	}

	[Fact]
	public void ASupplementIsBoughtWithGemsAndUsedAtOnce()
	{
		Login();
		// The buy takes 50 gems, which leaves 70 out of 120.
		user.gem = 120;
		Run(() => MainMenu.AccessBanner("ITEM", null));

		Run(() => Active<MenuItemScrollItem>().OnTapBuy());
		Tap("MenuItemBuyConfirmationPopup.OnTapYes");
		Assert.Equal(70, user.gem);
		Assert.Equal(1, user.Supplements[1]);

		// Yes on the result popup uses the supplement just bought. Its stock drops back to 0, and
		// the boost is set on the server and in the header alike.
		Tap("MenuItemBuyResultPopup.OnTapYes");
		Assert.Equal(0, user.Supplements[1]);
		Assert.Equal(1, user.ItemBoost.supplement_id);
		Assert.Equal(1, MainMenu.Header.item_boost.supplement_id);
	}

	[Fact]
	public void PresentsAreReceivedOneByOneAndAllAtOnce()
	{
		Login();
		// The count is taken before the presents are received, so the unit present can be checked
		// as exactly one more.
		int units = user.Units.Count;
		Tap("MainMenuHeader.OnTapPresent");
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<MenuPresentItem>().Length);

		// The account starts with no gems, so the 300 checked next all come from this PARAMETER
		// present.
		Run(() => Active<MenuPresentItem>(i => i.MailData.kind == "PARAMETER").OnTapOpen());
		Assert.Equal(300, user.gem);
		Assert.Contains(PopUpBase.ShowPopupList, p => p is MenuPresentReceivePopup);
		Tap("MenuPresentReceivePopup.OnTapGenericDialogOKButton");
		// Only the received present's row leaves the list; the other two stay.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<MenuPresentItem>().Length);

		// Receiving all at once gives the ticket and the unit. The server then holds no present
		// mail.
		Tap("MenuPresentPopup.OnTapAllOpen");
		Tap("MenuPresentCollectReceivePopup.OnTapGenericDialogYesButton");
		Assert.Equal(1, user.Tickets[1]);
		Assert.Equal(units + 1, user.Units.Count);
		Assert.Contains(PopUpBase.ShowPopupList, p => p is MenuPresentCollectReceiveConfirmPopup);
		Assert.Equal(0, user.MailCount("present"));
	}

	[Fact]
	public void ClearedMissionsGiveTheirRewardsOnce()
	{
		Login();
		Run(() => MenuPopupManager.ShowMissionPopup(MenuMissionPopup.MissionType.NORMAL, true, null));
		Assert.True(OnScreen("Have 3 units"));

		Tap("MenuMissionPopup.OnTapAllOpen");
		// From 0 gems, the mission reward gives 100, and mission 1 is marked as received.
		Assert.Equal(100, user.gem);
		Assert.Contains(1, user.ReceivedMissions);
		Assert.Contains(PopUpBase.ShowPopupList, p => p is MenuPresentReceivePopup);
		Tap("MenuPresentReceivePopup.OnTapGenericDialogOKButton");

		// A received mission's row can't give its reward again.
		Run(() => Active<MenuMissionPopup>().OnTapOpen(Active<MenuMissionItem>(i => i.MissionData.mission_id == 1).gameObject));
		// Still 100: the row for a received mission gives nothing.
		Assert.Equal(100, user.gem);
	}

	[Fact]
	public void TheGemShopAsksTheAgeFirstAndAPurchaseGivesGemsOnlyWhenTheStorePays()
	{
		Login();
		// The account has no birth stored, so the plus button opens the age entry before the shop.
		Tap("MainMenuHeader.OnTapCrystalPlusButton");
		// The second argument is the text handed to the edit handler, as if it were typed.
		Tap("MenuUserAgeEntryPopup.EndEditYear", "2000");
		Tap("MenuUserAgeEntryPopup.EndEditMonth", "4");
		Tap("MenuUserAgeEntryPopup.OnTapEntry");
		Assert.True(OnScreen("2000 年  4 月 生まれ"));
		Tap("MenuUserAgeEntryConfirmationPopup.OnTapEntry");
		Assert.Equal(2000, user.BirthYear);
		// The shop opens once the age is confirmed, and it lists three products.
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<MenuGemShopScrollItem>().Length);

		MenuGemShopScrollItem gems = Active<MenuGemShopScrollItem>(i => i.PaymentData.product_id == "gem_100");
		// AnswerPaid is still false, so the store doesn't pay. The client shows the failure and no
		// paid gems are added.
		Run(gems.OnTapBuy);
		Assert.True(OnScreen("の購入に失敗しました。"));
		Assert.Equal(0, user.paid_gem);
		Tap("GlobalDialog.OnTapGenericDialogOKButton");

		// Now the store pays, so 100 paid gems arrive and the header total shows them.
		UnityPurchasing.AnswerPaid = true;
		Run(gems.OnTapBuy);
		Assert.True(OnScreen("を購入しました。"));
		Assert.Equal(100, user.paid_gem);
		Assert.Equal(100, MainMenu.Header.gem);
	}

	[Fact]
	public void AMonthsPurchasesAreCappedByAgeAndNoneWithoutABirth()
	{
		Login();
		UnityPurchasing.AnswerPaid = true;
		// The result starts as SUCCESS, so the FAILED check that follows proves the callback ran.
		FFOPurchaseUtility.PurchaseEndState result = FFOPurchaseUtility.PurchaseEndState.SUCCESS;
		Action<string> buy = (_product) => Run(() => FFOPurchaseUtility.Purchase(_product, (_r, _gems) => result = _r));

		// With no birth stored, every purchase fails.
		buy("gem_100");
		Assert.Equal(FFOPurchaseUtility.PurchaseEndState.FAILED, result);

		DateTime now = state.Now();
		// The birth is set to this month, 15 years back, so the age is exactly 15. That age's cap
		// turns down gem_5000 but lets gem_1000 through.
		user.BirthYear = now.Year - 15;
		user.BirthMonth = now.Month;
		buy("gem_5000");
		Assert.Equal(FFOPurchaseUtility.PurchaseEndState.LIMITOVER, result);
		buy("gem_1000");
		Assert.Equal(FFOPurchaseUtility.PurchaseEndState.SUCCESS, result);

		// At 16, one gem_5000 goes through, and a second in the same month goes over the cap.
		user.BirthYear = now.Year - 16;
		buy("gem_5000");
		Assert.Equal(FFOPurchaseUtility.PurchaseEndState.SUCCESS, result);
		buy("gem_5000");
		Assert.Equal(FFOPurchaseUtility.PurchaseEndState.LIMITOVER, result);

		// At 20, another gem_5000 goes through after the month's earlier buys.
		user.BirthYear = now.Year - 20;
		buy("gem_5000");
		Assert.Equal(FFOPurchaseUtility.PurchaseEndState.SUCCESS, result);
		// Paid and free gems are counted together. The successful buys are one gem_1000 and two
		// gem_5000.
		Assert.Equal(1000 + 100 + 5000 * 2 + 800 * 2, user.paid_gem + user.gem);
	}

	[Fact]
	public void TheProfileChangesTheNameAndTheRoomPass()
	{
		Login();
		string room = user.room_id;
		// The name is set only on the server. The popup's field showing it proves the popup loads
		// the name from there.
		user.name = "Tester";
		Tap("MainMenuFooter.OnTapMenu");
		Tap("MenuTopMenu.OnTapProfile");
		InputField input = Active<InputField>(f => f.GetComponentInParent<MenuProfilePopup>() != null);
		Assert.Equal(user.name, input.text);

		input.text = "Renamed";
		// Both the field's text and the edit handler get the new name, as typing would.
		Tap("MenuProfilePopup.ChangeName", "Renamed");
		Tap("MenuProfilePopup.OnTapChangeName");
		Assert.Equal("Renamed", user.name);
		// The completion names the header's name before the change (empty since the login) and the new one.
		Assert.False(OnScreen("OldName: Renamed"));
		Assert.True(OnScreen("NameChangeCompletion/Dialog/NewName: Renamed\n"));

		// A new room pass replaces the old one. It is stored as the account's current pass and
		// shown on screen.
		Tap("MenuProfilePopup.OnTapUpdatePassword");
		Tap("RoomIdConfirmationPopup.OnTapGenericDialogYesButton");
		Assert.NotEqual(room, user.room_id);
		Assert.Equal(user.room_id, APIAccountManager.CurrentRoomPass);
		Assert.True(OnScreen(user.room_id));
	}

	[Fact]
	public void ANewNameMustDifferFromTheOldBeGivenAndFitEightLetters()
	{
		Login();
		user.name = "Tester";
		Tap("MainMenuFooter.OnTapMenu");
		Tap("MenuTopMenu.OnTapProfile");
		InputField input = Active<InputField>(f => f.GetComponentInParent<MenuProfilePopup>() != null);
		// Each try sets the field, taps change, expects the given error text, then closes the
		// error popup.
		Action<string, string> rename = (_name, _error) =>
		{
			input.text = _name;
			Tap("MenuProfilePopup.OnTapChangeName");
			Assert.True(OnScreen("ErrorMessage: " + _error));
			Tap("NameChangeErrorPopup.OnTapGenericDialogOKButton");
		};

		rename("Tester", TextManager.GetOutGameTextByLabel("txt_w_UserNameNoChange"));
		rename("", TextManager.GetOutGameTextByLabel("txt_w_UserNameNoInput"));
		// A name longer than eight letters gets this fixed message.
		rename("NineLetter", "名前は1～8文字で入力してください。");
		// None of the three tries renamed the user.
		Assert.Equal("Tester", user.name);
	}

	[Fact]
	public void TheGachaListLeadsToADetailWhoseDrawsSpendGemsAndAddUnitsOfTheMaster()
	{
		Login();
		// 600 gems pay for one ten-unit draw at 500, which leaves the 100 checked later.
		user.gem = 600;
		int units = user.Units.Count;
		Tap("MainMenuFooter.OnTapGacha");
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<MenuGachaScrollItem>().Length);

		// Today's free draw comes first, then gems pay.
		Run(() => Active<MenuGachaScrollItem>(i => i.Gacha.id == 1).OnTapGacha());
		Tap("MenuGachaDetailView.OnTapGachaFree");
		Assert.Equal(units + 1, user.Units.Count);
		// One unit drawn is shown alone, with no list of icons.
		DragTheGachaGem();
		Tap("MenuGachaResultView.OnTapSkip");
		Assert.Null(Active<MenuGachaResultView>().GetComponentInChildren<CommonMenuUnit>());
		Assert.True(OnScreen("GachaResultView(Clone)/Status/Name: " + LocalMasterDataManager.GetUnit(user.Units.Last().id).name));
		// Back goes to the gacha drawn, not the home (the Home button is the tutorial's).
		Tap("MenuGachaResultView.OnTapReturnScene");
		Assert.NotNull(Active<MenuGachaDetailView>());

		Tap("MainMenuFooter.OnTapGacha");
		Run(() => Active<MenuGachaScrollItem>(i => i.Gacha.id == 1).OnTapGacha());
		// The free draw added 1 unit and the ten draw adds 10, which makes 11. The ten draw takes
		// 500 gems, leaving 100.
		Tap("MenuGachaDetailView.OnTapGachaSequential");
		Tap("MenuGachaConfirmationPopup.OnTapGenericDialogYesButton");
		Assert.Equal(100, user.gem);
		Assert.Equal(units + 11, user.Units.Count);

		// Past the show, the result lists the units drawn (the user's new ones); a tapped one is shown.
		CommonMenuUnit[] icons = Active<MenuGachaResultView>().GetComponentsInChildren<CommonMenuUnit>(true);
		// true includes inactive icons, so all ten count even before the list is shown.
		Assert.Equal(10, icons.Length);
		Assert.All(icons, i => Assert.Contains(i.UnitData.user_unit_id, user.Units.Select(u => u.user_unit_id)));
		// A skip at the crystal, before any unit is shown, goes straight to the list.
		DragTheGachaGem();
		Tap("MenuGachaResultView.OnTapSkip");
		Assert.True(Active<MenuGachaResultView>().transform.Find("Result").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
		// Tapping an icon shows that unit's status and name over the list.
		Run(icons[3].OnTapIcon);
		Assert.True(OnScreen("GachaResultView(Clone)/Status/Name: " + LocalMasterDataManager.GetUnit(icons[3].UnitData.id).name));
		Assert.True(OnScreen("GachaResultView(Clone)/UserGemText: 100"));
	}

	[Fact]
	public void TheDrawShowWaitsForTheGemDraggedToItsGoalThenShowsEachUnitInTurn()
	{
		Login();
		// 1000 gems cover two ten-unit draws of 500 each.
		user.gem = 1000;
		Tap("MainMenuFooter.OnTapGacha");
		Run(() => Active<MenuGachaScrollItem>(i => i.Gacha.id == 1).OnTapGacha());
		Action<string> show = (_draw) =>
		{
			Tap(_draw);
			Tap("MenuGachaConfirmationPopup.OnTapGenericDialogYesButton");
			var view = Active<MenuGachaResultView>();
			Func<string, bool> shows = (_path) => view.transform.Find(_path).gameObject.activeSelf;
			// The last ten of the user's units are the ones this draw added.
			var drawn = user.Units.Skip(user.Units.Count - 10).ToList();
			// The crystal waits: a finger that misses the gem starts nothing.
			GameStart.Swipe(new Vector2(540, 1000), new Vector2(540, 1344), 10);
			// Ninety frames pass with no drag, and the skip button never appears.
			EngineLoop.RunFrames(90);
			Assert.False(shows("SkipButton"));
			// The gem dragged up to its goal: the skip shows, then each unit in turn, highest rarity first, then the list.
			DragTheGachaGem();
			Transform models = MenuAnimatorManager.GachaAnimator.GetComponent<MenuGachaResultAnime>().UnitPosition;
			GameObject model = null;
			var names = new System.Collections.Generic.List<string>();
			// Each pass records the status name whenever a different model turns active. It stops
			// once the result list shows, within the limit of 60.
			RunUntil(() =>
			{
				Transform shown = models.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf);
				if (shown != null && shown.gameObject != model)
				{
					model = shown.gameObject;
					names.Add(view.transform.Find("Status/Name").GetComponent<Text>().text);
				}
				return shows("Result");
			}, 60);
			// OrderByDescending is stable, so units of equal rarity keep their draw order.
			Assert.Equal(drawn.Select(u => LocalMasterDataManager.GetUnit(u.id)).OrderByDescending(u => u.rarity).Select(u => u.name), names);
			var icons = view.GetComponentsInChildren<CommonMenuUnit>().Select(c => c.UnitData.user_unit_id).ToList();
			Assert.All(drawn, u => Assert.Contains(u.user_unit_id, icons));
		};
		show("MenuGachaDetailView.OnTapGachaSequential");
		// A draw again from the result runs the show again.
		show("MenuGachaResultView.OnTapReTrySequential");
	}

	[Fact]
	public void ADrawAgainFromTheResultShowsItsOwnResult()
	{
		Login();
		user.gem = 1200;
		MenuGachaResultView view = null;
		// Each draw confirms, drags the gem, skips to the end, and then takes the result view as
		// it is now.
		Action<string> draw = (_tap) =>
		{
			Tap(_tap);
			Tap("MenuGachaConfirmationPopup.OnTapGenericDialogYesButton");
			DragTheGachaGem();
			Tap("MenuGachaResultView.OnTapSkip");
			view = Active<MenuGachaResultView>();
		};
		// A single draw shows its unit's status, and the name is the user's newest unit.
		Action shownAlone = () =>
		{
			Assert.True(view.transform.Find("Status").gameObject.activeSelf);
			Assert.True(OnScreen("GachaResultView(Clone)/Status/Name: " + LocalMasterDataManager.GetUnit(user.Units.Last().id).name));
		};
		Tap("MainMenuFooter.OnTapGacha");
		Run(() => Active<MenuGachaScrollItem>(i => i.Gacha.id == 1).OnTapGacha());
		draw("MenuGachaDetailView.OnTapGachaSingle");

		// Each draw again from the result shows its own units: one with its status, ten in the list.
		draw("MenuGachaResultView.OnTapReTrySingle");
		shownAlone();
		// Two ten draws in a row check that each one clears the icons the one before it left.
		for (int i = 0; i < 2; i++)
		{
			draw("MenuGachaResultView.OnTapReTrySequential");
			var shown = view.GetComponentsInChildren<CommonMenuUnit>().Select(c => c.UnitData.user_unit_id).ToList();
			Assert.All(user.Units.Skip(user.Units.Count - 10), u => Assert.Contains(u.user_unit_id, shown));
			// The earlier draw's icons are gone: one a slot, and no unit's status over the list.
			Assert.All(Enumerable.Range(0, 10), n => Assert.Single(view.transform.Find("Result/Units/Unit" + n).GetComponentsInChildren<CommonMenuUnit>()));
			Assert.False(view.transform.Find("Status").gameObject.activeSelf);
		}
		draw("MenuGachaResultView.OnTapReTrySingle");
		shownAlone();
		// None of these draws logged an error.
		Assert.Empty(EngineLoop.Errors);

		// So does a draw from a new result screen.
		Tap("MainMenuFooter.OnTapGacha");
		Run(() => Active<MenuGachaScrollItem>(i => i.Gacha.id == 1).OnTapGacha());
		draw("MenuGachaDetailView.OnTapGachaSingle");
		shownAlone();
	}

	[Fact]
	public void TheTitlesOptionsKeepTheVolumesAcrossStarts()
	{
		// This boot has no login, so the options are the title screen's.
		GameStart.Boot();
		Tap("MenuOptionPopup.Show");
		Tap("MenuOptionPopup.SetBGMVolume", "0.25");
		Tap("MenuOptionPopup.SetPlaySE", "false");
		Tap("MenuOptionPopup.OnTapReturn");

		// The second boot loads the options from storage, which proves they were saved.
		GameStart.Boot();
		Assert.Equal(0.25f, UserData.SaveOptionData.VolumeBGM);
		Assert.False(UserData.SaveOptionData.IsSE);
	}

	[Fact]
	public void WithTooFewGemsNothingIsBoughtOrDrawnAndTheGemShopIsOffered()
	{
		Login();
		// 10 gems is below the item's price of 50.
		user.gem = 10;
		Run(() => MainMenu.AccessBanner("ITEM", null));
		Run(() => Active<MenuItemScrollItem>().OnTapBuy());
		Tap("MenuItemBuyConfirmationPopup.OnTapYes");
		// The shortage popup shows, and no gems or items changed hands.
		Assert.Contains(PopUpBase.ShowPopupList, p => p is MenuItemGemShortagePopup);
		Assert.Equal(10, user.gem);
		Assert.Empty(user.Supplements);
		// Yes leads to the gem shop. With no birth stored, that starts at the age entry.
		Tap("MenuItemGemShortagePopup.OnTapGenericDialogYesButton");
		Assert.Contains(PopUpBase.ShowPopupList, p => p is MenuUserAgeEntryPopup);
		Tap("MenuUserAgeEntryPopup.OnTapGenericDialogCloseButton");
		Tap("MenuItemPopup.OnTapGenericDialogCloseButton");

		// Today's free draw is marked as used, so the single draw must pay, and 10 gems are too
		// few.
		user.FreeGachaDates[1] = state.Now().Date;
		int units = user.Units.Count;
		Tap("MainMenuFooter.OnTapGacha");
		Run(() => Active<MenuGachaScrollItem>(i => i.Gacha.id == 1).OnTapGacha());
		Tap("MenuGachaDetailView.OnTapGachaSingle");
		Tap("MenuGachaConfirmationPopup.OnTapGenericDialogYesButton");
		// No unit was added, and the age entry is offered again.
		Assert.Equal(units, user.Units.Count);
		Assert.Contains(PopUpBase.ShowPopupList, p => p is MenuUserAgeEntryPopup);
	}

	[Fact]
	public void APresentAlreadyReceivedElsewhereIsNotGivenAgain()
	{
		Login();
		Tap("MainMenuHeader.OnTapPresent");
		MenuPresentItem gems = Active<MenuPresentItem>(i => i.MailData.kind == "PARAMETER");
		// The mail is opened on the server only; the client's list still shows it as unopened.
		user.Mails.First(m => m.mail.id == gems.MailData.id).mail.is_opened = true;

		Run(gems.OnTapOpen);
		Assert.Contains(PopUpBase.ShowPopupList, p => p is MenuPresentNoReceivePopup);
		// The gems stay at 0, and the client says the present can't be received.
		Assert.Equal(0, user.gem);
		Tap("MenuPresentNoReceivePopup.OnTapGenericDialogOKButton");

		// Received all at once, the others come and it is said that one was not.
		user.Mails.First(m => m.mail.kind == "ITEM").mail.is_opened = true;
		Tap("MenuPresentPopup.OnTapAllOpen");
		Tap("MenuPresentCollectReceivePopup.OnTapGenericDialogYesButton");
		// The ITEM mail was already opened, so no ticket is given.
		Assert.Empty(user.Tickets);
		Assert.True(OnScreen("CollectReceiveConfirm/Dialog/Scroll/Content/PresentReceiveItem(Clone)/Name: Welcome gift"));
		// An active OverTimeText in the confirm popup marks the present that was not received.
		Assert.True(Active<MenuPresentCollectReceiveConfirmPopup>().GetComponentsInChildren<Transform>().Any(t => t.name == "OverTimeText" && t.gameObject.activeSelf));
	}

	[Fact]
	public void TheInGameOptionsKeepTheVolumesAndSwitches()
	{
		EnterQuest(101);
		Tap("InGameHUD.OnClickPauseButton");
		Tap("IngameOptionDialog.OnTapOption");
		Tap("IngameOptionDialog.SetVolumeBGM", "0.4");
		Tap("IngameOptionDialog.SetLogView", "false");
		Tap("IngameOptionDialog.OnTapReturn");
		Tap("IngameOptionDialog.OnTapClose");

		// Loading from storage again proves the in-game options were saved.
		UserData.Load();
		Assert.Equal(0.4f, UserData.SaveOptionData.VolumeBGM);
		Assert.False(UserData.SaveOptionData.IsLog);
	}

	[Fact]
	public void InAQuestTheGemShopSellsGemsAndGoesBackToTheContinue()
	{
		EnterQuest(101);
		user.BirthYear = 1990;
		user.BirthMonth = 1;
		FFOPurchaseUtility.NotHaveBirthdayData = false; // the age was entered before
		UnityPurchasing.AnswerPaid = true;
		bool bought = false;
		// The callback sets bought when the shop is left after a purchase.
		Run(() => InGameHUD.ShowGemShop(() => bought = true, null, true));

		// The store pays, so the server adds 1000 paid gems.
		Run(Active<MenuGemShopScrollItem>(i => i.PaymentData.product_id == "gem_1000").OnTapBuy);
		Assert.Equal(1000, user.paid_gem);
		Tap("IngameCommonDialog.OnTapGenericDialogOKButton");
		Assert.True(bought);
		Assert.Equal(1100, MainMenu.Header.gem);
	}

	[Fact]
	public void TheTutorialsGachaIsItsOwnAndFree()
	{
		GameStart.Boot();
		// The unit capacity is set from Api.UnitCapacity before the tutorial's main menu is
		// entered.
		UserData.UnitCapacityCount = Api.UnitCapacity;
		Run(FFO.GoToTutorialMainMenu);
		Run(MainMenu.AccessGachaView);
		// The list holds only the tutorial's own gacha.
		Assert.Equal("Tutorial Gacha", Active<MenuGachaScrollItem>().Gacha.name);

		Run(Active<MenuGachaScrollItem>().OnTapGacha);
		Tap("MenuGachaDetailView.OnTapGachaSingle");
		Tap("MenuGachaConfirmationPopup.OnTapGenericDialogYesButton");
		// The draw costs nothing and leaves exactly one unit, id 1001.
		Assert.Single(MainMenu.UnitList);
		Assert.Equal(1001, MainMenu.UnitList[0].id);
		Assert.True(Active<MenuGachaResultView>() != null);
	}
}
