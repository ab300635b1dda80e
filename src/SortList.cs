/*
 * Lays out the active children of a ScrollRect's content in a grid and sizes the content to fit.
 * Items are read again from the content on every access, so inactive children take no slot.
 * UpdatePosition sizes first and then repositions. Slide shifts all items by one offset and eases
 * them to a second offset around their laid-out positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// スクロールリストの整列：ScrollRect の content の子（アクティブなもの）を
/// 1 行 Line 個、Width x Heigth のマスに Space をあけて並べる。横スクロールだけのときは 1 列 Line 個で横へ並べる
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class SortList : MonoBehaviour
{
	[SerializeField]
	private float _Width = 100f;
	[SerializeField]
	private float _Heigth = 100f;
	[SerializeField]
	private float _Space = 0f;
	[SerializeField]
	private int _Line = 1;

	public float Width { get { return _Width; } set { _Width = value; } }
	public float Heigth { get { return _Heigth; } set { _Heigth = value; } }
	public float Space { get { return _Space; } set { _Space = value; } }
	public int Line { get { return _Line; } set { _Line = value; } }

	public ScrollRect GetScrollRect
	{
		get { return GetComponent<ScrollRect>(); }
	}

	// 横スクロールだけのリスト
	private bool IsHorizontal
	{
		get { return GetScrollRect.horizontal && !GetScrollRect.vertical; }
	}

	// 並べる項目（アクティブな子）
	private List<RectTransform> Items
	{
		get
		{
			var items = new List<RectTransform>();
			foreach (Transform child in GetScrollRect.content)
			{
				if (child.gameObject.activeSelf)
				{
					items.Add((RectTransform)child);
				}
			}
			return items;
		}
	}

	/// <summary>
	/// 項目を並べ直す
	/// </summary>
	public void Reposition()
	{
		List<RectTransform> items = Items;
		// A Line value below 1 is treated as 1.
		int line = Mathf.Max(_Line, 1);
		for (int i = 0; i < items.Count; i++)
		{
			// 並ぶ方向の何番目と、何行（列）目か
			int index = i % line;
			int row = i / line;
			if (IsHorizontal)
			{
				items[i].anchoredPosition = new Vector2(row * (_Width + _Space), -index * (_Heigth + _Space));
			}
			else
			{
				items[i].anchoredPosition = new Vector2(index * (_Width + _Space), -row * (_Heigth + _Space));
			}
		}
	}

	/// <summary>
	/// 項目数に合わせて content の長さを変える
	/// </summary>
	public void UpdateScrollSize()
	{
		int rows = (Items.Count + Mathf.Max(_Line, 1) - 1) / Mathf.Max(_Line, 1);
		RectTransform content = GetScrollRect.content;
		Vector2 size = content.sizeDelta;
		if (IsHorizontal)
		{
			size.x = Mathf.Max(rows * _Width + (rows - 1) * _Space, 0f);
		}
		else
		{
			size.y = Mathf.Max(rows * _Heigth + (rows - 1) * _Space, 0f);
		}
		content.sizeDelta = size;
	}

	/// <summary>
	/// 追加・削除の後に詰め直す
	/// </summary>
	public void UpdatePosition()
	{
		UpdateScrollSize();
		Reposition();
	}

	/// <summary>
	/// 項目を今の位置から _from ずらした所から _to ずらした所へ動かす（_delay 秒後から _time 秒）
	/// </summary>
	public void Slide(Vector3 _from, Vector3 _to, float _time, float _delay, UnityAction _callBack)
	{
		StartCoroutine(SlideCR(_from, _to, _time, _delay, _callBack));
	}

	private IEnumerator SlideCR(Vector3 _from, Vector3 _to, float _time, float _delay, UnityAction _callBack)
	{
		// The items and their base positions are captured once, so items added during the slide do
		// not move. Items destroyed in the meantime are skipped by the null check.
		List<RectTransform> items = Items;
		var basePos = new List<Vector2>();
		foreach (RectTransform item in items)
		{
			basePos.Add(item.anchoredPosition);
			item.anchoredPosition += (Vector2)_from;
		}

		if (_delay > 0f)
		{
			// The delay uses unscaled time.
			yield return new WaitForSecondsRealtime(_delay);
		}

		yield return StartCoroutine(NORVIRIX.Fade.FloatFade((_f) =>
		{
			Vector2 offset = NORVIRIX.Fade.Lerp(_from, _to, _f, NORVIRIX.Easing.QuadOut);
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null)
				{
					items[i].anchoredPosition = basePos[i] + offset;
				}
			}
		}, _time, true));

		if (_callBack != null)
		{
			_callBack();
		}
	}
}
