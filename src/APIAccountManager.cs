using System;
using UnityEngine;

/// <summary>
/// APIアカウント情報
/// The account of this device is a UUID kept in PlayerPrefs; the user id and the room pass come from
/// the server.
/// </summary>
public class APIAccountManager
{
	// PlayerPrefsのキー
	private const string UUIDKey = "APIAccountUUID";

	/// <summary>
	/// サーバーのユーザーID
	/// </summary>
	public static int APIUserID { get; set; }

	/// <summary>
	/// 現在の合言葉 (room pass shown to friends for co-op)
	/// </summary>
	public static string CurrentRoomPass { get; set; }

	/// <summary>
	/// アカウント情報があるか
	/// </summary>
	public static bool CheckExistAccountInfo()
	{
		return !string.IsNullOrEmpty( PlayerPrefs.GetString( UUIDKey, string.Empty ) );
	}

	/// <summary>
	/// 保存したUUID（無ければ空）
	/// </summary>
	public static string LoadUUIDFromPrefs()
	{
		return PlayerPrefs.GetString( UUIDKey, string.Empty );
	}

	/// <summary>
	/// UUIDを保存 (the account of this device from now on)
	/// </summary>
	public static void SaveUUIDToPrefs( Guid _uuid )
	{
		PlayerPrefs.SetString( UUIDKey, _uuid.ToString() );
		PlayerPrefs.Save();
	}
}
