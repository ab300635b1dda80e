// Stand-in for the Unity engine's player loop. The program's start (start/) and the tests drive it:
// they register the scene and prefab tables (scenes are not written: a table names each scene's root
// component types), load the first scene and run frames. Time advances by a fixed step each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public enum Phase
		{
			Fixed,
			Update,
			EndOfFrame
		}

		internal class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
		}

		/// <summary>Game time that one frame advances.</summary>
		public const float FrameStep = 1f / 30f;

		static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();
		static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Action<GameObject>> prefabLayouts = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> timedDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static int buildingAsset;
		static readonly Dictionary<Type, Type[]> children = new Dictionary<Type, Type[]>();
		static string pendingScene;
		static bool pendingAdditive;
		static AsyncOperation pendingSceneOp;
		static int pendingFrames;
		static long activity;

		/// <summary>Called once a frame after the fixed update: the physics stand-in steps here.</summary>
		public static event Action FixedStep;

		/// <summary>Called at the end of each frame (input state is cleared here).</summary>
		public static event Action EndOfFrame;

		/// <summary>Called by Reset: stand-ins that keep state of their own (network servers) clear it.</summary>
		internal static event Action Resetting;

		/// <summary>Exceptions that a script threw and the loop caught, as Unity logs them.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Registers a scene: its name and the component types of its root objects.</summary>
		public static void RegisterScene(string name, params Type[] rootComponents)
		{
			scenes[name] = rootComponents;
		}

		/// <summary>Registers the children of a scene root holding this component: one child object per component type.</summary>
		public static void RegisterChildren(Type rootComponent, params Type[] childComponents)
		{
			children[rootComponent] = childComponents;
		}

		public static bool HasScene(string name)
		{
			return scenes.ContainsKey(name);
		}

		/// <summary>Registers a prefab by name: a root object holding these components.</summary>
		public static void RegisterPrefab(string name, params Type[] components)
		{
			prefabs[name] = components;
			prefabLayouts.Remove(name);
		}

		/// <summary>
		/// Registers a prefab whose file also holds objects below its root (found by name): after the
		/// root's components are added, layout builds them under the root.
		/// </summary>
		public static void RegisterPrefab(string name, Action<GameObject> layout, params Type[] components)
		{
			prefabs[name] = components;
			prefabLayouts[name] = layout;
		}

		/// <summary>The prefab registered under this path or its last part; null if none is.</summary>
		public static GameObject LoadPrefab(string path)
		{
			Type[] types;
			string shortName = path.Substring(path.LastIndexOf('/') + 1);
			string key = prefabs.ContainsKey(path) ? path : shortName;
			if (!prefabs.TryGetValue(key, out types))
			{
				return null;
			}
			Action<GameObject> layout;
			prefabLayouts.TryGetValue(key, out layout);
			return BuildAsset(shortName, layout, types);
		}

		/// <summary>Builds an asset object (outside the scenes) holding these components.</summary>
		public static GameObject BuildAsset(string name, params Type[] types)
		{
			return BuildAsset(name, null, types);
		}

		static GameObject BuildAsset(string name, Action<GameObject> layout, Type[] types)
		{
			buildingAsset++;
			try
			{
				var go = new GameObject(name, true);
				foreach (Type t in types)
				{
					go.AddComponent(t);
				}
				layout?.Invoke(go);
				return go;
			}
			finally
			{
				buildingAsset--;
			}
		}

		/// <summary>Destroys every object and forgets all running work, as a new process would.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.sceneObjects.Where(g => g.transform.parent == null).ToList())
			{
				go.DestroyNow();
			}
			GameObject.sceneObjects.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			timedDestroy.Clear();
			pendingScene = null;
			pendingSceneOp = null;
			Errors.Clear();
			Time.Reset();
			SceneManager.Reset();
			Resetting?.Invoke();
		}

		// ---- Scenes ----

		internal static AsyncOperation RequestScene(string name, bool additive = false, bool async = false)
		{
			pendingScene = name;
			// An async load takes a frame more: the scene being left runs one more frame, as in Unity.
			pendingFrames = async ? 1 : 0;
			pendingAdditive = additive;
			pendingSceneOp = new AsyncOperation();
			Activity();
			return pendingSceneOp;
		}

		/// <summary>Loads a scene now: everything not kept across loads goes, the scene's roots come.</summary>
		public static void LoadSceneNow(string name)
		{
			LoadSceneNow(name, false);
		}

		/// <summary>Loads a scene now; an additive load keeps what is there and the active scene.</summary>
		public static void LoadSceneNow(string name, bool additive)
		{
			Type[] roots;
			if (!scenes.TryGetValue(name, out roots))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in GameObject.sceneObjects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
				{
					go.DestroyNow();
				}
				coroutines.RemoveAll(c => c.owner == null);
				SceneManager.SetActive(name);
			}
			foreach (Type t in roots)
			{
				GameObject described = Described(t);
				if (described != null)
				{
					// A root that data describes (PrefabData): its objects and fields, as the scene file gives them.
					Object.Instantiate(described).name = t.Name;
					continue;
				}
				var root = new GameObject(t.Name);
				root.AddComponent(t);
				Type[] kids;
				if (children.TryGetValue(t, out kids))
				{
					foreach (Type k in kids)
					{
						// A child that data describes, as a root may be.
						GameObject describedChild = Described(k);
						GameObject child = describedChild != null ? Object.Instantiate(describedChild) : new GameObject(k.Name);
						child.name = k.Name;
						child.transform.SetParent(root.transform, false);
						if (describedChild == null)
						{
							child.AddComponent(k);
						}
					}
				}
			}
			SceneManager.RaiseLoaded(name);
			Activity();
		}

		/// <summary>The scene object that data describes at Scenes/&lt;component type&gt; (PrefabData); null if none.</summary>
		static GameObject Described(Type t)
		{
			GameObject described = Resources.FindFile("Scenes/" + t.Name) != null ? Resources.Load<GameObject>("Scenes/" + t.Name) : null;
			return described != null && described.GetComponent(t) != null ? described : null;
		}

		// ---- Frames ----

		/// <summary>Runs one frame of the player loop.</summary>
		public static void RunFrame()
		{
			Time.Advance(FrameStep);

			if (pendingScene != null && pendingFrames-- <= 0)
			{
				string name = pendingScene;
				AsyncOperation op = pendingSceneOp;
				pendingScene = null;
				LoadSceneNow(name, pendingAdditive);
				op.Complete();
			}

			foreach (var entry in timedDestroy.Where(e => e.Value <= Time.time).ToList())
			{
				timedDestroy.Remove(entry);
				pendingDestroy.Add(entry.Key);
			}

			List<Behaviour> live = LiveBehaviours();
			foreach (Behaviour b in live)
			{
				Call(b, "FixedUpdate");
			}
			FixedStep?.Invoke();
			ResumeCoroutines(Phase.Fixed);
			Input.SendMouseEvents();

			foreach (Behaviour b in LiveBehaviours())
			{
				if (!b.started && b.isActiveAndEnabled && b.awoken)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b.started)
				{
					Call(b, "Update");
				}
			}

			foreach (InvokeEntry inv in invokes.Where(i => i.due <= Time.time).ToList())
			{
				if (inv.repeat > 0f)
				{
					inv.due += inv.repeat;
				}
				else
				{
					invokes.Remove(inv);
				}
				if (inv.owner && inv.owner.isActiveAndEnabled)
				{
					Invoke(inv.owner, inv.method, null);
				}
			}

			ResumeCoroutines(Phase.Update);

			foreach (Behaviour b in LiveBehaviours())
			{
				if (b.started)
				{
					Call(b, "LateUpdate");
				}
			}

			ResumeCoroutines(Phase.EndOfFrame);
			EndOfFrame?.Invoke();

			while (pendingDestroy.Count > 0)
			{
				List<Object> list = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (Object o in list)
				{
					DestroyObject(o);
				}
			}
		}

		/// <summary>Runs frames.</summary>
		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				RunFrame();
			}
		}

		/// <summary>
		/// Runs frames until nothing has started, ended, appeared or gone for quietFrames frames and no
		/// request is in flight: what is left waits on time or input. Stops after maxFrames.
		/// </summary>
		public static int RunUntilIdle(int quietFrames = 60, int maxFrames = 6000)
		{
			int quiet = 0, frames = 0;
			while (frames < maxFrames && quiet < quietFrames)
			{
				// Work in flight is waited for in real time, so game time does not race past its timeouts.
				System.Threading.SpinWait.SpinUntil(() => Busy == 0, BusyWaitMilliseconds);
				long before = activity;
				RunFrame();
				frames++;
				quiet = activity == before && Busy == 0 ? quiet + 1 : 0;
			}
			return frames;
		}

		/// <summary>Work in flight outside the loop (web requests); the loop is not idle while it is above 0.</summary>
		public static int Busy;

		/// <summary>How long RunUntilIdle waits, before each frame, for work in flight to end.</summary>
		const int BusyWaitMilliseconds = 5000;

		/// <summary>Notes that something changed, for RunUntilIdle.</summary>
		public static void Activity()
		{
			activity++;
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyObject(Object o)
		{
			if (o == null)
			{
				return;
			}
			if (o is Component c && c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
				return;
			}
			o.DestroyNow();
		}

		static List<Behaviour> LiveBehaviours()
		{
			var list = new List<Behaviour>();
			foreach (GameObject go in GameObject.sceneObjects.ToList())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					if (c is Behaviour b && b.enabled && !b.destroyed)
					{
						list.Add(b);
					}
				}
			}
			return list;
		}

		static void ResumeCoroutines(Phase phase)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.Ready(phase))
				{
					c.Step();
				}
			}
		}

		// ---- Messages by reflection ----

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			Dictionary<string, MethodInfo> cache;
			if (!methods.TryGetValue(type, out cache))
			{
				cache = new Dictionary<string, MethodInfo>();
				methods[type] = cache;
			}
			string key = name + "/" + argCount;
			MethodInfo m;
			if (!cache.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition);
				}
				cache[key] = m;
			}
			return m;
		}

		/// <summary>Calls a lifecycle message if the behaviour has it; an IEnumerator result runs as a coroutine.</summary>
		internal static void Call(Behaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m == null)
			{
				return;
			}
			object result = Run(b, m, null);
			if (result is IEnumerator e && b is MonoBehaviour mb && mb.isActiveAndEnabled)
			{
				mb.StartCoroutine(e);
			}
		}

		/// <summary>ScriptableObjects get Awake and OnEnable when created.</summary>
		internal static void CallAwake(ScriptableObject so)
		{
			foreach (string name in new[] { "Awake", "OnEnable" })
			{
				MethodInfo m = FindMethod(so.GetType(), name, 0);
				if (m != null)
				{
					Run(so, m, null);
				}
			}
		}

		/// <summary>Calls a method by name with no argument or one, as Invoke and StartCoroutine(string) do.</summary>
		internal static object Invoke(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = arg != null ? FindMethod(b.GetType(), name, 1) : null;
			m = m ?? FindMethod(b.GetType(), name, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			object result = Run(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			if (result is IEnumerator e && b.isActiveAndEnabled)
			{
				b.StartCoroutine(e).methodName = name;
			}
			return result;
		}

		/// <summary>SendMessage: true when the behaviour has the method.</summary>
		internal static bool CallMessage(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 1);
			if (m == null || arg == null)
			{
				m = FindMethod(b.GetType(), name, 0) ?? m;
			}
			if (m == null)
			{
				return false;
			}
			object result = Run(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			if (result is IEnumerator e && b.isActiveAndEnabled)
			{
				b.StartCoroutine(e);
			}
			return true;
		}

		static object Run(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}
}
