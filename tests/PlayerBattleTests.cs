// The player's side of a quest's battle: the finger moves and attacks, a skill button casts; and the
// rules it rests on: a skill's power, the damage a player takes (defence, element, guard and its
// break), status ailments, the normal attack's combo, a skill's cost and recast, a drop's pickup.
// (A defeat with the continue refused: QuestPlayTests.)
using System.Linq;
using FFOAPI;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerBattleTests : ServerTest
{
	public PlayerBattleTests() : base(MasterData.Load(Resources.DataDirectory))
	{
	}

	/// <summary>Boots, starts quest 101 at the server with units 1001-1003 (their default weapons) and runs until the battle is up.</summary>
	ActorPlayer EnterQuest()
	{
		GameStart.Boot();
		LocalMasterDataManager.LoadLocalMasterData();
		EngineLoop.RunUntilIdle();
		QuestCreateReturn room = Call<QuestCreateReturn>(cb => HttpLitJsonRequest.QuestCreate(101, "solo", cb));
		QuestStartReturn start = Call<QuestStartReturn>(cb => HttpLitJsonRequest.QuestStart(0, room.room_key, 0, cb, null));
		MainMenu.Header = start.header;
		UserData.QuestData.QuestId = 101;
		Party party = new Party
		{
			units = new[] { 1001, 1002, 1003 }.Select(id => new Unit { id = id, user_unit_id = id, weapon = new Weapon { id = LocalMasterDataManager.GetUnit(id).default_weapon_id, labels = new string[0] } }).ToArray(),
		};
		FFO.GotoQuest("Quest_Plain_01", "Map_Plain", 0, start, party, null, false);
		for (int i = 0; i < 600 && (SceneManager.GetActiveScene().name != "Quest_Plain_01" || !(ActorManager.IsInitialized && InGameHUD.IsInitialized && InGameHUD.Enabled)); i++)
		{
			EngineLoop.RunFrame();
		}
		Assert.True(ActorManager.IsInitialized);
		Assert.True(InGameHUD.Enabled);
		return ActorManager.MyPlayerController.CurrentActivePlayer;
	}

	/// <summary>Takes the enemies out of the field (inactive), so that only the test's own hits land.</summary>
	static void Calm()
	{
		foreach (ActorEnemy enemy in ActorManager.Enemies.Values)
		{
			enemy.gameObject.SetActive(false);
		}
	}

	static void Frames(int _n)
	{
		EngineLoop.RunFrames(_n);
	}

	/// <summary>A skill of the enemy's attack pool, as the enemy's own, with a given fixed power.</summary>
	static SkillState EnemyHit(ActorEnemy _enemy, float _power, SkillOffensiveType _type)
	{
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Skills/Skill_Enemy_AttackPool"));
		ActorSkill skill = obj.GetComponent<ActorSkill>();
		skill.IsPoolSkill = true;
		skill.UseChar = _enemy;
		skill.PlaySkillState = new SkillState { actSkill = skill, UsedCharActor = _enemy, HitContact = _enemy.Trans.position };
		skill.PlaySkillState.SkillStateData = new SkillStateBase { SkillState = skill.PlaySkillState, FixSkillPower = _power };
		skill.PlaySkillDef.SetOffensiveType(skill, _type);
		return skill.PlaySkillState;
	}

	[Fact]
	public void TheFingerMovesAndAttacksAndASkillButtonCastsOnTheEnemy()
	{
		ActorPlayer player = EnterQuest();
		ActorEnemy goblin = ActorManager.Enemies.Values.OrderBy(e => (e.Trans.position - player.Trans.position).sqrMagnitude).First();

		// A finger dragged down the screen walks the player down it (toward the camera, where the goblins
		// stand), then a quick tap attacks.
		GameStart.Swipe(new Vector2(540, 600), new Vector2(540, 450), 5, 15);
		Assert.True(player.Trans.position.z > 4f);
		float hp = goblin.CurrentHitPoint;
		GameStart.Touch(new Vector2(540, 600));
		Frames(10);
		Assert.True(goblin.CurrentHitPoint < hp);

		// The first skill button casts the unit's skill: its MP is spent and its recast starts; a
		// second tap during the recast casts nothing.
		Frames(30);
		float mp = player.CurrentMagicPoint;
		float enemiesHp = ActorManager.Enemies.Values.Sum(e => e.CurrentHitPoint);
		Assert.Null(GameStart.Tap("InGameHUD.OnClickSkilButton", "InGameHUD/Skills/skill_01/Button"));
		Frames(1);
		Assert.Equal(mp - 10f, player.CurrentMagicPoint, 0);
		Frames(30);
		// Its hits land on the goblins ahead, and each landed hit or defeat gives a little MP back.
		Assert.True(ActorManager.Enemies.Values.Sum(e => e.CurrentHitPoint) < enemiesHp);
		Assert.True(player.CurrentMagicPoint > mp - 10f);
		Assert.True(GameObject.Find("InGameHUD/Skills/skill_01/Recast/Gauge").GetComponent<UnityEngine.UI.Image>().fillAmount > 0f);
		mp = player.CurrentMagicPoint;
		Assert.Null(GameStart.Tap("InGameHUD.OnClickSkilButton", "InGameHUD/Skills/skill_01/Button"));
		Frames(30);
		Assert.Equal(mp, player.CurrentMagicPoint);
	}

	[Fact]
	public void ASkillsPowerComesFromItsStatTheTableAndTheMagnitudeAndAHealIsNegative()
	{
		ActorPlayer player = EnterQuest();
		player.PlayerStatus.ActorStates.Str = 200f;
		player.PlayerStatus.ActorStates.MStr = 80f;
		Collider target = player.GetComponent<Collider>();

		// The normal attack's power is its definition's (100: the stat itself); the skill's is the
		// table's attack in thousandths (150000: one and a half times the stat).
		ActorSkill attack = ActorSkillManager.Spawn(Vector3.zero, Quaternion.identity, player, null, ActorSkillManager.GetSkillIDByName("Skill_PL_NA_101_01"), 0, true, -1);
		attack.PlaySkillState = attack.PlaySkillDef.InitSkill(attack);
		attack.PlaySkillDef.HitDamage(attack.PlaySkillState, target, null, true);
		Assert.Equal(200f, attack.PlaySkillState.SkillStateData.FixSkillPower);

		ActorSkill slash = ActorSkillManager.Spawn(Vector3.zero, Quaternion.identity, player, null, 101, 1, true, -1);
		slash.PlaySkillState = slash.PlaySkillDef.InitSkill(slash);
		slash.PlaySkillDef.HitDamage(slash.PlaySkillState, target, null, true);
		Assert.Equal(300f, slash.PlaySkillState.SkillStateData.FixSkillPower);
		slash.PlaySkillState.SkillMagni = 2f;
		slash.PlaySkillDef.HitDamage(slash.PlaySkillState, target, null, true);
		Assert.Equal(600f, slash.PlaySkillState.SkillStateData.FixSkillPower);

		// A heal aimed at oneself takes the magic stat and comes out negative; received, it heals.
		ActorSkill cure = ActorSkillManager.Spawn(Vector3.zero, Quaternion.identity, player, null, 104, 3, true, -1);
		cure.PlaySkillState = cure.PlaySkillDef.InitSkill(cure);
		cure.PlaySkillDef.HitDamage(cure.PlaySkillState, target, null, false);
		Assert.Equal(-80f, cure.PlaySkillState.SkillStateData.FixSkillPower);
		player.CurrentHitPoint = 100f;
		Assert.True(player.OnDamaged(cure.PlaySkillState));
		Assert.Equal(180f, player.CurrentHitPoint);
	}

	[Fact]
	public void DamageTakenIsThePowerLessDefenceResistedByElementAtLeastTheMinimumHalvedByGuardUntilItBreaks()
	{
		ActorPlayer player = EnterQuest();
		ActorEnemy goblin = ActorManager.Enemies.Values.First();
		player.PlayerStatus.ActorStates.Def = 100f;
		goblin.GetStates().ActorStates.CritProbability = 0f;
		goblin.GetStates().ActorStates.MinimamDamageMagni = 0.1f;
		Calm();

		// 500 power less 100 defence is 400, give or take a tenth.
		float hp = player.CurrentHitPoint;
		Assert.True(player.OnDamaged(EnemyHit(goblin, 500f, SkillOffensiveType.PHYSICS)));
		float taken = hp - player.CurrentHitPoint;
		Assert.InRange(taken, 359f, 441f);

		// A weak hit does at least a tenth of its power.
		Frames(30);
		hp = player.CurrentHitPoint;
		player.OnDamaged(EnemyHit(goblin, 50f, SkillOffensiveType.PHYSICS));
		Assert.InRange(hp - player.CurrentHitPoint, 4f, 6f);

		// A fire hit on a water defence is resisted by a quarter: 500 to 375, less 100.
		player.PlayerStatus.ActorStates.CharDefenceType = UserType.WATER;
		SkillState fire = EnemyHit(goblin, 500f, SkillOffensiveType.PHYSICS);
		fire.actSkill.PlaySkillDef.SetSkillType(fire.actSkill, UserType.FIRE);
		Frames(30);
		player.CurrentHitPoint = player.MaxHitPoint;
		hp = player.CurrentHitPoint;
		player.OnDamaged(fire);
		Assert.InRange(hp - player.CurrentHitPoint, 247f, 303f);
		player.PlayerStatus.ActorStates.CharDefenceType = UserType.NORMAL;

		// A guard raised the moment before the hit (a just guard) takes none.
		player.CurrentHitPoint = player.MaxHitPoint;
		Frames(90);
		Assert.True(player.DoGuardStart(false));
		hp = player.CurrentHitPoint;
		player.OnDamaged(EnemyHit(goblin, 500f, SkillOffensiveType.PHYSICS));
		Assert.Equal(hp, player.CurrentHitPoint);

		// A held guard halves the damage (200 less 100, to 50) and its gauge (the unit's 30) pays the
		// hit's share of the maximum HP in percent; a hit of more than that share breaks the guard,
		// which can't be raised again for 3 seconds.
		Frames(30);
		hp = player.CurrentHitPoint;
		player.OnDamaged(EnemyHit(goblin, 200f, SkillOffensiveType.PHYSICS));
		Assert.InRange(hp - player.CurrentHitPoint, 44f, 56f);
		Assert.False(player.GetGuardBreak());
		Frames(30);
		Assert.True(player.DoGuardStart(false));
		hp = player.CurrentHitPoint;
		player.OnDamaged(EnemyHit(goblin, 500f, SkillOffensiveType.PHYSICS));
		Assert.InRange(hp - player.CurrentHitPoint, 179f, 221f);
		Assert.True(player.GetGuardBreak());
		Frames(60);
		Assert.False(player.DoGuardStart(false));
		Frames(60);
		Assert.True(player.DoGuardStart(false));
	}

	[Fact]
	public void AilmentsTakeHoldByResistanceAndActOnThePlayer()
	{
		ActorPlayer player = EnterQuest();
		Calm();

		// Full resistance keeps an ailment off; none lets a certain one on.
		player.PlayerStatus.ActorStates.ResistPoison = 100f;
		Assert.False(player.AddPassiveAbiritySaveCheck("ST_POISON", 100f));
		player.PlayerStatus.ActorStates.ResistPoison = 0f;
		Assert.True(player.AddPassiveAbiritySaveCheck("ST_POISON", 100f));

		// Poison takes a share of the maximum HP at each interval (here 5% a second).
		float hp = player.CurrentHitPoint;
		player.AddPassiveAbiritySave("ST_POISON", 10f, null, player, 0, Vector3.zero, 0f, null, 0, Vector3.zero, 0f, null, null, 1f, 5f);
		Frames(70);
		Assert.InRange(hp - player.CurrentHitPoint, player.MaxHitPoint * 0.05f * 2, player.MaxHitPoint * 0.05f * 3 + 1);

		// A seal stops the attack until it wears off.
		player.AddPassiveAbiritySave("ST_SEAL", 2f, null, player, 0, Vector3.zero, 0f, null, 0, Vector3.zero, 0f, null, null);
		Frames(2);
		Assert.False(player.DoNormalAttack());
		Frames(90);
		Assert.True(player.DoNormalAttack());
	}

	[Fact]
	public void TheNormalAttackChainsOnlyInItsWindowAndTheSkillsCostAndRecastHold()
	{
		ActorPlayer player = EnterQuest();

		// The first attack starts the chain; a second press before the chain opens does nothing,
		// one within the window goes on to the next step, and after the chain ends it starts over.
		Assert.True(player.DoNormalAttack());
		Frames(2);
		Assert.False(player.DoNormalAttack());
		Frames(16);
		Assert.True(player.DoNormalAttack());
		Frames(60);
		Assert.True(player.DoNormalAttack());
		Assert.Contains(ActorSkillManager.Skills.Values, s => s != null && s.name == "Skill_PL_NA_101_01");
		Frames(60);

		// A skill costs the table's MP; refused when the MP is short, refused again during its
		// recast (the table's, in thousandths: 5 seconds), allowed once it has run out.
		player.CurrentMagicPoint = 5f;
		Assert.False(player.DoSkillPlay(101, 1));
		player.CurrentMagicPoint = 60f;
		Assert.True(player.DoSkillPlay(101, 1));
		Frames(45);
		Assert.Equal(50f, player.CurrentMagicPoint, 0);
		Assert.False(player.DoSkillPlay(101, 1));
		Frames(150);
		Assert.True(player.DoSkillPlay(101, 1));
	}

	[Fact]
	public void ADropFliesToThePlayerAndIsPickedUpASoulIsLoggedACrystalHealsATenth()
	{
		ActorPlayer player = EnterQuest();
		Calm();
		Vector3 at = player.Trans.position + new Vector3(3f, 0f, 0f);

		IngameItemManager.ActivateDropItem(at, new Treasureitem { kind = "SOUL", item_id = 1, count = 1 });
		player.CurrentHitPoint = 100f;
		ActorDropItem crystal = IngameItemManager.ActivateDropItem(at, new Treasureitem { kind = "STATUS", item_id = 1, count = 1 });
		Frames(10);
		Assert.True(crystal.gameObject.activeSelf);
		Frames(30);
		Assert.False(crystal.gameObject.activeSelf);
		Assert.Equal(100f + player.MaxHitPoint * 0.1f, player.CurrentHitPoint, 0);
		Assert.Contains("Got the soul " + LocalMasterDataManager.GetSoul(1).name, GameStart.Screen());
	}
}
