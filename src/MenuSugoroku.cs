/*
 * Runs the board game screen. Start fetches the board state and the facility list, works out the
 * board size and the angle per square, and wires up the map, dice and UI; if either response is
 * missing, the menu stays in INIT. A throw runs in this order: Cast asks the server for the roll,
 * the dice animate, the player stops them, MoveCR shows the faces and turns the board, then
 * OnMoveEnd, ShowSquareEvent and EndTurn. IsThrowing is set on the tap and cleared on every path
 * that ends the throw. While it is set, a second throw, the facility list and the item popup are
 * all blocked. Facility upgrades start from a facility square or from the facility list.
 */
using FFO_LocalMaster;
using FFOAPI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メインメニュー：すごろく画面
/// 盤（SugorokuMapView）を回してサイコロの目だけ進み、止まったマスの報酬か施設を見せる。
/// サイコロのストックが無ければクリスタルで振る。施設一覧から施設を強化する
/// </summary>
public class MenuSugoroku : MainSubMenuBase
{
	[SerializeField]
	private SugorokuMapView MapView;

	/// <summary>盤を回すオブジェクト（子に SugorokuMap）</summary>
	[SerializeField]
	private Transform MapRotate;

	/// <summary>マスを並べる親</summary>
	[SerializeField]
	private Transform SugorokuMap;

	[SerializeField]
	private SugorokuDiceView DiceView;

	[SerializeField]
	private SugorokuCommonUIView CommonUIView;

	[SerializeField]
	private SugorokuEffectView EffectView;

	[SerializeField]
	private SugorokuEventGetItemTableView EventGetItemTable;

	[SerializeField]
	private SugorokuEventFacilityTableView EventFacilityTable;

	[SerializeField]
	private SugorokuFacilityScrollView FacilityScrollView;

	[SerializeField]
	private SugorokuFacilityUpgradePopup FacilityUpgradePopup;

	[SerializeField]
	private SugorokuUpgradeCompletedView UpgradeCompletedView;

	[SerializeField]
	private SugorokuUsingGemPopup UsingGemPopup;

	// サイコロを振ってから止まったマスの処理が終わるまで
	private bool IsThrowing = false;

	// 振った結果（止まるまで持つ）
	private SugorokuCastReturn CastData;

	/// <summary>
	/// サイコロのテーブル（SugorokuDiceView の中）
	/// </summary>
	private SugorokuDiceTableView DiceTable
	{
		// Looked up on every access, and inactive children are included in the search.
		get { return DiceView.GetComponentInChildren<SugorokuDiceTableView>(true); }
	}

	private IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;

		LoadingAnimetion.Start(string.Empty, false);

		SugorokuDataReturn data = null;
		yield return HttpLitJsonRequest.SugorokuData((_ret) =>
		{
			data = _ret;
		});
		SugorokuFacilityReturn facility = null;
		yield return HttpLitJsonRequest.SugorokuFacility((_ret) =>
		{
			facility = _ret;
		});
		LoadingAnimetion.End();
		// If either request fails, nothing is built, the status stays INIT and isInitialized stays
		// false.
		if (data == null || facility == null)
		{
			yield break;
		}

		MainMenu.SugorokuData = data;
		MainMenu.SugorokuFacility = facility;
		MainMenuCommonManager.AceessHeader(data.header);

		// 盤の大きさ
		sugorokusItem sugoroku = LocalMasterDataManager.GetSugorokus(data.current_sugoroku_id);
		MenuSugorokuConst.NowMapNumber = data.current_sugoroku_id;
		MenuSugorokuConst.SquareMax = sugoroku.sugoroku_squares.Length;
		// For example, a board of 24 squares gives 15 degrees per square.
		MenuSugorokuConst.SquareOneAngle = 360f / MenuSugorokuConst.SquareMax;
		MenuSugorokuConst.UseDiceItemId = data.header.die_id;
		// The square the piece stands on (a facility's level-up plays its effect before any throw).
		MenuSugorokuConst.StoppedSquare = sugoroku.sugoroku_squares[data.sugoroku.stay_position];

		MapView.Init(SugorokuMap, OnMoveEnd);
		MapView.AddRotateObjectList(MapRotate);

		DiceTable.SetDiceText();
		DiceTable.SetDiceStopCallBack(OnDiceStop);
		UpdateDiceStock();

		CommonUIView.SetActiveEndButton(false);
		CommonUIView.SetActiveButton(true);

