using System.Linq;
using UnityEngine;

/// <summary>
/// 必須チュートリアルの進行
/// A player without an account on this device starts here. The step reached is saved in
/// UserData.Tutorial, so a closed app resumes there; AdvanceMustTutorial saves a step and starts it.
/// Until the account is made (NameEntry) the menu shows the tutorial's own data (GetHeader, GetParty).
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

	// パーティの数と人数
	private const int PartyCount = 5;
	private const int PartyMemberMax = 3;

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

		if( _state == MustTutorialStates.NotStarted )
		{
			AdvanceMustTutorial( MustTutorialStates.ShowTermsofService );
			return;
		}
		StartStep( _state );
	}

	// 段階ごとの処理（TutorialSequenceTitle.cs: the steps on the title）
	static partial void StartStep( MustTutorialStates _state );

	/// <summary>
	/// チュートリアル中のヘッダー：アカウントがまだ無い
	/// </summary>
	public static FFOAPI.Header GetHeader()
	{
		return new FFOAPI.Header
		{
			title = string.Empty,
			name = string.Empty,
			rank = 1,
			inside_mission_counts = new FFOAPI.Header.InsideMissionCounts(),
		};
	}

	/// <summary>
	/// チュートリアル中のパーティ：職業ごとに最初のユニット（アカウント作成で貰うものと同じ）を
	/// 最初のパーティに。_isEdited (after the party edit step) gives the same party: the step edits it
	/// in place.
	/// </summary>
	public static FFOAPI.Party[] GetParty( bool _isEdited )
	{
		FFOAPI.Unit[] _units = LocalMasterDataManager.MasterUnits.Items
			.GroupBy( _u => _u.job_id )
			.Select( _g => _g.OrderBy( _u => _u.id ).First() )
			.Take( PartyMemberMax )
			.Select( ( _u, _i ) => new FFOAPI.Unit
			{
				id = _u.id,
				user_unit_id = _i + 1,
				weapon = new FFOAPI.Weapon { id = _u.default_weapon_id, user_weapon_id = _i + 1, user_unit_id = _i + 1, labels = new string[0] },
			} )
			.ToArray();

		FFOAPI.Party[] _parties = new FFOAPI.Party[ PartyCount ];
		for( int i = 0; i < PartyCount; i++ )
		{
			_parties[ i ] = new FFOAPI.Party { units = i == 0 ? _units : new FFOAPI.Unit[ 0 ] };
		}
		return _parties;
	}
}
