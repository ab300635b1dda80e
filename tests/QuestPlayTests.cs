// The battle as a player plays it: a quest started as the quest-ready screen starts it (create,
// start, FFO.GotoQuest), fought in auto battle to its result and back to the main menu; a boss fought
// by hand, its part broken, to the clear; a defeat with the continue refused, to the game over; a defeat
// with too few gems, through the gem shop back to the continue; and the rules the battle rests on (a
// boss's anger by its AI's rule, the enemies' hate, the continue's cost, a boost's pay).
using System;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class QuestPlayTests : ServerTest
{
	public QuestPlayTests() : base(MasterData.Load(Resources.DataDirectory))
	{
	}

	/// <summary>Boots the game, signs in a new account and starts the quest with its first party, until the battle is on.</summary>
	void EnterQuest(int _questId, Rental _partner = null, int _gem = 0)
	{
		GameStart.Boot();
		Call<LoginReturn>(cb => HttpLitJsonRequest.Login(Guid.NewGuid().ToString(), cb));
		// The gem shop's products, as the main menu reads them after the login.
		FFOPurchaseUtility.Initialize();
		EngineLoop.RunUntilIdle();
		Account.gem = _gem;
		Party party = Call<PartyListReturn>(cb => HttpLitJsonRequest.PartyList(cb)).parties[0];
		QuestCreateReturn room = Call<QuestCreateReturn>(cb => HttpLitJsonRequest.QuestCreate(_questId, "solo", cb));
		QuestStartReturn start = Call<QuestStartReturn>(cb => HttpLitJsonRequest.QuestStart(0, room.room_key, 0, cb, null));
		MainMenu.Header = start.header;
		UserData.QuestData.QuestId = _questId;
		FFO_LocalMaster.questsQuest quest = LocalMasterDataManager.GetQuest(_questId);
		FFO.GotoQuest(quest.quest_scene_name, quest.map_scene_name, quest.map_bgm_id, start, party, _partner, false);
		RunUntil(() => ActorManager.IsInitialized && ActorManager.Enemies.Count > 0, 10);
	}

	UserState Account
	{
		get { return state.Users.Last(); }
	}

	[Fact]
	public void AQuestIsFoughtInAutoBattleToItsResult()
	{
		// Quest 102: three goblins, then the behemoth, whose head is a part that breaks.
		EnterQuest(102);
		Assert.Equal(new[] { "Goblin", "Goblin", "Goblin" }, ActorManager.Enemies.Values.Select(e => e.name));
		// The HUD's canvas is laid out for the portrait screen it starts in.
		Assert.Equal(new Vector2(900, 1600), InGameHUD.CvsScaler.referenceResolution);
		Assert.Null(GameStart.Tap("InGameHUD.OnClickAutoBattleButton", null));

		var bossStates = new HashSet<AIController.ActState>();
		string bossScreen = null;
		bool appealed = false;
		RunUntil(() =>
		{
			if (ActorManager.CurrentBossEnemy != null)
			{
				bossStates.Add(ActorManager.CurrentBossEnemy.aIController.actState);
				bossScreen = bossScreen ?? GameStart.Screen();
				appealed |= ActorSkillManager.Skills.Values.Any(s => s != null && s.name == "Skill_Enemy_BossApeal");
			}
			return SceneManager.GetActiveScene().name == ActorManager.ResultSceneName;
		}, 120);

		// The boss's name showed over its gauge; it broke at its head and grew angry below half its
		// hit points, with its appeal's skill.
		Assert.Contains("BossStatusObj/_BossName: ベヒーモス", bossScreen);
		Assert.Contains(AIController.ActState.Break, bossStates);
		Assert.Contains(AIController.ActState.Anger, bossStates);
		Assert.True(appealed);
		// The result pays for the four enemies at rank 2, their drops and the broken head.
		QuestResultReturn result = ResultMenu.QuestResultReturn;
		Assert.Equal(Api.EnemyGil * 2 * 3 + Api.EnemyGil * 2 * Api.BossRate, result.gil);
		Assert.Equal(3, result.items.souls.Single().soul_id);
		Assert.Equal(1, result.items.armors.Single().id);
		Assert.NotEmpty(result.parts.accessories);
		Assert.Contains(102, Account.ClearedQuests);
		Assert.Equal(result.gil, Account.gil);

		// The result's pages are tapped through, back to the main menu.
		EngineLoop.RunUntilIdle();
		for (int i = 0; i < 10 && SceneManager.GetActiveScene().name == ActorManager.ResultSceneName; i++)
		{
			Assert.Null(GameStart.Tap("ResultMenu.OnTapNext", null));
			EngineLoop.RunUntilIdle();
		}
		Assert.Equal(FFO.MainMenuScene, SceneManager.GetActiveScene().name);
	}

	/// <summary>The first wave falls at once; runs until the boss is in the field.</summary>
	static ActorEnemy CallTheBoss()
	{
		foreach (ActorEnemy enemy in ActorManager.Enemies.Values.ToList())
		{
			enemy.DirectHPControl(-enemy.CurrentHitPoint);
		}
		RunUntil(() => ActorManager.CurrentBossEnemy != null, 10);
		return ActorManager.CurrentBossEnemy;
	}

	/// <summary>The player, at full HP and facing the enemy from its front, attacks once (a quick touch).</summary>
	static void Hit(ActorPlayer _player, ActorEnemy _enemy)
	{
		_player.CurrentHitPoint = _player.MaxHitPoint;
		_player.Trans.position = _enemy.Trans.position + _enemy.Trans.forward * 3f;
		_player.Trans.LookAt(_enemy.Trans.position);
		GameStart.Touch(new Vector2(540, 960));
		EngineLoop.RunFrames(20);
	}

	[Fact]
	public void ABossesPartBreaksUnderHitsAndItsDefeatClearsTheQuest()
	{
		// Quest 202: three slimes, then the ice dragon, its head in front (a part that comes back).
		EnterQuest(202);
		ActorEnemy boss = CallTheBoss();
		Slider gauge = GameObject.Find("InGameHUD/_BossStatusObj/_HPSlider").GetComponent<Slider>();
		Assert.Contains("_BossStatusObj/_BossName: アイスドラゴン", GameStart.Screen());
		Assert.Equal(1f, gauge.value);

		// The leader, kept in front of it, attacks until the head breaks: the boss staggers, the head is
		// whole again, the gauge has come down with the boss's hit points.
		ActorPlayer player = ActorManager.MyPlayerController.CurrentActivePlayer;
		player.PlayerStatus.ActorStates.Str = 400f;
		ActorEnemyBodyController.EnemyBodyParts head = boss.BodyController.EnemyBodyPartsList[0];
		// A hit on the head gives the leader its MP once.
		player.CurrentMagicPoint = 0f;
		Hit(player, boss);
		Assert.True(head.EnemyParts.CurrentHitPoint < head.EnemyParts.MaxHp);
		Assert.Equal(0.05f, player.CurrentMagicPoint, 3);
		for (int i = 0; i < 20 && !head.IsBreak; i++)
		{
			Hit(player, boss);
		}
		Assert.True(head.IsBreak);
		Assert.Equal(AIController.ActState.Break, boss.aIController.actState);
		Assert.Equal(head.EnemyParts.MaxHp, head.EnemyParts.CurrentHitPoint);
		Assert.True(gauge.value < 1f);
		Assert.Equal(boss.CurrentHitPoint / boss.DynaParam.MaxHitPoint, gauge.value);

		// Its defeat ends the quest: the clear, with the broken head's reward.
		for (int i = 0; i < 40 && SceneManager.GetActiveScene().name != ActorManager.ResultSceneName; i++)
		{
			Hit(player, boss);
		}
		Assert.Contains(202, Account.ClearedQuests);
		Assert.NotEmpty(ResultMenu.QuestResultReturn.parts.accessories);
	}

	[Fact]
	public void ABossesAIGrowsAngryByItsRuleBelowHalfItsHitPoints()
	{
		// The behemoth's AI (AI_Behemoth): from battle to anger when its hit points fall below half.
		EnterQuest(102);
		ActorEnemy boss = CallTheBoss();
		AIController ai = boss.aIController;
		RunUntil(() => ai.Phase == ControllerBase.AIPhase.WorkOneCard, 5);
		boss.DirectHPControl(-boss.DynaParam.MaxHitPoint * 0.4f);
		EngineLoop.RunFrames(90);
		Assert.Equal(AIController.ActState.Battle, ai.actState);
		Assert.Equal(1f, boss.DynaParam.AlterSTRState);

		// At its next card it appeals instead, angry and half again as strong, then plays its cards again.
		boss.DirectHPControl(-boss.DynaParam.MaxHitPoint * 0.2f);
		RunUntil(() => ai.actState == AIController.ActState.Anger, 5);
		Assert.Equal(AIController.AIStates.WaitAppeal, ai.AIState);
		Assert.Equal(1.5f, boss.DynaParam.AlterSTRState);
		RunUntil(() => ai.Phase == ControllerBase.AIPhase.WorkOneCard, 10);
		Assert.Equal(AIController.ActState.Anger, ai.actState);
	}

	/// <summary>The whole party falls at once.</summary>
	static void DefeatTheParty()
	{
		PlayerController party = ActorManager.MyPlayerController;
		foreach (ActorPlayer player in party.Players.Where(p => p != party.CurrentActivePlayer))
		{
			player.DebugDeath();
		}
		party.CurrentActivePlayer.DebugDeath();
		RunUntil(() => InGameHUD.CommonDialog.IsOpen, 5);
		EngineLoop.RunUntilIdle();
	}

	[Fact]
	public void ADefeatWithTheContinueRefusedEndsInAGameOver()
	{
		EnterQuest(101);
		int gem = Account.gem;
		DefeatTheParty();

		// No continue; then yes, retire: the quest ends as an annihilation.
		Assert.Null(GameStart.Tap("IngameCommonDialog.OnTapGenericDialogNoButton", null));
		EngineLoop.RunUntilIdle();
		Assert.Null(GameStart.Tap("IngameCommonDialog.OnTapGenericDialogYesButton", null));
		RunUntil(() => InGameHUD.MissionFailedObj.activeSelf, 5);
		Assert.Null(Account.StartedQuest);

		Assert.Null(GameStart.Tap("InGameHUD.OnTapMisstionFaild", null));
		RunUntil(() => SceneManager.GetActiveScene().name == FFO.MainMenuScene, 10);
		EngineLoop.RunUntilIdle();
		Assert.Equal(gem, Account.gem);
		Assert.Empty(Account.ClearedQuests);
	}

	[Fact]
	public void AContinueCostsItsGemsAndRaisesTheLeader()
	{
		EnterQuest(101, null, Api.ContinueGem + 20);
		DefeatTheParty();

		Assert.Null(GameStart.Tap("IngameCommonDialog.OnTapGenericDialogYesButton", null));
		RunUntil(() => !ActorManager.MyPlayerController.CurrentActivePlayer.CheckDeath(), 5);
		Assert.Equal(20, Account.gem);
		Assert.NotNull(Account.StartedQuest);
	}

	[Fact]
	public void ADefeatWithTooFewGemsGoesThroughTheGemShopBackToTheContinue()
	{
		EnterQuest(101, null, Api.ContinueGem - 1);
		FFOPurchaseUtility.NotHaveBirthdayData = true;
		DefeatTheParty();

		// Yes, continue: too few gems; yes, buy: the age entry first, with its starting numbers.
		Tap("IngameCommonDialog.OnTapGenericDialogYesButton");
		Tap("IngameCommonDialog.OnTapGenericDialogYesButton");
		Assert.Contains("UserAgeEntryDialog/Dialog/Height/YearInput [input]: 2000", GameStart.Screen());
		Tap("IngameUserAgeEntryDialog.OnTapEntry");
		Tap("IngameUserAgeEntryConfirmationPopup.OnTapEntry");
		Assert.Contains("GemShopScrollItem(Clone)/_Name", GameStart.Screen());

		// The shop closed, the continue is offered again.
		Tap("IngameGemShopDialog.OnTapClose");
		Assert.Contains("CommonDialog/Dialog/MessageText: Your party has fallen", GameStart.Screen());
	}

	[Fact]
	public void AClearWithAGilBoostInUsePaysItsRateMoreGil()
	{
		EnterQuest(101);
		// The GIL boost (50 percent) in use, as the item list uses it.
		Account.Supplements[2] = 1;
		Call<ItemUseSupplementReturn>(cb => HttpLitJsonRequest.ItemUsedSupplement(2, cb));
		foreach (ActorEnemy enemy in ActorManager.Enemies.Values.ToList())
		{
			enemy.DirectHPControl(-enemy.CurrentHitPoint);
		}
		RunUntil(() => SceneManager.GetActiveScene().name == ActorManager.ResultSceneName, 30);

		// Three goblins at rank 1: half again the gil, the mana as it is.
		QuestResultReturn result = ResultMenu.QuestResultReturn;
		Assert.Equal(Api.EnemyGil * 3 * 3 / 2, result.gil);
		Assert.Equal(Api.EnemyMana * 3, result.mana);
		Assert.Equal(result.gil, Account.gil);
	}

	[Fact]
	public void AClearThatRaisesTheRankShowsTheRankUpPopupWithTheOldAndNewRank()
	{
		EnterQuest(101);
		// One short of rank 2 (100 exp): the clear's exp raises the rank.
		Account.exp = 99;
		foreach (ActorEnemy enemy in ActorManager.Enemies.Values.ToList())
		{
			enemy.DirectHPControl(-enemy.CurrentHitPoint);
		}
		RunUntil(() => SceneManager.GetActiveScene().name == ActorManager.ResultSceneName, 30);
		EngineLoop.RunUntilIdle();

		string screen = GameStart.Screen();
		Assert.Contains("RankUpPopup/Dialog/Prev: 1", screen);
		Assert.Contains("RankUpPopup/Dialog/Next: 2", screen);
	}

	[Fact]
	public void AnEnemyTargetsTheTopOfItsHateList()
	{
		// A partner comes along as a second controller (the last one).
		UserState partner = state.CreateUser(Guid.NewGuid().ToString(), "Partner");
		Unit unit = new Unit { id = LocalMasterData().UnitsLM.Items[0].id, user_unit_id = state.NextId() };
		EnterQuest(101, new Rental { uid = partner.uid, name = partner.name, unit = unit });
		PlayerController mine = ActorManager.MyPlayerController, ally = ActorManager.PlayerControllers.Last();
		Assert.NotSame(mine, ally);
		ActorEnemy enemy = ActorManager.Enemies.Values.First();
		EnemyHateList hate = enemy.aIController.HateList;

		// The most hate wins; a static priority beats any amount, a low one loses to any.
		enemy.aIController.ForceAddHate(mine, 10f);
		enemy.EneState.ForceAddHate(ally, 30f);
		Assert.Same(ally, hate.TopHatePlayer);
		enemy.aIController.SetHatePriority(mine, EnemyHateList.SpecificTypes.StaticHighest);
		Assert.Same(mine, hate.TopHatePlayer);
		enemy.aIController.SetHatePriority(mine, EnemyHateList.SpecificTypes.StaticLowest);
		Assert.Same(ally, hate.TopHatePlayer);

		// What is sent to the other players reads back the same; a fallen player is passed over.
		var copy = new EnemyHateList();
		copy.DeserializeAndApply(hate.Serialize());
		Assert.Same(ally, copy.TopHatePlayer);
		ally.CurrentActivePlayer.DebugDeath();
		Assert.Same(mine, hate.TopHatePlayer);
	}

	static LocalMasterData LocalMasterData()
	{
		return MasterData.Load(Resources.DataDirectory).Local;
	}
}
