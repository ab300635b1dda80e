/*
 * Plays a particle effect for the square kind in MenuSugorokuConst.StoppedSquare. The kind maps to
 * an EffectState, the state to a prefab name, and a matching template from EffectList is cloned,
 * tinted for soul squares, optionally parented, and run by a coroutine that hides and destroys it
 * after its duration. PlayingList records live clones so OnDisable can destroy those still
 * running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SugorokuEffectView : MonoBehaviour
{
	/// <summary>
	/// Templates searched by GameObject name in FindEffectObject; they are cloned, not played
	/// directly.
	/// </summary>
	[SerializeField]
	private List<GameObject> EffectList = null;

	/// <summary>
	/// Clones currently playing; PlayEffect adds each one and ExecuteEffect removes it when done.
	/// </summary>
	[SerializeField]
	private List<GameObject> PlayingList = new List<GameObject>();

	/// <summary>
	/// 初期化が終了しているかのフラグ
	/// </summary>
	private bool isInitialized = false;

	/// <summary>
	/// Start colours applied to soul particles by soul name; orange has no entry and keeps the
	/// prefab colours.
	/// </summary>
	private Color BlueSoul = new Color(0.258f, 0.509f, 1.0f);
	private Color PurpleSoul = new Color(0.439f, 0.219f, 1.0f);
	private Color RedSoul = new Color(1.0f, 0.313f, 0.313f);
	private Color YellowSoul = new Color(1.0f, 0.878f, 0.439f);
	private Color GreenSoul = new Color(0.235f, 0.705f, 0.313f );

	private Dictionary<EffectState, string> EffectNameDic = new Dictionary<EffectState, string>() {
		{ EffectState.UpGradeFacility,		"eff_sgrk_SisetuUp" },
		{ EffectState.LoopBonus, "eff_sgrk_LoopBonus" },
		{ EffectState.Special, "eff_sgrk_SpecialMass" },
		{ EffectState.Gil, "eff_sgrk_NormalMass_gill" },
		{ EffectState.Mana, "eff_sgrk_NormalMass_mana" },
		{ EffectState.Soul, "eff_sgrk_NormalMass_soul" },
		{ EffectState.Normal, "eff_sgrk_NormalMass" },
		{ EffectState.ChangeFrianedUnit, "eff_sgrk_CharChange" },
		{ EffectState.FriendBonus, "eff_sgrk_FriendBonus" },
	};

	/// <summary>
	/// Kinds that PlayUnitStopSquareEffect reacts to; "FACILITY" is not here and plays through
	/// PlayUpgradeFacilityEffect.
	/// </summary>
	private List<string> StopPlayEffect = new List<string>() {
		"START/GOAL",
		"GIL",
		"MANA",
		"SOUL",
		"ITEM"
	};

	// エフェクトの種類
	public enum EffectState
	{
		None = -1,
		UpGradeFacility, // 施設
		LoopBonus,       // 周回ボーナス
		Special,		 // 特殊
		Gil,			 // Gill
		Mana,			 // マナ
		Soul,			 // 御魂
		Normal,			 // ノーマル
		ChangeFrianedUnit, // フレンドチェンジ
		FriendBonus,		// フレンドボーナス
	}

	public enum SoulList
	{
		None = -1,
		// 青
		Blue = 0,
		// 紫
		Purple,
		// 赤
		Red,
		// 橙
		Orange,
		// 黄
		Yellow,
		// 緑
		Green,
	}

	/// <summary>
	/// マス停止時に止まったマスによって再生するエフェクト
	/// </summary>
	/// <param name="_parent">親</param>
	/// <returns>再生時間</returns>
	public float PlayUnitStopSquareEffect( Transform _parent = null )
	{
		// Returns -1 when the kind is not listed; otherwise PlayEffect's result, which can also be
		// -1.
		foreach( string stopSquareEffect in StopPlayEffect ) {

			if( stopSquareEffect.Equals( MenuSugorokuConst.StoppedSquare.square_kind) ) {
				return PlayEffect( _parent);
			}
		}
		return -1;
	}


	/// <summary>
	/// 施設のエフェクトを実行する
	/// </summary>
	/// <param name="_parent">親</param>
	/// <returns>再生時間</returns>
	public float PlayUpgradeFacilityEffect(Transform _parent = null)
	{
		// Still reads the stopped square's kind, so it plays the facility effect only when that
		// kind is "FACILITY".
		return PlayEffect(_parent);
	}

	/// <summary>
	/// エフェクトを再生
	/// </summary>
	/// <param name="_parent">親</param>
	/// <returns>再生時間</returns>
	public float PlayEffect(  Transform _parent = null )
	{

		// Default of 3 seconds; any soul particle with a longer duration extends it.
		float duration = 3.0f;

		string name = FindEffectName( MenuSugorokuConst.StoppedSquare.square_kind );

		// Unknown kinds give an empty name and nothing is played.
		if(string.IsNullOrEmpty(name) ) { return -1; }

		GameObject findObj = null;

		// Every call currently gets 1.1, which FindEffectObject writes onto the templates.
		float scale = GetEffectScaleSize();

		findObj = FindEffectObject(name, scale);

		if(findObj == null ) { return -1; }


		List<ParticleSystem> SoulObjList = new List<ParticleSystem>();

		if ( MenuSugorokuConst.StoppedSquare.square_kind == "SOUL" ) {
			SetSoulEffect( MenuSugorokuConst.StoppedSquare.square_kind_id,findObj, ref SoulObjList );
		}

		PlayingList.Add( findObj );

		foreach (ParticleSystem particle in SoulObjList)
		{
			// The longest particle wins, e.g. durations 2 and 4 give 4 seconds.
			if ( duration < particle.duration ) { duration = particle.duration; }
		}

		if(_parent != null)
		{
			// Resetting the local transform puts the clone exactly on the parent's origin at unit
			// scale, overriding the scaled template.
			findObj.transform.SetParent(_parent);
			findObj.transform.localPosition = Vector3.zero;
			findObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
			findObj.transform.localScale = Vector3.one;
		}

		// The duration is returned so callers can wait for the effect to end.
		StartCoroutine(ExecuteEffect(findObj, duration));
		return duration;
	}


	/// <summary>
	/// 止まったマスの種類によって再生するエフェクト名を取得
	/// </summary>
	/// <param name="_kind">止まったマスの種類</param>
	/// <returns></returns>
	private string FindEffectName( string _kind )
	{
		string EffectName = string.Empty;
		EffectState tempEffectState = SquareKindToEffectState(_kind);

		if ( tempEffectState == EffectState.None ) {
			Debug.Log( "Missing Sugoroku Effect : square_kind " + _kind );
		}


		// A state with no entry, including None, yields an empty name, which PlayEffect treats as
		// "nothing to play".
		if ( EffectNameDic.TryGetValue( tempEffectState, out EffectName ) ) {
			// 問題なし
		} else {
			Debug.LogWarning( "Missing Sugoroku Effect : EffectName " + tempEffectState.ToString() );
			EffectName = string.Empty;
		}

	
		return EffectName;
	}

	/// <summary>
	/// 名前が引数と同じものを探し、そのオブジェクトを返す
	/// </summary>
	/// <param name="_name">検索する名前</param>
	/// <returns>検索された名前</returns>
	private GameObject FindEffectObject(string _name, float _scale)
	{
		GameObject findObj = null;
		foreach(GameObject effect in EffectList )
		{
			// The scale is written onto every template visited up to and including the match, so
			// the clone inherits it.
			if ( 0 < _scale ) {
				effect.transform.localScale = new Vector3( _scale, _scale, _scale );
			}
			if( effect.name.Equals( _name) )
			{
				// Only the first template with the exact name is cloned.
				findObj = FFO.Instantiate<GameObject>(effect);
				break;
			}
		}

		if (findObj == null) {
			Debug.LogWarning( "Missing Sugoroku Effect : GameObject " );
		}
		
		return findObj;
	}

	/// <summary>
	/// 御魂エフェクトの色を設定する
	/// </summary>
	private void SetSoulEffect( int _squareID, GameObject _effect, ref List<ParticleSystem> _list )
	{
		// soul1 and soul2 are found under a child named "null"; either may be absent.
		Transform trnas1 = _effect.transform.Find("null/soul1");
		ParticleSystem soul1Particle = null;

		if ( trnas1 != null ) {
			soul1Particle = trnas1.GetComponent<ParticleSystem>();
		}

		Transform trnas2 = _effect.transform.Find("null/soul2");
		ParticleSystem soul2Particle = null;

		if ( trnas2 != null ) {
			soul2Particle = trnas2.GetComponent<ParticleSystem>();
		}

		// Walks direct children only; each one with a ParticleSystem looks up the soul by the
		// square's id and is added to the list used for the duration.
		foreach ( Transform transform in _effect.transform)
		{
			ParticleSystem test = transform.gameObject.GetComponent<ParticleSystem>();
			

			if( test != null ) {
				FFO_LocalMaster.soulsSoul soul = LocalMasterDataManager.GetSoul( _squareID );

				Color SoulColor = new Color(0,0,0);

				switch ( soul.name) {
					case "緑の御魂":
						SoulColor = GreenSoul;
						break;
					case "黄の御魂":
						SoulColor = YellowSoul;
						break;
					case "赤の御魂":
						SoulColor = RedSoul;
						break;
					case "青の御魂":
						SoulColor = BlueSoul;
						break;
					case "紫の御魂":
						SoulColor = PurpleSoul;
						break;
				}


				// Orange souls keep the prefab colours of soul1 and soul2.
				if ( soul.name != "橙の御魂" ) {
					soul1Particle.startColor = SoulColor;
					soul2Particle.startColor = SoulColor;
				}

				_list.Add( test );
			}
		}
	}

	/// <summary>
	/// 止まったマスに応じたエフェクトの大きさを取得
	/// </summary>
	/// <returns></returns>
	private float GetEffectScaleSize()
	{
		return 1.1f;
	}

	
	/// <summary>
	/// 止まったマスの種類からEffectStateに変換
	/// </summary>
	/// <param name="_squareKind">止まったマスの種類</param>
	/// <returns></returns>
	private EffectState SquareKindToEffectState( string _squareKind )
	{
		// Exact, case-sensitive matches; "ITEM" reuses the normal square effect and any other kind
		// gives None.
		if ( _squareKind == "START/GOAL" ) {
			return EffectState.LoopBonus;
		} else if(_squareKind == "SOUL") {
			return EffectState.Soul;
		} else if(_squareKind == "GIL") {
			return EffectState.Gil;
		} else if(_squareKind == "MANA") {
			return EffectState.Mana;
		} else if(_squareKind == "ITEM") {
			return EffectState.Normal;
		} else if(_squareKind == "FACILITY") {
			return EffectState.UpGradeFacility;
		}

		return EffectState.None;
	}


	/// <summary>
	/// Effectの再生
	/// </summary>
	/// <param name="_effect">エフェクト</param>
	/// <param name="_duration">エフェクト再生時間</param>
	/// <returns></returns>
	private IEnumerator ExecuteEffect(GameObject _effect, float _duration )
	{
		if(_effect.activeSelf == false) {
			_effect.SetActive(true);
		}

		// The clone stays visible for the computed duration before being hidden and destroyed.
		yield return new WaitForSeconds( _duration );

		_effect.SetActive(false);

		if(_effect != null ) {
			Destroy( _effect );
			// Removing it from PlayingList keeps OnDisable from destroying it a second time.
			PlayingList.Remove( _effect );

		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator Start()
	{
		isInitialized = false;

		isInitialized = true;

		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if ( isInitialized == false ) { return; }
	}


	private void OnDisable()
	{
		// Destroys every clone still listed as playing when this component is disabled.
		foreach( GameObject Effect in PlayingList ) {
			Destroy( Effect );
		}
	}
}
