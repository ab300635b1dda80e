/*
 * Drives one marker on the quest map: it holds the normal, hard and extra quest of one quest
 * archetype, shows the sprite and clear markers for the chosen difficulty, keeps a list of
 * neighbouring points and plays an appear animation. SetQuest picks the three quests, then calls
 * SetDefficult with the menu's current difficulty. SetDefficult swaps the sprite and passes the
 * matching quest to UpdateQuest, which sets the clear, complete and count markers. A tap reaches
 * OnTapPoint, which hands this point to Callback. PlayAnime must run before EndAnime, because
 * EndAnime destroys the particle object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuQuestMapPoint : MonoBehaviour
{
	[HideInInspector] public MenuQuestMap QuestMap;	  //!< 所属するクエストマップ
	/// <summary>
	/// Serialized so links made in the editor persist; SetAdjacent, RemoveAdjacent and
	/// UpdateAdjacent only change this point's own list, so a two-way link needs a call on each
	/// point.
	/// </summary>
	[SerializeField] List<MenuQuestMapPoint> _Adjacent = new List<MenuQuestMapPoint>();    //!< 隣接するポイント
	public List<MenuQuestMapPoint> Adjacent {get{return _Adjacent;}}

	[SerializeField] private Image	   PointImage;	   //!< 表示するマップポイント
	[SerializeField] private Sprite    NormalSprite;   //!< 通常
	[SerializeField] private Sprite     HardSprite;	   //!< ハード
	[SerializeField] private Sprite    ExtraSprite;	   //!< エクストラ

	[SerializeField] private GameObject   ClearObj;   //!< ミッションクリアオブジェ
	[SerializeField] private GameObject CompleteObj;  //!< ミッション全クリアオブジェ
	[SerializeField] private RarityIcon     RarityIcon;	 //!< ミッションレアリティアイコン

	[SerializeField] private GameObject	   BossIcon;	 //!< ボスマップ

	[SerializeField] private UnityEngine.UI.TweenMain				_Tween;			//!< 表示演出
	[SerializeField] private UnityEngine.UI.TweenAlpha				_EffectTweenA;	//!< エフェクト演出
	[SerializeField] private UnityEngine.UI.TweenScale				_EffectTweenS;	//!< エフェクト演出
	[SerializeField] private UnityEngine.CanvasGroup				_CanvasGroup;	//!< 表示調整用

	//----------
	int			_ID;			//!< マップポイントのID
	/// <summary>
	/// Invoked by OnTapPoint with this point; while null, taps do nothing.
	/// </summary>
	public Action<MenuQuestMapPoint>  Callback;		 //!< クリック時のコールバック

	/// <summary>
	/// Each of these stays null when the archetype has no quest of that difficulty.
	/// </summary>
	FFOAPI.Quest _Normal;	//!< 通常のクエストデータ
	FFOAPI.Quest   _Hard;	//!< ハードのクエストデータ
	FFOAPI.Quest  _Extra;	//!< エクストラのクエストデータ

	[SerializeField] private CommonButton  _PointButton;    //!< ポイントのボタン
	[SerializeField] private GameObject			PointObj;	//!< ポイントの子供
	[SerializeField] private GameObject		  EffectObj;	//!< エフェクトオブジェ
	[SerializeField] private GameObject			Particle;	//!< パーティクル
	//----------
	public UnityEngine.CanvasGroup  CanvasGroup{get{return _CanvasGroup;}}
	public int ID { set { _ID = value; } get { return _ID; } }
	public FFOAPI.Quest Normal { get { return _Normal;} }
	public FFOAPI.Quest   Hard { get { return   _Hard;} }
	public FFOAPI.Quest  Extra { get { return  _Extra;} }
	/// <summary>
	/// Reads and writes BossIcon's active state directly, so no separate flag can drift from what
	/// is shown.
	/// </summary>
	public bool IsBoss { get { return BossIcon.activeSelf; } set { BossIcon.SetActive(value); } }
	public CommonButton PointButton { get { return _PointButton; } }
	/// <summary>
	/// Backed by the Particle object, so it can only be used before EndAnime destroys that object.
	/// </summary>
	public bool IsParticle { get { return Particle.activeSelf; } set { Particle.SetActive(value); } }
	bool isInitialized = false;

	IEnumerator Start()
	{
		this.isInitialized = false;
		this.isInitialized = true;
		yield break;
	}


	// Update is called once per frame
	void Update()
	{
		if (!this.isInitialized) { return; }
	}

	/// <summary>
	///  クエストの情報をセットする
	/// </summary>
	/// <param name="_questArchetypes"></param>
	public void SetQuest( FFOAPI.QuestListReturn.QuestArchetypes _questArchetypes)
	{
		// クエストの情報
		_Normal = System.Array.Find( _questArchetypes.quests, _ret => _ret.difficulty == "NORMAL" );
 		  // Array.Find returns the first quest whose difficulty string matches exactly, or null;
 		  // an archetype with only NORMAL and HARD quests leaves _Extra null.
 		  _Hard = System.Array.Find( _questArchetypes.quests, _ret => _ret.difficulty ==  "HARD" );
		 _Extra = System.Array.Find( _questArchetypes.quests, _ret => _ret.difficulty == "EXTRA" );

		// A missing difficulty is only logged; UpdateQuest treats the null quest as not cleared.
		if (_Normal == null) Debug.Log(_questArchetypes.quest_archetype_id+"Normalが存在しません");
		if (_Hard == null) Debug.Log(_questArchetypes.quest_archetype_id + "Hardが存在しません");
		if (_Extra == null) Debug.Log(_questArchetypes.quest_archetype_id + "Extraが存在しません");

		// 選択されている難易度で更新
		SetDefficult(MainMenu.QuestData.Defficulty);
	}

	/// <summary>
	/// 自分の持つリストに隣接ポイントを追加する
	/// </summary>
	public void SetAdjacent(MenuQuestMapPoint _point)
	{
		// 自分なら
		if (_point == this) { return; }
		// すでに含むなら
		if (Adjacent.Exists ((MenuQuestMapPoint adjacent) => { return adjacent == _point; })) { return; }

		// The self and duplicate checks above keep each neighbour in the list once.
		Adjacent.Add(_point);
	}
	/// <summary>
	/// 自分の持つリストから隣接ポイントを除外する
	/// </summary>
	public void RemoveAdjacent(MenuQuestMapPoint _point)
	{
		// Removing a point that is not in the list leaves the list unchanged.
		Adjacent.Remove(_point);
	}

	/// <summary>
	/// 隣接ポイントをアップデートする
	/// </summary>
	public void UpdateAdjacent()
	{
		// nullが含まれていたら除外する
		Adjacent.Remove(null);
	}

	

	/// <summary>
	/// 難易度ごとの見た目を調整する
	/// </summary>
	public void SetDefficult(MenuEnums.QUEST_DIFFICULTY _difficult)
	{

		// The default case only sets the normal sprite and skips UpdateQuest, so the markers keep
		// their state from the previous call.
		switch(_difficult)
		{
			case MenuEnums.QUEST_DIFFICULTY.NORMAL:
				PointImage.sprite = NormalSprite;
				UpdateQuest(Normal);
			break;
			case MenuEnums.QUEST_DIFFICULTY.HARD:
				PointImage.sprite = HardSprite;
				UpdateQuest(Hard);
			break;
			case MenuEnums.QUEST_DIFFICULTY.EXTRA :
				PointImage.sprite = ExtraSprite;
				UpdateQuest(Extra);
			break;
		default:
			PointImage.sprite = NormalSprite;
			break;
		}
	}

	/// <summary>
	/// ミッションをセットする
	/// </summary>
	/// <param name="_quest"></param>
	private void UpdateQuest( FFOAPI.Quest _quest )
	{
		int _clearcount = 0;		// クリアしたミッション数
		bool _clearFlg = false;		// クエストをクリアしているか
		// Starts true, so a cleared quest with no countable missions shows the complete marker
		// rather than the clear marker.
		bool _cleardFlg = true;		// 全ミッションをクリアしているか

		// A null quest leaves both flags false and the count at 0, which hides every marker below.
		if( _quest != null )
		{
			// クリアしているか
			_clearFlg = _quest.is_cleared;

			// クリアしていればクリアカウント
			foreach( FFOAPI.QuestMission _mission in _quest.missions )
			{
				// Missions of type "ALL" count neither toward the cleared number nor against full
				// completion.
				if( _mission.type == "ALL"){ continue; }

				if( _mission.is_cleared )
				{
					_clearcount++;
				}
				else
				{
					_cleardFlg = false;
				}
			}
		}

		// Example: a cleared quest with three countable missions, two cleared, gives count 2 and
		// _cleardFlg false, so ClearObj shows, CompleteObj hides and the icon gets 2.
		if ( _clearFlg )
		{
			CompleteObj.SetActive( _cleardFlg );
			ClearObj.SetActive( !_cleardFlg );
		}
		else
		{
			CompleteObj.SetActive( false );
			ClearObj.SetActive( false );
		}

		// The count icon appears only when at least one countable mission is cleared.
		if ( 0 < _clearcount )
		{
			RarityIcon.SetIcon( _clearcount, global::RarityIcon.RariytPositioning.Center, 20f);
			RarityIcon.gameObject.SetActive(true);
		}
		else
		{
			RarityIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// アニメを再生する
	/// </summary>
	/// <returns>パーティクルの再生が始まる時間を返却する</returns>
	public float PlayAnime(float _delay)
	{
		// 0にしないと開いた後にUIをいじればでかい
		this._Tween.gameObject.transform.localScale = Vector3.zero;
		// Both start from zero scale so the tweens grow them from nothing.
		this._EffectTweenA.gameObject.transform.localScale = Vector3.zero;

		// The same delay on all three tweens makes the point and its effect start together.
		this._Tween.delay = _delay;
		this._EffectTweenA.delay = _delay;
		this._EffectTweenS.delay = _delay;

		this._Tween.Play();
		this._EffectTweenA.Play();
		this._EffectTweenS.Play();

		//パーティクルのスタートタイムを設定
		Particle.GetComponent<ParticleSystem>().startDelay = _delay + 0.2f;

		//パーティクルを表示
		Particle.SetActive(true);

		// Matches the particle start delay; a delay of 0.5 returns 0.7.
		return _delay + 0.2f;
	}

	public void EndAnime()
	{
		//パーティクルを非表示
		Destroy( Particle );
	}

	/// <summary>
	/// タップされたら
	/// </summary>
	public void OnTapPoint()
	{
		// With no callback set, a tap is ignored.
		if (Callback != null)
		{
			Callback(this);
		}
    }
}
