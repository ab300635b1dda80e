/*
 * Lets other code switch the inspector-set Projector component on or off through SetActive; Start
 * and Update do no other work.
 */
using UnityEngine;
using System.Collections;

public class TapPointProjector : MonoBehaviour
{
	private Transform			__Trans;

	public Transform		Trans
	{
		get { if(__Trans==null) { __Trans = transform; } return __Trans; }
	}

	[SerializeField]
	private Projector	_Proj;
	public Projector	Proj
	{
		get { return _Proj; }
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
		Proj.enabled = _active;
	}
}
