using UnityEngine;

/// <summary>
/// Plays a delayed stop animation for one die and then shows the rolled face, moving and resizing
/// its RectTransform each time.
/// </summary>
public class SugorokuDiceFinishAnimation : MonoBehaviour
{
	[SerializeField]
	Animator DiceAnimator;

	public RectTransform DiceTrans;

	// サイコロの出目
	int DiceNo;
	// 再生タイマー
	float NowTime;
	// 再生開始時間
	float StartTime;

	// 再生フラグ
	bool PlayFlag;

	/// <summary>
	/// サイコロの出目をセットする。
	/// </summary>
	/// <param name="_no">サイコロの出目</param>
	public void SetDiceno(int _no)
	{
		DiceNo = _no;
	}

	/// <summary>
	/// Diceの再生
	/// </summary>
	/// <param name="_starttime">サイコロの再生開始時間</param>
	public void PlayDice(float _starttime)
	{
		// The delay is counted in Update from the moment PlayFlag is set; a delay of zero fires on
		// the next frame.
		StartTime = _starttime;
		PlayFlag = true;
	}

	/// <summary>
	/// 待機アニメーションの再生が完了したら
	/// サイコロを表示する
	/// </summary>
	public void ShowDice()
	{
		DiceAnimator.Play("sug_dice_" + DiceNo);
		// Reverses the 90 unit upward shift and the 375 height set in Update, so the die returns
		// to its resting spot at 148 high.
		DiceTrans.anchoredPosition = new Vector2(DiceTrans.anchoredPosition.x, DiceTrans.anchoredPosition.y - 90);
		DiceTrans.sizeDelta = new Vector2(160, 148);
		PlayFlag = false;
	}

	// Use this for initialization
	void Start()
	{
		PlayFlag = false;
		StartTime = 0;
		NowTime = 0;
	}

	// Update is called once per frame
	void Update()
	{
		if(PlayFlag)
		{
			NowTime += Time.deltaTime;

			// With the delays set by ThrowDice, the first die stops at 0 s, the second at 0.1 s
			// and the third at 0.2 s.
			if (StartTime <= NowTime) {
				DiceAnimator.Play("dice_stop");
				// Moves the die up 90 and makes it 375 tall for the stop animation; ShowDice must
				// run after this to undo both changes.
				DiceTrans.anchoredPosition = new Vector2(DiceTrans.anchoredPosition.x, DiceTrans.anchoredPosition.y + 90);
				DiceTrans.sizeDelta = new Vector2(160, 375);
				StartTime = 0;
				NowTime = 0;
				PlayFlag = false;
			}
		}
	}
}
