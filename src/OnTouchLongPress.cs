/*
 * Turns pointer down, hold and release on a UI object into long-press events. OnPointerDown starts
 * a timer that Update advances with unscaled time; once it passes TOUCH_TIME the long-press event
 * fires once and the repeat event fires each frame from then on, until the pointer goes up or
 * leaves, which resets the state and raises the release event. While an outgame tutorial view
 * exists, long-press, repeat and release events are held back unless IsTutorialEnable is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.Events;
using NORVIRIX;

public class OnTouchLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	[SerializeField]
	float TOUCH_TIME = 0.5f;		//何秒で反応するか

	[SerializeField]
	UnityEvent _OnTapLongPressStart = new UnityEvent();

	[SerializeField]
	UnityEvent _OnTapLongPress = new UnityEvent();
	[SerializeField]
	UnityEvent _OnTapLongPressRepeat = new UnityEvent();

	[SerializeField]
	UnityEvent _OnTapLongRelese = new UnityEvent();


	public UnityEvent OnTapLongPressStart { get{ return _OnTapLongPressStart;} }
	public UnityEvent OnTapLongPress { get{ return _OnTapLongPress;} }
	public UnityEvent OnTapLongPressRepeaet { get{ return _OnTapLongPressRepeat;} }
	public UnityEvent OnTapLongRelese { get{ return _OnTapLongRelese;} }


	public float SetCallBackTime
	{
		get
		{
			return TOUCH_TIME;
		}
		set
		{
			TOUCH_TIME = value;
		}
	}

	public bool IsTutorialEnable { get; set; }


	private bool isStart = false;

	private bool isTouch = false;

	private bool isRepeat = false;

	private float timeCnt = 0f;


	private bool isInitialized;

	private IEnumerator Start()
	{
		isInitialized = false;

	       
		isInitialized = true;

		yield break;

	}

	private void Update()
	{
		if (isInitialized == false)
			return;

		if (isStart == true)
		{
			timeCnt += Time.unscaledDeltaTime;
			if(timeCnt > TOUCH_TIME && isTouch == false)
			{
				isRepeat = true;

				// CommonButton.IsCallBack is static; while it is set this returns before isTouch
				// is set, so the long press is tried again next frame, and the coroutine started
				// below keeps it set for three frames.
				if ( CommonButton.IsCallBack == true )
				{
					return;
				}

				CoroutineManager.StartCR( SelectButtonRelease() );

				var loView = OutgameTutorialManager.GetView();
				// Returning here leaves isTouch false, so this check runs again next frame for as
				// long as the tutorial blocks it.
				if(loView != null && IsTutorialEnable == false)
				{
					return;
				}

				OnTapLongPress.Invoke();
				isTouch = true;
			}

			// isRepeat was set above, so the repeat event also fires in the frame the long press
			// first fires.
			if (timeCnt > TOUCH_TIME && isRepeat == true)
			{
				var loView = OutgameTutorialManager.GetView();
				if(loView != null && IsTutorialEnable == false)
				{
					return;
				}

				OnTapLongPressRepeaet.Invoke();
			}
		}
	}



	IEnumerator SelectButtonRelease()
	{
		CommonButton.IsCallBack = true;

		yield return null;
		yield return null;
		yield return null;

		CommonButton.IsCallBack = false;
	}



	/// <summary>
	/// ボタンがタッチされた
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerDown(PointerEventData eventData)
	{
		isTouch = false;
		isStart = true;

		OnTapLongPressStart.Invoke();
		PopUpBase.PushPos = eventData.position;
	}


	/// <summary>
	/// ボタンからカーソルが外れてしまった			ボタンタッチ中にスライドし範囲から出てしまった
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerExit(PointerEventData eventData)
	{
		// Exit and up share the same reset; the isStart check keeps the second of them from
		// raising release twice.
		if (isStart == true)
		{
			isTouch = false;
			isStart = false;
			isRepeat = false;
			timeCnt = 0f;

			var loView = OutgameTutorialManager.GetView();
			if(loView != null && IsTutorialEnable == false)
			{
				return;
			}

			OnTapLongRelese.Invoke();
		}
	}

	/// <summary>
	/// ボタンから指が離された
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerUp(PointerEventData eventData)
	{
		if (isStart == true)
		{
			isTouch = false;
			isStart = false;
			isRepeat = false;
			timeCnt = 0f;

			var loView = OutgameTutorialManager.GetView();
			if(loView != null && IsTutorialEnable == false)
			{
				return;
			}

			OnTapLongRelese.Invoke();
		}
	}
}
