/*
 * Runs once after login to read the birthday status and product list, then starts the store with
 * those products as consumables; a single listener instance receives the store callbacks. A
 * purchase creates a payment on the server, asks the store to pay, and waits until ProcessPurchase
 * or OnPurchaseFailed sets IsPaid. It then sends the receipt to the server. The store purchase is
 * confirmed only after the server accepts the receipt, so an unconfirmed one stays pending in the
 * store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using FFOAPI;

/// <summary>
/// 魔石の課金：商品一覧と生年月の有無をサーバーから読み、ストアで支払い、サーバーに付与させる。
/// 年齢ごとの月の上限はサーバーが購入の作成時に見る（is_birth_payment_over）
/// </summary>
public class FFOPurchaseUtility : IStoreListener
{
	/// <summary>購入の結果</summary>
	public enum PurchaseEndState
	{
		SUCCESS,
		LIMITOVER,
		FAILED,
	}

	/// <summary>魔石の商品一覧</summary>
	public static List<PaymentListReturn.PaymentProduct> CrystalDataList = new List<PaymentListReturn.PaymentProduct>();

	/// <summary>生年月が未登録か（未登録なら購入の前に年齢を入力する）</summary>
	public static bool NotHaveBirthdayData = true;

	private static FFOPurchaseUtility _instance;

	private IStoreController Controller;

	// ストアの支払いの結果（null: 待ち）
	private bool? IsPaid;
	private Product PaidProduct;

	/// <summary>
	/// ログイン後に呼ぶ：生年月の有無と商品一覧を読み、その商品でストアを始める
	/// </summary>
	public static Coroutine Initialize()
	{
		return NORVIRIX.CoroutineManager.StartCR( InitializeCR() );
	}

	private static IEnumerator InitializeCR()
	{
		yield return HttpLitJsonRequest.PaymentCheckBirth( ( _ret ) => {
			// An empty or missing birth value counts as not registered.
			NotHaveBirthdayData = string.IsNullOrEmpty( _ret.birth );
		} );
		yield return HttpLitJsonRequest.PaymentList( ( _ret ) => {
			// A null product array becomes an empty list.
			CrystalDataList = new List<PaymentListReturn.PaymentProduct>( _ret.payment_products ?? new PaymentListReturn.PaymentProduct[0] );
		} );

		// Each call replaces the listener. Controller stays null until the store reports
		// OnInitialized.
		_instance = new FFOPurchaseUtility();
		var builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );
		foreach( var product in CrystalDataList )
		{
			builder.AddProduct( product.product_id, ProductType.Consumable );
		}
		UnityPurchasing.Initialize( _instance, builder );
	}

	/// <summary>
	/// 購入：サーバーに購入を作り（上限を超えるなら LIMITOVER）、ストアで支払い、レシートで魔石を付与させる
	/// </summary>
	public static void Purchase( string _productId, Action<PurchaseEndState, UserGemsReturn> _callback )
	{
		NORVIRIX.CoroutineManager.StartCR( PurchaseCR( _productId, _callback ) );
	}

	private static IEnumerator PurchaseCR( string _productId, Action<PurchaseEndState, UserGemsReturn> _callback )
	{
		// FAILED is kept for every outcome except the two below: no payment from the server, an
		// unsuccessful payment, a store not ready, a failed store payment, or a rejected receipt.
		var state = PurchaseEndState.FAILED;
		UserGemsReturn gems = null;
		LoadingAnimetion.Start();

		PaymentCreateReturn payment = null;
		yield return HttpLitJsonRequest.PaymentCreate( _productId, ( _ret ) => { payment = _ret; } );

		// The age limit is checked before the store is ever asked.
		if( payment != null && payment.is_birth_payment_over )
		{
			state = PurchaseEndState.LIMITOVER;
		}
		else if( payment != null && payment.is_success && _instance != null && _instance.Controller != null )
		{
			// ストアで支払う
			_instance.IsPaid = null;
			_instance.Controller.InitiatePurchase( _productId );
			// The loop ends only when a store callback sets IsPaid.
			while( _instance.IsPaid == null )
			{
				yield return null;
			}

			if( _instance.IsPaid == true )
			{
				Product product = _instance.PaidProduct;
				PaymentUpdateReturn update = null;
				yield return HttpLitJsonRequest.PaymentUpdate( payment.payment_id, product.receipt, ( _ret ) => { update = _ret; } );
				if( update != null && update.is_success )
				{
					// Confirmed only once the server has accepted the receipt. Otherwise the
					// purchase stays pending in the store.
					_instance.Controller.ConfirmPendingPurchase( product );
					MainMenuCommonManager.AceessHeader( update.header );
					yield return HttpLitJsonRequest.GetGemsUser( ( _ret ) => { gems = _ret; } );
					state = PurchaseEndState.SUCCESS;
				}
			}
		}

		LoadingAnimetion.End();
		// The callback runs once at the end in every case, and gems stays null unless the state is
		// SUCCESS.
		if( _callback != null )
		{
			_callback( state, gems );
		}
	}

	//===ストア

	public void OnInitialized( IStoreController _controller, IExtensionProvider _extensions )
	{
		Controller = _controller;
	}

	public void OnInitializeFailed( InitializationFailureReason _error )
	{
		Debug.LogWarning( "ストアの初期化に失敗しました:" + _error );
		// With no controller, every later purchase ends as FAILED without reaching the store.
		Controller = null;
	}

	/// <summary>支払い済み：サーバーが付与するまで保留にしておく</summary>
	public PurchaseProcessingResult ProcessPurchase( PurchaseEventArgs _e )
	{
		PaidProduct = _e.purchasedProduct;
		IsPaid = true;
		// Pending keeps the purchase open until ConfirmPendingPurchase is called in PurchaseCR.
		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed( Product _product, PurchaseFailureReason _reason )
	{
		Debug.Log( "購入に失敗しました:" + _product.definition.id + " " + _reason );
		PaidProduct = null;
		IsPaid = false;
	}
}
