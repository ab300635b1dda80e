using System;

/// <summary>
/// APIサーバーのアドレス
/// No address is written here: the setting GAME_SERVER_URL (default http://127.0.0.1:8085) points
/// every server at this machine. The title's server selector still chooses the value.
/// </summary>
public class FFO_ServerAddress
{
	public enum APIServers
	{
		Production = 0,		// 本番
		StagingMaster = 1,	// 審査環境
	}

	// 既定のアドレス
	public const string DefaultAddress = "http://127.0.0.1:8085";

	/// <summary>
	/// サーバーのアドレス (without a trailing slash; callers append "/view/...")
	/// </summary>
	public static string GetAPIAddress( APIServers _server )
	{
		string _address = Environment.GetEnvironmentVariable( "GAME_SERVER_URL" );
		if( string.IsNullOrEmpty( _address ) )
		{
			_address = DefaultAddress;
		}
		return _address.TrimEnd( '/' );
	}
}
