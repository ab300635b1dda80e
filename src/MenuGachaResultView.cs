/*
 * Runs the gacha result screen. Start builds one character per drawn unit, sorted highest rarity
 * first. Update then runs a mode machine (Start, GetUnit, Result, ShowUnit, Reset, End) that reads
 * the shared animator's current state hash and sets its parameters to pace the reveal. GetUnit
 * reveals units one at a time, waiting the length of each unit's voice clip. A single draw ends on
 * that unit's status panel, and a multi draw ends on a grid of tappable icons. A retry asks the
 * server for a new draw, rebuilds the characters and restarts the show through Reset. End fades
 * out and, once the animator is idle, leaves for another menu.
 */
using System.Collections;
using FFOAPI;
using NORVIRIX;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MenuGachaResultView : MainSubMenuBase {

	#region Editor
	[SerializeField] Text Name;
	[SerializeField] Image JobIcon;
	[SerializeField] Image GenderIcon;
	/// <summary>
	/// SetUnitName fills these slots in order from the job's equipment list and hides any slots
	/// left over.
	/// </summary>
	[SerializeField] Image[] EquipmentIcon;
	/// <summary>
	/// SetUnitName hides all of these first, then turns one on per tribe, up to the array length.
	/// </summary>
	[SerializeField] Image[] AttackIcon;
	[SerializeField] GameObject NoAttackIcon;
	/// <summary>
	/// Filled with action ability names in order; SetUnitName gives slots with no ability the
	/// "none" label.
	/// </summary>
	[SerializeField] Text[] ActoinSkills;
	[SerializeField] Text[] SupportSkills;
	[SerializeField] GameObject BaseConfirmationPopup;
	[SerializeField] Text SingleCost;
	[SerializeField] Text SequentialCost;

	[SerializeField] GameObject StatusView;
	[SerializeField] GameObject ButtunView;
	[SerializeField] GameObject ResultView;

	[SerializeField] CommonButton ReturnButton;
	[SerializeField] CommonButton SingleButton;
	[SerializeField] CommonButton SequentialButton;
	[SerializeField] CommonButton HomeButton;
	[SerializeField] CommonButton TicketButton;
	[SerializeField] RawImage TicketImage;

	[SerializeField] GameObject SkipButton;
	[SerializeField] GameObject StartView;

	[SerializeField] GameObject UserGem;
	[SerializeField] Text UserGemText;

	[SerializeField] GameObject RankBase;
	/// <summary>
	/// CreateCharaCR indexes this by each unit's position in UnitList, so it needs at least as many
	/// entries as units drawn.
	/// </summary>
	[SerializeField] Transform[] UnitsTrans;
	/// <summary>
	/// Uses the same index as UnitsTrans; for a multi draw, an effect is switched on for each unit
	/// of rarity 5 or above.
	/// </summary>
	[SerializeField] GameObject[] UnitEffects;
	/// <summary>
	/// Start applies this to RenderSettings.ambientLight, and OnDestroy puts the previous value
	/// back.
	/// </summary>
	[SerializeField] Color AmbientColor;
	#endregion

	#region Animator

	MenuGachaConfirmationPopup ConfirmationPopup;
	public static bool IsNotRetryGacha { get; set; }

	//ガチャリザルトシーンアニメーションに渡すパラメータの初期値
	static readonly int GACHA_START = Animator.StringToHash("Base Layer.prd_gacha_10ren_idle");
	/// <summary>
	/// When the animator reaches this state, GetUnit picks the next unit in UnitList and sets its
	/// parameters.
	/// </summary>
	static readonly int SHOW_UNIT_START = Animator.StringToHash("Base Layer.Loop.prd_gacha_cal_get_idle");
	static readonly int GACHA_RESULT = Animator.StringToHash("Base Layer.prd_gacha_result");
	static readonly int SKIP_START = Animator.StringToHash("Base Layer.Start.prd_gacha_10ren_cryst_drag");
	/// <summary>
	/// The entry at index n belongs to the cal_type value n that SetUnit sets from body type (SHORT
	/// 0, NORMAL 1, MUSCLE 2, TALL 3), so this order must match that switch.
	/// </summary>
	static readonly int[] SHOW_UNIT = new int[]
	{
		Animator.StringToHash("Base Layer.Loop.prd_gacha_cal_mini_get"),
		Animator.StringToHash("Base Layer.Loop.prd_gacha_cal_normal_get"),
		Animator.StringToHash("Base Layer.Loop.prd_gacha_cal_gachi_get"),
		Animator.StringToHash("Base Layer.Loop.prd_gacha_cal_hoso_get"),
	};
	/// <summary>
	/// Indexed the same way as SHOW_UNIT; this idle state after a reveal is where the rank is shown
	/// and where the end of all reveals is detected.
	/// </summary>
	static readonly int[] SHOW_UNIT_IDLE = new int[]
	{
		Animator.StringToHash("Base Layer.Loop.prd_gacha_cal_mini_get_idle"),
		Animator.StringToHash("Base Layer.Loop.prd_gacha_cal_normal_get_idle"),
		Animator.StringToHash("Base Layer.Loop.prd_gacha_cal_gachi_get_idle"),
		Animator.StringToHash("Base Layer.Loop.prd_gacha_cal_hoso_get_idle"),
	};

	/// <summary>
	/// Each property below reads or writes the GachaAnimator parameter of the same name, so none
	/// can be used before Start has assigned GachaAnimator.
	/// </summary>
	bool AnimeGacha1Ren
	{
		get { return GachaAnimator.GetBool("1ren"); }
		set { GachaAnimator.SetBool("1ren", value); }
	}

	bool AnimeGachaStart
	{
		get { return GachaAnimator.GetBool("start"); }
		set { GachaAnimator.SetBool("start", value); }
	}

	bool AnimeGachaResult
	{
		get { return GachaAnimator.GetBool("result"); }
		set { GachaAnimator.SetBool("result", value); }
	}

	bool AnimeGachaNext
	{
		get { return GachaAnimator.GetBool("next"); }
		set { GachaAnimator.SetBool("next", value); }
	}

	bool AnimeGachaReset
	{
		get { return GachaAnimator.GetBool("reset"); }
		set { GachaAnimator.SetBool("reset", value); }
	}

	int AnimeGachaMoonColor
	{
		get { return GachaAnimator.GetInteger("moon_color"); }
		set { GachaAnimator.SetInteger("moon_color", value); }
	}

	int AnimeGachaCalType
	{
		get { return GachaAnimator.GetInteger("cal_type"); }
		set { GachaAnimator.SetInteger("cal_type", value); }
	}

	int AnimeGachaCalGrade
	{
		get { return GachaAnimator.GetInteger("cal_grade"); }
		set { GachaAnimator.SetInteger("cal_grade", value); }
	}

	bool AnimeGachaResultMode
	{
		get { return GachaAnimator.GetBool("result_mode"); }
		set { GachaAnimator.SetBool("result_mode", value); }
	}

	bool AnimeGachaPush
	{
		get { return GachaAnimator.GetBool("push"); }
		set { GachaAnimator.SetBool("push", value); }
	}

	bool AnimeGachaSkip
	{
		get { return GachaAnimator.GetBool("skip"); }
		set { GachaAnimator.SetBool("skip", value); }
	}

	int AnimeGachaEnemySize
	{
		get { return GachaAnimator.GetInteger("en_size"); }
		set { GachaAnimator.SetInteger("en_size", value); }
	}

	/// <summary>
	/// These drive the rank object's animator, which exists only after Start has instantiated
	/// RankBase.
	/// </summary>
	bool AnimeGachaRankNew
	{
		get { return RankAnimator.GetBool("new"); }
		set { RankAnimator.SetBool("new", value); }
	}

	int AnimeGachaRankCount
	{
		get { return RankAnimator.GetInteger("star"); }
		set { RankAnimator.SetInteger("star", value); }
	}

	bool IsShowRank;
	/// <summary>
	/// The setter acts only on a change: true sets the rank animator's "play" bool and false sets
	/// "reset". The shown state is tracked in IsShowRank rather than read back from the animator.
	/// </summary>
	bool AnimeGachaRankShow
	{
		get { return IsShowRank; }
		set
		{
			if (IsShowRank != value)
			{
				IsShowRank = value;
				if (value)
				{
					RankAnimator.SetBool("play", true);
				}
				else
				{
					RankAnimator.SetBool("reset", true);
				}
			}
		}
	}

	#endregion

	private enum ViewMode
	{
		Start,
		GetUnit,
		Result,
		ShowUnit,
		Reset,
		End,
	}

	/// <summary>
	/// Update dispatches on this every frame after initialisation; mode changes come from the
	/// animator state checks and the tap handlers.
	/// </summary>
	private ViewMode SelectViewMode;

	private Animator GachaAnimator;
	private Animator RankAnimator;
	/// <summary>
	/// Counts the units already revealed, which is also the index of the next unit in UnitList.
	/// </summary>
	private int ShowUnitCount;
	/// <summary>
	/// Set when a unit's reveal begins and cleared when its get state is reached, so each unit is
	/// counted once however many frames that state lasts.
	/// </summary>
	private bool IsShowUnitCountUp;
	private List<UnitData> UnitList = new List<UnitData>();

	private MenuGachaResultAnime GachaResultAnime;

	/// <summary>
	/// True while a gacha start request is waiting for its reply; every tap handler that could
	/// change the screen returns early meanwhile.
	/// </summary>
	bool IsAPI;
	bool IsSingle;
	/// <summary>
	/// Set once End has started the fade; MenuReturn reports it to the caller.
	/// </summary>
	bool ReturnFlg;
	/// <summary>
	/// Makes End pick and call the next menu only once.
	/// </summary>
	bool ChangeFlg;
	/// <summary>
	/// The unit whose character is currently shown; it is hidden when another unit is shown.
	/// </summary>
	UnitData SelectUnit;

	Color PrevAmbientColor;

	AudioObject GachaStartLoop;

	/// <summary>
	/// isInitialized stays false until the end, so Update does nothing while the characters are
	/// still being built.
	/// </summary>
	IEnumerator Start()
	{
		isInitialized = false;
		PrevAmbientColor = RenderSettings.ambientLight;
		RenderSettings.ambientLight = AmbientColor;
		MainMenuCommonManager.GetHeader.ReturnButtonShow(false);
		MainMenuCommonManager.GetHeader.IsReturnButtonEnable = true;
		_Status = MENUSTATUS.INIT;
		GachaAnimator = MenuAnimatorManager.GachaAnimator;
		GachaResultAnime = GachaAnimator.GetComponent<MenuGachaResultAnime>();
		MenuAnimatorManager.ShowGachaAnimator = true;
		// Waits for every drawn character to be built, so UnitList is complete before
		// GachaViewModeStart reads UnitList[0].
		yield return CreateChara();

		// ガチャチケット画像設定
		if (MainMenu.TicketGachaID != 0)
		{
			var gachaTicketLM = LocalMasterDataManager.GetGachaTicket(MainMenu.TicketGachaID);
			// The texture is set whenever the load callback runs, which may be after Start has
			// finished.
			AssetBundleManager.LoadGachaTicketSprite(gachaTicketLM.image_name, (_ret) =>
			{
				TicketImage.texture = _ret;
			});
		}

		// The popup is instantiated only once and kept as a child of this view.
		if (ConfirmationPopup == null)
		{
			var go = Instantiate(BaseConfirmationPopup);
			var trans = go.transform;
			trans.SetParent(transform, false);
			trans.localPosition = Vector3.zero;
			trans.localScale = Vector3.one;
			trans.localRotation = Quaternion.identity;
			ConfirmationPopup = go.GetComponent<MenuGachaConfirmationPopup>();
		}
		SetGachaConsumes();

		var rankObj = Instantiate(RankBase);
		rankObj.transform.SetParent(transform, false);
		RankAnimator = rankObj.GetComponent<Animator>();

		_Status = MENUSTATUS.FADE;
		isInitialized = true;
	}

	/// <summary>
	/// Every frame, lets the shown unit play its happy motion (SetJoy plays it only once per
	/// showing) while the JoyObj is active, then runs the current mode.
	/// </summary>
	private void Update()
	{
		if (!isInitialized)
		{
			return;
		}

		if (SelectUnit != null && GachaResultAnime.JoyObj.activeSelf)
		{
			SelectUnit.SetJoy();
		}

		switch (SelectViewMode)
		{
			case ViewMode.Start:
				GachaViewModeStart();
				break;
			case ViewMode.GetUnit:
				GachaViewModeGetUnit();
				break;
			case ViewMode.Result:
				GachaViewModeResult();
				break;
			case ViewMode.ShowUnit:
				GachaViewModeShowUnit();
				break;
			case ViewMode.Reset:
				GachaViewModeReset();
				break;
			case ViewMode.End:
				GachaViewModeEnd();
				break;
		}
	}

	/// <summary>
	/// Stops the crystal loop sound if GetUnit has not already stopped it, then destroys every
	/// character and icon built for this screen.
	/// </summary>
	void OnDestroy()
	{
		if (GachaStartLoop != null)
		{
			GachaStartLoop.DestroyAudioObject();
		}

		GachaStartLoop = null;
		MenuAnimatorManager.ShowGachaAnimator = false;
		RenderSettings.ambientLight = PrevAmbientColor;

		// 使い終わったキャラの破棄
		CharaDestroy();
		GachaResultAnime.UnitDestroy();
	}

	/// <summary>
	/// The show begins once the characters are built: the crystal waits for the gem's drag
	/// (MenuGachaDragDrop), then GetUnit follows the animator.
	/// </summary>
	void GachaViewModeStart()
	{
		// The moon and the show take the best rarity drawn (the list is sorted highest first):
		// 0 up to 3, 1 for 4, 2 for 5 and above.
		var grade = Mathf.Clamp(LocalMasterDataManager.GetUnit(UnitList[0].Unit.id).rarity - 3, 0, 2);
		AnimeGachaMoonColor = grade;
		AnimeGachaEnemySize = grade;
		AnimeGacha1Ren = IsSingle;
		AnimeGachaRankNew = true;
		AnimeGachaResult = false;
		AnimeGachaStart = true;
		ShowUnitCount = 0;
		StartView.SetActive(true);
		GachaStartLoop = MenuSoundManager.Play(MenuSoundManager.SoundType.GachaCrystalPool);
		GachaResultAnime.Create(MainMenu.UnitList.ToArray());
		SelectViewMode = ViewMode.GetUnit;
	}

	/// <summary>
	/// Runs each frame during the reveal. At SHOW_UNIT_START the next unit's parameters are set. At
	/// the matching get state its voice plays and its character is shown. After the voice finishes,
	/// "next" is set for the following unit. At the idle state the rank is shown.
	/// </summary>
	void GachaViewModeGetUnit()
	{
		var stateInfo = GachaAnimator.GetCurrentAnimatorStateInfo(0);

		#region Skip処理
		// The SkipButton check makes this run once, when the animator first enters the crystal
		// state.
		if (!SkipButton.activeSelf && stateInfo.fullPathHash == SKIP_START)
		{
			StartView.SetActive(false);
			SkipButton.SetActive(true);
			var cBtn = SkipButton.GetComponent<CommonButton>();
			if (cBtn != null)
			{
				cBtn.IsActive = true;
			}

			// ガチャ開始ループストップ
			if (GachaStartLoop != null)
			{
				GachaStartLoop.DestroyAudioObject();
				GachaStartLoop = null;
			}
		}
		#endregion

		#region キャラ、アイコン表示
		if (IsShowUnitCountUp)
		{
			// AnimeGachaCalType is read back from the animator and used as an array index, so it
			// must hold 0 to 3 as SetUnit sets.
			if (stateInfo.fullPathHash == SHOW_UNIT[AnimeGachaCalType])
			{
				IsShowUnitCountUp = false;

				if (ShowUnitCount < UnitList.Count)
				{
					var voice = FFOAudio.PlayVoice(FFOAudio.VoicePattern.Menu_003, UnitList[ShowUnitCount].Unit.id, 100);
					SetChangeUnit();
					ShowUnitCount++;
					var waitTime = 0f;
					if (voice != null)
					{
						waitTime = voice.clipLength;
					}
					// After the last unit nothing is triggered; the idle-state check below moves
					// the mode on.
					if (ShowUnitCount == UnitList.Count)
					{
						VoiceWait(waitTime);
					}
					else
					{
						VoiceWait(waitTime, () =>
						{
							// Checks the mode so that a skip or return during the voice wait does
							// not push the animator forward.
							if (SelectViewMode == ViewMode.GetUnit)
							{
								AnimeGachaNext = true;
							}
						});
					}
				}
			}
		}
		else if (stateInfo.fullPathHash == SHOW_UNIT_START)
		{
			var unitData = UnitList[ShowUnitCount];
			MainMenu.UnitData = unitData.Unit;
			SetUnit(MainMenu.UnitData);
			IsShowUnitCountUp = true;
			// In a multi draw, the previous unit's character is hidden before the next one is
			// revealed.
			if (!IsSingle && SelectUnit != null)
			{
				SelectUnit.SetShow(false);
			}
		}
		#endregion

		#region Rank表示
		// The rank is shown on entering the idle state and hidden as soon as the animator leaves
		// it, so it plays again for each unit.
		if (!AnimeGachaRankShow)
		{
			if (stateInfo.fullPathHash == SHOW_UNIT_IDLE[AnimeGachaCalType])
			{
				AnimeGachaRankShow = true;
				// For example, in a ten-unit draw ShowUnitCount reaches 10 after the tenth reveal,
				// so this idle state moves to Result, or to ShowUnit for a single draw.
				if (ShowUnitCount == UnitList.Count)
				{
					if (IsSingle)
					{
						SelectViewMode = ViewMode.ShowUnit;
					}
					else
					{
						AnimeGachaResult = true;
						SelectViewMode = ViewMode.Result;
					}
				}
			}
		}
		else if (stateInfo.fullPathHash != SHOW_UNIT_IDLE[AnimeGachaCalType])
		{
			AnimeGachaRankShow = false;
		}
		#endregion
	}

	void GachaViewModeResult()
	{
		var stateInfo = GachaAnimator.GetCurrentAnimatorStateInfo(0);
		// The ResultView check makes this setup run once, after the animator reaches the result
		// state.
		if (!ResultView.activeSelf && stateInfo.fullPathHash == GACHA_RESULT)
		{
			ReturnButton.Text = TextManager.GetOutGameTextByLabel("txt_b_GoToGachaTop");
			ButtunView.SetActive(true);
			ResultView.SetActive(true);
			AnimeGachaRankShow = false;
			StatusView.SetActive(false);
			SkipButton.SetActive(false);
			if (SelectUnit != null)
			{
				SelectUnit.SetShow(false);
			}
			// The return label here takes the player back to the gacha top, because OnTapReturn
			// ends the screen while AnimeGachaResult is true.
			AnimeGachaResultMode = true;

			// Tutorial
			ShowTutorial();
		}
	}


	void GachaViewModeShowUnit()
	{
		var stateInfo = GachaAnimator.GetCurrentAnimatorStateInfo(0);
		// Waits for the idle state of the chosen unit's body type; the StatusView check makes the
		// setup run once.
		if (!StatusView.activeSelf && stateInfo.fullPathHash == SHOW_UNIT_IDLE[AnimeGachaCalType])
		{
			if (IsSingle)
			{
				// Tutorial
				ShowTutorial();
				ReturnButton.Text = TextManager.GetOutGameTextByLabel("txt_b_GoToGachaTop");
			}
			else
			{
				// In a multi draw, return leads back to the grid: OnTapUnit cleared
				// AnimeGachaResult, so OnTapReturn goes to Result.
				ReturnButton.Text = TextManager.GetOutGameTextByLabel("wrd_b_Return");
			}
			StatusView.SetActive(true);
			AnimeGachaRankShow = true;
			ButtunView.SetActive(true);
			SkipButton.SetActive(false);
			SetChangeUnit();
		}
	}

	void GachaViewModeReset()
	{
		// A draw again: the show begins anew once the animator is back at its idle and the new
		// characters are built.
		if (GachaAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == GACHA_START && UnitList.Count == MainMenu.UnitList.Count)
		{
			SelectViewMode = ViewMode.Start;
		}
	}

	/// <summary>
	/// Works in two steps. The first call starts a fade and resets the animator when the fade ends.
	/// Later frames wait until the animator is back at GACHA_START and then choose the next menu
	/// once.
	/// </summary>
	void GachaViewModeEnd()
	{
		if (!ReturnFlg)
		{
			ReturnFlg = true;
			MainMenuCommonManager.GetHeader.IsReturnButtonEnable = false;
			GlobalFade.FadeOut(0.2f, () =>
			{
				AnimeGachaReset = true;
				AnimeGachaStart = false;
				AnimeGachaRankShow = false;
			});
		}
		else if (!ChangeFlg)
		{
			var state = GachaAnimator.GetCurrentAnimatorStateInfo(0);
			if (state.fullPathHash != GACHA_START)
			{
				return;
			}

			ChangeFlg = true;
			// UnitData is set to null by a failed draw request, so that case goes straight to the
			// gacha view.
			if (MainMenu.UnitData == null)
			{
				MainMenu.AccessGachaView();
			}
			else if (HomeButton.gameObject.activeSelf)
			{
				MainMenu.AccessHome();
			}
			else
			{
				var consumes = MainMenu.GachaData.consumes;
				// When none of the four consume entries is set, the screen goes to the gacha view
				// instead of AccessReturn.
				if (consumes.SINGLE == null && consumes.SEQUENTIAL == null && consumes.PAY_SINGLE == null && consumes.DAILY_FREE == null)
				{
					MainMenu.AccessGachaView();
				}
				else
				{
					MainMenu.AccessReturn();
				}
			}
		}
	}

	/// <summary>
	/// Does nothing; setup is done in the Start coroutine.
	/// </summary>
	protected override void Init()
	{
	}

	/// <summary>
	/// Moves the status straight to EXEC, with no fade of its own.
	/// </summary>
	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;
	}

	/// <summary>
	/// Closes this menu and shows the header's return button again, which Start hid.
	/// </summary>
	protected override void Exec()
	{
		MenuClose();

		// ヘッダー表示
		MainMenuCommonManager.GetHeader.ReturnButtonShow(true);
	}

	/// <summary>
	/// Runs the callback after the wait. GetUnit passes the voice clip's length, or 0 when no voice
	/// played.
	/// </summary>
	Coroutine VoiceWait(float _waitTime, System.Action _endCallback = null)
	{
		return StartCoroutine(VoiceWaitCR(_waitTime, _endCallback));
	}

	IEnumerator VoiceWaitCR(float _waitTime, System.Action _endCallback = null)
	{
		yield return new WaitForSeconds(_waitTime);

		if (_endCallback != null)
		{
			_endCallback();
		}
	}

	#region Tutorial
	/// <summary>
	/// Opens the tutorial only when a view exists; NextTutorialView returns early on null.
	/// </summary>
	void ShowTutorial()
	{
		var view = OutgameTutorialManager.GetView();
		if (view != null)
		{
			OutgameTutorialManager.Show();
		}
		NextTutorialView(view);
	}

	/// <summary>
	/// Only the SCENE_HOME action is handled. The Home button becomes the only button allowed, and
	/// tapping it advances the tutorial.
	/// </summary>
	public override void NextTutorialView(MenuTutorialScriptable.ViewInfo _view)
	{
		if (_view == null)
		{
			return;
		}

		if (_view.Action == "SCENE_HOME")
		{
			// The Home button is shown for this step only; otherwise the result goes back to the gacha.
			HomeButton.gameObject.SetActive(true);
			OutgameTutorialManager.SetOnlyButton(HomeButton, () =>
			{
				OutgameTutorialManager.NextView(false);
			});
		}
	}
	#endregion

	/// <summary>
	/// Fills the status panel and rank stars for MainMenu.UnitData, hides the previously shown
	/// character and shows this unit's character.
	/// </summary>
	void SetChangeUnit()
	{
		// The match is by reference, so MainMenu.UnitData must be the same Unit object as one held
		// in UnitList.
		var unitData = UnitList.Find(data => data.Unit == MainMenu.UnitData);
		SetUnitName(unitData.Unit);
		var unitLM = LocalMasterDataManager.GetUnit(unitData.Unit.id);
		AnimeGachaRankCount = unitLM.rarity;

		if (SelectUnit != unitData && SelectUnit != null)
		{
			SelectUnit.SetShow(false);
		}

		if (unitData != null)
		{
			unitData.SetShow(true);
		}
		SelectUnit = unitData;
	}

	/// <summary>
	/// 破棄
	/// </summary>
	void CharaDestroy()
	{
		// Destroys each unit's character and icon objects, then empties the list so Reset can
		// count the rebuild from zero.
		foreach (var unit in UnitList)
		{
			if (unit.Chara != null)
			{
				Destroy(unit.Chara.gameObject);
			}
			if (unit.Icon != null)
			{
				Destroy(unit.Icon.gameObject);
			}
		}
		UnitList.Clear();
	}

	Coroutine CreateChara()
	{
		return StartCoroutine(CreateCharaCR());
	}

	/// <summary>
	/// Builds the characters one unit at a time, with each build awaited. GachaViewModeReset knows
	/// the rebuild is done when UnitList.Count equals MainMenu.UnitList.Count.
	/// </summary>
	IEnumerator CreateCharaCR()
	{
		UnitList = new List<UnitData>();
		var unitList = MainMenu.UnitList;
		IsSingle = unitList.Count == 1;
		// Sorts MainMenu.UnitList itself, highest rarity first. For rarities 3 and 5 the comparer
		// returns 5 − 3 = 2 with the 3 as a, which puts the 5 first.
		unitList.Sort((a, b) =>
		{
			var aRarity = LocalMasterDataManager.GetUnit(a.id);
			var bRarity = LocalMasterDataManager.GetUnit(b.id);
			return bRarity.rarity - aRarity.rarity;
		});
		foreach(var unit in unitList)
		{
			var unitData = new UnitData();
			unitData.Unit = unit;
			CharacterBuilder builder = null;
			yield return CharacterBuilder.BuildCharacter(LocalMasterDataManager.GetUnit(unit.id), CharacterBuilder.CharacterBuildModes.Gacha, (_b) => builder = _b);
			unitData.Chara = builder;
			// Parks the character far away until its weapon has loaded and it is attached to
			// UnitPosition.
			builder.Trans.localPosition = new Vector3(1000f, 1000f, 1000f);
			// Uses the count before Add, so the first unit gets slot 0 and the tenth gets slot 9.
			var pos = UnitsTrans[UnitList.Count];
			var eff = UnitEffects[UnitList.Count];
			if (!IsSingle)
			{
				// Only a multi draw gets result-grid icons; tapping an icon calls OnTapUnit.
				var uObj = CommonMenuUnit.Create(pos, unit, OnTapUnit, CommonMenuBase.IconSize.Large);
				uObj.ShowSortResult = false;
				uObj.ShowRarity = true;
				unitData.Icon = uObj;
				var unitLM = LocalMasterDataManager.GetUnit(unit.id);
				eff.SetActive(unitLM.rarity >= 5);
			}
			UnitList.Add(unitData);

			// Once the weapon is loaded, the character is attached to the animation's unit
			// position and hidden until SetShow(true).
			builder.LoadWeapon(LocalMasterDataManager.GetWeaponModelID(unit), () =>
			{
				builder.Trans.SetParent(GachaResultAnime.UnitPosition);
				builder.Trans.localPosition = Vector3.zero;
				builder.Trans.localRotation = Quaternion.identity;
				builder.Trans.localScale = Vector3.one;
				builder.gameObject.SetActive(false);
				unitData.Chara.transform.SetLayerRecursive(FFO.Layer_Player);
				// The recursive layer change also moved the shadow child, so it is put back on the
				// default layer.
				unitData.Chara.transform.Find("BlobShadow(Clone)").SetLayerRecursive(FFO.Layer_Default);
			});
		}

		yield return null;
	}

	/// <summary>
	/// キャラデータ
	/// </summary>
	public class UnitData
	{
		public CharacterBuilder Chara;
		public Unit Unit;
		public CommonMenuUnit Icon;
		/// <summary>
		/// Makes the happy motion play only once per showing; hiding the character clears it, so
		/// the motion plays again the next time it is shown.
		/// </summary>
		bool JoyFlg;

		/// <summary>
		/// Does nothing if the active state is unchanged, so the animation restarts only when a
		/// hidden character is actually shown.
		/// </summary>
		public void SetShow(bool _enable)
		{
			if (Chara.gameObject.activeSelf == _enable)
			{
				return;
			}
			Chara.gameObject.SetActive(_enable);
			if (_enable)
			{
				Chara.InitAnimation();
			}
			else
			{
				JoyFlg = false;
			}
		}

		public void SetJoy()
		{
			if (!JoyFlg)
			{
				JoyFlg = true;
				Chara.PlayGachaHappyMotion();
			}
		}
	}

	/// <summary>
	/// Fills the status panel for one unit: name, job and gender icons, equipment and attack icons,
	/// and skill names.
	/// </summary>
	void SetUnitName(Unit _unit)
	{
		var unit = LocalMasterDataManager.GetUnit(_unit.id);
		Name.text = unit.name;

		JobIcon.sprite = MenuIconManager.GetJobIcon(unit.job_id);

		GenderIcon.sprite = MenuIconManager.GetGenderIcon(unit.gender);
		var equipList = MainMenuUtility.GetJobWeaponEquipmentList(unit.job_id);
		var count = 0;
		foreach (var equip in equipList)
		{
			if (EquipmentIcon.Length <= count)
			{
				break;
			}
			EquipmentIcon[count].sprite = MenuIconManager.GetEquipmentIcon(equip.equipment_type_id);
			EquipmentIcon[count].gameObject.SetActive(true);
			++count;
		}
		// Hides the equipment slots left over when the job has fewer equipment entries than there
		// are slots.
		for (; count < EquipmentIcon.Length; ++count)
		{
			EquipmentIcon[count].gameObject.SetActive(false);
		}

		var tribes = MainMenuUtility.GetTribeAttackForUnitId(_unit.id);
		foreach (var attack in AttackIcon)
		{
			attack.gameObject.SetActive(false);
		}
		// The "no attack" icon shows only when the unit has no tribes.
		NoAttackIcon.SetActive(tribes.Count <= 0);
		count = 0;
		foreach (var tribe in tribes)
		{
			// Tribes past the icon count are dropped, as with the equipment above.
			if (AttackIcon.Length <= count)
			{
				break;
			}
			AttackIcon[count].gameObject.SetActive(true);
			AttackIcon[count].sprite = MenuIconManager.GetEnemyIcon(tribe);
			count++;
		}

		// These counters keep counting past the array lengths, so the loops after only fill slots
		// when there were fewer skills than slots. For example, with 3 action slots and 1 action
		// skill, slot 0 gets its name and slots 1 and 2 get "none".
		var action = 0;
		var support = 0;
		var ablityList = LocalMasterDataManager.GetUnitAbilityList(_unit.id);
		foreach (var ability in ablityList)
		{
			if (ability.ability_id == 0)
			{
				//何もしない、武器アビリティはスキルではない
				continue;
			}
			var abilityLM = LocalMasterDataManager.GetAbilityById(ability.ability_id);
			if (abilityLM == null)
			{
				continue;
			}
			// is_passive 0 marks an action skill; any other value is listed as a support skill.
			if (abilityLM.is_passive == 0)
			{
				//アクションスキル
				if (action < ActoinSkills.Length)
				{
					var dbData = MainMenuUtility.GetActionAbilityDataById(ability.ability_id);
					ActoinSkills[action].text = dbData.name;
				}
				++action;
			}
			else
			{
				//サポートスキル
				if (support < SupportSkills.Length)
				{
					var dbData = MainMenuUtility.GetSuppoutAbilityDataById(ability.ability_id);
					SupportSkills[support].text = dbData.name;
				}
				++support;
			}
		}
		var defaultLabel = TextManager.GetOutGameTextByLabel("wrd_m_None");
		for (; action < ActoinSkills.Length; ++action)
		{
			ActoinSkills[action].text = defaultLabel;
		}
		for (; support < SupportSkills.Length; ++support)
		{
			SupportSkills[support].text = defaultLabel;
		}
	}

	/// <summary>
	/// Sets the animator's grade from rarity and its type from body type. An unlisted body type
	/// leaves the previous cal_type in place.
	/// </summary>
	void SetUnit(Unit _unit)
	{
		var unit = LocalMasterDataManager.GetUnit(_unit.id);
		AnimeGachaCalGrade = unit.rarity;
		Debug.Log(unit.body_type);
		switch (unit.body_type)
		{
			case "SHORT":
				AnimeGachaCalType = 0;
				break;
			case "NORMAL":
				AnimeGachaCalType = 1;
				break;
			case "MUSCLE":
				AnimeGachaCalType = 2;
				break;
			case "TALL":
				AnimeGachaCalType = 3;
				break;
		}
	}

	/// <summary>
	/// Shows the gem count and the single and sequential costs. An entry that is not set leaves its
	/// text as it was.
	/// </summary>
	void SetGachaConsumes()
	{
		if (MainMenu.GachaData != null && MainMenu.GachaData.consumes != null)
		{
			UserGemText.text = MainMenuUtility.ParameterCountLimit( MainMenu.Header.gem);
			if (MainMenu.GachaData.consumes.SEQUENTIAL != null)
			{
				SequentialCost.text = string.Format("×{0}", MainMenu.GachaData.consumes.SEQUENTIAL.consume_amount);
			}
			if (MainMenu.GachaData.consumes.SINGLE != null)
			{
				SingleCost.text = string.Format("×{0}", MainMenu.GachaData.consumes.SINGLE.consume_amount);
			}
		}
	}

	/// <summary>
	/// The header's return acts like the return button only while the buttons are visible. It
	/// returns true once End has begun.
	/// </summary>
	public override bool MenuReturn()
	{
		if (ButtunView.activeSelf)
		{
			OnTapReturn();
		}
		return ReturnFlg;
	}

	public void OnTapReTrySingle()
	{
		if (IsAPI)
		{
			return;
		}
		// Confirming starts a single draw; the second callback opens the gem shop.
		ConfirmationPopup.ShowSingle(GachaSingleAPI, OnTapGemShop);
	}

	public void OnTapReTrySequential()
	{
		if (IsAPI)
		{
			return;
		}
		ConfirmationPopup.ShowSequential(GachaSequentialAPI, OnTapGemShop);
	}

	public void OnTapReTryTicket()
	{
		if (IsAPI)
		{
			return;
		}
		// Confirming starts a ticket draw; the second callback leaves the screen.
		ConfirmationPopup.ShowTicket(GachaTicketAPI,OnTapReturnScene);
	}

	public void OnTapGemShop()
	{
		// Only on a successful purchase are the paid gems stored and the cost texts refreshed.
		MenuPopupManager.ShowGemShopPopup((_ret, _item, _retGem) =>
		{
			if (_ret != FFOPurchaseUtility.PurchaseEndState.SUCCESS)
			{
				return;
			}
			MainMenu.GachaListData.paid_gem = _retGem.paid_gem;
			SetGachaConsumes();
		});
	}

	/// <summary>
	/// After a single draw or from the result grid, this ends the screen; while a unit is opened
	/// from the grid, it goes back to the grid.
	/// </summary>
	public void OnTapReturn()
	{
		if (IsAPI)
		{
			return;
		}

		if (SelectViewMode == ViewMode.End)
		{
			return;
		}

		if (IsSingle || AnimeGachaResult)
		{
			SelectViewMode = ViewMode.End;
			StatusView.SetActive(false);
			ButtunView.SetActive(false);
			ResultView.SetActive(false);
		}
		else
		{
			SelectViewMode = ViewMode.Result;
			AnimeGachaResult = true;
		}
	}

	public void OnTapReturnScene()
	{
		if (IsAPI)
		{
			return;
		}

		if (SelectViewMode == ViewMode.End)
		{
			return;
		}

		SelectViewMode = ViewMode.End;
		StatusView.SetActive(false);
		ButtunView.SetActive(false);
		ResultView.SetActive(false);
	}

	void GachaSingleAPI()
	{
		GachaStartAPI(MainMenuConst.GachaType.Single);
	}

	void GachaSequentialAPI()
	{
		GachaStartAPI(MainMenuConst.GachaType.Sequential);
	}

	void GachaTicketAPI()
	{
		GachaStartAPI(MainMenuConst.GachaType.Ticket,MainMenu.TicketGachaID);
	}

	/// <summary>
	/// IsAPI is set before the request and cleared in RequestGacha, so only one draw request is in
	/// flight at a time. The ticket id is 0 for gem draws.
	/// </summary>
	void GachaStartAPI(MainMenuConst.GachaType _gachaType, int _ticketId = 0)
	{
		if (IsAPI)
		{
			return;
		}
		IsAPI = true;
		LoadingAnimetion.Start(string.Empty);
		HttpLitJsonRequest.GachaStart(MainMenu.GachaData.id, _gachaType, _ticketId, new System.Action<GachaStartReturn>(RequestGacha));
	}

	void RequestGacha(GachaStartReturn _ret)
	{
		LoadingAnimetion.End();
		IsAPI = false;

		// On a failed draw, closing the dialog clears UnitData, so End goes to the gacha view.
		if (_ret.is_failed)
		{
			GlobalDialog.DispGenericDialog_OK("エラー", MainMenu.GachaData.name + "は既に終了しています。", false, () =>
			{
				MainMenu.UnitData = null;
				SelectViewMode = ViewMode.End;
				StatusView.SetActive(false);
				ButtunView.SetActive(false);
				ResultView.SetActive(false);
			});
		}
		else
		{
			// The animator is reset; the Reset mode begins the show again once it is idle.
			AnimeGachaReset = true;
			AnimeGachaStart = false;
			SelectViewMode = ViewMode.Reset;
			AnimeGachaRankShow = false;
			StatusView.SetActive(false);
			ButtunView.SetActive(false);
			ResultView.SetActive(false);

			// 実績解除検査
			AchievementManager.ReportAchievement(_ret.achievement_notices);

			//ヘッダー
			MainMenuCommonManager.AceessHeader(_ret.header);
			MainMenu.GachaData.consumes = _ret.consumes;
			MainMenu.GachaListData.paid_gem = _ret.paid_gem;

			//新規キャラ
			if (_ret.acquisitions.Length > 0)
			{
				// The first new unit becomes UnitData, the unit End and SetChangeUnit work from.
				MainMenu.UnitData = _ret.acquisitions[0];
			}
			MainMenu.HaveUnitNumber = _ret.units.Length;
			if (MainMenu.UnitList == null)
			{
				MainMenu.UnitList = new List<Unit>();
			}
			MainMenu.UnitList.Clear();
			foreach (var unit in _ret.acquisitions)
			{
				MainMenu.UnitList.Add(unit);
			}
			// The earlier draw's characters and icons go before the new ones are built.
			CharaDestroy();
			SelectUnit = null;
			// Not awaited; the Reset mode waits until UnitList has as many units as
			// MainMenu.UnitList.
			CreateChara();
			SetGachaConsumes();
		}
	}

	/// <summary>
	/// Opens one unit from the result grid. Clearing the result parameter lets the animator leave
	/// the grid, and ShowUnit waits for that unit's idle state.
	/// </summary>
	void OnTapUnit(Unit _unit)
	{
		if (IsAPI)
		{
			return;
		}

		if (SelectViewMode == ViewMode.End)
		{
			return;
		}

		SelectViewMode = ViewMode.ShowUnit;
		MainMenu.UnitData = _unit;
		SetUnit(_unit);
		AnimeGachaResult = false;
		ResultView.SetActive(false);
	}

	/// <summary>
	/// Sets the skip parameter and clears "next" so no pending voice wait moves the reveal forward,
	/// then jumps to the final mode for the draw size.
	/// </summary>
	public void OnTapSkip()
	{
		AnimeGachaSkip = true;
		AnimeGachaNext = false;
		if (IsSingle)
		{
			SelectViewMode = ViewMode.ShowUnit;
		}
		else
		{
			SelectViewMode = ViewMode.Result;
			AnimeGachaResult = true;
		}
		SkipButton.SetActive(false);
	}

	public void OnTapPush()
	{
		// Sets the push parameter only while the tap prompt is shown.
		if (!GachaResultAnime.TapObj.activeSelf)
		{
			return;
		}
		AnimeGachaPush = true;
	}

	/// <summary>
	/// Same as return. After the SCENE_HOME tutorial step, End sees the visible Home button and
	/// goes to the home screen.
	/// </summary>
	public void OnTapHome()
	{
		if (IsAPI)
		{
			return;
		}
		OnTapReturn();
	}
}
