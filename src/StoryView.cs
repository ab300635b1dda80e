/*
 * Shows a story one line at a time in the middle of the screen, driven by a state machine that
 * runs each frame. SetMessage replaces the previous text object with a new instance of the
 * attached prefab, starts sending its characters and enters TEXT_WAIT. Update then moves through
 * KEY_WAIT and, with auto on, AUTO_WAIT, until it reaches NEXT_WAIT, which CheckEnd reports so the
 * caller can send the next line. Button events set the tap and auto flags, and Update reads them.
 * The inherited skip flag switches to END and fires the cancel callback. Setup must run before
 * anything else, because it finds the interface panel and collects the text slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ストーリー画面：一文ずつ画面の中央に出す
/// </summary>
public class StoryView : BaseView
{
	/// <summary>
	/// モード
	/// </summary>
	enum ACTION_ID
	{
		STANDBY = 0,	//	待機
		TEXT_WAIT,		//	テキスト待ち
		KEY_WAIT,		//	ユーザー操作待ち
		AUTO_WAIT,		//	自動送り待ち
		NEXT_WAIT,		//	次の文待機
		END,			//	終了確認
	};

	/// <summary>
	///	自動送りの待ち時間
	/// </summary>
	private const float WAIT_AUTOTIME = 1.5f;

	/// <summary>
	///	文字送り用テキストの置き場
	/// </summary>
	[SerializeField] private GameObject ParentTextObject = null;

	/// <summary>
	/// Filled in Setup from the children of ParentTextObject, then passed with that parent to each
	/// new TextSender.
	/// </summary>
	private List<GameObject> TextObjectList = new List<GameObject>();
	private GameObject storyTextFab = null;
	private GameObject uiPanelObj = null;
	private GameObject textObj = null;
	private TextSender playTextSender = null;
	private ACTION_ID actID = ACTION_ID.STANDBY;
	private bool pushAUTO = false;		//	自動送りフラグ
	private bool pushSCREEN = false;	//	画面タッチフラグ
	/// <summary>
	/// Seconds left before auto advance. It is reset to WAIT_AUTOTIME when a line finishes and
	/// counts down only in AUTO_WAIT.
	/// </summary>
	private float autoWaitCount = 0.0f;
	private Action funcCancel = null;	//	キャンセルで呼ぶ関数

	public bool PushAuto
	{
		get { return pushAUTO; }
	}

	/// <summary>
	///		キャンセルで呼ぶ関数をセットする
	/// </summary>
	public Action cancelCallback
	{
		set { funcCancel = value; }
	}

	/// <summary>
	///		文のプレハブセット
	/// </summary>
	public void AttachTextPrefab(GameObject textFab)
	{
		storyTextFab = textFab;
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public override void Setup()
	{
		base.Setup();
		uiPanelObj = baseUiPanelObj.transform.Find("StoryInterface").gameObject;
		TextObjectList.Clear();
		foreach (Transform child in ParentTextObject.transform)
		{
			TextObjectList.Add(child.gameObject);
		}
		actID = ACTION_ID.STANDBY;
		DeleteTextObject();
		SetEnableAutoButton(false);
	}

	/// <summary>
	/// 毎フレーム呼ばれる
	/// </summary>
	protected override void Update()
	{
		switch (actID)
		{
			case ACTION_ID.TEXT_WAIT:		//	テキスト待ち
			{
				if (CheckNodeEnd())
				{
					// Resetting here makes the 1.5 s auto wait start once the line is fully shown,
					// not when auto was switched on.
					autoWaitCount = WAIT_AUTOTIME;
					actID = ACTION_ID.KEY_WAIT;
				}
				else if (pushSCREEN)
				{
					//	残りをすぐ出す
					SetNodeEnd();
				}
			}
			break;
			case ACTION_ID.KEY_WAIT:		//	ユーザー操作待ち
			{
				if (pushSCREEN)
				{
					// A tap wins over auto when both are set in the same frame.
					actID = ACTION_ID.NEXT_WAIT;
				}
				else if (pushAUTO)
				{
					actID = ACTION_ID.AUTO_WAIT;
				}
			}
			break;
			case ACTION_ID.AUTO_WAIT:		//	自動送り待ち
			{
				autoWaitCount -= Time.deltaTime;
				// With auto on, 1.5 s drains at about 1/60 s per frame at 60 fps, so it takes
				// roughly 90 frames; a tap ends the wait at once.
				if (autoWaitCount <= 0.0f || pushSCREEN)
				{
					actID = ACTION_ID.NEXT_WAIT;
				}
			}
			break;
		}
		// The tap is cleared after the switch, so it is used only in the frame it is seen. A tap
		// during STANDBY or NEXT_WAIT is dropped.
		pushSCREEN = false;

		// The skip check runs after the switch, so skipping replaces whatever state this frame
		// reached.
		if (pushSKIP)
		{
			actID = ACTION_ID.END;
			if (funcCancel != null) funcCancel();
		}
	}

	//	台詞セット
	public override bool SetMessage(ref DramaScript.Order order, float wait = 0.0f)
	{
		// Once in END, lines are still accepted and true is returned, but nothing is shown, so the
		// caller can run to its end.
		if (actID == ACTION_ID.END) return true;
		DeleteTextObject();

		SpeakParam speakParam = new SpeakParam(ref order);
		textObj = Instantiate(storyTextFab, transform, false);
		textObj.name = "StoryText";
		playTextSender = textObj.GetComponent<TextSender>();
		playTextSender.Initialize(speakParam, ParentTextObject, TextObjectList, DramaParam.MODE_ID.STORY);
		playTextSender.StartSendText(wait);

		pushSCREEN = false;
		actID = ACTION_ID.TEXT_WAIT;
		return true;
	}

	/// <summary>
	/// 終了判定
	/// </summary>
	public override bool CheckEnd()
	{
		return (actID == ACTION_ID.NEXT_WAIT);
	}

	/// <summary>
	///		ディレクション全部終了判定
	/// </summary>
	public override bool CheckAllEnd()
	{
		return (actID == ACTION_ID.END);
	}

	/// <summary>
	/// Viewの高さを取得
	/// </summary>
	public override float GetViewHeight()
	{
		return GetComponent<RectTransform>().sizeDelta.y;
	}

	//	文が出終わったか：出終わったら仮置きの文字を戻す
	protected override bool CheckNodeEnd()
	{
		// Update calls this every frame in TEXT_WAIT and leaves that state once it returns true,
		// so SwitchDispText runs once per line.
		if (!playTextSender.IsEnd())
		{
			return false;
		}
		playTextSender.SwitchDispText();
		return true;
	}

	//	文をすぐ出し終える
	protected override void SetNodeEnd()
	{
		playTextSender.SetBreakSendText();
	}

	/// <summary>
	/// Textオブジェクトを削除する
	/// </summary>
	public override void DeleteTextObject()
	{
		if (textObj != null)
		{
			Destroy(textObj);
		}
		textObj = null;
		playTextSender = null;
	}

	//	ボタン一斉設定
	public void SetDispAllButton(bool flag)
	{
		uiPanelObj.SetActive(flag);
	}

	/// <summary>
	/// 背回面タッチ
	/// </summary>
	public void EventStoryScreenUp()
	{
		pushSCREEN = true;
	}

	/// <summary>
	/// スキップボタン
	/// </summary>
	public void EventOnSkipButton()
	{
		// Before the first SetMessage there is no sender yet, so the skip is ignored.
		if (actID == ACTION_ID.STANDBY) return;
		StartCoroutine(SkipDialogCR(playTextSender, null));
	}

	/// <summary>
	/// オート切り替えボタン（AUTO は false、STOP は true で呼ぶ）
	/// </summary>
	public void EventChangeAutoButton(bool mode)
	{
		// STOP passes true, which turns auto off; AUTO passes false, which turns it on.
		SetEnableAutoButton((mode) ? false : true);
	}

	/// <summary>
	/// オートテキスト送りボタン制御
	/// </summary>
	private void SetEnableAutoButton(bool mode)
	{
		// Each button is shown only in the opposite mode: with auto on, only STOP is visible.
		uiPanelObj.transform.Find("ButtonAuto").gameObject.SetActive(!mode);
		uiPanelObj.transform.Find("ButtonStop").gameObject.SetActive(mode);
		pushAUTO = mode;
	}
}
