/*
 * Holds a single scene instance in a private static field, set in Awake and cleared when that
 * instance is destroyed. Start and Update do no other work.
 */
using UnityEngine;
using System.Collections;

public class IngameDialogSystem : MonoBehaviour
{
	private static IngameDialogSystem _instance;

	private bool		isInitialized;

	void Awake()
	{
		if (_instance != null) {
			Debug.LogError("シングルトンのスクリプト「IngameDialogSystem」が複数存在するようです。");
		}
		_instance = this;
		isInitialized = false;
	}

	private IEnumerator Start()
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

	private void OnDestroy()
	{
		// Destroying the current instance also destroys its object and clears the static.
		if(_instance==this) {
			Destroy(_instance.gameObject);
			_instance = null;
		}
	}

}
