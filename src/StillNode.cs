/*
 * A layout node that shows a stamp beside a face image. AttachEmoFab must supply the prefab before
 * InitNode clones it, hidden, under this node; InitMove then places the clone beside the face and
 * starts a coroutine that reveals it after an optional wait and reports completion half a second
 * later. The node's height is the larger of the face and stamp heights, written into its
 * LayoutElement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StillNode : BaseNode
{
	/// <summary>
	/// Clone of the attached prefab made in InitNode; it stays hidden until PlayEmotionCR shows it.
	/// </summary>
	GameObject stampObj;
	GameObject emoFabObj;

	bool isEnd;

	//-----------------------------//
	public StillNode()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}

	public void AttachEmoFab(GameObject EmoFab)
	{
		emoFabObj = EmoFab;
	}

	public override void InitNode(ref DramaParam.ParamEnv param, SpeakParam speak, GameObject textObjectParent, List<GameObject> textObjectList)
	{
		// Passes this node's own object instead of textObjectParent as the parent for the base
		// setup.
		base.InitNode(ref param, speak, this.gameObject, textObjectList);
		//スタンプ
		stampObj = Instantiate(emoFabObj, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		stampObj.transform.SetParent(this.gameObject.transform, false);
		Transform trans = stampObj.transform;
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = new Vector3(1f, 1f, 1f);
		stampObj.SetActive(false);
		isEnd = false;
	}

	public override void InitMove(float wait = 0)
	{
		if (faceObj)
		{
			Image image = faceObj.transform.GetComponent<Image>();
			RectTransform fp = image.GetComponent<RectTransform>();
			RectTransform sp = stampObj.GetComponent<RectTransform>();

			Vector3 vect = fp.localPosition;
			// With dir false the stamp moves left of the face's centre, otherwise right; a
			// 256-wide face shifts it by 256/2 - 64 = 64 units.
			if (!parameter.dir)
			{
				vect.x -= fp.sizeDelta.x / 2 - 64;
			}
			else
			{
				vect.x += fp.sizeDelta.x / 2 - 64;
			}
			vect.y -= 2;
			sp.localPosition = vect;
		}

		// Cleared so CheckEndNode reports unfinished until the new reveal completes.
		isEnd = false;
		StartCoroutine(PlayEmotionCR(wait));
	}

	public override void SetNodeSize()
	{
		LayoutElement layout = this.transform.gameObject.GetComponent<LayoutElement>();
		layout.minHeight = GetNodeHeight();
	}

	public override bool CheckEndNode()
	{
		return isEnd;
	}

	public override float GetNodeHeight()
	{
		// Without a face object the height falls back to the LayoutElement's current minHeight, so
		// SetNodeSize then leaves it unchanged.
		if (faceObj)
		{
			Image image = faceObj.transform.GetComponent<Image>();
			RectTransform fp = image.GetComponent<RectTransform>();
			RectTransform sp = stampObj.GetComponent<RectTransform>();
			return Mathf.Max(fp.sizeDelta.y, sp.sizeDelta.y);
		}
		LayoutElement layout = GetComponent<LayoutElement>();
		return layout.minHeight;
	}

	//------------------------------

	private IEnumerator PlayEmotionCR(float wait)
	{
		if (wait > 0f)
		{
			yield return DramaSystem.DramaWaitForSeconds(wait);
		}
		stampObj.SetActive(true);
		// Holds half a second after showing the stamp before the node reports finished.
		yield return DramaSystem.DramaWaitForSeconds(.5f);
		isEnd = true;
		yield break;
	}


}
