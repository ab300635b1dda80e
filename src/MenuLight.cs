/*
 * Pulses a set of UI images in a repeating two-unit cycle driven by unscaled time. Size grows
 * across the whole cycle, while color holds for the first half and blends in the second.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLight : MonoBehaviour
{
	[SerializeField] private Image[]	ImageList;
	private float FadeTime;
	[SerializeField] private float Speed;
	[SerializeField] private Vector2 ToSize;
	[SerializeField] private Vector2 FromSize;
	[SerializeField] private Color ToColor;
	[SerializeField] private Color FromColor;
	private bool isInitialized	= false;

	/// <summary>
	/// Start
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		isInitialized	= false;

		//終了
		isInitialized	= true;
		yield break;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if (!isInitialized)	{ return; }

		// Unscaled time keeps the pulse running when Time.timeScale is zero; subtracting 2 keeps
		// any overflow.
		FadeTime += Time.unscaledDeltaTime * Speed;
		if(FadeTime > 2f)
		{
			FadeTime -= 2f;
			foreach(var _Image in ImageList)
			{
				_Image.rectTransform.sizeDelta = FromSize;
				_Image.color = FromColor;
			}
		}

		// For example, FadeTime 1.5 puts size 75% toward ToSize and color 50% toward ToColor.
		var Size = Vector2.Lerp(FromSize, ToSize, FadeTime * 0.5f);
		foreach(var _Image in ImageList)
		{
			_Image.rectTransform.sizeDelta = Size;
		}

		if (FadeTime > 1f)
		{
			var color = Color.Lerp(FromColor, ToColor, FadeTime - 1f);
			foreach(var _Image in ImageList)
			{
				_Image.color = color;
			}
		}
	}

	public void SetActive(bool _active)
	{
		// Disabling the component stops Update, so the cycle resumes from its current FadeTime.
		enabled = _active;
		foreach(var _Image in ImageList)
		{
			_Image.gameObject.SetActive(_active);
		}
	}
}
