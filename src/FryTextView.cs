using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一言だけ浮かび上がって消える文字（編成でできない操作を知らせる）
/// </summary>
public class FryTextView : MonoBehaviour
{
	/// <summary> 出ている時間（秒） </summary>
	private const float SHOW_TIME = 1.5f;

	[SerializeField]
	private Text Message;

	private Coroutine ShowCoroutine;

	/// <summary>
	/// 文字を出し、しばらくしたら消す（出ている間にまた呼ばれたら出し直す）
	/// </summary>
	public void SetActive(string _message)
	{
		Reset();
		Message.text = _message;
		gameObject.SetActive(true);
		ShowCoroutine = StartCoroutine(HideCR());
	}

	public void Reset()
	{
		if (ShowCoroutine != null)
		{
			StopCoroutine(ShowCoroutine);
			ShowCoroutine = null;
		}
		gameObject.SetActive(false);
	}

	private IEnumerator HideCR()
	{
		yield return new WaitForSecondsRealtime(SHOW_TIME);
		ShowCoroutine = null;
		gameObject.SetActive(false);
	}
}
