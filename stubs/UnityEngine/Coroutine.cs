// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
// A coroutine runs its first step when started, then one step each time what it waits on is done,
// in the order of Unity's player loop (see EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		int yieldFrame;
		float resumeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, bool run)
		{
			this.owner = owner;
			this.routine = routine;
			if (!run)
			{
				done = true;
				return;
			}
			stack.Push(routine);
			EngineLoop.coroutines.Add(this);
			EngineLoop.Activity();
			Step();
		}

		internal void Stop()
		{
			if (!done)
			{
				done = true;
				EngineLoop.coroutines.Remove(this);
				EngineLoop.Activity();
			}
		}

		/// <summary>Whether what this coroutine waits on lets it go on in the given phase.</summary>
		internal bool Ready(EngineLoop.Phase phase)
		{
			if (done)
			{
				return false;
			}
			object w = waitingOn;
			if (w is WaitForEndOfFrame)
			{
				return phase == EngineLoop.Phase.EndOfFrame;
			}
			if (w is WaitForFixedUpdate)
			{
				return phase == EngineLoop.Phase.Fixed;
			}
			if (phase != EngineLoop.Phase.Update)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.time >= resumeTime;
			}
			if (w is Coroutine c)
			{
				return c.done;
			}
			if (w is AsyncOperation op)
			{
				return op.isDone;
			}
			return Time.frameCount > yieldFrame;
		}

		internal void Step()
		{
			waitingOn = null;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is YieldInstruction))
				{
					stack.Push(nested);
					continue;
				}
				waitingOn = current;
				yieldFrame = Time.frameCount;
				if (current is WaitForSeconds ws)
				{
					resumeTime = Time.time + ws.seconds;
				}
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime { get; set; }
		float until = -1f;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public override bool keepWaiting
		{
			get
			{
				if (until < 0f)
				{
					until = Time.unscaledTime + waitTime;
				}
				if (Time.unscaledTime < until)
				{
					return true;
				}
				until = -1f;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return predicate(); }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		/// <summary>
		/// Stored but never read by the loop here, so a scene load completes whatever this holds;
		/// in Unity, false keeps loading at progress 0.9 with isDone false until it is set back to
		/// true.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		/// <summary>
		/// Raised only inside Complete, so a handler added after completion is never called here;
		/// Unity calls such a handler at once.
		/// </summary>
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			isDone = true;
			progress = 1f;
			completed?.Invoke(this);
		}
	}
}
