/*
 * Drives one enemy's decisions. In Idle, UpdateMoveAI filters the current slot's cards through
 * cached distance, side, angle and reachability checks, draws one by weighted dice, and dispatches
 * it through the enemy control manager as an attack or a solo move. CheckStateChage and
 * CheckActPartsBreak switch the behaviour mode (Battle, Anger, Fly, Down, Break) on HP percentage,
 * time in mode or break count. SetAct sends these switches, and coroutines play out takeoff,
 * landing, down and part break. Player search and mode changes run only where
 * actorEnemy.PhotonIsMine is true; UpdatePhotonSlave covers just the speed blend and the appeal
 * steps on the other side. A hate list picks the target, and every hate change is re-sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class AIController : ControllerBase
{

	/// <summary>
	/// Named list of card references; SelectCard picks the slot called "Battle", "Anger" or "Fly"
	/// by actState and draws from its cards.
	/// </summary>
	[System.Serializable]
	public class AIDataSlot
	{
		public string slotName;
		/// <summary>
		/// Each entry's CardID is used directly as an index into AIMasterData.CardData, so IDs must
		/// match list positions.
		/// </summary>
		public List<SetCard> SetCard;
	}
	
	/// <summary>
	/// SelectCard reads CardID from each of these references.
	/// </summary>
	[System.Serializable]
	public class SetCard
	{
		public string CardName;
		public int CardID;
	}
	
	/// <summary>
	/// Card definition: cardType picks attack or move, NextInterval sets the wait before the next
	/// decision, Odds weights the draw, and the remaining numeric fields are filters checked by
	/// SortCard, where a zero value switches that filter off.
	/// </summary>
	[System.Serializable]
	public class CardData
	{
		public string CardName;
		public int CardID;
		public CardTypes cardType;
		/// <summary>
		/// In AttackTest a non-empty attack name takes priority over UseMoveName.
		/// </summary>
		public string UseAttackName;
		/// <summary>
		/// Looked up in the move master; the exact values "Escape", "BackStep" and "Warp" also
		/// trigger reachability checks during selection.
		/// </summary>
		public string UseMoveName;
		/// <summary>
		/// Copied into actorEnemy.AutoAttackInterval when the card is used; EndCard and FixMoveEnd
		/// later restart the decision timer from it.
		/// </summary>
		public float NextInterval;
		public string StateType;				// ステータスタイプ
		public string NextCard;
	
		/// <summary>
		/// Weight in the dice draw: a card with Odds 30 among passing cards summing to 100 wins
		/// about 30 percent of draws; Odds 0 never wins because the dice is at least 1.
		/// </summary>
		public int Odds;				//オッズ
		/// <summary>
		/// 0 accepts either side; otherwise it must equal GetTargetLR, which is 1 for a target on
		/// the left (or exactly ahead or behind) and -1 on the right.
		/// </summary>
		public int LRDir;			// 右か
		/// <summary>
		/// Upper bound in degrees on the unsigned 0–180 angle between facing and target; 0 disables
		/// it.
		/// </summary>
		public float AngleLess;		// 以下
		/// <summary>
		/// Lower bound: the card is rejected when the angle is below it; 0 disables it.
		/// </summary>
		public float AngleGreater;	// 以上
		/// <summary>
		/// Maximum horizontal distance, compared squared: 5 rejects targets whose squared distance
		/// is over 25.
		/// </summary>
		public float Dis_Less;		// 以下
		/// <summary>
		/// Minimum distance, exclusive: 3 rejects targets at 3 units or closer.
		/// </summary>
		public float Dis_Greater;	// 以上
		public bool Active;			//	カードが有効か
	}
	

	/// <summary>
	/// Mode transition rule: while in NowActStatus, CheckStateChage moves to NextActStatus when HP
	/// percentage falls below HPLess or the time in the mode exceeds EndTime; CheckBreakAndDown
	/// uses PB_Count1 as a break-count threshold.
	/// </summary>
	[System.Serializable]
	public class StatusData
	{
		public ActState NowActStatus;						// その状態から
		public ActState NextActStatus;						// 起動する行動
		/// <summary>
		/// Percentage 0–100 compared with CheckHpRate: 50 fires once HP is under half; 0 disables.
		/// A rule fired this way is marked ended for good.
		/// </summary>
		public int HPLess;									// 以下
		public int AddDamage;								// ダメージ補正
		public List<int> PB;					// 破壊とダウンが一緒。よろけはチェックされない
		/// <summary>
		/// Number of part breaks (BreakCount) that triggers a down; 0 disables.
		/// </summary>
		public int PB_Count1;									// 2ヒット目
		/// <summary>
		/// Seconds in the current mode before leaving it (ignored while Down); for the first rule
		/// of curStatusDatas it is also the hold time of a boss down.
		/// </summary>
		public float EndTime;
	}

	public class StatusID
	{
		public int Battle;
		public int Anger;
	}

	/// <summary>
	/// Timed effect request passed to actorEnemy.SetLocalEffect; WaitAppeal builds one named
	/// "Appeal".
	/// </summary>
	public struct LocalEffectData
	{
		public string effectName;
		public float effectStartTime;
		public float effectHoldTime;
	}


	public enum CardTypes
	{
		Attack = 0,				// 攻撃
		Move,					// 移動
		
	}
	
	/// <summary>
	/// Fine-grained AI step that the three update methods dispatch on; SoloMove, Attacks and
	/// AttackStartWait block new decisions because UpdateMoveAI only acts in Idle.
	/// </summary>
	public enum AIStates
	{
		Idle,		// アイドル状態　コントローラーからの指示待ち
		Search,		// ハテリストに何も居ないのでプレイヤー探し
		Guard,		// ガード(いるか謎)
		Death,		// 死亡
		Damage,		// ダメージ
		WalkStart,
		Run,
		Walk,		// 歩行（敵へ近づくためのテスト用。）
		Attacks,	// 攻撃
		Escape,		// 逃げ

		// 再行動までの待ち
		AttackEndWait,		// 攻撃終了後の待機
		AttackStartWait,	// 攻撃開始時の待機

		StartAppeal,
		WaitAppeal,
		WaitAppealEnd,

		StartBreak,		// 部位破壊待機開始
		WaitBreakEnd,

		SoloMove,		// 離陸など他のコントロールを挟みたくないとき
	}


	/// <summary>
	/// Set back to NONE whenever a card, break or forced move ends.
	/// </summary>
	public enum LocalAttackMode
	{
		NONE,	// 何もしていない
		ATUOTURN,	// 自動旋回
		SOLOBACK,	// 後ろを向いてる
		MOVE_END,	// 移動終了
		ATTACK_TARGET,	// ターゲットへ攻撃
		TARGET,
	}

	/// <summary>
	/// Coarse behaviour mode: it chooses the card slot and the animator MoveMode value, and keys
	/// the StatusData rules.
	/// </summary>
	public enum ActState
	{
		Idle,		// アイドル状態　コントローラーからの指示待ち
		Battle,		// 通常戦闘状態
		Anger,		// アピール状態
		Fly,		// 飛行状態
		Down,		// ダウン状態
		Break,		// 部位破壊
	}

	/// <summary>
	/// Kinds of per-draw measurements cached through cardSortFlag.
	/// </summary>
	public enum LimitType
	{
		Distance,
		LRDir,
		Angle,
		Escape,
		BackStep,
		Warp,
	}

	public enum MoveType
	{
		NONE,
		ESCAPE_WISE,
		MOVE_TURN,
		MOVE_NOTURN,
		TURN_NOMOVE,
		MOVE_NO_NAV,
		MOVE_NAVMESH,
		MOVE_ACTIVE,
		MOVE_VEC,
		JUMP,
		JUMP_UP,
		STOP,
	}

	public enum WeaponTypes
	{
		NORMAL,
		DOUBLE,
		LEFT,
		CENTER,
		BODY,
		BULLET,
		BULLET_OLD,
		SHAKE,
		BREAKOFF,
		ADDMOVE,
		ADDMOTION,
		OFF_MYCOLLIDER,
		OFF_ALLCOLLIDERS,
	}

	/// <summary>
	/// Per-draw cache flags: a true entry means the matching now* value was already measured since
	/// ResetFlag, so later cards reuse it instead of measuring again. SelectCard clears them all at
	/// the start of each draw.
	/// </summary>
	public Dictionary<LimitType, bool> cardSortFlag = new Dictionary<LimitType, bool>
	{
		{ LimitType.Distance, false },
		{ LimitType.LRDir, false },
		{ LimitType.Angle, false },
		{ LimitType.Escape, false },
		{ LimitType.BackStep, false },
		{ LimitType.Warp, false },
	};

	/// <summary>
	/// Card enable flags keyed by CardID, built by InitAICardActive; part breaks set entries to
	/// false and SortCard reads them, so every card ID must be present before selection.
	/// </summary>
	private Dictionary<int, bool> AICardActiveDict { get; set; }

	/// <summary>
	/// Squared horizontal distance to the target, cached by DistanceSQR.
	/// </summary>
	private float nowDistance { get; set; }
	private float nowAngle { get; set; }
	private int nowLRDir { get; set; }
	private bool nowEscape { get; set; }
	private bool nowBackStep { get; set; }
	private bool nowWarp { get; set; }
	public int UseCardID { get; set; }
	public int AttackTypeID { get; set; }
	public float MoveStopTime { get; set; }
	/// <summary>
	/// Seconds until the next decision; UpdateTime counts it down every fast update and
	/// UpdateMoveAI does nothing while it is above zero.
	/// </summary>
	public float NextAutoAttackTime { get; set; }
	public int AttackNumber { get; set; }		// 複数回攻撃のときの攻撃回数

	public List<LocalEffectData> GenerateEffectList;

	/// <summary>
	/// One flag per status rule, indexed by position within curStatusDatas; a true entry is skipped
	/// by CheckStateChage and BreakCountReset. Init sizes it to AIMasterData.StatusData.
	/// </summary>
	private List<bool> IsEndStatusCard;

	public AIMasterData AIMasterData;

	/// <summary>
	/// 360 degrees makes the sight check in FindPlayer cover every direction, limited only by
	/// SightDistance.
	/// </summary>
	private float SightAngle = 360.0f;
	/// <summary>
	/// Read from the enemy's master data on each access.
	/// </summary>
	private float SightDistance { get { return actorEnemy.MasterDataPack.DataPack.AutoMoveDistance; } }

	[SerializeField] private AIPhase _AIPhase;
	[SerializeField] private AIStates _AIState;
	[SerializeField] private ActState _actState;
	[SerializeField] private Vector3 _MovePointTarget;

	private int BattleID;				// 通常攻撃外部読み込みID
	[SerializeField] private int _BreakCount;
	private GameObject setLocalEffect;

	/// <summary>
	/// Set by CheckStateChage and CheckBreakAndDown to the rule that triggered.
	/// </summary>
	[SerializeField] public StatusData curStatusDataAct { get; set; }	// 現在実行中のカードデータ
	/// <summary>
	/// Candidate transition rules for the current mode; Init fills it for Battle, and it is null
	/// when the master data has Anger switched off.
	/// </summary>
	[SerializeField] public List<StatusData> curStatusDatas { get; set; }	// 現在実行中のカードデータ

	private bool _IsStopUpdateForce;

	/// <summary>
	/// Last values pushed to the animator by SpeedUpdate; it writes again only when the blend
	/// actually moves.
	/// </summary>
	private float tmpSpeedRate;
	private float tmpSpeedRateAlt = 1.0f;
	private float tmpFlagSpeed = 1.0f;

	/// <summary>
	/// The shadow projector grows to 1.5 times its size during takeoff and shrinks back on landing.
	/// </summary>
	private float rateBigShadow = 1.5f;
	private float startProjectorSize = 2.0f;
	/// <summary>
	/// Rise or fall duration and pre-move delay for the flight coroutines; StartFlying sets 0.33
	/// and 0.8, EndFlying 0.43 and 0.3, before starting.
	/// </summary>
	private float limitTime = 0.4f;
	private float StartWait = 0.76f;
	/// <summary>
	/// Ground height saved at takeoff; EndFlyingCR lands back at it, so landing relies on an
	/// earlier takeoff having set it.
	/// </summary>
	private float startY;

	/// <summary>
	/// Reset by SetActState and on each fired rule; compared with StatusData.EndTime.
	/// </summary>
	public float countLimitStateTime;                   // AIのステート切替時間をカウント

	public AIPhase Phase { get { return _AIPhase; } set { _AIPhase = value; } }
	public AIStates AIState { get { return _AIState; } set { _AIState = value; } }
	public ActState actState { get { return _actState; } set { _actState = value; } }
	public Vector3 MovePointTarget { get { return _MovePointTarget; } set { _MovePointTarget = value; } }

	/// <summary>
	/// Destinations found by the Escape, BackStep and Warp checks during selection, reused as
	/// MovePointTarget when such a card wins.
	/// </summary>
	private Vector3 tmpEscapePos { get; set; }
	private Vector3 tmpBackStepPos { get; set; }
	private Vector3 tmpWarpPos { get; set; }


	public int BreakCount
	{
		get { return _BreakCount; }
		set { _BreakCount = value; }
	}

	public bool IsStopUpdateForce
	{
		get { return _IsStopUpdateForce; }
		set { _IsStopUpdateForce = value; }
	}

	bool withStateAlter;	// ステート切替を行うか
	//----------------------------------------

	public void Init()
	{
		// Order matters: actState is set to Battle first so curStatusDatas holds the Battle rules,
		// then ActSearch sets the real start (Idle mode and Search on the owner, Battle and Idle
		// on a slave).
		curStatusDataAct = new StatusData();

		actState = ActState.Battle;
		curStatusDatas = GetStausDatasByState(actState);
		ActSearch();
		// Animation starts at normal speed; SpeedUpdate later follows DynaParam.AlterSpeed.
		actorEnemy.DynaParam.AlterSpeed = 1.0f;
		actorEnemy.EnemyAnimator.speed = actorEnemy.DynaParam.AlterSpeed;
		BreakCount = 0;

		// Every status rule starts as not yet fired.
		IsEndStatusCard = new List<bool>();
		for (int i = 0; i < aIController.AIMasterData.StatusData.Count; i++)
		{
			IsEndStatusCard.Add(false);
		}
	}

	/// <summary>
	/// NextAutoAttackTime may go negative, since only its sign is tested; countLimitStateTime grows
	/// until a mode change resets it.
	/// </summary>
	void UpdateTime()
	{
		NextAutoAttackTime -= Time.deltaTime;
		countLimitStateTime += Time.deltaTime;	// AIステート割合を算出する
	}

	// 高速で回す敵更新処理
	public void UpdateFast()
	{
		// Timers and the speed blend run before the damage check, so they keep advancing while the
		// enemy is hit.
		UpdateTime();
		SpeedUpdate();

		// While damaged, only the appeal states and WaitBreakEnd get past here; of the cases
		// below, only AttackEndWait does work.
		if (actorEnemy.IsDamaged && AIState != AIStates.StartAppeal && AIState != AIStates.WaitAppeal && AIState !=	AIStates.WaitAppealEnd	&& AIState != AIStates.WaitBreakEnd)
		{
			return;
		}

		switch (AIState)
		{
			case AIStates.Idle:
				break;
			case AIStates.StartBreak:
				break;
			case AIStates.WaitBreakEnd:
				break;
			case AIStates.StartAppeal:
				break;
			case AIStates.WaitAppeal:
				break;
			case AIStates.WaitAppealEnd:
				break;
			case AIStates.Guard:
				break;
			case AIStates.Death:
				break;
			case AIStates.Damage:
				break;
			case AIStates.Run:
				break;
			case AIStates.Walk:
				break;
			case AIStates.Attacks:
				break;
			case AIStates.AttackEndWait:
				UpdateAttackEndWait();
				break;
			case AIStates.Escape:
				break;
			case AIStates.SoloMove:
				break;
			case AIStates.AttackStartWait:
				break;
		}
	}


	// マスター側の敵AI更新処理
	public void UpdateAI()
	{
		// While damaged, only StartAppeal, WaitAppeal, StartBreak and WaitBreakEnd continue; Idle,
		// Run and Walk all go to UpdateMoveAI, which itself acts only in Idle.
		if (actorEnemy.IsDamaged && AIState != AIStates.StartAppeal && AIState != AIStates.WaitAppeal &&
		    AIState != AIStates.StartBreak && AIState != AIStates.WaitBreakEnd)
		{
			return;
		}

		switch (AIState)
		{
			case AIStates.Search:
				UpdateSerchAI();
				break;
			case AIStates.Idle:
				UpdateMoveAI();
				break;
			case AIStates.StartBreak:
				break;
			case AIStates.WaitBreakEnd:
				break;
			case AIStates.StartAppeal:
				break;
			case AIStates.WaitAppeal:
				WaitAppeal();
				break;
			case AIStates.WaitAppealEnd:
				WaitAppealEnd();
				break;
			case AIStates.Guard:
				break;
			case AIStates.Death:
				break;
			case AIStates.Damage:
				break;
			case AIStates.Run:
				UpdateMoveAI();
				break;
			case AIStates.WalkStart:
				UpdateMoveStart();
				break;
			case AIStates.Walk:
				UpdateMoveAI();
				break;
			case AIStates.Attacks:
				break;
			case AIStates.AttackEndWait:
				break;
			case AIStates.Escape:
				break;
			case AIStates.SoloMove:
				UpdateSoloMove();
				break;
			case AIStates.AttackStartWait:
				break;
		}
	}

	// PhotonのSlave側の処理
	public void UpdatePhotonSlave()
	{
		// Only the speed blend and appeal progress run here; card choice and mode changes arrive
		// from the owner.
		SpeedUpdate();

		if (actorEnemy.IsDamaged && AIState != AIStates.StartAppeal && AIState != AIStates.WaitAppeal &&
		    AIState != AIStates.WaitAppealEnd && AIState != AIStates.StartBreak && AIState != AIStates.WaitBreakEnd)
		{
			return;
		}

		switch (AIState)
		{
			case AIStates.StartBreak:
				break;
			case AIStates.WaitBreakEnd:
				break;
			case AIStates.StartAppeal:
				break;
			case AIStates.WaitAppeal:
				WaitAppeal();
				break;
			case AIStates.WaitAppealEnd:
				WaitAppealEnd();
				break;
		}
	}

	// 移動AI
	private void UpdateMoveAI()
	{
		// The top of the hate list is the target; with none, movement stops, the current act is
		// cancelled and the AI falls back to Search.
		PlayerController targetPlayer = HateList.TopHatePlayer;

		if (targetPlayer == null)
		{
			StopLocalMove();
			actorEnemy.ActCancel();
			AIState = AIStates.Search;
			return;
		}
		// ターゲットを保存しておく
		actorEnemy.CurTargetActor = targetPlayer.CurrentActivePlayer;

		// 現在のターゲットのHPがゼロだった場合
		if (actorEnemy.CurTargetActor.CheckDeath())
		{
			// The dead target is passed as the player to skip, so the search picks someone else.
			FindPlayer(actorEnemy.CurTargetActor);
			return;
		}

		// Waits until the decision timer set by the last card has run out.
		if (NextAutoAttackTime > 0.0f)
		{
			// 通常攻撃 次の行動時間クリア
			return;
		}

		// アピール中とかに
		if (aIController.Phase >= AIPhase.Appeal_Start && aIController.Phase <= AIPhase.Appeal_End)
		{
			return;
		}

		if(AIState == AIStates.Search)
		{
			return;
		}

		if (AIState == AIStates.Idle)
		{

			// 移動モード時は行動フェイズを攻撃選択へ
			Phase = AIPhase.SelectCard;
			// The card is drawn before the mode check; the draw also fills the distance, angle and
			// destination caches that a chosen move card relies on.
			var AI = SelectCard();

			if (OutputAILog) Debug.LogWarning("<color=red> ########################################## </color>");

			// ステータス状態をチェックしてステート変更
			if (OutputAILog) Debug.LogWarning("<color=green>ステート変更のチェック</color>");
			// A mode change takes over this turn and the drawn card is dropped.
			if (CheckStateChage())
			{
				if (OutputAILog) Debug.LogWarning("<color=green>ステート変更" + actState + "</color>");
				return;
			}

			// No cards are used while Down or Break.
			if (actState == ActState.Down) { return; }
			if (actState == ActState.Break) { return; }

			if (OutputAILog) Debug.LogWarning("<color=green>" + actState + "のモード</color>");
			if (OutputAILog) Debug.LogWarning("<color=green>" + AI.CardName + "のカードを選択しました</color>");
			UseCardID = AI.CardID;

			// When no card passes the filters, SelectCard falls back to CardData[0]; a card with
			// ID 0 means no action, and the timer stays expired so selection runs again next
			// update.
			if (AI.CardID == 0)
			{
				return;
			}

			// カードのタイプにより振り分けて、移動か攻撃を実行する
			if (AI.cardType == CardTypes.Attack)
			{
				// The decision timer starts from the card's interval at once, and AttackToPlayer
				// then changes the state from Attacks to AttackStartWait.
				Phase = AIPhase.GetAttackCard;
				actorEnemy.AutoAttackInterval = AI.NextInterval;	// 次回行動時間
				NextAutoAttackTime = actorEnemy.AutoAttackInterval;
				_AIState = AIStates.Attacks;
				AttackToPlayer(targetPlayer);
			}
			else if (AI.cardType == CardTypes.Move)
			{
				Phase = AIPhase.GetMoveCard;
				actorEnemy.AutoAttackInterval = AI.NextInterval;	// 次回行動時間
				// The move mode comes from the move master entry named on the card and decides
				// which cached destination becomes MovePointTarget.
				moveController.moveModesBase = MasterDataPack.GetMoveData(AI.UseMoveName).moveModesBase;
				if (moveController.moveModesBase == MoveController.MoveModesBase.EscapeForward)
				{
					// Escape and EscapeForward share the position found by GetEscape during this
					// draw.
					MovePointTarget = tmpEscapePos;
				}
				else if (moveController.moveModesBase == MoveController.MoveModesBase.Escape)
				{
					MovePointTarget = tmpEscapePos;
				}
				else if (moveController.moveModesBase == MoveController.MoveModesBase.BackStep)
				{
					MovePointTarget = tmpBackStepPos;
				}
				else if (moveController.moveModesBase == MoveController.MoveModesBase.Warp)
				{
					MovePointTarget = tmpWarpPos;
				}
				else
				{
					// Other move modes use no stored destination.
					MovePointTarget = Vector3.zero;
				}

				if (OutputAILog) Debug.LogWarning("使用移動名 :" + MasterDataPack.GetMoveData(AI.UseMoveName).moveModesBase);
				// StartSoloMove hands the move to the control manager and blocks further decisions
				// meanwhile.
				StartSoloMove();
			}
			else
			{
				// どれでもない場合待機
				Phase = AIPhase.StartIdle;
				Debug.LogError("行動名がありません。AI設定に異常があります:");
			}
		}

	}

	private void UpdateMoveStart()
	{
		MoveStartToHatePlayer();
	}

	// プレイヤー捜索更新
	private void UpdateSerchAI()
	{
		// Searching keeps the enemy in Idle mode until a player is found.
		SetActState(ActState.Idle);
		FindPlayer();
	}

	/// <summary>
	/// スピード設定用
	/// </summary>
	public void SpeedUpdate()
	{
		// Computes a 0–1 movement blend for the animator "Speed" parameter from the NavMesh
		// agent's velocity and eases it toward the new value.
		float TargetRate = 0.0f;
		if (moveController.airGroundType == MoveController.AirGroundType.Fly)
		{
			TargetRate = 1.0f;
		}

		float nowSpeed = 0.0f;
		float maxSpeed = 0.0f;
		if (actorEnemy.NmAgent.enabled)
		{
			// sqrMagnitude is the squared speed, so the ratio below compares squares.
			nowSpeed = actorEnemy.NmAgent.velocity.sqrMagnitude;
			actorEnemy.NowSpeed = nowSpeed;
			// maxSpeed includes the AlterSpeed multiplier.
			maxSpeed = actorEnemy.NmAgent.speed * AlterSpeed;
		}
		else
		{
			actorEnemy.NowSpeed = 0.0f;
			nowSpeed = 0.0f;
		}

		float nowSmallRate = 1.0f;
		// TargetRate is 1.0 from here on, so the animator speed set below equals
		// DynaParam.AlterSpeed.
		TargetRate = 1.0f;
		// 移動コマンドのみ有効
		if (moveController.moveModesBase == MoveController.MoveModesBase.MoveForward ||
			moveController.moveModesBase == MoveController.MoveModesBase.Escape ||
			moveController.moveModesBase == MoveController.MoveModesBase.EscapeForward
			)
		{
			// Default threshold 0.1; a configured threshold t becomes t × AlterSpeed × 10.
			float Threshold = 0.1f;
			if(actorEnemy.SelectMoveData.Threshold != 0)
			{
				Threshold = actorEnemy.SelectMoveData.Threshold * AlterSpeed * 10.0f;
			}

			if(nowSpeed == 0 || maxSpeed == 0) { nowSmallRate = 0.0f; }
			else
			{
				// Ratio of squares equals (speed / (maxSpeed × Threshold))²: agent speed 4,
				// AlterSpeed 1, threshold 0.1 and actual speed 0.2 give 0.04 / 0.16 = 0.25; speed
				// 0.4 or more reaches the cap of 1.
				nowSmallRate = nowSpeed / (maxSpeed * maxSpeed * Threshold * Threshold);
			}

			if(nowSmallRate > 1.0f) { nowSmallRate = 1.0f; }
        }
		else
		{
			// The blend is 0 for every non-moving mode.
			nowSmallRate = 0.0f;
		}

		// Runs only when something changed; the blend then moves at most 2 per second toward its
		// target, e.g. with deltaTime 0.02 a drop from 1 to 0.25 gives 0.96 this frame.
		if (tmpSpeedRate != TargetRate || tmpSpeedRateAlt != actorEnemy.DynaParam.AlterSpeed ||
			nowSmallRate != tmpFlagSpeed)
		{
			if ((tmpFlagSpeed - nowSmallRate) / Time.deltaTime > 0.1f)
			{
				nowSmallRate = tmpFlagSpeed - Time.deltaTime * 2.0f;
				if (nowSmallRate < 0) { nowSmallRate = 0; }
			}
			else if ((nowSmallRate - tmpFlagSpeed) / Time.deltaTime > 0.1f)
			{
				nowSmallRate = tmpFlagSpeed + Time.deltaTime * 2.0f;
				if (nowSmallRate > 1.0f) { nowSmallRate = 1.0f; }
			}
			else
			{
				// Changes slower than 0.1 per second are not applied and the cache is kept; this
				// includes an AlterSpeed change alone, where both differences are zero.
				return;
			}

			actorEnemy.EnemyAnimator.SetFloat(attackDict["Speed"], nowSmallRate);
			actorEnemy.EnemyAnimator.speed = TargetRate * actorEnemy.DynaParam.AlterSpeed;
			// AlterTimeRate is the inverse of the speed factor: AlterSpeed 2 gives 0.5.
			actorEnemy.DynaParam.AlterTimeRate = 1 / actorEnemy.DynaParam.AlterSpeed;
			tmpSpeedRate = TargetRate;
			tmpSpeedRateAlt = actorEnemy.DynaParam.AlterSpeed;
			tmpFlagSpeed = nowSmallRate;
		}
	}

	private void UpdateAttackEndWait()
	{
		// Ends the card only once the animator is back in Idle; called every fast update while in
		// AttackEndWait.
		if (actorEnemy.MotionStateHash == attackDict["Idle"])
		{
			actorEnemy.LocalAttackMode = LocalAttackMode.NONE;

			EndCard();
		}
		else
		{
			// Idleに戻るのを待つ
			return;
		}
	}

	/// <summary>
	/// 行動を選択
	/// </summary>
	/// <returns></returns>
	private CardData SelectCard()
	{
		// Clears the measurement caches so this draw measures the target afresh.
		ResetFlag();

		AIDataSlot SlotSelect = AIMasterData.Slot("Battle");

		// Anger and Fly slots are used only when the master data has Anger switched on; otherwise
		// Battle is used.
		if (AIMasterData.WithAnger && actState == ActState.Anger)
		{
			SlotSelect = AIMasterData.Slot("Anger");
		}
		else if (AIMasterData.WithAnger && actState == ActState.Fly)
		{
			SlotSelect = AIMasterData.Slot("Fly");
		}

		List<CardData> selectCards = new List<CardData>();		// 動作しているカードのみ
		int RangeValue = 0;			// サイコロを振る範囲値

		// The Odds of every card that passes SortCard are summed into the dice range.
		foreach (SetCard setCard in SlotSelect.SetCard)
		{
			if (setCard.CardID == -1)
			{
				Debug.LogError("このカードはありません ID:" + setCard.CardID);
			}

			CardData cd = AIMasterData.CardData[setCard.CardID];			// 報告されたIDからマスターデータを探す

			// 使用可能か判定して使用可能なやつのみ抽出する
			if (SortCard(cd))
			{
				selectCards.Add(cd);
				RangeValue = RangeValue + AIMasterData.CardData[setCard.CardID].Odds;		// ランダムの最大値を設定
			}
		}

		// With passing odds 30, 50 and 20 the dice gives 1–100; if nothing passes, the range is
		// 1–1 and GetCardID returns 0.
		int nowValue = ThrowDice(1, RangeValue);

		int selectID = GetCardID(nowValue, selectCards);

		// The chosen ID is again used as a list index.
		return (AIMasterData.CardData[selectID]);
	}

	/// <summary>
	/// カードは使用可能か
	/// </summary>
	/// <returns></returns>
	private bool SortCard(CardData _card)
	{
		// カードが無効になっていないか。
		if (!AICardActiveDict[_card.CardID])
		{
			// Tests run in order and stop at the first failure, so the reachability checks that
			// query the move controller run only for cards that pass the enable flag, distance,
			// side and angle.
			return false;
		}
		// 距離は合っているか？
		if (!CheckDistance(_card))
		{
			return false;
		}

		// 左右はあっているか？
		if (!CheckLR(_card))
		{
			return false;
		}

		// 視野角度はあっているか？
		if (!CheckAngle(_card))
		{
			return false;
		}

		// エスケープ可能かチェック
		if (!CheckEscape(_card))
		{
			return false;
		}

		// 後ろにステップ可能かチェック
		if (!CheckBackStep(_card))
		{
			return false;
		}
		// 後ろにワープ可能かチェック

		if (!CheckWarp(_card))
		{
			return false;
		}

		return true;
	}

	private bool CheckAngle(CardData _card)
	{
		// Bounds are checked against the cached unsigned angle; 0 means no bound.
		if (_card.AngleLess != 0 && GetTargetAngle() > _card.AngleLess)
		{
			return false;
		}

		if (_card.AngleGreater != 0 && GetTargetAngle() < _card.AngleGreater)
		{
			return false;
		}
		return true;
	}


	public static Vector2 TransVec2(Vector3 _vec)
	{
		// Drops height: world (x, y, z) becomes (x, z), so all angle and distance checks are
		// horizontal.
		Vector2 temp = new Vector2(_vec.x, _vec.z);
		return (temp);
	}

    public static Vector3 TransVec3(Vector2 _vec)
	{
		// Reverse of TransVec2 with height 0.
		Vector3 temp = new Vector3(_vec.x, 0.0f, _vec.y);
		return (temp);
	}

	private float GetTargetAngle()
	{
		// Cached for the rest of this draw once measured.
		if (cardSortFlag[LimitType.Angle])
		{
			return nowAngle;
		}

		Vector2 enemyPos = TransVec2(actorEnemy.TransPosition);
		Vector2 playerPos = TransVec2(CurTargetActor.Trans.position);
		Vector2 cross = (playerPos - enemyPos).normalized;
		Vector2 forward = TransVec2(actorEnemy.Trans.forward);
		// Vector2.Angle is unsigned, 0–180: a target straight behind gives 180.
		nowAngle = Vector2.Angle(forward, cross);

		cardSortFlag[LimitType.Angle] = true;
		return nowAngle;
	}

	public float GetTargetAngleLR(Vector3 _targetPos)
	{
		// Signed variant for a given point, not cached; it also overwrites nowAngle and nowLRDir.
		Vector2 enemyPos = TransVec2(actorEnemy.TransPosition);
		Vector2 playerPos = TransVec2(_targetPos);
		Vector2 cross = (playerPos - enemyPos).normalized;
		Vector2 forward = TransVec2(actorEnemy.Trans.forward);
		nowAngle = Vector2.Angle(forward, cross);
		nowLRDir = (int)(Mathf.Sign(Vector2Cross(forward, cross)));

		// 左右の回転を加味する
		if(nowLRDir > 0)
		{
			//右が正ではないのでマイナスをかける
			nowAngle = -nowAngle;
		}

		// Target 90 degrees to the right gives +90, to the left -90.
		return nowAngle;
	}

	public float GetVecAngle(Vector3 _targetPos)
	{
		// Takes a direction rather than a point; same sign rule as GetTargetAngleLR.
		Vector2 cross = TransVec2(_targetPos).normalized;
		Vector2 forward = TransVec2(actorEnemy.Trans.forward);
		nowAngle = Vector2.Angle(forward, cross);
		nowLRDir = (int)(Mathf.Sign(Vector2Cross(forward, cross)));

		// 左右の回転を加味する
		if(nowLRDir > 0)
		{
			//右が正ではないのでマイナスをかける
			nowAngle = -nowAngle;
		}

		return nowAngle;
	}

	/// <summary>
	/// エスケープ可能か？
	/// </summary>
	/// <returns></returns>
	private bool CheckEscape(CardData _card)
	{
		// 移動コマンドなくても良いならば
		if (_card.UseMoveName.Length == 0 || _card.UseMoveName != "Escape")
		{
			// Only cards whose move is named exactly "Escape" are tested; every other card passes.
			return true;
		}

		if (!GetEscape(_card))
		{
			return false;
		}

		return true;
	}

	public bool GetEscape(CardData _card)
	{
		// One answer per draw: the first Escape card measured sets nowEscape for every later
		// Escape card, whatever its distance.
		if (cardSortFlag[LimitType.Escape])
		{
			return nowEscape;
		}

		Vector3 goalPos = Vector3.zero;
		if (_card.UseMoveName.Length != 0)
		{
			ControllerBase.MoveMaster mmd = MasterDataPack.GetMoveData(_card.UseMoveName);
			// A result of Vector3.zero counts as unreachable; any other point is stored for
			// UpdateMoveAI.
			goalPos = moveController.CheckCanMove(mmd.MoveParam.Distance);
			tmpEscapePos = goalPos;
		}

		if (goalPos == Vector3.zero)
		{
			nowEscape = false;
		}
		else
		{
			nowEscape = true;
		}

		cardSortFlag[LimitType.Escape] = true;
		return nowEscape;
	}


	/// <summary>
	/// バックステップ可能か？
	/// </summary>
	/// <returns></returns>
	private bool CheckBackStep(CardData _card)
	{
		// 移動コマンドなくても良いならば
		if (_card.UseMoveName.Length == 0 || _card.UseMoveName != "BackStep")
		{
			return true;
		}

		if (!GetBackStep(_card))
		{
			return false;
		}

		return true;
	}

	public bool GetBackStep(CardData _card)
	{
		// Same per-draw caching and zero-means-unreachable rule as GetEscape, for the BackStep
		// destination.
		if (cardSortFlag[LimitType.BackStep])
		{
			return nowBackStep;
		}

		// Cleared first so a position from an earlier draw is not kept when this check finds
		// nothing.
		tmpBackStepPos = Vector3.zero;
		if (_card.UseMoveName.Length != 0)
		{
			ControllerBase.MoveMaster mmd = MasterDataPack.GetMoveData(_card.UseMoveName);
			Vector3 goalPos = moveController.CheckCanMoveBackStep(mmd.MoveParam.Distance);
			tmpBackStepPos = goalPos;
		}

		if (tmpBackStepPos == Vector3.zero)
		{
			nowBackStep = false;
		}
		else
		{
			nowBackStep = true;
		}

		cardSortFlag[LimitType.BackStep] = true;
		return nowBackStep;
	}


	/// <summary>
	/// ワープ可能か？
	/// </summary>
	/// <returns></returns>
	private bool CheckWarp(CardData _card)
	{
		// 移動コマンドなくても良いならば
		if (_card.UseMoveName.Length == 0 || _card.UseMoveName != "Warp")
		{
			return true;
		}

		if (!GetWarp(_card))
		{
			return false;
		}

		return true;
	}

	public bool GetWarp(CardData _card)
	{
		// Warp counterpart of GetEscape; tmpWarpPos keeps the point found.
		if (cardSortFlag[LimitType.Warp])
		{
			return nowWarp;
		}

		Vector3 goalPos = Vector3.zero;
		if (_card.UseMoveName.Length != 0)
		{
			ControllerBase.MoveMaster mmd = MasterDataPack.GetMoveData(_card.UseMoveName);
			goalPos = moveController.CheckCanWarp(mmd.MoveParam.Distance);
			tmpWarpPos = goalPos;
		}

		if (goalPos == Vector3.zero)
		{
			nowWarp = false;
		}
		else
		{
			nowWarp = true;
		}

		cardSortFlag[LimitType.Warp] = true;
		return nowWarp;
	}

	private bool CheckLR(CardData _card)
	{
		// A card with LRDir 0 accepts any side.
		if (_card.LRDir != 0 && GetTargetLR() != _card.LRDir)
		{
			return false;
		}
		return true;
	}
	
	public int GetTargetLR()
	{
		if (cardSortFlag[LimitType.LRDir])
		{
			return nowLRDir;
		}

		Vector2 enemyPos = TransVec2(actorEnemy.TransPosition);
		Vector2 playerPos = TransVec2(CurTargetActor.Trans.position);
		Vector2 cross = (playerPos - enemyPos).normalized;
		Vector2 forward = TransVec2(actorEnemy.Trans.forward);
		// Sign of the 2D cross product: a target on the left gives 1, on the right -1; exactly
		// ahead or behind gives 0, and Mathf.Sign returns 1 for it.
		nowLRDir = (int)(Mathf.Sign(Vector2Cross(forward, cross)));

		cardSortFlag[LimitType.LRDir] = true;
		return nowLRDir;
	}

	private bool CheckDistance(CardData _card)
	{
		// Squared values avoid a square root: Dis_Less 5 accepts squared distances up to 25.
		if (_card.Dis_Less != 0 && DistanceSQR() > Mathf.Pow(_card.Dis_Less, 2))
		{
			return false;
		}

		// Uses <=, so a target exactly at Dis_Greater is rejected.
		if (_card.Dis_Greater != 0 && DistanceSQR() <= Mathf.Pow(_card.Dis_Greater, 2))
		{
			return false;
		}
		return true;
	}

	private float DistanceSQR()
	{
		if (cardSortFlag[LimitType.Distance])
		{
			return nowDistance;
		}

		Vector2 playerPos = TransVec2(CurTargetActor.Trans.position);
		Vector2 enemyPos = TransVec2(actorEnemy.TransPosition);
		// Horizontal squared distance only; height differences do not count.
		nowDistance = (playerPos - enemyPos).sqrMagnitude;

		cardSortFlag[LimitType.Distance] = true;
		return nowDistance;

	}

	/// <summary>
	/// どのカードIDを使うか計算する
	/// </summary>
	/// <param name="_dice"></param>
	/// <param name="_selectCards"></param>
	/// <returns></returns>
	private int GetCardID(int _dice, List<CardData> _selectCards)
	{
		// Cumulative walk: odds 30, 50, 20 with dice 65 pass 30, then reach 80 ≥ 65, so the second
		// card wins.
		int value = 0;

		foreach (CardData cd in _selectCards)
		{
			value = value + AIMasterData.CardData[cd.CardID].Odds;

			if (value >= _dice)
			{
				return cd.CardID;
			}
		}

		// エスケープで処理されるのは構わないがそれ以外ではエラーである
		if (AIState != AIStates.Idle)
		{
			// No card reached the dice value; 0 is returned either way, and the error is logged
			// only outside Idle.
			Debug.LogError("サイコロ計算に異常があります Odds合計値:" + value + " Dice:" + _dice);
		}

		return 0;
	}

	// 状態切替
	public void SetActState(ActState _act)
	{
		// Setting the same mode does nothing, so the state timer is not reset.
		if (actState == _act)
		{
			return;
		}

		// The time-based exit rules count from here.
		countLimitStateTime = 0.0f;

		actState = _act;
		SetMoveMode();
	}

	public void SetMoveMode()
	{
		if (OutputAILog) Debug.LogWarning("<color=green>## ステート切替  :" + actState + "</color>");
		// Sets the animator MoveMode to 0 for Battle, 1 for Anger and -1 for Fly; other modes
		// leave it unchanged.
		switch (actState)
		{
			case ActState.Idle:
				break;
			case ActState.Battle:
				actorEnemy.EnemyAnimator.SetFloat("MoveMode", 0);
				break;
			case ActState.Anger:
				actorEnemy.EnemyAnimator.SetFloat("MoveMode", 1);
				break;
			case ActState.Fly:
				actorEnemy.EnemyAnimator.SetFloat("MoveMode", -1);
				break;
			case ActState.Down:
				break;
		}
	}

	/// <summary>
	/// Statusをチェックして、次のStatusに遷移するかをチェック
	/// </summary>
	/// <returns>遷移したか</returns>
	private bool CheckStateChage()
	{
		// Only the owner evaluates transitions, and only with Anger switched on; Break is never
		// left this way.
		bool IsNextState = false;
		if (!AIMasterData.WithAnger)
		{
			return false;
		}

		if (!actorEnemy.PhotonIsMine)
		{
			return false;
		}

		if (actState == ActState.Break)
		{
			return false;
		}

		// HPレートの割合を計算
		float nmHpRate = this.CheckHpRate();

		if (curStatusDatas == null || curStatusDatas.Count == 0)
		{
			Debug.LogError("Statusの設定が異常です :");
			return false;
		}

		// 現在の怒り・飛行状態を終了するかの判定
		int dex = -1;
		// Rules are tried in list order, and the first one that fires wins.
		foreach (StatusData sd in curStatusDatas)
		{
			dex++;

			// そのカードが終了済みだった場合
			if (IsEndStatusCard[dex])
			{
				continue;
			}

			// 初期値
			IsNextState = false;

			// The HP rule fires below the threshold percentage: HPLess 50 with 400 of 1000 HP (40)
			// fires, and the rule is then marked ended so it never fires again.
			if (sd.HPLess != 0 && sd.HPLess > CheckHpRate())
			{
				IsNextState = true;
				IsEndStatusCard[dex] = true;
				if (OutputAILog) Debug.LogWarning("<color=green>Hpでステータス変更発動:</color>");
			}

			// The time rule is ignored while Down and is not marked ended, so it can fire again
			// after a later return to this mode.
			if (actState != ActState.Down && sd.EndTime != 0 && countLimitStateTime > sd.EndTime)
			{
				IsNextState = true;
				Debug.LogWarning("#### 時間カウント :" + countLimitStateTime);
			}

			if(IsNextState == false)
			{
				continue;
			}

			// The mode timer restarts before the current mode is left.
			countLimitStateTime = 0;

			// どうやってそのステートになったかによって処理分け
			if (actState == ActState.Anger)
			{
				// Leaving Anger ends the appeal effects; leaving Fly dispatches a landing first.
				if (OutputAILog) Debug.LogWarning("<color=green>怒り終了。</color>");
				EndAppeal();
			}
			else if (actState == ActState.Fly)
			{
				SetAct(DoAct.Landing);
			}

			// 次に行く先へ設定
			if (sd.NextActStatus == ActState.Battle)
			{
				// Enters the next mode: Battle, Fly and Down go through SetAct, Anger starts
				// locally through StartAppeal, and Battle and Anger also set the ground type.
				if (OutputAILog) Debug.LogWarning("<color=green>Battleへ戻る。</color>");
				moveController.airGroundType = MoveController.AirGroundType.Walk;
				SetAct(DoAct.Battle);
			}
			else if (sd.NextActStatus == ActState.Anger)
			{
				if (OutputAILog) Debug.LogWarning("<color=green>怒り開始。</color>");
				moveController.airGroundType = MoveController.AirGroundType.Run;
				StartAppeal();
			}
			else if (sd.NextActStatus == ActState.Fly)
			{
				if (OutputAILog) Debug.LogWarning("<color=green>飛行。</color>");
				SetAct(DoAct.Takeoff);
			}
			else if (sd.NextActStatus == ActState.Down)
			{
				if (OutputAILog) Debug.LogWarning("<color=green>ダウン状態へ</color>");
				Debug.LogWarning("<color=green>ダウン状態へ</color>");
				SetAct(DoAct.Down);

			}
			// もし、ステート変更に引っかかっていれば、
			if (IsNextState)
			{
				// ステータス情報書き換え
				curStatusDataAct = sd;
				// curStatusDataAct now holds the rule that fired, and UpdateMoveAI drops its drawn
				// card.
				return true;
			}
		}

		// 該当なしにより変更なし
		return false;
	}

	// 現在実行中のカードの指定部分がダウン、破壊、怒り出しに該当するか
	public bool CheckBreakAndDown(int _partsID)
	{
		if (OutputAILog) Debug.LogWarning("<color=green>ダウン発動回数:" + curStatusDataAct.PB_Count1 + "</color>");
		if (OutputAILog) Debug.LogWarning("<color=green>現在回数:" + BreakCount + "</color>");

		// The first rule whose PB_Count1 has been reached wins, resets BreakCount and becomes
		// curStatusDataAct.
		if (curStatusDatas != null)
		{
			foreach (StatusData sd in curStatusDatas)
			{
				if (sd.PB_Count1 != 0 && BreakCount >= sd.PB_Count1)
				{
					BreakCount = 0;
					curStatusDataAct = sd;
					return true;
				}
			}
		}

		return false;
	}

	public void StartDamage()
	{
		// No Damage animation while Condition is PIYOPIYO.
		if (actorEnemy.Condition != ActorEnemy.ConditionState.PIYOPIYO)
		{
			actorEnemy.SetAnimBool("Damage", true);
		}
	}

	public void StartPiyoPiyo()
	{
		// Clears AttackLock and sets StateLock and Piyo; EndPiyoPiyo clears only StateLock.
		actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
		actorEnemy.EnemyAnimator.SetBool("StateLock", true);
		actorEnemy.EnemyAnimator.SetBool("Piyo", true);
	}

	public void EndPiyoPiyo()
	{
		actorEnemy.EnemyAnimator.SetBool("StateLock", false);
	}


	public void CheckActPartsBreak(int _partsID, bool _IsFirst)
	{
		// Every break counts toward PB_Count1, even while Down or on a slave.
		BreakCount++;

		// カード停止リストを反映
		int TargetPartsID = _partsID - 1;
		// Break-off rules store part IDs one lower than _partsID: a hit on part 3 disables the
		// cards listed for part 2, on owner and slave alike.
		foreach (AIMasterData.CardBREAKOFF cb in AIMasterData.CardBREAKOFFList)
		{
			if (cb.partsID == TargetPartsID)
			{
				if (OutputAILog) Debug.LogWarning("<color=green>部位破壊によりカード停止:" + cb.CardID + "</color>");
				AICardActiveDict[cb.CardID] = false;
			}
		}

		if (actState == ActState.Down)
		{
			// ダウン中なら、ここで早抜け
			return;
		}


		// Evaluated on both sides so BreakCount resets the same way, but only the owner acts on
		// the result.
		bool IsAct = CheckBreakAndDown(_partsID);
		
		if (!actorEnemy.PhotonIsMine)
		{
			// スレーブ側は切り替えないので。ダウンなんかの時は同期待ち
			return;
		}
		// 部位破壊数が到達して怒りが出るか
		if (IsAct)
		{
			// Reaching the count triggers a down; otherwise only a first break (_IsFirst) triggers
			// a break stagger carrying the part ID.
			if (OutputAILog) Debug.LogWarning("<color=green>部位破壊回数でダウン起動:</color>");
			// ダウン アピールさせる
			SetAct(DoAct.Down);
		}
		else if (_IsFirst)	// 第一投的点の数値かを精査
		{
			// 部位破壊施行　ローカルで今の行動をキャンセルさとに強制的にStartPartsBreakへ
			if (OutputAILog) Debug.LogWarning("<color=green>部位破壊回数でよろけ起動:</color>");
			SetAct(DoAct.Break, _partsID);
        }
	}

	IEnumerator startPartsBreakCR;
	public void StartPartsBreak(int _partsID)
	{
		// Only one break sequence runs at a time: a running one is stopped and the current act
		// cancelled.
		if(startPartsBreakCR != null)
		{
			StopCoroutine(startPartsBreakCR);
		}
		actorEnemy.ActCancel();
		startPartsBreakCR = StartPartsBreakCR(_partsID);
		StartCoroutine(startPartsBreakCR);
	}

	private IEnumerator StartPartsBreakCR(int _partsID)
	{
		if (OutputAILog) Debug.LogWarning("<color=green>パーツ破壊に入ります</color>");

		// あぶないから再度のモーション指定をしておいてあげないと、。。
		actorEnemy.EnemyAnimator.Rebind();

		// Rebind resets the animator before Break is played, and the state timer restarts.
		countLimitStateTime = 0.0f;

		// StartBreak and then WaitBreakEnd are states the damage gates let through, so the update
		// loops keep running during the motion.
		AIState = AIStates.StartBreak;
		actorEnemy.LocalAttackMode = LocalAttackMode.NONE;

		// モーションスタック時に終了処理に行くことがあるので、手前でクリアする
		actorEnemy.ClearMotionEndStateHash();
		
		actorEnemy.EnemyAnimator.Play("Break");

		// ここの条件はどっちになっても作動するようにしとく
		_AIState = AIStates.WaitBreakEnd;
		if (OutputAILog) Debug.LogWarning("<color=green>部位破壊モーション終了待ち:</color>");
		float tmpTime = 0.0f;
		// Waits for the end-of-motion hash to read Idle or Break.
		while (actorEnemy.MotionEndStateHash != attackDict["Idle"] && actorEnemy.MotionEndStateHash != attackDict["Break"])
		{
			tmpTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if (OutputAILog) Debug.LogWarning("<color=green>部位破壊モーション終了:</color>");

		// FixMoveEnd puts the AI back in Idle and restarts the decision timer.
		FixMoveEnd();

		if (actorEnemy.PhotonIsMine)
		{
			// スレーブ側がダウンで乗っ取ってる時にこっち処理が入るのを防ぐ。
			SetAct(DoAct.Battle);
		}

		// Overrides that timer so the next decision comes 0.4 s after the break.
		NextAutoAttackTime = 0.4f;
	}

	public void FixMoveEnd()
	{
		actorEnemy.LocalAttackMode = LocalAttackMode.NONE;

		AIState = AIStates.Idle;
		actorEnemy.NmAgent.angularSpeed = 0;

		// The decision timer restarts from the last card's interval; UpdateAttackEndWait then ends
		// the card at once if the animator is already Idle.
		NextAutoAttackTime = actorEnemy.AutoAttackInterval;

		UpdateAttackEndWait();
	}

	//　行動の発動処理
	private void SetAct(DoAct doAct, int _option = 0)
	{
		// SoloMove blocks local decisions until the dispatched act takes over; the act and the
		// option travel as bytes, so both must fit in 0–255.
		if (!actorEnemy.PhotonIsMine)
		{
			Debug.LogError("スレーブ側で行動Coopを呼ぼうとしています :");
		}


		// ローカルの行動抑制
		AIState = AIStates.SoloMove;

		// SpawController 経由でお相手の動きを同期する。
		actorEnemy.enemyControllManager.DispatchActAction((byte)doAct, (byte)_option);

	}

	private IEnumerator startFlyingCR;
	public void StartFlying()
	{
		if (OutputAILog) Debug.LogWarning("##### 離陸します:");

		AIState = AIStates.SoloMove;
		// Takeoff timing: the rise starts 0.8 s after the Takeoff state begins and lasts 0.33 s.
		StartWait = 0.8f;
		limitTime = 0.33f;

		startFlyingCR = StartFlyingCR();
		StartCoroutine(startFlyingCR);
	}

	private IEnumerator StartFlyingCR()
	{
		string moveName = "Takeoff";

		actorEnemy.ClearMotionStateHash();
		actorEnemy.ClearMotionEndStateHash();
		actorEnemy.EnemyAnimator.SetBool(moveName, true);

		// Waits for the animator to enter Takeoff before lifting.
		while (actorEnemy.MotionStateHash != attackDict[moveName])
		{
			yield return new WaitForEndOfFrame();
		}

		// 影を伸ばすように見せるためにプロジェクター拡張
		actorEnemy.ActorProjector.farClipPlane = 10;
		// The original projector size is saved so landing can restore it.
		startProjectorSize = actorEnemy.ActorProjector.orthographicSize;

		yield return new WaitForSeconds(StartWait);

		float countTime = 0;

		startY = actorEnemy.Trans.position.y;
		// The NavMesh agent is turned off so the transform can be moved vertically.
		actorEnemy.UseNvMeshAgent(false);

		// 加速度の計算　gaはゲインを求める
		float ga = 2 * ((moveController.Flyheight - startY) / (limitTime * limitTime));
		// With rise h = Flyheight - startY and time T, ga = 2h/T² and fv = 2h/T, so startY + fv·t
		// - ga·t²/2 reaches Flyheight at t = T with zero vertical speed; h = 5 and T = 0.33 give
		// ga ≈ 91.8 and fv ≈ 30.3.
		float fv = (moveController.Flyheight - startY) / limitTime + ga * limitTime / 2.0f;

		moveController.SetFlyRigidbody(); // 一時的にリジットボディをON

		// A forward push of 2000 on the rigidbody adds horizontal travel at takeoff.
		Vector3 fPower = actorEnemy.Trans.forward * 2000;
		actorEnemy.EnemyRigidBody.AddForce(fPower);

		// Runs 0.05 s past T, so the last frames pass the apex and dip slightly, about ga ×
		// 0.00125 (≈0.11 in the example), below Flyheight.
		while (countTime < limitTime + 0.05f)
		{
			if (countTime > limitTime + 0.05f)
			{
				countTime = limitTime + 0.05f;
			}
			// 真上（Y方向だけ）に飛ぶ
			Vector3 pos = actorEnemy.Trans.position;
			// 位置の算出には　2ax = vx^2 - v0x^2」　× 係数0.5秒 を使っています
			float nowHeight = startY + (fv * countTime) - (ga  * countTime * countTime / 2.0f);
			actorEnemy.Trans.position = new Vector3(pos.x, nowHeight, pos.z);

			actorEnemy.ActorProjector.orthographicSize = Mathf.Lerp(startProjectorSize, startProjectorSize * rateBigShadow, countTime / limitTime);

			// 着地を防ぐため、飛行状態にあるとなす
			if (countTime > limitTime / 2.0f)
			{
				// From halfway up the enemy counts as flying; SetActState ignores the repeated
				// calls after the first.
				moveController.airGroundType = MoveController.AirGroundType.Fly;
				SetActState(ActState.Fly);
			}

			countTime = countTime + Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if (OutputAILog) Debug.LogWarning("##### 離陸完了:");

		// A decision can follow right after takeoff.
		AIState = AIStates.Idle;
		aIController.NextAutoAttackTime = 0.0f;
	}

	public void EndFlying()
	{
		// Landing: the fall starts 0.3 s after the Landing state begins and lasts 0.43 s.
		limitTime = 0.43f;
		StartWait = 0.3f;

		endFlyingCR = EndFlyingCR();
		StartCoroutine(endFlyingCR);
	}

	IEnumerator endFlyingCR;
	private IEnumerator EndFlyingCR()
	{
		if (OutputAILog) Debug.LogWarning("##### 着陸開始:");

		AIState = AIStates.SoloMove;

		string moveName = "Landing";

		actorEnemy.ClearMotionStateHash();
		actorEnemy.ClearMotionEndStateHash();
		actorEnemy.EnemyAnimator.SetBool(moveName, true);

		while (actorEnemy.MotionStateHash != attackDict[moveName])
		{
			yield return new WaitForEndOfFrame();
		}

		if (OutputAILog) Debug.LogWarning("<color=green>## 高さ変更開始  :</color>");
		yield return new WaitForSeconds(StartWait);

		// 着陸時はまだ首が動くから
		moveController.EndNeckMove();

		float countTime = 0;
		// 加速度の計算　gaはゲインを求める
		float ga = 2 * ((moveController.Flyheight - startY) / (limitTime * limitTime));

		// Falls from Flyheight by ga·t²/2 with ga = 2h/T², ending exactly h lower, at startY, when
		// t reaches T.
		while (countTime < limitTime)
		{
			countTime = countTime + Time.deltaTime;
			if (countTime > limitTime)
			{
				countTime = limitTime;
			}
			Vector3 pos = actorEnemy.Trans.position;
			// 位置の算出には　2ax = vx^2 - v0x^2」　× 係数0.5秒 を使っています
			float nowHeight = moveController.Flyheight - (ga * countTime * countTime / 2.0f);

			actorEnemy.Trans.position = new Vector3(pos.x, nowHeight, pos.z);

			actorEnemy.ActorProjector.orthographicSize = Mathf.Lerp(startProjectorSize * rateBigShadow, startProjectorSize, countTime / limitTime);

			// From halfway down the mode returns to Battle and walking.
			if (countTime > limitTime / 2.0f)
			{
				SetActState(ActState.Battle);
				moveController.airGroundType = MoveController.AirGroundType.Walk;
			}

			yield return new WaitForEndOfFrame();
		}

		// Snaps to ground height and the original shadow size in case the last frame fell short.
		actorEnemy.Trans.position = new Vector3(actorEnemy.Trans.position.x, startY, actorEnemy.Trans.position.z);
		actorEnemy.ActorProjector.orthographicSize = startProjectorSize;

		yield return new WaitForSeconds(0.3f);

		// The NavMesh agent comes back only after a further 0.3 s wait.
		actorEnemy.UseNvMeshAgent(true);
		AIState = AIStates.Idle;

		moveController.moveModeStep = MoveController.MoveModeStep.MOVE_END;

		moveController.EndFlying();
		if (OutputAILog) Debug.LogWarning("<color=green>## 高さ変更開始  :</color>");

		aIController.NextAutoAttackTime = 0.5f;
	}

	private IEnumerator startBossDownCR;
	public void StartBossDown()
	{
		// Restarts the down sequence if one is running.
		if(startBossDownCR != null)
		{
			StopCoroutine(startBossDownCR);
		}
		actorEnemy.ActCancel();
		startBossDownCR = StartBossDownCR();
		StartCoroutine(startBossDownCR);
	}

	private float tmpPastDownTime;
	private IEnumerator StartBossDownCR()
	{
		string moveName = "Down_Start";

		actorEnemy.ClearMotionStateHash();
		actorEnemy.ClearMotionEndStateHash();
		actorEnemy.EnemyAnimator.SetBool(moveName, true);

		// The hold starts once the animator is in Down02.
		while (actorEnemy.MotionStateHash != attackDict["Down02"])
		{
			yield return new WaitForEndOfFrame();
		}

		tmpPastDownTime = 0.0f;

		// The first rule of curStatusDatas gives the hold time; EndTime 0 skips the hold.
		if (curStatusDatas[0].EndTime != 0)
		{
			// ここに留まる
			while (tmpPastDownTime < curStatusDatas[0].EndTime)
			{
				tmpPastDownTime += Time.deltaTime;
				if (OutputAILog) Debug.LogWarning("<color=green>ダウン経過時間 :" + tmpPastDownTime + "</color>");
				yield return new WaitForEndOfFrame();
			}
		}

		moveName = "Down_End";
		actorEnemy.EnemyAnimator.SetBool(moveName, true);

		// Waits for Idle, after which the owner returns to Battle.
		while (actorEnemy.MotionStateHash != attackDict["Idle"])
		{
			yield return new WaitForEndOfFrame();
		}

		// 終了したらIdleへ
		actorEnemy.ActCancel();	// 念のため

		if (actorEnemy.PhotonIsMine)
		{
			// スレーブ側はAIStateがIDLEにならないからSoloMoveでStopされてしまう
			SetAct(DoAct.Battle);
			// HP rules already passed during the down are marked ended so they do not fire right
			// after it.
			BreakCountReset();
		}
	}

	private void BreakCountReset()
	{
		int dex = -1;
		float nmHpRate = this.CheckHpRate();

		foreach (StatusData sd in curStatusDatas)
		{
			dex++;

			// そのカードが終了済みだった場合
			if (IsEndStatusCard[dex])
			{
				continue;
			}

			if (sd.HPLess != 0 && sd.HPLess > CheckHpRate())
			{
				IsEndStatusCard[dex] = true;
			}
		}
	}

	public void DispatchAttackAction(ActorPlayer _targetPlayer)
	{
		// 念のためセットしておくがチェックはしない
		actorEnemy.aIController.SetHate(_targetPlayer.PlayerCtrler, 1.0f);
		actorEnemy.CurTargetActor = _targetPlayer;
	}

	// プレイヤーを捜索する
	public void ActSearch()
	{
		// A slave never searches: it waits in Battle and Idle for the owner's actions.
		if (!actorEnemy.PhotonIsMine)
		{
			actState = ActState.Battle;
			AIState = AIStates.Idle;
		}
		else
		{
			actState = ActState.Idle;
			AIState = AIStates.Search;
		}
	}

	// 見つけたらターゲットを敵とする
	public void FindPlayer(ActorPlayer _neglectedPlayer = null)
	{
		if (!actorEnemy.PhotonIsMine)
		{
			Phase = AIPhase.StartIdle;
			// スレーブ側は毎度毎度敵を探しに行くと同期おかしくなるので
			return;
		}
		// Searches all around within the data's AutoMoveDistance, skipping _neglectedPlayer.
		ActorPlayer caughtActor =
			ActorManager.FindPlayerInSight(actorEnemy.Trans, SightAngle, SightDistance, _neglectedPlayer);

		if (caughtActor != null)
		{
			actorEnemy.CurTargetActor = caughtActor;
			DispatchAttackAction(caughtActor);

			// Idle以外にして戦闘状態に MoveModeの数値も変わる
			SetActState(ActState.Battle);

			if (OutputAILog) Debug.LogWarning("<color=green>敵発見しました。攻撃に入ります。</color>");
			// Ready for the next UpdateMoveAI decision.
			AIState = AIStates.Idle;
			Phase = AIPhase.StartIdle;
		}
		else
		{
			if (OutputAILog) Debug.LogWarning("<color=green>敵未発見</color>");
		}
	}

	private IEnumerator startAngerCR;
	public void StartBossAnger()
	{
		// Stops a running down sequence before the anger coroutine starts.
		if (startBossDownCR != null)
		{
			StopCoroutine(startBossDownCR);
		}
		startAngerCR = StartBossAngerCR();
		StartCoroutine(startAngerCR);
	}

	private IEnumerator StartBossAngerCR()
	{
		yield break;
	}

	// 怒りアピール開始
	private void StartAppeal()
	{
		// Entering Anger sets MoveMode 1, starts the appeal motion and hands over to WaitAppeal.
		SetActState(ActState.Anger);
		actorEnemy.EnemyAnimator.SetBool("Appeal", true);
		AIState = AIStates.WaitAppeal;
		actorEnemy.StartAnger(1);
	}

	private void WaitAppeal()
	{
		// While the animator is still Idle, the Appeal flag is set again each update until the
		// motion starts.
		if (actorEnemy.MotionStateHash == attackDict["Idle"])
		{
			actorEnemy.EnemyAnimator.SetBool("Appeal", true);
			return;
		}

		if (actorEnemy.MotionStateHash != attackDict["Appeal"])
		{
			return;
		}

		actorEnemy.Effects.SetAngerEffect(true);

		LocalEffectData appealEffect = new LocalEffectData();
		appealEffect.effectName = "Appeal";
		appealEffect.effectStartTime = actorEnemy.AppealTime;
		// A very long hold keeps the effect on until EndAppeal ends "Appeal" by name.
		appealEffect.effectHoldTime = 9999999.0f;
		// A new list each time replaces any earlier effect requests.
		GenerateEffectList = new List<LocalEffectData>();
		GenerateEffectList.Add(appealEffect);
		actorEnemy.SetLocalEffect(GenerateEffectList);

		ActorPlayer targetPlayer = HateList.TopHatePlayer.CurrentActivePlayer;
		int skillID = ActorSkillManager.GetSkillIDByName("Skill_Enemy_BossApeal");
		ActorSkillManager.SpawnSkill(actorEnemy, targetPlayer, skillID);

		// The decision timer restarts, and WaitAppealEnd then waits for the appeal motion to
		// finish.
		NextAutoAttackTime = actorEnemy.AutoAttackInterval;
		AIState = AIStates.WaitAppealEnd;
	}

	private void WaitAppealEnd()
	{
		// Finishes through FixMoveEnd once the Appeal motion's end is reported.
		if (actorEnemy.MotionEndStateHash != attackDict["Appeal"])
		{
			return;
		}

		FixMoveEnd();
	}

	private void EndAppeal()
	{
		if (OutputAILog) Debug.LogWarning("<color=green>アピール終了してIdle</color>");

		// Undoes what StartAppeal and WaitAppeal switched on.
		actorEnemy.EndLocalEffect("Appeal");
		actorEnemy.Effects.SetAngerEffect(false);
		AIState = AIStates.Idle;
		actorEnemy.EndAnger();
	}


	/// <summary>
	/// Target ranking; TopHatePlayer is the target used by UpdateMoveAI and WaitAppeal.
	/// </summary>
	public EnemyHateList HateList { get; set; }

	// アグロの基本
	public void ForceAddHate(PlayerController _player, float _addValue)
	{
		// Each hate change is followed by SendHateList so the other side stays in sync.
		HateList.ForceAddHate(_player, _addValue);
		// ハテ制御はシナリオムービーと戦闘で使われている。両方が使うものだけど基本同時に起こることが無いのでそのままこっちで吸収
		actorEnemy.SendHateList();
	}

	public void AddHate(PlayerController _player, float _addValue)
	{
		HateList.AddHate(_player, _addValue);
		actorEnemy.SendHateList();
	}

	public void SetHate(PlayerController _player, float _hateValue)
	{
		HateList.SetHate(_player, _hateValue);
		actorEnemy.SendHateList();
	}

	public bool HasPlayerHate(PlayerController _player)
	{
		return HateList.HasPlayerHate(_player);
	}

	protected PlayerController CheckHateList()
	{
		Debug.LogWarning("###############  CheckHateList Aggro");

		// Refreshed before the top player is read.
		HateList.Reflesh();
		PlayerController ctrl = HateList.TopHatePlayer;
		if (ctrl == null)
		{
			GotoIdle();
			return null;
		}

		return ctrl;
	}

	public void SetHatePriority(PlayerController ctrl, EnemyHateList.SpecificTypes type)
	{
		HateList.Set(ctrl, type, true);
		// Syncs only when actorEnemy is set.
		if (actorEnemy != null)
		{
			actorEnemy.SendHateList();
		}
	}

	public bool HasHate(PlayerController ctrl)
	{
		return HateList.Exist(ctrl);
	}

	public void DamageTimingBehavior()
	{
	}

	public void ResetFlag()
	{
		// All six LimitType entries are cleared so every measurement is taken again.
		cardSortFlag[LimitType.Angle] = false;
		cardSortFlag[LimitType.Distance] = false;
		cardSortFlag[LimitType.LRDir] = false;
		cardSortFlag[LimitType.Escape] = false;
		cardSortFlag[LimitType.BackStep] = false;
		cardSortFlag[LimitType.Warp] = false;
	}

	public void EndCard()
	{
		// Movement is stopped and reset only when no combo continues, that is outside a combo or
		// after its last hit.
		if (attackController.comboAttack == AttackController.ComboAttack.NONE || attackController.comboAttack == AttackController.ComboAttack.COMBO_LAST)
		{
			if (OutputAILog) Debug.LogWarning("##### moveModeStep " + moveController.moveModeStep);
			if (OutputAILog) Debug.LogWarning("##### turnModeStep " + moveController.turnModeStep);
			moveController.StopLocalMove();
			moveController.moveModeStep = MoveController.MoveModeStep.NONE;
			moveController.turnModeStep = MoveController.TurnModeStep.NONE;
		}

		if (OutputAILog) Debug.LogWarning("##### 通常攻撃終了してIdleから次のカードへ ");

		moveController.EndCheck();
		// Back to Idle, with the card's interval as the wait before the next decision.
		AIState = AIStates.Idle;

		if (OutputAILog) Debug.LogWarning("##### 次の行動開始までの時間" + actorEnemy.AutoAttackInterval);
		NextAutoAttackTime = actorEnemy.AutoAttackInterval;
	}

	
	// コンボ攻撃の切れ目を判定する
	public void CallAttackCREnd()
	{
	}

	//--------------------------
	// attackkeysで設定されたIDの開始地点
	public int GetAttackIDByName(string label)
	{
		string pat = label;
		int idIndex = 0;
		// Returns the position of label in attackKeys; an unknown label logs an error and falls
		// back to 0, the first key.
		foreach (string name in actorEnemy.MasterDataPack.attackKeys)
		{
            if (name == pat)
            {
				return idIndex;
            }
			idIndex++;
		}

		Debug.LogError("カードが選択できません。カードを選択できない条件領域が存在します。設定を見なおしてください :" + label);
		return 0;
	}

	// 攻撃IDから攻撃名を取得
	public string GetAttackNameByID(int ID)
	{
		// Inverse of GetAttackIDByName; ID must be a valid index.
		return actorEnemy.MasterDataPack.attackKeys[ID];
	}

	
	// ターゲットの方向の角度（攻撃側から見る時は）
	// 体の位置の向きとターゲットへの位置の向きの内積を求めて逆コサインしてラジアンを算出する
	protected float CheckTargetDirect(PlayerController playerController)
	{
		Debug.LogError("使用禁止");
		Vector2 enemyPos = TransVec2(actorEnemy.TransPosition);
		Vector2 playerPos = TransVec2(playerController.CurrentActivePlayer.Trans.position);
		Vector2 cross = (playerPos - enemyPos).normalized;
		Vector2 forward = TransVec2(actorEnemy.Trans.forward);
		float angle = Vector2.Angle(forward, cross);
		return (angle);
	}

	private StatusData GetStausDataByState(ActState _statusName)
	{
		int value = 0;

		// Returns the first matching rule only, or null with an error when none matches.
		foreach (StatusData ad in AIMasterData.StatusData)
		{
       		if (ad.NowActStatus == _statusName)
			{
				return ad;
			}
			value++;
		}

		Debug.LogError("Statusが検索できません :" + _statusName);
		return null;
	}

	public List<StatusData> GetStausDatasByState(ActState _statusName)
	{
		// Null with Anger switched off, an empty list for Break, otherwise every rule for the mode
		// in master order, which is the order CheckStateChage tries them.
		if (!actorEnemy.aIController.AIMasterData.WithAnger)
		{
			return null;
		}

		int value = 0;
		List<StatusData> sdList = new List<StatusData>();
		if(_statusName == ActState.Break)
		{
			return sdList;
		}

       	foreach (StatusData ad in AIMasterData.StatusData)
		{
			if (ad.NowActStatus == _statusName)
			{
				sdList.Add(ad);
			}
			value++;
		}

		if(sdList.Count == 0)
		{
			Debug.LogError("Statusが検索できません :" + _statusName);
		}
		return sdList;
	}

	private void StopLocalMove()
	{
		actorEnemy.LocalAttackMode = LocalAttackMode.NONE;
		actorEnemy.moveController.StopMoveForce();
	}

	private void MoveStartToHatePlayer()
	{
		// Heads for the current target at base speed times SpeedUp, then switches to Walk.
		if (actorEnemy.NmAgent != null)
		{
			actorEnemy.NmAgent.SetDestination(actorEnemy.CurTargetActor.Trans.position);
			actorEnemy.NmAgent.speed = actorEnemy.NomalSpeed * actorEnemy.SpeedUp;
			actorEnemy.NmAgent.acceleration = actorEnemy.AccelInit * actorEnemy.Accel;
		}

		AIState = AIStates.Walk;
	}

	private void MoveToTopHatePlayer()
	{
		if (actorEnemy.NmAgent != null)
		{
			actorEnemy.NmAgent.SetDestination(actorEnemy.CurTargetActor.Trans.position);
		}
	}

	private void UpdateSoloMove()
	{
	}

	private void StartSoloMove()
	{
		// 行動中フラグでもあります。これが立ってると他の行動を抑制します。
		_AIState = AIStates.SoloMove;

		// The control manager carries the move out, while SoloMove keeps UpdateMoveAI from
		// choosing again.
		actorEnemy.enemyControllManager.DispatchMoveAction(actorEnemy.CurTargetActor);
	}

	private void AttackToPlayer(PlayerController _topHatePlayer)
	{
		// 行動中フラグでもあります。これが立ってると他の行動を抑制します。
		_AIState = AIStates.AttackStartWait;

		ActorPlayer targetPlayer = _topHatePlayer.CurrentActivePlayer;

		// NavMesh steering is switched off for the attack.
		actorEnemy.NavmeshAgentEnabled = false;

		actorEnemy.enemyControllManager.DispatchAttackAction(targetPlayer);
	}

	public int ThrowDice(int start, int end)
	{
		// Random.Range with ints excludes the maximum, so end + 1 makes both ends possible:
		// ThrowDice(1, 100) gives 1–100.
		int result = Random.Range(start, end + 1);
		return (result);
	}

	/// <summary>
	/// カードの有効無効アクティブ非アクティブを割り当てる
	/// </summary>
	public void InitAICardActive()
	{
		// Every card starts enabled; Dictionary.Add throws on a duplicate CardID, and without
		// master data the dictionary stays empty.
		AICardActiveDict = new Dictionary<int, bool>();

		if (aIController.AIMasterData == null)
		{
			return;
		}

		foreach (CardData ck in aIController.AIMasterData.CardData)
		{
			AICardActiveDict.Add(ck.CardID, true);
		}
	}


	// カード名からデータを取得
	public CardData GetCardDataByName(string _name)
	{
		// Returns the first card with the name, or null with an error.
		foreach (CardData cd in AIMasterData.CardData)
		{
			if (cd.CardName == _name)
			{
				return (cd);
			}
		}
		Debug.LogError("Cardが検索できません :" + _name);
		return null;
	}
	
	public void AttackTest(string _attackName)
	{
		// Runs a named card directly, without the slot draw or the SortCard filters.
		PlayerController targetPlayer = HateList.TopHatePlayer;

		if (targetPlayer == null)
		{
			StopLocalMove();
			ActSearch();
			return;
		}

		CardData AI = GetCardDataByName(_attackName);

		// 移動以外はスピードを止めるようにしておく
		actorEnemy.EnemyAnimator.Rebind();
		// Only MoveForward keeps the Speed blend at 1; every other card starts it at 0.
		if (_attackName == "MoveForward")
		{
			actorEnemy.DynaParam.AlterSpeed = 1.0f;
			actorEnemy.aIController.SpeedUpdate();
			actorEnemy.EnemyAnimator.SetFloat(attackDict["Speed"], 1.0f);
		}
		else
		{
			actorEnemy.EnemyAnimator.SetFloat(attackDict["Speed"], 0.0f);
		}

		UseCardID = AI.CardID;

		// attackがセットされているか
		if (AI.UseAttackName != string.Empty)
		{
			// A set attack name takes priority over a move name.
			actorEnemy.AutoAttackInterval = AI.NextInterval;	// 次回行動時間
			NextAutoAttackTime = actorEnemy.AutoAttackInterval;
			_AIState = AIStates.Attacks;
			AttackToPlayer(targetPlayer);
		}
		else if (AI.UseMoveName != string.Empty)
		{
			actorEnemy.AutoAttackInterval = AI.NextInterval;	// 次回行動時間
			moveController.moveModesBase = MasterDataPack.GetMoveData(AI.UseMoveName).moveModesBase;
			StartSoloMove();
		}
	}

	public void StopUpdateForce()
	{
		IsStopUpdateForce = true;
	}

	public void EndStopUpdateForce()
	{
		IsStopUpdateForce = false;
	}

	protected void GotoIdle()
	{
	}

	public void StopMove()
	{
		if(OutputAILog) Debug.LogWarning("##### 吹っ飛び、ダウン後、死亡後などからの行動キャンセル ");
		// Cancels work in progress: state back to Idle, break and down sequences stopped, pending
		// delayed sounds stopped; playSoundList must already exist, as BaseInit creates it.
		actorEnemy.NmAgent.angularSpeed = 0;

		AIState = AIStates.Idle;
		Phase = AIPhase.WaitNextAct;

		if(startPartsBreakCR != null)
		{
			StopCoroutine(startPartsBreakCR);
		}

		if(startBossDownCR != null)
		{
			StopCoroutine(startBossDownCR);
		}

		foreach (IEnumerator playSound in playSoundList)
		{

			if (playSound != null)
			{
				StopCoroutine(playSound);
			}
		}
	}

	public void StopMoveDamage()
	{
		if (OutputAILog) Debug.LogWarning("##### 吹っ飛び怯み開始の移動停止 ");
		AIState = AIStates.Damage;
	}

	/// <summary>
	/// HPのレートを計算するよ・
	/// </summary>
	/// <returns></returns>
	protected float CheckHpRate()
	{
		// Returns HP as a percentage: 250 of 1000 gives 25. Float division, so a zero maximum
		// gives infinity or NaN rather than an exception.
		float Hp = actorEnemy.DynaParam.MaxHitPoint;
		float nowHp = actorEnemy.CurrentHitPoint;

		float AAA = (nowHp / Hp) * 100;
		return AAA;
	}

	/// <summary>
	/// Vector2のクロス
	/// </summary>
	/// <returns></returns>
	public static float Vector2Cross(Vector2 lhs, Vector2 rhs)
	{
		// The z part of the 3D cross product of (x, y, 0) vectors; positive when rhs is
		// counter-clockwise from lhs.
		return (lhs.x * rhs.y) - (rhs.x * lhs.y);
	}

	// 一時的なパーツと連動しないエフェクトを終了させる
	public void EndLocalEffect()
	{
		// A second call returns here because the field was cleared.
		if(setLocalEffect == null)
		{
			return;
		}

		setLocalEffect.SetActive(false);

		setLocalEffect = null;
	}
}
