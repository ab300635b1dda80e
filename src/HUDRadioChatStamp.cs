/*
 * Acts as one stamp button in the radio-chat grid. Init attaches it under its tab's content,
 * keeping its local layout, and stores its id, sprite and callback. A tap reports the stored id
 * back through that callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class HUDRadioChatStamp : MonoBehaviour {
	[SerializeField]
	Sprite DefaultBack;
	[SerializeField]
	Sprite SelectBack;
	[SerializeField]
	UnityEngine.UI.Image Icon;
	[SerializeField]
	UnityEngine.UI.Image Back;
	private Action<int> TapSelfCollBack;
	private int StampId;
	private bool _isSelect;
	public bool IsSelect { get { return _isSelect; } set { _isSelect = value; } }
	bool isInitialized;

	IEnumerator Start () {
		isInitialized = false;
		isInitialized = true;
		yield break;

	}

	void Update ()
	{
		if ( !isInitialized ){ 
			return;
		}
	}

	public void Init ( Transform _parent, int _stampId, Sprite _stamp, Action<int> _tapCbk )
	{
		transform.SetParent(_parent,false);
		StampId = _stampId;
		Icon.sprite = _stamp;
		TapSelfCollBack = _tapCbk;
	}

	/// <summary>
	/// A tap before Init has set a callback is ignored.
	/// </summary>
	public	void OnTapSelf () {
		if ( TapSelfCollBack != null ) {
			TapSelfCollBack ( StampId );
		}
	}

}
