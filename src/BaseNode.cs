/*
 * Builds one conversation line. InitNode sets face and name and, for talk nodes only, prepares the
 * balloon and text; InitMove starts both after the same wait. SetNodeSize fits the balloon to the
 * text and sets the row height, CheckEndNode reports completion, and SetEndNode skips to it.
 * AttachGameObject must run before InitNode, because the balloon's sprite comes from the HUD
 * object it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 会話の一行（ノード）：話し手の顔と名前、吹き出しと文.
/// スタンプは StillNode、選択肢は SelectNode
/// </summary>
[RequireComponent(typeof(LayoutElement))]
public class BaseNode : MonoBehaviour
{
	[SerializeField] protected Image faceObj = null;			//	顔
	[SerializeField] protected Text nameText = null;			//	名前
	[SerializeField] protected BaseBalloon balloon = null;		//	吹き出し
	[SerializeField] protected TextSender textSender = null;	//	文

	protected DramaParam.ParamEnv parameter;
	protected GameObject canvasObj = null;
	protected GameObject dramaHubObj = null;

	/// <summary>
	/// ノードの種類
	/// </summary>
	public DramaParam.SEL_NODE kind
	{
		get { return parameter.nkind; }
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		//	送り終えたら一文字ずつのテキストを戻して文を出す
		if (textSender.IsEnd())
		{
			textSender.SwitchDispText();
		}
	}

	/// <summary>
	/// 使うゲームオブジェクトをセットする
	/// </summary>
	public void AttachGameObject(GameObject canvas, GameObject dramaHub)
	{
		canvasObj = canvas;
		dramaHubObj = dramaHub;
	}

	/// <summary>
	/// 顔と名前を出し、会話なら吹き出しと文を用意する
	/// </summary>
	public virtual void InitNode(ref DramaParam.ParamEnv param, SpeakParam speak, GameObject textObjectParent, List<GameObject> textObjectList)
	{
		parameter = param;

		//	吹き出しと文は会話のノードだけ
		bool isTalk = (param.nkind == DramaParam.SEL_NODE.TALK);
		// Non-talk nodes keep the balloon and text inactive but still show the face and name.
		balloon.gameObject.SetActive(isTalk);
		textSender.gameObject.SetActive(isTalk);

		faceObj.sprite = DramaSystem.FileManager.GetSprite(DramaFileManager.FaceStr(param.face));
		nameText.text = speak.Name;

		if (isTalk)
		{
			balloon.Init(dramaHubObj, ref parameter);
			textSender.Initialize(speak, textObjectParent, textObjectList);
		}
	}

	/// <summary>
	/// 吹き出しを出して文を送り始める
	/// </summary>
	public virtual void InitMove(float wait = 0)
	{
		balloon.InitMove(wait);
		textSender.StartSendText(wait);
	}

	/// <summary>
	/// 吹き出しを文の大きさに合わせ、行の高さを決める
	/// </summary>
	public virtual void SetNodeSize()
	{
		Vector2 size = textSender.GetTextMaxWH();
		balloon.SetSize(size.x, size.y);

		// This must follow SetSize, since the height reads the balloon's new size: a face 120 tall
		// and a balloon 88 tall give 120.
		float height = GetNodeHeight();
		GetComponent<LayoutElement>().minHeight = height;
		//	レイアウトと同じく行の高さにする
		RectTransform rt = GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
	}

	public virtual float GetNodeHeight()
	{
		return Mathf.Max(faceObj.rectTransform.sizeDelta.y, balloon.GetTotalSize().y);
	}

	/// <summary>
	/// 吹き出しと文を出し終えたか
	/// </summary>
	public virtual bool CheckEndNode()
	{
		// Both parts must have finished; either one still running keeps the node open.
		return balloon.CheckEnd() && textSender.IsEnd();
	}

	/// <summary>
	/// すぐ出し終える
	/// </summary>
	public virtual void SetEndNode()
	{
		balloon.SetEnd();
		textSender.SetBreakSendText();
	}
}
