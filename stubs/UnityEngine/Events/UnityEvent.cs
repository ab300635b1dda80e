// Stand-in for the Unity engine's events (UnityEngine.Events): UnityEvent keeps the listeners that
// scripts add at run time and calls them on Invoke. Runtime listeners are not serialized, so a clone
// made by Instantiate starts with none, as in Unity; the persistent calls a scene or prefab file
// sets (an object and a method name, sent as a message with the event's argument) are.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[Serializable]
		public class PersistentCall
		{
			public GameObject m_Target;
			public string m_MethodName;
		}

		[SerializeField] List<PersistentCall> m_PersistentCalls;

		public abstract void RemoveAllListeners();

		protected void InvokePersistent(object arg = null)
		{
			if (m_PersistentCalls == null)
			{
				return;
			}
			foreach (PersistentCall call in m_PersistentCalls)
			{
				if (call.m_Target != null)
				{
					call.m_Target.SendMessage(call.m_MethodName, arg);
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> calls;

		List<UnityAction> Calls
		{
			get { return calls ?? (calls = new List<UnityAction>()); }
		}

		public void AddListener(UnityAction call)
		{
			Calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			Calls.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			Calls.Clear();
		}

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in Calls.ToArray())
			{
				call();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> calls;

		List<UnityAction<T0>> Calls
		{
			get { return calls ?? (calls = new List<UnityAction<T0>>()); }
		}

		public void AddListener(UnityAction<T0> call)
		{
			Calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			Calls.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			Calls.Clear();
		}

		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (UnityAction<T0> call in Calls.ToArray())
			{
				call(arg0);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0, T1>> calls;

		List<UnityAction<T0, T1>> Calls
		{
			get { return calls ?? (calls = new List<UnityAction<T0, T1>>()); }
		}

		public void AddListener(UnityAction<T0, T1> call)
		{
			Calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0, T1> call)
		{
			Calls.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			Calls.Clear();
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> call in Calls.ToArray())
			{
				call(arg0, arg1);
			}
		}
	}
}
