/*
 * Drives a page indicator for a CenterScroll. Start builds five dot images, and the BasePage
 * highlight is moved onto the dot for the current page. SetCenterScroll registers ScrollEnd and a
 * move callback with the scroll. Those callbacks and the two arrow buttons keep the highlight and
 * the visibility of the arrows in step with the centered index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartyScrollManager : MonoBehaviour
{
	[SerializeField] GameObject BasePage = null;
	[SerializeField] List<Image> ScrollPosImegeList = new List<Image>();
	[SerializeField] Button LeftButton = null;
	[SerializeField] Button RightButton = null;

	[SerializeField] GameObject BlankPage = null;
	[SerializeField] GameObject PageParent = null;

	CenterScroll CenterScroll;
	bool isInitialized;

	public CenterScroll SetCenterScroll
	{
		set
		{
			CenterScroll = value;
			CenterScroll.AddScrollEndList = ScrollEnd;

			// If either button is unassigned, the setter returns here, before SetScrollMove is
			// registered.
			if(LeftButton == null || RightButton == null) return;

			LeftButton.gameObject.SetActive(CenterScroll.GetCenterNumber > 0);
			RightButton.gameObject.SetActive(CenterScroll.GetCenterNumber < CenterScroll.GetCount-1);

			CenterScroll.SetScrollMove = (int index) => { 
				// The left arrow is hidden on the first page and the right arrow on the last; for
				// example, with 5 pages, index 4 hides only the right arrow.
				LeftButton.gameObject.SetActive( index > 0 );
				RightButton.gameObject.SetActive( index < CenterScroll.GetCount-1 );
			};
		}
	}

	public int SetPageNumber
	{
		set
		{
			int num = value;
			num = num < 0 ? 0 : num;
			// The value is clamped to 0..5, so -2 becomes 0 and 9 becomes 5. ChangeScrollPos then
			// ignores any index that is not below the dot count.
			num = num > 5	? 5 : num;

			ChangeScrollPos( num );
		}
	}

	IEnumerator Start () {
		isInitialized = false;

		// Any old dots are destroyed and five new ones are built before the highlight is hidden.
		CreatePage( 5 );

		BasePage.SetActive(false);

		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if(!isInitialized) return;
	}

	void CreatePage(int _max)
	{
		foreach(Image img in ScrollPosImegeList)
		{
			Destroy(img.gameObject);
		}
		ScrollPosImegeList.Clear();

		// The dots start at x = (5-1) * -30 = -120 and step by 65, which gives -120, -55, 10, 75
		// and 140.
		Vector3 setPos = new Vector3 ((_max-1) * -30.0f,0,0);

		for(int i = 0 ; i < _max ; i++)
		{
			GameObject InstansiateObject = FFO.Instantiate(BlankPage);

			InstansiateObject.SetActive(true);
			InstansiateObject.transform.SetParent(PageParent.transform);
			InstansiateObject.transform.localPosition = setPos;
			InstansiateObject.transform.localScale = Vector3.one;
			InstansiateObject.transform.localRotation = Quaternion.identity;
			InstansiateObject.name = i.ToString();

			Image img = InstansiateObject.GetComponent<Image>();
			ScrollPosImegeList.Add(img);

			setPos.x += 65.0f;
		}
	}

	public void OnLeftScrollButton()
	{
		CenterScroll.LeftScroll();
		// The indicator is synced right away from the scroll's new center, without waiting for
		// ScrollEnd.
		ChangeScrollPos( CenterScroll.GetCenterNumber );
	}

	public void OnRightScrollButton()
	{
		CenterScroll.RightScroll();
		ChangeScrollPos( CenterScroll.GetCenterNumber );
	}

	void ScrollEnd(int index)
	{
		ChangeScrollPos(index);
	}

	void ChangeScrollPos(int index)
	{
		if(ScrollPosImegeList.Count <= index) return;

		BasePage.SetActive(true);

		if(ScrollPosImegeList[index] != null)
		{
			BasePage.GetComponent<RectTransform>().anchoredPosition = ScrollPosImegeList[index].rectTransform.anchoredPosition;
			// Moving the highlight to the last sibling draws it on top of the dots.
			BasePage.transform.SetAsLastSibling();
		}
	}
}
