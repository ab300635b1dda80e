/*
 * Draws a two-choice toggle from two images. A tap puts the on sprite on the tapped side and the
 * off sprite on the other. It then sends CheckLeftOn true for left and false for right.
 * SetButtonStatus only swaps the sprites and sends nothing, so it can show a stored value without
 * running any handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RadioButton : MonoBehaviour {

	[SerializeField]
	Sprite RadioButtonOn;
	[SerializeField]
	Sprite RadioButtonOff;

	[SerializeField]
	Image CheckLeftImage;
	[SerializeField]
	Image CheckRightImage;

	[SerializeField]
	ClickedCheckLeft CheckLeftOn;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void onTapLeft()
	{
		CheckLeftImage.sprite = RadioButtonOn;
		CheckRightImage.sprite = RadioButtonOff;

		if (CheckLeftOn != null)
		{
			CheckLeftOn.Invoke(true);
		}
	}

	public void onTapRight()
	{
		CheckLeftImage.sprite = RadioButtonOff;
		CheckRightImage.sprite = RadioButtonOn;

		if (CheckLeftOn != null)
		{
			CheckLeftOn.Invoke(false);
		}
	}

	public void SetButtonStatus(bool isLeft)
	{
		if(isLeft)
		{
			CheckLeftImage.sprite = RadioButtonOn;
			CheckRightImage.sprite = RadioButtonOff;
		}
		else
		{
			CheckLeftImage.sprite = RadioButtonOff;
			CheckRightImage.sprite = RadioButtonOn;
		}
	}

}

[System.Serializable]
public class ClickedCheckLeft : UnityEngine.Events.UnityEvent<bool> { }
