/*
 * Runs the lifetime of a quest scene. Awake resets the static state that other classes read. Start
 * waits for the map, spawns the local party (or every co-op member's party), the optional rental
 * ally, the minimap and the enemy spawns, then marks initialization done. Update advances spawn
 * waves and calls QuestClear when none remain. QuestClear and GameOver both set IsGameEnd, so only
 * the first ending runs. Player and enemy lookups, attack warning projectors and the result
 * counters are static, so callers need no instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;

/// <summary>
/// インゲームのアクター管理.
/// クエストのシーンに置かれ、プレイヤーと敵の生成・検索、クエストの終了(クリア・ゲームオーバー・全滅)を受け持つ.
/// 他のクラスからは静的メンバーで参照する.
/// </summary>
public class ActorManager : MonoBehaviour
{
	/// <summary>
	/// 部位を持つ敵本体の種類.
	/// </summary>
	public static class UnitBase
	{
		public const ActorEnemyBase.UnitBaseType EnemyMain = ActorEnemyBase.UnitBaseType.BOSS;
	}

	public const string ResultSceneName = "Result";

	const string PlayerControllerPrefab = "Prefabs/Ingame/PlayerController";
	const string PrecognitionPrefab = "Prefabs/Ingame/PrecognitionProjector";
	const float ResultWaitTime = 3.0f;	// 最後の敵を倒してからリザルトまで

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only by the same instance; GameOver does nothing while
	/// it is null.
	/// </summary>
	private static ActorManager _instance;

	public static bool IsInitialized { get; private set; }
	public static PlayerController MyPlayerController { get; private set; }
	public static List<PlayerController> PlayerControllers { get; private set; }
	/// <summary>ViewIDごとの敵.</summary>
	public static Dictionary<int, ActorEnemy> Enemies { get; private set; }
	public static ActorEnemy CurrentBossEnemy { get; set; }
	public static bool EnemyAIPause { get; set; }

	/// <summary>クエストの開始データ(FFO.GotoQuestから).</summary>
	static QuestStartReturn QuestStart;
	/// <summary>
	/// Guard for a single ending: Update stops advancing waves and GameOver returns once it is
	/// true.
	/// </summary>
	static bool IsGameEnd;

	// リザルト用
	static float StartTime;
	/// <summary>
	/// Seconds subtracted from the clear time, accumulated by AddSuspendTime.
	/// </summary>
	static float SuspendTime;
	static int MaxChain;
	/// <summary>
	/// Counted once per AddPartsBreakReward call and sent with the quest result.
	/// </summary>
	static int PartsBreakCount;

	[SerializeField]
	private Vector3 _StartPosition = Vector3.zero;
	[SerializeField]
	private Vector3 _StartRotation = Vector3.zero;

	void Awake()
	{
		// Static fields survive scene loads, so every value a previous quest could leave behind is
		// reset here, before Start and other scripts read them.
		_instance = this;
		IsInitialized = false;
		IsGameEnd = false;
		EnemyAIPause = false;
		MyPlayerController = null;
		CurrentBossEnemy = null;
		PlayerControllers = new List<PlayerController>();
		Enemies = new Dictionary<int, ActorEnemy>();
		// このクエストで使うエフェクト(キャラ・スキルの読み込みで登録される)
		ActorEffectManager.EffectPrefabDict = new Dictionary<int, ActorEffect>();
		SuspendTime = 0.0f;
		MaxChain = 0;
		PartsBreakCount = 0;
		EnemySpawn.Clear();
		// ひとりで遊ぶときはオフラインで(自分のキャラ・敵は自分のもの)
		if (!FFO.IsCoopPlay)
		{
			PhotonNetwork.offlineMode = true;
		}
	}

	void OnDestroy()
	{
		// Only the live instance clears the statics, so an older object destroyed after a new
		// scene's Awake leaves the new state alone.
		if (_instance == this)
		{
			_instance = null;
			IsInitialized = false;
			if (!FFO.IsCoopPlay)
			{
				PhotonNetwork.offlineMode = false;
			}
		}
	}

	IEnumerator Start()
	{
		// The start data is read once per quest; EnemySpawn.CreateSpawns uses it below.
		QuestStart = FFO.QuestStartData;
		Quaternion startRot = Quaternion.Euler(_StartRotation);

		// マップ(シーン設定)が読み込まれるまで待つ
		while (SceneSettings.CurrentInstance == null)
		{
			yield return null;
		}

		//プレイヤー
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			// Online: one controller per room member. Offline: a single controller with a freshly
			// allocated view id.
			yield return StartCoroutine(SpawnCoopPlayersCR(startRot));
		}
		else
		{
			MyPlayerController = CreatePlayerController(PhotonNetwork.AllocateViewID());
			MyPlayerController.SpawnPlayers(_StartPosition, startRot, null, FFO.QuestParty);
			// Later steps assume the party exists, so each spawn is waited for frame by frame.
			while (!MyPlayerController.PlayersSpawnEnd)
			{
				yield return null;
			}
		}

		//お供(助っ人)
		Rental rental = FFO.QuestRental;
		// A rental with no unit data is skipped entirely.
		if (rental != null && rental.unit != null)
		{
			PlayerController ally = CreatePlayerController(PhotonNetwork.AllocateViewID());
			ally.SpawnAlly(rental.name, _StartPosition, startRot, null, rental.unit);
			while (!ally.AllySpawnEnd)
			{
				yield return null;
			}
		}

		//クエスト情報
		FFO_LocalMaster.questsQuest quest = LocalMasterDataManager.GetQuest(UserData.QuestData.QuestId);
		if (quest != null)
		{
			InGameQuestIntro.SetWorldNameAndQuestName(quest.area_name, quest.name);
		}

		//ミニマップ
		while (!InGameHUD.IsInitialized)
		{
			yield return null;
		}
		// The minimap needs the HUD, which initializes on its own, hence the wait above.
		InGameHUD.MiniMapScr.InitMap();

		//敵
		EnemySpawn.CreateSpawns(QuestStart, _StartPosition, startRot);

		// StartTime is taken after loading, so loading time does not count toward ClearTime.
		StartTime = Time.time;
		// Update does nothing until this is set, so waves cannot advance or clear during loading.
		IsInitialized = true;

		if (InGameQuestIntro.Instance != null)
		{
			InGameQuestIntro.Activate();
		}
		// The first wave is spawned here; every later wave comes from Update.
		yield return EnemySpawn.SpawnNext();
	}

	void Update()
	{
		if (!IsInitialized || IsGameEnd)
		{
			return;
		}
		// 出ている敵がすべて倒れたら次の出現、出現が残っていなければクリア.
		if (EnemySpawn.IsAllSpawnedCleared)
		{
			if (EnemySpawn.HasNextSpawn)
			{
				// Keeps Update from starting the next wave again while an earlier SpawnNext is
				// still in progress.
				if (!EnemySpawn.IsAnySpawning)
				{
					EnemySpawn.SpawnNext();
				}
			}
			else
			{
				// QuestClear sets IsGameEnd, so this call happens only once.
				QuestClear();
			}
		}
	}

	PlayerController CreatePlayerController(int _viewID)
	{
		// Each controller is registered in PlayerControllers, which all the search methods below
		// walk.
		GameObject obj = FFO.Instantiate<GameObject>(Resources.Load<GameObject>(PlayerControllerPrefab));
		obj.name = "PlayerController";
		PlayerController ctrl = obj.GetComponent<PlayerController>();
		ctrl.PView.viewID = _viewID;
		PlayerControllers.Add(ctrl);
		return ctrl;
	}

	/// <summary>
	/// 協力プレイ:ルームの各メンバーのコントローラー(そのメンバーのViewIDの0番、AllocateViewIDが出さない番号).
	/// 全員がシーンとコントローラーを用意してから(IngameCharactersLoading)自分のパーティを出して他のメンバーに送り、
	/// 他のメンバーのパーティは送られてきたものから作る.
	/// </summary>
	IEnumerator SpawnCoopPlayersCR(Quaternion _startRot)
	{
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			// Each member's controller gets view id ID × MAX_VIEW_IDS; member 2 with MAX_VIEW_IDS
			// 1000 gets 2000.
			PlayerController ctrl = CreatePlayerController(player.ID * PhotonNetwork.MAX_VIEW_IDS);
			if (player.isLocal)
			{
				MyPlayerController = ctrl;
			}
		}
		// This client announces it is loading characters, then waits until every member reports
		// loading or in-game, so no party is sent before all controllers exist.
		FFOPhotonClient.UpdateCoopAppState(FFOPhotonClient.CoopAppStates.IngameCharactersLoading);
		while (System.Array.Exists(PhotonNetwork.playerList, _p => FFOPhotonClient.GetCoopAppState(_p) != FFOPhotonClient.CoopAppStates.IngameCharactersLoading
			&& FFOPhotonClient.GetCoopAppState(_p) != FFOPhotonClient.CoopAppStates.Ingame))
		{
			yield return null;
		}

		MyPlayerController.SpawnPlayers(_StartPosition, _startRot, null, FFO.QuestParty);
		while (!MyPlayerController.PlayersSpawnEnd)
		{
			yield return null;
		}
		// A snapshot is iterated so changes to the list during the waits cannot break the loop.
		foreach (PlayerController ctrl in PlayerControllers.ToArray())
		{
			// 送られてくるまで待つ(途中で抜けたメンバーは出さない)
			while (ctrl != MyPlayerController && !ctrl.HasSpawnDelayCache && FFOPhotonClient.IsOnlinePlaying
				&& System.Array.Exists(PhotonNetwork.playerList, _p => _p.ID * PhotonNetwork.MAX_VIEW_IDS == ctrl.PView.viewID))
			{
				yield return null;
			}
			yield return StartCoroutine(ctrl.SpawnRemotePlayerDelay());
		}
		// Reported only after every party has been handled, so other members see this client as
		// in-game last.
		FFOPhotonClient.UpdateCoopAppState(FFOPhotonClient.CoopAppStates.Ingame);
	}

	#region プレイヤー

	public static ActorPlayer GetMyPlayer()
	{
		if (MyPlayerController == null)
		{
			return null;
		}
		return MyPlayerController.CurrentActivePlayer;
	}

	public static PlayerController FindPlayerControllerFromPhotonID(int _viewID)
	{
		if (PlayerControllers == null)
		{
			return null;
		}
		// Destroyed controllers are skipped.
		return PlayerControllers.Find(_p => _p != null && _p.PView.viewID == _viewID);
	}

	public static ActorPlayer FindPlayerFromPhotonID(int _viewID)
	{
		if (PlayerControllers == null)
		{
			return null;
		}
		foreach (PlayerController ctrl in PlayerControllers)
		{
			if (ctrl == null || ctrl.Players == null)
			{
				continue;
			}
			ActorPlayer player = ctrl.Players.Find(_p => _p != null && _p.PView.viewID == _viewID);
			if (player != null)
			{
				return player;
			}
		}
		return null;
	}

	/// <summary>
	/// 視界(角度・距離)の中で一番近い、生きている操作中のプレイヤー.
	/// </summary>
	public static ActorPlayer FindPlayerInSight(Transform _trans, float _angle, float _distance, ActorPlayer _neglectedPlayer)
	{
		ActorPlayer result = null;
		// Compares squared distances. A player is taken when no farther than the current best, so
		// ties go to the later controller.
		float nearest = _distance * _distance;
		foreach (PlayerController ctrl in PlayerControllers)
		{
			if (ctrl == null)
			{
				continue;
			}
			ActorPlayer player = ctrl.CurrentActivePlayer;
			if (player == null || player == _neglectedPlayer || player.CheckDeath())
			{
				continue;
			}
			Vector3 dir = player.Trans.position - _trans.position;
			// Height is ignored for both distance and angle.
			dir.y = 0.0f;
			if (dir.sqrMagnitude > nearest || !IsInAngle(_trans, dir, _angle))
			{
				continue;
			}
			nearest = dir.sqrMagnitude;
			result = player;
		}
		return result;
	}

	static bool IsInAngle(Transform _trans, Vector3 _dir, float _angle)
	{
		// A negative angle, or one of 360 or more, means all round.
		if (_angle < 0.0f || _angle >= 360.0f)
		{
			return true;
		}
		Vector3 forward = _trans.forward;
		forward.y = 0.0f;
		// The angle is the full cone width, so 90 accepts directions up to 45 degrees either side
		// of forward.
		return Vector3.Angle(forward, _dir) <= _angle * 0.5f;
	}

	/// <summary>
	/// 戻り先に近い、移動できる位置.
	/// </summary>
	public static Vector3 GetStartPosition(Vector3 _destination, Quaternion _destRot)
	{
		NavMeshHit hit;
		// Snaps to the nearest NavMesh point within 5 units; if there is none, the destination is
		// returned unchanged.
		if (NavMesh.SamplePosition(_destination, out hit, 5.0f, NavMesh.AllAreas))
		{
			return hit.position;
		}
		return _destination;
	}

	/// <summary>
	/// 自分のパーティーのアイコン(HP・MPゲージ)を更新する.
	/// </summary>
	public static void HUDPlayerGaugeUpdate()
	{
		if (InGameHUD.InstanceNullCheck())
		{
			return;
		}
		InGameHUD.MainCharIconObj.UpdateIcon();
		InGameHUD.OtherCharIcon1Obj.UpdateIcon();
		InGameHUD.OtherCharIcon2Obj.UpdateIcon();
	}

	public static float GetPlayerSummonPoint()
	{
		if (MyPlayerController == null)
		{
			return 0.0f;
		}
		return MyPlayerController.SummonPoint;
	}

	/// <summary>
	/// 参加しているプレイヤーそれぞれの操作キャラのアイコン.
	/// </summary>
	public static Texture2D[] GetActivePlayerCharaIcons()
	{
		List<Texture2D> icons = new List<Texture2D>();
		foreach (PlayerController ctrl in PlayerControllers)
		{
			// Controllers with ActiveAlly set are left out, and each remaining controller adds at
			// most one icon.
			if (ctrl == null || ctrl.ActiveAlly != null)
			{
				continue;
			}
			Texture2D icon = ctrl.CurrentActivePlayerIcon;
			if (icon != null)
			{
				icons.Add(icon);
			}
		}
		return icons.ToArray();
	}

	#endregion

	#region 敵

	public static void AddEnemy(ActorEnemy _enemy)
	{
		// Indexer assignment, so a second enemy with the same ViewID replaces the first instead of
		// throwing.
		Enemies[_enemy.ViewID] = _enemy;
	}

	public static ActorEnemy FindEnemyFromPhotonID(int _viewID)
	{
		ActorEnemy enemy;
		if (Enemies != null && Enemies.TryGetValue(_viewID, out enemy))
		{
			return enemy;
		}
		return null;
	}

	/// <summary>
	/// _sqrDistance以内(距離の2乗)で一番近い、生きている敵.
	/// _withObjectがfalseなら宝箱・破壊オブジェクトは除く.
	/// </summary>
	public static ActorEnemy GetNearestAliveEnemy(Vector3 _pos, float _sqrDistance, bool _withObject = true)
	{
		ActorEnemy result = null;
		// The limit is a squared distance, and ties replace the earlier match; float.MaxValue, as
		// GetAutoDestination passes, removes the limit.
		float nearest = _sqrDistance;
		foreach (ActorEnemy enemy in Enemies.Values)
		{
			// Enemies not yet initialized are skipped as well as dead ones.
			if (enemy == null || !enemy.IsAlive || !enemy.IsInitialized)
			{
				continue;
			}
			if (!_withObject && (enemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Treasure || enemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Break_obj))
			{
				continue;
			}
			float sqr = (enemy.Trans.position - _pos).sqrMagnitude;
			if (sqr <= nearest)
			{
				nearest = sqr;
				result = enemy;
			}
		}
		return result;
	}

	/// <summary>
	/// _angleが負なら全周.
	/// </summary>
	public static List<ActorEnemy> FindEnemyInSight(Transform _trans, float _angle, float _distance)
	{
		List<ActorEnemy> result = new List<ActorEnemy>();
		// Unlike GetNearestAliveEnemy, this does not check IsInitialized and keeps treasure and
		// breakable objects.
		foreach (ActorEnemy enemy in Enemies.Values)
		{
			if (enemy == null || !enemy.IsAlive)
			{
				continue;
			}
			Vector3 dir = enemy.Trans.position - _trans.position;
			dir.y = 0.0f;
			if (dir.sqrMagnitude <= _distance * _distance && IsInAngle(_trans, dir, _angle))
			{
				result.Add(enemy);
			}
		}
		return result;
	}

	public static void DestroyEnemy(ActorEnemy _enemy)
	{
		// The enemy is unregistered before destruction so lookups stop returning it in the same
		// frame.
		RemoveEnemyOnDestroy(_enemy.ViewID);
		if (CurrentBossEnemy == _enemy)
		{
			CurrentBossEnemy = null;
		}
		Destroy(_enemy.GObj);
	}

	public static void RemoveEnemyOnDestroy(int _viewID)
	{
		if (Enemies != null)
		{
			Enemies.Remove(_viewID);
		}
	}

	/// <summary>
	/// オートで向かう先：一番近い敵、いなければ次の出現地点.
	/// </summary>
	public static Transform GetAutoDestination()
	{
		ActorPlayer player = GetMyPlayer();
		if (player == null)
		{
			return null;
		}
		// Treasure and breakable objects count here, so the auto destination can be one of them.
		ActorEnemy enemy = GetNearestAliveEnemy(player.Trans.position, float.MaxValue, true);
		if (enemy != null)
		{
			return enemy.Trans;
		}
		EnemySpawn next = EnemySpawn.NextSpawn;
		// With no enemy and no further spawn this returns null.
		return next != null ? next.transform : null;
	}

	public static void ChangeEnemyPhotonMaster(int _photonID)
	{
		foreach (ActorEnemy enemy in Enemies.Values)
		{
			if (enemy != null)
			{
				enemy.ChangePhotonMaster(_photonID);
			}
		}
	}

	#endregion

	#region 攻撃予兆

	public static void SpawnAttackPrecogEffect(float _time, Vector3 _pos, Quaternion _rot, Rect _rect)
	{
		PrecognitionProjector precog = SpawnPrecog(_time, _pos, _rot);
		precog.SetRect(_rect);
	}

	public static void SpawnAttackPrecogEffect(float _time, Vector3 _pos, Quaternion _rot, float _radius, float _angle)
	{
		PrecognitionProjector precog = SpawnPrecog(_time, _pos, _rot);
		precog.SetFan(_radius, _angle);
	}

	public static void SpawnAttackPrecogEffectCircle(float _time, Vector3 _pos, Quaternion _rot, float _radius, float _aspectRatio)
	{
		PrecognitionProjector precog = SpawnPrecog(_time, _pos, _rot);
		precog.SetCircle(_radius, _aspectRatio);
	}

	static PrecognitionProjector SpawnPrecog(float _time, Vector3 _pos, Quaternion _rot)
	{
		GameObject obj = FFO.Instantiate<GameObject>(Resources.Load<GameObject>(PrecognitionPrefab), _pos, _rot);
		PrecognitionProjector precog = obj.GetComponent<PrecognitionProjector>();
		// A new material with the Projector/Precognition shader is created only when the prefab's
		// projector has none.
		if (precog.Proj.material == null)
		{
			precog.Proj.material = new Material(Shader.Find("Projector/Precognition"));
		}
		precog.InitMaterial();
		// The projector removes itself after _time seconds; the returned reference is only valid
		// until then.
		Destroy(obj, _time);
		return precog;
	}

	#endregion

	#region リザルト

	public static void AddSuspendTime(float _time)
	{
		SuspendTime += _time;
	}

	public static void RegistMaxChain(int _chain)
	{
		if (MaxChain < _chain)
		{
			MaxChain = _chain;
		}
	}

	public static void AddPartsBreakReward()
	{
		PartsBreakCount++;
	}

	/// <summary>
	/// クリアまでの時間(一時停止の時間は除く).
	/// </summary>
	static int ClearTime
	{
		// Whole seconds from the end of loading to now, minus paused time, never below 0; 130.7 s
		// elapsed with 10 s paused gives 120.
		get { return Mathf.Max(0, (int)(Time.time - StartTime - SuspendTime)); }
	}

	void QuestClear()
	{
		// Set before the coroutine starts so Update does not call this again during the wait.
		IsGameEnd = true;
		StartCoroutine(QuestClearCR());
	}

	IEnumerator QuestClearCR()
	{
		yield return new WaitForSeconds(ResultWaitTime);

		QuestResultReturn result = null;
		// The counters are read once the wait is over, so hits during those seconds still count.
		yield return HttpLitJsonRequest.QuestResult(ClearTime, MaxChain, PartsBreakCount, EnemySpawn.GetDefeatedEnemies(), (_r) => { result = _r; });
		// Without a result the coroutine stops and the scene stays; IsGameEnd remains set, so
		// nothing else ends the quest.
		if (result == null)
		{
			yield break;
		}
		ResultMenu.QuestResultReturn = result;
		ResultMenu.IsCoop = FFO.IsCoopPlay;
		if (TutorialSequence.IsTutorial)
		{
			// チュートリアルはドラマの後で結果へ
			TutorialSequence.QuestClear();
			yield break;
		}
		SceneManager.LoadScene(ResultSceneName);
	}

	/// <summary>
	/// クエストを途中で終える.
	/// _isAnnihilation:全滅による終了 / _isMissionFailed:失敗の表示を出してタップを待つ.
	/// </summary>
	public static void GameOver(bool _isAnnihilation, bool _isMissionFailed)
	{
		// Ignored outside a quest scene or once the quest has ended, so clear and game over cannot
		// both run.
		if (_instance == null || IsGameEnd)
		{
			return;
		}
		IsGameEnd = true;
		EnemyAIPause = true;
		_instance.StartCoroutine(_instance.GameOverCR(_isAnnihilation, _isMissionFailed));
	}

	IEnumerator GameOverCR(bool _isAnnihilation, bool _isMissionFailed)
	{
		// Time scale is restored to 1 so scaled-time waits and animations run normally even if the
		// game was slowed or paused.
		Time.timeScale = 1.0f;
		if (_isAnnihilation)
		{
			// The server reply is not used; the flow continues either way.
			yield return HttpLitJsonRequest.QuestAnnihilation((_r) => { });
		}
		else
		{
			yield return HttpLitJsonRequest.QuestGameover((_r) => { });
		}

		if (_isMissionFailed)
		{
			InGameHUD.MissionFailedObj.SetActive(true);
			// Waits for the tap on the failed banner before returning to the main menu.
			while (!InGameHUD.IsTapMisstionFaild)
			{
				yield return null;
			}
		}
		FFO.EndResultGoToMainMenu(null);
	}

	#endregion

	#region 協力プレイ

	/// <summary>
	/// すべてのパーティーが全滅したか(お供は数えない).
	/// </summary>
	public static bool IsTotalLossOfAllPartiesOnCoop()
	{
		// True only when every counted controller is wiped out; with no counted controller at all
		// it is also true.
		foreach (PlayerController ctrl in PlayerControllers)
		{
			if (ctrl == null || ctrl.ActiveAlly != null)
			{
				continue;
			}
			if (!ctrl.IsAllWipedout)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 切断したプレイヤーのキャラはマスターが引き取り、全滅扱いにする.
	/// </summary>
	public static void DisconnectedPlayerProcess(int _photonPlayerID)
	{
		// Matches by Photon player id and never touches the local controller.
		foreach (PlayerController ctrl in PlayerControllers)
		{
			if (ctrl != null && ctrl != MyPlayerController && ctrl.PhotonPlayerID == _photonPlayerID)
			{
				ctrl.AutoModeChange();
			}
		}
	}

	#endregion
}
