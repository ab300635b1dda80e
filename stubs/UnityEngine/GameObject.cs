// Stand-in for the Unity engine (UnityEngine.GameObject): a named holder of components in a
// transform hierarchy. Activation runs the components' lifecycle as Unity does (see EngineLoop).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Keeps components in a plain list and runs Awake, OnEnable and OnDisable itself when
	/// activation changes, without several of the checks Unity makes, as noted on the members
	/// below.
	/// </summary>
	public sealed class GameObject : Object
	{
		/// <summary>Every live GameObject of the scenes (prefab assets are not in it).</summary>
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();

		/// <summary>
		/// The network client that was current when this object was made: network stand-ins may run
		/// several clients in one process (PhotonNetwork.UseClient), and each object belongs to one.
		/// </summary>
		internal int client = currentClient;
		internal static int currentClient;
		internal bool dontDestroyOnLoad;
		internal bool isAsset;
		bool active = true;
		Transform trans;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset || EngineLoop.buildingAsset > 0;
			trans = new RectTransform();
			trans.gameObject = this;
			components.Add(trans);
			if (!isAsset)
			{
				sceneObjects.Add(this);
				EngineLoop.Activity();
			}
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return trans; }
		}

		/// <summary>
		/// Any integer is kept here, unlike Unity, which accepts only layers 0 to 31 and logs an
		/// error for others.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
		/// the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool isStatic { get; set; }

		public Scene scene
		{
			// Always gives the active scene, unlike Unity, which gives the scene this object
			// belongs to.
			get { return SceneManager.GetActiveScene(); }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset)
				{
					return false;
				}
				for (Transform t = trans; t != null; t = t.parent)
				{
					if (!t.gameObject.active)
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool GetActive()
		{
			return activeInHierarchy;
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (active == value || destroyed)
			{
				return;
			}
			List<GameObject> tree = Tree().ToList();
			var before = tree.Select(g => g.activeInHierarchy).ToList();
			active = value;
			EngineLoop.Activity();
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now && !before[i])
				{
					tree[i].Activated();
				}
				else if (!now && before[i])
				{
					tree[i].Deactivated();
				}
			}
		}

		/// <summary>This object and all below it, parents first.</summary>
		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in trans.children.ToList())
			{
				foreach (GameObject g in child.gameObject.Tree())
				{
					yield return g;
				}
			}
		}

		internal void Activated()
		{
			foreach (Component c in components.ToList())
			{
				if (c is Behaviour b && activeInHierarchy && !c.destroyed)
				{
					b.Awaken();
					if (b.enabled)
					{
						b.Enable();
					}
				}
			}
		}

		internal void Deactivated()
		{
			foreach (Component c in components.ToList())
			{
				if (c is Behaviour b)
				{
					b.Disable();
					if (b is MonoBehaviour mb)
					{
						mb.StopAllCoroutines();
					}
				}
			}
		}

		/// <summary>After a clone is built: Awake and OnEnable, as Unity does for a new instance.</summary>
		internal void ActivateTree()
		{
			foreach (GameObject g in Tree().ToList())
			{
				if (g.activeInHierarchy)
				{
					g.Activated();
				}
			}
		}

		// ---- Components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				return trans;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			c.MadeWithParts();
			SceneWiring.Wire(c);
			if (activeInHierarchy && c is Behaviour b && !SceneWiring.Wiring)
			{
				b.Awaken();
				if (b.enabled && activeInHierarchy && !b.destroyed)
				{
					b.Enable();
				}
			}
			return c;
		}

		/// <summary>Adds a component as a clone does: no wiring and no lifecycle yet.</summary>
		internal Component AddComponentRaw(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentsInChildren(type, false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			result.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			// Tests activeSelf, so an active object under an inactive parent still yields its
			// components with includeInactive false, unlike Unity, which tests activeInHierarchy.
			if (!includeInactive && !go.active)
			{
				return;
			}
			found.AddRange(go.GetComponents(type));
			foreach (Transform child in go.trans.children)
			{
				Collect(child.gameObject, type, includeInactive, found);
			}
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		/// <summary>
		/// Inactive objects are searched too here, unlike Unity's overload without includeInactive,
		/// which skips them.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = trans; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var found = new List<T>();
			for (Transform t = trans; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					found.AddRange(t.gameObject.GetComponents<T>());
				}
			}
			return found.ToArray();
		}

		// ---- Messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToList())
			{
				if (c is MonoBehaviour mb && !c.destroyed)
				{
					received |= EngineLoop.CallMessage(mb, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// The options argument is ignored, so a missing receiver is never reported, unlike Unity
		/// with RequireReceiver, which logs an error.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = trans; t != null; t = t.parent)
			{
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>
		/// The options argument is ignored here as well, so nothing is logged when no object
		/// receives the message, unlike Unity with RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject g in Tree().ToList())
			{
				if (g.activeInHierarchy)
				{
					g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		// ---- Find ----

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in sceneObjects.Where(g => g.trans.parent == null && g.activeInHierarchy && g.name == parts[0]))
				{
					Transform t = root.trans.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1)
					{
						return root;
					}
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
				return null;
			}
			return sceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just matches nothing and gives null here (or an empty
			// array below), unlike Unity, which throws.
			return sceneObjects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return sceneObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		// ---- Engine side ----

		/// <summary>Copies this hierarchy: objects and components, the fields are copied afterwards.</summary>
		internal GameObject CloneHierarchy(Dictionary<object, object> map)
		{
			var clone = new GameObject(name, false);
			clone.isAsset = false;
			clone.active = active;
			clone.layer = layer;
			clone.tag = tag;
			map[this] = clone;
			map[trans] = clone.trans;
			trans.CopyTo(clone.trans);
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component cc = clone.AddComponentRaw(c.GetType());
				map[c] = cc;
				if (c is Behaviour b)
				{
					((Behaviour)cc).enabled = b.enabled;
				}
			}
			foreach (Transform child in trans.children)
			{
				GameObject childClone = child.gameObject.CloneHierarchy(map);
				childClone.trans.SetParentQuiet(clone.trans);
			}
			return clone;
		}

		internal bool destroying;

		internal override void DestroyNow()
		{
			if (destroyed || destroying)
			{
				return;
			}
			destroying = true;
			if (trans.parent == null || !trans.parent.gameObject.destroying)
			{
				// As the engine does, the whole hierarchy is disabled before any of it is destroyed.
				foreach (Transform t in trans.GetComponentsInChildren<Transform>(true))
				{
					t.gameObject.Deactivated();
				}
			}
			foreach (Transform child in trans.children.ToList())
			{
				child.gameObject.DestroyNow();
			}
			foreach (Component c in components.ToList())
			{
				c.DestroyNow();
			}
			trans.SetParent(null, false);
			destroyed = true;
			sceneObjects.Remove(this);
			EngineLoop.Activity();
		}

		internal void RemoveComponent(Component c)
		{
			components.Remove(c);
		}

		internal string Path()
		{
			return trans.parent == null ? name : trans.parent.gameObject.Path() + "/" + name;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
