/*
 * Wraps LitJSON serialization and a WWW request coroutine. The static constructor registers
 * converters so that floats are written as doubles, and JSON doubles and ints can fill float and
 * long members. API_CR waits until the shared ConnectWaiting flag is clear, then sends a GET or a
 * form POST and polls it each frame with an optional timeout. It checks the response with
 * DetectWWWError, deserializes the body through ToClass, and clears the flag on every exit path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

/// <summary>
/// LitJSON+WWWのラッパークラス。
/// </summary>
public class LitJSONWrapper
{
	// コールバック時にここを見て待機する
#pragma warning disable CS0169
	public static bool ConnectWaiting { get; private set; }
#pragma warning restore

	// float / long の LitJSON エクスポーター・インポーター
	private static ExporterFunc<float> VectorSingleExporter = (float obj, JsonWriter writer) => { writer.Write(Convert.ToDouble(obj)); };
	/// <summary>
	/// Narrows a double read from JSON into a float target member.
	/// </summary>
	private static ImporterFunc<double,float> FloatSingleImporter = (double input) => { return Convert.ToSingle(input); };
	/// <summary>
	/// Widens a JSON int into a long target member.
	/// </summary>
	private static ImporterFunc<int, long> Int64Importer = (int input) => { return Convert.ToInt64(input); };

	/// <summary>
	/// コンストラクタ内で行う初期化
	/// </summary>
	static LitJSONWrapper()
	{
		// These registrations run once, before the class's first member is used.
		JsonMapper.RegisterExporter<float>( VectorSingleExporter );
		JsonMapper.RegisterImporter<double,float>( FloatSingleImporter );
		JsonMapper.RegisterImporter<int,long>( Int64Importer );
		ConnectWaiting = false;
	}

	/// <summary>
	/// JSONシリアライズ
	/// </summary>
	/// <param name="_obj">シリアライズしたいClass/Structのオブジェクト</param>
	/// <returns></returns>
	public static string ToJSON( object _obj )
	{
		return JsonMapper.ToJson( _obj );
	}

	/// <summary>
	/// JSONデシリアライズ
	/// </summary>
	/// <returns>デシリアライズ結果</returns>
	/// <param name="_json">デシリアライズしたいJSON文字列</param>
	/// <typeparam name="T">デシリアライズ先のクラスの型</typeparam>
	public static T ToClass<T>( string _json )
	{
		// When a JsonException is caught, default(T) is returned, which is null for classes. Other
		// exception types propagate.
		T _obj = default(T);

		try{
			_obj = JsonMapper.ToObject<T>( _json );
		}
		catch( LitJson.JsonException _e )
		{
			Debug.LogError( "JSONデシリアライズ失敗:" + _e );
			Debug.LogError( _json );
		}
		return _obj;
	}

	/// <summary>
	/// APIコールする際のコルーチン
	/// </summary>
	/// <param name="callback">完了時のコールバック</param>
	/// <param name="uri">APIのURI</param>
	/// <param name="postData">渡したいメソッドがPostだった場合の引数一覧</param>
	/// <param name="timeOutSeconds">タイムアウト処理の待機時間(秒。0だったら無限待ち)</param>
	/// <typeparam name="T">APIのレスポンスを格納するクラス型</typeparam>
	private static IEnumerator API_CR<T>( System.Action<T> callback, string uri, Dictionary<string,string> postData = null, float timeOutSeconds=0f )
	{
		// There is no yield between this check and setting the flag. Requests started through here
		// therefore run one at a time, and later ones wait frame by frame.
		while (ConnectWaiting)
		{
			yield return null;
		}

		ConnectWaiting = true;

		WWW www;

		// A non-null but empty dictionary still produces a POST with no fields.
		if (postData != null){
			WWWForm _form = new WWWForm();

			foreach (var kvp in postData)
			{
				_form.AddField (kvp.Key, kvp.Value);
			}
			www = new WWW(uri, _form);
		} else {
			www = new WWW(uri);
		}

		// Example: with timeOutSeconds of 5, about 5 real seconds are subtracted regardless of
		// Time.timeScale. The method then logs and exits without calling the callback.
		float timeoutRestTime = timeOutSeconds;
		while (!www.isDone)
		{
			if(timeOutSeconds > 0)
			{
				timeoutRestTime -= Time.unscaledDeltaTime;
				if(timeoutRestTime < 0)
				{
					Debug.LogError( "API通信がタイムアウトしました。" );
					ConnectWaiting = false;
					yield break;
				}
			}
			yield return null;
		}
		if ( DetectWWWError( www ) )
		{
			ConnectWaiting = false;
			yield break;
		}

		// Invalid JSON gives default(T), which is still passed to the callback.
		T ret = ToClass<T>( www.text );

		// The flag is cleared before the callback runs, so a request started from the callback
		// does not wait forever.
		ConnectWaiting = false;

		if (callback != null)
		{
			callback ( ret );
		}
	}

	/// <summary>
	/// 通信失敗の確認
	/// </summary>
	/// <returns>false:成功 true:失敗</returns>
	/// <param name="_www">WWW通信のオブジェクト</param>
	private static bool DetectWWWError( WWW _www )
	{
		if(!string.IsNullOrEmpty(_www.error))
		{
			// Error
			Debug.LogError( _www.error );
			return true;
		}
		else if( !_www.responseHeaders.ContainsKey("STATUS") )
		{
			// ステータスコードの確認
			Debug.LogError( "ステータスコードが返ってきません..." );
			return true;
		}
		else if( !_www.responseHeaders["STATUS"].Contains("200 OK") )
		{
			// ステータスコードの確認
			Debug.LogError( _www.responseHeaders["STATUS"] );
			return true;
		}
		return false;
	}
}
