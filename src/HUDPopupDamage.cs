/*
 * Shows one damage or heal number as digit sprites that bounce, drift and fade on the HUD.
 * StartPopupDamage clamps the value, picks a sprite set from the mode and sign, splits the value
 * into digit slots, fixes the start position and random drift, then activates the object. From
 * then on Update calls UpdateNumber every frame. It moves the number using UpdateBounce, fades it
 * after FadeOutStartTime and hides it once ActiveTime has passed since LastModifiedTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//HUDダメージポップアップ
public class HUDPopupDamage : MonoBehaviour
{
	/// <summary>
	/// The player modes choose damage or heal sprites by sign, while Enemy always uses
	/// EnemyDamageNumber.
	/// </summary>
	public enum PopupMode
	{
		Player = 0,
		Player_Magic,
		Enemy,
	}

	//取得用プロパティ
	private RectTransform __Trans;
	public RectTransform Trans {
		get { 
			if (__Trans == null) 
				__Trans = GetComponent<RectTransform>();

			return __Trans; 
		}
	}
	
	private GameObject __GObj;
	private GameObject GObj {
		get {
			if(__GObj == null) 
				__GObj = gameObject;
			return __GObj;
		}
	}

	//プレイヤー用数値スプライト
	[SerializeField]
	private Image[]		NumberImageSpot;
	[SerializeField]
	private Sprite[]	DamageNumber;
	[SerializeField]
	private Sprite[]	HealNumber;

	//モンスター用数値スプライト
	[SerializeField]
	private Sprite[] _EnemyDamageNumber;
	public Sprite[]	EnemyDamageNumber {
		get { return _EnemyDamageNumber; }
	}

	[SerializeField]
	private Sprite[]	MagicDamageNumber;

	[SerializeField]
	private Sprite[]	MagicHealNumber;

	//取得用プロパティ
	[HideInInspector]
	private float	DamagePoint;
	/// <summary>
	/// Tracks the state last set through IsActive.
	/// </summary>
	private bool	_IsActive;

	//表示時間
	[SerializeField]
	public float	_ActiveTime;
	public float	ActiveTime {
		get { return _ActiveTime; }
	}
	
	//表示開始時間
	[SerializeField]
	public float	_FadeOutStartTime;
	public float	FadeOutStartTime {
		get { return _FadeOutStartTime; }
	}
	
	//表示時初速
	[SerializeField]
	public float	_BounceInitSpeed;
	public float	BounceInitSpeed {
		get { return _BounceInitSpeed; }
	}
	
	//表示時重力
	[SerializeField]
	public float	_BounceGravity;
	public float	BounceGravity {
		get { return _BounceGravity; }
	}
	
	//表示反発
	[SerializeField]
	public float	_BounceCoeff;
	public float	BounceCoeff {
		get { return _BounceCoeff; }
	}
	
	//表示ランダムサークル
	[SerializeField]
	public float	_RandomCircleRadius;
	public float	RandomCircleRadius {
		get { return _RandomCircleRadius; }
	}

	//表示倍率
	[SerializeField]
	public float	NormalMagni;
	[SerializeField]
	public float	CritMagni;

	[HideInInspector]
	public Vector3	AttachPos;

	//アクティブ状態の設定及び取得
	public bool IsActive {
		get { return _IsActive; }
		set {
			_IsActive	= value;

			GObj.SetActive( value );
		}
	}
	
	//最後になったのは何時か
	public float LastModifiedTime {
		get;
		private set;
	}

	//初期化されたか
	private bool isInitialized	= false;

	//表示時ポジション
	private Vector3	InitPos;
	//表示時ランダムバウンド
	private Vector3	BounceRand;
	//表示時初速後速度
	private float	BounceSpeed;
	//表示時Y軸バウンド量
	private float	BounceY;
	
	//初期化
	private IEnumerator Start()
	{
		
		isInitialized	= false;

		// Kept hidden until StartPopupDamage activates it.
		IsActive		= false;
		GObj.SetActive(false);

		isInitialized	= true;

		yield break;
	}
	
	//更新
	void Update()
	{
		if ( !isInitialized ) return;

		UpdateNumber();
	}
	
	//ポップアップスタート
	public void StartPopupDamage(Vector3 _pos, float _point, bool _crit, PopupMode _mode , bool _useUIPos = false , float _useUIPosAdjustPosX = 0 , float _useUIPosAdjustPosY = 0 )
	{

		//ダメージ値上限設定
		DamagePoint			= _point;
		// Clamps the value to four digits, so 12345 becomes 9999 and -20000 becomes -9999.
		if ( DamagePoint >= 10000 ) DamagePoint = 9999;
		if ( DamagePoint <= -10000 ) DamagePoint = -9999;

		Sprite[] numberAry;
		
		//スプライト用数値配列の切り替え
		if ( _mode == HUDPopupDamage.PopupMode.Player ) {
			
			// Negative values are heals and use the heal sprites.
			numberAry = (DamagePoint >= 0 ? DamageNumber : HealNumber);
			
		} else if ( _mode == HUDPopupDamage.PopupMode.Player_Magic ) {

			numberAry = (DamagePoint >= 0 ? MagicDamageNumber : MagicHealNumber);
		} else {
			
			numberAry	= EnemyDamageNumber;
		}
		
		//先ほどまでの情報をすべて消去
		DamagePoint			= Mathf.Abs( DamagePoint );
		// Restarts the lifetime clock that UpdateNumber reads.
		LastModifiedTime	= Time.time;
		// This offset grows by 15 for each shown digit below, so a three-digit value ends at -30.
		AttachPos.x			= -75;
		
		//表示座標決定
		if ( !_useUIPos ) {

			InitPos				= InGameHUD.WorldToHUDTransPoint(_pos);

		} else {


			// Here _pos is converted into the parent's local space instead of going through the
			// world-to-HUD mapping, then shifted by the given offsets.
			InitPos				= transform.parent.InverseTransformPoint( _pos );
			InitPos				+= new Vector3( _useUIPosAdjustPosX, _useUIPosAdjustPosY, 0 );

		}
		// Random drift offset scaled by screen height, with z zeroed so the number stays in the
		// HUD plane.
		BounceRand			= UnityEngine.Random.insideUnitSphere * RandomCircleRadius * Screen.height;
		BounceRand.z		= 0;
		BounceSpeed			= BounceInitSpeed;
		BounceY				= 0;

		//数値を描画シーンに反映
		//表示位置をずらしながら描画内容を変更していく
		for( int i=0 ; i<NumberImageSpot.Length ; ++i )
		{
			// numberPoint becomes 10^i, the place value shown by slot i.
			int numberPoint		= 1;
			for( int j=0 ; j<i ; ++j) numberPoint *= 10;

			//最大桁数以外
			if ( i > 0 && numberPoint > DamagePoint )
			{
				// Slots above the highest digit are hidden. Slot 0 always shows, so 0 displays as
				// a single 0.
				NumberImageSpot[i].gameObject.SetActive( false );
			} else {
				SetAlphaToNumberImage( i , 1f );

				// For 305, slot 0 gets 5, slot 1 gets 0, slot 2 gets 3 and slot 3 is hidden. The
				// fraction is dropped, and the sprite array needs entries 0 to 9.
				var number			= (int)DamagePoint / numberPoint % 10;
				NumberImageSpot[i].sprite	= numberAry[number];
				NumberImageSpot[i].gameObject.SetActive( true );

				//次の数値用に座標をずらす
				AttachPos.x			+= 15;
			}

		}
		
		//表示座標設定
		//バウンドするが、基準点から生成される場所をランダム化しておく
		//ダメージ時倍率強化
		var magni				= NormalMagni;
		if( _crit )
			magni				= CritMagni;
		Trans.localScale		= new Vector3( magni , magni , magni );
		// Sets position and full alpha before the object becomes visible.
		UpdateNumber();
		
		IsActive				= true;
	}

	private void SetAlphaToNumberImage( int _index , float _alpha ) {
		
		var col							= NumberImageSpot[_index].color;
		col.a							= _alpha;
		NumberImageSpot[_index].color	= col;
	}

	//追加ダメージ数値の更新
	private void UpdateNumber()
	{
		// Time since StartPopupDamage; everything below is driven from it.
		float elapsedTime	= Time.time - LastModifiedTime;
		//活性化時間を監視し
		//時刻が過ぎていた際は
		if ( ActiveTime < elapsedTime )
		{
			IsActive		= false;
			return;
		}

		float currentRatio	= elapsedTime / ActiveTime;

		//バウンド処理更新
		UpdateBounce();

		//ビヘイビア管理側で即時の位置を更新し
		//内部によって
		Trans.localPosition	= InitPos + BounceRand * currentRatio + Vector3.up * BounceY;
		Trans.localPosition	+= AttachPos;
		
		//表示完了秒数の少し前から
		//徐々にアルファを0にしていく
		if ( elapsedTime < FadeOutStartTime )return;

		// Alpha falls linearly from 1 at FadeOutStartTime to 0 at ActiveTime; with ActiveTime 1
		// and FadeOutStartTime 0.6, an elapsed 0.8 gives 0.5.
		float targetAlpha	= 1f - (elapsedTime - FadeOutStartTime) / (ActiveTime - FadeOutStartTime);
		
		//監視しているUIの表示を徐々に透明化していく
		for( int i=0 ; i<NumberImageSpot.Length ; ++i )
		{
			//表示していない場合は、表示している数を知る必要が無いのでbreak
			if ( !NumberImageSpot[i].gameObject.activeSelf ) break;
			
			//各数値をフェードアウトする
			SetAlphaToNumberImage( i , targetAlpha );
		}
	}

	//バウンドを更新
	private void UpdateBounce()
	{
		//表示時バウンドアニメーション再現
		BounceSpeed			-= Time.deltaTime * BounceGravity;
		// Per-frame integration in which gravity lowers the speed and the speed moves BounceY.
		BounceY				+= BounceSpeed * Time.deltaTime;
		
		if( BounceY < 0 )
		{
			BounceY			= 0;
			// On reaching the ground the speed reverses, scaled by BounceCoeff, so -200 with 0.5
			// becomes 100.
			BounceSpeed		= -BounceCoeff * BounceSpeed;
		}
	}

	///数値表示サイズの初期化
	public void InitNumberImageSize(Vector2 pInitSize)
	{
		for( int i=0 ; i<NumberImageSpot.Length ; ++i )
		{
			// Gives every digit slot the same size, hidden slots included.
			NumberImageSpot[i].rectTransform.sizeDelta = pInitSize;
		}
	}

}
