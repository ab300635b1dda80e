/*
 * Sends each tutorial step to its handler: the title-screen steps here, plus dramas, quest starts
 * and results. Any state not listed runs as a menu step. Steps chain through AdvanceNext, which
 * adds one to the enum, so the enum's order is the tutorial's order. PrecreateCR makes the device
 * UUID once and stores the server's hashed id. FirstABDLCR and CreateAccountCR both call it, and
 * once the id exists it does nothing. Name entry names that account; a failure returns to
 * NameEntry, and success stores the UUID in prefs and ends the tutorial.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 必須チュートリアル：段階ごとの処理と、タイトルでの段階（利用規約、最初のダウンロードでの
/// アカウントの仮作成、名前入力でのアカウント作成、終了）
/// The battles are in TutorialSequenceQuest.cs, the menu lessons in TutorialSequenceMenu.cs.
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
				// Declining only clears the flag. The saved state stays ShowTermsofService,
				// because AdvanceMustTutorial saved it before this step started.
				IsTutorial = false;
			} );
			break;

		case MustTutorialStates.FirstABDL:
			NORVIRIX.CoroutineManager.StartCR( FirstABDLCR() );
			break;

		case MustTutorialStates.Ingame1DramaA:
		case MustTutorialStates.Ingame1DramaB:
		case MustTutorialStates.Ingame2DramaA:
		case MustTutorialStates.Ingame2DramaB:
			PlayDrama( _state );
			break;

		case MustTutorialStates.Ingame1Start:
		case MustTutorialStates.Ingame2Start:
			NORVIRIX.CoroutineManager.StartCR( QuestStartCR( _state ) );
			break;

		case MustTutorialStates.Ingame1Result:
		case MustTutorialStates.Ingame2Result:
			NORVIRIX.CoroutineManager.StartCR( QuestResultCR( _state ) );
			break;

		case MustTutorialStates.NameEntry:
			GlobalDialog.DispWriteUserNameDialog( () =>
			{
				// The input box is read when the dialog's callback runs, after the player has
				// typed.
				NORVIRIX.CoroutineManager.StartCR( CreateAccountCR( GlobalDialog.BoxInputText.text ) );
			} );
			break;

		case MustTutorialStates.TutorialEnd:
			IsTutorial = false;
			FFO.LoginAndGotoMainMenu();
			break;

		default:
			// メニューでの段階
			NORVIRIX.CoroutineManager.StartCR( MenuStepCR( _state ) );
			break;
		}
	}

	/// <summary>
	/// 次の段階（MustTutorialStates の順）
	/// </summary>
	private static void AdvanceNext( MustTutorialStates _state )
	{
		// Enum arithmetic, so Ingame1DramaA + 1 is Ingame1Start.
		AdvanceMustTutorial( _state + 1 );
	}

	/// <summary>
	/// 最初のダウンロード：チュートリアル前に要るデータは手元にあるので落とすものは無い
	/// (the assets are read where they lie). The account of this device is pre-created here.
	/// </summary>
	private static IEnumerator FirstABDLCR()
	{
		yield return PrecreateCR();
		// If the precreate request gave no id, the step stays at FirstABDL and does not advance.
		if( !string.IsNullOrEmpty( UserData.Tutorial.HashedId ) )
		{
			AdvanceMustTutorial( MustTutorialStates.Ingame1DramaA );
		}
	}

	/// <summary>
	/// アカウントの仮作成：この端末の新しいUUIDで（一度だけ）
	/// </summary>
	private static IEnumerator PrecreateCR()
	{
		if( !string.IsNullOrEmpty( UserData.Tutorial.HashedId ) )
		{
			yield break;
		}
		// The UUID is made and saved before the request, so a failed or interrupted request reuses
		// it instead of making a new one.
		if( string.IsNullOrEmpty( UserData.Tutorial.UUID ) )
		{
			UserData.Tutorial.UUID = Guid.NewGuid().ToString();
			UserData.TutorialSave();
		}
		LoadingAnimetion.Start( string.Empty, false );
		yield return HttpLitJsonRequest.UserPrecreate( UserData.Tutorial.UUID, ( _r ) =>
		{
			UserData.Tutorial.HashedId = _r.hashed_id;
			UserData.TutorialSave();
		} );
		LoadingAnimetion.End();
	}

	/// <summary>
	/// アカウント作成：仮作成したアカウントに名前を付け、この端末のアカウントにする。
	/// A refused name is asked for again.
	/// </summary>
	private static IEnumerator CreateAccountCR( string _name )
	{
		yield return PrecreateCR();

		LoadingAnimetion.Start( string.Empty, false );
		FFOAPI.CreateReturn _ret = null;
		// Without a hashed id the request is skipped, _ret stays null, and the name entry is shown
		// again.
		if( !string.IsNullOrEmpty( UserData.Tutorial.HashedId ) )
		{
			yield return HttpLitJsonRequest.UserCreate( UserData.Tutorial.HashedId, _name, ( _r ) =>
			{
				_ret = _r;
			} );
		}
		LoadingAnimetion.End();

		if( _ret == null )
		{
			// Going back into NameEntry shows the name dialog again.
			AdvanceMustTutorial( MustTutorialStates.NameEntry );
			yield break;
		}
		if( !_ret.success_flg )
		{
			GlobalDialog.DispGenericDialog_OK( TextManager.GetOutGameTextByLabel( "txt_w_NameInput" ), _ret.name_change_error, false, () =>
			{
				AdvanceMustTutorial( MustTutorialStates.NameEntry );
			} );
			yield break;
		}
		// The stored string is parsed back into a Guid, and it is saved to prefs only after the
		// server accepted the name.
		APIAccountManager.SaveUUIDToPrefs( new Guid( UserData.Tutorial.UUID ) );
		AdvanceMustTutorial( MustTutorialStates.TutorialEnd );
	}
}
