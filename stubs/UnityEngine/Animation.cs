// Stand-in for the Unity engine's animation (UnityEngine.Animator, AnimatorStateInfo,
// StateMachineBehaviour, AnimationCurve, Keyframe). Nothing is animated: an Animator is a store of
// parameters whose current state is the one that Play last named, and a state finishes at once
// (normalizedTime is 1), so code that waits for an animation goes on. An Animator whose controller
// lists its states (RuntimeAnimatorController.states, read from the controller's data file) runs them:
// a bool or trigger parameter named after a state enters it (the parameter is used up), so do the
// parameter conditions a state lists (its "when", all holding; a trigger among them, as the controller's
// triggers name it, is used up by entering), Play enters one too, a state ends after its length (scaled by speed; 0 loops) and goes on to its next state or
// the first one (one whose next is itself stays, as a clip with no way out holds its end), its normalizedTime
// counts its length, and the controller's StateMachineBehaviours hear each state begin and end. A state named
// again in the list is another way into it (its own conditions); one that names the states it comes "from" is
// entered only from them, once one with a length has run it. Entering a state shows the objects below the animator
// that it "shows" and hides those that only other states show, and sends its "events" ("Method" or
// "Method argument", as a clip's animation events) to the scripts of the animator's object. Disabled, an
// Animator goes back to its default state and parameters.
// AnimationCurve evaluates real Hermite curves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int fullHash;
		internal int shortHash;
		internal float time;

		public int fullPathHash
		{
			get { return fullHash; }
		}

		public int shortNameHash
		{
			get { return shortHash; }
		}

		public float normalizedTime
		{
			get { return time; }
		}

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == fullHash || h == shortHash;
		}
	}

	public class Animator : Behaviour
	{
		const string BaseLayer = "Base Layer";

		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		AnimatorStateInfo current = new AnimatorStateInfo { time = 1f };

		public float speed = 1f;
		public Avatar avatar;
		public RuntimeAnimatorController runtimeAnimatorController;

		// the controller's states as they run
		RuntimeAnimatorController.State state;
		RuntimeAnimatorController.State requested;
		float stateTime;
		RuntimeAnimatorController behavioursOf;
		readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

		/// <summary>Unity's hash of a state or parameter name (CRC-32 of its UTF-8 bytes).</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return (int)~crc;
		}

		// ---- Parameters ----

		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { object v; return parameters.TryGetValue(id, out v) && v is bool b && b; }
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { object v; return parameters.TryGetValue(id, out v) && v is int i ? i : 0; }
		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
		public void SetTrigger(int id) { parameters[id] = true; }

		// ---- Layers ----

		public int GetLayerIndex(string layerName)
		{
			return layerName == BaseLayer ? 0 : -1;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			layerWeights[layerIndex] = weight;
		}

		// ---- States ----

		public void Play(string stateName)
		{
			Play(stateName, -1, 0f);
		}

		/// <summary>Names a state ("Idle" or "Base Layer.Idle"); it has finished at once.</summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			string shortName = stateName.Substring(stateName.LastIndexOf('.') + 1);
			RuntimeAnimatorController.State known = FindState(shortName);
			if (known != null)
			{
				requested = known;
				return;
			}
			string fullPath = stateName.Contains(".") ? stateName : BaseLayer + "." + stateName;
			current = new AnimatorStateInfo { fullHash = StringToHash(fullPath), shortHash = StringToHash(shortName), time = 1f };
		}

		public void Play(int stateNameHash)
		{
			current = new AnimatorStateInfo { fullHash = stateNameHash, shortHash = stateNameHash, time = 1f };
		}

		public void PlayInFixedTime(string stateName)
		{
			Play(stateName, -1, 0f);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return current;
		}

		/// <summary>Back to the default state with the parameters at their defaults.</summary>
		public void Rebind()
		{
			parameters.Clear();
			current = new AnimatorStateInfo { time = 1f };
			state = null;
			requested = null;
		}

		/// <summary>As Unity does when the object is disabled: the default state again, the parameters at their defaults.</summary>
		void OnDisable()
		{
			Rebind();
		}

		// ---- The controller's states ----

		RuntimeAnimatorController.State FindState(string name)
		{
			if (runtimeAnimatorController == null || runtimeAnimatorController.states == null)
			{
				return null;
			}
			return runtimeAnimatorController.states.Find(s => s.name == name);
		}

		void Update()
		{
			if (runtimeAnimatorController == null || runtimeAnimatorController.states == null || runtimeAnimatorController.states.Count == 0)
			{
				return;
			}
			if (state == null)
			{
				// The default state, which a set condition leaves in the same update.
				Enter(requested ?? runtimeAnimatorController.states[0]);
				requested = null;
			}
			RuntimeAnimatorController.State next = requested;
			requested = null;
			if (next == null)
			{
				next = runtimeAnimatorController.states.Find(s => s.name != state.name && (GetBool(s.name) || Holds(s.when))
					&& (s.from == null || s.from.Count == 0 || s.from.Contains(state.name) && (state.length <= 0f || stateTime >= state.length)));
				if (next != null && Holds(next.when) && runtimeAnimatorController.triggers != null)
				{
					// A transition uses up the triggers of its conditions.
					next.when.FindAll(runtimeAnimatorController.triggers.Contains).ForEach(t => parameters.Remove(StringToHash(t)));
				}
			}
			if (next == null)
			{
				stateTime += Time.deltaTime * speed;
				if (state.length > 0f)
				{
					current.time = stateTime / state.length;
				}
				if (state.length <= 0f || stateTime < state.length || state.next == state.name)
				{
					return;
				}
				next = FindState(state.next) ?? runtimeAnimatorController.states[0];
			}
			parameters.Remove(StringToHash(next.name));
			Exit();
			Enter(FindState(next.name));
		}

		/// <summary>A state's conditions: "p" a bool that is set, "!p" one that isn't, "p=3" an int of that value.</summary>
		bool Holds(List<string> conditions)
		{
			if (conditions == null || conditions.Count == 0)
			{
				return false;
			}
			foreach (string c in conditions)
			{
				int eq = c.IndexOf('=');
				bool holds = eq > 0 ? GetInteger(c.Substring(0, eq)).ToString() == c.Substring(eq + 1)
					: c.StartsWith("!") ? !GetBool(c.Substring(1)) : GetBool(c);
				if (!holds)
				{
					return false;
				}
			}
			return true;
		}

		void Enter(RuntimeAnimatorController.State s)
		{
			state = s;
			stateTime = 0f;
			current = new AnimatorStateInfo { fullHash = StringToHash(BaseLayer + "." + s.name), shortHash = StringToHash(s.name), time = 0f };
			foreach (string path in runtimeAnimatorController.states.Where(o => o.shows != null).SelectMany(o => o.shows).Distinct())
			{
				Transform shown = transform.Find(path);
				if (shown != null)
				{
					shown.gameObject.SetActive(s.shows != null && s.shows.Contains(path));
				}
			}
			foreach (string e in s.events ?? new List<string>())
			{
				SendEvent(e.Split(' '));
			}
			foreach (StateMachineBehaviour b in Behaviours())
			{
				b.OnStateEnter(this, current, 0);
			}
		}

		/// <summary>An animation event: the method, with its argument read as the receiver's parameter type.</summary>
		void SendEvent(string[] e)
		{
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Array.Find(mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), mi => mi.Name == e[0] && mi.GetParameters().Length == 1);
				Type p = e.Length < 2 || m == null ? null : m.GetParameters()[0].ParameterType;
				EngineLoop.CallMessage(mb, e[0], p == null ? null : p.IsEnum ? Enum.Parse(p, e[1]) : Convert.ChangeType(e[1], p, CultureInfo.InvariantCulture));
			}
		}

		void Exit()
		{
			current.time = 1f;
			foreach (StateMachineBehaviour b in Behaviours())
			{
				b.OnStateExit(this, current, 0);
			}
		}

		List<StateMachineBehaviour> Behaviours()
		{
			if (behavioursOf != runtimeAnimatorController)
			{
				behavioursOf = runtimeAnimatorController;
				behaviours.Clear();
				foreach (string name in runtimeAnimatorController.behaviours ?? new List<string>())
				{
					behaviours.Add((StateMachineBehaviour)ScriptableObject.CreateInstance(name));
				}
			}
			return behaviours;
		}

		public void SetTime(double time)
		{
		}

		public void Stop()
		{
		}
	}

	/// <summary>A script on the states of an animator controller.</summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		/// <summary>The curve's value at a time: cubic Hermite between keys, held flat outside them.</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 1;
			while (keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
			{
				return k1.value;
			}
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				// A stepped key holds its value until the next one.
				return k0.value;
			}
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * dt * k0.outTangent
				+ (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
		}
	}
}
