// The rules of the server client: HttpLitJsonRequest against the game server stand-in, run in the
// test process on a loopback port.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using FFOAPI;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class ServerClientTests : GameTest
{
	readonly GameServer server;
	readonly ServerState state;
	readonly UserState user;
	readonly string sid;

	public ServerClientTests()
	{
		// The state starts from an empty MasterData, so each test adds only the master rows its
		// requests read.
		state = new ServerState(new MasterData());
		server = new GameServer(state);
		int port = FreePort();
		server.Start(port);
		// Only the client's address is set here; Dispose sets it back to null after stopping the
		// server.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		// The app is there as in the game: a refused request shows its dialog.
		GameStart.Boot();
		// The account and its session are made directly in the server's state, with no login
		// request. The client is then given the session id, so every later request goes in as this
		// user.
		user = state.CreateUser(Guid.NewGuid().ToString(), "Tester");
		sid = state.NewSession(user);
		HttpLitJsonRequest.SessionID = sid;
	}

	/// <summary>
	/// The server is stopped before the address and session are cleared. The base class's Dispose
	/// runs last.
	/// </summary>
	public override void Dispose()
	{
		server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		HttpLitJsonRequest.SessionID = null;
		base.Dispose();
	}

	static int FreePort()
	{
		// Binding to port 0 lets the system choose an unused loopback port. The probe is stopped
		// so the server can bind to that same port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Sends a request and runs the loop until it has been answered; the callback's result.</summary>
	static T Call<T>(Func<Action<T>, Coroutine> request) where T : class
	{
		// If the callback never runs, result stays null. That is how an unanswered request shows
		// up as null at 676.
		T result = null;
		request(r => result = r);
		EngineLoop.RunUntilIdle();
		// After the loop goes idle, the client must not still be waiting on a connection.
		// Otherwise the result would come from a request that had not finished.
		Assert.False(HttpLitJsonRequest.ConnectWaiting);
		// Logged errors are turned into strings so a failing assert lists their messages.
		Assert.Empty(EngineLoop.Errors.Select(e => e.ToString()));
		return result;
	}

	Unit AddUnit(int unitId)
	{
		// Each unit gets a fresh id from the state's counter and is owned by the test user.
		var unit = new Unit { id = unitId, user_id = user.uid, user_unit_id = state.NextId() };
		user.Units.Add(unit);
		return unit;
	}

	[Fact]
	public void AnAnswerIsReadIntoItsReturnAndTheSessionIsKeptAndSent()
	{
		Unit leader = AddUnit(1001);
		user.Parties[0] = new[] { leader.user_unit_id, 0, 0 };
		user.gil = 1200;
		// Both quests share archetype 10, so the quest list groups them under one archetype, in
		// the order they were added (665 and 666).
		state.Master.Areas.Add(new MasterData.AreaRow
		{
			area_id = 1,
			quests =
			{
				new Quest { id = 101, quest_archetype_id = 10, difficulty = "NORMAL", missions = new[] { new QuestMission { id = 7, type = "CLEAR" } } },
				new Quest { id = 102, quest_archetype_id = 10, difficulty = "HARD", close_at = 4000000000 },
			},
		});
		// Quest 101 is marked cleared but its mission 7 is not, which 667 and 668 check
		// separately. Quest 102 stays uncleared, which sets is_quest_non_cleared (672).
		user.ClearedQuests.Add(101);

		UserProfileReturn profile = Call<UserProfileReturn>(cb => HttpLitJsonRequest.GetProfileUser(cb));
		Assert.Equal("Tester", profile.header.name);
		Assert.Equal(1200, profile.header.gil);
		Assert.Equal(user.room_id, profile.room_id);
		Assert.Equal(1001, profile.unit.id);
		Assert.Equal(sid, profile.sid);
		Assert.Equal(sid, HttpLitJsonRequest.SessionID);

		QuestListReturn list = Call<QuestListReturn>(cb => HttpLitJsonRequest.QuestList(1, cb));
		QuestListReturn.QuestArchetypes archetype = Assert.Single(list.quest_archetypes);
		Assert.Equal(new[] { "NORMAL", "HARD" }, archetype.quests.Select(q => q.difficulty));
		Assert.True(archetype.quests[0].is_cleared);
		Assert.False(archetype.quests[0].missions[0].is_cleared);
		// 4000000000 is above int.MaxValue (2147483647). The UL check shows the value comes back
		// whole as an unsigned 64-bit number.
		Assert.Equal(4000000000UL, archetype.quests[1].close_at);
		Assert.Equal(leader.user_unit_id, list.parties[0].units.Single().user_unit_id);
		Assert.Empty(list.parties[1].units);
		Assert.True(list.is_quest_non_cleared);

		// The session id goes with every request: without it the server answers nothing.
		HttpLitJsonRequest.SessionID = null;
		Assert.Null(Call<UserHeaderReturn>(cb => HttpLitJsonRequest.GetHeader(cb)));
	}

	[Fact]
	public void AFailedRequestReachesTheErrorCallbackOrEndsWithoutItsCallback()
	{
		// A request the server refuses: its error code reaches the error callback.
		HttpLitJsonRequest.SessionID = "not-a-session";
		FFOHttpError error = null;
		bool answered = false;
		// The invalid session id makes the server refuse the request. Only the error callback
		// runs, carrying InvalidSession.
		HttpLitJsonRequest.Informations("home", 1, r => answered = true, e => error = e);
		EngineLoop.RunUntilIdle();
		Assert.False(answered);
		Assert.Equal(ApiError.InvalidSession, error.app_error_code);

		// No server at the address: a non-API error; without an error callback the request ends
		// without calling back, and a caller yielding on it goes on.
		server.Stop();
		error = null;
		HttpLitJsonRequest.Informations("home", 1, r => answered = true, e => error = e);
		EngineLoop.RunUntilIdle();
		Assert.Equal(HttpLitJsonRequest.NonAPIErrorCode, error.app_error_code);

		// DateCheck is called without an error callback, and its coroutine is yielded on by
		// Waiter. Refusing the retry dialog ends that coroutine without calling back, and Done
		// shows the caller went on.
		var after = new GameObject("caller").AddComponent<Waiter>();
		after.StartCoroutine(after.WaitFor(() => HttpLitJsonRequest.DateCheck(r => answered = true)));
		EngineLoop.RunUntilIdle();
		// The player gives up retrying.
		GameStart.Tap("GlobalDialog.OnTapGenericDialogNoButton", null);
		EngineLoop.RunUntilIdle();
		Assert.True(after.Done);
		Assert.False(answered);
		Assert.False(HttpLitJsonRequest.ConnectWaiting);
	}

	/// <summary>Every request of the client, answered from the server's state and read into its Return.</summary>
	[Fact]
	public void EveryRequestRoundTripsWithTheStandInServer()
	{
		MasterData master = state.Master;
		// Area 2 is an event area, so AreaList(1) returns it and AreaList(0) returns area 1 (797
		// and 798).
		master.Areas.Add(new MasterData.AreaRow { area_id = 1, quests = { new Quest { id = 101, quest_archetype_id = 10, difficulty = "NORMAL" } } });
		master.Areas.Add(new MasterData.AreaRow { area_id = 2, is_event = true, quests = { new Quest { id = 201, quest_archetype_id = 20, difficulty = "HARD" } } });
		var single = new GachaConsumes { SINGLE = new GachaConsumes.GachaConsumeSingle { consume_amount = 5 } };
		master.Gachas.Add(new MasterData.GachaRow { gacha = new Gacha { id = 1, consumes = single }, unit_ids = new[] { 1001, 1002 } });
		master.Gachas.Add(new MasterData.GachaRow { gacha = new Gacha { id = 2, fixed_count = 1 }, is_tutorial = true, unit_ids = new[] { 1003 } });
		// The supplement's price of 10 and the die's price of 5 come out of the gems at 847. The
		// supplement's rate of 50 comes back as the item boost's rate at 845.
		master.Supplements.Add(new MasterData.ItemRow { id = 1, price = 10, rate = 50, sec = 600 });
		master.Dice.Add(new MasterData.ItemRow { id = 3, price = 5 });
		// This bonus arrives as a second present beside the map mail, giving the count of 2 at
		// 765. Opening both presents at 788 lifts gil from 1000 to 1500.
		master.LoginBonuses.Add(new LoginBonuses { login_bonus_id = 1, reward = new LoginBonuses.LoginBonusReward { kind = "PARAMETER", item_id = 2, count = 500 } });
		var reward = new InsideMissionListReturn.InsideMission.MissionReward { kind = "SOUL", item_id = 4, count = 2 };
		// Progress 1 at 743 meets mission_param 1, so mission 9 reads as cleared (792). Receiving
		// it adds the 2 souls of id 4 checked at 794.
		master.Missions.Add(new MasterData.MissionRow { type = "normal", mission = new InsideMissionListReturn.InsideMission { mission_id = 9, mission_param = 1, reward = reward } });
		// The map's gil of 100 is what selling map 77 pays at 813. That is why 834 expects 1500 +
		// 100 - 2 * PowerUpGil.
		master.Maps.Add(new MasterData.MapRow { id = 7, sec = 3600, quest_ids = new[] { 201 }, gil = 100 });
		// The first id listed is the board's current one (849), and 6 is the one shifted to at
		// 851.
		master.Sugorokus.AddRange(new[] { 5, 6 });
		user.OpenAreas.Add(1);
		user.gem = 200;
		user.gil = 1000;
		Unit first = AddUnit(1001), second = AddUnit(1002), spare = AddUnit(1004);
		user.Parties[0] = new[] { first.user_unit_id, second.user_unit_id, 0 };
		// The equipment's master rows (a material gives its level's add_exp: the sword 50, the armour 40).
		LocalMasterData local = MasterData.Load(Resources.DataDirectory).Local;
		master.Local = ScriptableObject.CreateInstance<LocalMasterData>();
		master.Local.WeaponsLM = local.WeaponsLM;
		master.Local.WeaponParametersLM = local.WeaponParametersLM;
		master.Local.ArmorsLM = local.ArmorsLM;
		master.Local.ArmorParametersLM = local.ArmorParametersLM;
		// There are three swords of the same id: the first is powered up with the other two as
		// materials.
		var weapons = Enumerable.Range(0, 3).Select(i => new Weapon { id = 1, user_weapon_id = state.NextId(), user_id = user.uid }).ToList();
		var armors = Enumerable.Range(0, 2).Select(i => new Armor { id = 1, user_armor_id = state.NextId(), user_id = user.uid }).ToList();
		user.Weapons.AddRange(weapons);
		user.Armors.AddRange(armors);
		user.MissionProgress[9] = 1;
		user.Mails.Add(new UserState.StoredMail { category = "present", mail = new Mail { id = state.NextId(), kind = "MAP", item_id = 7, count = 1 } });
		// The friend is a mutual friend, has a unit in its first party and has sent a co-op
		// request to the user. This gives the quest_request_count of 1 at 767, the rental at 801
		// and the request at 815.
		UserState friend = state.CreateUser(Guid.NewGuid().ToString(), "Friend");
		friend.Units.Add(new Unit { id = 1005, user_unit_id = state.NextId() });
		friend.Parties[0][0] = friend.Units[0].user_unit_id;
		user.Friends.Add(friend.uid);
		friend.Friends.Add(user.uid);
		friend.SentCoopRequests[user.uid] = new UserState.CoopRequest { type = 1, send_ts = 10 };
		state.Informations.Add(new UtilityInformationDetailReturn.InformationDetail { info_id = 1, category_id = 1, info_title = "news" });
		state.Banners["home"] = new System.Collections.Generic.List<Banner> { new Banner { filename = "b.png", command = "GACHA", variable = "1" } };

		// Environment and takeover (no session needed)
		Assert.Equal(0, Call<CheckEnvironmentReturn>(cb => HttpLitJsonRequest.CheckEnvironmentVersion(cb)).environment_code);
		TokenReturn token = Call<TokenReturn>(cb => HttpLitJsonRequest.GetNativeToken(cb));
		// The takeover is checked with the friend's uuid, through the native token and session,
		// and none of these calls needs a session.
		SessionReturn native = Call<SessionReturn>(cb => HttpLitJsonRequest.GetNativeSessionID(friend.uuid, token, cb));
		Assert.True(Call<CheckTakeoverReturn>(cb => HttpLitJsonRequest.GetTakeOverCheck(native.nativeSessionId, cb)).success_flg);

		// User
		Assert.True(Call<UserDateCheckReturn>(cb => HttpLitJsonRequest.DateCheck(cb)).is_change_date);
		Assert.Single(Call<UserLoginBonusReturn>(cb => HttpLitJsonRequest.LoginBonus(cb)).login_bonuses);
		Assert.False(Call<UserDateCheckReturn>(cb => HttpLitJsonRequest.DateCheck(cb)).is_change_date);
		Header header = Call<UserHeaderReturn>(cb => HttpLitJsonRequest.GetHeader(cb)).header;
		Assert.Equal(2, header.mailbox_present_count);
		Assert.Equal(1, header.inside_mission_counts.normal);
		Assert.Equal(1, header.quest_request_count);
		Assert.Equal(first.user_unit_id, Call<UserProfileReturn>(cb => HttpLitJsonRequest.GetProfileUser(cb)).unit.user_unit_id);
		// An empty name comes back with an error rather than a header.
		Assert.NotNull(Call<UserChangeNameReturn>(cb => HttpLitJsonRequest.ChangeUserName("", cb)).name_change_error);
		Assert.Equal("Neo", Call<UserChangeNameReturn>(cb => HttpLitJsonRequest.ChangeUserName("Neo", cb)).header.name);
		string roomId = Call<UserRenewalRoomIdReturn>(cb => HttpLitJsonRequest.ChangeRoomId(cb)).room_id;
		Assert.Equal(user.room_id, roomId);
		Assert.Equal(200, Call<UserGemsReturn>(cb => HttpLitJsonRequest.GetGemsUser(cb)).free_gem);
		// Month 13 is refused with the "range" error, while month 4 is stored and read back at
		// 776.
		Assert.Equal("range", Call<PaymentSetBirthReturn>(cb => HttpLitJsonRequest.PaymentSetBirth(2000, 13, cb)).error_type);
		Assert.Null(Call<PaymentSetBirthReturn>(cb => HttpLitJsonRequest.PaymentSetBirth(2000, 4, cb)).error_type);
		Assert.Equal("2000年4月", Call<PaymentInfoThisMonthReturn>(cb => HttpLitJsonRequest.PaymentInfoThisMonth(cb)).birth);
		Assert.NotNull(Call<AchivementNoticeSentReturn>(cb => HttpLitJsonRequest.AchivementNoticeSent(new[] { 3 }, cb)));
		Assert.Contains(3, user.SentNotices);
		UtilityInformationsReturn news = Call<UtilityInformationsReturn>(cb => HttpLitJsonRequest.Informations("home", 1, cb));
		Assert.Equal(1, news.total_count);
		Assert.False(news.informations[0].is_read);
		Assert.Equal("GACHA", Call<InformationsReturn>(cb => HttpLitJsonRequest.RequestBannerData("home", cb)).banners[0].command);

		// Present box and missions
		Assert.Equal(2, Call<MailboxCountReturn>(cb => HttpLitJsonRequest.MailCount(cb)).category.present);
		MailboxListReturn mails = Call<MailboxListReturn>(cb => HttpLitJsonRequest.MailList("unread", "present", "all", 1, cb));
		Assert.Equal(2, mails.mails.Length);
		// Id -1 matches no mail and is returned in failed, while the two real presents are opened.
		MailboxOpenReturn opened = Call<MailboxOpenReturn>(cb => HttpLitJsonRequest.MailOpen("present", mails.mails.Select(m => m.id).Concat(new[] { -1 }).ToArray(), cb));
		Assert.Equal(-1, opened.failed.Single().id);
		Assert.Equal(1500, opened.header.gil);
		Assert.Equal(1, opened.header.map_pos_count);
		Assert.True(Call<InsideMissionListReturn>(cb => HttpLitJsonRequest.InsideMissionsList("normal", 1, cb)).missions.Single().is_cleared);
		Assert.True(Call<InsideMissionReceiveReturn>(cb => HttpLitJsonRequest.InsideMissionsReceive("normal", new[] { 9 }, cb)).is_success);
		Assert.Equal(2, Call<SoulListReturn>(cb => HttpLitJsonRequest.SoulList(cb)).souls.Single(s => s.soul_id == 4).count);

		// Quests, maps and co-op
		Assert.Equal(1, Call<QuestAreaReturn>(cb => HttpLitJsonRequest.AreaList(0, cb)).areas.Single().area_id);
		Assert.Equal(2, Call<QuestAreaReturn>(cb => HttpLitJsonRequest.AreaList(1, cb)).areas.Single().area_id);
		QuestViewReturn view = Call<QuestViewReturn>(cb => HttpLitJsonRequest.QuestView(201, cb));
		Assert.Equal(201, view.quest_archetypes[0].quests[0].id);
		Assert.Equal(friend.uid, view.rentals.Single().uid);
		QuestMapReturn maps = Call<QuestMapReturn>(cb => HttpLitJsonRequest.QuestMap(cb));
		MapQuest map = maps.maps.Single();
		Assert.Equal(new[] { 201 }, map.quest_ids);
		QuestCreateReturn created = Call<QuestCreateReturn>(cb => HttpLitJsonRequest.QuestCreate(201, "friend", cb));
		Assert.StartsWith("201:3:", created.room_key);
		Assert.Equal(state.PhotonHost, created.photon.url);
		// Starting with the map's user_map_id uses the map up, which leaves user.Maps empty at
		// 809.
		Assert.NotNull(Call<QuestStartReturn>(cb => HttpLitJsonRequest.QuestStart(friend.uid, created.room_key, map.user_map_id, cb, null)));
		Assert.Empty(user.Maps);
		// The continue takes Api.ContinueGem from the 200 gems read in the header at 764.
		Assert.Equal(header.gem - Api.ContinueGem, Call<QuestContinueReturn>(cb => HttpLitJsonRequest.SendQuestContinueRequest(1, cb)).header.gem);
		Assert.NotNull(Call<QuestStartReturn>(cb => HttpLitJsonRequest.QuestStart(QuestStartPhaseType.PhaseStart, created.room_key, 0, cb)));
		// This map is added by hand with the largest close time, so it cannot have closed before
		// the sale.
		user.Maps.Add(new MapQuest { user_map_id = 77, id = 7, close_ts = ulong.MaxValue });
		Assert.Empty(Call<MapSellReturn>(cb => HttpLitJsonRequest.QuestMapSell(new[] { 77 }, cb)).maps);
		Assert.Equal(state.PhotonPort, Call<QuestPhotonReture>(cb => HttpLitJsonRequest.GetPhoton(cb)).photon.port);
		Assert.Equal(friend.uid, Call<CoopRequestsReturn>(cb => HttpLitJsonRequest.GetQuestCoopRequest(cb)).requests.Single().uid);
		Assert.False(Call<CoopRequestUpdateReturn>(cb => HttpLitJsonRequest.QuestCoopRequestUpdate(cb)).is_success);
		Assert.False(Call<CoopRequestDeleteReturn>(cb => HttpLitJsonRequest.SendQuestCoopRequestDelete(cb)).is_success);
		Assert.Equal("Friend", Call<FriendListReturn>(cb => HttpLitJsonRequest.FriendList(0, cb)).friends.consents.Single().name);

		// Units, parties and equipment
		Assert.Equal(3, Call<UnitListReturn>(cb => HttpLitJsonRequest.UnitList(cb)).units.Length);
		Assert.Equal(2, Call<PartyListReturn>(cb => HttpLitJsonRequest.PartyList(cb)).parties[0].units.Length);
		int[][] parties = Enumerable.Range(0, 5).Select(i => new int[3]).ToArray();
		parties[1][0] = spare.user_unit_id;
		Assert.Equal(spare.user_unit_id, Call<ReplaceAllReturn>(cb => HttpLitJsonRequest.PartyMemberReplaseALL(parties, cb)).parties[1].units.Single().user_unit_id);
		// After the first unit is released, the second unit is the first one in the returned list.
		Assert.Equal(second.user_unit_id, Call<UnitReleaseReturn>(cb => HttpLitJsonRequest.UnitRelease(new[] { first.user_unit_id }, cb)).units[0].user_unit_id);
		Assert.Equal(3, Call<EQListWeaponReturn>(cb => HttpLitJsonRequest.EquipWeaponList(0, cb)).equipments.Length);
		Assert.Equal(2, Call<EQListArmorReturn>(cb => HttpLitJsonRequest.EquipArmorList(0, cb)).equipments.Length);
		var body = new System.Collections.Generic.Dictionary<string, string> { { "user_weapon_id", weapons[0].user_weapon_id.ToString() } };
		Assert.Equal(weapons[0].user_weapon_id, Call<EQRelaceReturn>(cb => HttpLitJsonRequest.EquipReplace(second.user_unit_id, body, cb)).unit.weapon.user_weapon_id);
		Assert.Equal(weapons[0].user_weapon_id, Call<UnitinfoReturn>(cb => HttpLitJsonRequest.UnitInfo(second.user_unit_id, cb)).unit.weapon.user_weapon_id);
		EQPowerupWeaponReturn weaponUp = Call<EQPowerupWeaponReturn>(cb => HttpLitJsonRequest.WeaponPowerUP(weapons[0].user_weapon_id, new[] { weapons[1].user_weapon_id, weapons[2].user_weapon_id }, cb));
		Assert.Equal(2 * 50, weaponUp.equipments.Single().exp);
		Assert.Equal(1500 + 100 - 2 * Api.PowerUpGil, weaponUp.header.gil);
		Assert.Equal(40, Call<EQPowerupArmorReturn>(cb => HttpLitJsonRequest.ArmorPowerUP(armors[0].user_armor_id, new[] { armors[1].user_armor_id }, cb)).exp);

		// Gacha, items and sugoroku
		GachaListReturn gachas = Call<GachaListReturn>(cb => HttpLitJsonRequest.GachaList(cb));
		Assert.Equal(1, gachas.gachas.area_gacha.Single().id);
		Assert.Equal(2, Call<UserGachaListReturn>(cb => HttpLitJsonRequest.TutorialGachaList(cb)).tutorial_gacha.id);
		Assert.Equal(1003, Call<UserGachaReturn>(cb => HttpLitJsonRequest.TutorialGacha(cb)).acquisitions.Single().id);
		Assert.Equal(10, Call<ItemProductReturn>(cb => HttpLitJsonRequest.ItemProduct(cb)).supplements.Single().price);
		Assert.Equal(1, Call<ItemPurchaseSupplementReturn>(cb => HttpLitJsonRequest.ItemPurchaseSupplement(1, cb)).supplements.Single().count);
		Assert.Equal(1, Call<ItemPurchaseDieReturn>(cb => HttpLitJsonRequest.ItemPurchaseDice(3, cb)).dice.Single().count);
		Assert.Equal(50, Call<ItemUseSupplementReturn>(cb => HttpLitJsonRequest.ItemUsedSupplement(1, cb)).header.item_boost.rate);
		Assert.Equal(3, Call<ItemUseDieReturn>(cb => HttpLitJsonRequest.ItemUsedDice(3, cb)).header.die_id);
		// The gem total traces through each charge: 200 less the continue (810), the supplement's
		// 10 (843) and the die's 5 (844).
		Assert.Equal(200 - Api.ContinueGem - 10 - 5, user.gem);
		SugorokuDataReturn board = Call<SugorokuDataReturn>(cb => HttpLitJsonRequest.SugorokuData(cb));
		Assert.Equal(5, board.current_sugoroku_id);
		Assert.Equal(Api.CastPointMax, board.cast_point);
		Assert.True(Call<SugorokuShiftReturn>(cb => HttpLitJsonRequest.SugorokuShift(6, cb)).is_shifted);
	}

	/// <summary>
	/// Waiter hosts a coroutine that yields on the client's request coroutine. Done is set only
	/// once that request's coroutine has ended, whether or not it called back.
	/// </summary>
	public class Waiter : MonoBehaviour
	{
		public bool Done;

		public System.Collections.IEnumerator WaitFor(Func<Coroutine> request)
		{
			yield return request();
			Done = true;
		}
	}
}
