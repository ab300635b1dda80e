/*
 * Trades part of the caster's current HP for MP, and only runs when a required combo buff is
 * present. GenerateStateInstance builds the per-use Skill_Convert_State and, for player actors,
 * pulls the cast time and effect type from the skill DB. StartSkillCR then runs the whole use as
 * one coroutine: buff check, cast animation with optional loop effects, MP payment, the HP-to-MP
 * transfer, then cleanup. Every wait is divided by the actor's animation speed. HitSkill damages
 * the other players of the local controller at most once per use, and ReleaseSkillAliment restores
 * the weapon and effects when the skill is cut short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 変換スキルクラス.
/// </summary>
public class Skill_Convert : SkillBase
{
	/// <summary>
	/// Animation state started after the Init reset, one frame later.
	/// </summary>
	[SerializeField] public string PlayMotionName;
	/// <summary>
	/// Effect type passed to SetGeneral. GenerateStateInstance overwrites it with the DB pattern
	/// when that is above zero, and the new value stays on this component for later uses.
	/// </summary>
	[SerializeField] public SkillGeneralType GeneralType;
	/// <summary>
	/// Spawned after the cast ends, with unscaled timings.
	/// </summary>
	[SerializeField] public SkillEffectState[] EffectState;
	/// <summary>
	/// Spawned only when the scaled cast time reaches CAST_SPEL_CAT_TIME, and their timings are
	/// multiplied by the quick-cast factor.
	/// </summary>
	[SerializeField] public SkillEffectState[] LoopEffectState;

	/// <summary>
	/// Cast time in seconds, set by SetParameter from the DB value in milliseconds.
	/// </summary>
	[SerializeField] public float LoopTime;
	/// <summary>
	/// Seconds between the main effects starting and the MP payment and HP conversion, before
	/// animation-speed scaling.
	/// </summary>
	[SerializeField] public float AttackPoint;
	/// <summary>
	/// Seconds held after the second attack-end trigger before cleanup, also divided by animation
	/// speed.
	/// </summary>
	[SerializeField] public float EndDelay;
	/// <summary>
	/// When true, the weapon collider's GameObject is hidden during the cast and shown again on
	/// each exit after the point where it was hidden.
	/// </summary>
	[SerializeField] public bool WeponEraseFlag;

	/// <summary>
	/// Percentage of current HP removed, cut to a whole number. Example: 255 HP at 10 gives 25.5,
	/// kept as 25.
	/// </summary>
	[SerializeField] public float ConvertHp;
	/// <summary>
	/// Percentage of the removed HP given as MP. Example: 25 HP removed at 50 gives 12.5 MP.
	/// </summary>
	[SerializeField] public float OutputMp;

	/// <summary>
	/// Builds the per-use state. DB values are applied only when the actor has an ActorPlayer, so
	/// other actors keep the inspector values.
	/// </summary>
	public override SkillStateBase GenerateStateInstance(SkillState _state)
	{
		Skill_Convert_State Work = new Skill_Convert_State();
		Work.SkillState = _state;
		// 通常攻撃扱いかどうか.
		Work.IsNormalAttackFlag = false;

		// スキルDBデータを反映する.
		if (_state.UsedCharActor.GetActorPlayer != null)
		{
			Work.SkillState.SkillStateData = SetSkillDB<Skill_Convert_State>(Work);
			// A DB pattern of zero or below keeps the inspector GeneralType.
			SkillGeneralType GetSkillDBType = (SkillGeneralType)GetSkillDBPattern<Skill_Convert_State>(Work);
			if (GetSkillDBType > 0)
			{
				GeneralType = GetSkillDBType;
			}
			
			// スキル効果の書き換え対応.
			SetGeneral(Work.SkillState, GeneralType);
			// スキル発動パラメータ反映.
			SetParameter(Work.SkillState);
		}

		// スキル当たり判定生成オブジェクトの設定図.
		SphereCollider MyCol = _state.actSkill.Trans.GetComponent<SphereCollider>();
		// MySphereCollider stays null when the skill object has no SphereCollider, and that null
		// is what StartWeaponCol later receives.
		if (MyCol != null)
		{
			Work.MySphereCollider = MyCol;
		}

		// 攻撃判定のスタート.
		Work.AttackStartFlag = false;

		return Work;
	}

	/// <summary>
	/// Runs one use from start to cleanup. The combo buff is checked and consumed before the cast
	/// starts, and the HP-to-MP transfer only follows a successful UsedPrice.
	/// </summary>
	public override IEnumerator StartSkillCR(SkillStateBase _state)
	{
		Skill_Convert_State State = _state as Skill_Convert_State;

		//カスタム武器使用の場合の非表示.
		Collider weaponCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
		if (weaponCol != null)
		{
			weaponCol.enabled = false;
		}

		// Without UsedBuff, the skill ends before any animation or effect is started.
		if (!_state.SkillState.UsedCharActor.GetGoComboBuff(UsedBuff))
		{
			Debug.Log("使用するにはバフ( " + UsedBuff + " )が必要です。");

			_state.SkillState.UsedCharActor.EndSkill();
			_state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);

			yield break;
		}

		// The required buff is spent here, and AddBuff is granted at the end of a successful use,
		// so one buff is swapped for another.
		_state.SkillState.UsedCharActor.ReleaseComboBuffer(UsedBuff);

		// 発光スキル用.
		SkillActiveEffect(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);

		//アニメション初期化.
		_state.SkillState.UsedCharActor.AnimationPlay("Init", true, true);
		// アニメション更新を1フレーム送る.
		yield return null;

		//変換モーションの選択.
		_state.SkillState.UsedCharActor.AnimationPlay(PlayMotionName, false, true);

		// スキル発動.
		_state.SkillState.UsedCharActor.SkillActive(true);

		// カスタム武器使用の場合の非表示を、ゲームオブジェクトの切り替えに変更.
		if (WeponEraseFlag && (weaponCol != null))
		{
			weaponCol.gameObject.SetActive(false);
		}




		// 詠唱ディレイ処理に無詠唱攻撃スキルは発動しない.
		if (!_state.SkillState.UsedCharActor.GetPassiveAbiritySave().NonSpelMagicAbirity())
		{
			// 迅速な詠唱時の特性にて時間を少なくする.
			float speed_magni = _state.SkillState.UsedCharActor.GetPassiveAbiritySave().QuickSpelAbirity();
			// Example: LoopTime 2.0 with a factor of 0.5 gives 1.0 s, and at animation speed 2 the
			// wait below is 0.5 s. Below CAST_SPEL_CAT_TIME there is no loop effect and no wait.
			float m_spel_time = LoopTime * speed_magni;

			// ループが必要ならば持続エフェクト.
			if (m_spel_time >= CAST_SPEL_CAT_TIME)
			{
				EffectStart(_state, LoopEffectState, speed_magni);

				// 詠唱中SEとキャラボイス再生.
				CastSpellEffect(_state, _state.SkillState.UsedCharActor.GetAnimationSpeed(), speed_magni);

				// 詠唱待ち(アニメション速度で判定).
				if (m_spel_time / _state.SkillState.UsedCharActor.GetAnimationSpeed() > 0.0f)
				{
					yield return new WaitForSeconds(m_spel_time / _state.SkillState.UsedCharActor.GetAnimationSpeed());
				}
			}
		}

		//アニメション終了用.
		yield return new WaitForSeconds(CAST_SPEL_CAT_TIME / _state.SkillState.UsedCharActor.GetAnimationSpeed());
		_state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true, false);

		// 詠唱終了音とカット音の再生.
		CastSpellEnd(_state);


		// 1フレーム待つ.
		yield return null;

		// エフェクト生成.
		EffectStart(_state, EffectState);
		// 攻撃判定が開始タイミングまで待つ.
		yield return new WaitForSeconds(AttackPoint / _state.SkillState.UsedCharActor.GetAnimationSpeed());

		// 魔法使用MP処理.
		if (!UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp))
		{
			//カスタム武器使用の場合の非表示を解除.
			if (WeponEraseFlag && (weaponCol != null))
			{
				weaponCol.gameObject.SetActive(true);
			}
			//エフェクト解除.
			StopEffect(_state);
			// スキル経過終了.
			_state.SkillState.UsedCharActor.EndSkill();
			// スキル発動解除.
			_state.SkillState.UsedCharActor.SkillActive(false);
			// スキル発動中IDを解除.
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);

			// This path releases the skill ID rather than the skill object and destroys the skill
			// directly instead of going through DestroyThisSkill.
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill);

			yield break;
		}

		// スキル発動音.
		ActiveSkill(_state.SkillState);

		//吸収用.
		float hp = (int)(_state.SkillState.UsedCharActor.GetActorPlayer.CurrentHitPoint * ConvertHp / 100.0f);
		// curhp is the HP left after removal, not the removed amount. Example: 250 HP with
		// ConvertHp 10 gives hp 25 and curhp 225, and OutputMp 50 then gives addmp 12.5.
		float curhp = _state.SkillState.UsedCharActor.GetActorPlayer.CurrentHitPoint - hp;

		float addmp = (hp * OutputMp / 100.0f);

		_state.SkillState.UsedCharActor.DirectHPControl(curhp);
		_state.SkillState.UsedCharActor.DirectMPControl(addmp, false);
		_state.SkillState.UsedCharActor.StartWeaponCol(State.MySphereCollider, 0.3f);
		// AddBuff is granted only on this successful path.
		_state.SkillState.UsedCharActor.AddComboBuffer(AddBuff);
		// カスタム型パッシブスキル効果.
		PassiveEffect(_state, null, SkillBase.PassiveAbirityAddTiming.CUSTOM);


		// A fixed 0.5 s, scaled by animation speed, between the conversion and the second
		// attack-end trigger.
		yield return new WaitForSeconds(0.5f / _state.SkillState.UsedCharActor.GetAnimationSpeed());

		//攻撃判定解除.
		_state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true, false);


		yield return new WaitForSeconds(EndDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed());

		//カスタム武器使用の場合の非表示を解除.
		if (WeponEraseFlag && (weaponCol != null))
		{
			weaponCol.gameObject.SetActive(true);
		}

		//エフェクト解除.
		StopEffect(_state);

		//スキル発動終了.
		_state.SkillState.UsedCharActor.EndSkill();
		_state.SkillState.UsedCharActor.SkillActive(false);

		// スキル発動中IDを解除.
		_state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);

		// スキルを終了する.
		DestroyThisSkill(_state);
	}

	/// <summary>
	/// スキルエフェクトを発動する.
	/// </summary>
	public void EffectStart(SkillStateBase _state, SkillEffectState[] _eff, float _magni = 1.0f)
	{
		// A null array spawns nothing, and an empty one loops zero times.
		if (_eff == null) { return; }

		float Speed = _state.SkillState.UsedCharActor.GetAnimationSpeed();
		for (int i = 0; i < _eff.Length; ++i)
		{
			// The parent ActorPlayer is looked up from the user's transform on each pass, and it
			// is null when that transform has no ActorPlayer.
			ActorPlayer parent = _state.SkillState.actSkill.UseChar.GetTrans().GetComponent<ActorPlayer>();
			// Each effect's Timing is scaled by _magni, so the quick-cast factor shortens loop
			// effects in step with the cast. The rotation is always identity.
			EffectDelay(_state, _eff[i].Offset, Quaternion.Euler(Vector3.zero), _eff[i].Name, _eff[i].Timing * _magni, Speed, parent, (int)_eff[i].ParentNumber);
		}
	}

	/// <summary>
	/// Nothing runs per frame, because the coroutine drives the whole use.
	/// </summary>
	public override void UpdateSkill(SkillStateBase _state)
	{

	}

	/// <summary>
	/// Called when the skill is cut short. It restores the weapon GameObject only when
	/// WeponEraseFlag is set, and it leaves the collider's enabled flag as it is.
	/// </summary>
	public override void ReleaseSkillAliment(SkillStateBase _state)
	{
		//カスタム武器使用の場合の非表示を解除.
		if (WeponEraseFlag)
		{
			Collider weaponCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
			if (weaponCol != null)
			{
				weaponCol.gameObject.SetActive(true);
			}
		}

		//エフェクト解除.
		StopEffect(_state);

		_state.SkillState.UsedCharActor.EndSkill();
		_state.SkillState.UsedCharActor.SkillActive(false);

		ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
	}

	public override void HitSkill(SkillStateBase _state, Collider _other, IActor _iactor)
	{
		//敵を捉えたとき.
		HitTargetUS(_state, _other);
	}

	/// <summary>
	/// 発動したスキルを終了させる.
	/// </summary>
	private void DestroyThisSkill(SkillStateBase _state)
	{
		// エフェクト解除.
		StopEffect(_state);

		// スキル発動中IDを解除.
		_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
		// Used by the successful end of StartSkillCR. The failure path and ReleaseSkillAliment
		// call DestroySkill themselves.
		ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
	}

	/// <summary>
	/// 敵を捉えたとき.
	/// </summary>
	private void HitTargetUS(SkillStateBase _state, Collider _other)
	{
		// Damage is dealt at most once per use, because AttackStartFlag is set before the loop and
		// is only reset in GenerateStateInstance.
		Skill_Convert_State State = _state as Skill_Convert_State;

		// 攻撃判定の開始チェック.
		if (!State.SkillState.actSkill.PlaySkillDef.IsTargetUS) { return; }
		// 攻撃範囲に敵が入るの1回だけでよい.
		if (State.AttackStartFlag) { return; }

		// 発動者を取得する.
		ActorPlayer MyActorPlayer = State.SkillState.UsedCharActor as ActorPlayer;
		// Only a caster that is an ActorPlayer and the local controller's current active player
		// gets past here. For any other caster, the hit does nothing and the flag stays false.
		if (MyActorPlayer == null) { return; }

		// MyPlayerでなければスキップ.
		if (MyActorPlayer != ActorManager.MyPlayerController.CurrentActivePlayer) { return; }

		// 敵を見つけた.
		State.AttackStartFlag = true;

		// 敵を攻撃.
		PlayerController pPlayer = ActorManager.MyPlayerController;
		// Loops over every player of the local controller except the caster, calling HitDamage
		// once per such player with the same collider.
		for (int nPlayerIndex = 0; nPlayerIndex < pPlayer.Players.Count; nPlayerIndex++)
		{
			// 自分にスキル発動してはならない.
			if (MyActorPlayer == pPlayer.Players[nPlayerIndex])
			{
				continue;
			}

			// 全員にダメージを与えてよい.
			State.SkillState.actSkill.PlaySkillDef.HitDamage(State.SkillState, _other, null, false);
			pPlayer.Players[nPlayerIndex].OnDamaged(State.SkillState);
		}
	}

	/// <summary>
	/// 数値を変更する.
	/// </summary>
	public void SetParameter(SkillState _state)
	{
		// DB Loop is in milliseconds, so 1500 becomes a LoopTime of 1.5 s.
		LoopTime = _state.SkillStateData.SkillDBData.Loop / 1000.0f;
	}

	/// <summary>
	/// 一般的な魔法を設定する.
	/// </summary>
	public override void SetGeneral(SkillState _state, SkillGeneralType _general)
	{
		// Only NONE is handled. Every other type logs a notice and changes nothing.
		switch (_general)
		{
			case SkillGeneralType.NONE: break;
			default:
				Debug.Log("<color=yellow> DBに対応していません。:" + _general + " </color>");
				break;
		}
	}

	/// <summary>
	/// エフェクトネーム取得.
	/// </summary>
	public override List<string> GetSkillEffectName()
	{
		List<string> Result = new List<string>();
		// Names come out as EffectState first, then LoopEffectState. Both arrays must be assigned,
		// since their Length is read.
		List<SkillEffectState> DataList = new List<SkillEffectState>(EffectState.Length + LoopEffectState.Length);
		DataList.AddRange(EffectState);
		DataList.AddRange(LoopEffectState);
		foreach (var Data in DataList)
		{
			Result.Add(Data.Name);
		}

		return Result;
	}

	/// <summary>
	/// エフェクトネーム取得.
	/// </summary>
	public override List<string> GetPassiveEffectName(string _skillID) {

	List<string> Result = new List<string>();
	// Adds two names per entry: the activate effect, then the keep effect.
	foreach (var skilldata in GetAddPassive) { Result.Add(skilldata.AddPaActivateEffect); Result.Add(skilldata.AddPaKeepEffect); }

		return Result;
	}

}

/// <summary>
/// スキルProc管理ステート
/// </summary>
public class Skill_Convert_State : SkillStateBase
{
	/// <summary>
	/// Set only when the skill object has a SphereCollider. StartWeaponCol receives it together
	/// with a 0.3 argument.
	/// </summary>
	public SphereCollider MySphereCollider { get; set; }  // weaponスキル用.

}
