// Stand-in for the Unity engine: what a scene or prefab file would hold. Scenes are not written, so
// when a script component is added, each of its empty serialized fields (public or [SerializeField])
// whose type is a GameObject or a component gets a new child object holding that component, a
// ScriptableObject field gets a new instance, an array or list an empty one, a string "" and a plain
// [Serializable] class a new instance, to a small depth: as if the scene had been loaded. A GameObject
// field that the prefab table names as "Type.field" (the type declaring it) links that prefab instead,
// as a scene's link to a prefab file would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class SceneWiring
	{
		const int MaxDepth = 3;
		static int depth;
		static List<GameObject> created;

		static Component noneOf;
		static HashSet<string> noneFields;

		internal static void Wire(Component c)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly || depth >= MaxDepth)
			{
				return;
			}
			bool top = created == null;
			if (top)
			{
				created = new List<GameObject>();
			}
			depth++;
			try
			{
				Fill(c, c.transform);
			}
			finally
			{
				depth--;
			}
			if (top)
			{
				List<GameObject> made = created;
				created = null;
				// The new children wake as a loaded scene does: after all of them exist.
				foreach (GameObject go in made)
				{
					if (go.activeInHierarchy)
					{
						go.Activated();
					}
				}
			}
		}

		// Set while a data-described prefab is wired: its plain objects that data gave are wired too.
		static bool described;

		/// <summary>Wires a component of a prefab that data describes (PrefabData); its named fields are None (they stay empty).</summary>
		internal static void WireDescribed(Component c, IEnumerable<string> none)
		{
			described = true;
			noneOf = c;
			noneFields = new HashSet<string>(none);
			try
			{
				Wire(c);
			}
			finally
			{
				described = false;
				noneOf = null;
				noneFields = null;
			}
		}

		internal static bool Wiring
		{
			get { return created != null; }
		}

		static void Fill(object target, Transform parent)
		{
			foreach (FieldInfo f in Object.SerializedFields(target.GetType()))
			{
				object given = f.GetValue(target);
				if (described && given != null && !(given is Object) && given.GetType().IsClass && !(given is string) && !(given is IEnumerable))
				{
					Fill(given, parent);
				}
				if (f.DeclaringType.Assembly == typeof(Object).Assembly || given != null || (target == noneOf && noneFields.Contains(f.Name)))
				{
					continue;
				}
				object value = f.FieldType == typeof(GameObject) ? LinkedPrefab(f.DeclaringType.Name + "." + f.Name) : null;
				value = value ?? Make(f.FieldType, f.Name, parent);
				if (value != null)
				{
					f.SetValue(target, value);
				}
			}
		}

		static object Make(Type type, string name, Transform parent)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsGenericType)
			{
				return Activator.CreateInstance(type);
			}
			if (type == typeof(GameObject))
			{
				return NewChild(name, parent);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type.IsInterface)
				{
					return null;
				}
				GameObject go = NewChild(name, parent);
				if (typeof(Transform).IsAssignableFrom(type))
				{
					return go.transform;
				}
				return go.AddComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
			}
			if (typeof(Object).IsAssignableFrom(type) || type.IsValueType || type.IsAbstract)
			{
				// Art (sprites, materials, clips) stays empty, as a scene with missing art would.
				return null;
			}
			if (depth >= MaxDepth || type.GetConstructor(Type.EmptyTypes) == null)
			{
				return null;
			}
			object plain = Activator.CreateInstance(type);
			depth++;
			try
			{
				Fill(plain, parent);
			}
			finally
			{
				depth--;
			}
			return plain;
		}

		static GameObject LinkedPrefab(string name)
		{
			// A prefab is its own file: it is wired from its own root.
			int outerDepth = depth;
			List<GameObject> outerCreated = created;
			depth = 0;
			created = null;
			try
			{
				return EngineLoop.LoadPrefab(name);
			}
			finally
			{
				depth = outerDepth;
				created = outerCreated;
			}
		}

		static GameObject NewChild(string name, Transform parent)
		{
			var go = new GameObject(name, parent.gameObject.isAsset);
			// Not yet awake: Wire wakes every new child once all exist.
			go.transform.SetParentQuiet(parent);
			created.Add(go);
			return go;
		}
	}
}
