/*
 * Adds up the values passed to AddTriggerValue, and once the total reaches TriggerValue it starts
 * each event's coroutine, then destroys the object if OneShot is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 中継地点に置く：Executeをやり続け、個数になったらtriggerする
/// </summary>
public class RelayTrigger : MonoBehaviour
{
	private GameObject __GObj;

	[SerializeField]
	private List<MapEvent> Events;

	private GameObject GObj
	{
		get
		{
			if(__GObj == null)
			{
				__GObj = gameObject;
			}
			return __GObj;
		}
	}

	private float CurrentValue = 0;
	[SerializeField]
	private float TriggerValue = 1.0f;
	[SerializeField]
	private bool OneShot = true;

	public void AddTriggerValue(float _value)
	{
		CurrentValue += _value;

		if(TriggerValue <= CurrentValue)
		{
			ExecuteTrigger();
			// Only one threshold is subtracted per call: a total of 2.5 with a threshold of 1
			// fires once and keeps 1.5.
			CurrentValue -= TriggerValue;
		}
	}

	void ExecuteTrigger()
	{
		foreach(var item in Events)
		{
			NORVIRIX.CoroutineManager.StartCR(item.GetAction());
		}

		if(OneShot)
		{
			Destroy(GObj);
		}
	}
}
