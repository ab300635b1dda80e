using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 必須チュートリアル：タイトルでの段階（利用規約、名前入力でのアカウント作成、終了）
/// The steps between (download, battles, menu lessons, gacha) come with the tutorial's screens.
/// </summary>
public partial class TutorialSequence
{
	static partial void StartStep( MustTutorialStates _state )
	{
		switch( _state )
		{
		case MustTutorialStates.ShowTermsofService:
			// 同意しなければタイトルに戻る（次のスタートでまた聞く）
			TitleManager.ShowTermasOfConfirmationPopup( () =>
			{
				AdvanceMustTutorial( MustTutorialStates.FirstABDL );
			}, () =>
			{
				IsTutorial = false;
			} );
			break;

		case MustTutorialStates.NameEntry:
			GlobalDialog.DispWriteUserNameDialog( () =>
			{
				NORVIRIX.CoroutineManager.StartCR( CreateAccountCR( GlobalDialog.BoxInputText.text ) );
			} );
			break;

		case MustTutorialStates.TutorialEnd:
			IsTutorial = false;
			FFO.LoginAndGotoMainMenu();
			break;

		default:
			Debug.LogWarning( "必須チュートリアルの段階がありません:" + _state );
			break;
		}
	}

	/// <summary>
	/// アカウント作成：この端末のアカウントで初めてログインし、名前を付ける。
	/// A refused name is asked for again.
	/// </summary>
	private static IEnumerator CreateAccountCR( string _name )
	{
		if( !APIAccountManager.CheckExistAccountInfo() )
		{
			APIAccountManager.SaveUUIDToPrefs( Guid.NewGuid() );
		}

		LoadingAnimetion.Start( string.Empty, false );
		FFOAPI.LoginReturn _login = null;
		yield return HttpLitJsonRequest.Login( APIAccountManager.LoadUUIDFromPrefs(), ( _r ) =>
		{
			_login = _r;
		} );
		FFOAPI.UserChangeNameReturn _ret = null;
		if( _login != null )
		{
			yield return HttpLitJsonRequest.ChangeUserName( _name, ( _r ) =>
			{
				_ret = _r;
			} );
		}
		LoadingAnimetion.End();

		if( _ret == null )
		{
			AdvanceMustTutorial( MustTutorialStates.NameEntry );
			yield break;
		}
		if( !string.IsNullOrEmpty( _ret.name_change_error ) )
		{
			GlobalDialog.DispGenericDialog_OK( TextManager.GetOutGameTextByLabel( "txt_w_NameInput" ), _ret.name_change_error, false, () =>
			{
				AdvanceMustTutorial( MustTutorialStates.NameEntry );
			} );
			yield break;
		}
		AdvanceMustTutorial( MustTutorialStates.TutorialEnd );
	}
}
