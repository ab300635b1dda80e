/*
 * Runs a chat-style talk screen in which script orders become node objects stacked under a Content
 * child, and a per-frame state machine paces their display. SetMessage, SetIcon and SetQuestion
 * instantiate a prefab, name it by its 1-based child index and set the state to SET_NODE. Update
 * then measures and eases the content upward, waits for node text to finish, and waits for a tap,
 * the auto timer, the balloon-hide toggle or a choice before parking in NEXT_WAIT, which CheckEnd
 * reports. Setup must run first because it resolves the panel and content objects, and prefabs
 * must be attached before nodes are added. Touch and button handlers only set flags that Update
 * reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// トーク画面
/// </summary>
public class TalkView : BaseView
{
	//	定数定義
	/// <summary>
	/// モード
	/// </summary>
	enum ACTION_ID
	{
		/// <summary>
		/// Setup and Start leave the view here, and EventOnSkipButton ignores presses until a node
		/// has been set.
		/// </summary>
		STANDBY = 0,	//	待機
		SET_NODE,		//	ノード設定
		MOVE_CALC,		//	移動後の値を計算
		UP_SCROLL,		//	移動
		TEXT_WAIT,		//	テキスト待ち
		KEY_WAIT,		//	ユーザー操作待ち
		AUTO_WAIT,		//	自動送り待ち
		/// <summary>
		/// Update does nothing in this state; only the callback of a fade coroutine moves it on.
		/// </summary>
		FADE_WAIT,		//	フェード待機
		WAIT_CANCELDISPOFF,	//	吹き出し能動切り替えオフ
		/// <summary>
		/// Resting state after a node is finished; only a new Set call or skip leaves it, and
		/// CheckEnd returns true while here.
		/// </summary>
		NEXT_WAIT,		//	次のノード待機
		CHOICE_SELECT,	//	選択肢選択待ち
		/// <summary>
		/// Update has no case for this state, so once reached it stays, and every Set method
		/// returns at once.
		/// </summary>
		END,			//	終了確認
	};
	/// <summary>
	/// ウィンドウ上昇速度
	/// </summary>
	[System.NonSerialized]
	public const float UP_MOVETIME = 0.3f;

	/// <summary>
	///		ボタン情報取得時間
	/// </summary>
	private const float CHECK_DRAGTIME = 0.2f;

	/// <summary>
	///	オートボタンの待ち時間
	/// </summary>
	private const float WAIT_AUTOTIME = 0.75f;

	/// <summary>
	///	選択肢(非選択時)の表示幅
	/// </summary>
	private const float DISABLE_COLPER = 0.5f;

	/// <summary>
	///		背景フェード時間
	/// </summary>
	private const float DISPFADE_TIME = 0.25f;

	//	変数宣言
	/// <summary>
	/// プレハブ
	/// </summary>
	[SerializeField] private GameObject effectBG = null;
	/// <summary>
	/// Holds the nodes, each named by its 1-based position, because every FindChild(i.ToString())
	/// lookup depends on that naming.
	/// </summary>
	private GameObject contentObj = null;
	private GameObject uiPanelObj = null;
	/// <summary>
	/// Instantiated for balloon ids without a tail, whatever the direction.
	/// </summary>
	private GameObject nodeFabC = null;	//	クリスタル
	private GameObject nodeFabL = null;	//	トーク左
	private GameObject nodeFabR = null;	//	トーク右
	private GameObject nodeFabS = null;	//	選択肢
	private GameObject stillFabL = null;	//	タイトル左
	private GameObject stillFabR = null;	//	タイトル右
	/// <summary>
	/// The seven R emotion prefabs follow ICON_KIND order NOTE to ELECTRIC and are used when the
	/// node direction is false (right).
	/// </summary>
	private GameObject emoFab01R = null;
	private GameObject emoFab02R = null;
	private GameObject emoFab03R = null;
	private GameObject emoFab04R = null;
	private GameObject emoFab05R = null;
	private GameObject emoFab06R = null;
	private GameObject emoFab07R = null;
	private GameObject emoFab01L = null;
	private GameObject emoFab02L = null;
	private GameObject emoFab03L = null;
	private GameObject emoFab04L = null;
	private GameObject emoFab05L = null;
	private GameObject emoFab06L = null;
	private GameObject emoFab07L = null;
	private RectTransform contentRectTrans = null;
	/// <summary>
	/// Filled from ParentTextObject's children by LoadTextObjectList and handed to each node's
	/// InitNode.
	/// </summary>
	private List<GameObject> TextObjectList = new List<GameObject>();
	/// <summary>
	/// Content local position captured in Setup, restored by DeleteTextObject.
	/// </summary>
	private Vector3 basePos = Vector3.zero;
	[SerializeField] private GameObject ParentTextObject;

	/// <summary>
	/// Seconds left in AUTO_WAIT, counted down by MainAutoPage.
	/// </summary>
	private float autoWaitCount = 0.0f;
	private bool pushBALLOON = false;	//	トーク直接表示フラグ
	private bool pushAUTO = false;	//	トーク自動表示フラグ
	private bool scrollCheckFlag = true;	//	スクロールチェックフラグ
	/// <summary>
	/// Set by InitNextBalloonMove to the TextSender of the last node it starts, then passed to
	/// SkipDialogCR.
	/// </summary>
	private TextSender playTextSender = null;	//	スキップ用
	private ACTION_ID actID = ACTION_ID.STANDBY;
	private MoveEnv moveParam = new MoveEnv();
	private TouchEnv touchParam = new TouchEnv();
	/// <summary>
	/// The most recent order, shared with InitNode in AddNode and SetQuestion.
	/// </summary>
	private SpeakParam speakParam = null;
	/// <summary>
	/// A short tap sets this to SCREEN; Update consumes it and resets it to NON.
	/// </summary>
	private DramaParam.BUTTON_KIND uiButtonState = DramaParam.BUTTON_KIND.NON;
	/// <summary>
	/// Reset to -1 when each scroll finishes and set when a choice is taken.
	/// </summary>
	private int answerNumber = -1;			// 選択肢の番号
	private Action funcCancel = null;		// キャンセルで呼ぶ関数
	/// <summary>
	/// Written only by CheckAreaNode.
	/// </summary>
	private float	scrollY = 0.0f;

	public bool PushAuto
	{
		get { return	pushAUTO; }
	}
	/// <summary>
	///		キャンセルで呼ぶ関数をセットする
	/// </summary>
	public Action cancelCallback
	{
		set { funcCancel = value; }
	}
	/// <summary>
	///		選択肢の番号を返す
	/// </summary>
	public int answerNo
	{
		get { return answerNumber; }
	}
	/// <summary>
	/// 開始時に呼ばれる
	/// </summary>
	protected override IEnumerator Start()
	{
		//	初期化
		actID = ACTION_ID.STANDBY;
		yield break;
	}
	/// <summary>
	/// 毎フレーム呼ばれる
	/// </summary>
	protected override void Update()
	{
		// Each case runs at most one step per frame; the skip and area checks below run after it
		// regardless of state.
		switch (actID)
		{
			case ACTION_ID.SET_NODE:		//	ノード設定
			{
				// Spends one frame here so that measuring in MOVE_CALC happens on the following
				// frame.
				actID = ACTION_ID.MOVE_CALC;
			}
			break;
			case ACTION_ID.MOVE_CALC:		//	移動後の値を計算
			{
				// Scrolling is locked while the content is moved by code.
				SetScrolListState(false);
				InitNodeMove();
				actID = ACTION_ID.UP_SCROLL;
			}
			break;
			case ACTION_ID.UP_SCROLL:		//	移動
			{
				if (MainNodeMove() == true)
				{
					answerNumber = -1;
					actID = ACTION_ID.TEXT_WAIT;
				}
			}
			break;
			case ACTION_ID.TEXT_WAIT:		//	テキスト待ち
			{
				// When all new nodes have ended, a choice node leads to CHOICE_SELECT with the
				// balloon toggle disabled; otherwise KEY_WAIT. In auto mode the buttons are left
				// as they are.
				if (CheckNodeEnd() == true)
				{
					if (CheckSelectNode() == false)
					{
						if (pushAUTO == false)
						{
							SetScrolListState(true);
							SetButtonStateAuto(true);
							SetButtonStateBalloon(true);
							SetButtonStateSkip(true);
						}
						actID = ACTION_ID.KEY_WAIT;
					}
					else
					{
						SetScrolListState(true);
						SetButtonStateAuto(true);
						SetButtonStateBalloon(false);
						SetButtonStateSkip(true);
						actID = ACTION_ID.CHOICE_SELECT;
					}
				}
				else if (uiButtonState == DramaParam.BUTTON_KIND.SCREEN)
				{
					// A tap during auto mode is ignored; otherwise it forces the current nodes to
					// their end and goes straight to NEXT_WAIT.
					if (pushAUTO == false)
					{
						uiButtonState = DramaParam.BUTTON_KIND.NON;
						//	終了させる
						SetNodeEnd();
						SetButtonStateAuto(false);
						SetButtonStateBalloon(false);
						SetButtonStateSkip(false);
						actID = ACTION_ID.NEXT_WAIT;
					}
				}
			}
			break;
			case ACTION_ID.KEY_WAIT:		//	ユーザー操作待ち
			{
				// Priority order is auto, then balloon hide, then tap; with none of them,
				// scrolling is re-enabled, or a finished global fade-out ends the wait without
				// input.
				if (pushAUTO == true)
				{
					InitAutoPage();
					SetScrolListState(false);
					SetButtonStateBalloon(false);
					actID = ACTION_ID.AUTO_WAIT;
				}
				else if (pushBALLOON == true)
				{
					//	まるごと表示
					uiButtonState = DramaParam.BUTTON_KIND.NON;
					SetScrolListState(false);
					SetButtonStateAuto(false);
					actID = ACTION_ID.FADE_WAIT;
					// Fades the talk out, then waits in WAIT_CANCELDISPOFF until the balloon
					// toggle is released.
					InitTalkDisplay(false, () =>
					{
						actID = ACTION_ID.WAIT_CANCELDISPOFF;
					});
				}
				else if (uiButtonState == DramaParam.BUTTON_KIND.SCREEN)
				{
					uiButtonState = DramaParam.BUTTON_KIND.NON;
					SetButtonStateAuto(true);
					SetButtonStateBalloon(false);
					SetButtonStateSkip(false);
					actID = ACTION_ID.NEXT_WAIT;
				}
				else
				{
					if (scrollCheckFlag == false)
					{
						SetScrolListState(true);
					}
					else if (GlobalFade.IsFadeOuted)
					{
						actID = ACTION_ID.NEXT_WAIT;
					}
				}
			}
			break;
			case ACTION_ID.AUTO_WAIT:		//	自動送り待ち
			{
				if (MainAutoPage() == true)
				{
					actID = ACTION_ID.NEXT_WAIT;
				}
			}
			break;
			case ACTION_ID.FADE_WAIT:		//	フェード待機
			{
			}
			break;
			case ACTION_ID.WAIT_CANCELDISPOFF:		//	吹き出し能動切り替えオフ
			{
				// When the toggle is released, the view fades back in and returns to TEXT_WAIT.
				// moveNodeNum is already zero there, so CheckNodeEnd's range is empty and it
				// returns true at once.
				if (pushBALLOON == false)
				{
					actID = ACTION_ID.FADE_WAIT;
					InitTalkDisplay(true, delegate
					{
						uiButtonState = DramaParam.BUTTON_KIND.NON;
						SetScrolListState(true);
						SetButtonStateAuto(true);
						actID = ACTION_ID.TEXT_WAIT;
					});
				}
			}
			break;
			case ACTION_ID.CHOICE_SELECT:	//	選択肢選択待ち
			{
				// A negative answerNum means nothing is chosen yet, so this is polled each frame.
				int ans = GetSelectAnswerNo();
				if (ans >= 0)
				{
					answerNumber = ans;
					// Locks the choice buttons after the decision so the answer cannot change.
					SetDisableSelectAnswer();
					SetButtonStateBalloon(false);
					SetButtonStateSkip(false);
					actID = ACTION_ID.NEXT_WAIT;
				}
			}
			break;
			case ACTION_ID.NEXT_WAIT:		//	次のノード待機
			{
			}
			break;
		}
		// While pushSKIP stays true, this sets END and calls funcCancel on every frame.
		if (pushSKIP == true)
		{
			actID = ACTION_ID.END;
			if (funcCancel != null) funcCancel();
		}
		// This is true only on the frame SET_NODE switched to MOVE_CALC, before InitNodeMove has
		// run.
		if (actID == ACTION_ID.MOVE_CALC)
		{
			CheckAreaNode();
		}
	}
	/// <summary>
	///		スクロール位置を監視し、エリアからはみ出しているデザインを隠す
	/// </summary>
	private void CheckAreaNode()
	{
		// Stores the content offset, clamped at 0, in scrollY. The loop adds child heights until
		// it reaches the first child whose bottom reaches that offset. Example: heights 100 and
		// 120 with offset 150 give 0+100<150, then 100+120>=150, so it stops at the second child.
		const float	ORG_POSY = 0.0f;
		float	scrollValue;
		float	addY = 0f;
		float	scroolY = 0f;
		float	nodeScaleY;

		scrollValue = Mathf.Max(ORG_POSY, contentRectTrans.anchoredPosition.y);
		addY = 0f;
		scroolY = 0f;
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		float	heightY = rt.sizeDelta.y;
		bool	checkPosY = (actID == ACTION_ID.KEY_WAIT || actID == ACTION_ID.AUTO_WAIT);
		foreach (RectTransform child in contentObj.transform)
		{
			nodeScaleY = child.sizeDelta.y;
			if( ( scroolY + nodeScaleY >= scrollValue ) && ( !checkPosY || ( checkPosY && ( addY - nodeScaleY < heightY) )))
				break;
			scroolY += nodeScaleY;
		}
		scrollY = scrollValue;
	}
	/// <summary>
	///		選択肢の状態のNodeか
	/// </summary>
	private bool CheckSelectNode()
	{
		// The last node is found by the name equal to childCount, which relies on the 1-based
		// naming done in AddNode and SetQuestion.
		int cnt = contentObj.transform.childCount;
		GameObject node = contentObj.transform.FindChild(cnt.ToString()).gameObject;
		BaseNode baseNode = node.GetComponent<BaseNode>();
		if (baseNode.kind == DramaParam.SEL_NODE.SELECT) return true;
		return false;
	}
	/// <summary>
	///		選択肢の番号取得
	/// </summary>
	private int GetSelectAnswerNo()
	{
		int cnt = contentObj.transform.childCount;
		GameObject node = contentObj.transform.FindChild(cnt.ToString()).gameObject;
		SelectNode selectNode = node.GetComponent<SelectNode>();
		return selectNode.answerNum;
	}
	/// <summary>
	///		選択肢を取れないよう設定する
	/// </summary>
	private void SetDisableSelectAnswer()
	{
		int cnt = contentObj.transform.childCount;
		GameObject node = contentObj.transform.FindChild(cnt.ToString()).gameObject;
		SelectNode selectNode = node.GetComponent<SelectNode>();
		selectNode.SetAfterDecisionButton();
	}
	/// <summary>
	/// 終了判定
	/// </summary>
	public override bool CheckEnd()
	{
		return (actID == ACTION_ID.NEXT_WAIT) ? true : false;
	}
	/// <summary>
	///		ディレクション全部終了判定
	/// </summary>
	public override bool CheckAllEnd()
	{
		return (actID == ACTION_ID.END) ? true : false;
	}
	/// <summary>
	/// Viewの高さを取得
	/// </summary>
	public override float GetViewHeight()
	{
		RectTransform rt = contentObj.GetComponent<RectTransform>();
		return rt.sizeDelta.y;
	}
	/// <summary>
	///		上下ボタンのアルファ値セット
	/// </summary>
	public void SetAlphaAllButton(float per)
	{
		// per is written as the CanvasGroup alpha of the UserInterface panel, so it fades all
		// buttons together.
		CanvasGroup cg = uiPanelObj.GetComponent<CanvasGroup>();
		cg.alpha = per;
	}
	/// <summary>
	///		Paddingの値を変更する
	/// </summary>
	private void SetPadding(float size)
	{
		VerticalLayoutGroup vlg = contentObj.GetComponent<VerticalLayoutGroup>();
		// The padding value is truncated to an int.
		vlg.padding.top = (int)size;
	}
	/// <summary>
	///		ScrolListのDrag有効無効切り替え
	/// </summary>
	private void SetScrolListState(bool check)
	{
		// scrollCheckFlag mirrors the ScrollRect's enabled state so KEY_WAIT can re-enable it.
		scrollCheckFlag = check;
		ScrollRect sr = gameObject.GetComponent<ScrollRect>();
		sr.enabled = check;
	}
	/// <summary>
	///		吹き出し先プレハブセット
	/// </summary>
	public void AttachNodePrefab(GameObject nodeL, GameObject nodeR, GameObject nodeC, GameObject nodeS)
	{
		nodeFabL = nodeL;
		nodeFabR = nodeR;
		nodeFabC = nodeC;
		nodeFabS = nodeS;
	}
	/// <summary>
	///		タイトル画面プレハブセット
	/// </summary>
	public void AttachStillPrefab(GameObject nodeL, GameObject nodeR)
	{
		stillFabL = nodeL;
		stillFabR = nodeR;
	}
	/// <summary>
	///		エモーションプレハブ
	/// </summary>
	public void AttachEmoRPrefab(GameObject emoFab01, GameObject emoFab02, GameObject emoFab03,
								GameObject emoFab04, GameObject emoFab05, GameObject emoFab06,
								GameObject emoFab07)
	{
		// These prefabs are used for nodes whose direction is false, the right position.
		this.emoFab01R = emoFab01;
		this.emoFab02R = emoFab02;
		this.emoFab03R = emoFab03;
		this.emoFab04R = emoFab04;
		this.emoFab05R = emoFab05;
		this.emoFab06R = emoFab06;
		this.emoFab07R = emoFab07;
	}
	public void AttachEmoLPrefab(GameObject emoFab01, GameObject emoFab02, GameObject emoFab03,
								GameObject emoFab04, GameObject emoFab05, GameObject emoFab06,
								GameObject emoFab07)
	{
		this.emoFab01L = emoFab01;
		this.emoFab02L = emoFab02;
		this.emoFab03L = emoFab03;
		this.emoFab04L = emoFab04;
		this.emoFab05L = emoFab05;
		this.emoFab06L = emoFab06;
		this.emoFab07L = emoFab07;
	}
	/// <summary>
	/// セットアップ
	/// </summary>
	public override void Setup()
	{
		// base.Setup runs before baseUiPanelObj is read.
		base.Setup();
		//	上下のボタンコントローラーを探す
		uiPanelObj = baseUiPanelObj.transform.FindChild("UserInterface").gameObject;
		contentObj = this.gameObject.transform.FindChild("Content").gameObject;
		contentRectTrans = contentObj.GetComponent<RectTransform>();
		// The coroutine runs synchronously up to its first yield, so if ParentTextObject is
		// already set the list is complete before this returns.
		StartCoroutine(LoadTextObjectList());
		// Captured before DeleteTextObject, which restores the content to this position.
		basePos = contentRectTrans.localPosition;

		InitMoveParam();
		InitTouchParam();
		//	初期削除で設定しておく
		DeleteTextObject();

		SetScrolListState(false);
		// These calls change nothing if the buttons are not interactable at this point.
		SetEnableAutoButton(false);
		SetEnableBalloonButton(false);
		return;
	}

	IEnumerator LoadTextObjectList()
	{
		// Polls once per frame until ParentTextObject is assigned.
		while(ParentTextObject == null)
		{
			yield return null;
		}
		for(int i = 0;i < ParentTextObject.transform.childCount;i++)
		{
			TextObjectList.Add(ParentTextObject.transform.GetChild(i).gameObject);
		}

	}
	//	台詞セット
	public override bool SetMessage(ref DramaScript.Order order, float wait = 0.0f)
	{
		// Returns true even when the order is ignored in END.
		if (actID == ACTION_ID.END) return true;
		speakParam = new SpeakParam(ref order);
		actID = ACTION_ID.SET_NODE;
		SetScrolListState(false);

		DramaParam.ParamEnv parameter;
		parameter.mode = DramaParam.MODE_ID.TALK;

		parameter.nkind = DramaParam.SEL_NODE.TALK;
		// Any position other than RIGHT counts as left (true).
		parameter.dir = (speakParam.Position == SpeakParam.ePosition.RIGHT) ? false : true;
		// int.Parse throws a FormatException if BalloonID or ThumnailID is not an integer string.
		parameter.id = int.Parse(speakParam.BalloonID);
		parameter.face = int.Parse(speakParam.ThumnailID);
		parameter.sicon = DramaParam.ICON_KIND.NOTE;
		parameter.wait = wait;
		AddNode(ref parameter, wait);

		return true;
	}
	//	アイコン付き台詞セット
	public bool SetIcon(ref DramaScript.Order order, int iconNo, float wait = 0.0f)
	{
		if (actID == ACTION_ID.END) return true;
		speakParam = new SpeakParam(ref order);
		actID = ACTION_ID.SET_NODE;
		SetScrolListState(false);
		DramaParam.ParamEnv parameter;
		parameter.mode = DramaParam.MODE_ID.TALK;

		// Makes a STILL node; iconNo is cast to ICON_KIND without a range check.
		parameter.nkind = DramaParam.SEL_NODE.STILL;
		parameter.dir = (speakParam.Position == SpeakParam.ePosition.RIGHT) ? false : true;
		parameter.id = int.Parse(speakParam.BalloonID);
		parameter.face = int.Parse(speakParam.ThumnailID);
		parameter.sicon = (DramaParam.ICON_KIND)iconNo;
		parameter.wait = wait;
		AddNode(ref parameter, wait);

		return true;
	}

	//	ノード追加
	private bool AddNode(ref DramaParam.ParamEnv param, float wait)
	{
		// The prefab for this kind and direction must be attached, because nodeObj is used without
		// a null check.
		GameObject nodeObj = SetSelectNode(ref param);

		// Computed before SetParent so the new node takes the next index; with 3 children it is
		// named "4".
		int cnt = contentObj.transform.childCount + 1;
		nodeObj.name = cnt.ToString();
		BaseNode baseNode = nodeObj.GetComponent<BaseNode>();
		baseNode.AttachGameObject(canvasObj, dramaHubObj);

		StillNode stillNode = nodeObj.GetComponent<StillNode>();
		if (stillNode)
		{
			// Direction false picks the R emotion prefab. ICON_KIND values outside the seven
			// listed, such as NOTHING, attach none.
			if (param.dir == false)
			{
				switch (param.sicon)
				{
					case DramaParam.ICON_KIND.NOTE: stillNode.AttachEmoFab(emoFab01R); break;
					case DramaParam.ICON_KIND.HEART: stillNode.AttachEmoFab(emoFab02R); break;
					case DramaParam.ICON_KIND.SWEAT: stillNode.AttachEmoFab(emoFab03R); break;
					case DramaParam.ICON_KIND.ANGER: stillNode.AttachEmoFab(emoFab04R); break;
					case DramaParam.ICON_KIND.EXCLAMATION: stillNode.AttachEmoFab(emoFab05R); break;
					case DramaParam.ICON_KIND.QUESTION: stillNode.AttachEmoFab(emoFab06R); break;
					case DramaParam.ICON_KIND.ELECTRIC: stillNode.AttachEmoFab(emoFab07R); break;
				}
			}
			else
			{
				switch (param.sicon)
				{
					case DramaParam.ICON_KIND.NOTE: stillNode.AttachEmoFab(emoFab01L); break;
					case DramaParam.ICON_KIND.HEART: stillNode.AttachEmoFab(emoFab02L); break;
					case DramaParam.ICON_KIND.SWEAT: stillNode.AttachEmoFab(emoFab03L); break;
					case DramaParam.ICON_KIND.ANGER: stillNode.AttachEmoFab(emoFab04L); break;
					case DramaParam.ICON_KIND.EXCLAMATION: stillNode.AttachEmoFab(emoFab05L); break;
					case DramaParam.ICON_KIND.QUESTION: stillNode.AttachEmoFab(emoFab06L); break;
					case DramaParam.ICON_KIND.ELECTRIC: stillNode.AttachEmoFab(emoFab07L); break;
				}
			}
		}

		// InitNode runs before parenting, with the shared speakParam and text object list.
		baseNode.InitNode(ref param, speakParam, ParentTextObject, TextObjectList);

		nodeObj.transform.SetParent(contentObj.transform, false);
		// Counts nodes added since the last CheckNodeEnd or SetNodeEnd reset; it sets the range
		// those methods check.
		moveParam.moveNodeNum++;
		return true;
	}

	//	セット
	private GameObject SetSelectNode(ref DramaParam.ParamEnv parameter)
	{
		// Stays null when the needed prefab is not attached.
		GameObject nodeObj = null;
		switch (parameter.nkind)
		{
			case DramaParam.SEL_NODE.TALK:		//	会話
			{
				// Balloons with a tail take the side prefab chosen by direction; others take the
				// centered C prefab.
				if (BaseBalloon.ChackTailBalloon(parameter.id) == true)
				{
					if (parameter.dir == false)
					{
						if (nodeFabR == null) break;
						nodeObj = Instantiate(nodeFabR, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
					}
					else
					{
						if (nodeFabL == null) break;
						nodeObj = Instantiate(nodeFabL, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
					}
				}
				else
				{
					if (nodeFabC == null) break;
					nodeObj = Instantiate(nodeFabC, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
				}
			}
			break;
			case DramaParam.SEL_NODE.STILL:		//	スチル
			{
				// STILL has no centered variant, so a balloon without a tail returns null.
				if (BaseBalloon.ChackTailBalloon(parameter.id) == true)
				{
					if (parameter.dir == false)
					{
						if (stillFabR == null) break;
						nodeObj = Instantiate(stillFabR, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
					}
					else
					{
						if (stillFabL == null) break;
						nodeObj = Instantiate(stillFabL, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
					}
				}
			}
			break;
			case DramaParam.SEL_NODE.SELECT:		//	質問リスト
			{
				if (nodeFabS == null)
				{
				}
				else
				{
					nodeObj = Instantiate(nodeFabS, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
				}
			}
			break;
		}
		return	nodeObj;
	}

	//	質問リスト
	public bool SetQuestion(ref DramaScript.Order order, List<string> questionList, float wait = 0.0f)
	{
		// Uses a fixed id and face of 1, direction false and no icon. Unlike AddNode, it does not
		// increment moveNodeNum.
		if (actID == ACTION_ID.END) return true;
		speakParam = new SpeakParam(ref order);
		actID = ACTION_ID.SET_NODE;
		SetScrolListState(false);

		DramaParam.ParamEnv param;
		param.mode = DramaParam.MODE_ID.TALK;

		param.nkind = DramaParam.SEL_NODE.SELECT;
		param.dir = false;
		param.id = 1;
		param.face = 1;
		param.sicon = DramaParam.ICON_KIND.NOTHING;
		param.wait = wait;

		GameObject nodeObj = SetSelectNode(ref param);

		int cnt = contentObj.transform.childCount + 1;
		nodeObj.name = cnt.ToString();

		SelectNode selectNode = nodeObj.GetComponent<SelectNode>();

		selectNode.AttachGameObject(canvasObj, dramaHubObj);
		selectNode.AttachQuestionList(questionList);
		selectNode.InitNode(ref param, speakParam, ParentTextObject, TextObjectList);
		nodeObj.transform.SetParent(contentObj.transform, false);
		return true;
	}
	//	移動計算初
	private bool InitNodeMove()
	{
		// Adds the heights of nodes after lastNodeID to totalHeight. Example: total 800 in a
		// 1000-high view plus a new 300 node gives 1100, so newPosY becomes 100 and a scroll
		// starts. If the total still fits, nodes start at once with no wait.
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		RectTransform crt = contentObj.GetComponent<RectTransform>();

		float addHeight = moveParam.totalHeight;
		// lastNodeID is the last node already measured, so measuring starts at the next one.
		moveParam.lastNodeID++;
		for (int i = moveParam.lastNodeID; i <= contentObj.transform.childCount; i++)
		{
			GameObject nodeObj = contentObj.transform.FindChild(i.ToString()).gameObject;
			if (nodeObj == null)
			{
				return false;
			}
			BaseNode bn = nodeObj.GetComponent<BaseNode>();
			bn.SetNodeSize();
			addHeight += bn.GetNodeHeight();
		}
		//	続きから移動
		moveParam.count = 0.0f;
		moveParam.totalHeight = addHeight;
		if ((addHeight - rt.sizeDelta.y) <= 0.0f)
		{
			moveParam.moveFlag = false;
			InitNextBalloonMove(0.0f);
			moveParam.lastNodeID = contentObj.transform.childCount;
		}
		else
		{
			// If a previous scroll is still running, the new one starts from the current position;
			// otherwise it starts from the last target.
			if (moveParam.moveFlag)
			{
				moveParam.oldPosY = crt.anchoredPosition.y;
			}
			else
			{
				moveParam.oldPosY = moveParam.newPosY;
			}
			moveParam.newPosY = addHeight - rt.sizeDelta.y;
			moveParam.moveFlag = true;
			// Nodes are started with a wait equal to the scroll time.
			InitNextBalloonMove(UP_MOVETIME);
		}
		return true;
	}
	//	位置調整
	private bool MainNodeMove()
	{
		// Eases out quadratically as old + (new-old)*(1-(1-t)^2) with t=count/UP_MOVETIME.
		// Example: count 0.15 gives t=0.5 and factor 0.75, so moving from 0 to 100 is at 75.
		if (moveParam.moveFlag == false) return true;
		bool flag = false;
		moveParam.count += Time.deltaTime;
		if (moveParam.count >= UP_MOVETIME)
		{
			// Clamping makes the last frame land exactly on newPosY.
			moveParam.count = UP_MOVETIME;
			moveParam.lastNodeID = contentObj.transform.childCount;
			flag = true;
			moveParam.moveFlag = false;
		}
		RectTransform rt = contentObj.GetComponent<RectTransform>();
		float posY = (moveParam.newPosY - moveParam.oldPosY) * (1.0f - Mathf.Pow((1.0f - moveParam.count / UP_MOVETIME), 2.0f)) + moveParam.oldPosY;
		rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, posY);
		return flag;
	}
	//	ノード移動終了判定
	protected override bool CheckNodeEnd()
	{
		// Checks the last moveNodeNum nodes; lastNodeID 5 with moveNodeNum 2 checks nodes 4 to
		// childCount. An early false leaves moveNodeNum unchanged for the next poll.
		for (int i = moveParam.lastNodeID - moveParam.moveNodeNum + 1; i <= contentObj.transform.childCount; i++)
		{
			GameObject nodeObj = contentObj.transform.FindChild(i.ToString()).gameObject;
			BaseNode bn = nodeObj.GetComponent<BaseNode>();
			if (!bn.CheckEndNode())
			{
				return false;
			}
		}
		moveParam.moveNodeNum = 0;
		return true;
	}
	//	ノードを終わらせる
	protected override void SetNodeEnd()
	{
		// Forces the same range of nodes as CheckNodeEnd to end, then clears the count.
		for (int i = moveParam.lastNodeID - moveParam.moveNodeNum + 1; i <= contentObj.transform.childCount; i++)
		{
			GameObject nodeObj = contentObj.transform.FindChild(i.ToString()).gameObject;
			BaseNode bn = nodeObj.GetComponent<BaseNode>();
			bn.SetEndNode();
		}
		moveParam.moveNodeNum = 0;
	}
	//	ノード移動初期
	private void InitNextBalloonMove(float wait)
	{
		// Starts every node from lastNodeID onward. playTextSender ends up holding the last one
		// found.
		for (int i = moveParam.lastNodeID; i <= contentObj.transform.childCount; i++)
		{
			GameObject nodeObj = contentObj.transform.FindChild(i.ToString()).gameObject;
			if (nodeObj == null)
			{
				return;
			}
			playTextSender = nodeObj.GetComponentInChildren<TextSender>();
			BaseNode bn = nodeObj.GetComponent<BaseNode>();
			bn.InitMove(wait);
		}
	}
	/// <summary>
	/// Textオブジェクトを削除する
	/// </summary>
	public override void DeleteTextObject()
	{
		// Destroy takes effect at frame end, so childCount still counts these children for the
		// rest of this frame.
		foreach (Transform child in contentObj.transform)
		{
			Destroy(child.gameObject);
		}
		InitMoveParam();
		// Unity's object bool test guards against a missing or destroyed RectTransform.
		if (contentRectTrans)
		{
			contentRectTrans.sizeDelta = new Vector2(0, 0);
			contentRectTrans.anchoredPosition = Vector2.zero;
			contentRectTrans.localPosition = basePos;
		}
	}
	//	ボタン一斉設定
	public void SetDispAllButton(bool flag)
	{
		uiPanelObj.SetActive(flag);
	}
	/// <summary>
	/// タッチ情報の初期化
	/// </summary>
	private void InitTouchParam()
	{
		touchParam.invalid = false;
		touchParam.down = false;
		touchParam.time = 0f;
	}
	/// <summary>
	/// 動き情報の初期化
	/// </summary>
	private void InitMoveParam()
	{
		moveParam.moveFlag = false;
		moveParam.moveNodeNum = 0;
		moveParam.lastNodeID = 0;
		moveParam.totalHeight = 0f;
		moveParam.count = 0f;
		moveParam.oldPosY = 0f;
		moveParam.newPosY = 0f;
	}
	/// <summary>
	/// 背回面タッチ
	/// </summary>
	public void EventTalkScreenUp()
	{
		// A release counts as a tap only if no drag happened while pressed and the press lasted
		// under CHECK_DRAGTIME. Example: down at 10.00 and up at 10.15 gives 0.15 < 0.2, so the
		// result is SCREEN.
		touchParam.down = false;
		if (touchParam.invalid == false)
		{
			// realtimeSinceStartup is unaffected by Time.timeScale.
			float	checktime = Time.realtimeSinceStartup - touchParam.time;
			if (checktime < CHECK_DRAGTIME)
			{
				uiButtonState = DramaParam.BUTTON_KIND.SCREEN;
			}
		}
		InitTouchParam();
	}
	/// <summary>
	/// 背回面タッチ
	/// </summary>
	public void EventTalkScreenDown()
	{
		touchParam.down = true;
		touchParam.time = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// 背回面タッチ
	/// </summary>
	public void EventTalkScreenDrag()
	{
		// Drags only invalidate a press that is in progress.
		if (touchParam.down == true)
		{
			touchParam.invalid = true;
		}
	}
	/// <summary>
	/// ボタン制御
	/// </summary>
	public void EnableAllButton(bool flag = true)
	{
		//	一時的に有効化
		bool	ev1 = EventSystemUtil.UIEventEnabled;
		// Both event flags are forced on while the buttons are changed, then restored to their
		// saved values.
		bool	ev2 = EventSystemUtil.UIEventEnabled_GlobalFade;
		if( ( ev1 == false ) || ( ev2 == false ) )
		{
			EventSystemUtil.UIEventEnabled				= true;
			EventSystemUtil.UIEventEnabled_GlobalFade	= true;
		}

		SetButtonStateAuto(flag);
		SetButtonStateBalloon(flag);
		SetButtonStateSkip(flag);

		//	状態復帰
		EventSystemUtil.UIEventEnabled				= ev1;
		EventSystemUtil.UIEventEnabled_GlobalFade	= ev2;
	}
	/// <summary>
	/// オートボタン制御
	/// </summary>
	private void SetButtonStateAuto(bool flag = true)
	{
		SetButtonStatePlay(flag);
		SetButtonStateStop(flag);
	}
	/// <summary>
	/// 吹き出しボタン制御
	/// </summary>
	private void SetButtonStateBalloon(bool flag = true)
	{
		SetButtonStateBalloonOff(flag);
		SetButtonStateBalloonOn(flag);
	}
	/// <summary>
	/// スキップボタン制御
	/// </summary>
	private void SetButtonStateSkip(bool flag = true)
	{
		// Each call finds the button by name under the UserInterface panel.
		GameObject	obj = uiPanelObj.transform.FindChild("ButtonSkip").gameObject;
		Button		button = obj.GetComponent<Button>();
		Image		image = obj.GetComponent<Image>();
		float	alpha = ( flag == false )? DISABLE_COLPER : 1f;
		button.interactable = flag;
	}
	/// <summary>
	/// オートボタン_AUTO部
	/// </summary>
	private void SetButtonStatePlay(bool flag = true)
	{
		GameObject	obj = uiPanelObj.transform.FindChild("ButtonAuto").gameObject;
		Button		button = obj.GetComponent<Button>();
		Image		image = obj.GetComponent<Image>();
		button.interactable = flag;
	}
	/// <summary>
	/// オートボタン_STOP部
	/// </summary>
	private void SetButtonStateStop(bool flag = true)
	{
		GameObject	obj = uiPanelObj.transform.FindChild("ButtonStop").gameObject;
		Button		button = obj.GetComponent<Button>();
		Image		image = obj.GetComponent<Image>();
		button.interactable = flag;
	}
	/// <summary>
	/// 吹き出しボタン_OFF部
	/// </summary>
	private void SetButtonStateBalloonOff(bool flag = true)
	{
		GameObject	obj = uiPanelObj.transform.FindChild("ButtonBalloonOff").gameObject;
		Button		button = obj.GetComponent<Button>();
		Image		image = obj.GetComponent<Image>();
		button.interactable = flag;
	}
	/// <summary>
	/// 吹き出しボタン_ON部
	/// </summary>
	private void SetButtonStateBalloonOn(bool flag = true)
	{
		GameObject	obj = uiPanelObj.transform.FindChild("ButtonBalloonOn").gameObject;
		Button		button = obj.GetComponent<Button>();
		Image		image = obj.GetComponent<Image>();
		float	alpha = ( flag == false )? DISABLE_COLPER : 1f;
		button.interactable = flag;
	}
	/// <summary>
	/// スキップボタン
	/// </summary>
	public void EventOnSkipButton()
	{
		// SkipDialogCR receives the TextSender of the node started most recently.
		if (actID == ACTION_ID.STANDBY) return;
		StartCoroutine(SkipDialogCR(playTextSender, null));
	}
	/// <summary>
	/// オート切り替えボタン
	/// </summary>
	public void EventChangeAutoButton(bool mode)
	{
		// Receives the current mode and applies its opposite, so each press toggles.
		SetEnableAutoButton((mode) ? false : true);
	}
	/// <summary>
	/// オートテキスト送りボタン制御
	/// </summary>
	private void SetEnableAutoButton(bool mode)
	{
		GameObject play = uiPanelObj.transform.FindChild("ButtonAuto").gameObject;
		GameObject stop = uiPanelObj.transform.FindChild("ButtonStop").gameObject;
		// When either button is not interactable, nothing changes, including pushAUTO, so Update's
		// disabling also blocks toggling.
		if (play.GetComponent<Button>().interactable == false ||
			stop.GetComponent<Button>().interactable == false)
		{
			return;
		}
		// In auto mode the Stop button shows and Auto hides; otherwise the reverse.
		if (mode == true)
		{
			play.SetActive(false);
			stop.SetActive(true);
		}
		else
		{
			play.SetActive(true);
			stop.SetActive(false);
		}
		pushAUTO = mode;
	}
	/// <summary>
	/// 吹き出し切り替えボタン
	/// </summary>
	public void EventChangeBalloonButton(bool mode)
	{
		// Inverts the incoming mode, so each press toggles the balloon-hide state.
		SetEnableBalloonButton((mode) ? false : true);
	}
	/// <summary>
	/// 吹き出し表示ボタン制御
	/// </summary>
	private void SetEnableBalloonButton(bool mode)
	{
		// As with auto, a non-interactable button blocks the change and leaves pushBALLOON
		// unchanged.
		GameObject ballOff = uiPanelObj.transform.FindChild("ButtonBalloonOff").gameObject;
		GameObject ballOn = uiPanelObj.transform.FindChild("ButtonBalloonOn").gameObject;
		if (ballOff.GetComponent<Button>().interactable == false ||
			ballOn.GetComponent<Button>().interactable == false)
		{
			return;
		}
		if (mode == true)
		{
			ballOff.SetActive(false);
			ballOn.SetActive(true);
		}
		else
		{
			ballOff.SetActive(true);
			ballOn.SetActive(false);
		}
		pushBALLOON = mode;
	}
	/// <summary>
	/// 自動送り情報初期化
	/// </summary>
	private void InitAutoPage()
	{
		// Gives each auto page a 0.75-second pause after text ends.
		autoWaitCount = WAIT_AUTOTIME;
	}
	/// <summary>
	/// 自動送りメイン
	/// </summary>
	private bool MainAutoPage()
	{
		// Uses scaled deltaTime, so time scale affects auto paging.
		autoWaitCount -= Time.deltaTime;
		if (autoWaitCount <= 0.0f)
		{
			autoWaitCount = 0.0f;
			return true;
		}
		return false;
	}
	/// <summary>
	///		トーク表示
	/// </summary>
	private void InitTalkDisplay(bool mode, Action callfunc) 
	{
		if( mode == false )
		{
			StartCoroutine( MainBalloonOffCR(callfunc) );
		}
		else
		{
			StartCoroutine( MainBalloonOnCR(callfunc) );
		}
	}
	/// <summary>
	///		トーク表示切り替え制御CR
	/// </summary>
	private IEnumerator MainBalloonOffCR(Action callfunc)
	{
		// Fades the view's CanvasGroup and the optional effectBG image from 1 to 0 over
		// DISPFADE_TIME after waiting one frame. Example: count 0.1 gives per 1-0.1/0.25=0.6.
		CanvasGroup		front = base.gameObject.transform.GetComponent<CanvasGroup>();
		Image			backImage = null;
		float			count = 0f;
		if( effectBG != null )
		{
			backImage = effectBG.GetComponent<Image>();
		}
		yield return null;
		do
		{
			count += Time.deltaTime;
			// Clamping makes the final frame set alpha exactly to 0 before the loop exits.
			if( count > DISPFADE_TIME )
			{
				count = DISPFADE_TIME;
			}
			float	per = 1f - (count / DISPFADE_TIME);
			front.alpha = per;
			if( backImage != null )
			{
				backImage.color = new Color(backImage.color.r, backImage.color.g, backImage.color.b, per);
			}			
			yield return null;
		}while( count < DISPFADE_TIME );
		// The callback is where Update's state is moved on from FADE_WAIT.
		if( callfunc != null )
		{
			callfunc();
		}
		yield break;
	}

	/// <summary>
	///		トーク表示切り替え制御CR
	/// </summary>
	private IEnumerator MainBalloonOnCR(Action callfunc)
	{
		// Mirrors MainBalloonOffCR, but alpha rises from 0 to 1.
		CanvasGroup		front = base.gameObject.transform.GetComponent<CanvasGroup>();
		Image			backImage = null;
		float			count = 0f;
		if( effectBG != null )
		{
			backImage = effectBG.GetComponent<Image>();
		}
		yield return null;
		do
		{
			count += Time.deltaTime;
			if( count > DISPFADE_TIME )
			{
				count = DISPFADE_TIME;
			}
			float	per = (count / DISPFADE_TIME);
			front.alpha = per;
			if( backImage != null )
			{
				backImage.color = new Color(backImage.color.r, backImage.color.g, backImage.color.b, per);
			}			
			yield return null;
		}while( count < DISPFADE_TIME );
		if( callfunc != null )
		{
			callfunc();
		}
		yield break;
	}

	/// <summary>
	/// 移動管理構造体
	/// </summary>
	private struct MoveEnv
	{
		/// <summary>
		/// True while a scroll is in progress.
		/// </summary>
		public bool moveFlag;
		public int moveNodeNum;
		/// <summary>
		/// Highest node index already measured and scrolled to.
		/// </summary>
		public int lastNodeID;
		/// <summary>
		/// Sum of measured node heights, compared against the view height.
		/// </summary>
		public float totalHeight;
		/// <summary>
		/// Elapsed scroll time, capped at UP_MOVETIME.
		/// </summary>
		public float count;
		public float oldPosY;
		public float newPosY;
	}
	/// <summary>
	/// タッチ情報構造体
	/// </summary>
	private struct TouchEnv
	{
		public bool invalid;	//	無効判定（移動した場合）
		public bool down;		//	タッチ中
		/// <summary>
		/// Holds realtimeSinceStartup at press time.
		/// </summary>
		public float time;		//	有効時間
	};
}
