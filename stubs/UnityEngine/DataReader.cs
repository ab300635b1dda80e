// Stand-in for the Unity engine's asset deserializer: fills the serialized fields of an object
// (public or [SerializeField]) from JSON, as Unity fills a ScriptableObject from its asset file.
// Enums may be given by name or number; nested arrays, lists and [Serializable] classes are read too.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class DataReader
	{
		internal static void Populate(object target, string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				Fill(target, doc.RootElement);
			}
		}

		internal static void Fill(object target, JsonElement obj)
		{
			if (obj.ValueKind != JsonValueKind.Object)
			{
				return;
			}
			foreach (FieldInfo f in Object.SerializedFields(target.GetType()))
			{
				JsonElement value;
				if (obj.TryGetProperty(f.Name, out value))
				{
					f.SetValue(target, Read(value, f.FieldType));
				}
				else if (f.GetValue(target) == null && (f.FieldType == typeof(string) || f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType)))
				{
					// As Unity reads an asset: a serialized string, array or list is never null.
					f.SetValue(target, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
				}
			}
		}

		static object Read(JsonElement e, Type type)
		{
			if (e.ValueKind == JsonValueKind.Null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(string))
			{
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			}
			if (type.IsEnum)
			{
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
			}
			if (type == typeof(bool))
			{
				return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetInt32() != 0);
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? (object)e.GetString() : e.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				Array arr = Array.CreateInstance(et, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray())
				{
					arr.SetValue(Read(item, et), i++);
				}
				return arr;
			}
			if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
			{
				Type et = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(Read(item, et));
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (e.ValueKind == JsonValueKind.String && e.GetString().StartsWith("#"))
				{
					// An object of the prefab being read (PrefabData).
					GameObject go = PrefabData.Resolve(e.GetString());
					return go == null || type == typeof(GameObject) ? (object)go : go.GetComponent(type);
				}
				if (e.ValueKind == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(type))
				{
					// An asset written in place (an abstract type names its class in m_Script).
					return Resources.ReadAsset(e, type);
				}
				// A reference to another asset, by its path under Resources.
				return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), type) : null;
			}
			object o = Activator.CreateInstance(type, true);
			if (type.IsValueType)
			{
				// Structs: fill a boxed copy, fields and properties alike (x, y, z...).
				foreach (JsonProperty p in e.EnumerateObject())
				{
					FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (f != null)
					{
						f.SetValue(o, Read(p.Value, f.FieldType));
					}
				}
				return o;
			}
			Fill(o, e);
			return o;
		}
	}
}
