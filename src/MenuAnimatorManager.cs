/*
 * Keeps one scene-wide instance that owns a gacha Animator built from a prefab, and switches the
 * menu's back, header and footer objects against it. ShowGachaAnimator hides those three when the
 * animator is shown and shows them when it is hidden. It does nothing until Awake has set the
 * instance.
 */
using System.Collections;
using UnityEngine;

public class MenuAnimatorManager : MonoBehaviour
{
	// singleton.
	static MenuAnimatorManager _instance = null;

	[SerializeField] GameObject BackObj = null;
	[SerializeField] GameObject HeaderObj = null;
	[SerializeField] GameObject FooterObj = null;

	[SerializeField] GameObject BaseGachaAnimator = null;

	Animator _GachaAnimator;
	bool isInitialized;

	public bool ShowMenu
	{
		set
		{
			if(BackObj != null) BackObj.SetActive(value);
			if(HeaderObj != null) HeaderObj.SetActive(value);
			if(FooterObj != null) FooterObj.SetActive(value);
		}
	}

	/// <summary>
	/// There is no null check on the instance here, and the value stays null until Start has
	/// created the animator.
	/// </summary>
	public static Animator GachaAnimator { get{ return _instance._GachaAnimator; }}

	public static bool ShowGachaAnimator
	{
		set
		{
			if(_instance == null) return;

			_instance.ShowMenu = !value;
			if(_instance._GachaAnimator != null && _instance._GachaAnimator.gameObject != null) _instance._GachaAnimator.gameObject.SetActive( value );
		}
	}

	//――――――――――――――――――――――――
	
	// MonoBehaviourイベント
	void Awake()
	{
		// A second instance only logs an error, and it still takes over the static reference.
		if(_instance != null) Debug.LogError("シングルトンのスクリプト「MenuAnimatorManager」が複数存在するようです。");
		_instance = this;
		isInitialized = false;
	}

	IEnumerator Start()
	{
		isInitialized = false;

		// 演出用オブジェクト生成.
		{
			// The clone is parented under this object and starts inactive, so it stays hidden
			// until ShowGachaAnimator is set to true.
			GameObject obj = FFO.Instantiate( BaseGachaAnimator );
			_GachaAnimator = obj.GetComponent<Animator>();
			_GachaAnimator.transform.SetParent(transform);
			_GachaAnimator.gameObject.SetActive(false);
		}

		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if(!isInitialized) return;
	}

	void OnDestroy()
	{
		if(_instance == this)
		{
			// Only the current instance destroys its object and clears the static reference; an
			// older one leaves a newer instance alone.
			Destroy(_instance.gameObject);
			_instance = null;
		}
	}
}
