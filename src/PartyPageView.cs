/*
 * Builds a horizontal row of page markers from clones of BlankPage and moves the CurrentPage
 * marker onto the page picked by index. CreatePageList must run before SetPageindex, which does
 * nothing until then; PageClear destroys the clones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using NORVIRIX;
using System.Collections.Generic;


public class PartyPageView : MonoBehaviour {
	[SerializeField]
	private RectTransform _Parent;
	[SerializeField]
	private RectTransform BlankPage;
	[SerializeField]
	private RectTransform CurrentPage;
	[SerializeField]
	private GameObject PageParent;

	public RectTransform GetParent {
		get { return _Parent; }
	}

	List<RectTransform> PageList = new List<RectTransform>();
	bool IsCreate = false;

	#region Unity lifecycle

	private bool isInitialized;
	IEnumerator Start()
	{
		this.isInitialized = false;
		this.isInitialized = true;
		yield break;
	}

	void Update()
	{
		if( this.isInitialized == false )
			return;
	}

	#endregion

	public void CreatePageList(int _maxIndex, float _space = 0.0f)
	{
		float space = 0;

		var pageParentRect = this.PageParent.GetComponent<RectTransform> ();
		pageParentRect.pivot = new Vector2 (0.5f, 0.5f);
		pageParentRect.anchorMax = new Vector2 (0.5f, 1.0f);
		pageParentRect.anchorMin = new Vector2 (0.5f, 0.0f);

		if (_space == 0.0f) {
			// When no spacing is given, the spacing is the sizeDelta.y of PageParent's parent.
			space = PageParent.transform.parent.GetComponent<RectTransform> ().sizeDelta.y;
		} else {
			space = _space;
		}
		Vector2 pageParentSize = pageParentRect.sizeDelta;
		// Width covers the gaps plus one page: 4 pages at spacing 30 with a 20-wide blank page
		// give 30*3+20 = 110, with pages at x 0, 30, 60 and 90.
		pageParentSize.Set (space * (_maxIndex - 1) + this.BlankPage.GetComponent<RectTransform>().sizeDelta.x,pageParentRect.sizeDelta.y);
		pageParentRect.sizeDelta = pageParentSize;

		for (int i = 0; i < _maxIndex; i = i + 1) {
			var cloneObject = GameObject.Instantiate (this.BlankPage.gameObject) as GameObject;
			cloneObject.SetActive (true);

			var rectTransform = cloneObject.GetComponent<RectTransform> ();
			cloneObject.transform.SetParent (PageParent.transform, false);
			rectTransform.pivot = new Vector2 (0.0f, 0.5f);
			rectTransform.anchorMin = new Vector2 (0.0f, 0.5f);
			rectTransform.anchorMax = new Vector2 (0.0f, 0.5f);
			// Each new clone goes first among its siblings, so later pages sit earlier in the
			// hierarchy; their places come from anchoredPosition, not sibling order.
			rectTransform.SetAsFirstSibling ();
			rectTransform.anchoredPosition = new Vector2 (space * i, 0.0f);
			PageList.Add (rectTransform);
		}

		CurrentPage.anchoredPosition = Vector2.zero;
		CurrentPage.pivot = new Vector2 (0.5f, 0.5f);

		this.IsCreate = true;
	}

	public void SetPageindex(int _index)
	{
		if (this.IsCreate == false)
			return;

		// The index must fall within the created pages, or the list lookup throws.
		var parent = PageList [_index];
		CurrentPage.SetParent (parent, false);
	}

	public void PageClear()
	{
		// CurrentPage is moved out first because destroying a page also destroys its children.
		CurrentPage.SetParent (PageParent.transform, false);

		foreach (RectTransform page in PageList) {
			Destroy (page.gameObject);
		}
		PageList.Clear ();
	}
}
