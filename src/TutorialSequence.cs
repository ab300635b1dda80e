using System.Linq;
using UnityEngine;

/// <summary>
/// 必須チュートリアルの進行
/// A player without an account on this device starts here. The step reached is saved in
/// UserData.Tutorial (and at the server), so a closed app resumes there; AdvanceMustTutorial saves a
/// step and starts it. The tutorial plays on an account it pre-creates, which becomes the device's
/// account at the name entry; until then the menu shows its data (GetHeader, GetParty, ...).
/// </summary>
public partial class TutorialSequence
{
	/// <summary>
	/// 必須チュートリアルの段階（この順に進む）
	/// </summary>
	public enum MustTutorialStates
	{
		NotStarted,
		ShowTermsofService,		// 利用規約
		FirstABDL,				// 最初のダウンロード
		Ingame1DramaA,
		Ingame1Start,
		Ingame1DramaB,
		Ingame1Result,
		QuestSelect1,
		UnitPowerUP,
		ModifyEquipWeapon,
		ModifyEquipArmor,
		ModifyParty,
		QuestSelect2,
		GuestUnitSelect,
		Ingame2DramaA,
		Ingame2Start,
		Ingame2DramaB,
		Ingame2Result,
		QuestSelect3,
		Gacha,
		NameEntry,				// 名前入力（アカウント作成）
		TutorialEnd,
	}

	/// <summary>
	/// 必須チュートリアル中
	/// </summary>
	public static bool IsTutorial { get; set; }

	/// <summary>
	/// デバッグ：始める段階（タイトルのチュートリアル切り替え。NameEntry なら名前入力から）
	/// </summary>
	public static MustTutorialStates Debug_StartMustTutorialState = MustTutorialStates.NotStarted;

	/// <summary>
	/// 最初から始める
	/// </summary>
	public static void StartMustTutorial()
	{
		IsTutorial = true;
		UserData.Tutorial.MustState = Debug_StartMustTutorialState;
		UserData.TutorialSave();
	}

	/// <summary>
	/// その段階へ進む：保存してから始める
	/// </summary>
	public static void AdvanceMustTutorial( MustTutorialStates _state )
	{
		IsTutorial = true;
		UserData.Tutorial.MustState = _state;
		UserData.TutorialSave();

		// 仮作成したアカウントにも保存（返事は待たない）
		if( !string.IsNullOrEmpty( UserData.Tutorial.HashedId ) )
		{
			HttpLitJsonRequest.UserTutorial( UserData.Tutorial.HashedId, _state, ( _r ) => {} );
		}

		if( _state == MustTutorialStates.NotStarted )
		{
			AdvanceMustTutorial( MustTutorialStates.ShowTermsofService );
			return;
		}
		StartStep( _state );
	}

	// 段階ごとの処理（TutorialSequenceTitle.cs）
	static partial void StartStep( MustTutorialStates _state );

	/// <summary>
	/// チュートリアル中のヘッダー（仮作成したアカウントのもの）
	/// </summary>
	public static FFOAPI.Header GetHeader()
	{
		return _Header;
	}

	/// <summary>
	/// チュートリアル中のパーティ：仮作成したアカウントのもの。_isEdited (the party lesson's
	/// result) adds to the first party the first unit that is not in it yet, as the lesson shows.
	/// </summary>
	public static FFOAPI.Party[] GetParty( bool _isEdited )
	{
		if( !_isEdited )
		{
			return _Parties;
		}
		FFOAPI.Party[] _parties = _Parties.Select( ( _p ) => new FFOAPI.Party { units = _p.units, summon = _p.summon } ).ToArray();
		FFOAPI.Unit _add = _Units.FirstOrDefault( ( _u ) => !_parties[ 0 ].units.Any( ( _p ) => _p.user_unit_id == _u.user_unit_id ) );
		if( _add != null && _parties[ 0 ].units.Length < PartyMemberMax )
		{
			_parties[ 0 ].units = _parties[ 0 ].units.Concat( new[] { _add } ).ToArray();
		}
		return _parties;
	}
}
