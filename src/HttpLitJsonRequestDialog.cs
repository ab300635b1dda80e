using FFOAPI;

/// <summary>
/// 通信エラーダイアログ
/// </summary>
public static partial class HttpLitJsonRequest
{
	static partial void DispConnectionError( FFOHttpError _error, ErrorChoice _choice )
	{
		// サーバーが処理を拒否した: back to the title
		if( _error.app_error_code != NonAPIErrorCode )
		{
			GlobalDialog.DispConnectionErrorDialog_Unretriable( _error.app_error_code, FFO.GotoTitle );
			return;
		}

		// 通信失敗: the player retries or gives up
		_choice.IsWaiting = true;
		GlobalDialog.DispConnectionErrorDialog_Retriable( _error.app_error_code,
			() => { _choice.IsRetry = true; _choice.IsWaiting = false; },
			() => { _choice.IsWaiting = false; } );
	}
}
