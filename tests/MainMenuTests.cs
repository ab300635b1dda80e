// The main menu's jobs through MainMenu and the real screens, as a player reaches them from the home
// screen, against the game server stand-in (with the master data and the home content of data/).
using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class MainMenuTests : ServerTest
{
	static readonly string DataDir = Path.Combine(AppContext.BaseDirectory, "data");

	public MainMenuTests() : base(MasterData.Load(DataDir))
	{
		HomeContent.Read(DataDir, state);
	}

	/// <summary>The account this device logs in with (made at its first login).</summary>
	UserState Player
	{
		get { return state.Users.Last(); }
	}

	/// <summary>Boots, logs a new account in and runs until the home screen waits.</summary>
	void LoginToHome()
	{
		GameStart.Boot();
		HttpLitJsonRequest.SessionID = null;
		APIAccountManager.SaveUUIDToPrefs(Guid.NewGuid());
		FFO.LoginAndGotoMainMenu();
		EngineLoop.RunUntilIdle();
	}

	static void Tap(string target)
	{
		Assert.Null(GameStart.Tap(target, null));
		EngineLoop.RunUntilIdle();
	}

	[Fact]
	public void HomeShowsTheHeaderAndLeaderThenAfterADayChangeTheLoginBonusAndTheNews()
	{
		LoginToHome();

		Assert.Equal(MenuEnums.SUB_MENUID.HOME, MainMenu.GetNowMenuID);
		string screen = GameStart.Screen();
		Assert.Contains("Home(Clone)/UnitDetailView/Name: アレス", screen);
		Assert.Contains("MainMenuHead/Rank: 1", screen);
		Assert.Contains("LoginBonusPopup/Dialog/Day: Login bonus: day 1", screen);
		// The day's bonus (10 of soul 1) waits in the present box.
		Assert.Contains(Player.Mails, m => m.category == "present" && m.mail.kind == "SOUL" && m.mail.item_id == 1 && m.mail.count == 10);

		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Assert.Contains("NewsPopup/Dialog/NewsList: [new] 2017/07/14 [Important] Welcome!", GameStart.Screen());

		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Assert.Equal(MenuEnums.SUB_MENUID.UNIT_MENU, MainMenu.GetNowMenuID);
		Assert.Contains("UnitMenu(Clone)/PartyTitle: Party 1", GameStart.Screen());
	}

	[Fact]
	public void PowerUpSpendsManaAndSoulsAtTheServerAndRaisesTheStat()
	{
		LoginToHome();
		Player.mana = 500;
		Player.Souls[1] = 5;
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("UnitDetailMenu.OnTapPowerUP");
		Assert.Equal(MenuEnums.SUB_MENUID.POWERUP_UNIT, MainMenu.GetNowMenuID);

		// HP: level 0 to 1 costs 100 mana and 2 of soul 1 (unit 1001's growth table).
		Tap("PowerUpUnitStatus.OnTapStatus");
		Tap("SoulViewDialog.OnTapGenericDialogYesButton");

		Assert.Equal(1, Player.Units.First(u => u.id == 1001).lv_hp);
		Assert.Equal(400, Player.mana);
		Assert.Equal(3, Player.Souls[1]);
		string screen = GameStart.Screen();
		Assert.Contains("ResultDialog/NextStatus: 920", screen);
		Assert.Contains("MainMenuHead/ManaText: 400", screen);
		Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("PowerUpUnitManager"));
	}

	[Fact]
	public void PartyEditSwapsTheLeaderByDragAndTheServerKeepsTheNewOrder()
	{
		LoginToHome();
		int[] before = Player.Parties[0].ToArray();
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("MenuUnitMenu.OnTapPartyEdit");
		Assert.Equal(MenuEnums.SUB_MENUID.PARTY_LIST, MainMenu.GetNowMenuID);

		// The second member's icon is held and dropped on the leader's slot: the two change places.
		const string party = "MainMenu/_MenuParent/PartyList(Clone)/ItemParent/PartyListScrollItem(Clone)/";
		Assert.Null(GameStart.Drag(party + "Icon1/MenuIconManager.CommonMenuUnitIcon(Clone)", party + "Unit0"));
		EngineLoop.RunUntilIdle();
		Tap("MenuPartyList.OnTapOK");

		Assert.Equal(new[] { before[1], before[0], before[2] }, Player.Parties[0]);
		Tap("MainMenuFooter.OnTapHome");
		Assert.Contains("Home(Clone)/UnitDetailView/Name: ミラ", GameStart.Screen());
	}

	[Fact]
	public void TheUnitListSortsByTheChosenKeyAndShowsOnlyTheFilteredJob()
	{
		LoginToHome();
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("MenuUnitMenu.OnTapPartyEdit");
		const string popup = "MenuPopupManager/SortPopup/Dialog/View/";
		const string list = "PartyList(Clone)/UnitListManager/Lists/PartyEditUnitList(Clone)/MenuIconManager.CommonMenuUnitIcon(Clone)/SortResultText: ";

		// Sort by HP (the fourth key): the icons show their HP, highest first.
		Tap("PartyEditUnitListManager.OnTapSort");
		Assert.Null(GameStart.Tap("MenuSortPopup.OnTapSort", popup + "SortView/List/Viewport/Content/SortButton(Clone)[3]"));
		Tap("MenuSortPopup.OnTapSort");
		int[] hp = GameStart.Screen().Split('\n').Where(l => l.Contains(list)).Select(l => int.Parse(l.Substring(l.IndexOf(list) + list.Length))).ToArray();
		Assert.Equal(3, hp.Length);
		Assert.Equal(hp.OrderByDescending(v => v), hp);
		Assert.Equal(MenuSortPopup.SortName.HP, UserData.SortData.PartyEditUnit.SortNo);

		// Filter by the first job (Bushi): its unit comes first, the others are blacked out behind it.
		Tap("PartyEditUnitListManager.OnTapSort");
		Assert.Null(GameStart.Tap("MenuSortPopup.OnTapFilter", popup + "FilterView/SortFilterArea(Clone)[1]/Area/Viewport/Content/SortFilterButton(Clone)[0]"));
		Tap("MenuSortPopup.OnTapSort");
		var page = (PartyEditUnitList)UnityEngine.Object.FindObjectsOfType(typeof(PartyEditUnitList)).Single();
		CommonMenuUnit[] icons = page.GetComponentsInChildren<CommonMenuUnit>();
		Assert.Equal(new[] { false, true, true }, icons.Select(i => i.GetFilter()));
		Assert.Equal(1, LocalMasterDataManager.GetUnit(icons[0].UnitData.id).job_id);
	}
}
