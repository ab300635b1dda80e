using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アセットバンドルのハッシュ情報一覧
/// </summary>
[System.Serializable]
public class AssetBundleHashInfos
{
	private List<AssetBundleHashInfo> _Infos = null;
	public List<AssetBundleHashInfo> Infos
	{
		get { return _Infos; }
		set { _Infos = value; }
	}

	public Dictionary<string, AssetBundleHashInfo> ID
	{
		get; private set;
	}

	/// <summary>
	/// string をキーにする辞書を作成
	/// </summary>
	public void MakeInfosDict()
	{
		// ID stays null until this runs, and each call rebuilds it from scratch, so entries added
		// to Infos later are not in ID until it is called again.
		this.ID = new Dictionary<string, AssetBundleHashInfo>();
		foreach ( var info in this.Infos )
		{
			// Dictionary.Add throws on a repeated name, so every n in Infos must be unique. A null
			// Infos throws here.
			this.ID.Add( info.n, info );
		}
	}
}

/// <summary>
/// アセットバンドルひとつぶんの名前・ハッシュ情報
/// </summary>
[System.Serializable]
public class AssetBundleHashInfo
{
	/// <summary>
	/// アセットバンドルの名前
	/// </summary>
	public string n;

	/// <summary>
	/// アセットバンドルの Hash128( Version と同義 )
	/// </summary>
	public string h;

	/// <summary>
	/// アセットバンドルのファイルサイズ
	/// </summary>
	public long b;

	/// <summary>
	/// アセットバンドルの DL タイミング
	/// </summary>
	public int d;

	/// <summary>
	/// DL タイミング
	/// </summary>
	public enum DownloadTimings
	{
		/// <summary>
		/// チュートリアル前
		/// </summary>
		PreTutorial = 1 << 0,

		/// <summary>
		/// チュートリアル後
		/// </summary>
		PostTutorial = 1 << 1,

		/// <summary>
		/// 必要なとき
		/// </summary>
		Ondemand = 1 << 2,
	}

	/// <summary>
	/// DL タイミング
	/// </summary>
	/// <returns>DL タイミングを返す</returns>
	public DownloadTimings GetDownloadTiming()
	{
		// d is cast without a check, so a combined value such as 3 (PreTutorial and PostTutorial)
		// comes back as a value with no named member.
		return (DownloadTimings)d;
	}

	/// <summary>
	/// DL タイミング
	/// </summary>
	/// <param name="_timing">新しいタイミング</param>
	public void SetDownloadTiming( DownloadTimings _timing )
	{
		d = (int)_timing;
	}

	/// <summary>
	/// ログイン時に DL タイミングかどうか
	/// </summary>
	public bool GetDownloadWhenLogin()
	{
		// Only the exact Ondemand value (4) skips the login download. A combined value such as 5
		// still counts as a login download.
		return ( GetDownloadTiming() != DownloadTimings.Ondemand );
	}

	/// <summary>
	/// アセットバンドルのHashを取得
	/// </summary>
	/// <returns>The hash.</returns>
	public Hash128 GetHash()
	{
		// Parse reads the string form that SetHash writes, so the two round-trip.
		return Hash128.Parse( h );
	}

	/// <summary>
	/// アセットバンドルにHashをセット
	/// </summary>
	/// <param name="_hash">Hash.</param>
	public void SetHash( Hash128 _hash )
	{
		h = _hash.ToString();
	}
}
