/*
 * Per-character text animation. Setup builds the character's Text and attaches a sender of the
 * requested subclass; the caller sets speed and wait, then calls StartSendAnime. Update counts
 * down the wait and advances count, and Play turns count into a 0–1 rate, gets the look and offset
 * from the subclass UpdateAnime, and adds that offset to the position captured on the first Play.
 */
using drama;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字送りの一文字：待ってから動きながら出る. 動きは派生クラスの UpdateAnime
/// </summary>
public class NewTextSenderBase : MonoBehaviour
{
	protected const float ANIME_TIME = .2f;		//	一文字が出る時間

	protected Text sendText = null;

	int index = -1;
	float animeTime = ANIME_TIME;
	float startWait = 0f;
	float count = 0f;
	bool isPlay = false;
	bool isFinished = false;
	bool isPlaced = false;
	Vector3 basePos = Vector3.zero;

	/// <summary>
	/// 文字オブジェクトを用意して送りを付ける：文の Text に合わせ、タグの大きさ・色・斜体を足す
	/// </summary>
	protected static T Setup<T>(int _index, string _text, Text _dispText, TextCompData _textData, GameObject _textObject) where T : NewTextSenderBase
	{
		//	前に使われたときの送りは外す
		foreach (NewTextSenderBase old in _textObject.GetComponents<NewTextSenderBase>())
		{
			// DestroyImmediate is used because a deferred Destroy would leave the old sender or
			// mesh effect on the object while the new one is added in the same frame.
			DestroyImmediate(old);
		}
		NewTextMeshEffect effect = _textObject.GetComponent<NewTextMeshEffect>();
		if (effect != null)
		{
			DestroyImmediate(effect);
		}

		Text text = _textObject.GetComponent<Text>();
		if (text == null)
		{
			text = _textObject.AddComponent<Text>();
		}
		text.font = _dispText.font;
		text.fontSize = _dispText.fontSize;
		text.fontStyle = _dispText.fontStyle;
		text.color = _dispText.color;
		text.material = null;
		text.alignment = TextAnchor.MiddleCenter;
		// Tag data only overrides what it sets: a size above zero, a style other than Normal, or a
		// colour with alpha above zero.
		if (_textData != null)
		{
			if (_textData.size > 0) text.fontSize = _textData.size;
			if (_textData.style != FontStyle.Normal) text.fontStyle = _textData.style;
			if (_textData.color.a > 0f) text.color = _textData.color;
		}
		text.text = _text;

		//	文の Text と同じところに置く
		_textObject.name = "Text" + _index;
		_textObject.transform.SetParent(_dispText.transform.parent, false);
		_textObject.transform.localScale = Vector3.one;
		_textObject.transform.localRotation = Quaternion.identity;
		_textObject.SetActive(true);

		T sender = _textObject.AddComponent<T>();
		sender.index = _index;
		sender.sendText = text;
		return sender;
	}

	public int Index()
	{
		return index;
	}

	public bool IsFinished()
	{
		return isFinished;
	}

	/// <summary>
	/// 一文字が出る時間
	/// </summary>
	public void SetAnimeSpeed(float _time)
	{
		animeTime = _time;
	}

	/// <summary>
	/// 出る前に待つ時間
	/// </summary>
	public void SetStartWait(float _time)
	{
		startWait = _time;
	}

	/// <summary>
	/// 出始める：置き場所は次の更新で取る
	/// </summary>
	public void StartSendAnime()
	{
		count = 0f;
		isPlay = true;
		isFinished = false;
		// Applies the rate-0 look (alpha 0 in the base class) at once, without moving the object.
		UpdateAnime(0f);
	}

	/// <summary>
	/// すぐ出し終える
	/// </summary>
	public void Break()
	{
		startWait = 0f;
		// Setting count to animeTime makes Play compute rate 1, so the character finishes within
		// this call even if it was never started.
		count = animeTime;
		Play();
	}

	void Update()
	{
		if (!isPlay)
		{
			return;
		}
		if (startWait > 0f)
		{
			// Unscaled time keeps text sending independent of Time.timeScale; the part of the last
			// frame past the wait is not carried into count.
			startWait -= Time.unscaledDeltaTime;
			return;
		}
		count += Time.unscaledDeltaTime;
		Play();
	}

	void Play()
	{
		if (!isPlaced)
		{
			basePos = transform.localPosition;
			isPlaced = true;
		}
		// Example: animeTime 0.2 and count 0.05 give rate 0.25; an animeTime of zero or less
		// finishes at once.
		float rate = (animeTime > 0f) ? Mathf.Clamp01(count / animeTime) : 1f;
		transform.localPosition = basePos + UpdateAnime(rate);
		if (rate >= 1f)
		{
			isPlay = false;
			isFinished = true;
		}
	}

	/// <summary>
	/// rate（0～1）の見た目にして、置き場所からのずれを返す
	/// </summary>
	protected virtual Vector3 UpdateAnime(float rate)
	{
		SetAlpha(rate);
		return Vector3.zero;
	}

	protected void SetAlpha(float alpha)
	{
		Color color = sendText.color;
		color.a = alpha;
		sendText.color = color;
	}
}
