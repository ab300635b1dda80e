// Stand-in for the Unity engine: the part of a scene or prefab file that wiring (SceneWiring) can't
// infer from a field's type: how many elements an array or list field holds, and which prefab a field
// that refers to a prefab holds. The start registers them beside its scene and prefab tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class SceneData
	{
		static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
		static readonly Dictionary<string, string> prefabs = new Dictionary<string, string>();

		/// <summary>The array or list field holds count elements, each made as wiring makes a field of its type.</summary>
		public static void Count(Type component, string field, int count)
		{
			counts[Key(component, field)] = count;
		}

		/// <summary>The field refers to the prefab registered under this name (a GameObject, or its component of the field's type).</summary>
		public static void Prefab(Type component, string field, string prefab)
		{
			prefabs[Key(component, field)] = prefab;
		}

		static string Key(Type component, string field)
		{
			return component.FullName + "." + field;
		}

		/// <summary>The registered value of an empty field; false when none is registered or the field is set.</summary>
		internal static bool TryMake(FieldInfo f, object target, Transform parent, out object value)
		{
			value = null;
			string key = Key(f.DeclaringType, f.Name), prefab;
			int count;
			object current = f.GetValue(target);
			if (prefabs.TryGetValue(key, out prefab) && current == null)
			{
				GameObject go = EngineLoop.LoadPrefab(prefab);
				value = f.FieldType == typeof(GameObject) || go == null ? (object)go : go.GetComponent(f.FieldType);
			}
			else if (counts.TryGetValue(key, out count) && (current == null || ((ICollection)current).Count == 0))
			{
				Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
				var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				for (int i = 0; i < count; i++)
				{
					items.Add(SceneWiring.Make(element, f.Name + i, parent));
				}
				if (f.FieldType.IsArray)
				{
					Array array = Array.CreateInstance(element, count);
					items.CopyTo(array, 0);
					value = array;
				}
				else
				{
					value = items;
				}
			}
			return value != null;
		}
	}
}
