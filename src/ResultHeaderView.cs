/*
 * Holds the result header's countdown. IsShowTime toggles the time object and reads its own active
 * flag, and SetTime only writes the number as text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// リザルトの見出し：協力プレイでは画面が閉じるまでの残り秒を出す
/// </summary>
public class ResultHeaderView : MonoBehaviour
{
	[SerializeField]
	private GameObject TimeObj;

	[SerializeField]
	private Text TimeText;

	/// <summary>残り時間の表示</summary>
	public bool IsShowTime
	{
		get
		{
			return TimeObj.activeSelf;
		}
		set
		{
			TimeObj.SetActive(value);
		}
	}

	/// <summary>残り秒</summary>
	public int SetTime
	{
		set
		{
			TimeText.text = value.ToString();
		}
	}
}
