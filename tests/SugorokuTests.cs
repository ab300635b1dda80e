// The sugoroku board: a throw that moves the board and gives the reward of the square it stops on,
// and the rules that rest under it: the dice stock coming back with time, and what a facility's next
// level costs and needs.
using System;
using FFOAPI;
using FFO_LocalMaster;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class SugorokuTests : ServerTest
{
	public SugorokuTests() : base(MasterData.Load(Resources.DataDirectory))
	{
	}

	[Fact]
	public void ARollMovesTheBoardAndTheSquareItStopsOnGivesItsReward()
	{
		UserState me = GotoMainMenu();
		Assert.Null(GameStart.Tap("MainMenuFooter.OnTapSugoroku", null));
		EngineLoop.RunUntilIdle();

		// A loaded die (always 1) takes the player from the start to the gil square.
		me.DieId = 1;
		int gil = me.gil;
		Assert.Null(GameStart.Tap("MenuSugoroku.OnTapThrowDice", null));
		EngineLoop.RunUntilIdle();
		Assert.Null(GameStart.Tap("SugorokuDiceTableView.OnTapStopButton", null));
		EngineLoop.RunFrames(90);
		EngineLoop.RunUntilIdle();
		Assert.Equal(1, me.SugorokuPosition);
		Assert.Equal(gil + 100, me.gil);
		Assert.Contains("EventGetItem/Dialog/Infomation: ギル　×100", GameStart.Screen());

		Assert.Null(GameStart.Tap("SugorokuEventGetItemTableView.OnTapGenericDialogOKButton", null));
		EngineLoop.RunUntilIdle();
		Assert.Contains("Table/NowStockText: Throws 2", GameStart.Screen());
	}

	[Fact]
	public void TheDiceStockComesBackWhenItsTimeIsUp()
	{
		GameStart.Boot();
		new GameObject("SugorokuConst").AddComponent<MenuSugorokuConst>();
		var table = new GameObject("DiceTable").AddComponent<SugorokuDiceTableView>();
		EngineLoop.RunFrames(1);

		// A throw from a full stock of three: the next one comes back in three hours.
		DateTime now = DateTime.Now;
		state.Now = () => now;
		user.DieId = 1;
		SugorokuCastReturn cast = Call<SugorokuCastReturn>(cb => HttpLitJsonRequest.SugorokuCast(false, cb));
		Assert.Equal(2, cast.cast_point);
		Assert.Equal(state.UnixNow + 3 * 3600, cast.next_cast_time);
		table.SetNowStock(cast.cast_point);
		table.SetNextThrowTime(cast.next_cast_time);
		EngineLoop.RunFrames(1);
		Assert.Contains("NextThrowTimeText: 02:59:5", GameStart.Screen());

		// Once its time is up, the stock asks the server and counts the one that came back.
		state.Now = () => now.AddHours(3);
		table.SetNextThrowTime(DateTime.Now.AddSeconds(-1));
		EngineLoop.RunUntilIdle();
		Assert.Equal(3, table.StockCnt);
		Assert.Equal(3, MainMenu.SugorokuData.cast_point);
	}

	[Fact]
	public void AFacilityLevelCostsGilOrGemsAndOpensByRank()
	{
		LoadMasterData();
		MainMenu.SugorokuFacility = Call<SugorokuFacilityReturn>(cb => HttpLitJsonRequest.SugorokuFacility(cb));
		facilitiesFacility dojo = LocalMasterDataManager.GetFacilities(6);
		facilitiesFacility room = LocalMasterDataManager.GetFacilities((int)FacilityType.FRIENDMAX);
		Func<facilitiesFacility, MenuSugorokuConst.FacilityUpgradeState> check = f =>
			MenuSugorokuConst.CheckUpGrade(f, MenuSugorokuConst.GetFacilityParameter(f, 0), MenuSugorokuConst.GetFacilityParameter(f, 1));

		// Level 2 of the dojo costs 1000 gil, of the friend room 100 gems.
		MainMenu.Header = new Header { rank = 1, gil = 999, gem = 99 };
		Assert.Equal(MenuSugorokuConst.FacilityUpgradeState.NOT_ENOUGH, check(dojo));
		Assert.Equal(MenuSugorokuConst.FacilityUpgradeState.NOT_ENOUGH, check(room));
		MainMenu.Header = new Header { rank = 1, gil = 1000, gem = 100 };
		Assert.Equal(MenuSugorokuConst.FacilityUpgradeState.POSSIBLE, check(dojo));
		Assert.Equal(MenuSugorokuConst.FacilityUpgradeState.POSSIBLE, check(room));

		// The server takes the gems; level 3 opens at rank 5, and is the last.
		user.gem = 100;
		MainMenu.SugorokuFacility.facilities = Call<SugorokuFacilityLvReturn>(cb => HttpLitJsonRequest.SugorokuFacilityLv(room.facility_id, cb)).facilities;
		Assert.Equal(0, user.gem);
		Assert.Equal(MenuSugorokuConst.FacilityUpgradeState.NOT_UNLOCK, check(room));
		user.rank = 5;
		user.gem = 200;
		MainMenu.SugorokuFacility.facilities = Call<SugorokuFacilityLvReturn>(cb => HttpLitJsonRequest.SugorokuFacilityLv(room.facility_id, cb)).facilities;
		Assert.Equal(MenuSugorokuConst.FacilityUpgradeState.LEVEL_MAX, check(room));

		// A dojo goes up only while the player stands on its square.
		user.gil = 1000;
		Assert.Null(Call<SugorokuFacilityLvReturn>(cb => HttpLitJsonRequest.SugorokuFacilityLv(dojo.facility_id, cb, e => { })));
		Assert.Equal(1000, user.gil);
	}
}
