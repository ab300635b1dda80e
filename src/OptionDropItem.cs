/*
 * A list item for an options list that shows an icon and an optional name. Init fills both and
 * returns the item so the call can be chained, and IsNameActive shows or hides the name object.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionDropItem : MonoBehaviour
{
	[SerializeField]
	private Image Icon;
	[SerializeField]
	private Text Name;
	[SerializeField]
	private GameObject NameObj;
    /// <summary>
    /// Cached on the first read of RectTrans.
    /// </summary>
    RectTransform __Trans;
	private bool isInitialized;

	public Image GetIcon
	{
		get
		{
			return Icon;
		}
	}

	public bool IsNameActive
	{
		get
		{
			return NameObj.activeSelf;
		}
		set
		{
			NameObj.SetActive(value);
		}
	}

	public RectTransform RectTrans
	{
		get
		{
			if (__Trans == null)
			{
				__Trans = GetComponent<RectTransform>();
			}
			return __Trans;
		}
	}

	private System.Collections.IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized)
		{
			return;
		}
	}

	/// <summary>
	/// The default empty name clears the label text but leaves the name object visible.
	/// </summary>
	public OptionDropItem Init(Sprite _sprite, string _name = "")
	{
		Icon.sprite = _sprite;
		Name.text = _name;
		return this;
	}
}
