/*
 * A generic base that gives each MonoBehaviour subclass T a single static instance. Awake
 * registers the first component, and later duplicates remove themselves. When nothing is
 * registered, Instance searches objects tagged GameController for a T component and caches the
 * first one found.
 */
using UnityEngine;

public abstract class SingletonMonoBehaviourFast<T> : MonoBehaviour where T : SingletonMonoBehaviourFast<T>
{
	// Gameオブジェクトにアタッチされているインスタンス
	protected static T instance;
	protected SingletonMonoBehaviourFast() { }
	static protected readonly string[] findTags = new string[] { "GameController" };


	/// <summary>
	/// Start前にアクセスされた際は存在チェックまでしか出来ないので注意。
	/// </summary>
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				var type = typeof(T);
				var findObj = findTags;
				foreach (var objTag in findObj)
				{
					var objs = FindObjectsContainTag(objTag);
					for (int i = 0; i < objs.Length; ++i)
					{
						// The first tagged object that carries a T becomes the cached instance. If
						// none carries one, instance stays null.
						instance = objs[i].GetComponent(type) as T;
						if (instance != null) return instance;
					}
				}
			}
			return instance;
		}
	}

	// Lifecycle Event
	protected virtual void Awake()
	{
		CheckInstance();
	}

	protected virtual void OnDestroy()
	{
		if (instance != null && instance == this as T)
		{
			instance = null;
			if (gameObject != null)
			{
				Destroy(gameObject);
			}
		}
	}

	// methods
	protected bool CheckInstance()
	{
		if (instance == null)
		{
			instance = this as T;
			return true;
		}
		else if (Instance == this)
		{
			return true;
		}
		// This removes only the duplicate component; its GameObject is kept.
		Destroy(this);
		return false;
	}



	static GameObject[] FindObjectsContainTag(string tag)
	{
		GameObject[] curObjs = GameObject.FindGameObjectsWithTag(tag);
		return curObjs;
	}



}
