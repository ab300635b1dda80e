// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour. The lifecycle messages
// (Awake, OnEnable, Start, Update, ..., OnDestroy) are found by reflection and called as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
			internal set { go = value; }
		}

		public Transform transform
		{
			get { return go == null ? null : go.transform; }
		}

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set
			{
				if (go != null)
				{
					go.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return go.tag == tag;
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return go.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return go.GetComponents(type);
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return go.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			go.GetComponentsInChildren<T>(includeInactive, result);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return go.GetComponentsInChildren(type, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return go.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>()
		{
			return go.GetComponentsInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return go.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			go.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			go.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			go.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.BroadcastMessage(methodName, parameter, options);
		}

		/// <summary>
		/// Called when the component is added (not when cloned): a UI stand-in builds here the parts
		/// the editor's menu makes with it (a Slider's Background, a ScrollRect's Viewport/Content).
		/// </summary>
		internal virtual void MadeWithParts()
		{
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			// Unity refuses to destroy a Transform and logs an error; this stub instead destroys
			// its whole GameObject, unless that is already being destroyed.
			if (this is Transform)
			{
				if (go != null && !go.destroying)
				{
					// A Transform goes with its GameObject.
					go.DestroyNow();
				}
				destroyed = true;
				return;
			}
			if (this is Behaviour b)
			{
				b.Disable();
				if (this is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
				}
				if (b.awoken)
				{
					EngineLoop.Call(b, "OnDestroy");
				}
			}
			destroyed = true;
			go?.RemoveComponent(this);
			EngineLoop.Activity();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken;
		internal bool enableCalled;
		internal bool started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				if (go != null && go.activeInHierarchy && !destroyed)
				{
					if (value)
					{
						Awaken();
						Enable();
					}
					else
					{
						Disable();
					}
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && go != null && go.activeInHierarchy; }
		}

		internal void Awaken()
		{
			if (awoken)
			{
				return;
			}
			awoken = true;
			EngineLoop.Call(this, "Awake");
		}

		internal void Enable()
		{
			if (enableCalled || destroyed)
			{
				return;
			}
			enableCalled = true;
			EngineLoop.Call(this, "OnEnable");
		}

		internal void Disable()
		{
			if (!enableCalled)
			{
				return;
			}
			enableCalled = false;
			EngineLoop.Call(this, "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		// ---- Coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return new Coroutine(this, routine, false);
			}
			return new Coroutine(this, routine, true);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = EngineLoop.Invoke(this, methodName, value);
			return result is IEnumerator e ? StartCoroutine(e) : null;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in EngineLoop.coroutines.Where(c => c.owner == this && c.routine == routine).ToList())
			{
				c.Stop();
			}
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in EngineLoop.coroutines.Where(c => c.owner == this && c.methodName == methodName).ToList())
			{
				c.Stop();
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineLoop.coroutines.Where(c => c.owner == this).ToList())
			{
				c.Stop();
			}
		}

		// ---- Invoke ----

		public void Invoke(string methodName, float time)
		{
			EngineLoop.invokes.Add(new EngineLoop.InvokeEntry { owner = this, method = methodName, due = Time.time + time, repeat = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.invokes.Add(new EngineLoop.InvokeEntry { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			EngineLoop.invokes.RemoveAll(i => i.owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.invokes.Any(i => i.owner == this);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.invokes.Any(i => i.owner == this && i.method == methodName);
		}
	}
}
