/*
 * Lets other code show or hide a tap effect object through SetActive, which toggles the
 * inspector-set object; Start and Update do no other work.
 */
using UnityEngine;
using System.Collections;

public class InGameHUDTapEffect : MonoBehaviour
{
	private Transform			__Trans;

	public Transform		Trans
	{
		get { if(__Trans==null) { __Trans = transform; } return __Trans; }
	}

	[SerializeField]
	private GameObject	_TapEffectObj;
	public GameObject	TapEffectObj
	{
		get { return _TapEffectObj; }
	}

	private bool		isInitialized;

	private	IEnumerator Start()
	{
		isInitialized = false;


		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized) {
			return;
		}
	}

	public void SetActive(bool _active)
	{
		TapEffectObj.SetActive(_active);
	}
}
