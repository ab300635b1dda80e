/*
 * Sizes and reveals a speech balloon. Init picks the balloon sprite for its kind and hides the
 * balloon at zero scale, and SetSize fits it around the text. InitMove starts a scale-up driven by
 * Update after an optional wait. CheckEnd reports when the scale-up finishes, and SetEnd cuts it
 * short.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 吹き出し：種類の画像を出し、文の大きさに合わせ、ふくらむように出る
/// </summary>
[RequireComponent(typeof(Image))]
public class BaseBalloon : MonoBehaviour
{
	const float BALLOON_MOVETIME = .2f;		// 出る時間
	const float BALLOON_MARGIN = 24f;		// 文の周りの余白

	// 揺れの向き（右・左・上・下）
	protected static readonly float[] AddValueX = { 1f, -1f, 0f, 0f };
	protected static readonly float[] AddValueY = { 0f, 0f, 1f, -1f };

	protected DramaParam.ParamEnv parameter;

	Vector2 totalSize = Vector2.zero;
	float waitTime = 0f;
	float moveCount = 0f;
	bool moveFlag = false;
	bool isEnd = true;

	//-----------------------------
	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		if (!moveFlag)
		{
			return;
		}
		if (waitTime > 0f)
		{
			// Unscaled time keeps the wait and the scale-up running while Time.timeScale is 0.
			waitTime -= Time.unscaledDeltaTime;
			return;
		}
		moveCount += Time.unscaledDeltaTime;
		if (moveCount >= BALLOON_MOVETIME)
		{
			moveCount = BALLOON_MOVETIME;
		}
		// 少し大きくなってから戻る
		float lev = moveCount / BALLOON_MOVETIME;
		// At lev 0.5 the scale is 0.5 + sin(π/2)×0.2 = 0.7; at lev 1 the sine term is 0 and the
		// scale ends at 1.
		float scale = lev + (Mathf.Sin(Mathf.PI * lev) * .2f);
		transform.localScale = new Vector3(scale, scale, 1f);
		if (moveCount >= BALLOON_MOVETIME)
		{
			moveFlag = false;
			isEnd = true;
		}
	}

	//-----------------------------

	/// <summary>
	/// しっぽ（話し手を指す）のある吹き出しか：ト書き（SITUATION）と吹き出しなしは中央に出す
	/// </summary>
	public static bool ChackTailBalloon(int id)
	{
		DramaParam.BALLOON_KIND kind = (DramaParam.BALLOON_KIND)id;
		return kind > DramaParam.BALLOON_KIND.NOTHING && kind < DramaParam.BALLOON_KIND.MAX && kind != DramaParam.BALLOON_KIND.SITUATION;
	}

	/// <summary>
	/// 種類の画像を HUD の balloon_NN から取る（吹き出しなしなら画像を消す）
	/// </summary>
	public virtual bool Init(GameObject dramaHudObj, ref DramaParam.ParamEnv param)
	{
		parameter = param;
		Image image = GetComponent<Image>();
		image.enabled = (param.id > (int)DramaParam.BALLOON_KIND.NOTHING);
		if (image.enabled)
		{
			// Id 3 looks up "balloon_03" among the HUD's direct children; if it is missing, Init
			// returns false and leaves the scale and end state untouched.
			Transform balloonObj = dramaHudObj.transform.Find(string.Format("balloon_{0:D2}", param.id));
			if (balloonObj == null)
			{
				return false;
			}
			image.sprite = balloonObj.GetComponent<SpriteRenderer>().sprite;
		}
		// 出るまでは見えない
		transform.localScale = Vector3.zero;
		isEnd = false;
		return true;
	}

	/// <summary>
	/// 文の大きさに余白を足した大きさにする
	/// </summary>
	public virtual void SetSize(float wordWidth, float wordHeight)
	{
		// The margin goes on both sides: text 100×40 gives a 148×88 balloon.
		totalSize = new Vector2(wordWidth + BALLOON_MARGIN * 2f, wordHeight + BALLOON_MARGIN * 2f);
		GetComponent<RectTransform>().sizeDelta = totalSize;
	}

	public virtual Vector2 GetTotalSize()
	{
		return totalSize;
	}

	/// <summary>
	/// 出る動きを始める
	/// </summary>
	public void InitMove(float wait)
	{
		waitTime = wait;
		moveCount = 0f;
		moveFlag = true;
		isEnd = false;
	}

	/// <summary>
	/// すぐ出し終える
	/// </summary>
	public void SetEnd()
	{
		waitTime = 0f;
		// Only the counters change; the next Update of a running move snaps to full scale and sets
		// isEnd.
		moveCount = BALLOON_MOVETIME;
	}

	public virtual bool CheckEnd()
	{
		return isEnd;
	}
}
