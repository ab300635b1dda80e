/*
 * Runs one enemy attack from the selected card: AttackCR raises the attack's animator flag, waits
 * for the animator to enter that state, schedules each slash entry as timed work (camera shake,
 * collider shutoff, weapon collider windows, skills and bullets), shows the warning area and then
 * picks a move mode. The comboAttack state carries across cards: a card naming a NextCard starts
 * or continues a combo, and after its NextInterval UseNextCard looks that card up and restarts
 * through SelectAct and StartAct. Coroutine handles are kept in fields and lists so StopAllCR and
 * OnDestroy can cancel pending work. AttackCountTime grows in Update and, with TargetPrePos and
 * StartTargetTime, gives the target's average velocity for leading parabolic shots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// AIのアタックパート
public class AttackController : ControllerBase
{
	/// <summary>
	/// Chooses the warning-effect shape in SpawnAttackPrecogEffect; NONE makes that method return
	/// without spawning anything.
	/// </summary>
	public enum AttackArea : int
	{
		NONE = 0,
		RECT,
		CIRCLE,
		FAN,
		BULLET_TARGET,
	}

	/// <summary>
	/// FireBullet checks for TARGET and PARABO on the first bullet entry; every other value makes
	/// it set Bullet.BulletType to STRAIGHT.
	/// </summary>
	public enum BulletType : int
	{
		NONE = 0,
		STRAIGHT,
		PENETRATION,
		PARABO,
		TARGET,
		MANY_BULLET,
		CHILD,
	}

	/// <summary>
	/// Moves NONE, then COMBO_First, then COMBO_NEXT (kept for any number of middle cards), then
	/// COMBO_LAST, and back to NONE when the last card's attack ends.
	/// </summary>
	public enum ComboAttack
	{
		NONE,
		COMBO_First,
		COMBO_NEXT,
		COMBO_LAST,
	}

	[SerializeField]
	ComboAttack _comboAttack = ComboAttack.NONE;
	public ComboAttack comboAttack
	{
		get
		{
			return _comboAttack;
		}
		set
		{
			_comboAttack = value;
		}
	}

	/// <summary>
	/// Captured from CurTargetActor in StartAttackCR and passed to every skill launched during that
	/// attack.
	/// </summary>
	public ActorPlayer			topHatePlayer = null;
	/// <summary>
	/// Delayed skill coroutines of the current attack; AttackCR stops the old ones through
	/// ClearSkill and then replaces the list.
	/// </summary>
	List<IEnumerator>			skillLauchList = null;
	IEnumerator					attackMainCR = null;
	/// <summary>
	/// Created on first use in FireManyBullet; StopAllCR stops and empties it.
	/// </summary>
	List<IEnumerator>			FireBulletList = null;
	IEnumerator					startShakeCamera = null;
	IEnumerator					startOffMyCollider = null;
	/// <summary>
	/// StopAllCR cancels this only when actorEnemy.UpdateRemoteOn is set.
	/// </summary>
	IEnumerator					waitNextAct = null;

	/// <summary>
	/// Target position at the start of AttackCR; CulcBallistics compares it with the current
	/// position to get the target's displacement.
	/// </summary>
	public Vector3 	TargetPrePos { get; set; }
	float			StartTargetTime { get; set; }
	/// <summary>
	/// Never reset, so only differences between two readings (now minus StartTargetTime) are
	/// meaningful.
	/// </summary>
	float			AttackCountTime { get; set; }

	/// <summary>
	/// Cached speed so the animator speed is written only when DynaParam.AlterSpeed changes.
	/// </summary>
	float			tmpAttackSpeed { get; set; }

	/// <summary>
	/// Stopping everything first keeps at most one AttackCR running, and the target is fixed here
	/// for the whole attack.
	/// </summary>
	public void StartAttackCR()
	{
		StopAllCR();
		topHatePlayer = actorEnemy.CurTargetActor;

		attackMainCR = AttackCR();
		StartCoroutine( attackMainCR );
	}

	/// <summary>
	/// Besides cancelling, resets the combo and drops AttackLock so the animator can leave the
	/// attack state.
	/// </summary>
	public void StopAttackForce()
	{
		StopAllCR();
		comboAttack = ComboAttack.NONE;
		actorEnemy.EnemyAnimator.SetBool("AttackLock", false);		
	}

	public void StopAllCR()
	{
		if ( attackMainCR != null) StopCoroutine( attackMainCR );
		// Delayed bullets and the shake are cancelled too, so nothing from the interrupted attack
		// fires later.
		if (actorEnemy.UpdateRemoteOn && waitNextAct != null) StopCoroutine(waitNextAct);
		if ( FireBulletList != null )
		{
			foreach ( IEnumerator iEnm in FireBulletList)
			{
				if (iEnm != null ) StopCoroutine( iEnm );
			}
			FireBulletList.Clear();
		}
		if (startShakeCamera != null) StopCoroutine( startShakeCamera );
		// The collider-off coroutine may be stopped between disabling and re-enabling, so
		// colliders are forced back on whenever one has been started.
		if (startOffMyCollider != null) 
		{
			StopCoroutine( startOffMyCollider );
			actorEnemy.Col.enabled = true;
			OnOffAllPartsCollider(true);
		}
		ClearSkill();
	}

	/// <summary>
	/// Acts only on the main enemy unit; dead parts are always turned off, so passing true never
	/// re-enables a dead part's collider.
	/// </summary>
	public void OnOffAllPartsCollider(bool _flag)
	{
		if ( actorEnemy == null) return;
		if ( actorEnemy.UnitBase != ActorManager.UnitBase.EnemyMain ) return;

		foreach( ActorEnemyBodyController.EnemyBodyParts tmpEnemyParts in actorEnemy.BodyController.EnemyBodyPartsList )
		{
			if ( ! tmpEnemyParts.IsDead)
			{
				tmpEnemyParts.EnemyParts.Col.enabled = _flag;
			}
			else
			{
				tmpEnemyParts.EnemyParts.Col.enabled = false;
			}
		}
	}

	public void Update()
	{
		// 攻撃開始からの経過時間を記録		
		AttackCountTime += Time.deltaTime;
	}

	/// <summary>
	/// Sets the combo phase for AIController, starts the motion, waits for the animator state,
	/// schedules every slash entry, then either waits for the motion to end or chains the next
	/// combo card.
	/// </summary>
	IEnumerator AttackCR()
	{
		actorEnemy.targetPlayer = topHatePlayer;
		TargetPrePos = actorEnemy.targetPlayer.Trans.position;
		StartTargetTime = AttackCountTime;

		moveController.SpeedUpdate();

		string attackName = string.Empty;

		if ( OutputAILog ) Debug.LogWarning( "#### AttackTypeID :" + aIController.AttackTypeID  );
		// A fresh list per attack; the slash loop fills it and SetLocalEffect consumes it after
		// the loop.
		aIController.GenerateEffectList = new List<AIController.LocalEffectData>();
		attackName = actorEnemy.SelectAttackData.AttackName;
		if (OutputAILog) Debug.LogWarning("#### 攻撃を始めます :" + actorEnemy.SelectAttackData.AttackName);

		// 攻撃モーション速度を設定
		if (tmpAttackSpeed != actorEnemy.DynaParam.AlterSpeed)
		{
			tmpAttackSpeed = actorEnemy.DynaParam.AlterSpeed;
			actorEnemy.EnemyAnimator.speed = tmpAttackSpeed;
		}

		// Example: card A names a NextCard, so NONE becomes COMBO_First with phase
		// WorkSequenceCard; card B also names one, so COMBO_NEXT; card C names none, so COMBO_LAST
		// with WorkFinalCard. A lone card without NextCard in state NONE gets WorkOneCard.
		if ( aIController.AIMasterData.CardData[ aIController.UseCardID ].NextCard.Length != 0 )
		{
			if ( comboAttack == ComboAttack.NONE )
			{
				comboAttack = ComboAttack.COMBO_First;
				if ( OutputAILog ) Debug.LogWarning( "<color=green>ロックを解除します。</color>" );
				actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
				if ( OutputAILog ) Debug.LogWarning( "<color=green>連続攻撃に入ります。</color>" );
			}
			else if ( comboAttack == ComboAttack.COMBO_First)
			{
				comboAttack = ComboAttack.COMBO_NEXT;
			}
			aIController.Phase = AIPhase.WorkSequenceCard;
		}
		else
		{
			if ( comboAttack == ComboAttack.COMBO_NEXT || comboAttack == ComboAttack.COMBO_First )
			{
				comboAttack = ComboAttack.COMBO_LAST;
				aIController.Phase = AIPhase.WorkFinalCard;		// カードを切ったらAIで次の予約をする		
			}
			else
			{
				aIController.Phase = AIPhase.WorkOneCard;		// カードを切ったらAIで次の予約をする
			}
		}
		if (OutputAILog) Debug.LogWarning("#### コンボモード :" + comboAttack);

		if (OutputAILog) Debug.LogWarning("<color=green>モーションをコールします。" + attackName + "</color>");
		// Hashes are cleared before raising the attack bool so a hash left from the previous
		// motion cannot end the wait loop below early.
		actorEnemy.EnemyAnimator.SetBool("AttackLock", true);
		actorEnemy.ClearMotionStateHash();
		actorEnemy.ClearMotionEndStateHash();
		actorEnemy.EnemyAnimator.SetBool(attackName, true);

		// モーションが遷移されるまで待機		
		while ( actorEnemy.MotionStateHash != attackDict[ attackName ] )
		{
			yield return new WaitForEndOfFrame();
		}
		// ロックの判定
		if ( comboAttack == ComboAttack.NONE || comboAttack == ComboAttack.COMBO_LAST )
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>ロックをはずします。</color>" );
			actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
		}
		else
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>モーションをロックします。</color>" );
			actorEnemy.EnemyAnimator.SetBool("AttackLock", true);
		}
		ClearSkill();
		skillLauchList = new List<IEnumerator>();
		// Each entry is a shake, a collider shutoff or a regular slash; entries with invalid power
		// or hold time are logged and skipped.
		foreach( SlashParam param in actorEnemy.SelectAttackData.SlashList )
		{
			if ( param.WeaponType == AIController.WeaponTypes.SHAKE)
			{
				if ( param.Power <= 0.0f )
				{
					Debug.LogError( "Power設定に異常が有ります :" );
					continue;
				}
				StartShakeCamera( param );
			}
			else if ( param.WeaponType == AIController.WeaponTypes.OFF_MYCOLLIDER ||
				      param.WeaponType == AIController.WeaponTypes.OFF_ALLCOLLIDERS)
			{
				if ( param.LocalEffectHoldTime  <= 0.0f )
				{
					Debug.LogError( "OFF_MYCOLLIDER設定に異常が有ります :" );
					continue;
				}
				StartOffMyCollider( param );
			}
			else
			{
				if ( param.LocalEffect.Length != 0 )
				{
					AIController.LocalEffectData tmpEffectData = new AIController.LocalEffectData();
					tmpEffectData.effectName = param.LocalEffect;
					// AlterTimeRate scales effect and collider times; SkillStartTime in
					// SkillLaunchCR is used without it.
					tmpEffectData.effectStartTime = param.LocalEffectStartTime * AlterTimeRate;
					tmpEffectData.effectHoldTime = param.LocalEffectHoldTime * AlterTimeRate;					
					aIController.GenerateEffectList.Add( tmpEffectData );
				}
				// Weapon 0 is the default, so EnemyWeaponList needs at least one entry; a collider
				// window is scheduled only for a nonzero hold time and a non-negative WeaponID.
				EnemyWeapon tmpEnemyWeapon = actorEnemy.EnemyWeaponList[0] ;
				if ( param.ColliderHoldTime != 0.0f && param.WeaponID >= 0 )
				{
					tmpEnemyWeapon = actorEnemy.EnemyWeaponList[param.WeaponID];
					actorEnemy.ColliderOnOff( tmpEnemyWeapon, param.ColliderStartTime * AlterTimeRate, param.ColliderHoldTime * AlterTimeRate );
				}
				if ( param.UseSkillName.Length != 0 )
				{
					// Power is a percentage: Power 150 gives AlterSTRBase 1.5, which times
					// AlterSTRState becomes the actor's AlterSTR before the skill is launched.
					actorEnemy.DynaParam.AlterSTRBase = param.Power / 100.0f;
					actorEnemy.EnemyStatus.ActorStates.AlterSTR = actorEnemy.DynaParam.AlterSTRBase * actorEnemy.DynaParam.AlterSTRState;
					SkillLaunch(param, topHatePlayer);

					if (actorEnemy.SelectAttackData.Suggest >= 0.0f && param.UseSkillName.Length != 0)
					{
						// 爆弾攻撃のサジェストON
						SetSuggest(param.UseSkillName);
					}
				}
				// Plays the configured sound for every regular slash entry, with or without a
				// skill.
				aIController.PlayEnemyActSound(param.PlaySe, param.PlaySeDelay, false);
			}
		}

		// 共通攻撃名前表示
		if (actorEnemy.SelectAttackData.DispName.Length != 0) 
			InGameHUDSkillNamePrint.SkillNamePrint( actorEnemy.SelectAttackData.DispName, 1);

		// 攻撃予兆エフェクトの表示
		SpawnAttackPrecogEffect();

		actorEnemy.SetLocalEffect( aIController.GenerateEffectList );

		if ( OutputAILog ) Debug.LogWarning( "<color=green>移動処理を開始します　時間:" + Time.time + "</color>" );
		SetAttackMoveMode();
		// モーションの終了を待機
		if ( comboAttack == ComboAttack.NONE )
		{
			while ( actorEnemy.MotionEndStateHash != attackDict[ attackName ] )
			{
				yield return new WaitForEndOfFrame();
			}
		}
		if ( comboAttack == ComboAttack.COMBO_First || comboAttack == ComboAttack.COMBO_NEXT )
		{
			// Waits the current card's NextInterval and chains the next card; the yield break
			// keeps AIState from becoming AttackEndWait while the combo runs.
			yield return new WaitForSeconds( aIController.AIMasterData.CardData[ aIController.UseCardID ].NextInterval );
			if ( OutputAILog ) Debug.LogWarning( "コンボ継続 :" );
			UseNextCard();
			yield break;
		}
		else if ( comboAttack == ComboAttack.COMBO_LAST )
		{
			if ( OutputAILog ) Debug.LogWarning( "コンボ終了 :" );
			// The last combo card resets the auto-attack timer from AutoAttackInterval, which
			// UseNextCard set from the card data.
			aIController.NextAutoAttackTime = actorEnemy.AutoAttackInterval;
			if ( OutputAILog ) Debug.LogWarning( "<color=green>ロックを解除します。</color>" );
			actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
			if ( OutputAILog ) Debug.LogWarning( "#########  False" );
			comboAttack = ComboAttack.NONE;
			moveController.EndCheck();
		}
		moveController.EndCheck();

		// Reached by single attacks and the last combo card, handing control back to AIController.
		actorEnemy.aIController.AIState = AIController.AIStates.AttackEndWait;
	}

	/// <summary>
	/// Resets any move, turn or attack step machine that has not finished so the next card starts
	/// from NONE, then looks up the next card by name and the current actState and starts it.
	/// </summary>
	public void UseNextCard()
	{
		if (OutputAILog) Debug.LogWarning( "##############  二段以降の攻撃開始 :" + actorEnemy.aIController.AIState);
		// 各コントローラーの強制終了
		if ( moveController.attackModeStep != MoveController.AttackModeStep.NONE &&
		     moveController.attackModeStep != MoveController.AttackModeStep.END_ATTACK &&
		     moveController.attackModeStep != MoveController.AttackModeStep.NO_USE )
		{
			moveController.attackModeStep = MoveController.AttackModeStep.NONE;
			if ( OutputAILog ) Debug.LogWarning( "攻撃処理が終わらずに次のカードに行こうとしています !!" );
		}
		if ( moveController.moveModeStep != MoveController.MoveModeStep.NONE &&
		     moveController.moveModeStep != MoveController.MoveModeStep.NO_USE &&
		     moveController.moveModeStep != MoveController.MoveModeStep.MOVE_END )
		{
			moveController.moveModeStep = MoveController.MoveModeStep.NONE;
			if ( OutputAILog ) Debug.LogWarning( "移動処理が終わらずに次のカードに行こうとしています !!" );
		}
		if ( moveController.turnModeStep != MoveController.TurnModeStep.NONE &&
		     moveController.turnModeStep != MoveController.TurnModeStep.END_TURN &&
		     moveController.turnModeStep != MoveController.TurnModeStep.NO_USE )
		{
			moveController.turnModeStep = MoveController.TurnModeStep.NONE;
			if ( OutputAILog ) Debug.LogWarning( "ターン処理が終わらずに次のカードに行こうとしています !!" );
		}
		// カードの検索
		AIController.CardData tmpCardData = aIController.AIMasterData.GetCardByName( aIController.AIMasterData.CardData[ aIController.UseCardID ].NextCard, aIController.actState.ToString()  );
			
		aIController.UseCardID = tmpCardData.CardID;
		// The next card's NextInterval becomes the interval used when that card ends a combo.
		actorEnemy.AutoAttackInterval = tmpCardData.NextInterval;

		// 攻撃処理スタート
		SelectAct();
	}

	/// <summary>
	/// BREAK variants flash the base type with the break flag set; other offensive types flash
	/// nothing. The time argument stays 0.
	/// </summary>
	void SetSuggest( string _skillName )
	{
		// 攻撃合図の取得
		float	tmpTime = 0.0f;
		EnemySkill tmpStatusData = actorEnemy.MasterDataPack.GetSkillDataByName( _skillName );
		SkillOffensiveType tmpOffensiveType = tmpStatusData.OffensiveType;
		switch(tmpOffensiveType)
		{
		case SkillOffensiveType.PHYSICS:
			actorEnemy.AttackCautionFlash(SkillOffensiveType.PHYSICS, false, tmpTime);
			break;
		case SkillOffensiveType.MAGIC:
			actorEnemy.AttackCautionFlash(SkillOffensiveType.MAGIC, false, tmpTime);
			break;
		case SkillOffensiveType.BREAK_PHYSICS:
			actorEnemy.AttackCautionFlash(SkillOffensiveType.PHYSICS, true, tmpTime);
			break;
		case SkillOffensiveType.BREAK_MAGIC:
			actorEnemy.AttackCautionFlash(SkillOffensiveType.MAGIC, true, tmpTime);
			break;
		}
	}

	/// <summary>
	/// Spawns the warning area for DispTime scaled by AlterTimeRate, rotated from the enemy's
	/// facing by -90° about the up axis.
	/// </summary>
	void SpawnAttackPrecogEffect()
	{
		AttackMaster 	tmpAttackMaster = actorEnemy.SelectAttackData;
		if ( actorEnemy.SelectAttackData.AttackArea == AttackArea.NONE )
				return;
		Quaternion	tmpRot = actorEnemy.Trans.rotation * Quaternion.AngleAxis( -90,  Vector3.up );
		switch ( actorEnemy.SelectAttackData.AttackArea )
		{
		case AttackArea.NONE:
			break;
		case AttackArea.RECT:
			Rect tmpRect = new Rect();
			tmpRect.x = tmpAttackMaster.RectX;
			tmpRect.y = tmpAttackMaster.RectY;
			tmpRect.width = tmpAttackMaster.RectW;
			tmpRect.height = tmpAttackMaster.RectH;
			ActorManager.SpawnAttackPrecogEffect( tmpAttackMaster.DispTime * AlterTimeRate, actorEnemy.Trans.position, tmpRot, tmpRect );
			break;
		case AttackArea.CIRCLE:
			ActorManager.SpawnAttackPrecogEffectCircle( tmpAttackMaster.DispTime * AlterTimeRate, actorEnemy.Trans.position, tmpRot, tmpAttackMaster.Radius, 1.0f );
			break;
		case AttackArea.FAN:
			ActorManager.SpawnAttackPrecogEffect( tmpAttackMaster.DispTime * AlterTimeRate, actorEnemy.Trans.position, tmpRot, tmpAttackMaster.Radius, tmpAttackMaster.Angle );
			break;
		case AttackArea.BULLET_TARGET:
			tmpRot = Quaternion.LookRotation(( actorEnemy.Bullet.TargetPoint - actorEnemy.Trans.position ).normalized) * Quaternion.AngleAxis( -90, Vector3.up );
			// Centres the circle on the bullet target, faces it along the caster-to-target
			// direction and passes RectH / RectW as the last value, e.g. RectW 2, RectH 1 gives
			// 0.5.
			ActorManager.SpawnAttackPrecogEffectCircle( tmpAttackMaster.DispTime * AlterTimeRate, actorEnemy.Bullet.TargetPoint, tmpRot, tmpAttackMaster.Radius, tmpAttackMaster.RectH / tmpAttackMaster.RectW );
			break;
		}
	}

	/// <summary>
	/// Two passes: a launch speed for the current target distance, then a lead point from the
	/// target's velocity and a second speed for that point. Height is VHSpeedRate * distance +
	/// LocalPos.y + 0.5 and setV = sqrt(gravity * d² * 0.5 / height). Example: gravity 9.8, d 10,
	/// VHSpeedRate 1, LocalPos.y 0.5 gives height 11 and setV ≈ 6.67.
	/// </summary>
	void CulcBallistics( EnemyBulletMaster.Data _data )
	{
		actorEnemy.Bullet = new ActorEnemyBase.BulletParam();
		Vector3 tmpTargetVec = CurTargetActor.Trans.position - TargetPrePos;
		tmpTargetVec.y = 0.0f;
		// Average horizontal velocity of the target since AttackCR started, e.g. moving 3 m in 1.5
		// s gives 2 m/s.
		Vector3 tmpVecSpeed = tmpTargetVec / ( AttackCountTime - StartTargetTime );
		Vector3	tmpTargetPoint = CurTargetActor.Trans.position;
		Vector3 tmpCasterPos = actorEnemy.Trans.position;
		float tmpDistance = Vector3.Distance( tmpCasterPos, tmpTargetPoint ) - _data.LocalPos.z ;
		float tmpHaight = (  _data.VHSpeedRate * tmpDistance) - ( -_data.LocalPos.y - 0.5f );
		if ( tmpHaight <= 0 )
		{
			// A non-positive height falls back to 1 here and to 10 in the second pass.
			tmpHaight = 1;
		}
		actorEnemy.Bullet.setV = Mathf.Sqrt( _data.gravity * tmpDistance * tmpDistance * 0.5f / tmpHaight );	
		actorEnemy.Bullet.VHSpeedRate = _data.VHSpeedRate;
		actorEnemy.Bullet.gravity = _data.gravity;
		actorEnemy.Bullet.BulletType = BulletType.PARABO;
		// 再度移動速度を使って予測射程の算出
		Vector3 tmpEstimation = Vector3.zero;
		// following is copied from _data.Following before the lead is computed.
		actorEnemy.Bullet.following = _data.Following;
		if ( actorEnemy.Bullet.following != 0 )
		{
			// Lead = velocity * distance * following / |setV * VHSpeedRate|; velocity (1,0,0), d
			// 10, following 1, setV 6.67 and VHSpeedRate 1 give about 1.5 along x.
			tmpEstimation = tmpVecSpeed * tmpDistance * actorEnemy.Bullet.following / Mathf.Abs( actorEnemy.Bullet.setV * actorEnemy.Bullet.VHSpeedRate ) ;
		}
		tmpTargetPoint = CurTargetActor.Trans.position + tmpEstimation;
		// 再度角度を計算
		tmpDistance = Vector3.Distance( tmpCasterPos, tmpTargetPoint ) - _data.LocalPos.z ;
		tmpHaight = (  _data.VHSpeedRate * tmpDistance) - ( -_data.LocalPos.y - 0.5f );
		if ( tmpHaight <= 0 )
		{
			tmpHaight = 10;
		}
		actorEnemy.Bullet.setV = Mathf.Sqrt( _data.gravity * tmpDistance * tmpDistance * 0.5f / tmpHaight );	
		actorEnemy.Bullet.TargetPoint = tmpTargetPoint;
		actorEnemy.Bullet.Randomizer = _data.Randomizer;
		actorEnemy.Bullet.following = _data.Following;
		actorEnemy.Bullet.StartHeight = _data.LocalPos.y;
	}

	/// <summary>
	/// Returns the current position without any prediction.
	/// </summary>
	Vector3 EstimatedPlayerPos()
	{
		return actorEnemy.CurTargetActor.Trans.position;
	}

	/// <summary>
	/// STOP leaves movement as it is; the last two branches are reached only for other MoveTypes
	/// and decide from MoveList[0]: any nonzero auto-turn hold time or angle gives a turning
	/// attack, both zero stop the move.
	/// </summary>
	void SetAttackMoveMode()
	{
		if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.STOP )
		{
		}
		else if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.JUMP)
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>ジャンプ攻撃を選択 :" + Time.time + "</color>" );
			moveController.SetJumpMove();
		}
		else if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.MOVE_VEC)
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>移動攻撃ベクトル型を選択 :" + Time.time + "</color>" );
			moveController.SetAttackMoveVec();
		}
		else if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.MOVE_TURN)
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>移動攻撃を選択 :" + Time.time + "</color>" );
			moveController.SetAttackMove();
		}
		else if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.MOVE_ACTIVE)
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>追従型移動攻撃を選択 :" + Time.time + "</color>" );
			moveController.SetAttackActiveMove();	
		}
		else if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.MOVE_NAVMESH)
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>移動攻撃を選択 :" + Time.time + "</color>" );
			moveController.SetAttackNavMeshMove();
		}
		else if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.MOVE_NOTURN)
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>回転のみを選択 :" + Time.time + "</color>" );
			moveController.SetAttackMoveNoTurn();
		}
		else if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.TURN_NOMOVE)
		{
			moveController.SetAttackTurnNoMove();		
		}
		else if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.ESCAPE_WISE)
		{
			moveController.SetEscapeAttack();		
		}
		else if ( actorEnemy.SelectAttackData.MoveType == AIController.MoveType.MOVE_NO_NAV)
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>Nav非使用型移動攻撃を選択 :" + Time.time + "</color>" );
			moveController.SetAttackMoveNoNav();
		}
		else if ( SelectAttackData.MoveList[0].AutoTurnHoldTime != 0.0f || SelectAttackData.MoveList[0].AutoTurnAngle  != 0.0f )
		{
			moveController.SetAttackMoveWithTurn();
			if ( OutputAILog ) Debug.LogWarning( "#### 回転つき攻撃:");
		}
		else if ( SelectAttackData.MoveList[0].AutoTurnHoldTime == 0.0f && SelectAttackData.MoveList[0].AutoTurnAngle  == 0.0f )
		{
			moveController.MoveStop();
		}
		if ( OutputAILog ) Debug.LogWarning( "#### 選択した移動モード:" + actorEnemy.SelectAttackData.MoveType );
	}
	
	/// <summary>
	/// The handle is kept so ClearSkill can cancel the skill before its start time has passed.
	/// </summary>
	protected void SkillLaunch( SlashParam _slashParam, ActorPlayer _player )
	{
		IEnumerator iEnm = SkillLaunchCR( _slashParam, _player );
		skillLauchList.Add( iEnm );
		StartCoroutine( iEnm );
	}

	IEnumerator SkillLaunchCR( SlashParam _slashParam, ActorPlayer _player )
	{
		yield return new WaitForSeconds( _slashParam.SkillStartTime );
		if ( _slashParam.WeaponType == AIController.WeaponTypes.BULLET )
		{
			// 弾丸のオブジェクトを設置
			FireBullet(_slashParam, _player);
		}
		else
		{
			// スキルのオブジェクトを設置する
			PoolManager.Instance.SpawnAttackSkill(_slashParam, actorEnemy);
		}
	}

	/// <summary>
	/// The first bullet entry decides the trajectory: TARGET pins the target's current position and
	/// the fixed-start flag, PARABO runs CulcBallistics. One entry spawns one bullet at once; more
	/// entries go to FireManyBullet, which skips that first entry.
	/// </summary>
	void FireBullet( SlashParam _slashParam, ActorPlayer _player )
	{
		// スキルデータを取得する
		EnemySkill tmpSkillData = actorEnemy.MasterDataPack.GetSkillDataByName( _slashParam.UseSkillName );
		// 弾データを取得する
		EnemyMasterDataPack.BulletData tmpBulletData = actorEnemy.MasterDataPack.GetBulletDataByName( _slashParam.BulletName );
		// Cleared first so a TARGET position from an earlier shot does not carry over.
		actorEnemy.BulletTargetPos = Vector3.zero;
		bool				tmpFix = false;
		if ( tmpBulletData.BulletsList[0].BulletType == BulletType.TARGET )
		{
			actorEnemy.BulletTargetPos = actorEnemy.CurTargetActor.Trans.position;
			tmpFix = true;
		}
		else if ( tmpBulletData.BulletsList[0].BulletType == BulletType.PARABO )
		{
			// 弾の軌道を計算
			CulcBallistics(tmpBulletData.BulletsList[0]);
			actorEnemy.Bullet.BulletType = BulletType.PARABO;
		}
		else
		{
			actorEnemy.Bullet.BulletType = BulletType.STRAIGHT;
		}
		if ( tmpBulletData.BulletsList.Count == 1 )
		{
			// １つ目のenemyBulletMasterは自分用に
			Vector3 tmpOffset = tmpBulletData.BulletsList[0].LocalPos;
			// スキルのオブジェクトを設置する
			PoolManager.Instance.SpawnBulletSkill(_slashParam, actorEnemy, tmpOffset, tmpFix);
		}
		else if ( tmpBulletData.BulletsList.Count > 1 )
		{
			// ここで何発発射するか
			StartCoroutine( FireManyBullet(_slashParam, _player, tmpBulletData, tmpFix) );
		}
		else
		{
			Debug.LogError( "発射弾数が０に設定されています :" );
		}
	}

	/// <summary>
	/// Each entry after the first spawns one bullet after startTime. Example: first entry
	/// AttackDelay 0.2, third entry AttackDelay 0.1 gives 0.2 * 2 + 0.1 = 0.5 s. This coroutine
	/// itself ends in the same frame.
	/// </summary>
	IEnumerator FireManyBullet( SlashParam _slashParam, ActorPlayer _player, EnemyMasterDataPack.BulletData balletData, bool _IsFixStartPos = false )
	{
		int		count = 0;
		foreach( EnemyBulletMaster.Data tmpBulletData in balletData.BulletsList )
		{
			count++;
			if ( count == 1 )
			{
				continue;      // １つ目のenemyBulletMasterは自分用
			}
			Vector3 offcetPos = Vector3.zero;
			// An entry with a zero offset reuses the first entry's offset.
			if ( tmpBulletData.LocalPos == Vector3.zero )
			{
				offcetPos = balletData.BulletsList[0].LocalPos;
			}
			else
			{
				offcetPos = tmpBulletData.LocalPos;
			}
			float startTime = balletData.BulletsList[0].AttackDelay * ( count - 1 ) + tmpBulletData.AttackDelay;
			// These Fire coroutines are kept in FireBulletList, so StopAllCR cancels bullets
			// already scheduled.
			IEnumerator fireCR = Fire( _slashParam, actorEnemy, offcetPos, tmpBulletData.SkillDirection, startTime, _IsFixStartPos);
			if ( FireBulletList == null ) FireBulletList = new List<IEnumerator>();
			FireBulletList.Add( fireCR );
			StartCoroutine( fireCR );
		}
		yield break;
	}

	IEnumerator Fire(SlashParam _slashParam, ActorEnemy _actorEnemy, Vector3 _offsetPos, float _workDirection, float _startTime, bool _IsFixStartPos = false)
	{
		yield return new WaitForSeconds( _startTime );
		PoolManager.Instance.SpawnBulletSkill(_slashParam, _actorEnemy, _offsetPos, _workDirection, _IsFixStartPos);
		yield break;
	}

	/// <summary>
	/// Stops the coroutines but leaves them in the list; AttackCR replaces the list right after
	/// calling this.
	/// </summary>
	void ClearSkill()
	{
		if ( skillLauchList == null || skillLauchList.Count == 0) return;
		foreach( IEnumerator skillCR in skillLauchList )
		{
			StopCoroutine(skillCR);
		}
	}

	/// <summary>
	/// Only the latest handle is kept, so a second shake entry in one attack replaces the field and
	/// only that one is stopped by StopAllCR.
	/// </summary>
	public void StartShakeCamera( SlashParam _param )
	{
		startShakeCamera = StartShakeCameraCR( _param );
		StartCoroutine( startShakeCamera );
	}

	IEnumerator StartShakeCameraCR( SlashParam _param )
	{
		yield return new WaitForSeconds(_param.LocalEffectStartTime * AlterTimeRate);
		// Amplitude is half of Power as a fraction: Power 100 gives 0.5, over the scaled hold
		// time.
		FFOCamera.ShakeCamera( ( 0.5f * _param.Power / 100.0f ), _param.LocalEffectHoldTime * AlterTimeRate);
		yield break;
	}


	public void StartOffMyCollider(SlashParam _param)
	{
		startOffMyCollider = StartOffMyColliderCR(_param);
		StartCoroutine( startOffMyCollider );
	}

	/// <summary>
	/// After the start delay disables the enemy's own collider, and for OFF_ALLCOLLIDERS also every
	/// living part, then turns them back on after the hold time.
	/// </summary>
	IEnumerator StartOffMyColliderCR( SlashParam _param )
	{
		yield return new WaitForSeconds(_param.LocalEffectStartTime * AlterTimeRate);
		actorEnemy.Col.enabled = false;
		if ( _param.WeaponType == AIController.WeaponTypes.OFF_ALLCOLLIDERS )
		{
			OnOffAllPartsCollider(false);
		}
		yield return new WaitForSeconds(_param.LocalEffectHoldTime * AlterTimeRate);
		actorEnemy.Col.enabled = true;
		if ( _param.WeaponType == AIController.WeaponTypes.OFF_ALLCOLLIDERS )
		{
			OnOffAllPartsCollider(true);
		}
		yield break;
	}

	/// <summary>
	/// A nonzero received position becomes the move target, otherwise the target player's position
	/// is used. The target and card index are stored even when no player is found, but then no act
	/// is started.
	/// </summary>
	public void DoPlayAttackRPC(short _targetPlayerPhotonID, byte _optionID, Vector2 _targetPos)
	{
		Vector3		tmpPos = AIController.TransVec3( _targetPos );
		ActorPlayer	tmpTargetPlayer = ActorManager.FindPlayerControllerFromPhotonID(_targetPlayerPhotonID).CurrentActivePlayer;
		if ( tmpPos != Vector3.zero)
		{
			aIController.MovePointTarget = tmpPos;
		}
		else if ( tmpTargetPlayer != null )
		{
			aIController.MovePointTarget = tmpTargetPlayer.Trans.position;
		}

		actorEnemy.CurTargetActor = tmpTargetPlayer;
		aIController.UseCardID = _optionID;
		
		if (tmpTargetPlayer == null)
		{
			Debug.LogWarning( "###############  ターゲットが取れない" );
			return ;
		}
		SelectAct();				
	}

	public void SelectAct()
	{
		StartAct();
	}

	/// <summary>
	/// Attack cards resolve the attack by name and start AttackCR with an empty MoveMaster; move
	/// cards clear the attack data and hand over to moveController.
	/// </summary>
	void StartAct()
	{
		AIController.CardData tmpCardData = aIController.AIMasterData.CardData[ aIController.UseCardID ];
		if ( tmpCardData.cardType == AIController.CardTypes.Attack )
		{
			aIController.Phase = ControllerBase.AIPhase.ReceivedAttackCard;
			
			aIController.AttackTypeID = aIController.GetAttackIDByName( tmpCardData.UseAttackName );
			actorEnemy.SelectAttackData = actorEnemy.MasterDataPack.AttackMaster[ aIController.AttackTypeID ];
			actorEnemy.SelectMoveData = new MoveMaster();
			StartAttackCR();
		}
		else if ( tmpCardData.cardType == AIController.CardTypes.Move )
		{
			if ( OutputAILog ) Debug.LogWarning( "<color=green>連続で移動カードを使用します :</color>" + tmpCardData.CardName);
			aIController.Phase = ControllerBase.AIPhase.ReceivedMoveCard;
			actorEnemy.SelectAttackData = new AttackMaster();
			moveController.StartMoveSetting();			
		}
		else
		{
			Debug.LogError("カードの設定に異常があります :");
		}
	}

	/// <summary>
	/// Polls every frame while the phase is at or below ReceivedMoveCard in enum order or is
	/// EndWorkCard, adding the frame time to tmpWaitTime, then starts the current card.
	/// </summary>
	IEnumerator WaitNextAct()
	{
		tmpWaitTime = 0.0f;
		while (( int )aIController.Phase <= ( int )ControllerBase.AIPhase.ReceivedMoveCard || 
		       aIController.Phase == ControllerBase.AIPhase.EndWorkCard ||
		       tmpWaitTime > 1.5f
		      )
		{
			tmpWaitTime += Time.deltaTime;			
			yield return new WaitForEndOfFrame();
		}
		StartAct();
	}

	float tmpWaitTime = 0.0f;

	/// <summary>
	/// Stops the same coroutines as StopAllCR, but does not re-enable colliders or stop the skill
	/// launch coroutines.
	/// </summary>
	void OnDestroy()
	{
		if ( attackMainCR != null) StopCoroutine( attackMainCR );
		if ( waitNextAct != null ) StopCoroutine( waitNextAct );
		if ( FireBulletList != null )
		{
			foreach ( IEnumerator iEnm in FireBulletList)
			{
				if (iEnm != null ) StopCoroutine( iEnm );
			}
		}
		if (startShakeCamera != null) StopCoroutine( startShakeCamera );
		if ( startOffMyCollider != null ) StopCoroutine( startOffMyCollider );
	}

}
