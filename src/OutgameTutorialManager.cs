/*
 * Drives out-of-game tutorials through one static instance, in two modes. A screen tutorial loads
 * a prefab named after a ScreenView, plays it with MenuTutorialView behind ScreenMask, and when it
 * finishes sets and saves that screen's UserData flag. A mandatory tutorial takes the ViewInfo
 * array for a tutorial state from the scriptable asset; MustNext then steps ViewNo, hands the next
 * panel (or null at the end) to the end callback, and Show with ShowCR lays out and animates the
 * message box, mask and arrow. Update moves the arrow along its curve every frame, and most static
 * members need Awake to have set _instance first.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using NORVIRIX;
using System;
using System.Collections;


public class OutgameTutorialManager : MonoBehaviour 
{
	public enum ScreenView
	{
		None = 0,
		Difficulty,				// 難易度選択
		Area,					// エリア選択
		UnitRelease,			// ユニット解放
		EquipmentSell,			// 装備売却
		EquipmentList,			// 装備確認
		EquipmentPowerUP,		// 装備強化
		AsteriskAbilityTop,		// ☆技トップ
		AsteriskAbilitySelect,	// ☆技選択
		AsteriskAbilityUnit,	// ☆技付与
		LimitOverTop,			// リミット解放トップ
		LimitOverSelect,		// リミットオーバー素材選択
		LimitOverStart,			// リミットオーバー突入演出
		MapList,				// マルチ部屋一覧
		MapDetail,				// マルチ部屋詳細
		CoopLobby,				// ロビー
		CoopHost,				// ルーム内除外選択
		CoopRequest,			// 救援要請選択
		Sugoroku,				// すごろく
		SugorokuFacilityList,	// すごろく施設一覧
		MapCoopLobby,			// マルチ入室完了
	}

	/// <summary>
	/// Panels of the running mandatory tutorial, indexed by ViewNo; null when none is running, and
	/// MustNext sets it to null after the last panel.
	/// </summary>
	private MenuTutorialScriptable.ViewInfo[] SelectViews;
	private int ViewNo;
	[SerializeField]
	private MenuTutorialScriptable TutorialScriptable;
	[SerializeField]
	private RectTransform Arrow;
	[SerializeField]
	private Image ArrowImage;
	[SerializeField]
	private Image CharaIcon;
	/// <summary>
	/// Endpoints and elapsed time of the current arrow sweep, copied from the panel in Show; Update
	/// swaps the endpoints at the end of each non-looping sweep.
	/// </summary>
	private Vector2 ArrowPosFrom;
	private Vector2 ArrowPosTo;
	private float ArrowTime;
	[SerializeField]
	private GameObject MustMask;
	[SerializeField]
	private RectTransform MessageTrans;
	[SerializeField]
	private GameObject MessageIcon;
	[SerializeField]
	private Image MessageView;
	[SerializeField]
	private Text MessageText;
	[SerializeField]
	private Transform ScreenViewParent;
	[SerializeField]
	private GameObject ScreenMask;
	/// <summary>
	/// Per-panel arrow settings copied in Show; SelectButtonTrans is the button an attached arrow
	/// follows, set by SetOnlyButton.
	/// </summary>
	private bool IsLoop;
	private bool IsAttach;
	private AnimationCurve ArrowCurve;
	private Transform SelectButtonTrans;
	[SerializeField]
	private CommonButton _NextButton;
	/// <summary>
	/// Requires a live instance; ShowScreenView instead returns null when there is none.
	/// </summary>
	public static CommonButton NextButton
	{
		get
		{
			return _instance._NextButton;
		}
	}
	private ScreenView SelectScreenView;
	[SerializeField]
	private Sprite ShowSprite;
	[SerializeField]
	private Sprite InstructionSprite;
	[SerializeField]
	private Sprite CharaSpriteSinonome;		// キャラアイコン（四ノ宮こころ）
	[SerializeField]
	private Sprite CharaSpriteKanna;		// キャラアイコン（叶）

	private MenuTutorialView _ShowScreenView;
	public static MenuTutorialView ShowScreenView
	{
		get
		{
			if(_instance == null)	return null;
			return _instance._ShowScreenView;
		}
	}
	/// <summary>
	/// True while ShowCR plays a panel's opening animation; OnTapScreenNext and MustNext ignore
	/// input during that time.
	/// </summary>
	public static bool IsShowAnime
	{
		get;
		private set;
	}
	private Action<MenuTutorialScriptable.ViewInfo> _EndCallBack;
	/// <summary>
	/// Called by MustNext with the panel about to be shown, or with null once the sequence ends.
	/// </summary>
	public static Action<MenuTutorialScriptable.ViewInfo> EndCallBack
	{
		get
		{
			return _instance._EndCallBack;
		}
		set
		{
			_instance._EndCallBack = value;
		}
	}

	private static OutgameTutorialManager _instance ;
	private static Action but;

	public static void RemoveInstance()
	{
		_instance = null;
	}

	#region 初期化
	/// <summary>
	/// Length in seconds of one arrow sweep; Show replaces it with the panel's ArrowTime, or 1 when
	/// that is not positive.
	/// </summary>
	private float ArrowMaxTime = 1f;
	private void Awake()
	{
		// A second instance only logs an error and then replaces the first as _instance.
		if(_instance != null)	Debug.LogError("シングルトンのスクリプト「OutgameTutorialManager」が複数存在するようです。");
		_instance = this;
		isInitialized = false;
	}

	// Use this for initialization
	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	private bool isInitialized;
	#endregion

	private void Update()
	{
		if(!isInitialized)	return;

		// Example with ArrowMaxTime 0.2: at ArrowTime 0.19 a 0.03 s frame gives 0.22, which wraps
		// to 0.02; a non-looping arrow then swaps its endpoints and sweeps back, while a looping
		// one jumps back to its start. Unscaled time keeps it moving when Time.timeScale is 0.
		if(Arrow.gameObject.activeSelf)
		{
			ArrowTime += Time.unscaledDeltaTime;
			if(ArrowTime > ArrowMaxTime)
			{
				ArrowTime -= ArrowMaxTime;
				// If more than a full second is left over after wrapping, the sweep restarts at 0
				// instead.
				if(ArrowTime > 1f)	ArrowTime = 0f;
				if(!IsLoop)
				{
					var backPos = ArrowPosFrom;
					ArrowPosFrom = ArrowPosTo;
					ArrowPosTo = backPos;
				}
			}
			var pos = Vector2.Lerp(ArrowPosFrom, ArrowPosTo, ArrowCurve.Evaluate(ArrowTime / ArrowMaxTime));

			// An attached arrow is placed on the button's world position and then offset by the
			// animated value in anchored space; with no button recorded its image is hidden but
			// the timing keeps running.
			if(IsAttach)
			{
				if(SelectButtonTrans != null)
				{
					Arrow.position = SelectButtonTrans.position;
					Arrow.anchoredPosition += pos;
					ArrowImage.enabled = true;
				}
				else
				{
					ArrowImage.enabled = false;
				}
			}
			else
			{
				Arrow.anchoredPosition = pos;
			}

		}

	}

	private void OnDestroy()
	{
		// Only clears the singleton if it is this object, so destroying a duplicate leaves the
		// registered instance in place.
		if(_instance == this)	RemoveInstance();
	}


	/// <summary>スクリーンを使った本来表示させるは別の演出</summary>
	private static void ShowView(MenuTutorialScriptable.ViewInfo[] _view, Action<MenuTutorialScriptable.ViewInfo> _endCallBack)
	{
		// Starts at panel 0 but passes false to Show, which only hides the message, arrow and
		// mask; the first panel appears when the static Show() is called.
		_instance.SelectViews = _view;
		EndCallBack = _endCallBack;
		_instance.ViewNo = 0;
		_instance.Show(_instance.SelectViews[0], false);
	}

	public static bool StartScreen(ScreenView _screenView)
	{
		// Screen tutorials are not offered while the mandatory tutorial is running; each case
		// below also returns false once its flag is saved.
		if(TutorialSequence.IsTutorial)
		{
			return false;
		}

		switch(_screenView)
		{
		case ScreenView.Difficulty:
			if(UserData.Tutorial.Screen.Difficulty)
			{
				return false;
			}
			break;
		case ScreenView.Area:
			if(UserData.Tutorial.Screen.Area)
			{
				return false;
			}
			break;
		case ScreenView.UnitRelease:
			if(UserData.Tutorial.Screen.UnitRelease)
			{
				return false;
			}
			break;
		case ScreenView.EquipmentList:
			if(UserData.Tutorial.Screen.EquipmentList)
			{
				return false;
			}
			break;
		case ScreenView.EquipmentSell:
			if(UserData.Tutorial.Screen.EquipmentSell)
			{
				return false;
			}
			break;
		case ScreenView.EquipmentPowerUP:
			if(UserData.Tutorial.Screen.EquipmentPowerUP)
			{
				return false;
			}
			break;
		case ScreenView.AsteriskAbilityTop:
			if(UserData.Tutorial.Screen.AsteriskAbilityTop)
			{
				return false;
			}
			break;
		case ScreenView.AsteriskAbilitySelect:
			if(UserData.Tutorial.Screen.AsteriskAbilitySelect)
			{
				return false;
			}
			break;
		case ScreenView.AsteriskAbilityUnit:
			if(UserData.Tutorial.Screen.ASteriskAbilityUnit)
			{
				return false;
			}
			break;
		case ScreenView.LimitOverTop:
			if(UserData.Tutorial.Screen.LimitOverTop)
			{
				return false;
			}
			break;
		case ScreenView.LimitOverSelect:
			if(UserData.Tutorial.Screen.LimitOverSelect)
			{
				return false;
			}
			break;
		case ScreenView.LimitOverStart:
			if(UserData.Tutorial.Screen.LimitOverStart)
			{
				return false;
			}
			break;
		case ScreenView.MapList:
			if(UserData.Tutorial.Screen.MapList)
			{
				return false;
			}
			break;
		case ScreenView.MapDetail:
			if(UserData.Tutorial.Screen.MapDetail)
			{
				return false;
			}
			break;
		case ScreenView.CoopLobby:
			if(UserData.Tutorial.Screen.CoopLobby)
			{
				return false;
			}
			break;
		case ScreenView.CoopHost:
			if(UserData.Tutorial.Screen.CoopHost)
			{
				return false;
			}
			break;
		case ScreenView.CoopRequest:
			if(UserData.Tutorial.Screen.CoopRequest)
			{
				return false;
			}
			break;
		case ScreenView.Sugoroku:
			if(UserData.Tutorial.Screen.Sugoroku)
			{
				return false;
			}
			break;
		case ScreenView.SugorokuFacilityList:
			if(UserData.Tutorial.Screen.SugorokuFacilityList)
			{
				return false;
			}
			break;
		case ScreenView.MapCoopLobby:
			if(UserData.Tutorial.Screen.MapCoopLobby)
			{
				return false;
			}
			break;
		// None and any value not listed are rejected with an error log.
		default:
			Debug.LogError(_screenView.ToString() + "が設定されてない");
			return false;
		}

		// The prefab is looked up by enum name, so ScreenView.Area loads Prefabs/Tutorial/Area; a
		// missing prefab just returns false.
		var res = Resources.Load("Prefabs/Tutorial/"+_screenView.ToString());
		if(res == null)
		{
			return false;
		}
		var screen = FFO.Instantiate(res) as GameObject;
		var tr = screen.transform;
		// Passing false keeps the prefab's local layout relative to ScreenViewParent.
		tr.SetParent(_instance.ScreenViewParent, false);
		var view = screen.GetComponent<MenuTutorialView>();
		_instance.ScreenMask.SetActive(true);
		// Runs after the last panel, just before the view destroys itself: clears the reference,
		// hides the mask and saves the flag, so a screen left before its last panel is offered
		// again.
		view.Show(()=>
			{
				_instance._ShowScreenView = null;
				_instance.ScreenMask.SetActive(false);
				SaveScreen();
			});
		_instance._ShowScreenView = view;
		// Set after Show returns; SaveScreen reads it when the callback fires on the final tap.
		_instance.SelectScreenView = _screenView;
		return true;
	}


	/// <summary>必須チュートリアルの開始</summary>
	public static bool StartMust(TutorialSequence.MustTutorialStates _mustView, Action<MenuTutorialScriptable.ViewInfo> _endCallBack = null)
	{
		// チュートリアルではない
		if(!TutorialSequence.IsTutorial)
		{
			return false;
		}
		// 終わっているので実行しない
		if(_mustView < UserData.Tutorial.GetCurrentTutorialSequence())
		{
			// Compares enum order: states before the saved progress are already done and rejected,
			// while the current state and later ones continue.
			return false;
		}
		// Uses the first entry with a matching Id; when none matches an error is logged and false
		// returned.
		var must = _instance.TutorialScriptable.MustViews.Find((_ret)=>{return _ret.Id == _mustView;});
		if(must == null)
		{
			Debug.LogError(_mustView.ToString() + "がないよ");
			return false;
		}
		// Menu buttons stay disabled until EndTutrial re-enables them.
		MainMenu.SetButtonActive(false);
		ResultMenu.SetButtonActive(false);
		ShowView(must.Views, _endCallBack);
		return true;
	}

	/// <summary>操作方法表示チュートリアルの記録</summary>
	public static void SaveScreen()
	{
		// SelectScreenView is the screen last started by StartScreen; for None or an unlisted
		// value no flag is set, but TutorialSave still runs.
		switch(_instance.SelectScreenView)
		{
		case ScreenView.Difficulty:
			UserData.Tutorial.Screen.Difficulty = true;
			break;
		case ScreenView.Area:
			UserData.Tutorial.Screen.Area = true;
			break;
		case ScreenView.UnitRelease:
			UserData.Tutorial.Screen.UnitRelease = true;
			break;
		case ScreenView.EquipmentSell:
			UserData.Tutorial.Screen.EquipmentSell = true;
			break;
		case ScreenView.EquipmentList:
			UserData.Tutorial.Screen.EquipmentList = true;
			break;
		case ScreenView.EquipmentPowerUP:
			UserData.Tutorial.Screen.EquipmentPowerUP = true;
			break;
		case ScreenView.AsteriskAbilityTop:
			UserData.Tutorial.Screen.AsteriskAbilityTop = true;
			break;
		case ScreenView.AsteriskAbilitySelect:
			UserData.Tutorial.Screen.AsteriskAbilitySelect = true;
			break;
		case ScreenView.AsteriskAbilityUnit:
			UserData.Tutorial.Screen.ASteriskAbilityUnit = true;
			break;
		case ScreenView.LimitOverTop:
			UserData.Tutorial.Screen.LimitOverTop = true;
			break;
		case ScreenView.LimitOverSelect:
			UserData.Tutorial.Screen.LimitOverSelect = true;
			break;
		case ScreenView.LimitOverStart:
			UserData.Tutorial.Screen.LimitOverStart = true;
			break;
		case ScreenView.MapList:
			UserData.Tutorial.Screen.MapList = true;
			break;
		case ScreenView.MapDetail:
			UserData.Tutorial.Screen.MapDetail = true;
			break;
		case ScreenView.CoopLobby:
			UserData.Tutorial.Screen.CoopLobby = true;
			break;
		case ScreenView.CoopHost:
			UserData.Tutorial.Screen.CoopHost = true;
			break;
		case ScreenView.CoopRequest:
			UserData.Tutorial.Screen.CoopRequest = true;
			break;
		case ScreenView.Sugoroku:
			UserData.Tutorial.Screen.Sugoroku = true;
			break;
		case ScreenView.SugorokuFacilityList:
			UserData.Tutorial.Screen.SugorokuFacilityList = true;
			break;
		case ScreenView.MapCoopLobby:
			UserData.Tutorial.Screen.MapCoopLobby = true;
			break;
		default:
			break;
		}
		UserData.TutorialSave();
		// Reset so a second call sets no flag again.
		_instance.SelectScreenView = ScreenView.None;
	}

	/// <summary>操作方法のチュートリアルをやったかどうか</summary>
	public static bool IsScreenView(ScreenView _screenView)
	{
		switch(_screenView)
		{
		case ScreenView.Difficulty:
			return UserData.Tutorial.Screen.Difficulty;
		case ScreenView.Area:
			return UserData.Tutorial.Screen.Area;
		case ScreenView.UnitRelease:
			return UserData.Tutorial.Screen.UnitRelease;
		case ScreenView.EquipmentList:
			return UserData.Tutorial.Screen.EquipmentList;
		case ScreenView.EquipmentSell:
			return UserData.Tutorial.Screen.EquipmentSell;
		case ScreenView.EquipmentPowerUP:
			return UserData.Tutorial.Screen.EquipmentPowerUP;
		case ScreenView.AsteriskAbilityTop:
			return UserData.Tutorial.Screen.AsteriskAbilityTop;
		case ScreenView.AsteriskAbilitySelect:
			return UserData.Tutorial.Screen.AsteriskAbilitySelect;
		case ScreenView.AsteriskAbilityUnit:
			return UserData.Tutorial.Screen.ASteriskAbilityUnit;
		case ScreenView.LimitOverTop:
			return UserData.Tutorial.Screen.LimitOverTop;
		case ScreenView.LimitOverSelect:
			return UserData.Tutorial.Screen.LimitOverSelect;
		case ScreenView.LimitOverStart:
			return UserData.Tutorial.Screen.LimitOverStart;
		case ScreenView.MapList:
			return UserData.Tutorial.Screen.MapList;
		case ScreenView.MapDetail:
			return UserData.Tutorial.Screen.MapDetail;
		case ScreenView.CoopLobby:
			return UserData.Tutorial.Screen.CoopLobby;
		case ScreenView.CoopHost:
			return UserData.Tutorial.Screen.CoopHost;
		case ScreenView.CoopRequest:
			return UserData.Tutorial.Screen.CoopRequest;
		case ScreenView.Sugoroku:
			return UserData.Tutorial.Screen.Sugoroku;
		case ScreenView.SugorokuFacilityList:
			return UserData.Tutorial.Screen.SugorokuFacilityList;
		case ScreenView.MapCoopLobby:
			return UserData.Tutorial.Screen.MapCoopLobby;
		default:
			break;
		}
		// None and unlisted values count as already done.
		return true;
	}

	public static MenuTutorialScriptable.ViewInfo GetView()
	{
		if(_instance != null && _instance.SelectViews != null)
		{
			// ViewNo is in range here because MustNext sets SelectViews to null as soon as ViewNo
			// reaches its length.
			return _instance.SelectViews[_instance.ViewNo];
		}
		return null;
	}
	public static bool NextView(bool _nextView = true)
	{
		// Returns false once the sequence has ended or if none was running; passing false advances
		// without showing the next panel.
		_instance.MustNext(_nextView);
		return _instance.SelectViews != null;
	}





	/// <summary>
	/// 選ばれた章によって必須チュートリアル中かどうかを判数
	/// </summary>
	public static int GetLoginStartScene()
	{
		// The states in the -1 cases, and any state not listed, return -1; the rest return the
		// numbers below.
		var ret = UserData.Tutorial.GetCurrentTutorialSequence();
		switch(ret)
		{
		case TutorialSequence.MustTutorialStates.NotStarted:
			return -1;

		case TutorialSequence.MustTutorialStates.ShowTermsofService:
			return -1;

		case TutorialSequence.MustTutorialStates.FirstABDL:
			return -1;

		case TutorialSequence.MustTutorialStates.Ingame1DramaA:
			return -1;

		case TutorialSequence.MustTutorialStates.Ingame1Start:
			return -1;

		case TutorialSequence.MustTutorialStates.Ingame1DramaB:
			return -1;

		case TutorialSequence.MustTutorialStates.Ingame1Result:
			return -1;

		case TutorialSequence.MustTutorialStates.QuestSelect1:
			return 2;	// クエスト01選択

		case TutorialSequence.MustTutorialStates.UnitPowerUP:
			return 54;	// ユニット強化解説

		case TutorialSequence.MustTutorialStates.ModifyEquipWeapon:
			return 54;	// 武器変更の解説

		case TutorialSequence.MustTutorialStates.ModifyEquipArmor:
			return 12;	// 防具変更の解説

		case TutorialSequence.MustTutorialStates.ModifyParty:
			return 12;	// 部隊編成の解説

		case TutorialSequence.MustTutorialStates.QuestSelect2:
			return 9;	// クエスト02選択

		case TutorialSequence.MustTutorialStates.GuestUnitSelect:
			return 3;	// ゲストユニット選択

		case TutorialSequence.MustTutorialStates.Ingame2DramaA:
			return -1;

		case TutorialSequence.MustTutorialStates.Ingame2Start:
			return -1;

		case TutorialSequence.MustTutorialStates.Ingame2DramaB:
			return -1;

		case TutorialSequence.MustTutorialStates.Ingame2Result:
			return -1;

		case TutorialSequence.MustTutorialStates.QuestSelect3:
			return 1;	// クエスト03選択

		case TutorialSequence.MustTutorialStates.Gacha:
			return 33;	// ガチャ解説

		case TutorialSequence.MustTutorialStates.NameEntry:
			return 0;	// 名前入力

		case TutorialSequence.MustTutorialStates.TutorialEnd:
			return 0;	// 終了

		}
		return -1;
	}


	/// <summary>チュートリアルの本画面</summary>
	public void OnTapScreenNext()
	{
		// Taps during ShowCR's opening animation are dropped.
		if(IsShowAnime)	return;

		if(_ShowScreenView == null)	return;
		_ShowScreenView.OnTapNext();
	}
	public void OnTapMustNext()
	{
		var view = GetView();
		if(view != null)
		{
			// The next panel is displayed only when the current one has no Action or its Action is
			// _STOP; for other actions the index still advances but everything is hidden until the
			// static Show() displays the panel at the new index.
			MustNext(string.IsNullOrEmpty(view.Action) || view.Action == "_STOP");
		}
	}

	/// <summary>そのままのパネルか次のパネルか</summary>
	private  void MustNext(bool _nextView)
	{
		// Does nothing when no sequence is running or an opening animation is still playing.
		if(SelectViews == null)	return;
		if(IsShowAnime)	return;
		Debug.Log("CountUp:"+_nextView);
		// Example with three panels at ViewNo 2: ViewNo becomes 3, SelectViews and view become
		// null, the stored callback is cleared yet still invoked once with null through the local
		// copy, and Show(null, false) hides everything.
		var backView = SelectViews[ViewNo];
		this.ViewNo++;
		var view = backView;
		if(ViewNo < SelectViews.Length)
		{
			view = SelectViews[ViewNo];
		}
		else
		{
			this.SelectViews = null;
			view = null;
		}

		var endCallBack = _EndCallBack;
		if(view == null)
		{
			_EndCallBack = null;
		}
		// The callback runs before the display changes, so it receives the panel that is about to
		// be shown.
		if(endCallBack != null)
		{
			endCallBack(view);
		}
		if(_nextView && view != null)
		{
			this.Show(view, true);
		}
		else
		{
			this.Show(view, false);
		}
	}

	/// <summary>必須チュートリアルの表示</summary>
	/// <param name="_enable">true..ON, false..OFF</param>
	private void Show(MenuTutorialScriptable.ViewInfo _view, bool _enable)
	{
		// The hide branch never reads _view, so a null panel is allowed when _enable is false.
		if(!_enable)
		{
			// 非表示
			MustMask.SetActive(false);
			MessageTrans.gameObject.SetActive(false);
			Arrow.gameObject.SetActive(false);
			return;
		}

		// A panel with no Action is a plain message with the icon and the blocking mask; a panel
		// with an Action points at a control, so the mask is turned off.
		if(string.IsNullOrEmpty(_view.Action))
		{
			MessageIcon.SetActive(true);
			MustMask.SetActive(true);
		}
		else
		{
			MessageIcon.SetActive(false);
			MustMask.SetActive(false);
		}
		// CharaIcon 0 uses the centered instruction layout; 1 and 2 pick a character sprite, and
		// any other nonzero value keeps the sprite shown before.
		if(_view.CharaIcon == 0)
		{
			MessageText.rectTransform.anchoredPosition = new Vector2(0, 0);
			MessageText.rectTransform.sizeDelta = new Vector2(-100, -100);
			MessageText.alignment = TextAnchor.MiddleCenter;
			MessageView.sprite = InstructionSprite;
			CharaIcon.gameObject.SetActive(false);
		}
		else
		{
			MessageText.rectTransform.anchoredPosition = new Vector2(10, 0);
			MessageText.rectTransform.sizeDelta = new Vector2(-220, -100);
			MessageText.alignment = TextAnchor.MiddleLeft;
			MessageView.sprite = ShowSprite;
			CharaIcon.gameObject.SetActive(true);
			switch(_view.CharaIcon)
			{
			case 1:
				CharaIcon.sprite = CharaSpriteSinonome;
				break;
			case 2:
				CharaIcon.sprite = CharaSpriteKanna;
				break;
			default:
				break;
			}
		}
		_NextButton.IsActive = true;
		// The message box and arrow are hidden while they are reconfigured and revealed again by
		// ShowCR.
		MessageTrans.gameObject.SetActive(false);
		Arrow.gameObject.SetActive(false);
		Arrow.localRotation = Quaternion.AngleAxis(_view.Ang, Vector3.forward);
		Arrow.anchoredPosition = _view.ArrowPosFrom;
		ArrowPosTo = _view.ArrowPosTo;
		ArrowPosFrom = _view.ArrowPosFrom;
		IsLoop = _view.IsLoop;
		IsAttach = _view.IsAttach;
		ArrowCurve = _view.ArrowCurve;
		// Example: ArrowTime 0.2 gives a 0.2 s sweep, while 0 or a negative value falls back to 1
		// s.
		ArrowMaxTime = _view.ArrowTime > 0 ? _view.ArrowTime : 1f;
		ArrowTime = 0f;
		MessageTrans.anchoredPosition = _view.Pos;
		MessageTrans.sizeDelta = _view.Size;
		MessageText.text = _view.Message;
		NORVIRIX.CoroutineManager.StartCR(ShowCR(_view));
	}
	/// <summary>
	/// Displays the panel at the current ViewNo; does nothing when no sequence is running.
	/// </summary>
	public static void Show()
	{
		var view = GetView();
		if(view == null)	return;
		_instance.Show(view, true);
	}
	private IEnumerator ShowCR(MenuTutorialScriptable.ViewInfo _view)
	{
		// The message box scales from 0 to 1 over 0.2 s, then an action panel gets its arrow and a
		// plain panel its mask; IsShowAnime stays true until 0.1 s later, and WaitForSeconds
		// counts scaled time.
		IsShowAnime = true;
		Vector3 from = Vector3.zero;
		Vector3 to = Vector3.one;
		// Only an exactly empty Message hides the box.
		MessageTrans.gameObject.SetActive(_view.Message != string.Empty);
		MessageTrans.localScale = from;
		yield return CoroutineManager.StartCR(Fade.FloatFade((_f)=>{MessageTrans.localScale = Fade.Lerp(from, to, _f, Easing.Linear);},0.2f, true));
		if(!string.IsNullOrEmpty(_view.Action))
		{
			Arrow.gameObject.SetActive(true);
			// An attached arrow starts with its image hidden; Update enables it once a button
			// transform is recorded.
			ArrowImage.enabled = !_view.IsAttach;
			MustMask.SetActive(false);
		}
		else
		{
			MustMask.SetActive(true);
		}
		yield return new WaitForSeconds(0.1f);
		IsShowAnime = false;
	}


	/// <summary>チュートリアルの終了</summary>
	public static void EndTutrial()
	{
		// Re-enables the menu buttons that StartMust and SetOnlyButton disabled.
		MainMenu.SetButtonActive(true);
		ResultMenu.SetButtonActive(true);
	}

	public static void SetOnlyButton(CommonButton _button, Action _EndCallBack = null)
	{
		MainMenu.SetButtonActive(false);
		ResultMenu.SetButtonActive(false);
		if(_button == null)
		{
			// A null button falls back to the manager's own next button.
			_button = NextButton;
		}
		_button.IsActive = true;
		// Recorded so an attached arrow follows this button's position.
		_instance.SelectButtonTrans = _button.transform;
		CommonButton.SetOnlyButton(_button, _EndCallBack);
	}
}
