// The quest menus as a player taps them: a quest chosen on the quest map, its partner and party,
// the sortie, the battle to its clear and the result back to the home screen; a campaign quest, a
// map's quest and a map sold; and the rules they rest on: when a quest opens and may be sortied,
// the quest ready's party choice, the result's sums.
using System;
using System.Linq;
using FFOAPI;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class QuestTests : ServerTest
{
	public QuestTests() : base(MasterData.Load(Resources.DataDirectory))
	{
	}

	static bool OnScreen(string _name, string _text)
	{
		return GameStart.Screen().Split('\n').Any(l => l.EndsWith("/" + _name + ": " + _text));
	}

	static string Scene
	{
		get { return SceneManager.GetActiveScene().name; }
	}

	/// <summary>Signs in with a new account (its starting units) and opens the quest select from the home screen.</summary>
	UserState OpenQuestSelect(Action<UserState> _account = null)
	{
		Guid uuid = Guid.NewGuid();
		APIAccountManager.SaveUUIDToPrefs(uuid);
		GameStart.Boot();
		Tap("TitleManager.OnClickedGameStartBtn");
		UserState account = state.UserByUuid(uuid.ToString());
		// the first login of the day: its bonus and the news
		Tap("MenuLoginBonusPopup.OnTapGenericDialogOKButton");
		Tap("MenuNewsPopup.OnTapGenericDialogCloseButton");
		if (_account != null)
		{
			_account(account);
		}
		Tap("MainMenuFooter.OnTapQuest");
		// the quest select's first visit explains it
		Tap("MenuTutorialView.OnTapNext");
		Tap("MenuTutorialView.OnTapNext");
		return account;
	}

	[Fact]
	public void AQuestChosenOnTheMapIsFoughtToAClearAndItsResultLeadsHome()
	{
		UserState account = OpenQuestSelect();
		Assert.True(OnScreen("AreaName", "はじまりの平原"));
		// Nothing cleared yet: the area's first quest alone is on the map.
		Assert.Single(MainMenuCommonManager.QuestMap.PointList);

		Tap("MenuQuestMapPoint.OnTapPoint");
		Assert.True(OnScreen("QuestName", "平原の魔物"));
		Tap("MenuQuestSelect.OnTapSingle");
		Assert.True(OnScreen("UserName", Api.GuestName));

		Tap("PartnersScrollItem.OnTapReadyQuestButton");
		Assert.True(OnScreen("PlayerName", Api.GuestName));
		Assert.True(OnScreen("PartyTitle", "Party 1"));

		// The sortie: the quest's prologue first (skipped), then the battle in auto to its clear.
		int gil = account.gil, mana = account.mana;
		Tap("QuestReadyManager.OnTapGotoQuest");
		RunUntil(() => UnityEngine.Object.FindObjectOfType<TalkView>() != null, 10);
		Tap("TalkView.EventOnSkipButton");
		if (Scene != ActorManager.ResultSceneName)
		{
			RunUntil(() => ActorManager.IsInitialized, 10);
			Tap("InGameHUD.OnClickAutoBattleButton");
			RunUntil(() => Scene == ActorManager.ResultSceneName, 120);
		}
		EngineLoop.RunUntilIdle();
		Assert.Contains(101, account.ClearedQuests);

		// The result: the rank's rest of experience counts down to what the clear leaves, the gil and
		// mana up to what it paid.
		QuestResultReturn result = ResultMenu.QuestResultReturn;
		Assert.True(OnScreen("RestExp", (100 - result.header.exp).ToString()));
		Assert.True(OnScreen("Gil", (account.gil - gil).ToString()));
		Assert.True(OnScreen("Mana", (account.mana - mana).ToString()));
		for (int i = 0; i < 10 && Scene == ActorManager.ResultSceneName; i++)
		{
			Tap("ResultMenu.OnTapNext");
		}
		Assert.Equal(FFO.MainMenuScene, Scene);
		Assert.True(UnityEngine.Object.FindObjectOfType<MenuHome>() != null);
		Assert.True(OnScreen("GilText", account.gil.ToString()));
	}

	[Fact]
	public void AQuestOpensWhenTheOneBeforeIsClearedAndItsRankLocksTheSortie()
	{
		// The first cleared: the second (rank 2) is on the map too, locked while the rank is 1.
		UserState account = OpenQuestSelect(_a => _a.ClearedQuests.Add(101));
		Assert.Equal(2, MainMenuCommonManager.QuestMap.PointList.Count);
		MainMenuCommonManager.QuestMap.PointList.Last().OnTapPoint();
		EngineLoop.RunUntilIdle();
		Assert.True(OnScreen("QuestName", "平原の主"));
		Assert.True(OnScreen("Text", "Rank 2 or higher"));
		Assert.True(OnScreen("Name", "ベヒーモス"));
		Tap("MenuQuestSelect.OnTapSingle");
		Assert.Equal(MenuEnums.SUB_MENUID.QUEST_SELECT, MainMenu.GetNowMenuID);

		// The first quest's detail has no boss: the second's is gone.
		MainMenuCommonManager.QuestMap.PointList.First().OnTapPoint();
		EngineLoop.RunUntilIdle();
		Assert.True(OnScreen("QuestName", "平原の魔物"));
		Assert.False(OnScreen("Name", "ベヒーモス"));

		// At rank 2 it goes.
		account.rank = 2;
		Tap("MainMenuFooter.OnTapHome");
		Tap("MainMenuFooter.OnTapQuest");
		MainMenuCommonManager.QuestMap.PointList.Last().OnTapPoint();
		EngineLoop.RunUntilIdle();
		Tap("MenuQuestSelect.OnTapSingle");
		Assert.Equal(MenuEnums.SUB_MENUID.PARTNERS_SELECT, MainMenu.GetNowMenuID);
		Assert.Equal(102, MainMenu.QuestData.Quest.id);
	}

	[Fact]
	public void TheQuestReadySwipesRoundThePartiesAndSortiesWithTheOneShown()
	{
		OpenQuestSelect();
		Tap("MenuQuestMapPoint.OnTapPoint");
		Tap("MenuQuestSelect.OnTapSingle");
		Tap("PartnersScrollItem.OnTapReadyQuestButton");

		// Left of the first party is the last (the fifth); right of it the first again, then the second.
		Tap("QuestReadyManager.OnTapLeftButton");
		Assert.True(OnScreen("PartyTitle", "Party 5"));
		Tap("QuestReadyManager.OnTapRightButton");
		Tap("QuestReadyManager.OnTapRightButton");
		Assert.True(OnScreen("PartyTitle", "Party 2"));

		Tap("QuestReadyManager.OnTapGotoQuest");
		Assert.Equal(1, MainMenu.PartyNumber);
	}

	/// <summary>A map of the master (its quests) in the account, lasting an hour.</summary>
	MapQuest GiveMap(UserState _account, int _mapId)
	{
		MapQuest map = new MapQuest
		{
			user_map_id = state.NextId(),
			id = _mapId,
			quest_ids = state.Master.Maps.Single(m => m.id == _mapId).quest_ids,
			close_ts = state.UnixNow + 3600,
			is_playable = true,
		};
		_account.Maps.Add(map);
		return map;
	}

	[Fact]
	public void ACampaignQuestOfTheEventListIsChosenToItsQuestReady()
	{
		GotoMainMenu();
		// The home's event banner opens the list of the events on now.
		MainMenu.AccessBanner("EVENTLIST", null);
		EngineLoop.RunUntilIdle();
		Tap("MenuCampaignQuestItem.OnTapQuest");
		Assert.True(OnScreen("QuestName", "星祭りの小鬼"));
		Assert.True(OnScreen("Page", "1/1"));

		Tap("MenuCampaignQuestDetail.OnTapSingle");
		Tap("PartnersScrollItem.OnTapReadyQuestButton");
		Assert.Equal(301, MainMenu.QuestData.Quest.id);
		Assert.True(OnScreen("PartyTitle", "Party 1"));
	}

	[Fact]
	public void AMapQuestIsStartedFromItsMapWhichIsUsedUp()
	{
		UserState account = GotoMainMenu();
		GiveMap(account, 1);
		Tap("MainMenuHeader.OnTapMapQuest");
		Assert.True(OnScreen("Name", "古びた地図"));

		// The map's quest (the plain's boss) goes alone, with a partner, to its sortie.
		Tap("MenuMapQuestItem.OnTapQuest");
		Assert.True(OnScreen("QuestName", "平原の主"));
		Tap("MenuMapQuestDetail.OnTapSingle");
		Tap("PartnersScrollItem.OnTapReadyQuestButton");
		Tap("QuestReadyManager.OnTapGotoQuest");
		// The server made the room of the map's quest and took the map at its start.
		Assert.Equal(102, state.Rooms[account.CurrentRoomKey]);
		Assert.Empty(account.Maps);
	}

	[Fact]
	public void AMapIsSoldForItsPriceAtTheServer()
	{
		UserState account = GotoMainMenu();
		// The cave's map (200 gil) is listed first, the plain's (100) after it.
		GiveMap(account, 2);
		MapQuest kept = GiveMap(account, 1);
		int gil = account.gil;
		Tap("MainMenuHeader.OnTapMapQuest");
		Assert.True(OnScreen("Have", "2/50"));

		Tap("MenuMapQuestItem.OnTapSale");
		Assert.True(OnScreen("NextGil", (gil + 200).ToString()));
		Tap("MenuMapQuestSellPopup.OnTapYes");
		Assert.Equal(gil + 200, account.gil);
		Assert.Equal(new[] { kept }, account.Maps);
		Assert.True(OnScreen("Have", "1/50"));
		Assert.True(OnScreen("GilText", account.gil.ToString()));
	}

	[Fact]
	public void TheResultCountsItsRewardsAndShowsTheRankReached()
	{
		GameStart.Boot();
		// Before the quest: rank 1 at 90 exp; the clear gives 40 exp (rank 2 at 100), boosted gil
		// and mana, and a soul found twice with one more from a boost.
		MainMenu.Header = new Header { rank = 1, exp = 90 };
		MainMenu.Partys = new[] { new Party { units = new[] { new Unit { id = 1001 } } } };
		ResultMenu.QuestResultReturn = new QuestResultReturn
		{
			header = new Header { rank = 2, exp = 130 },
			exp = 40,
			bonus_gil = 150,
			bonus_mana = 80,
			items = new Questitem { souls = new[] { new Questitem.Questsoul { soul_id = 1, count = 2, bonus_count = 1 } } },
			parts = new Questitem(),
			missions = new QuestMission[0],
			clear_mission_ids = new int[0],
			achievement_notices = new AchievementNotice[0],
		};
		EngineLoop.LoadSceneNow(ActorManager.ResultSceneName);
		EngineLoop.RunUntilIdle();

		// The counting ends: the bonuses, the new rank, the exp to rank 3 (300).
		Assert.True(OnScreen("Gil", "150"));
		Assert.True(OnScreen("Mana", "80"));
		Assert.True(OnScreen("Rank", "Rank 2"));
		Assert.True(OnScreen("RestExp", "170"));
		Assert.True(OnScreen("Prev", "1"));
		Assert.True(OnScreen("Next", "2"));
		Tap("ResultRankUpPopup.OnTapGenericDialogOKButton");

		// The next page with content: the items.
		Tap("ResultMenu.OnTapNext");
		Assert.True(OnScreen("Count", "x3"));
	}
}
