// The rules a quest's battle and end rest on at the server: the enemies and drops a started quest
// hands out, what a clear pays for the enemies defeated (sums, drops, part rewards, first clear, rank),
// the quest's missions, and a game over or an annihilation that ends the quest without pay.
using System.Linq;
using FFOAPI;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class QuestBattleTests : ServerTest
{
	public QuestBattleTests() : base(MasterData.Load(Resources.DataDirectory))
	{
	}

	QuestStartReturn StartQuest(int questId)
	{
		QuestCreateReturn room = Call<QuestCreateReturn>(cb => HttpLitJsonRequest.QuestCreate(questId, "solo", cb));
		return Call<QuestStartReturn>(cb => HttpLitJsonRequest.QuestStart(0, room.room_key, 0, cb, null));
	}

	[Fact]
	public void AStartedQuestHandsOutItsEnemiesAndAClearPaysForTheDefeatedOnes()
	{
		// Quest 102 (rank 2): three goblins (its race), then the behemoth (its boss); its drops go one
		// to each spawn, its part reward is an accessory.
		QuestStartReturn start = StartQuest(102);
		Assert.Equal(new[] { 1, 2 }, start.enemies.Select(e => e.enemy_id));
		Assert.Equal(new[] { 3, 1 }, start.enemies.Select(e => e.count));
		Treasureitem goblinDrop = start.items.Single(i => i.treasure_item_id == start.enemies[0].treasures.Single().treasure_item_id).treasure_item;
		Assert.Equal("SOUL", goblinDrop.kind);

		// Too many defeats for a spawn are refused; the quest goes on.
		Assert.Null(Call<QuestResultReturn>(cb => HttpLitJsonRequest.QuestResult(60, 0, 0, new[] { new[] { 1, 4 } }, cb)));

		user.exp = 50;
		int gem = user.gem;
		QuestResultReturn result = Call<QuestResultReturn>(cb => HttpLitJsonRequest.QuestResult(60, 12, 2, new[] { new[] { 1, 3 }, new[] { 2, 1 } }, cb));
		// per enemy 20 gil, 10 mana, 5 exp times the rank, a boss five times that
		Assert.Equal(20 * 2 * 3 + 20 * 2 * 5, result.gil);
		Assert.Equal(10 * 2 * 3 + 10 * 2 * 5, result.mana);
		Assert.Equal(5 * 2 * 3 + 5 * 2 * 5, result.exp);
		Assert.Equal(result.gil, user.gil);
		Assert.Equal(3, result.items.souls.Single().soul_id);
		Assert.Equal(1, user.Souls[3]);
		Assert.Equal(1, result.items.armors.Single().id);
		Assert.Equal(2, result.parts.accessories.Length);
		Assert.Equal(2, user.Accessories.Count);
		Assert.Equal(Api.FirstClearGem, result.clear_items.first_clear.gem);
		Assert.Equal(gem + Api.FirstClearGem, user.gem);
		Assert.Equal(2, result.header.rank);
		Assert.Contains(102, user.ClearedQuests);

		// Once ended, the quest pays no more; a second run pays no first-clear gems, and the
		// drops of enemies not defeated are not given.
		Assert.Null(Call<QuestResultReturn>(cb => HttpLitJsonRequest.QuestResult(60, 0, 0, new int[0][], cb)));
		StartQuest(102);
		result = Call<QuestResultReturn>(cb => HttpLitJsonRequest.QuestResult(60, 0, 0, new[] { new[] { 2, 1 } }, cb));
		Assert.Null(result.clear_items.first_clear);
		Assert.Null(result.items.souls);
		Assert.Equal(2, user.Armors.Count);
	}

	[Fact]
	public void AClearMeetsTheQuestsMissionsByTimeChainAndCount()
	{
		state.Master.FindQuest(101).missions = new[]
		{
			new QuestMission { id = 1, type = "CLEARTIME", param = 300, gem = 1 },
			new QuestMission { id = 2, type = "CHAIN", param = 10, gem = 1 },
			new QuestMission { id = 3, type = "CLEARCOUNT", param = 2, kind = "SOUL", item_id = 2 },
			new QuestMission { id = 4, type = "ALL", gem = 1 },
		};
		int gem = user.gem;
		StartQuest(101);
		QuestResultReturn first = Call<QuestResultReturn>(cb => HttpLitJsonRequest.QuestResult(200, 5, 0, new int[0][], cb));
		Assert.Equal(new[] { 1 }, first.clear_mission_ids);

		StartQuest(101);
		QuestResultReturn second = Call<QuestResultReturn>(cb => HttpLitJsonRequest.QuestResult(400, 15, 0, new int[0][], cb));
		Assert.Equal(new[] { 2, 3, 4 }, second.clear_mission_ids);
		Assert.Equal(2, second.missions.Single(m => m.id == 3).user_count);
		Assert.Equal(1, user.Souls[2]);
		Assert.Equal(gem + Api.FirstClearGem + 3, user.gem);
	}

	[Fact]
	public void AGameOverOrAnAnnihilationEndsTheQuestWithoutPay()
	{
		StartQuest(101);
		Assert.NotNull(Call<QuestGameoverReturn>(cb => HttpLitJsonRequest.QuestGameover(cb)));
		Assert.Null(Call<QuestResultReturn>(cb => HttpLitJsonRequest.QuestResult(60, 0, 0, new int[0][], cb)));

		StartQuest(101);
		Assert.True(Call<QuestAnnihilationReturn>(cb => HttpLitJsonRequest.QuestAnnihilation(cb)).is_success);
		Assert.False(Call<QuestAnnihilationReturn>(cb => HttpLitJsonRequest.QuestAnnihilation(cb)).is_success);
		Assert.Equal(0, user.gil);
		Assert.Empty(user.ClearedQuests);
	}
}
