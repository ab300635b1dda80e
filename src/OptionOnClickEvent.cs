/*
 * Raises configured events when the pointer is pressed, not when it is released: the bool event
 * with true and the int event with 0, each only when assigned.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class OptionOnClickEvent : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	[SerializeField]
	private OnClickBool Click_bool;
	[SerializeField]
	private OnClickInt Click_int;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (Click_bool != null)
		{
			Click_bool.Invoke(true);
		}
		if (Click_int != null)
		{
			Click_int.Invoke(0);
		}
	}
}

/// <summary>
/// These concrete subclasses let Unity serialize the generic UnityEvents so they can be wired up in
/// the Inspector.
/// </summary>
[System.Serializable]
public class OnClickBool : UnityEvent<bool>
{
}

[System.Serializable]
public class OnClickInt : UnityEvent<int>
{
}
