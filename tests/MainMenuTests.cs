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

	/// <summary>A new account with a copy of its leader out of the parties, past the login's popups to the unit menu.</summary>
	FFOAPI.Unit LoginToTheUnitMenuWithACopyOfTheLeader()
	{
		LoginToHome();
		FFOAPI.Unit leader = Player.FindUnit(Player.Parties[0][0]);
		var copy = new FFOAPI.Unit { id = leader.id, user_id = Player.uid, user_unit_id = state.NextId(), accessories = new FFOAPI.Accessoryset() };
		Player.Units.Add(copy);
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		return copy;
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

		// The important news tapped in the list shows its detail and is read: one unread fewer, and no
		// important news popup at the next home visit; the header's title of the menu is hidden there.
		Tap("MenuNewsPopup.OnTapNews", "0");
		Assert.Contains("NewsPopup/Dialog/NewsList: Log in each day", GameStart.Screen());
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Assert.Contains(1, Player.ReadInformations);
		Assert.Contains("Home(Clone)/NewsUnreadBack/Count: 2", GameStart.Screen());
		Tap("MainMenuFooter.OnTapMenu");
		Assert.Contains("MainMenuHead/Title/MenuName: メニュー", GameStart.Screen());
		Tap("MainMenuFooter.OnTapHome");
		Assert.DoesNotContain("NewsPopup", GameStart.Screen());
		Assert.DoesNotContain("MenuName", GameStart.Screen());
		// The party shown again at home is lit again.
		Assert.True(PartyPreviewDisp.PreviewLightsParent.activeSelf);
		Tap("MainMenuFooter.OnTapUnit");
		Assert.Equal(MenuEnums.SUB_MENUID.UNIT_MENU, MainMenu.GetNowMenuID);
		Assert.Contains("UnitMenu(Clone)/PartyTitle: Party 1", GameStart.Screen());
	}

	[Fact]
	public void TheHomesBannersTurnByTheArrowsAndEveryTenSeconds()
	{
		LoginToHome();
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		// Only the banner in the middle is active.
		Func<string> shown = () => UnityEngine.Object.FindObjectsOfType<BannerObject>().Single().name;

		string before = shown();
		Tap("MenuHome.OnTapRight");
		Assert.NotEqual(before, shown());
		before = shown();
		RunUntil(() => shown() != before, 10.5f);
		float turned = Time.time;
		before = shown();
		RunUntil(() => shown() != before, 10.5f);
		Assert.InRange(Time.time - turned, 9.5f, 10.5f);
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
		Assert.Contains("ResultDialog/Dialog/NextStatus: 920", screen);
		Assert.Contains("MainMenuHead/ManaText: 400", screen);
		Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("PowerUpUnitManager"));
		// Closed, the dialogs' texts are off the screen and the row shows its plain value again.
		Tap("PowerUpUnitResultDialog.OnTapGenericDialogOKButton");
		screen = GameStart.Screen();
		Assert.Contains("HpStatus/Status: 920", screen);
		Assert.DoesNotContain("SoulView/", screen);
		Assert.DoesNotContain("ResultDialog/", screen);
		Assert.DoesNotContain("StatusForSelect/", screen);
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
		// Each slot names its new member.
		string screen = GameStart.Screen();
		Assert.Contains(party + "Unit0/Name: ミラ", screen);
		Assert.Contains(party + "Unit1/Name: アレス", screen);
		Tap("MenuPartyList.OnTapOK");

		Assert.Equal(new[] { before[1], before[0], before[2] }, Player.Parties[0]);
		Tap("MainMenuFooter.OnTapHome");
		Assert.Contains("Home(Clone)/UnitDetailView/Name: ミラ", GameStart.Screen());
	}

	[Fact]
	public void PartyEditShowsATappedListUnitsDetailAndTheSameTapClosesIt()
	{
		FFOAPI.Unit spare = LoginToTheUnitMenuWithACopyOfTheLeader();
		Tap("MenuUnitMenu.OnTapPartyEdit");
		const string list = "MainMenu/_MenuParent/PartyList(Clone)/UnitListManager/Lists/PartyEditUnitList(Clone)";
		Transform icons = GameObject.Find(list).transform;
		int n = Enumerable.Range(0, icons.childCount).Single(i => icons.GetChild(i).GetComponent<CommonMenuUnit>().UnitData.user_unit_id == spare.user_unit_id);
		string icon = list + "/MenuIconManager.CommonMenuUnitIcon(Clone)[" + n + "]/CommonMenuUnit.OnTapIcon";
		Assert.DoesNotContain("PartyList(Clone)/UnitDetailMenu/", GameStart.Screen());

		// The spare (out of the parties) tapped: its detail; the same tap again closes it.
		Tap(icon);
		Assert.Contains("PartyList(Clone)/UnitDetailMenu/UnitName: " + LocalMasterDataManager.GetUnit(spare.id).name, GameStart.Screen());
		Tap(icon);
		Assert.DoesNotContain("PartyList(Clone)/UnitDetailMenu/", GameStart.Screen());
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

	[Fact]
	public void UnitDetailShowsTheChosenMembersStatusThenItsEquipmentThenItsAbilities()
	{
		LoginToHome();
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Assert.Null(GameStart.Tap("MenuUnitMenu.OnTapUnit", "1"));
		EngineLoop.RunUntilIdle();
		Tap("UnitDetailMenu.OnTapUnitDetail");

		// The second member (ミラ): her statuses as the parameter calculation gives them.
		FFOAPI.Unit mira = MainMenu.Partys[0].units[1];
		var param = UnitParameterCalculation.CalculateUnitALLParameterByInGame(mira);
		string screen = GameStart.Screen();
		Assert.Contains("UnitDetailPopup/Dialog/UnitHeader/UnitName: ミラ", screen);
		Assert.Contains("UnitDetailPopup/Dialog/Status/Hp: HP " + param.HP, screen);
		Assert.Contains("UnitDetailPopup/Dialog/Status/Mstr: 魔攻 " + param.MSTR, screen);

		Tap("UnitDateilPopup.OnTapRight");
		Assert.Contains("UnitDetailPopup/Dialog/Equipment/WeaponPosition/MenuIconManager.CommonMenuWeaponIcon(Clone)", GameStart.Screen());
		Tap("UnitDateilPopup.OnTapRight");
		Assert.Contains("UnitDetailPopup/Dialog/Abilities/AbilityParent/MenuIconManager.CommonMenuAbilityIcon(Clone)/Name: ファイア", GameStart.Screen());

		Tap("UnitDateilPopup.OnTapGenericDialogCloseButton");
		Assert.DoesNotContain("UnitDetailPopup/Dialog", GameStart.Screen());
	}

	[Fact]
	public void EquipmentChangePutsTheChosenWeaponOnTheLeaderAtTheServer()
	{
		LoginToHome();
		FFOAPI.Unit leader = Player.FindUnit(Player.Parties[0][0]);
		var spare = new FFOAPI.Weapon { id = leader.weapon.id, user_id = Player.uid, user_weapon_id = state.NextId(), labels = new string[0] };
		Player.Weapons.Add(spare);
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("UnitDetailMenu.OnTapEquipment");
		Tap("EquipmentChangeUnitManager.OnTapWeapon");
		Assert.Equal(MenuEnums.SUB_MENUID.EQUIPMENT_SELECT, MainMenu.GetNowMenuID);

		// The list holds the spare weapon only (the one worn shows as the current one); choose it and confirm.
		Tap("MainMenu/_MenuParent/EquipmentSelect(Clone)/ScrollRect/Viewport/Content/MenuIconManager.CommonMenuWeaponIcon(Clone)/CommonMenuWeapon.OnTapIcon");
		Tap("MenuEquipmentSelect.OnTapChange");
		Tap("EquipmentConfirmationPopup.OnTapGenericDialogYesButton");

		Assert.Equal(spare.user_weapon_id, leader.weapon.user_weapon_id);
		Assert.Equal(leader.user_unit_id, spare.user_unit_id);
		Assert.Equal(MenuEnums.SUB_MENUID.EQUIPMENT_CHANGE_UNIT, MainMenu.GetNowMenuID);
	}

	[Fact]
	public void EquipmentPowerUpMergesTheMaterialIntoTheWeaponForGil()
	{
		LoginToHome();
		FFOAPI.Weapon target = Player.FindUnit(Player.Parties[0][0]).weapon;
		var material = new FFOAPI.Weapon { id = target.id, user_id = Player.uid, user_weapon_id = state.NextId(), labels = new string[0] };
		Player.Weapons.Add(material);
		Player.gil = 5000;
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("MenuUnitMenu.OnTapEquipmentPowerUp");
		Assert.Equal(MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT_SELECT, MainMenu.GetNowMenuID);
		Tap("MainMenu/_MenuParent/PowerUPEquipmentSelect(Clone)/ScrollRect/Viewport/Content/MenuIconManager.CommonMenuWeaponIcon(Clone)[0]/CommonMenuWeapon.OnTapIcon");
		Assert.Equal(MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT, MainMenu.GetNowMenuID);
		Tap("MenuTutorialView.OnTapNext");

		// The list holds what may be merged (the spare); choose it, power up and confirm.
		Tap("MainMenu/_MenuParent/PowerUPEquipment(Clone)/ScrollRect/Viewport/Content/MenuIconManager.CommonMenuWeaponIcon(Clone)/CommonMenuWeapon.OnTapIcon");
		string preview = GameStart.Screen().Split('\n').Single(l => l.Contains("EquipView/NextLevel: "));
		Tap("MenuPowerUPEquipment.OnTapPowerUP");
		Tap("PowerUpEquipConfirmationDialog.OnTapGenericDialogYesButton");

		// The server gives what the preview counted: the material's add_exp at its level.
		var rows = LocalMasterDataManager.GetWeaponParameter(LocalMasterDataManager.GetWeapon(material.id).weapon_archetype_id).parameters;
		Assert.DoesNotContain(material, Player.Weapons);
		Assert.Equal(rows[0].add_exp, target.exp);
		Assert.Contains(preview.Replace("NextLevel", "Level"), GameStart.Screen());
		Assert.True(Player.gil < 5000);
		Assert.Contains("PowerUPEquipment(Clone)/HaveGillNumeText: " + Player.gil, GameStart.Screen());
	}

	[Fact]
	public void EquipmentSellTakesTheSpareWeaponForGilByItsRarity()
	{
		LoginToHome();
		FFOAPI.Weapon worn = Player.FindUnit(Player.Parties[0][0]).weapon;
		var spare = new FFOAPI.Weapon { id = worn.id, user_id = Player.uid, user_weapon_id = state.NextId(), labels = new string[0] };
		Player.Weapons.Add(spare);
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("MenuUnitMenu.OnTapEquipmentSell");

		// Only what no unit wears is listed: the spare. Choose it, sell, confirm.
		Tap("MainMenu/_MenuParent/EquipmentSell(Clone)/ScrollRect/Viewport/Content/MenuIconManager.CommonMenuWeaponIcon(Clone)/CommonMenuWeapon.OnTapIcon");
		Tap("MenuEquipmentSell.OnTapSell");
		Tap("EquipSellConfirmationDialog.OnTapGenericDialogYesButton");

		int price = Api.SellGilPerRarity * LocalMasterDataManager.GetWeapon(spare.id).rarity;
		Assert.DoesNotContain(spare, Player.Weapons);
		Assert.Equal(price, Player.gil);
		Assert.Contains("MainMenuHead/GilText: " + price, GameStart.Screen());
	}

	[Fact]
	public void LimitOverUsesACopyOfTheUnitForAPoint()
	{
		FFOAPI.Unit copy = LoginToTheUnitMenuWithACopyOfTheLeader();
		FFOAPI.Unit leader = Player.FindUnit(Player.Parties[0][0]);
		Tap("UnitDetailMenu.OnTapLimitBreak");
		Assert.Equal(MenuEnums.SUB_MENUID.LIMIT_OVER_UNIT, MainMenu.GetNowMenuID);

		// The material list holds the copy only; choose it, then limit over and confirm.
		Tap("MenuLimitOverUnit.OnTapSelectUnit");
		Tap("MenuTutorialView.OnTapNext");
		Tap("MainMenu/_MenuParent/LimitOverUnit(Clone)/SelectPopup/ScrollRect/Viewport/Content/MenuIconManager.CommonMenuUnitIcon(Clone)/CommonMenuUnit.OnTapIcon");
		Tap("MenuLimitOverUnitPopup.OnTapGenericDialogYesButton");
		Tap("MenuLimitOverUnit.OnTapLimitOver");
		Tap("MenuLimitOverUnitConfirmationPopup.OnTapGenericDialogYesButton");

		Assert.Equal(1, leader.limitover);
		Assert.DoesNotContain(copy, Player.Units);
		Assert.Equal(1, MainMenu.UnitData.limitover);

		// The show counts the statuses up to the new point; its button ends it, back on the menu.
		var param = UnitParameterCalculation.CalculateUnitALLParameterByInGame(leader);
		RunUntil(() => GameStart.Screen().Contains("StateWindow/AddHP: +" + (param.HP - UnitParameterCalculation.CalculateUnitALLParameterByInGame(copy).HP)), 5f);
		Tap("UnitSubMenuButton.EventTouchButton");
		Assert.Equal(MenuEnums.SUB_MENUID.LIMIT_OVER_UNIT, MainMenu.GetNowMenuID);
		string screen = GameStart.Screen();
		Assert.DoesNotContain("StateWindow", screen);
		Assert.Contains("MainMenuCommonManager/MainMenuFoot/", screen);
	}

	[Fact]
	public void UnitReleaseLetsAUnitOutOfPartyGoForMana()
	{
		FFOAPI.Unit spare = LoginToTheUnitMenuWithACopyOfTheLeader();
		Tap("MenuUnitMenu.OnTapUnitRelease");
		Tap("MenuTutorialView.OnTapNext");
		Assert.Equal(MenuEnums.SUB_MENUID.UNIT_RELEASE, MainMenu.GetNowMenuID);

		// The list holds every unit (party members cannot be chosen); the spare is the last.
		Tap("MainMenu/_MenuParent/UnitRelease(Clone)/UnitScroll/Viewport/Content/MenuIconManager.CommonMenuUnitIcon(Clone)[3]/CommonMenuUnit.OnTapIcon");
		Tap("MenuUnitRelease.OnTapRelease");
		Tap("UnitReleaseConfirmationDialog.OnTapGenericDialogYesButton");

		int mana = LocalMasterDataManager.GetUnit(spare.id).release_point_base * LocalMasterDataManager.GetUnitReleasePointRate(1).rate / 100;
		Assert.DoesNotContain(spare, Player.Units);
		Assert.Equal(3, Player.Units.Count);
		Assert.Equal(mana, Player.mana);
		Assert.Contains("MainMenuHead/ManaText: " + mana, GameStart.Screen());
	}

	[Fact]
	public void AsteriskSetGivesTheLeaderAnAbilityOfAnotherUnitForMana()
	{
		LoginToHome();
		FFOAPI.Unit leader = Player.FindUnit(Player.Parties[0][0]), mage = Player.FindUnit(Player.Parties[0][1]);
		var spare = new FFOAPI.Unit { id = mage.id, user_id = Player.uid, user_unit_id = state.NextId(), accessories = new FFOAPI.Accessoryset() };
		Player.Units.Add(spare);
		Player.mana = 5000;
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("UnitDetailMenu.OnTapAsterisk");
		Assert.Equal(MenuEnums.SUB_MENUID.UNIT_ABILITY_TOP, MainMenu.GetNowMenuID);
		Tap("MenuUnitAbilityTop.OnTapAsterisk");
		Assert.Equal(MenuEnums.SUB_MENUID.SELECT_ASTERISK_ABILITY, MainMenu.GetNowMenuID);
		// The abilities of the other units that the leader lacks; the first is the mage's Fire.
		Tap("MainMenu/_MenuParent/SelectAsteriskAbility(Clone)/ScrollRect/Viewport/Content/AsteriskAbilityScrollItem(Clone)[0]/AsteriskAbilityScrollItem.OnTapSelf");
		Assert.Equal(MenuEnums.SUB_MENUID.SELECT_ASTERISK_UNIT, MainMenu.GetNowMenuID);
		int fire = MainMenu.AbilityData.AbilityID;

		// The units that have it: the mage in the party (not choosable), then the spare.
		Tap("MainMenu/_MenuParent/SelectAsteriskUnit(Clone)/ScrollRect/Viewport/Content/MenuIconManager.CommonMenuUnitIcon(Clone)[1]/CommonMenuUnit.OnTapIcon");
		Tap("AsteriskConfimationDailog.OnTapGenericDialogYesButton");

		Assert.Equal(fire, leader.ability_id);
		Assert.Equal(5000 - LocalMasterDataManager.GetAbilityById(fire).mana, Player.mana);
		Assert.DoesNotContain(spare, Player.Units);
		Assert.Contains("UnitSubMenu/EventAbility/D2/SkillName: ファイア", GameStart.Screen());

		// The show's start is skipped, a touch ends it: back on the leader's abilities, the set one with them.
		Tap("EventAbility.OnTapSkip");
		GameStart.Touch(new Vector2(540, 960));
		EngineLoop.RunUntilIdle();
		Assert.Equal(MenuEnums.SUB_MENUID.UNIT_ABILITY_TOP, MainMenu.GetNowMenuID);
		string screen = GameStart.Screen();
		Assert.Contains("UnitAbilityTop(Clone)/AbilityIconView/AsteriskParent/MenuIconManager.CommonMenuAsteriskIcon(Clone)/Name: ファイア", screen);
		Assert.Contains("MainMenuHead/ManaText: " + Player.mana, screen);
		Assert.Contains("MainMenuCommonManager/MainMenuFoot/", screen);
		Assert.DoesNotContain("EventAbility/D2", screen);
	}

	[Fact]
	public void ASupportAbilitySetShowsOnTheAbilityScreenAndInTheUnitDetail()
	{
		LoginToHome();
		Player.FindUnit(Player.Parties[0][0]).ability_id = 202;
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("UnitDetailMenu.OnTapUnitDetail");
		Tap("UnitDateilPopup.OnTapRight");
		Tap("UnitDateilPopup.OnTapRight");
		Assert.Contains("UnitDetailPopup/Dialog/Abilities/AsteriskParent/MenuIconManager.CommonMenuAsteriskIcon(Clone)/Name: 魔力アップ", GameStart.Screen());
		Tap("UnitDateilPopup.OnTapGenericDialogCloseButton");
		Tap("UnitDetailMenu.OnTapAsterisk");
		Assert.Contains("UnitAbilityTop(Clone)/AbilityIconView/AsteriskParent/MenuIconManager.CommonMenuAsteriskIcon(Clone)/Name: 魔力アップ", GameStart.Screen());
	}

	[Fact]
	public void AbilityScreenShowsTheLeadersActionAndSupportAbilitiesAndTheTappedOnesDetail()
	{
		LoginToHome();
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuFooter.OnTapUnit");
		Tap("UnitDetailMenu.OnTapAsterisk");
		const string icon = "MainMenu/_MenuParent/UnitAbilityTop(Clone)/AbilityIconView/AbilityParent/MenuIconManager.CommonMenuAbilityIcon(Clone)";
		const string detail = "UnitAbilityTop(Clone)/AbilityDetail/Detail/";

		// The action ability: its MP cost and recast; the support ability: its text only.
		Tap(icon + "[0]/CommonMenuAbility.OnTapIcon");
		string screen = GameStart.Screen();
		Assert.Contains(detail + "Name: スラッシュ", screen);
		Assert.Contains(detail + "ActiveInfo/CostMP: 10", screen);
		Tap(icon + "[1]/CommonMenuAbility.OnTapIcon");
		screen = GameStart.Screen();
		Assert.Contains(detail + "Name: HPアップ", screen);
		Assert.Contains(detail + "Explanation: 最大HPが5%上がる。", screen);
		Assert.DoesNotContain(detail + "ActiveInfo", screen);
	}

	[Fact]
	public void SoulPopupShowsTheAccountsSoulsByColourAndLevel()
	{
		LoginToHome();
		Player.Souls[1] = 7;
		Player.Souls[4] = 3;
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		Tap("MainMenuHeader.OnTapItem");

		// Each colour lists its souls by level (red 1, 3; blue 2, 4), with the count the server has.
		const string list = "MenuPopupManager/SoulPopup/Dialog/Scroll/";
		string[] souls = GameStart.Screen().Split('\n').Where(l => l.StartsWith(list)).Select(l => l.Substring(list.Length)).ToArray();
		Assert.Equal(new[] { "Red/MenuIconManager.CommonSoulIcon(Clone)/MustNum: 7", "Red/MenuIconManager.CommonSoulIcon(Clone)/MustNum: 0",
			"Blue/MenuIconManager.CommonSoulIcon(Clone)/MustNum: 0", "Blue/MenuIconManager.CommonSoulIcon(Clone)/MustNum: 3" }, souls);

		Tap("MenuSoulPopup.OnTapGenericDialogCloseButton");
		Assert.DoesNotContain(list, GameStart.Screen());
	}
}
