// Stand-in for the Unity engine's prefab and scene files: a prefab that data describes, read from
// data/Resources/<path>.json, as {"components": {"TypeName": {fields}}, "children": {"name": {...}},
// "position": [x, y, z], "scale": [x, y, z], "active": false, "layer": "Player"}. Fields are read as
// DataReader reads an asset; a string "#path" names an object of the same prefab ("#" its root,
// "#Model/Armor" a descendant), other strings an asset by its Resources path, null a reference the
// file leaves None. The components' other empty fields are then wired as a scene would. A scene root
// whose data is at Scenes/<root component type>.json is built from it (EngineLoop).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabData
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>The prefab whose "#path" references are being read.</summary>
		[ThreadStatic] internal static GameObject Root;

		/// <summary>True when the file describes a prefab (a JSON object with components or children).</summary>
		internal static bool IsPrefab(string file)
		{
			if (!file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			using (JsonDocument doc = Parse(File.ReadAllText(file)))
			{
				return doc.RootElement.ValueKind == JsonValueKind.Object
					&& (doc.RootElement.TryGetProperty("components", out _) || doc.RootElement.TryGetProperty("children", out _));
			}
		}

		/// <summary>Builds the prefab asset (not in any scene, not awake).</summary>
		internal static GameObject Build(string name, string file)
		{
			EngineLoop.buildingAsset++;
			GameObject outer = Root;
			try
			{
				using (JsonDocument doc = Parse(File.ReadAllText(file)))
				{
					var go = new GameObject(name, true);
					var filled = new List<KeyValuePair<Component, JsonElement>>();
					Make(go, doc.RootElement, filled);
					Root = go;
					foreach (var pair in filled)
					{
						DataReader.Fill(pair.Key, pair.Value);
					}
					foreach (var pair in filled)
					{
						// A field the data gives as null is None in the file: it stays empty.
						SceneWiring.WireDescribed(pair.Key, pair.Value.EnumerateObject().Where(p => p.Value.ValueKind == JsonValueKind.Null).Select(p => p.Name));
					}
					return go;
				}
			}
			finally
			{
				Root = outer;
				EngineLoop.buildingAsset--;
			}
		}

		/// <summary>The object a "#path" names in the prefab being read.</summary>
		internal static GameObject Resolve(string reference)
		{
			if (Root == null)
			{
				return null;
			}
			string path = reference.Substring(1);
			if (path.Length == 0)
			{
				return Root;
			}
			Transform t = Root.transform.Find(path);
			return t == null ? null : t.gameObject;
		}

		static void Make(GameObject go, JsonElement e, List<KeyValuePair<Component, JsonElement>> filled)
		{
			JsonElement value;
			if (e.TryGetProperty("active", out value) && value.ValueKind == JsonValueKind.False)
			{
				go.SetActive(false);
			}
			if (e.TryGetProperty("position", out value))
			{
				go.transform.localPosition = new Vector3(value[0].GetSingle(), value[1].GetSingle(), value[2].GetSingle());
			}
			if (e.TryGetProperty("scale", out value))
			{
				go.transform.localScale = new Vector3(value[0].GetSingle(), value[1].GetSingle(), value[2].GetSingle());
			}
			if (e.TryGetProperty("layer", out value))
			{
				go.layer = value.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(value.GetString()) : value.GetInt32();
			}
			if (e.TryGetProperty("components", out value))
			{
				foreach (JsonProperty p in value.EnumerateObject())
				{
					Type type = FindType(p.Name);
					if (type == null)
					{
						Debug.LogError("Prefab " + go.name + ": no component type " + p.Name);
						continue;
					}
					Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type) ?? go.AddComponentRaw(type);
					// The components it requires are in the file too, as the editor adds them.
					foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
					{
						foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
						{
							if (t != null && go.GetComponent(t) == null)
							{
								go.AddComponentRaw(t).MadeWithParts();
							}
						}
					}
					c.MadeWithParts();
					filled.Add(new KeyValuePair<Component, JsonElement>(c, p.Value));
				}
			}
			if (e.TryGetProperty("children", out value))
			{
				foreach (JsonProperty p in value.EnumerateObject())
				{
					var child = new GameObject(p.Name, true);
					child.transform.SetParent(go.transform, false);
					Make(child, p.Value, filled);
				}
			}
		}

		static Type FindType(string name)
		{
			Type type;
			if (!types.TryGetValue(name, out type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies()
					.SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
					.Where(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name))
					.OrderBy(t => t.FullName == name ? 0 : 1)
					.FirstOrDefault();
				types[name] = type;
			}
			return type;
		}

		static JsonDocument Parse(string json)
		{
			return JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
		}
	}
}
