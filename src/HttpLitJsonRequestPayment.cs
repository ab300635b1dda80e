/*
 * Wraps the purchase calls on the shared Request path. The list and the birth check send only the
 * session, PaymentCreate sends a product id, and PaymentUpdate sends the payment id with the
 * receipt string.
 */
using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// 課金 (FFOPurchaseUtility): 商品一覧、生年月の確認、購入の作成と完了
/// </summary>
public static partial class HttpLitJsonRequest
{
	public static Coroutine PaymentList( Action<PaymentListReturn> _callback )
	{
		return Request( "PaymentList", null, _callback );
	}

	public static Coroutine PaymentCheckBirth( Action<PaymentCheckBirthReturn> _callback )
	{
		return Request( "PaymentCheckBirth", null, _callback );
	}

	public static Coroutine PaymentCreate( string _productId, Action<PaymentCreateReturn> _callback )
	{
		return Request( "PaymentCreate", Params( "product_id", _productId ), _callback );
	}

	public static Coroutine PaymentUpdate( int _paymentId, string _receipt, Action<PaymentUpdateReturn> _callback )
	{
		return Request( "PaymentUpdate", Params( "payment_id", _paymentId, "receipt", _receipt ), _callback );
	}
}
