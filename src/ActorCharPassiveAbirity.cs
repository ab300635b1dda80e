/*
 * Keeps the timed passive abilities and status ailments held by one actor, and answers the combat
 * code's questions about them. AddPassiveAbility builds an entry from a StatusAilmentDB row and
 * tests it against the held list through the DataSocket negation, overwrite and update tables. It
 * then stores the entry in PassiveAbirityList and attaches effects, loop sounds and HUD icons.
 * PassiveUpdate subtracts Time.deltaTime, so its calls pace the timers: it closes expired entries,
 * applies per-tick effects such as regeneration, poison and haste, and removes stopped entries
 * once their resist window runs out. The query methods scan the list, skip ended entries and read
 * General values, most of which are stored as thousandths. SetHolder must be called before any
 * path that reaches the holder actor.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アクター常駐スキルステートクラス
/// </summary>
[System.Serializable]
public class ActorCharPassiveAbirity
{
	/// <summary>
	/// Kinds of relation between a new ailment and one already held. The stacking code below does
	/// not use these values; it asks DataSocket about each relation through IsOverwriteData,
	/// IsNegationData and IsUpdatableData.
	/// </summary>
	public enum PassiveAbirityMatrixPattern
	{
		NONE = 0,
		OVERWRITE,          // 1:上書き
		NEGATION,           // 2: 打ち消し
		UPDATABLE,          // 3: 更新可能
	}

	// パッシブ追加時にマトリックスに該当しなかった場合
	//    OVERWRITE、NEGATION	➡現状維持
	//    UPDATABLE				➡現状維持OR新規追加
	public enum PassiveAbirityAbnormalityPattern
	{
		/// <summary>
		/// General1 of an ADNORMALITY-category row holds one of these values. The code casts
		/// GetGeneral(1) to this enum, or compares it with these members, to decide which handler
		/// an ailment entry feeds.
		/// </summary>
		NONE = 0,
		HASTE,				// 1:時短
		SUPER_ARMOR,		// 2: スーパーアーマ
		REGENERATE,			// 3: 再生
		THIRD_EYE,			// 4: 第三の眼
		ATTRIBUTE_ATTACK,	// 5: 属性攻撃付与
		ADNORMALITY_ATTACK,	// 6: 状態異常付与
		MP_REDUCTION,		// 7: MP消費減少
		NON_SPEL_MAGIC,     // 8: 無詠唱魔法
		HATE_CONTROL,       // 9: 偏り注意
		ATTRACT_ATTENTION,  // 10: ヘイト独占
		MAJIC_REFREC,		// 11: 魔法反射
		DAMAGE_AVOID,       // 12: 被ダメ回避
		ADNORMALITY_AVOID,  // 13: 状態異常回避
		DEATH_ENDURE,       // 14: テコでも動かぬ
		STATE_ATK_UP,		// 15: 攻撃力上昇
		STATE_DEF_UP,		// 16: 鉄壁の守り
		STATE_MATK_UP,		// 17: 魔法攻撃力上昇
		STATE_MDEF_UP,		// 18: 魔法防御力上昇
		COVER,				// 19: 庇う
		DEBUFF_ESUNA,		// 20: デバフ(エスナ)
		STATE_ALL_UP,		// 21: 全ステータス上昇
		/// <summary>
		/// Numbering jumps from 21 to 26 here, so no member has a value from 22 to 25. POISON lands
		/// on 29, the same number as PassiveAbirityCategory.ADNORMALITY, and code that compares a
		/// Pattern with POISON is comparing it with that category number.
		/// </summary>
		SLOW               = 26,// 26: 鈍足
		STOP,				// 27: 停止
		SWOON,				// 28: 気絶
        POISON,             // 29: 毒
        CANT_ATTACK,        // 30: 戦闘禁止
        CANT_DEFFECE,       // 31: 防御禁止
        CANT_PT_CHANGE,     // 32: 樽化け
        MAJIC_DEATH,        // 33: 魔法死亡
        BLIND,              // 34: 盲目
		STATE_ATK_DOWN,		// 35: 攻撃力低下
		STATE_DEF_DOWN,		// 36: 守備力低下
		STATE_MATK_DOWN,	// 37: 魔法攻撃力低下
		STATE_MDEF_DOWN,	// 38: 魔法防御力低下
		BUFF_ESUNA,         // 39: バフ(エスナ)
		STATE_ALL_DOWN,		// 40: 全ステータス低下
	
		/// <summary>
		/// MAX_VALUE has the value 38, the same as STATE_MDEF_DOWN. BUFF_ESUNA is 39 and
		/// STATE_ALL_DOWN is 40, so both lie above it.
		/// </summary>
		MAX_VALUE = STATE_MDEF_DOWN,
	}

    // 状態異常付与の種類
    public enum AbnormalityAttackPattern
    {
        /// <summary>
        /// This enum has its own numbering: its POISON is 27, while
        /// PassiveAbirityAbnormalityPattern.POISON is 29.
        /// </summary>
        NONE = 0,
        POISON        = 27,        // :毒
    }
    
	public enum PassiveAbirityCategory
	{
		/// <summary>
		/// The Pattern column of a StatusAilmentDB row holds one of these values. GetPattern and
		/// PassiveAbirityData.Pattern are compared with them to choose which query methods count an
		/// entry; ADNORMALITY (29) entries are further split by their General1.
		/// </summary>
		NONE = 0,
		MAGNI,				// 1: 特殊倍率
		BUFFER,				// 2: 状態を回復
		DEBUFFER,			// 3: 状態を異常
		RACE_UP,			// 4: 種族にダメージアップ
		TYPE_UP,			// 5: 属性にダメージアップ
		STATE_HP,			// 6: HPアップ
		STATE_MP,			// 7: MPアップ
		STATE_ATK,			// 8: 攻、防、魔攻、魔防、オール
		STATE_DEF,			// 9: 〃
		STATE_MATK,			// 10: 〃
		STATE_MDEF,			// 11: 〃
		STATE_ALL,			// 12: 〃
		FAINT_UP,			// 13: 気絶アップ
		CRITICAL_UP,		// 14: クリティヒットアップ
		BUFF_RELEASE,		// 15: バフ解除
		COMBO_CRIT_UP,		// 16: コンボ数に応じクリティカル倍率アップ
		MP_NO_USE,			// 17: 無消費
		SUMMONGAUGE_UP,		// 18: 召喚ゲージアップ
		DAMAGE_DISPERSION,	// 19: ダメージを分散
		GUARDGAUGE_REDUCTION,//20: ガードゲージ減少
		AUTO_GUARD,			// 21: オートガード
		JUSTGUARD_POWERUP,	// 22: ジャストガード攻撃アップ
		HATE_CONTROL,		// 23: ヘイトコントロール
		EVASION,			// 24: 回避補正(乱数操作)
		MANER_UP,			// 25: マナーアップ
		SOUL_UP,			// 26: ソウルアップ
		MANA_UP,			// 27: マナアップ
		TYPE,				// 28: 属性攻撃
		ADNORMALITY,		// 29: 状態異常
		RACE,				// 30: 種族攻撃
		MANA_WALL,			// 31: マナウォール
		QUICK_SPEL,			// 32: クイックスペル
		MOVE_UP,			// 33: 移動速度アップ
		GUARD_HEAL_SPEED,	// 34: ガード時回復速度アップ
		QUICK_RECAST,		// 35: クイックリキャスト
		CRITICAL_DAMAGE,	// 36: 会心ダメージアップ
		CHAIN_HEAL, 		// 37: 一定チェイン毎に回復
		CRITICAL_HEAL,		// 38: 会心で回復
		UNDER_HP,			// 39: 低体力時ダメージ＆被ダメアップ
		OVER_HP,			// 40: 高体力時ダメージ＆被ダメアップ
		ENEMY_DESTROY_MP_HEAL,	// 41: 敵破壊時MP回復
		DAMAGE_HEAL,		// 42: 被ダメで回復
		HEAL_UP,			// 43: 回復アップ
		

		/// <summary>
		/// MAX_VALUE has the value 43, the same as HEAL_UP, which is the last member.
		/// </summary>
		MAX_VALUE = HEAL_UP,
	}
	
	
	
	
	//----------------------
	// 弱点
	//----------------------
	private const float ELEMENT_CRITICAL_DAMAGE_MAGNI = 150f;
	//----------------------
	// 耐性
	//----------------------
	private const float ELEMENT_REGIST_DAMAGE_MAGNI   = 25;
	
	/// <summary>
	/// Unity serializes this list. It can be null until first use, so the code in this class goes
	/// through the PassiveAbirityList property, which creates the list when it is empty.
	/// </summary>
	[SerializeField]
	private List<ActorCharPassiveAbirity.CharAbirityData>	_PassiveAbirityList = null;	// パッシブアビリティリスト 
	/// <summary>
	/// The actor that owns these entries, set through SetHolder. HP changes, animation speed, swoon
	/// state, HUD icons and log lines all reach the actor through this field, and most of those
	/// paths use it without a null check.
	/// </summary>
	private IActor StateHolder;
	
	public List<ActorCharPassiveAbirity.CharAbirityData> PassiveAbirityList
	{
		get
		{
			// The list is created lazily, so a deserialized or new instance with no list reads as
			// empty rather than null.
			if (null == _PassiveAbirityList) 
			{
				_PassiveAbirityList = new List<ActorCharPassiveAbirity.CharAbirityData>();
			}
			return _PassiveAbirityList;
		}
	}

    /// <summary>
    /// One held ability or ailment. It holds the database row it came from, its absolute end time,
    /// eight float parameters from the caller, the resist window counted down after it stops, and
    /// the runtime handles (effect ID and loop sound) that must be released when it ends.
    /// </summary>
    [System.Serializable]
	public class CharAbirityData
	{
		//----------------------
		// パッシブアビリティデータ
		//----------------------
		public StatusAilmentDB.Data PassiveAbirityData;
		
		//----------------------
		// アビリティ終了タイム
		//----------------------
		public float AbirityEndTime;
		
		/// <summary>
		/// Float parameters copied from _gene1.._gene8 of AddPassiveAbility. They are separate from
		/// the database's integer General1..8, and their meaning depends on the ailment:
		/// HPControlAbirity reads 1 as a tick interval, 2 as an amount and 3 as the time of the
		/// last tick.
		/// </summary>
		public float AbirityGeneral1;
		public float AbirityGeneral2;
		public float AbirityGeneral3;
		public float AbirityGeneral4;
		public float AbirityGeneral5;
		public float AbirityGeneral6;
		public float AbirityGeneral7;
		/// <summary>
		/// AbirityGeneral8 is also runtime state. ChainHealAbirity accumulates chain counts in it,
		/// and CoverAbirityUsedChar returns it truncated to an int.
		/// </summary>
		public float AbirityGeneral8;

		//----------------------
		// 永続スキルか？
		//----------------------
		public bool IsPaActiveFlag;
		
		//----------------------
		// 再付与までの時間
		//----------------------
		public float EndResistTime;
		
		//----------------------
		// 付加情報　状態異常アタック用の付加情報
		//----------------------
		public string AdditionalSkillLabel;
		/// <summary>
		/// Filled only for ADNORMALITY_ATTACK entries, from the AdditionalEffectDB ID in
		/// AbirityGeneral3. It can stay null; AddAdnormalityAttackPassiveAbility then sends the
		/// state without effects or sounds.
		/// </summary>
		public AdditionalEffectDB.Data AdditionalData; 
		
		//----------------------
		// パッシブスキルの付加情報です
		//----------------------
		public string AdditionalKeepSkillEffectLabel;
		/// <summary>
		/// -1 marks an entry with no spawned effect, and StopEffect ignores -1.
		/// PassiveAbirityByAdnormality copies this value into a replacing entry, so an overwritten
		/// ailment keeps its visible effect.
		/// </summary>
		public int EffectID;
		
		//----------------------
		// ループ再生されているサウンド停止判断用
		//----------------------
		public AudioObject LoopSeStopObj = null;
	
		
		//----------------------
		// 情報取得
		//----------------------
		public int GetGeneral(int _number)
		{
			// Reads the row's integer General value by a 1-based index; an index outside 1..8
			// returns 0 instead of throwing. This reads the database columns, not the float
			// AbirityGeneral fields that the caller supplied.
			int ret = 0;
			switch(_number)
			{
			case 1:
				ret = this.PassiveAbirityData.General1; break;
			case 2:
				ret = this.PassiveAbirityData.General2; break;
			case 3:
				ret = this.PassiveAbirityData.General3; break;
			case 4:
				ret = this.PassiveAbirityData.General4; break;
			case 5:
				ret = this.PassiveAbirityData.General5; break;
			case 6:
				ret = this.PassiveAbirityData.General6; break;
			case 7:
				ret = this.PassiveAbirityData.General7; break;
			case 8:
				ret = this.PassiveAbirityData.General8; break;
			}
			return ret;
		}
		
		/// <summary>
		/// Upper bound for the 1-based loops over GetGeneral. Loops that start at 2 or 3 treat the
		/// lower slots as parameters and the remaining slots as a list of ailment kinds, elements
		/// or races to match.
		/// </summary>
		public int GeneralCount
		{
			get {return 8;}
		}
		
		//----------------------
		// ジェネラル（パターン）
		//----------------------
		public int GetPattern
		{
			// Same value as PassiveAbirityData.Pattern; the code uses both forms for the same
			// test.
			get {return this.PassiveAbirityData.Pattern;}
		}
	}

	// ステートホルダー設定メソッド
	//----------------------
	// ステートホルダーを設定する
	//----------------------
	public void SetHolder(IActor _holder)
	{
		// Must be set before any add, update or query that touches the holder actor, because those
		// paths read StateHolder without checking it first.
		this.StateHolder = _holder;
	}

	/// <summary>
	/// Same 1-based lookup as CharAbirityData.GetGeneral, but on a bare row, for use before any
	/// entry has been built around it.
	/// </summary>
	int GetDbGeneral(StatusAilmentDB.Data _data, int _general)
	{
		switch(_general)
		{
		case 1: return _data.General1;
		case 2: return _data.General2;
		case 3: return _data.General3;
		case 4: return _data.General4;
		case 5: return _data.General5;
		case 6: return _data.General6;
		case 7: return _data.General7;
		case 8: return _data.General8;
		}
		return 0;
	}

	//----------------------
	// 状態異常耐性重複チェック
	//----------------------
	private bool EndResistCheck(ActorCharPassiveAbirity.CharAbirityData _checkData, int _addSkillID)
	{
		bool ret = false;
		// True only for a stopped entry of the same skill whose Pattern is 29. Because POISON and
		// the ADNORMALITY category share that number, the test matches any stopped ailment of that
		// skill that is still waiting out its EndResistTime.
		if ((!(_checkData.IsPaActiveFlag)) && (_checkData.PassiveAbirityData.skill_id == _addSkillID) && (_checkData.PassiveAbirityData.Pattern == (int)PassiveAbirityAbnormalityPattern.POISON))
		{
			ret = true;
		}
		return ret;
	}

	//----------------------
	// 状態異常耐性の効果量算出
	// return 耐性の効果量
	//----------------------
	public float ResistAbnormalStateCalc(
		string _abirityName
		, ActorCharStatus _status
		, ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern _invalid = ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.NONE
		)
	{
		// Returns a resistance amount for the named ailment, where 100 means fully blocked. A null
		// or empty name, an unknown row, or a row outside the ADNORMALITY category gives 0.
		// Otherwise four checks can return 100 early before the partial amounts are summed.
		float ret = 0;
		if (string.IsNullOrEmpty(_abirityName))
		{
			return ret;
		}

		StatusAilmentDB.Data data = SingletonMonoBehaviourFast<DataSocket>.Instance.GetStatusAilmentSkillData(_abirityName);
		if (null == data)
		{
			return ret;
		}
		if (data.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
		{
			return ret;
		}

		// A temporary entry is built only so that IsUpdatablePassiveByAdnormality can read this
		// row's General1; it never enters the list.
		ActorCharPassiveAbirity.CharAbirityData status = new ActorCharPassiveAbirity.CharAbirityData();
		status.PassiveAbirityData = data;
		// If a held entry already forms an updatable pair with this ailment, the result is 100,
		// which matches AddPassiveAbility dropping such an ailment without adding it.
		if (this.IsUpdatablePassiveByAdnormality(status))
		{
			// 更新可能
			ret = 100;
			return ret;
		}

		// A stopped copy of the same skill that is still in its resist window also gives 100. This
		// is the rule that keeps an ailment from landing again right after it ends.
		for (int i=0; i<this.PassiveAbirityList.Count; ++i)
		{
			if (this.EndResistCheck(this.PassiveAbirityList[i], data.skill_id))
			{
				return 100f;
			}
		}

		// 無効化する
		int targetGeneral = this.GetDbGeneral(data, 1);
		// _invalid lets the caller name one ailment kind the target is immune to. Its default,
		// NONE (0), only matches rows whose General1 is 0.
		if (targetGeneral == (int)_invalid)
		{
			return 100;
		}

		// DEBUFFER entries list resisted ailment kinds in General2..8 and the amount in General1
		// as thousandths. For example, General1 = 25000 with General3 = 29 adds 25 against poison.
		// Each matching slot adds once, so a kind listed twice counts twice.
		for (int i=0; i<this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData elem = this.PassiveAbirityList[i];
			if (elem.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.DEBUFFER)
			{
				continue;
			}
			// Called so that an entry whose time is up gets its effect, sound and icons closed;
			// its return value is not consulted before the entry's slots are read.
			this.PassiveAbirityLifeTimeJadge(elem);
			for (int j=2; j<=elem.GeneralCount; ++j)
			{
				if (elem.GetGeneral(j) == targetGeneral)
				{
					ret += elem.GetGeneral(1)/1000f;
				}
			}
		}

		// The actor's own resistance for this kind, from ActorCharStatus.GetResistState, is added
		// last. A result of 100 or more is as strong as the early returns.
		ret += _status.GetResistState((ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern)targetGeneral);

		return ret;
	}
	
	//----------------------
	// 常駐スキルアップデート
	//----------------------
	public void PassiveUpdate()
	{
		// Walks backwards because ReleasePassiveAbilityUpdate may remove the current index, and
		// going forward would skip the entry after it. The list can also change inside the loop,
		// since MajicDeathAbirity ends entries through EndPassiveAbility, which reruns this
		// method.
		for (int i = PassiveAbirityList.Count-1; i >= 0; i--)
		{
			// PassiveAbirityLifeTimeJadge returns false only for a running entry, so the four
			// effect handlers see live entries only. Each handler returns at once unless the entry
			// is its own ailment kind.
			if (!PassiveAbirityLifeTimeJadge(PassiveAbirityList[i]))
			{
                this.HPControlAbirity(this.PassiveAbirityList[i]);
                this.MajicDeathAbirity(this.PassiveAbirityList[i]);
				this.HasteAbirity(this.PassiveAbirityList[i]);
				this.CharSwoonAbirity(this.PassiveAbirityList[i]);
			}
			// Runs for every index, live or not; the index is checked against Count there before
			// use.
			ReleasePassiveAbilityUpdate(i);
		}	
	}
	
	//----------------------
	// パッシブスキルを付加する
	//----------------------
	public void AddPassiveAbility(
		  string _abirityName
		, float _endTime
		, string _effectName
		, int _targetView
		, int _parentNum
		, Vector3 _offset
		, float _scale
		, string _effectHitName
		, int _parentHitNum
		, Vector3 _hitOffset
		, float _hitScale
		, string _seName
		, float _gene1
		, float _gene2
		, float _gene3
		, float _gene4
		, float _gene5
		, float _gene6
		, float _gene7
		, float _gene8)
	{
		// Resolves the ability by name and the target by Photon view ID, then forwards to the
		// row-based overload. An empty name or an unknown row adds nothing.
		if (string.IsNullOrEmpty(_abirityName))
		{
			return;
		}

		StatusAilmentDB.Data data = SingletonMonoBehaviourFast<DataSocket>.Instance.GetStatusAilmentSkillData(_abirityName);
		if (null == data)
		{
			return;
		}
		
		// Players are searched first. Only when no player has this view ID is an enemy tried, and
		// if neither is found nothing is added.
		ActorPlayer player = ActorManager.FindPlayerFromPhotonID(_targetView);
		if (null != player)
		{
			// Players must pass both CheckDeath and IsAlive; enemies are only checked for IsAlive.
			if (player.CheckDeath() || !player.IsAlive)
			{
				return;
			}
			this.AddPassiveAbility(data, _endTime, _effectName, player, _parentNum, _offset, _scale, _seName,  _gene1, _gene2, _gene3, _gene4, _gene5, _gene6, _gene7, _gene8);
		}
		else
		{
			ActorEnemy enemy = ActorManager.FindEnemyFromPhotonID(_targetView);
			if (null != enemy)
			{
				if (!enemy.IsAlive)
				{
					return;
				}
				this.AddPassiveAbility(data, _endTime, _effectName, enemy, _parentNum, _offset, _scale, _seName,  _gene1, _gene2, _gene3, _gene4, _gene5, _gene6, _gene7, _gene8);
			}
		}
	}
	
	//----------------------
	// パッシブスキルを終了する
	//----------------------
	public void EndPassiveAbility(int _abirityID)
	{
		// Ends the last entry in the list whose skill ID matches: it stops the effect and sound,
		// marks the entry stopped, clears icons, reverts haste and swoon, then reruns
		// PassiveUpdate. The entry is not removed here; it stays until ReleasePassiveAbilityUpdate
		// counts its EndResistTime down to zero.
		for (int i = PassiveAbirityList.Count-1; i >= 0; i--)
		{
			if (PassiveAbirityList[i].PassiveAbirityData.skill_id == _abirityID)
			{
				this.StopEffect(this.PassiveAbirityList[i].EffectID);
				// The flag is cleared before HasteAbirity and CharSwoonAbirity run below, so both
				// take their revert branch for this entry.
				PassiveAbirityList[i].IsPaActiveFlag = false;
				
				if (null != this.PassiveAbirityList[i].LoopSeStopObj)
	            {   // ループ再生されているサウンド停止
	                this.PassiveAbirityList[i].LoopSeStopObj.Stop();
	            }
				
				// Here icons are released for any player holder, while PassiveAbirityLifeTimeJadge
				// releases them only for a local, non-ally player.
				if (null != this.StateHolder.GetActorPlayer)
				{
	                InGameHUD.ReleaseAilmentIcon(this.StateHolder.GetActorPlayer.CharIconID, 
	                                             PassiveAbirityList[i].PassiveAbirityData.status_icon, 
	                                             PassiveAbirityList[i].PassiveAbirityData.statusailment_type);
				
					InGameHUD.UpdateElementAttackIcon();
				}

				if (null != this.StateHolder.GetActorEnemy)
				{
					// Only BOSS and SMALL_BOSS units whose EnemyType is Normal show ailments on
					// the boss status display, which matches where AddPassiveAbility sets them.
					switch (this.StateHolder.GetActorEnemy.UnitBase)
					{
					case ActorEnemyBase.UnitBaseType.BOSS:
					case ActorEnemyBase.UnitBaseType.SMALL_BOSS:
						if (this.StateHolder.GetActorEnemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Normal)
						{
							InGameHUD.BossStatusReleaseAilmentIcon(PassiveAbirityList[i].PassiveAbirityData.status_icon, PassiveAbirityList[i].PassiveAbirityData.statusailment_type);
						}
						break;
					}
    	        }
				
				this.HasteAbirity(this.PassiveAbirityList[i]);
				this.CharSwoonAbirity(this.PassiveAbirityList[i]);

				// PassiveUpdate walks the whole list, so this call also runs the effect handlers
				// and the release countdown of every other entry.
				this.PassiveUpdate();
				// Stops after one match. Beyond that, the nested PassiveUpdate may have removed
				// entries and left i out of date.
				break;
			}
		}
	}
	
	//----------------------
	// 順番が若いパッシブアビリティから解除する
	//----------------------
	public void ReleasePassiveAbilityUpdate(int _num)
	{
		// Removes a stopped entry once its EndResistTime, lowered by Time.deltaTime on each call,
		// reaches zero or below. For example, 0.5 s at 60 calls a second lasts about 30 calls, and
		// an entry that stopped with 0 goes on the first call. Null slots are removed at once, and
		// an index at or past Count is ignored.
		if ((null != this.PassiveAbirityList) && (this.PassiveAbirityList.Count > _num))
		{
			// スキルの終了判定
			if (null != this.PassiveAbirityList[_num])
			{
				if (!this.PassiveAbirityList[_num].IsPaActiveFlag)
				{
					// スキル停止中
					this.PassiveAbirityList[_num].EndResistTime -= Time.deltaTime;
					
					if (this.PassiveAbirityList[_num].EndResistTime <= 0)
					{
						this.PassiveAbirityList.RemoveAt(_num);
					}
				}
			}
			else
			{
				// 空間削除
				this.PassiveAbirityList.RemoveAt(_num);
			}
		}
	}


	// 属性攻撃と状態異常攻撃の付与を同時に消す
	private void RemoveElementAndAdnormalityAttack(CharAbirityData _addPassive)
	{
		// Acts only for an ADNORMALITY entry whose General1 is ATTRIBUTE_ATTACK (5) or
		// ADNORMALITY_ATTACK (6). It then ends every TYPE entry whose General2 is not 1.
		if (null == _addPassive)
		{
			return;
		}

		if (_addPassive.GetPattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.ADNORMALITY)
		{
			return;
		}

		if ((_addPassive.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ADNORMALITY_ATTACK)
		&& (_addPassive.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRIBUTE_ATTACK)
		)
		{
			return;
		}

		// Walks backwards because the nested PassiveUpdate inside EndPassiveAbility can remove
		// stopped entries from the list.
		for (int i = this.PassiveAbirityList.Count-1; i >= 0; --i)
		{
			ActorCharPassiveAbirity.CharAbirityData status = this.PassiveAbirityList[i];
			if (status.GetPattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.TYPE)
			{
				continue;
			}
			// General2 == 1 marks a TYPE entry that TypeAbirity counts on the defending side;
			// those entries are kept.
			if (status.GetGeneral(2) == 1)
			{
				continue;
			}

			this.EndPassiveAbility(status.PassiveAbirityData.skill_id);
		}
	}


	//----------------------
	// パッシブアビリティ追加処理
	//----------------------
	public void AddPassiveAbility(
		 StatusAilmentDB.Data _data
		, float _endTime
		, string _effectName
		, IActor _target
		, int _parentNum
		, Vector3 _offset
		, float _scale
		, string _seName
		, float _gene1
		, float _gene2
		, float _gene3
		, float _gene4
		, float _gene5
		, float _gene6
		, float _gene7
		, float _gene8
		)
	{
		// 書き込みデータ作成
		ActorCharPassiveAbirity.CharAbirityData addData = new ActorCharPassiveAbirity.CharAbirityData();
		// The entry is built first but joins the list only after the ailment setup and the
		// stacking checks below. An early return discards it before any sound, icon or effect is
		// created.
		addData.PassiveAbirityData = _data;
		//----------------------
		// 継続時間を算出
		//----------------------
		if (_endTime <= 0)
		{
			// An _endTime of 0 or less stores 0, which PassiveAbirityLifeTimeJadge treats as no
			// time limit. Otherwise the absolute end is Time.time plus the duration; for example,
			// 12.0 + 5 gives 17.0.
			addData.AbirityEndTime = 0;
		}
		else
		{
			addData.AbirityEndTime = Time.time + _endTime;
		}
		
		addData.AbirityGeneral1 = _gene1;
		addData.AbirityGeneral2 = _gene2;
		addData.AbirityGeneral3 = _gene3;
		addData.AbirityGeneral4 = _gene4;
		addData.AbirityGeneral5 = _gene5;
		addData.AbirityGeneral6 = _gene6;
		addData.AbirityGeneral7 = _gene7;
		addData.AbirityGeneral8 = _gene8;

        //----------------------
        // 状態異常
        //---------------------- 
        addData.IsPaActiveFlag = true;
		// EndResistTime starts at 0, so a non-ailment entry is removed on the first release step
		// after it stops. Ailments instead take the row's General2 as thousandths of a second; for
		// example, 3000 gives a 3 s window.
		addData.EndResistTime = 0f;
		addData.AdditionalKeepSkillEffectLabel = _effectName;
		if (addData.GetPattern == (int)PassiveAbirityCategory.ADNORMALITY)
		{
			// 耐性の効果時間
			addData.EndResistTime = _data.General2/1000f;

			// An ailment that the update table ties to a held entry is dropped outright. No new
			// entry is made, and this path does not change the held entry's time.
			if (this.IsUpdatablePassiveByAdnormality(addData))
			{
				return;
			}

			// General1 of the row selects the ailment kind, and only two groups need extra setup
			// before stacking.
			ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern genel1 = (ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern)(addData.GetGeneral(1));
			switch (genel1) {
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ADNORMALITY_ATTACK:
                {
					// ADNORMALITY_ATTACK carries the ailment it inflicts: AbirityGeneral2 is that
					// ailment's skill ID and AbirityGeneral3 an AdditionalEffectDB ID. A missing
					// ailment row cancels the whole add.
					StatusAilmentDB.Data summonAilment = SingletonMonoBehaviourFast<DataSocket>.Instance.GetStatusAilmentSkillData((int)addData.AbirityGeneral2);
					if (null == summonAilment)
                    {   // nullなら処理しない
                        return;
                    }
                    addData.AdditionalSkillLabel = summonAilment.skill_label;
					addData.AdditionalData = SingletonMonoBehaviourFast<DataSocket>.Instance.GetAdditionalEffectData((int)addData.AbirityGeneral3);
                }
				break;
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.HATE_CONTROL:
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRACT_ATTENTION:
                // ヘイトを全て弄る
                PlayerController playerctrl = null;
                // HATE_CONTROL and ATTRACT_ATTENTION require a target with a player and a player
                // controller; otherwise the whole add is cancelled.
                if (!_target.GetActorPlayer || !_target.GetActorPlayer.PlayerCtrler)
                {   // プレイヤー持ってなかったら終了
                    return;
                }
                playerctrl = _target.GetActorPlayer.PlayerCtrler;
                // Hate is rewritten only on the client that owns this player's view.
                // ATTRACT_ATTENTION puts the player at StaticHighest on every live enemy with an
                // AI controller, and HATE_CONTROL puts it at StaticLowest.
                if (playerctrl.photonView.isMine)
                {   // 自分のヘイト管理の時のみ
                    bool targetting = (genel1 == ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRACT_ATTENTION);
                    foreach (ActorEnemy enemy in ActorManager.Enemies.Values)
                    {
		                if (!enemy.IsAlive) {continue;}
                        if (enemy.aIController)
                        {
                            if (targetting) {
                                enemy.aIController.SetHatePriority(playerctrl, EnemyHateList.SpecificTypes.StaticHighest);
                            } else {        // (!targetting)
                                enemy.aIController.SetHatePriority(playerctrl, EnemyHateList.SpecificTypes.StaticLowest);
                            }
                        }
                    }
                }
				break;
			default:
				break;
			}
		}
		
		//----------------------
		// アビリティ積み上げ処理
		//----------------------
		if (addData.GetPattern == (int)PassiveAbirityCategory.ADNORMALITY)
		{
			// アビリティ積み上げ処理
			bool ret = this.PassiveAbirityByAdnormality(addData);
			// PassiveAbirityByAdnormality returns false when the new ailment was cancelled by a
			// negation or already placed into an existing slot. In both cases appending it again
			// would duplicate it.
			if (!ret)
			{
				return;
			}
		}
		else if (addData.GetPattern == (int)PassiveAbirityCategory.TYPE)
		{
			// A TYPE entry is added only while the list holds an ATTRIBUTE_ATTACK ailment; without
			// one it is dropped.
			bool find = false;
			for (int i=0; i<this.PassiveAbirityList.Count; ++i)
			{
				if (this.PassiveAbirityList[i].GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
				{
					continue;
				}
				if (this.PassiveAbirityList[i].GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRIBUTE_ATTACK)
				{
					continue;
				}

				find = true;
				break;
			}

			if (!find)
			{
				return;
			}
		}
		//----------------------
		// サウンドをセット
		//----------------------
		if (!string.IsNullOrEmpty(_seName))
		{
			// The loop sound starts only after the stacking checks, once addData is stored.
			addData.LoopSeStopObj = AudioController.Play(_seName, 1.0f, 0.0f, 0.0f);
		}
		//----------------------
		// リストに登録
		//----------------------
		this.PassiveAbirityList.Add(addData);
		
		// Log lines and ailment icons go only to the local, non-ally player, and only for
		// ADNORMALITY or TYPE entries. The log line is skipped while the player's GameObject is
		// inactive, but the icon is still set.
		if ((null != this.StateHolder.GetActorPlayer) && (this.StateHolder.GetActorPlayer.PView.isMine) && !this.StateHolder.GetActorPlayer.ThisAlly)
		{
			if ((addData.GetPattern == (int)PassiveAbirityCategory.ADNORMALITY) || (addData.GetPattern == (int)PassiveAbirityCategory.TYPE))
			{
				if (this.StateHolder.GetActorPlayer.gameObject.activeSelf)
				{
					this.PassiveLogEntry(addData);
				}
            	InGameHUD.SetAilmentIcon(this.StateHolder.GetActorPlayer.CharIconID, 
                                     addData.PassiveAbirityData.status_icon, 
                                     addData.PassiveAbirityData.statusailment_type);
			}
		}

		// Same boss filter as EndPassiveAbility, so set and release calls reach the boss display
		// in pairs.
		if (null != this.StateHolder.GetActorEnemy)
		{
			switch (this.StateHolder.GetActorEnemy.UnitBase)
			{
			case ActorEnemyBase.UnitBaseType.BOSS:	
			case ActorEnemyBase.UnitBaseType.SMALL_BOSS:
				if (this.StateHolder.GetActorEnemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Normal)
				{
					InGameHUD.BossStatusSetStateAilment(addData.PassiveAbirityData.status_icon, addData.PassiveAbirityData.statusailment_type);
				}
				break;
			}
        }

		//----------------------
		// エフェクト生成
		//----------------------
		if ((!string.IsNullOrEmpty(_effectName)) && (_scale > 0))
		{
			ActorPlayer actorPlayer = _target.GetActorPlayer;
			ActorEnemy  actorEnemy  = _target.GetActorEnemy;
			// The effect name is turned into an ID once and used for either spawn call.
			int lavelNumber = ActorEffectManager.GetEffectIDisName(_effectName);
			
			if (null != actorPlayer)
			{
				// The player call passes one more argument, -1, that the enemy call below does
				// not.
				addData.EffectID = ActorEffectManager.SpawnEffect(_offset, Quaternion.Euler(Vector3.zero), _scale, lavelNumber, 1.0f, actorPlayer, _parentNum, true, -1);
			}
			else if (null != actorEnemy)
			{
				addData.EffectID = ActorEffectManager.SpawnEffect(_offset, Quaternion.Euler(Vector3.zero), _scale, lavelNumber, 1.0f, actorEnemy, _parentNum, true);
			}
		}
		else
		{
			addData.EffectID = -1;
		}
		
	}

	//----------------------
	// 状態異常による更新処理の判定
	//----------------------
	public bool IsUpdatablePassiveByAdnormality(ActorCharPassiveAbirity.CharAbirityData _addPassive)
	{
		// True when any held entry's General1 forms an updatable pair with the new ailment's
		// General1 in the DataSocket table. An entry is skipped only when it is both stopped and
		// outside the ADNORMALITY category, so stopped ailments are still compared.
		if (null == _addPassive)
		{
			return false;
		}

		if (_addPassive.GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
		{
			return false;
		}

		for (int i=0; i<this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData status = this.PassiveAbirityList[i];
			if ((status.IsPaActiveFlag == false) && (status.GetPattern != (int)PassiveAbirityCategory.ADNORMALITY))
			{
				continue;
			}

			if (SingletonMonoBehaviourFast<DataSocket>.Instance.IsUpdatableData(_addPassive.GetGeneral(1), status.GetGeneral(1)))
			{
				return true;
			}
		}
		return false;
	}

	//--------------------
	// 新しい状態異常によるパッシブ上書き
	//--------------------
	public bool PassiveAbirityByAdnormality(ActorCharPassiveAbirity.CharAbirityData _addPassive)
	{
        // 状態異常打ち消し処理
        bool isNegation = false;
        // The new ailment goes through two passes in order. First, negation: if held ailments
        // cancel it, they are ended, TYPE attacks tied to it are cleared, and false is returned,
        // so the held and the new ailment both disappear. Second, overwrite, below.
        List<int> negationSkillList = new List<int>();
        for (int i = 0; i < PassiveAbirityList.Count; i++)
        {
            // 29 is the ADNORMALITY category number. The skip applies only to entries that are
            // both stopped and outside that category.
            if ((PassiveAbirityList[i].IsPaActiveFlag == false) && (PassiveAbirityList[i].GetPattern != 29))                        { continue; }
            if (SingletonMonoBehaviourFast<DataSocket>.Instance.IsNegationData(_addPassive.GetGeneral(1), PassiveAbirityList[i].GetGeneral(1)))
            {
                Debug.Log("<color=yellow>" + i + ": 打ち消し：" + PassiveAbirityList[i].PassiveAbirityData.skill_id + " </color>");
                // スキルリストから打ち消したスキルを削除する
                // こちらはforの中でRemove出来ないので直接削除はしない
                negationSkillList.Add(PassiveAbirityList[i].PassiveAbirityData.skill_id);
                isNegation = true;
            }
        }
        if (isNegation)
        {
            // Each ID ends only the last entry with that ID, because EndPassiveAbility stops after
            // one match.
            foreach(int skillid in negationSkillList)
            {
                EndPassiveAbility(skillid);
            }

			this.RemoveElementAndAdnormalityAttack(_addPassive);

            negationSkillList = null;
            return false;
        }
        negationSkillList = null;

        // 上書きスキル取得
		List<int> overwriteSkillList = new List<int>();
		// overwriteCnt counts every held ailment the new one overwrites, including stopped ones,
		// since this pass does not check IsPaActiveFlag. settingCnt becomes 1 once any of them is
		// replaced in place.
		int settingCnt = 0; // 該当する状態異常緒数
        int overwriteCnt = 0;   // 上書き対象数

		for (int i = 0; i < PassiveAbirityList.Count; i++)
		{
			if (PassiveAbirityList[i].GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}

			if (SingletonMonoBehaviourFast<DataSocket>.Instance.IsOverwriteData(_addPassive.GetGeneral(1), PassiveAbirityList[i].GetGeneral(1)))
			{
                overwriteCnt++;
				overwriteSkillList.Add(PassiveAbirityList[i].PassiveAbirityData.skill_id);

				// 要素が異なる場合もスルーするように変更
				if ((PassiveAbirityList[i].PassiveAbirityData.skill_label == _addPassive.PassiveAbirityData.skill_label)
				   && (PassiveAbirityList[i].PassiveAbirityData.General1 != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ADNORMALITY_ATTACK)
				   && (PassiveAbirityList[i].PassiveAbirityData.General1 != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRIBUTE_ATTACK)
				   && (PassiveAbirityList[i].AdditionalKeepSkillEffectLabel == _addPassive.AdditionalKeepSkillEffectLabel))
				{

					//----------------------
					// エフェクトが再利用できるかをチェック
					//----------------------
					int tempEffectID = PassiveAbirityList[i].EffectID;
					AudioObject oldBGM = PassiveAbirityList[i].LoopSeStopObj;
					// Replacing in place drops the held entry's end time and parameters; the new
					// entry's values apply from here.
					PassiveAbirityList[i] = _addPassive;
					PassiveAbirityList[i].EffectID = tempEffectID;
					PassiveAbirityList[i].LoopSeStopObj = oldBGM;
					settingCnt = 1;
				}
			}
		}

        // Overwritten entries that were not replaced in place are ended, searching from the end,
        // until overwriteCnt falls to settingCnt. For example, three overwritten with one replaced
        // ends two.
        if (overwriteCnt > settingCnt)
        {
            // エフェクト引継ぎが出来なかった項目削除
			for (int i = this.PassiveAbirityList.Count-1; i >= 0; --i)
			{
				foreach (int skillid in overwriteSkillList)
				{
					if (skillid == this.PassiveAbirityList[i].PassiveAbirityData.skill_id)
					{   // 引き継ぎ項目無いため削除
                        this.EndPassiveAbility(this.PassiveAbirityList[i].PassiveAbirityData.skill_id);
                        overwriteCnt--;
						
                        if (overwriteCnt == settingCnt) {break;}
					}
				}
                if (overwriteCnt == settingCnt) {break;}
			}
        }

        overwriteSkillList = null;

		// Runs on this path too, so a new attack-granting ailment clears TYPE attacks whether or
		// not it ends up appended.
		this.RemoveElementAndAdnormalityAttack(_addPassive);

        // After trimming, overwriteCnt equals settingCnt, so a value of 1 means the new ailment
        // already sits in a slot and must not be appended. A value of 0 means no overwrite
        // relation was found and the caller appends it.
        if (overwriteCnt >= 1)
        {   // 既に状態異常付与されている
            return false;
        }
        return true;
	}
	
	//----------------------
	// 耐性判定
	//----------------------
	public bool PassiveAbirityByAdnormalityCheck(string _label)
	{
		// True when any held entry, live or stopped, negates the named ailment according to the
		// DataSocket negation table. The label must resolve to a StatusAilmentDB row, because
		// checkData is read without a null test.
		bool ret = false;
		StatusAilmentDB.Data checkData = SingletonMonoBehaviourFast<DataSocket>.Instance.GetStatusAilmentSkillData(_label);
		for (int i = 0; i < PassiveAbirityList.Count; i++)
		{
			if (SingletonMonoBehaviourFast<DataSocket>.Instance.IsNegationData(checkData.General1, PassiveAbirityList[i].GetGeneral(1)))
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	//----------------------
	// エフェクトを停止する
	//----------------------
	public void StopEffect(int _effectID)
	{
		// -1 is the no-effect marker set by AddPassiveAbility.
		if (_effectID != -1)
		{
			ActorEffectManager.DestroyEffect(_effectID);
		}
	}
	
	
	//----------------------
	// アビリティ時間を計算して、切れている場合終了する
	// false: 更新
	// true:  終了
	//----------------------
	public bool PassiveAbirityLifeTimeJadge(ActorCharPassiveAbirity.CharAbirityData _data, bool _delFlag = false)
	{
		// Returns false while the entry runs and true once it is gone or has just ended. Null and
		// already stopped entries return true with no side effects, so the teardown below runs
		// once per entry. An entry with AbirityEndTime 0 never expires unless _delFlag forces it.
		bool ret = false;
	
		// データが無い時
		if (_data == null)
		{
			return true;
		}
		
		// 非永続スキルの場合
		if (!_data.IsPaActiveFlag)
		{
			return true;
		}
		
		// 時間が決められていない場合
		if ((_data.AbirityEndTime <= 0) && !_delFlag)
		{
			return ret;
		}
	
		// Expiry needs Time.time to be strictly greater than the end time. Time.time does not
		// change within a frame, so an end time set to Time.time takes effect on a check in a
		// later frame.
		if ((Time.time > _data.AbirityEndTime) || _delFlag)
		{
			// 注意引き付け時のパッシブアビリティ解除
			// すべてのターゲットパッシブスキルを解除する
            bool targetting = ((_data.GetGeneral(1) == (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.HATE_CONTROL) ||
                               (_data.GetGeneral(1) == (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRACT_ATTENTION));
            // Ending either hate ailment sets this player back to Normal priority on every live
            // enemy that has it in its hate list. As when it was set, this happens only on the
            // owning client.
            if (targetting)
            {
                PlayerController playerctrl = null;
                if (StateHolder != null && StateHolder.GetActorPlayer != null)
                {
                    playerctrl = this.StateHolder.GetActorPlayer.PlayerCtrler;
                }
                if (playerctrl && playerctrl.photonView.isMine)
                {
                    foreach (ActorEnemy enemy in ActorManager.Enemies.Values)
                    {
		                if (!enemy.IsAlive) {continue;}
                        if ((enemy.aIController) && (enemy.aIController.HasHate(playerctrl)))
                        {
                            enemy.aIController.SetHatePriority(playerctrl, EnemyHateList.SpecificTypes.Normal);
                        }
                    }
                }
            }
			// エフェクトの消去
			StopEffect(_data.EffectID);
			// Cleared before HasteAbirity and CharSwoonAbirity so they revert animation speed and
			// swoon state rather than reapplying them.
			_data.IsPaActiveFlag = false;
			
			if (null != _data.LoopSeStopObj)
            {   // ループ再生されているサウンド停止
                _data.LoopSeStopObj.Stop();
            }

            ret = true;
			
			if (null != _data.LoopSeStopObj)
            {   // ループ再生されているサウンド停止
                _data.LoopSeStopObj.Stop();
            }
			
			HasteAbirity(_data);
			CharSwoonAbirity(_data);
			
			// TypeStatusAbirityRelease calls back into this method with _delFlag for TYPE entries.
			// Those are not ADNORMALITY entries, so the recursion goes only one level deep.
			this.TypeStatusAbirityRelease(_data);
		
			if ((null != this.StateHolder.GetActorPlayer) 
			&& (this.StateHolder.GetActorPlayer.PohotonViewIsMine()) 
			&& !this.StateHolder.GetActorPlayer.ThisAlly)
			{
                    InGameHUD.ReleaseAilmentIcon(this.StateHolder.GetActorPlayer.CharIconID, 
                                                 _data.PassiveAbirityData.status_icon, 
                                                 _data.PassiveAbirityData.statusailment_type);
				
    			    InGameHUD.UpdateElementAttackIcon();
			}	
			if (null != this.StateHolder.GetActorEnemy)
			{
				switch (this.StateHolder.GetActorEnemy.UnitBase)
				{
				case ActorEnemyBase.UnitBaseType.BOSS:	
				case ActorEnemyBase.UnitBaseType.SMALL_BOSS:
					if (this.StateHolder.GetActorEnemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Normal)
					{
						InGameHUD.BossStatusReleaseAilmentIcon(_data.PassiveAbirityData.status_icon, _data.PassiveAbirityData.statusailment_type);
					}
					break;
				}
			}
		}
	
		return ret;
	}
	
	//-----------------
	// パッシブスキルのログ出力
	//-----------------
	public void PassiveLogEntry(ActorCharPassiveAbirity.CharAbirityData _data)
	{
		// Needs a player holder with a controller. TYPE entries log the granted element from
		// General1, and ADNORMALITY entries log by kind; ADNORMALITY_ATTACK logs the inflicted
		// ailment ID from AbirityGeneral2. Kinds without a case, such as COVER or
		// ATTRIBUTE_ATTACK, log nothing.
		int viewID = this.StateHolder.GetActorPlayer.PlayerCtrler.PView.viewID;

		if (_data.GetPattern == (int)PassiveAbirityCategory.TYPE)
		{
			// 属性攻撃ログ
			InGameHUD.LogEntryByAttributeAttack(viewID, (UserType)_data.GetGeneral(1));
			return;
		}

		if (_data.GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
		{
			return;
		}

		ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern general1 = (ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern)_data.GetGeneral(1);
		switch (general1)
		{
    	case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ADNORMALITY_ATTACK:
			InGameHUD.LogEntryByAdnormalityAttack(viewID, (int)_data.AbirityGeneral2);
	       	break;
    	case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.HASTE:
			InGameHUD.LogEntry(LOG_STYLE.HASTE, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SUPER_ARMOR:
	       	InGameHUD.LogEntry(LOG_STYLE.SUPER_ARMOR, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.REGENERATE:
	       	InGameHUD.LogEntry(LOG_STYLE.REGENERATE, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.THIRD_EYE:
	       	InGameHUD.LogEntry(LOG_STYLE.THIRD_EYE, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.MP_REDUCTION:
	       	InGameHUD.LogEntry(LOG_STYLE.MP_REDUCTION, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.NON_SPEL_MAGIC:
	       	InGameHUD.LogEntry(LOG_STYLE.NON_SPEL_MAGIC, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.HATE_CONTROL:
	       	InGameHUD.LogEntry(LOG_STYLE.HATE_CONTROL, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRACT_ATTENTION:
	       	InGameHUD.LogEntry(LOG_STYLE.ATTRACT_ATTENTION, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.MAJIC_REFREC:
	       	InGameHUD.LogEntry(LOG_STYLE.MAJIC_REFREC, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.DAMAGE_AVOID:
	       	InGameHUD.LogEntry(LOG_STYLE.DAMAGE_AVOID, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ADNORMALITY_AVOID:
	       	InGameHUD.LogEntry(LOG_STYLE.ADNORMALITY_AVOID, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.DEATH_ENDURE:
	       	InGameHUD.LogEntry(LOG_STYLE.DEATH_ENDURE, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_ATK_UP:
	       	InGameHUD.LogEntry(LOG_STYLE.STATE_ATK_UP, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_DEF_UP:
	       	InGameHUD.LogEntry(LOG_STYLE.STATE_DEF_UP, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MATK_UP:
	       	InGameHUD.LogEntry(LOG_STYLE.STATE_MATK_UP, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MDEF_UP:
	       	InGameHUD.LogEntry(LOG_STYLE.STATE_MDEF_UP, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_ALL_UP:
	       	InGameHUD.LogEntry(LOG_STYLE.ALL_STATUIS_UP, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SLOW:
	       	InGameHUD.LogEntry(LOG_STYLE.SLOW, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STOP:
	       	InGameHUD.LogEntry(LOG_STYLE.STOP, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SWOON:
	       	InGameHUD.LogEntry(LOG_STYLE.SWOON, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.POISON:
	       	InGameHUD.LogEntry(LOG_STYLE.POISON, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.CANT_ATTACK:
	       	InGameHUD.LogEntry(LOG_STYLE.CANT_ATTACK, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.CANT_DEFFECE:
	       	InGameHUD.LogEntry(LOG_STYLE.CANT_DEFFECE, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.CANT_PT_CHANGE:
	       	InGameHUD.LogEntry(LOG_STYLE.CANT_PT_CHANGE, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.MAJIC_DEATH:
	       	InGameHUD.LogEntry(LOG_STYLE.MAJIC_DEATH, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.BLIND:
	       	InGameHUD.LogEntry(LOG_STYLE.BLIND, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_ATK_DOWN:
	       	InGameHUD.LogEntry(LOG_STYLE.STATE_ATK_DOWN, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_DEF_DOWN:
	       	InGameHUD.LogEntry(LOG_STYLE.STATE_DEF_DOWN, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MATK_DOWN:
	       	InGameHUD.LogEntry(LOG_STYLE.STATE_MATK_DOWN, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MDEF_DOWN:
	       	InGameHUD.LogEntry(LOG_STYLE.STATE_MDEF_DOWN, viewID, 0, true);
			break;
	    case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_ALL_DOWN:
	       	InGameHUD.LogEntry(LOG_STYLE.ALL_STATUS_DOWN, viewID, 0, true);
			break;
		}
	}

	
	//----------------------
	// パッシブスキルの再計算
	//----------------------
	public void ResetPassiveSkill(bool _sinpido = false)
	{
		// Sets the end time of each timed entry to Time.time and its resist window to 0, then runs
		// PassiveUpdate. With _sinpido, untimed entries with end time 0 get Time.time as well and
		// stop counting as permanent. Expiry waits for a later Time.time than the one set here.
		for (int i = 0; i < this.PassiveAbirityList.Count; i++)
		{
			if (_sinpido || (this.PassiveAbirityList[i].AbirityEndTime > 0))
			{
				this.PassiveAbirityList[i].AbirityEndTime = Time.time;
                this.PassiveAbirityList[i].EndResistTime = 0.0f;
			}
		}
		this.PassiveUpdate();
	}
	
	//----------------------
	// パッシブスキルの再計算
	//----------------------
	public void ResetPassiveSkill(PassiveAbirityAbnormalityPattern _pattern)
	{
		// Same as the other overload, but limited to timed ADNORMALITY entries whose row General1
		// equals _pattern. Untimed entries are never touched here.
		for (int i = 0; i < this.PassiveAbirityList.Count; i++)
		{
			if ((this.PassiveAbirityList[i].AbirityEndTime > 0) 
			&& (this.PassiveAbirityList[i].PassiveAbirityData.Pattern == (int)PassiveAbirityCategory.ADNORMALITY)
			&& ((int)_pattern == this.PassiveAbirityList[i].PassiveAbirityData.General1))
			{
				this.PassiveAbirityList[i].AbirityEndTime = Time.time;
                this.PassiveAbirityList[i].EndResistTime = 0.0f;
			}
		}
		this.PassiveUpdate();
	}


	//----------------------
	// 現在持っている常駐アビリティから変動ステータスを取得する
	//----------------------
	public ActorCharStatus StatusUpAbirity()
	{
		// Sums stat bonuses from live entries into a fresh status reset by ActorStateResetInit.
		// STATE_* categories add the row's General1 as thousandths; for example, 10000 under
		// STATE_ATK adds 10 to Str. Stat-changing ailments add or subtract the caller's
		// AbirityGeneral1 as it stands.
		ActorCharStatus ret = new ActorCharStatus();
		ret.ActorStateResetInit();

		for (int i = 0; i < this.PassiveAbirityList.Count; i++)
		{
			ActorCharPassiveAbirity.CharAbirityData curentAbirity = this.PassiveAbirityList[i];	
			// Also closes any entry whose time is up, as a side effect of the check.
			if (this.PassiveAbirityLifeTimeJadge(curentAbirity))
			{
				// アビリティ消滅
				continue;
			}
			
			// ここから-------常駐型---------
			float generalData = curentAbirity.PassiveAbirityData.General1/1000f;
			switch(curentAbirity.PassiveAbirityData.Pattern)
			{
				// HP
			case (int)PassiveAbirityCategory.STATE_HP:
				ret.ActorStates.MaxHp += generalData;
				break;
				// MP
			case (int)PassiveAbirityCategory.STATE_MP:
				ret.ActorStates.MaxMp += generalData;
				break;
				// STR
			case (int)PassiveAbirityCategory.STATE_ATK:
				ret.ActorStates.Str += generalData;
				break;
				// DEF
			case (int)PassiveAbirityCategory.STATE_DEF:
				ret.ActorStates.Def += generalData;
				break;
				// MSTR
			case (int)PassiveAbirityCategory.STATE_MATK:
				ret.ActorStates.MStr += generalData;
				break;
				// MDEF
			case (int)PassiveAbirityCategory.STATE_MDEF:
				ret.ActorStates.MDef += generalData;
				break;
				// ALL
			case (int)PassiveAbirityCategory.STATE_ALL:
				ret.ActorStates.Str += generalData;
				ret.ActorStates.Def += generalData;
				ret.ActorStates.MStr += generalData;
				ret.ActorStates.MDef += generalData;
				break;
			}

			// 状態異常によるステータス覆い隠し
			if (curentAbirity.PassiveAbirityData.Pattern == (int)PassiveAbirityCategory.ADNORMALITY)
			{
				// 数値が在る優先上書き系ステータス
				float generalAdData = curentAbirity.AbirityGeneral1;
				// The kind comes from the row's General1, but the amount comes from the entry's
				// AbirityGeneral1. BUFF_ESUNA and kinds with no case change no stat.
				switch((ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern)curentAbirity.PassiveAbirityData.General1)
				{
				case PassiveAbirityAbnormalityPattern.BUFF_ESUNA:
					break;
					// 攻撃力上昇
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_ATK_UP:
					ret.ActorStates.Str += generalAdData;
					break;
					// 守備力上昇
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_DEF_UP:
					ret.ActorStates.Def += generalAdData;
					break;
					// 魔法攻撃力上昇
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MATK_UP:
					ret.ActorStates.MStr += generalAdData;
					break;
					// 魔法防御力上昇
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MDEF_UP:
					ret.ActorStates.MDef += generalAdData;
					break;
					// オール
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_ALL_UP:
					ret.ActorStates.Str += generalAdData;
					ret.ActorStates.Def += generalAdData;
					ret.ActorStates.MStr += generalAdData;
					ret.ActorStates.MDef += generalAdData;
					break;
					// 攻撃力低下
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_ATK_DOWN:
					ret.ActorStates.Str -= generalAdData;
					break;
					// 守備力低下
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_DEF_DOWN:
					ret.ActorStates.Def -= generalAdData;
					break;
					// 魔法攻撃力低下
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MATK_DOWN:
					ret.ActorStates.MStr -= generalAdData;
					break;
					// 魔法防御力低下
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MDEF_DOWN:
					ret.ActorStates.MDef -= generalAdData;
					break;
					// オール
				case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_ALL_DOWN:
					ret.ActorStates.Str -= generalAdData;
					ret.ActorStates.Def -= generalAdData;
					ret.ActorStates.MStr -= generalAdData;
					ret.ActorStates.MDef -= generalAdData;
					break;
				}
			}
		}
		
		// 切り上げ
		ret.ActorStates.MaxHp = Mathf.Ceil(ret.ActorStates.MaxHp);
		// Ceil rounds toward positive infinity, so a net -2.5 becomes -2 while +2.5 becomes 3.
		ret.ActorStates.MaxMp = Mathf.Ceil(ret.ActorStates.MaxMp);
		ret.ActorStates.Str   = Mathf.Ceil(ret.ActorStates.Str);
		ret.ActorStates.Def   = Mathf.Ceil(ret.ActorStates.Def);
		ret.ActorStates.MStr  = Mathf.Ceil(ret.ActorStates.MStr);
		ret.ActorStates.MDef  = Mathf.Ceil(ret.ActorStates.MDef);
		
		return ret;
	}
	
	
	//----------------------
	// 現在持っている常駐アビリティから戦闘に影響する数値を返す
	//----------------------
	public float GetStatusUpCategory(PassiveAbirityCategory _category, ActorCharStatus _status, ActorCharStatus _add)
	{
		// Applies a percentage bonus to one base stat as base + base × bonus / 100; for example,
		// Str 200 with a bonus of 15 gives 230. Categories other than the six single-stat ones
		// leave the result at 0.
		float result = 0;
		switch (_category)
		{
		case PassiveAbirityCategory.STATE_HP:	result = _status.ActorStates.MaxHp + (_status.ActorStates.MaxHp * _add.ActorStates.MaxHp / 100);     break;
		case PassiveAbirityCategory.STATE_MP:	result = _status.ActorStates.MaxMp + (_status.ActorStates.MaxMp * _add.ActorStates.MaxMp / 100);     break;
		case PassiveAbirityCategory.STATE_ATK:	result = _status.ActorStates.Str   + (_status.ActorStates.Str * _add.ActorStates.Str / 100);         break;
		case PassiveAbirityCategory.STATE_DEF:	result = _status.ActorStates.Def   + (_status.ActorStates.Def * _add.ActorStates.Def / 100);         break;
		case PassiveAbirityCategory.STATE_MATK:	result = _status.ActorStates.MStr  + (_status.ActorStates.MStr * _add.ActorStates.MStr / 100);       break;
		case PassiveAbirityCategory.STATE_MDEF:	result = _status.ActorStates.MDef  + (_status.ActorStates.MDef * _add.ActorStates.MDef / 100);       break;
		}
		// Only a negative result becomes 1. A result of exactly 0, such as from an unlisted
		// category, stays 0.
		if (result < 0)
		{
			result = 1;
		}
		result = Mathf.Ceil(result);
		
		return result;
	}
	
	
	//----------------------
	// 文字列から属性次元に変換する文
	//----------------------
	public static UserType GetStringAttrivuteEnum(string _attribute)
	{
		// A null or empty name gives NORMAL. Otherwise Enum.Parse is case-sensitive and throws for
		// a name that UserType does not define.
		UserType ret = UserType.NORMAL;
		if (!string.IsNullOrEmpty(_attribute))
		{
			ret = (UserType)System.Enum.Parse(typeof(UserType),_attribute);
		}
		return ret;
	}
	
	// 属性攻撃付与スキル判定メソッド
    public UserType PassiveAbirityTypeAttack()
	{
		// Returns the element in General1 of the first live TYPE entry whose General2 is 0, the
		// attacking-side setting. REFERENCE means no such entry.
		UserType ret = UserType.REFERENCE;
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.TYPE)
			{
				continue;
			}
			if (data.PassiveAbirityData.General2 != 0)
			{
				continue;
			}
			ret = (UserType)data.PassiveAbirityData.General1;
			break;
		}

		return ret;
	}

	public float SkillTypeAbirityIsEnemy(UserType _skillType, UserType _deffType, IActor _deffActor)
	{
		// Returns a damage multiplier in percent. It is 100 unless the skill's element equals the
		// defender's; then it is 150 plus this actor's attacking TYPE_UP bonus minus the
		// defender's defending bonus, for example 150 + 20 − 10 = 160. Elements with no case stay
		// at 100.
		float resultMagni = 100;
		bool isPower = false;
		switch((int)_skillType)
		{
		case (int)USER_TYPE.ICE:
			if (_deffType == UserType.ICE)
			{
				isPower = true;
			}
			break;
		case (int)USER_TYPE.WIND:
			if (_deffType == UserType.WIND)
			{
				isPower = true;
			}
			break;
		case (int)USER_TYPE.EARTH:
			if (_deffType == UserType.EARTH)
			{
				isPower = true;
			}
			break;
		case (int)USER_TYPE.THUNDER:
			if (_deffType == UserType.THUNDER)
			{
				isPower = true;
			}
			break;
		case (int)USER_TYPE.WATER:
			if (_deffType == UserType.WATER)
			{
				isPower = true;
			}
			break;
		case (int)USER_TYPE.FIRE:
			if (_deffType == UserType.FIRE)
			{
				isPower = true;
			}
			break;
		case (int)USER_TYPE.DARKNESS:
			if (_deffType == UserType.DARKNESS)
			{
				isPower = true;
			}
			break;
		case (int)USER_TYPE.LIGHT:
			if (_deffType == UserType.LIGHT)
			{
				isPower = true;
			}
			break;
		}

		if (isPower)
		{
			resultMagni = ELEMENT_CRITICAL_DAMAGE_MAGNI;

			resultMagni += IncrementationUserTypeAbirity(_skillType, true);
			// _deffActor is read only on the matching path, and it must not be null there.
			resultMagni -= _deffActor.GetPassiveAbiritySave().IncrementationUserTypeAbirity(_skillType, false);

			Debug.Log("<color=yellow> パワー: " + resultMagni + " </color>");
		}

		return resultMagni;
	}

	public float SkillTypeAbirityIsPlayer(UserType _skillType, UserType _deffType, IActor _attackActor)
	{
		// Returns a resistance in percent for this actor as defender. A skill is resisted when the
		// defender's element is the one listed for it: fire by water, ice by fire, wind by ice,
		// earth by wind, thunder by earth, water by thunder, light by darkness and darkness by
		// light.
		float resultMagni = 0;
		bool isPower = false;
		switch (_skillType)
		{
		case UserType.FIRE:
			if (_deffType == UserType.WATER)
			{
				isPower = true;
			}
			break;
		case UserType.ICE:
			if (_deffType == UserType.FIRE)
			{
				isPower = true;
			}
			break;
		case UserType.WIND:
			if (_deffType == UserType.ICE)
			{
				isPower = true;
			}
			break;
		case UserType.EARTH:
			if (_deffType == UserType.WIND)
			{
				isPower = true;
			}
			break;
		case UserType.THUNDER:
			if (_deffType == UserType.EARTH)
			{
				isPower = true;
			}
			break;
		case UserType.WATER:
			if (_deffType == UserType.THUNDER)
			{
				isPower = true;
			}
			break;
		case UserType.LIGHT:
			if (_deffType == UserType.DARKNESS)
			{
				isPower = true;
			}
			break;
		case UserType.DARKNESS:
			if (_deffType == UserType.LIGHT)
			{
				isPower = true;
			}
			break;
		}

		if (isPower)
		{
			// A matched pair gives 25 minus the attacker's attacking TYPE_UP bonus plus this
			// actor's defending bonus; for example, 25 − 10 + 5 = 20.
			resultMagni = ELEMENT_REGIST_DAMAGE_MAGNI;
			resultMagni -= _attackActor.GetPassiveAbiritySave().IncrementationUserTypeAbirity(_skillType, true);
			resultMagni += IncrementationUserTypeAbirity(_skillType, false);
		}
		else
		{
			bool isTypeAbirity = false;
			// Without a matched pair, a defending-side TYPE entry of the skill's element also
			// gives 25 and brings in the same bonuses. Otherwise the result is 0.
			resultMagni = this.TypeAbirity(_skillType, false, ref isTypeAbirity);
			if (isTypeAbirity)
			{
				resultMagni -= _attackActor.GetPassiveAbiritySave().IncrementationUserTypeAbirity(_skillType, true);
				resultMagni += IncrementationUserTypeAbirity(_skillType, false);
			}
		}

		return resultMagni;
	}
	
	//----------------------
	// 属性攻撃付与判定メソッド
	//----------------------
	private float TypeAbirity(UserType _enemType, bool _playerAttack, ref bool _isTypeAbirity)
	{
		// Gives 25 if any live TYPE entry for the requested side has General1 equal to the
		// element; General2 is 0 for attacking and 1 for defending. It also sets _isTypeAbirity.
		// Several matches still give 25, not a sum.
		float resultMagni = 0;
		bool isPower = false;
		
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.TYPE)
			{
				continue;
			}
			// 中で一回属性攻撃を使えば、消える
			if (_playerAttack)
			{
				if (data.PassiveAbirityData.General2 != 0)
				{
					continue;
				}
			}
			else
			{
				if (data.PassiveAbirityData.General2 != 1)
				{
					continue;
				}
			}
			
			//--------------
			// 属性が引いている属性に含まれていれば、増加効果発現

			if ((int)_enemType == data.PassiveAbirityData.General1)
			{
                isPower = true;
			}
            if (isPower)
			{
				resultMagni = ELEMENT_REGIST_DAMAGE_MAGNI;
                isPower = false;
				_isTypeAbirity = true;
			}
		}

        return resultMagni;
	}

	//----------------------
	// 属性倍率増加効果メソッド
	//----------------------
	public float IncrementationUserTypeAbirity(UserType _enemType, bool _isAttack)
	{
		// Sums TYPE_UP bonuses for one side, with General2 0 for attacking and 1 for defending.
		// General3..8 list elements, and each listed match adds General1 as thousandths; for
		// example, 20000 with FIRE in General3 adds 20 for a fire skill.
		float resultMagni = 0;
		
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.TYPE_UP)
			{
				continue;
			}
			// 中で一回属性攻撃を使えば、消える
			if (_isAttack)
			{
				if (data.GetGeneral(2) != 0)
				{
					continue;
				}
			}
			else
			{
				if (data.GetGeneral(2) != 1)
				{
					continue;
				}
			}
			
			//--------------
			// 属性が引いている属性に含まれていれば、増加効果発現
			
			for (int enemType = 3; enemType <= data.GeneralCount; ++enemType)
			{
				if ((int)_enemType == data.GetGeneral(enemType))
				{
					resultMagni += data.GetGeneral(1)/1000f;
				}
			}
		}
		
		return resultMagni;
	}

	//--------------------
	// 属性状態異常アクティブ増加判定
	//--------------------
	public float GetTypeStatusUpAbirity()
	{
		// Returns AbirityGeneral1 of the first live attack-granting ailment whose value is
		// non-zero, or 0 if none has one.
		float perse = 0;
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if ((data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ADNORMALITY_ATTACK)
			 && (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRIBUTE_ATTACK))
			{
				continue;
			}

			if (data.AbirityGeneral1 != 0)
			{
				perse = data.AbirityGeneral1;
				break;
			}
		}
		return perse;
	}
	
	//--------------------
	// 属性状態異常アクティブ解除
	//--------------------
	public void TypeStatusAbirityRelease(ActorCharPassiveAbirity.CharAbirityData _data)
	{
		// When an attack-granting ailment ends, every TYPE entry is forced to end. Entries that
		// have already stopped return at once inside PassiveAbirityLifeTimeJadge.
		if (_data.GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
		{
			return;
		}

		if ((_data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ADNORMALITY_ATTACK)
		 && (_data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRIBUTE_ATTACK))
		{
			return;
		}

		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (data.GetPattern != (int)PassiveAbirityCategory.TYPE)
			{
				continue;
			}
			this.PassiveAbirityLifeTimeJadge(data, true);
		}
	}

		
	//----------------------
	// 文字列から属性次元に変換する文
	//----------------------
	public static UserRace GetStringRaceEnum(string _race)
	{
		// Same rule as GetStringAttrivuteEnum: null or empty gives NORMAL, and any other string
		// must be a defined UserRace name or Enum.Parse throws.
		UserRace ret = UserRace.NORMAL;
		if (!string.IsNullOrEmpty(_race))
		{
			ret = (UserRace)System.Enum.Parse(typeof(UserRace), _race);
		}
		return ret;
	}

	/// <summary>
	/// 種族攻撃付与判定メソッド
	/// </summary>
	public float RaceAbirity(UserRace _enemType, bool _playerAttack)
	{
		// Sums General3 as thousandths from live RACE entries whose General1 equals the race, for
		// the chosen side. An attacker skips General2 == 1 and a defender skips 0, so other values
		// count for both sides. Race 0 matches nothing.
		float resultMagni = 0;
		bool isRaceMatch = false;

		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.RACE)
			{
				continue;
			}

			if (_enemType == 0)
			{
				continue;
			}
			
			// アタッカーに反応
			if (_playerAttack)
			{
				if (data.PassiveAbirityData.General2 == 1)
				{
					continue;
				}
			}
			// ディフェンダーに反応
			else
			{
				if (data.PassiveAbirityData.General2 == 0)
				{
					continue;
				}
			}
			
			//--------------
			// Generalが引いている属性に含まれていれば、増加効果発現
			if ((int)_enemType == data.PassiveAbirityData.General1)
			{
                resultMagni += data.PassiveAbirityData.General3 / 1000f;
				isRaceMatch = true;
			}
			
		}
		
		if (isRaceMatch)
		{
			// RACE_UP bonuses are added only when at least one RACE entry matched; for example, 30
			// from RACE plus 10 from RACE_UP gives 40.
			resultMagni += IncrementationRaceAbirity(_enemType, _playerAttack);
		}
		
		return resultMagni;
	}
	
	/// <summary>
	/// 種族倍率増加スキル
	/// </summary>
	private float IncrementationRaceAbirity(UserRace _enemType, bool _playerAttack)
	{
		// Uses the same side rule as RaceAbirity. General3..8 list races, and each match adds
		// General1 as thousandths.
		float resultMagni = 0;
		
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.RACE_UP)
			{
				continue;
			}
			// アタッカーに反応
			if (_playerAttack)
			{
				if (data.PassiveAbirityData.General2 == 1)
				{
					continue;
				}
			}
			// ディフェンダーに反応
			else
			{
				if (data.PassiveAbirityData.General2 == 0)
				{
					continue;
				}
			}
			
			//--------------
			// 属性が引いている属性に含まれていれば、増加効果発現
			for (int enemType = 3; enemType <= data.GeneralCount; ++enemType)
			{
				if ((int)_enemType == data.GetGeneral(enemType))
				{
                    resultMagni += data.PassiveAbirityData.General1 / 1000f;
				}
			}
		}
		
		return resultMagni;
	}

	private void HPControlAbirity(ActorCharPassiveAbirity.CharAbirityData _passive)
	{
		// Ticks REGENERATE and POISON ailments. AbirityGeneral1 is the interval in seconds,
		// AbirityGeneral3 the time of the last tick, and AbirityGeneral2 the amount.
		// AbirityGeneral3 starts at the caller's value, often 0, so the first tick comes as soon
		// as Time.time passes the interval.
		if (null == _passive)
		{
			return;
		}
		if (_passive.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
		{
			return;
		}
		if ((_passive.GetGeneral(1) != (int)PassiveAbirityAbnormalityPattern.REGENERATE)
		 && (_passive.GetGeneral(1) != (int)PassiveAbirityAbnormalityPattern.POISON))
	    {
            return;
        }

        float keepTime = Time.time;
        if (keepTime > _passive.AbirityGeneral1 + _passive.AbirityGeneral3)
        {   // ダメージ以降からの時間
            _passive.AbirityGeneral3 = keepTime;
            float damage = 0f;
			if (this.StateHolder.GetActorPlayer != null)
			{	// パーセント
				// Players take AbirityGeneral2 as a percent of max HP; for example, 5 of 2000
				// gives 100. Enemies take it as a flat amount, and a holder that is neither gets
				// 0.
				damage = (this.StateHolder.GetActorPlayer.MaxHitPoint * _passive.AbirityGeneral2)/100f;
			}
			else if (this.StateHolder.GetActorEnemy != null)
			{	// パーセントじゃない
				damage = _passive.AbirityGeneral2;
			}

            // 再生と毒、属性ごとに別れてたが効果が有力＆ダメージが一緒のためマージする
			if (_passive.GetGeneral(1) == (int)PassiveAbirityAbnormalityPattern.REGENERATE)
            {   // 再生
				// Regeneration passes the amount as positive; every other matched kind passes it
				// negated, as damage.
				this.StateHolder.DirectHPControl(damage, false, false, false);
            }
            else
            {   // 毒・属性
				this.StateHolder.DirectHPControl(-damage, false, false, false);
            }
        }
	}

	// 無詠唱魔法付与スキルメソッド
    public bool NonSpelMagicAbirity()
	{
		// True while any live NON_SPEL_MAGIC ailment is held; expired entries met on the way are
		// closed.
		bool ret = false;

		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.NON_SPEL_MAGIC)
			{
				continue;
			}
			ret = true;
			break;
		}

		return ret;
	}
	
	// 魔法回避％を返す
	public float ThirdEyeAbirity()
	{
		// Returns AbirityGeneral1 of the first live THIRD_EYE ailment, or 0 if none. Values from
		// several such ailments are not added together.
		float ret = 0;
		
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.THIRD_EYE)
			{
				continue;
			}
			ret = data.AbirityGeneral1;
			break;
		}
		
		return ret;
	}
	
	// 状態異常付与アビリティ攻撃メソッド
	public bool AdnormalityAttackAbirity(ActorSkill _skill, IActor _target)
	{
		// Decides whether a hit applies the ailment carried by an ADNORMALITY_ATTACK entry. Normal
		// attacks qualify, and other skills qualify unless they are MAGIC or BREAK_MAGIC. Skills
		// with AddPassive entries never qualify. Only the first live ADNORMALITY_ATTACK entry is
		// tried.
		if (null == _target)
		{
			return false;
		}
				
		// 通常攻撃以外の魔法攻撃では反応しない
		if (!_skill.PlaySkillState.SkillStateData.IsNormalAttackFlag)
		{
			if ((_skill.PlaySkillDef.GetOffensiveType(_skill) == SkillOffensiveType.MAGIC)
			 || (_skill.PlaySkillDef.GetOffensiveType(_skill) == SkillOffensiveType.BREAK_MAGIC))
			{
				return false;
			}
		}
		// パッシブ付与を持つスキルでは状態異常付与できない
		if (_skill.PlaySkillDef.PlayerSkillData.AddPassive.Length > 0)
		{
			return false;
		}

		bool ret = false;
		for (int i = 0; i < PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			// ステート続行効果のステータス異常をコールする(Listに保持させて)
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ADNORMALITY_ATTACK)
			{
				continue;
			}

			ret = this.AddAdnormalityAttackPassiveAbility(_target, data);
			break;
		}

		return ret;
	}
	// 状態異常付与アビリティ攻撃
	private bool AddAdnormalityAttackPassiveAbility(IActor _target, ActorCharPassiveAbirity.CharAbirityData _passive)
	{
        bool isAdd = false;

        // The target decides through AddPassiveAbiritySaveCheck, given the ailment label and
        // AbirityGeneral4. A refusal returns false and builds nothing.
        isAdd = _target.AddPassiveAbiritySaveCheck(_passive.AdditionalSkillLabel, _passive.AbirityGeneral4);

        if (isAdd)
		{
			// Enemy targets scale the effect size by their unit size; any other target uses 1.
			float player_size = 1f;
			ActorEnemy target_enemy = _target as ActorEnemy;
			if (target_enemy != null)
			{
				player_size = SkillBase.GetEnemyEffectSize(target_enemy.UnitSize);
			}

            SkillBase.AddPassiveAbirityState state = new SkillBase.AddPassiveAbirityState();
            state.AddPaName = _passive.AdditionalSkillLabel;
            // AbirityGeneral5 becomes the inflicted ailment's lifetime, and AbirityGeneral6 and 7
            // become its own General values.
            state.AddPaLifeTime = _passive.AbirityGeneral5;
			// Without an AdditionalEffectDB row, the state is sent with no keep effect, hit effect
			// or sounds.
			if (_passive.AdditionalData != null)
				{
	            state.AddPaKeepEffect = _passive.AdditionalData.AdditionalEffect;
	            state.AddPaKeepOffset = _passive.AdditionalData.AdditionalEffectOffset;
	            state.AddPaActivateEffect = _passive.AdditionalData.HitEffect;
	            state.AddPaActivateOffset = _passive.AdditionalData.HitEffectOffset;
	            state.PaActivateSE = _passive.AdditionalData.HitSound;
				state.PaLoopSE = _passive.AdditionalData.AdditionalSound;
			}
            state.AddPaGeneral1 = _passive.AbirityGeneral6;
            state.AddPaGeneral2 = _passive.AbirityGeneral7;
			_target.AddPassiveAbiritySave(state, _target, player_size, player_size);
		}
		return isAdd;

	}

	// スーパーアーマーを付与しているか
	public bool SuperArmorAbirity()
	{
		// True while any live SUPER_ARMOR ailment is held.
		bool ret = false;

		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SUPER_ARMOR)
			{
				continue;
			}
			ret = true;
			break;
		}

		return ret;
	}
	
	// 魔法反射メソッド
	// ここが動いたらスキルを打ち返す
	public bool MajicRefrecAbirity(ActorSkill _skill, float _damage)
	{
		// Only MAGIC or BREAK_MAGIC skills with a known caster are reflected. The first live
		// MAJIC_REFREC ailment deals _damage back to the caster and is then ended, so each reflect
		// entry works once.
		bool ret = false;

		if (null == _skill)
		{
			return ret;
		}
		if (null == _skill.UseChar)
		{
			return ret;
		}
				
		// 魔法攻撃でのみ反応する
		if (_skill.PlaySkillDef.GetOffensiveType(_skill) != SkillOffensiveType.MAGIC)
		{
			if (_skill.PlaySkillDef.GetOffensiveType(_skill) != SkillOffensiveType.BREAK_MAGIC)
			{
				return ret;
			}
		}
			
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.MAJIC_REFREC)
			{
				continue;
			}
			// 反射された魔法のダメージ処理
			_skill.UseChar.DirectHPControl(-_damage, true, false, false);
			this.EndPassiveAbility(data.PassiveAbirityData.skill_id);
			ret = true;
			break;
		}

		return ret;
	}
		
	// ダメージ回避メソッド True：ダメージ回避
	public bool DamageAvoidAbirity()
	{
		// Uses up the first live DAMAGE_AVOID ailment and returns true. The entry ends on use, so
		// each one avoids one hit.
		bool ret = false;

		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.DAMAGE_AVOID)
			{
				continue;
			}
			// スーパ回避処理
			this.EndPassiveAbility(data.PassiveAbirityData.skill_id);
			ret = true;
			break;
		}
		
		return ret;
	}
		
	// 主に死亡後に発動するスキルがあるか
	public bool DeathEndureAbirity(float _currentHitPoint)
	{
		// Needs a holder and a _currentHitPoint of at least 2. It then uses up the first live
		// DEATH_ENDURE ailment and returns true.
		bool ret = false;
		
		if (null == this.StateHolder)
			return ret;
				
		if (_currentHitPoint < 2)
		{
			return ret;
		}

		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			// 墓標から蘇る
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.DEATH_ENDURE)
			{
				continue;
			}
			
			//-------------------
			// 発動
			//-------------------
			this.EndPassiveAbility(data.PassiveAbirityData.skill_id);
			ret = true;
			break;
		}
		
		return ret;
	}
	
	// 魔法死亡
	public void MajicDeathAbirity(ActorCharPassiveAbirity.CharAbirityData _passive)
	{
		// Called from PassiveUpdate for live entries. A MAJIC_DEATH ailment makes a zero-amount HP
		// call with its reaction flags set and then ends itself, so it acts on the first update
		// after it is added.
		if (null == _passive)
		{
			return;
		}
		if (_passive.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
		{
			return;
		}
		if (_passive.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.MAJIC_DEATH)
		{
			return;
		}
		// その種類の呪文がかかっていたら、ダメージリアクション状態を起こすという物
		this.StateHolder.DirectHPControl(0, true, true, false);
		this.EndPassiveAbility(_passive.PassiveAbirityData.skill_id);

	}

	// MP消費減少アビリティメソッド
	public float MpReductionAbirity()
	{
		// Unlike most queries here, this adds up AbirityGeneral1 from every live MP_REDUCTION
		// ailment instead of stopping at the first.
		float ret = 0;

		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.MP_REDUCTION)
			{
				continue;
			}
			ret += data.AbirityGeneral1;
		}
		return ret;
	}
	
	// 時短アビリティ処理
	public void HasteAbirity(ActorCharPassiveAbirity.CharAbirityData _passive)
	{
		// Drives animation speed for HASTE, SLOW and STOP. While the entry is active, the speed is
		// AbirityGeneral1, or 0 for STOP; once it has stopped, the speed is reverted. It runs for
		// live entries on each update and again when an entry ends.
		if (null == _passive)
		{
			return;
		}
		if (_passive.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
		{
			return;
		}
		if ((_passive.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.HASTE) 
		 && (_passive.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SLOW) 
		 && (_passive.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STOP))
		{
			return;
		}

		if (_passive.IsPaActiveFlag)
		{
			// 停止なら速度0にする
			float time = 0f;
			if (_passive.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STOP)
			{
				time = _passive.AbirityGeneral1;
			}

			this.StateHolder.SetAnimationSpeed(time, false);
		}
		else
		{
			this.StateHolder.RevertAnimationSpeed(false);
		}
				
	}
	
	// 気絶アビリティ処理
	public void CharSwoonAbirity(ActorCharPassiveAbirity.CharAbirityData _passive)
	{
		// Copies a SWOON entry's active flag onto the holder's swoon state. The entry must not be
		// null, because there is no null check before it is read.
		if (_passive.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.ADNORMALITY)
		{
			return;
		}
		if (_passive.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SWOON)
		{
			return;
		}
		if (_passive.IsPaActiveFlag)
		{
			this.StateHolder.SetCharSwoonState(true);
		}
		else
		{
			this.StateHolder.SetCharSwoonState(false);
		}
	}

    //--------------------
	// 回避ランク計
	//--------------------
	// パッシブのアクティブランク回避
	public float GetEvasionFavor()
    {
        // Reads the first EVASION entry's General1 as hundred-thousandths; for example, 50000
        // gives 0.5. Expiry is not consulted in this method.
        float ret = 0f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
            if (data.PassiveAbirityData.Pattern == (int)ActorCharPassiveAbirity.PassiveAbirityCategory.EVASION)
            {
                ret = data.PassiveAbirityData.General1 / 100000f;
                break;
            }
        }
        return ret;
    }

	//--------------------
	// 庇われ状態確認
	//--------------------
	public float CoverAbirity()
	{
		// Returns -1 when no COVER ailment is live. Otherwise it returns the sum of
		// AbirityGeneral1 over live COVER ailments; for example, 30 and 20 give 50.
		float ret = -1;
		
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.COVER)
			{
				continue;
			}
			if (ret < 0)
			{
				ret = 0;
			}
			ret += data.AbirityGeneral1;
		}
		
		return ret;
	}
	
	public bool CoverAbirityCheck()
	{
		// True while any live COVER ailment is held, the same test that CoverAbirity uses to leave
		// -1.
		bool ret = false;
		
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.COVER)
			{
				continue;
			}
			
			ret = true;
			break;
		}
		
		return ret;
	}
	
	public int CoverAbirityUsedChar()
	{
		// Returns AbirityGeneral8 of the first live COVER ailment, truncated to an int, or 0 if
		// none.
		int ret = 0;
		
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.GetPattern != (int)PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			if (data.GetGeneral(1) != (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.COVER)
			{
				continue;
			}
			
			ret = (int)data.AbirityGeneral8;
			break;
		}
		
		return ret;
	}

	//--------------------
	// クイックスペル修正
	//--------------------
	public float QuickSpelAbirity()
    {
        // A multiplier: 1 when absent, otherwise General1 as thousandths from the first live
        // QUICK_SPEL entry; for example, 800 gives 0.8.
        float ret = 1f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.QUICK_SPEL)
            {
                continue;
            }
            ret = data.GetGeneral(1) / 1000f;
            break;
        }

        return ret;
    }
	
	//--------------------
	// 移動速度 アビリティ
	//--------------------
	public float MoveSpeedAbirity()
    {
        // Multiplier of 1 when absent; otherwise the first live MOVE_UP entry's General1 as
        // thousandths, for example 1200 gives 1.2.
        float ret = 1f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.MOVE_UP)
            {
                continue;
            }
            ret = data.GetGeneral(1) / 1000f;
            break;
        }

        return ret;
    }
	
	//--------------------
	// ガード時回復速度 アビリティ
	//--------------------
	public float GuardHealSpeedAbirity()
    {
        // Same multiplier rule for GUARD_HEAL_SPEED: 1 when absent, otherwise the first live
        // entry's General1 divided by 1000.
        float ret = 1f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.GUARD_HEAL_SPEED)
            {
                continue;
            }
            ret = data.GetGeneral(1) / 1000f;
            break;
        }

        return ret;
    }

	//--------------------
	// クイックリキャスト
	//--------------------
	public float QuickRecastAbirity()
    {
        // Same multiplier rule for QUICK_RECAST: 1 when absent, otherwise the first live entry's
        // General1 divided by 1000.
        float ret = 1f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.QUICK_RECAST)
            {
                continue;
            }
            ret = data.GetGeneral(1) / 1000f;
            break;
        }

        return ret;
    }

	//----------------------
	// 会心ダメージアップ
	//----------------------
	public float CriticalDamageAbirity()
    {
        // The default here is 0, not 1, so the result reads as an added amount. Only the first
        // live CRITICAL_DAMAGE entry counts.
        float ret = 0f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.CRITICAL_DAMAGE)
            {
                continue;
            }
            ret = data.GetGeneral(1) / 1000f;
            break;
        }

        return ret;
    }

	//----------------------
	// チェイン・ヒール
	//----------------------
	public void ChainHealAbirity(int _addChain)
	{
		// Only the first live CHAIN_HEAL entry is used. It adds _addChain to its counter in
		// AbirityGeneral8, and once the counter reaches General3 it subtracts General3 and heals.
		// For example, with General3 = 10, 8 + 3 = 11 leaves 1, and General1 = 5000 heals 5% of
		// max.
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.CHAIN_HEAL)
			{
				continue;
			}

			data.AbirityGeneral8 += _addChain;
			if ((int)data.AbirityGeneral8 >= data.GetGeneral(3))
			{
				data.AbirityGeneral8 -= data.GetGeneral(3);
				float healMagni = data.GetGeneral(1)/1000f;

	            float heal = 0;
	            // General2 0 heals HP and 1 heals MP; other values reset the counter without
	            // healing. At most one heal happens per call.
	            if (data.GetGeneral(2) == 0)
				{
					heal = (this.StateHolder.GetStates().ActorStates.MaxHp * healMagni)/100f;
	                this.StateHolder.DirectHPControl(heal, true, false, false);
				}
				else if (data.GetGeneral(2) == 1)
				{
					heal = (this.StateHolder.GetStates().ActorStates.MaxMp * healMagni)/100f;
	                this.StateHolder.DirectMPControl(heal, false, false);
					
				}
			}
			break;
		}
	}
	
	//----------------------
	// 会心ヒール
	//----------------------
	public void CriticalHealAbirity()
	{
		// Heals from the first live CRITICAL_HEAL entry: General1 thousandths of a percent of max
		// HP when General2 is 0, else of max MP. The heal is raised to at least 1.
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.CRITICAL_HEAL)
			{
				continue;
			}

			float healMagni = data.GetGeneral(1)/1000f;

            float heal = 0;
            if (data.GetGeneral(2) == 0)
			{
				heal = (this.StateHolder.GetStates().ActorStates.MaxHp * healMagni)/100f;
				if (heal < 1)
				{
					heal = 1;
				}
                this.StateHolder.DirectHPControl(heal, true, false, false);
			}
			else
			{
				heal = (this.StateHolder.GetStates().ActorStates.MaxMp * healMagni)/100f;
				if (heal < 1)
				{
					heal = 1;
				}
                this.StateHolder.DirectMPControl(heal, false, false);				
			}
			break;
		}
	}
	
	//----------------------
	// 低HP時ダメージ＆被ダメアップ
	//----------------------
	public float UnderHPAbirity(bool _isAttack = true, bool _isPhysics = true)
	{
		// Returns General1 as thousandths from the first live UNDER_HP entry that matches. The
		// side must match (General2: 0 dealt, 1 taken), the damage kind must match (General3: 0
		// physical, 1 magic), and HP must be at or below the threshold. For example, General4 =
		// 30000 with max 1000 gives 300.
		float ret = 0f;
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.UNDER_HP)
			{
				continue;
			}
			// 与ダメと被ダメの確認
			if (((_isAttack) && (data.GetGeneral(2) != 0))
			 || ((!_isAttack) && (data.GetGeneral(2) != 1)))
			{
				continue;
			}
			// 物理魔法の確認
			if (((_isPhysics) && (data.GetGeneral(3) != 0))
			 || ((!_isPhysics) && (data.GetGeneral(3) != 1)))
			{
				continue;
			}
			
			// アクティブ
			float nowHp = 0f;
			float maxHp = 0f;
			if (this.StateHolder.GetActorPlayer != null)
			{
				nowHp = this.StateHolder.GetActorPlayer.CurrentHitPoint;
				maxHp = this.StateHolder.GetActorPlayer.MaxHitPoint;
			}
			else if (this.StateHolder.GetActorEnemy != null)
			{
				nowHp = this.StateHolder.GetActorEnemy.CurrentHitPoint;
				maxHp = this.StateHolder.GetActorEnemy.DynaParam.MaxHitPoint;
			}
			if (nowHp > ((data.GetGeneral(4)/1000f) * maxHp)/100f)
			{
				continue;
			}
			ret = data.GetGeneral(1)/1000f;
			break;
		}
		return ret;
	}

	//----------------------
	// 高HP時ダメージ＆被ダメアップ
	//----------------------
	public float OverHPAbirity(bool _isAttack = true, bool _isPhysics = true)
	{
		// Mirror of UnderHPAbirity. It uses the same side, kind and threshold reading, but the
		// entry counts while HP is at or above General4 thousandths of a percent of max.
		float ret = 0f;
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.OVER_HP)
			{
				continue;
			}
			// 与ダメと被ダメの確認
			if (((_isAttack) && (data.GetGeneral(2) != 0))
			 || ((!_isAttack) && (data.GetGeneral(2) != 1)))
			{
				continue;
			}
			// 物理魔法の確認
			if (((_isPhysics) && (data.GetGeneral(3) != 0))
			 || ((!_isPhysics) && (data.GetGeneral(3) != 1)))
			{
				continue;
			}
			
			// アクティブ
			float nowHp = 0f;
			float maxHp = 0f;
			if (this.StateHolder.GetActorPlayer != null)
			{
				nowHp = this.StateHolder.GetActorPlayer.CurrentHitPoint;
				maxHp = this.StateHolder.GetActorPlayer.MaxHitPoint;
			}
			else if (this.StateHolder.GetActorEnemy != null)
			{
				nowHp = this.StateHolder.GetActorEnemy.CurrentHitPoint;
				maxHp = this.StateHolder.GetActorEnemy.DynaParam.MaxHitPoint;
			}
			if (nowHp < ((data.GetGeneral(4)/1000f) * maxHp)/100f)
			{
				continue;
			}
			ret = data.GetGeneral(1)/1000f;
			break;
		}
		return ret;
	}
	
	//----------------------
	// 敵破壊時MP回復
	//----------------------
	public float EnemyDestroyMpHealAbirity()
    {
        // Multiplier of 1 when absent; otherwise the first live ENEMY_DESTROY_MP_HEAL entry's
        // General1 divided by 1000.
        float ret = 1f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.ENEMY_DESTROY_MP_HEAL)
            {
                continue;
            }
            ret = data.GetGeneral(1) / 1000f;
            break;
        }

        return ret;
    }
	
	//----------------------
	// 被ダメ時回復
	//----------------------
	public void DamageHealAbirity()
	{
		// Heals from the first live DAMAGE_HEAL entry: General1 thousandths of a percent of max HP
		// when General2 is 0, else of max MP. Unlike CriticalHealAbirity, there is no floor of 1.
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.DAMAGE_HEAL)
			{
				continue;
			}

			float healMagni = data.GetGeneral(1)/1000f;

            float heal = 0;
            if (data.GetGeneral(2) == 0)
			{
				heal = (this.StateHolder.GetStates().ActorStates.MaxHp * healMagni)/100f;
                this.StateHolder.DirectHPControl(heal, true, false, false);
			}
			else
			{
				heal = (this.StateHolder.GetStates().ActorStates.MaxMp * healMagni)/100f;
                this.StateHolder.DirectMPControl(heal, false, false);				
			}
			break;
		}
	}
	
	//----------------------
	// 回復量増加
	//----------------------
	public float HealMagicUpAbirity()
    {
        // Multiplier of 1 when absent; otherwise the first live HEAL_UP entry's General1 divided
        // by 1000.
        float ret = 1f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.HEAL_UP)
            {
                continue;
            }
            ret = data.GetGeneral(1) / 1000f;
            break;
        }

        return ret;
    }
	
	//----------------------
	// ダメージ分散
	//----------------------
	public float DamageDispersionAbirity(float _damage)
	{
		// Only player holders disperse damage. Each live DAMAGE_DISPERSION entry scales the damage
		// by General1 thousandths of a percent, truncating each time; for example, 1000 with 50000
		// becomes 500. That amount is returned and also dealt to every other living player of the
		// same controller.
		float ret = _damage;
		
		float tempDamage = _damage;
		bool isDamageDisperse = false;
		
		ActorPlayer actor = this.StateHolder.GetActorPlayer;
		if (null == actor)
		{
			return ret;
		}
		
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			
			if (data.PassiveAbirityData.Pattern != (int)PassiveAbirityCategory.DAMAGE_DISPERSION)
			{
				continue;
			}
			
			tempDamage = (int)(tempDamage * data.PassiveAbirityData.General1 / 1000f / 100f);
			isDamageDisperse = true;
		}
		
		if (!isDamageDisperse)
		{
			return ret;
		}
		
		ret = tempDamage;
		
		for (int i = 0; i < actor.PlayerCtrler.Players.Count; ++i)
		{
			if ((actor.PlayerCtrler.Players[i].IsAlive) && (actor != actor.PlayerCtrler.Players[i]))
			{
				actor.PlayerCtrler.Players[i].OnLifeControl(-ret, false, false);
			}
		}
		
		return ret;
	}

	//----------------------
	// マナウォール
	//----------------------
	public float ManaWallAbirity(float _damage)
	{
		// Scales damage the same way, then pays it from MP. If MP covers it, the MP is spent and 0
		// is returned. Otherwise the remainder is returned and the MP is emptied; for example, 300
		// against 120 MP returns 180.
		float ret = _damage;
		
		float tempDamage = _damage;
		bool isManaWall = false;
		
		ActorPlayer actor = this.StateHolder.GetActorPlayer;
		if (null == actor)
		{
			return ret;
		}
		
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			
			if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.MANA_WALL)
			{
				continue;
			}
			
			tempDamage = (int)(tempDamage * data.PassiveAbirityData.General1 / 1000f / 100f);
			isManaWall = true;
		}
		
		if (!isManaWall)
		{
			return ret;
		}

		if (tempDamage <= actor.CurrentMagicPoint)
		{
			actor.OnMagicControl(-tempDamage, true, false, true);
			ret = 0;
		}
		else
		{
			ret = tempDamage - actor.CurrentMagicPoint;
			if ((int)actor.CurrentMagicPoint > 0)
			{
				actor.OnMagicControl(-actor.CurrentMagicPoint, true, false, true);
			}
		}

		return ret;
	}

	//--------------------
	// 気絶値増加
	//--------------------
	public float FaintUpAbirity()
    {
        // Sums General1 as thousandths over every live FAINT_UP entry.
        float ret = 0f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.FAINT_UP)
            {
                continue;
            }
            ret += data.PassiveAbirityData.General1 / 1000f;
        }

        return ret;
    }

	//--------------------
	// クリティヒットアップ
	//--------------------
	/// <summary>
	/// パッシブのクリティカル率アップ値
	/// </summary>
	/// <returns></returns>
	public float CriticalUpAbirity()
    {
        // Sums General1 as thousandths over every live CRITICAL_UP entry.
        float ret = 0f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.CRITICAL_UP)
            {
                continue;
            }
            ret += data.PassiveAbirityData.General1 / 1000f;
        }

        return ret;
    }

	//--------------------
	// コンボ数に応じクリティカル倍率アップ
	//--------------------
	/// <summary>
	/// パッシブのコンボクリティカル倍率アップ値
	/// </summary>
	/// <returns></returns>
	public float ChainCriticalUpAbirity()
    {
        // Sums General1 as thousandths over every live COMBO_CRIT_UP entry.
        float ret = 0f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.COMBO_CRIT_UP)
            {
                continue;
            }
            ret += data.PassiveAbirityData.General1 / 1000f;
        }

        return ret;
    }

	//--------------------
	// 無消費
	//--------------------
	/// <summary>
	/// 無消費の確認
	/// </summary>
	public bool MpNoUseAbirity()
    {
        // The first live MP_NO_USE entry alone decides. Random.Range with ints returns 0..99,
        // which is compared with General1 as thousandths, so 30000 gives a 30% chance.
        foreach (ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.MP_NO_USE)
            {
                continue;
            }
            
            int noneNum = UnityEngine.Random.Range(0, 100);
            float rate = data.GetGeneral(1) / 1000f;
            return (noneNum < rate);
        }
        return false;
    }
	
	
	//--------------------
	// ガード時カウントを下げるアビリティを調べる
	//--------------------
	/// <summary>
	/// ガードゲージ減少(硬化魔法)
	/// </summary>
	public float GuardgaugeReductionAbirity()
    {
        // Sums General1 as thousandths over every live GUARDGAUGE_REDUCTION entry.
        float ret = 0f;
        foreach (ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.PassiveAbirityData.Pattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.GUARDGAUGE_REDUCTION)
            {
                continue;
            }
            ret += data.GetGeneral(1) / 1000f;
        }

		return ret;
	}
	
	//----------------------
	// オートガード判定
	//----------------------
	public bool AutoGuardAbirity()
	{
		
		bool ret = true;
		
		// True while any live AUTO_GUARD entry is held.
		ret = false;
		for (int i = 0; i < this.PassiveAbirityList.Count; ++i)
		{
			ActorCharPassiveAbirity.CharAbirityData data = this.PassiveAbirityList[i];	
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
			if (data.GetPattern != (int)PassiveAbirityCategory.AUTO_GUARD)
			{
				continue;
			}
			ret = true;
			break;
		}
		
		return ret;
	}
	
	//----------------------
	// ヘイトコントロール
	//----------------------
	public float HateControlAbirity()
    {
        // Net hate adjustment: General1 as thousandths is added when General2 is 0 and subtracted
        // when it is 1. Other General2 values count for nothing.
        float ret = 0f;
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
			if (this.PassiveAbirityLifeTimeJadge(data))
			{
				// アビリティ消滅
				continue;
			}
            if (data.GetPattern != (int)PassiveAbirityCategory.HATE_CONTROL)
            {
                continue;
            }
            if (data.GetGeneral(2) == 0)
            {
                ret += data.GetGeneral(1) / 1000f;
            }
			else if (data.GetGeneral(2) == 1)
            {
                ret -= data.GetGeneral(1) / 1000f;
            }
        }

        return ret;
    }
    
    // ヘイト調整
    public float FixHateValue(float val)
    {
        // Scales a hate value by the first live ADNORMALITY entry of kind HATE_CONTROL or
        // ATTRACT_ATTENTION, using the row's General8 as hundred-thousandths. For example, 150000
        // turns 10 into 15, and a General8 of 0 or less sets the value to 0.
        foreach(ActorCharPassiveAbirity.CharAbirityData data in this.PassiveAbirityList)
        {
            bool targetting = ((data.GetGeneral(1) == (int)PassiveAbirityAbnormalityPattern.HATE_CONTROL) ||
                               (data.GetGeneral(1) == (int)PassiveAbirityAbnormalityPattern.ATTRACT_ATTENTION));
			if (targetting)
            {
			    if ((data.GetPattern == (int)PassiveAbirityCategory.ADNORMALITY) && (!this.PassiveAbirityLifeTimeJadge(data)))
				{
					if (data.PassiveAbirityData.General8 > 0)
				    {
				        val *= data.PassiveAbirityData.General8 / 100000f;
				    }
				    else
				    {
				        val = 0f;
				    }
					break;
				}
			}
	    }
	    return val;
	}

}
