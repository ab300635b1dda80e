/*
 * Shows a line of text that rises FRY_HEIGHT and fades to transparent over FRY_TIME seconds, then
 * hides itself. Awake records the resting position and hooks Reset to the end of the position
 * tween.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 浮かんで消える一言（「リーダーをはずすことはできません。」など）
/// </summary>
[RequireComponent(typeof(Text), typeof(TweenPos), typeof(TweenColor))]
public class FryTextView : MonoBehaviour
{
	private const float FRY_TIME = 1.5f;		//	消えるまでの秒
	private const float FRY_HEIGHT = 40f;		//	浮かぶ高さ

	private Vector3 basePos = Vector3.zero;

	void Awake()
	{
		// Because this is captured once, a repeated SetActive during an animation restarts from
		// the resting point, not from mid-flight.
		basePos = transform.localPosition;
		GetComponent<TweenPos>().OnFinished.AddListener(Reset);
	}

	/// <summary>
	/// 文を出して、浮かびながら消す
	/// </summary>
	public void SetActive(string _text)
	{
		Text text = GetComponent<Text>();
		text.text = _text;
		gameObject.SetActive(true);

		TweenPos pos = GetComponent<TweenPos>();
		pos.from = basePos;
		pos.to = basePos + new Vector3(0f, FRY_HEIGHT, 0f);
		pos.duration = FRY_TIME;
		pos.ResetToBeginning();
		pos.PlayForward();

		TweenColor color = GetComponent<TweenColor>();
		// Keeps the text's current RGB and animates only alpha, from 1 to 0.
		color.from = new Color(text.color.r, text.color.g, text.color.b, 1f);
		color.to = new Color(text.color.r, text.color.g, text.color.b, 0f);
		color.duration = FRY_TIME;
		color.ResetToBeginning();
		color.PlayForward();
	}

	/// <summary>
	/// 止めて隠す
	/// </summary>
	public void Reset()
	{
		GetComponent<TweenPos>().enabled = false;
		GetComponent<TweenColor>().enabled = false;
		transform.localPosition = basePos;
		gameObject.SetActive(false);
	}
}
