/*
 * A drama node that shows one button per choice string and records which one was tapped.
 * AttachQuestionList must run before InitNode, because the buttons are created from the list
 * there. Taps go to OnTapAnswer, which accepts only the first valid one, and
 * SetAfterDecisionButton afterwards locks every button and fades the ones not chosen. The node
 * reports itself finished at once, and its height grows with the number of choices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 選択肢のノード：選択肢ごとにボタンを出し、押された番号（0 から）を answerNum に入れる
/// </summary>
public class SelectNode : BaseNode
{
	private const float ANSWER_HEIGHT = 80f;		//	選択肢一つの高さ
	private const float DISABLE_COLPER = 0.5f;		//	選ばなかった選択肢の透明度

	private List<string> questionList = new List<string>();
	private List<Button> answerButtonList = new List<Button>();
	private int answerNumber = -1;

	/// <summary>
	/// 選んだ番号（0 から）. 選ぶまでは -1
	/// </summary>
	public int answerNum
	{
		get { return answerNumber; }
	}

	/// <summary>
	/// 選択肢の文をセットする
	/// </summary>
	public void AttachQuestionList(List<string> list)
	{
		questionList = list;
	}

	/// <summary>
	/// 選択肢のボタンを作る（顔と名前は出さない）
	/// </summary>
	public override void InitNode(ref DramaParam.ParamEnv param, SpeakParam speak, GameObject textObjectParent, List<GameObject> textObjectList)
	{
		base.InitNode(ref param, speak, textObjectParent, textObjectList);
		faceObj.gameObject.SetActive(false);
		nameText.gameObject.SetActive(false);

		answerNumber = -1;
		for (int i = 0; i < questionList.Count; i++)
		{
			int no = i;
			// Buttons stack downward from the node origin, 80 units apart. The index is copied
			// into no so that each listener reports its own choice and not the loop's final value.
			GameObject buttonObj = new GameObject("Answer" + (i + 1), typeof(Button));
			buttonObj.transform.SetParent(transform, false);
			buttonObj.transform.localPosition = new Vector3(0f, -ANSWER_HEIGHT * i, 0f);

			Text text = new GameObject("Text", typeof(Text)).GetComponent<Text>();
			text.transform.SetParent(buttonObj.transform, false);
			text.alignment = TextAnchor.MiddleCenter;
			text.text = questionList[i];

			Button button = buttonObj.GetComponent<Button>();
			button.onClick.AddListener(() => OnTapAnswer(no));
			answerButtonList.Add(button);
		}
	}

	//	選択肢はすぐ出ている
	public override void InitMove(float wait = 0)
	{
	}

	public override float GetNodeHeight()
	{
		// Example: three choices give a height of 240.
		return ANSWER_HEIGHT * questionList.Count;
	}

	public override bool CheckEndNode()
	{
		return true;
	}

	/// <summary>
	/// 選択肢のボタン（0 から）
	/// </summary>
	public void OnTapAnswer(int no)
	{
		// Rejects a second choice, an index outside the button list, and a button already made
		// non-interactive.
		if (answerNumber >= 0 || no < 0 || no >= answerButtonList.Count || !answerButtonList[no].interactable)
		{
			return;
		}
		answerNumber = no;
	}

	/// <summary>
	/// 選んだ後：ボタンを押せなくし、選ばなかったものを薄くする
	/// </summary>
	public void SetAfterDecisionButton()
	{
		for (int i = 0; i < answerButtonList.Count; i++)
		{
			answerButtonList[i].interactable = false;
			if (i != answerNumber)
			{
				Text text = answerButtonList[i].GetComponentInChildren<Text>();
				// Only the alpha changes, to 0.5; the text keeps its color.
				text.color = new Color(text.color.r, text.color.g, text.color.b, DISABLE_COLPER);
			}
		}
		//	選んだ後は受け付けない
		enabled = false;
	}
}
