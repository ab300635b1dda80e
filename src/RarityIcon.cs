/*
 * Draws a row of identical rarity star images, one per rarity point, under IconParent. Each call
 * destroys the previous stars and rebuilds them. SetIcon lays out the centred row itself and sends
 * left and right layouts to SetIcon2. Star size comes from this object's RectTransform height,
 * which SetIconHeightSize changes, and that height is also the default spacing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RarityIcon : MonoBehaviour {

	[SerializeField]
	Sprite RarityIconImage;
	[SerializeField]
	GameObject	IconParent;

	public enum RariytPositioning{
		Left,
		Center,
		Right
	}

	#region Unity lifecycle

	bool isInitialized;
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

	/// <summary>
	/// Changes only the height and keeps the width; stars read it when they are built, so it takes
	/// effect on the next SetIcon.
	/// </summary>
	public void SetIconHeightSize(float _heightSize)
	{
		var rectTransform = base.GetComponent<RectTransform> ();
		Vector2 IconSize = rectTransform.sizeDelta;
		IconSize.Set (rectTransform.sizeDelta.x, _heightSize);
		rectTransform.sizeDelta = IconSize;
	}

	/// <summary>
	/// Left-middle point used as the star anchors; SetIcon2 also uses it as the star pivot.
	/// </summary>
	static readonly Vector2 ANCHOR_POS = new Vector2(0.0f,0.5f);

	public void SetIcon2( int _rarityStr, RariytPositioning _positioning, float _space = 0.0f ){

		var iconCount = _rarityStr;

		// Destroy is deferred to the end of the frame, so the old stars stay until then alongside
		// the new ones.
		foreach (Transform transform in IconParent.transform) {
			Destroy (transform.gameObject);
		}

		RectTransform parentRect = this.IconParent.GetComponent<RectTransform> ();

		// Left and Right anchor the parent along the left or right edge and Center along the
		// middle line; the pivot sets which side stays fixed when its width changes.
		switch (_positioning) {
		case RariytPositioning.Left:
			parentRect.pivot = new Vector2 (0.0f, 0.5f);
			parentRect.anchorMax = Vector2.up;
			parentRect.anchorMin = Vector2.zero;
			break;
		case RariytPositioning.Center:
			parentRect.pivot = new Vector2 (0.5f, 0.5f);
			parentRect.anchorMax = new Vector2 (0.5f,1.0f);
			parentRect.anchorMin = new Vector2 (0.5f,0.0f);
			break;
		case RariytPositioning.Right:
			parentRect.pivot = new Vector2 (1.0f, 0.5f);
			parentRect.anchorMax = Vector2.one;
			parentRect.anchorMin = Vector2.right;
			break;
		}

		float space = 0;

		if (_space == 0.0f) {
			space = base.GetComponent<RectTransform> ().sizeDelta.y;
		} else {
			space = _space;
		}
		Vector2 sizeDelta = parentRect.sizeDelta;
		// Here the row is exactly as wide as its stars: 3 stars at spacing 20 give width 60 and
		// star left edges at 0, 20 and 40, because each star's pivot is its left edge.
		sizeDelta.Set ( space * iconCount, parentRect.sizeDelta.y );
		parentRect.sizeDelta = sizeDelta;

		for (int i = 0; i < iconCount; i = i + 1) {
			GameObject GetObject = new GameObject ();
			if (IconParent != null) {
				GetObject.transform.SetParent (IconParent.transform, false);
			} else {
				GetObject.transform.SetParent (this.transform, false);
			}
			var image = GetObject.AddComponent<Image> ();
			image.sprite = RarityIconImage;
			image.rectTransform.pivot = ANCHOR_POS;
			image.rectTransform.anchorMin = ANCHOR_POS;
			image.rectTransform.anchorMax = ANCHOR_POS;
			image.rectTransform.sizeDelta = new Vector2 (
				this.GetComponent<RectTransform>().sizeDelta.y,
				this.GetComponent<RectTransform> ().sizeDelta.y);
			// Each new star moves first among its siblings, so lower-index stars are drawn over
			// higher-index ones where they overlap.
			image.rectTransform.SetAsFirstSibling ();
			image.rectTransform.anchoredPosition = new Vector2 (space * i, 0.0f);
		}
	}

	public void SetIcon( int _rarityStr, RariytPositioning _positioning, float _space = 0.0f ){

		if(_positioning != RariytPositioning.Center ){
			SetIcon2( _rarityStr, _positioning, _space );
			return;
		}

		foreach (Transform transform in IconParent.transform) {
			Destroy (transform.gameObject);
		}

		RectTransform parentRect = this.IconParent.GetComponent<RectTransform> ();

		switch (_positioning) {
		case RariytPositioning.Left:
			parentRect.pivot = new Vector2 (0.0f, 0.5f);
			break;
		case RariytPositioning.Center:
			parentRect.pivot = new Vector2 (0.5f, 0.5f);
			break;
		case RariytPositioning.Right:
			parentRect.pivot = new Vector2 (1.0f, 0.5f);
			break;
		}
		parentRect.anchorMax = new Vector2 (0.5f,1.0f);
		parentRect.anchorMin = new Vector2 (0.5f,0.0f);

		var iconSize = this.GetComponent<RectTransform>().sizeDelta.y;
		float space = 0;

		if (_space == 0.0f) {
			space = iconSize;
		} else {
			space = _space;
		}
		Vector2 sizeDelta = parentRect.sizeDelta;
		// The width spans from the first star's centre to the last, since star pivots stay at the
		// default centre: 3 stars at spacing 28 give width 56 with centres at 0, 28 and 56, so the
		// row is centred. Rarity 0 gives a negative width and no stars.
		sizeDelta.x = space * (_rarityStr - 1);
		parentRect.sizeDelta = sizeDelta;

		for (int i = 0; i < _rarityStr; i = i + 1) {
			GameObject GetObject = new GameObject ();
			if (IconParent != null) {
				GetObject.transform.SetParent (IconParent.transform,false);
			} else {
				GetObject.transform.SetParent (this.transform,false);
			}
			var image = GetObject.AddComponent<Image>();
			image.sprite = RarityIconImage;
			image.rectTransform.anchorMin = ANCHOR_POS;
			image.rectTransform.anchorMax = ANCHOR_POS;
			image.rectTransform.sizeDelta = new Vector2 (iconSize,iconSize);
			image.rectTransform.SetAsFirstSibling ();
			image.rectTransform.anchoredPosition = new Vector2 ( space * i, 0.0f );
		}
	}
	#endregion
}
