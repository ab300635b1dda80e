using UnityEngine;

/// <summary>
/// ゲームの保存データ（PlayerPrefs）
/// Every value is written through at once, so nothing is lost when the app is killed.
/// </summary>
public class FFOPlayerPrefs
{
	public static bool HasKey( string _key )
	{
		return PlayerPrefs.HasKey( _key );
	}

	public static int GetInt( string _key, int _defaultValue = 0 )
	{
		return PlayerPrefs.GetInt( _key, _defaultValue );
	}

	public static void SetInt( string _key, int _value )
	{
		PlayerPrefs.SetInt( _key, _value );
		PlayerPrefs.Save();
	}

	public static string GetString( string _key, string _defaultValue = "" )
	{
		return PlayerPrefs.GetString( _key, _defaultValue );
	}

	public static void SetString( string _key, string _value )
	{
		PlayerPrefs.SetString( _key, _value );
		PlayerPrefs.Save();
	}
}
