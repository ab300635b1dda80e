/*
 * Estimates the server's current time from the local UTC clock plus an offset recorded once.
 * SyncServerTime stores the server time and the local time at that moment, both in milliseconds
 * since the Unix epoch. The elapsed and remaining time methods shift the local clock by that
 * difference and measure against a given server time. GMT2UTC turns a date header string into a
 * UTC DateTime and falls back to the current time when parsing fails.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// サーバー同期時間機能
/// ローカルの現在時間 + オフセット時間
/// ※ Coroutineは使用しない。
/// </summary>
public class ServerSyncTimeUtil : MonoBehaviour
{
	public static bool UseServerSyncTime = true;


	// UTC基準日 1970年 1月 1日 00:00:00
	public static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);


	// サーバー、ローカルの時間同期済みフラグ
	public static bool isSyncServerTime = false;
	// サーバーUTC時間
	static ulong _syncUtcTime = 0;
	// ローカルの同期時の時間
	static ulong _syncLocalUtcTime = 0;

	// オフセット時間の取得処理
	static public void SyncServerTime(ulong utcTime)
	{
		isSyncServerTime = true;

		_syncUtcTime = utcTime;
		_syncLocalUtcTime = ChangeToUTCTime(GetLocalTime());
	}

	// 時間からUTCへ
	static public ulong ChangeToUTCTime(DateTime time)
	{
		DateTime utcNowTime = time.ToUniversalTime();
		TimeSpan timeSpan = utcNowTime - unixEpoch;

		// Casting to ulong drops the fractional milliseconds.
		ulong utcTime = (ulong)timeSpan.TotalMilliseconds;
		Debug.Log("_syncUtcTime:" + utcTime + " | " + unixEpoch.AddMilliseconds((double)utcTime).ToString("yyy-MM-dd HH:mm"));
		return utcTime;
	}

	// UTCから時間へ
	static public DateTime ChangeDateTime(ulong time)
	{
		return unixEpoch.AddMilliseconds(time);
	}

	// ローカルでの現在時間の取得
	static public DateTime GetLocalTime()
	{
		// 標準時刻を取得
		return DateTime.UtcNow;
	}

	/// <summary>
	/// ヘッダからサーバ日時へ変換
	/// </summary>
	/// <returns>サーバ日時</returns>
	/// <param name="gmt">キャプチャされたヘッダの文字列</param>
	/// <param name="isParseOK">判定</param>
	static public DateTime GMT2UTC(string gmt, out bool isParseOK)
	{
		Debug.Log(string.Format("GMT : {0}", gmt));
		// If parsing throws, this current UTC time is what the method returns, with isParseOK set
		// to false.
		DateTime resTime = DateTime.UtcNow;

		// 例外アクセスを事前に防ぐ
		try
		{
			string parseFormatString = string.Empty;

			// +0539 JST の表記だと解釈が変わるため +0539 の表記は +8時間して GMT の表記にする
			if (gmt.IndexOf("+0") != -1)
			{
				gmt = gmt.Replace("GMT", string.Empty);
				parseFormatString = "ddd, dd MMM yyyy HH':'mm':'ss zzz";
			}

			// たまにGMTではなくgmtの時がある
			if (gmt.ToUpper().IndexOf("GMT") != -1)
			{
				parseFormatString = "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'";
			}

			// +0539 があるかないかでフォーマットを作成途中
			if (parseFormatString != string.Empty)
			{
				resTime = DateTime.ParseExact(gmt, parseFormatString, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AdjustToUniversal);
			}
			// フォーマットが決まらない時は標準の変換に任せる
			else
			{
				// Without a fixed format, the string is parsed by the current culture's rules.
				resTime = Convert.ToDateTime(gmt);
			}

			isParseOK = true;
		}
		catch
		{
			Debug.LogError(string.Format("Can't get GMT time info in Hedaer. [{0}]", gmt));
			isParseOK = false;
		}

		// DateTimeKind 情報を UTCに変更
		var newResTime = new DateTime(resTime.Ticks, DateTimeKind.Utc);

		// The ticks are kept as they are and only relabeled as UTC, so a value that
		// Convert.ToDateTime returns as local time is not shifted.
		return newResTime;
	}

	// 現在時刻 - 指定時刻（経過時間）
	static public TimeSpan ElapsedTimeForDataTime(ulong _ServerUtcTime)
	{
		ulong _UtcTime = ChangeToUTCTime(GetLocalTime());
		// Subtracting the offset (local time at sync minus server time at sync) gives the
		// estimated server time now. Example: server 1,000,000 and local 1,000,500 at sync make
		// the offset 500, so a local now of 1,010,500 gives 1,010,000, and an argument of
		// 1,005,000 yields 5,000 ms elapsed. Before any sync, both stored values are zero and the
		// estimate is just the local clock.
		double _LocalSyncUtcTime = (double)_UtcTime - ((double)_syncLocalUtcTime - (double)_syncUtcTime);
		double localTime = _LocalSyncUtcTime - _ServerUtcTime;

		TimeSpan _timeSpan = unixEpoch.AddMilliseconds(localTime) - unixEpoch;
		return _timeSpan;
	}

	// 指定時刻 - 現在時刻
	static public TimeSpan PreviousTimeForDataTime(ulong _ServerUtcTime)
	{
		ulong _UtcTime = ChangeToUTCTime(GetLocalTime());
		double _LocalSyncUtcTime = (double)_UtcTime - ((double)_syncLocalUtcTime - (double)_syncUtcTime);
		// The subtraction is reversed here, so a target in the future gives a positive span and a
		// past one gives a negative span.
		double localTime = _ServerUtcTime - _LocalSyncUtcTime;

		TimeSpan _timeSpan = unixEpoch.AddMilliseconds(localTime) - unixEpoch;
		return _timeSpan;
	}
}
