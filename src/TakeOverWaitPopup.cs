using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引き継ぎ待ち：引き継ぎページ（ウェブビュー）でアカウントを選ぶのを待つ。
/// The page opens the app with the chosen account's link; FFO.CheckUriSchemeAndAccount keeps it
/// for the next start, which takes the account over.
/// </summary>
public class TakeOverWaitPopup : PopUpBase
{
	[SerializeField]
	private Text MessageText;

	public void Show()
	{
		MessageText.text = TextManager.GetOutGameTextByLabel( "txt_w_TakeOverWait" );
		SetCenterPoint();
		DispGenericDialog_Close( false, ShowStyle.Scale, WebViewManager.Close );

		string _url = FFO_ServerAddress.GetAPIAddress( HttpLitJsonRequest.UsingAPIServer ) + "/view/takeover";
		WebViewManager.Show( _url, ( _message ) =>
		{
			if( !_message.StartsWith( WebViewManager.AppUriScheme ) )
			{
				return;
			}
			FFO.CheckUriSchemeAndAccount();
			OnTapGenericDialogCloseButton();
		} );
	}
}