		_Status = MENUSTATUS.FADE;
		isInitialized = true;
	}

	protected override void Fade()
	{
		OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.Sugoroku);
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}

	/// <summary>
	/// ストック数と次に回復する時刻：ストックが無ければクリスタルで振るボタン
	/// </summary>
	private void UpdateDiceStock()
	{
		SugorokuDataReturn data = MainMenu.SugorokuData;
		DiceView.SetNowStock(data.cast_point);
		// The throw button is active only while stock remains. With none left, a tap goes through
		// the gem popup.
		DiceView.SetActiveThrow(data.cast_point > 0);
		// A next_cast_time of 0 leaves the shown recovery time unchanged.
		if (data.next_cast_time != 0)
		{
			DiceView.SetNextThrowTime(data.next_cast_time);
		}
		DiceView.SetInteractableDiceButton(true);
	}

	#region サイコロ

	/// <summary>
	/// サイコロを振る（ストックが無ければクリスタルを使うか聞く）
	/// </summary>
	public void OnTapThrowDice()
	{
		if (IsThrowing)
		{
			return;
		}
		// Set before the popup so that further taps while it is open are ignored. Every branch
		// that does not throw clears it again.
		IsThrowing = true;

		if (MainMenu.SugorokuData.cast_point > 0)
		{
			Cast(false);
			return;
		}
		UsingGemPopup.Show(() =>
		{
			// The gem check uses the header held on the client. When gems run short, the flag is
			// cleared and the shortage popup is shown instead of sending a request.
			if (MainMenu.Header.gem < MainMenu.SugorokuData.need_gem)
			{
				IsThrowing = false;
				MenuPopupManager.ShowItemGemShortagePopup();
				return;
			}
			Cast(true);
		},
		() =>
		{
			IsThrowing = false;
		});
	}

	private void Cast(bool _useGem)
	{
		DiceView.SetInteractableDiceButton(false);
		CommonUIView.SetActiveButton(false);
		// On success the result is held in CastData until the dice are stopped. On error the
		// buttons and stock are restored and the flag is cleared, so the player can try again.
		HttpLitJsonRequest.SugorokuCast(_useGem, (_ret) =>
		{
			CastData = _ret;
			MainMenuCommonManager.AceessHeader(_ret.header);
			DiceView.PlayThrowAnimation();
			// 止めるボタン（OnTapStopButton で OnDiceStop）
			DiceTable.ChangeParent();
		},
		(_error) =>
		{
			IsThrowing = false;
			CommonUIView.SetActiveButton(true);
			UpdateDiceStock();
		});
	}

	/// <summary>
	/// サイコロを止めた：目を見せて、盤を回す
	/// </summary>
	private void OnDiceStop()
	{
		StartCoroutine(MoveCR());
	}

	private IEnumerator MoveCR()
	{
		// Only the first entry of the result's casts is used.
		SugorokuCastReturn.SugorokuResult.Cast cast = CastData.result.casts[0];
		DiceView.ThrowDice(new List<int>(cast.appear_number));
		yield return new WaitForSeconds(1.0f);

		int before = MainMenu.SugorokuData.sugoroku.stay_position;
		// For example, on a 20-square board, standing on square 18 and moving 3 gives 21, which is
		// at least 20, so the move counts as a full lap.
		bool isRound = before + cast.forward_count >= MenuSugorokuConst.SquareMax;

		// 止まった後の盤
		SugorokuDataReturn data = MainMenu.SugorokuData;
		// The cast result is copied into the shared board data before the board turns, so
		// OnMoveEnd reads the new stay position.
		data.sugoroku = CastData.sugoroku;
		data.cast_point = CastData.cast_point;
		data.next_cast_time = CastData.next_cast_time;
		data.cast_recovered_time = CastData.cast_recovered_time;
		data.cast_recovery_sec = CastData.cast_recovery_sec;
		data.next_item_die_id = CastData.next_item_die_id;
		data.header = CastData.header;

		CommonUIView.SetActiveMoveCounter(cast.forward_count, isRound);
		// OnMoveEnd, registered in Start, is called when the turning ends.
		MapView.StartScroll(CastData.result.current_position);
	}

	/// <summary>
	/// 盤が回り終わった：止まったマスの演出とイベント
	/// </summary>
	private void OnMoveEnd(bool _isSkip)
	{
		CommonUIView.MoveCounterTerminate(0);
		DiceView.FinichMove();

		sugorokusItem sugoroku = LocalMasterDataManager.GetSugorokus(MainMenu.SugorokuData.current_sugoroku_id);
		// Replaces the square that Start set from the initial position. From here on, facility
		// effects see the square just landed on.
		MenuSugorokuConst.StoppedSquare = sugoroku.sugoroku_squares[MainMenu.SugorokuData.sugoroku.stay_position];
		MenuSugorokuConst.PlaySound(MenuSugorokuConst.StoppedSquare.square_kind);
		EffectView.PlayUnitStopSquareEffect();

		ShowSquareEvent();
	}

	private void ShowSquareEvent()
	{
		sugorokusItemSugoroku_square square = MenuSugorokuConst.StoppedSquare;
		// There are three cases. A facility square offers an upgrade and ends the turn either way.
		// A square with items shows the reward table and ends the turn when it closes. An empty
		// square shows the table with no callback and ends the turn at once.
		if (square.square_kind == MenuSugorokuConst.FacilitySquareName)
		{
			facilitiesFacility facility = LocalMasterDataManager.GetFacilities(square.square_kind_id);
			EventFacilityTable.Show(facility,
				MenuSugorokuConst.GetFacilityParameter(facility, 0),
				MenuSugorokuConst.GetFacilityParameter(facility, 1),
				() =>
				{
					UpgradeFacility(facility, EndTurn);
				},
				EndTurn);
		}
		else if (square.sugoroku_square_items.Length > 0)
		{
			EventGetItemTable.Show(EndTurn);
		}
		else
		{
			// 空き地
			EventGetItemTable.Show();
			EndTurn();
		}
	}

	private void EndTurn()
	{
		// Clears the held result and frees the throw flag last, once the stock and buttons are
		// refreshed.
		CastData = null;
		UpdateDiceStock();
		CommonUIView.SetActiveButton(true);
		IsThrowing = false;
	}

	#endregion

	#region 施設

	/// <summary>
	/// 施設一覧
	/// </summary>
	public void OnTapFacility()
	{
		if (IsThrowing)
		{
			return;
		}
		FacilityScrollView.Show(TextManager.GetOutGameTextByLabel("wrd_w_Facility"), null);
		foreach (facilitiesFacility facility in LocalMasterDataManager.MasterFacilities.Items)
		{
			// Each button's callback captures its own facility through this local variable.
			facilitiesFacility target = facility;
			StartCoroutine(FacilityScrollView.CretateFacility(target, () =>
			{
				OnTapUpgradeFacility(target);
			}));
		}
	}

	private void OnTapUpgradeFacility(facilitiesFacility _facility)
	{
		FacilityUpgradePopup.Show(() =>
		{
			// The list is closed before the request. Passing null means nothing runs after the
			// completion view closes.
			FacilityScrollView.Close();
			UpgradeFacility(_facility, null);
		});
	}

	/// <summary>
	/// 施設を一つ上のレベルに：強化できたら完了を見せる（閉じたら _endCallBack）
	/// </summary>
	private void UpgradeFacility(facilitiesFacility _facility, System.Action _endCallBack)
	{
		HttpLitJsonRequest.SugorokuFacilityLv(_facility.facility_id, (_ret) =>
		{
			MainMenu.SugorokuFacility.facilities = _ret.facilities;
			MainMenu.SugorokuData.sugoroku = _ret.sugoroku;
			MainMenuCommonManager.AceessHeader(_ret.header);
			// The response replaces the facility list, the board state, the header and the
			// enhancement data.
			UserData.EnhanceData = _ret.enhances;

			facilitiesFacilityFacility_parameter parameter = MenuSugorokuConst.GetFacilityParameter(_facility, 0);
			EffectView.PlayUpgradeFacilityEffect();
			UpgradeCompletedView.Show(_facility, parameter.lv, parameter.parameter, _endCallBack);
		},
		(_error) =>
		{
			// On failure the end callback still runs, so a turn started from a facility square
			// still ends and clears the throw flag.
			if (_endCallBack != null)
			{
				_endCallBack();
			}
		});
	}

	#endregion

	/// <summary>
	/// サイコロのアイテム
	/// </summary>
	public void OnTapItem()
	{
		// The item popup is blocked while a throw is in progress.
		if (IsThrowing)
		{
			return;
		}
		MenuPopupManager.ShowItemPopup(MenuItemPopup.ViewItemType.Sugoroku);
	}
}
