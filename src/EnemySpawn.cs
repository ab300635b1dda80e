/*
 * Builds one spawn point per enemy group in the quest start data and lines them up ahead of the
 * start position, with boss groups last. The points then spawn one at a time. A static list holds
 * every point of the current quest: CreateSpawns fills it, SpawnNext starts the first point that
 * has not spawned, and IsAllSpawnedCleared reports when every started point has lost all its
 * enemies. Each point splits its treasure drops into per-kill bundles when it is created. It hands
 * one bundle out each time one of its own enemies reports its death. GetDefeatedEnemies gives the
 * kill counts per spawn_id for the result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;

/// <summary>
/// 敵の出現地点.クエスト開始時にサーバーから渡された出現(QuestStartReturn.enemies)ごとに1つ置かれ、
/// 順に敵を出す.倒された敵のドロップは出現ごとのドロップから渡す.
/// </summary>
public class EnemySpawn : MonoBehaviour
{
	public enum SpawnTypes
	{
		Zako,
		SmallBoss,
		Boss,
		Treasure,
		BreakObject,
	}

	const string EnemyFolder = "Enemies/";
	/// <summary>
	/// Point i (counting from 0) sits (i + 1) * 8 units ahead of the start, so the first point is
	/// at 8 and the third at 24.
	/// </summary>
	const float SpawnInterval = 8.0f;		// 出現地点どうしの間隔
	/// <summary>
	/// Groups of two or more stand on a circle of this radius around the point; a single enemy
	/// stands on the point itself.
	/// </summary>
	const float SpawnRadius = 2.0f;			// 1か所に出る敵の散らばり
	// 怒りアピールのスキル(AIController.WaitAppealが名前で出す)
	const string AppealSkillName = "Skill_Enemy_BossApeal";
	const int AppealSkillID = 9002;

	/// <summary>
	/// Shared by every point of the current quest, kept in sorted order, and emptied by Clear.
	/// </summary>
	static List<EnemySpawn> spawnList = new List<EnemySpawn>();
	// 協力プレイの敵のView(シーンのViewの後ろから)
	const int FirstSceneViewID = 100;
	/// <summary>
	/// Counts the enemies created in online play, so their view IDs run 100, 101, 102 and so on
	/// across all points; Clear resets it to 0.
	/// </summary>
	static int enemyCount;

	/// <summary>
	/// ボス登場演出のスキップ(BossCutSceneCancelerが立てる).
	/// </summary>
	public static bool IsBossCutSceneSkipped { get; set; }

	int SpawnID { get; set; }
	SpawnTypes SpawnType { get; set; }
	Enemy EnemyData { get; set; }
	bool IsSpawning { get; set; }
	bool IsSpawned { get; set; }

	List<ActorEnemy> childEnemies = new List<ActorEnemy>();
	int deadCount;
	// まだ渡していないドロップ(倒された順に1体ずつ渡す)
	Queue<List<Treasureitem>> dropQueue = new Queue<List<Treasureitem>>();

	/// <summary>
	/// 出ている敵が全部倒れたか.
	/// </summary>
	bool IsCleared
	{
		// False before spawning, even with no deaths. Once spawned with an empty enemy list it is
		// true at once, since 0 >= 0.
		get { return IsSpawned && deadCount >= childEnemies.Count; }
	}

	#region 出現地点の一覧

	/// <summary>
	/// Empties the point list and resets the view-ID counter and the cutscene skip flag.
	/// CreateSpawns calls it first, so every quest starts fresh.
	/// </summary>
	public static void Clear()
	{
		spawnList.Clear();
		enemyCount = 0;
		IsBossCutSceneSkipped = false;
	}

	public static EnemySpawn GetEnemySpawnByID(int _spawnID)
	{
		// Returns null when no point has that spawn_id.
		return spawnList.Find(_s => _s.SpawnID == _spawnID);
	}

	/// <summary>
	/// 出現地点を開始位置の前方に並べる.ボスは最後.
	/// </summary>
	public static void CreateSpawns(QuestStartReturn _quest, Vector3 _startPos, Quaternion _startRot)
	{
		Clear();
		if (_quest == null || _quest.enemies == null)
		{
			return;
		}
		List<Enemy> enemies = new List<Enemy>(_quest.enemies);
		// Non-boss groups (key 0) come before boss groups (key 1), and each part is ordered by
		// ascending spawn_id. For example, spawn_ids 3 (boss), 2 and 1 become 1, 2, 3. TypeOf only
		// yields Boss or Zako.
		enemies.Sort((_a, _b) => IsBossType(TypeOf(_a)) != IsBossType(TypeOf(_b)) ? IsBossType(TypeOf(_a)).CompareTo(IsBossType(TypeOf(_b))) : _a.spawn_id.CompareTo(_b.spawn_id));

		Vector3 forward = _startRot * Vector3.forward;
		for (int i = 0; i < enemies.Count; i++)
		{
			GameObject obj = new GameObject("EnemySpawn_" + enemies[i].spawn_id);
			obj.transform.position = _startPos + forward * SpawnInterval * (i + 1);
			// Each point faces back toward the start position.
			obj.transform.rotation = Quaternion.LookRotation(-forward);
			EnemySpawn spawn = obj.AddComponent<EnemySpawn>();
			spawn.SpawnID = enemies[i].spawn_id;
			spawn.SpawnType = TypeOf(enemies[i]);
			spawn.EnemyData = enemies[i];
			spawn.SetDrops(_quest);
			spawnList.Add(spawn);
		}
	}

	static SpawnTypes TypeOf(Enemy _enemy)
	{
		FFO_LocalMaster.enemiesEnemy master = LocalMasterDataManager.GetEnemy(_enemy.enemy_id);
		// An enemy with no master row, or with is_boss other than 1, counts as Zako.
		return (master != null && master.is_boss == 1) ? SpawnTypes.Boss : SpawnTypes.Zako;
	}

	static int IsBossType(SpawnTypes _type)
	{
		return (_type == SpawnTypes.Boss || _type == SpawnTypes.SmallBoss) ? 1 : 0;
	}

	/// <summary>
	/// 出ている敵がすべて倒れているか(出現中でない).
	/// </summary>
	public static bool IsAllSpawnedCleared
	{
		// True when no point is mid-spawn and every point is either not yet spawned or cleared.
		// This includes an empty list.
		get { return spawnList.TrueForAll(_s => !_s.IsSpawning && (!_s.IsSpawned || _s.IsCleared)); }
	}

	public static EnemySpawn NextSpawn
	{
		// The first match in sorted order, so boss points are reached only after every other point
		// has started.
		get { return spawnList.Find(_s => !_s.IsSpawned && !_s.IsSpawning); }
	}

	public static bool HasNextSpawn
	{
		get { return NextSpawn != null; }
	}

	public static bool IsAnySpawning
	{
		get { return spawnList.Exists(_s => _s.IsSpawning); }
	}

	/// <summary>
	/// 次の出現地点から敵を出す.
	/// </summary>
	public static Coroutine SpawnNext()
	{
		// Returns null when every point has started. The returned Coroutine can be yielded to wait
		// for the whole spawn, boss cutscene included.
		EnemySpawn next = NextSpawn;
		if (next == null)
		{
			return null;
		}
		next.IsSpawning = true;
		return next.StartCoroutine(next.SpawnCR());
	}

	/// <summary>
	/// リザルト用：出現ごとの [spawn_id, 倒した数].
	/// </summary>
	public static int[][] GetDefeatedEnemies()
	{
		List<int[]> list = new List<int[]>();
		foreach (EnemySpawn spawn in spawnList)
		{
			// Points without kills are left out of the result.
			if (spawn.deadCount > 0)
			{
				list.Add(new int[] { spawn.SpawnID, spawn.deadCount });
			}
		}
		return list.ToArray();
	}

	#endregion

	#region ドロップ

	/// <summary>
	/// ドロップ(treasure_item_idとdrop_count)を、倒された順に1体ずつ渡す分に分ける.
	/// </summary>
	void SetDrops(QuestStartReturn _quest)
	{
		dropQueue.Clear();
		if (EnemyData.treasures == null)
		{
			return;
		}
		// One slot per enemy, and at least one slot when count is 0. Items are dealt round-robin:
		// with count 3, item A dropping 2 and item B dropping 2 go A to slot 0, A to slot 1, B to
		// slot 2 and B to slot 0.
		List<Treasureitem>[] drops = new List<Treasureitem>[Mathf.Max(EnemyData.count, 1)];
		int index = 0;
		foreach (Enemy.Treasuredrop drop in EnemyData.treasures)
		{
			Treasureitem item = FindTreasureItem(_quest, drop.treasure_item_id);
			if (item == null)
			{
				// A treasure whose id is missing from the quest items is skipped and takes no
				// slot.
				continue;
			}
			for (int i = 0; i < drop.drop_count; i++)
			{
				int slot = index % drops.Length;
				if (drops[slot] == null)
				{
					drops[slot] = new List<Treasureitem>();
				}
				drops[slot].Add(item);
				index++;
			}
		}
		foreach (List<Treasureitem> items in drops)
		{
			// Slots that got nothing become empty lists, so every slot still has a queue entry.
			dropQueue.Enqueue(items ?? new List<Treasureitem>());
		}
	}

	static Treasureitem FindTreasureItem(QuestStartReturn _quest, int _treasureItemID)
	{
		if (_quest.items == null)
		{
			return null;
		}
		foreach (QuestStartReturn.Treasureitems items in _quest.items)
		{
			if (items.treasure_item_id == _treasureItemID)
			{
				// The first entry with a matching treasure_item_id wins.
				return items.treasure_item;
			}
		}
		return null;
	}

	/// <summary>
	/// 敵が倒れたことを知らせる.その敵のドロップを返す.
	/// </summary>
	public List<Treasureitem> InformChildEnemyIsDead(ActorEnemy _enemy)
	{
		// Enemies from another point get null and do not add to deadCount.
		if (!childEnemies.Contains(_enemy))
		{
			return null;
		}
		deadCount++;
		// Bundles go out in order of death, not per enemy. Deaths beyond the number of bundles, or
		// any death when treasures was null, get null.
		return dropQueue.Count > 0 ? dropQueue.Dequeue() : null;
	}

	#endregion

	#region 出現

	IEnumerator SpawnCR()
	{
		IsSpawning = true;
		// The first active row for this enemy_id supplies the prefab, data pack, AI and animator
		// names used by CreateEnemy.
		QuestEnemyMaster.Data row = DataStack.Instance.QuestEnemyMasterList.Find(_d => _d.Active && _d.EnemyID == EnemyData.enemy_id);
		if (row == null)
		{
			Debug.LogError("QuestEnemyMasterに敵がありません:" + EnemyData.enemy_id);
			IsSpawning = false;
			// With no row, the point is marked spawned with no enemies, so it counts as cleared at
			// once and the next point can start.
			IsSpawned = true;
			yield break;
		}

		if (SpawnType == SpawnTypes.Boss)
		{
			// ボス登場演出
			IsBossCutSceneSkipped = false;
			bool cutEnd = false;
			InGameHUD.PlayBossStartCut(false, () => { cutEnd = true; });
			while (!cutEnd && !IsBossCutSceneSkipped)
			{
				yield return null;
			}
		}

		for (int i = 0; i < EnemyData.count; i++)
		{
			// With count 4, the angles are 0, 90, 180 and 270 degrees, each 2 units from the
			// point.
			float angle = (EnemyData.count > 1) ? 360.0f * i / EnemyData.count : 0.0f;
			float radius = (EnemyData.count > 1) ? SpawnRadius : 0.0f;
			Vector3 pos = transform.position + Quaternion.Euler(0.0f, angle, 0.0f) * Vector3.forward * radius;
			ActorEnemy enemy = CreateEnemy(row, pos, transform.rotation);
			childEnemies.Add(enemy);
			enemy.Init();
			if (InGameHUD.MiniMapScr != null)
			{
				InGameHUD.MiniMapScr.SpawnEnemy(enemy, SpawnType);
			}
			if (SpawnType == SpawnTypes.Boss)
			{
				// Every enemy of a boss point is made the current boss in turn, so the last one
				// created stays current.
				ActorManager.CurrentBossEnemy = enemy;
				InGameHUD.SetBossStatus(enemy.ViewID);
			}
		}

		// Set only after every enemy exists, so IsCleared cannot turn true partway through the
		// loop.
		IsSpawned = true;
		IsSpawning = false;
	}

	/// <summary>
	/// QuestEnemyMasterの行から敵を作る(プレハブ・データパック・AI・モーション・パラメータ).
	/// </summary>
	ActorEnemy CreateEnemy(QuestEnemyMaster.Data _row, Vector3 _pos, Quaternion _rot)
	{
		// The prefab, data pack, AI and animator are all loaded from Resources under "Enemies/" by
		// the names in the row.
		GameObject obj = FFO.Instantiate<GameObject>(Resources.Load<GameObject>(EnemyFolder + _row.EnemyPrefab), _pos, _rot);
		obj.name = _row.UnitName;
		ActorEnemy enemy = obj.GetComponent<ActorEnemy>();
		enemy.MasterDataPack = Resources.Load<EnemyMasterDataPack>(EnemyFolder + _row.SetDataPack);
		enemy.aIController.AIMasterData = Resources.Load<AIMasterData>(EnemyFolder + _row.SetAI);
		// The appeal skill model is loaded only for anger AIs, and only when GetSkillIDByName
		// returns a negative ID for that skill.
		if (enemy.aIController.AIMasterData.WithAnger && ActorSkillManager.GetSkillIDByName(AppealSkillName) < 0)
		{
			AssetBundleManager.LoadSkillModel(AppealSkillName, (_g) => { ActorSkillManager.SetUsedSkill(AppealSkillID, _g); });
		}
		enemy.EnemyAnimator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(EnemyFolder + _row.SetAnimator);

		EnemyDataPack.Data pack = enemy.MasterDataPack.DataPack;
		enemy.UnitBase = (SpawnType == SpawnTypes.Boss) ? ActorEnemyBase.UnitBaseType.BOSS : ActorEnemyBase.UnitBaseType.ZAKO;
		enemy.EnemyType = ActorEnemyBase.EnemyTypeProperty.Normal;
		enemy.DynaParam.MaxHitPoint = pack.hp;
		// The maximum armour point takes the same value as hp.
		enemy.DynaParam.MaxArmourPoint = pack.hp;
		enemy.DynaParam.Str = pack.str;
		enemy.DynaParam.MStr = pack.mstr;
		enemy.DynaParam.Def = pack.def;
		enemy.DynaParam.MDef = pack.mdef;
		enemy.DynaParam.Luck = pack.luck;
		enemy.DynaParam.Critical = pack.critical;
		enemy.DynaParam.AlterSTRBase = 1.0f;
		enemy.DynaParam.Type = AttributeOf(EnemyData.enemy_id);
		enemy.AutoAttackInterval = pack.AutoAttackInterval;
		enemy.NomalSpeed = pack.NomalSpeed;
		enemy.AppealTime = pack.AppealTime;
		enemy.NmAgent.speed = pack.NomalSpeed;

		// 協力プレイでは全員が同じ順に同じ敵を出す:同じ敵は全員で同じシーンのView(持ち主0、マスターが動かす)
		enemy.ViewID = FFOPhotonClient.IsOnlinePlaying ? FirstSceneViewID + enemyCount++ : PhotonNetwork.AllocateViewID();
		enemy.EnemyPhotonView.viewID = enemy.ViewID;

		if (enemy.UnitBase == ActorManager.UnitBase.EnemyMain)
		{
			FFO_LocalMaster.enemy_partsEnemy_part parts = LocalMasterDataManager.GetEnemyParts(EnemyData.enemy_id);
			if (parts != null)
			{
				enemy.SetPartsHitpoint(parts.parts);
			}
		}

		enemy.IsAlive = true;
		enemy.SetParentEnemySpawn(SpawnID);
		ActorManager.AddEnemy(enemy);
		return enemy;
	}

	static UserType AttributeOf(int _enemyID)
	{
		FFO_LocalMaster.enemiesEnemy master = LocalMasterDataManager.GetEnemy(_enemyID);
		UserType type;
		// The attribute text is matched to a UserType name, case-sensitively. A missing row or an
		// unknown name gives NORMAL.
		if (master != null && Enum.TryParse(master.attribute, out type))
		{
			return type;
		}
		return UserType.NORMAL;
	}

	#endregion
}
