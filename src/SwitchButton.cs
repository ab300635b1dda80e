/*
 * Draws an on/off switch. onTap flips the state, swaps the sprite and sends the new state through
 * SwitchOn. SetButtonStatus sets the state and sprite without sending anything.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SwitchButton : MonoBehaviour
{
	[SerializeField]
	Sprite SwitchButtonOn;
	[SerializeField]
	Sprite SwitchButtonOff;

	/// <summary>
	/// Starts on, so a tap before any SetButtonStatus call sends false.
	/// </summary>
	bool IsOnSwitch = true;

	[SerializeField]
	Image SwitchImage;

	[SerializeField]
	public ClickedSwitchOn SwitchOn;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void onTap()
	{
		IsOnSwitch = !IsOnSwitch;

		if (IsOnSwitch)
		{
			SwitchImage.sprite = SwitchButtonOn;
		}
		else
		{
			SwitchImage.sprite = SwitchButtonOff;
		}

		if(SwitchOn != null)
		{
			SwitchOn.Invoke(IsOnSwitch);
		}
	}

	public void SetButtonStatus(bool _IsSwitchOn)
	{
		IsOnSwitch = _IsSwitchOn;

		if (IsOnSwitch)
		{
			SwitchImage.sprite = SwitchButtonOn;
		}
		else
		{
			SwitchImage.sprite = SwitchButtonOff;
		}
	}
}

[System.Serializable]
public class ClickedSwitchOn : UnityEngine.Events.UnityEvent<bool> { }
