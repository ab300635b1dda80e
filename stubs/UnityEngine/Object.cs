// Stand-in for the Unity engine (UnityEngine.Object): the base of every engine object.
// Destroyed objects compare equal to null, as in Unity; Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId = 1;

		internal int instanceId = nextInstanceId++;
		internal bool destroyed;
		string objName = "";

		public virtual string name
		{
			get { return objName; }
			set { objName = value ?? ""; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			// Uses the type's short name, giving "Cube (GameObject)"; Unity writes the full type
			// name, as in "Cube (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override bool Equals(object other)
		{
			return this == (other as Object) && (other == null || other is Object);
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
			{
				return;
			}
			if (t > 0f)
			{
				EngineLoop.ScheduleDestroy(obj, t);
				return;
			}
			EngineLoop.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it
			// is true.
			if (!IsNull(obj))
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component c)
			{
				go = c.gameObject;
			}
			if (go != null)
			{
				// Marks the root object even when the target sits lower in a hierarchy; Unity acts
				// only on root objects and logs a warning for a child.
				go.transform.root.gameObject.dontDestroyOnLoad = true;
			}
		}

		// ---- Instantiate ----

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, null, false);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, position, rotation, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			Object clone = Clone(original, parent, false, go =>
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			});
			return clone;
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Instantiate(original, parent, false);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Clone(original, parent, instantiateInWorldSpace, null);
		}

		static Object Clone(Object original, Transform parent, bool worldStays, Action<GameObject> place)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// ScriptableObject and other assets: a member-wise copy.
				Object copy = (Object)CloneFields(original, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			GameObject clone = srcGo.CloneHierarchy(map);
			clone.name = srcGo.name + "(Clone)";
			clone.transform.SetParent(parent, worldStays);
			place?.Invoke(clone);
			foreach (var pair in map.ToList())
			{
				if (pair.Key is Component srcComp && !(srcComp is Transform))
				{
					CopyFields(srcComp, pair.Value, map);
				}
			}
			clone.ActivateTree();
			return original is GameObject ? clone : (Object)map[original];
		}

		internal static object CloneFields(object src, Dictionary<object, object> map)
		{
			Type type = src.GetType();
			object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			map[src] = copy;
			CopyFields(src, copy, map);
			return copy;
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}

		static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity would serialize: public or [SerializeField], of a serializable type.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (!serializedFields.TryGetValue(type, out fields))
			{
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
						{
							continue;
						}
						if (IsSerializableType(f.FieldType))
						{
							list.Add(f);
						}
					}
				}
				fields = list.ToArray();
				serializedFields[type] = fields;
			}
			return fields;
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType)
			{
				return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
			}
			if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
			{
				return false;
			}
			return t.IsSerializable || t.IsValueType;
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				// A null field stays null in the clone here; Unity's serializer gives the clone an
				// empty array or list, or a new default instance of a plain serializable class.
				return null;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				// A plain class instance already copied during this clone is reused, so fields
				// that shared one instance still share one copy; Unity copies such an instance
				// separately for each field.
				return mapped;
			}
			Type type = value.GetType();
			if (value is Array arr)
			{
				Type et = type.GetElementType();
				if (et.IsPrimitive || et == typeof(string) || et.IsEnum)
				{
					return arr.Clone();
				}
				Array copy = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					copy.SetValue(Remap(arr.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object o in list)
				{
					copy.Add(Remap(o, map));
				}
				return copy;
			}
			if (!type.IsValueType && !(value is Object) && !(value is string))
			{
				// A plain [Serializable] class is copied by value, as Unity does.
				return CloneFields(value, map);
			}
			if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Assembly != typeof(Object).Assembly)
			{
				// A script's struct: its references to the original's objects point at the clone's.
				CopyFields(value, value, map);
			}
			return value;
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.sceneObjects.ToList())
			{
				if (go == null || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && c && (!(c is Behaviour b) || b.enabled))
					{
						found.Add(c);
					}
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}
}
