using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// 必須チュートリアル：メニューでの段階とチュートリアルのデータ
/// A menu step shows its views (MenuTutorialScriptable) in the tutorial's main menu; each screen
/// leaves only the button its view points at (NextTutorialView). The buttons of the screens that
/// have no tutorial of their own (the footer, the quest map and detail, the quest start) are pointed
/// at here. The tutorial's data is the pre-created account's, read when a step needs it.
/// </summary>
public partial class TutorialSequence
{
	// パーティの数と人数
	private const int PartyCount = 5;
	private const int PartyMemberMax = 3;

	// 仮作成したアカウントのデータ（読むまでは空）
	private static FFOAPI.Header _Header = new FFOAPI.Header { title = string.Empty, name = string.Empty, rank = 1, inside_mission_counts = new FFOAPI.Header.InsideMissionCounts() };
	private static FFOAPI.Party[] _Parties = Enumerable.Range( 0, PartyCount ).Select( ( _i ) => new FFOAPI.Party { units = new FFOAPI.Unit[ 0 ] } ).ToArray();
	private static FFOAPI.Unit[] _Units = new FFOAPI.Unit[ 0 ];
	private static FFOAPI.SoulListReturn _Souls = new FFOAPI.SoulListReturn { souls = new FFOAPI.Soul[ 0 ] };
	private static bool _IsLoaded;

	/// <summary>
	/// 所持ユニット
	/// </summary>
	public static FFOAPI.Unit[] GetUnitList()
	{
		return _Units;
	}

	/// <summary>
	/// 所持している魂
	/// </summary>
	public static FFOAPI.SoulListReturn GetSouls()
	{
		return _Souls;
	}

	/// <summary>
	/// 仮作成したアカウントでログインし、ヘッダー、パーティ、ユニット、魂を読む
	/// </summary>
	private static IEnumerator LoadCR()
	{
		_IsLoaded = false;
		yield return PrecreateCR();
		FFOAPI.LoginReturn _login = null;
		yield return HttpLitJsonRequest.Login( UserData.Tutorial.UUID, ( _r ) =>
		{
			_login = _r;
		} );
		if( _login == null )
		{
			yield break;
		}
		UserData.UnitCapacityCount = _login.capacities.unit;
		_Header = _login.header;
		yield return HttpLitJsonRequest.UnitList( ( _r ) =>
		{
			_Units = _r.units;
		} );
		yield return HttpLitJsonRequest.SoulList( ( _r ) =>
		{
			_Souls = _r;
		} );
		yield return HttpLitJsonRequest.PartyList( ( _r ) =>
		{
			_Parties = _r.parties;
			_IsLoaded = true;
		} );
	}

	/// <summary>
	/// メニューでの段階：チュートリアルのメニューで見せ終えたら次へ
	/// </summary>
	private static IEnumerator MenuStepCR( MustTutorialStates _state )
	{
		// 再開でメニューを開き直すなら、その画面へ行く段階から
		if( !MainMenu.IsInitEnd() && ( _state == MustTutorialStates.ModifyEquipWeapon || _state == MustTutorialStates.GuestUnitSelect ) )
		{
			AdvanceMustTutorial( _state - 1 );
			yield break;
		}

		yield return LoadCR();
		if( !_IsLoaded )
		{
			yield break;
		}

		bool _isEnd = false;
		NORVIRIX.CoroutineManager.StartCR( GuideCR( () => _isEnd ) );
		// 画面が出ている（前の段階の続き）なら、最初の段階はその画面に渡す（出るときは画面が渡す）
		bool _isShown = MainMenu.IsInitEnd();
		Coroutine _access = MainMenu.AccessTutorial( _state );
		if( _isShown )
		{
			MainMenu.UseScene.NextTutorialView( OutgameTutorialManager.GetView() );
		}
		yield return _access;
		_isEnd = true;

		// 部隊編成の結果を保存
		if( _state == MustTutorialStates.ModifyParty )
		{
			yield return HttpLitJsonRequest.PartyMemberReplaseALL( MainMenu.Partys.Select( ( _p ) => _p.units.Select( ( _u ) => _u.user_unit_id ).ToArray() ).ToArray(), ( _r ) => {} );
		}
		AdvanceNext( _state );
	}

	/// <summary>
	/// 画面がチュートリアルを持たないボタンを指す：見せている段階が変わるたび
	/// </summary>
	private static IEnumerator GuideCR( Func<bool> _isEnd )
	{
		MenuTutorialScriptable.ViewInfo _pointed = null;
		while( !_isEnd() )
		{
			MenuTutorialScriptable.ViewInfo _view = OutgameTutorialManager.GetView();
			if( _view != null && _view != _pointed && MainMenu.IsInitEnd() )
			{
				CommonButton _button = GetGuideButton( _view.Action );
				if( _button != null )
				{
					_pointed = _view;
					OutgameTutorialManager.Show();
					OutgameTutorialManager.SetOnlyButton( _button, () =>
					{
						OutgameTutorialManager.NextView();
					} );
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// その段階が指すボタン（まだ無ければ null）
	/// </summary>
	private static CommonButton GetGuideButton( string _action )
	{
		switch( _action )
		{
		case "FOOTER_QUEST":
		case "SCENE_QUEST_SELECT":
			return MainMenuCommonManager.GetFooter.QuestButton;
		case "FOOTER_UNIT":
			return MainMenuCommonManager.GetFooter.UnitButton;
		case "FOOTER_GACHA":
			return MainMenuCommonManager.GetFooter.GachaButton;
		case "QUEST_POINT":
			MenuQuestMapPoint _point = UnityEngine.Object.FindObjectsOfType<MenuQuestMapPoint>().FirstOrDefault( ( _p ) => _p.Normal != null && _p.Normal.id == QuestId );
			return _point != null ? _point.PointButton : null;
		case "QUEST_SINGLE":
			QuestDetail _detail = UnityEngine.Object.FindObjectOfType<QuestDetail>();
			return _detail != null ? _detail.SingleButton : null;
		case "QUEST_START":
			QuestReadyManager _ready = UnityEngine.Object.FindObjectOfType<QuestReadyManager>();
			return _ready != null ? _ready.GotoQuestButton : null;
		}
		return null;
	}
}
