// Stand-in for the Unity engine (UnityEngine.Resources): assets are read from the data/ folder that
// ships beside the program. A ScriptableObject comes from data/Resources/<path>.json, a TextAsset from
// the file itself, a prefab from the table that the start registers (EngineLoop.RegisterPrefab); art
// (sprites, textures, materials, clips, ...) is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>The data folder: GAME_DATA_DIR, else data/ beside the program.</summary>
		public static string DataDirectory
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "data") : dir;
			}
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && found)
			{
				return found;
			}
			found = LoadUncached(path, systemTypeInstance);
			if (found)
			{
				cache[key] = found;
			}
			return found;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			T one = Load<T>(path);
			return one ? new[] { one } : new T[0];
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			var req = new ResourceRequest { asset = Load<T>(path) };
			req.Complete();
			return req;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			var req = new ResourceRequest { asset = Load(path) };
			req.Complete();
			return req;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}

		/// <summary>The file under data/Resources for this path, with any extension; null if none.</summary>
		public static string FindFile(string path)
		{
			string full = Path.Combine(DataDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string file = Path.GetFileName(full);
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file || Path.GetFileName(f) == file);
		}

		static Object LoadUncached(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string file = FindFile(path);
			if ((type == typeof(GameObject) || type == typeof(Object)) && file == null)
			{
				// A prefab: from the table, else an empty object (its art is missing).
				return EngineLoop.LoadPrefab(path) ?? EngineLoop.BuildAsset(name);
			}
			if ((type == typeof(GameObject) || type == typeof(Object)) && PrefabData.IsPrefab(file))
			{
				// A prefab that data describes.
				return PrefabData.Build(name, file);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (file == null)
				{
					return null;
				}
				using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				{
					ScriptableObject so = ReadAsset(doc.RootElement, type);
					if (so != null)
					{
						so.name = name;
					}
					return so;
				}
			}
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				// The component of the same prefab asset that a GameObject load gives.
				GameObject prefab = file == null ? EngineLoop.LoadPrefab(path) : Load(path, typeof(GameObject)) as GameObject;
				return prefab == null ? null : prefab.GetComponent(type);
			}
			if (type.IsAbstract)
			{
				return null;
			}
			// Art is a blank placeholder; an asset with a data file (an animator controller) is read from it.
			Object art = (Object)Activator.CreateInstance(type, true);
			art.name = name;
			if (file != null && file.EndsWith(".json"))
			{
				DataReader.Populate(art, File.ReadAllText(file));
			}
			return art;
		}

		/// <summary>
		/// A ScriptableObject from its data; an asset of an abstract type names its class, as Unity's
		/// asset files do (m_Script).
		/// </summary>
		internal static ScriptableObject ReadAsset(JsonElement data, Type type)
		{
			Type script = type;
			JsonElement name;
			if (type.IsAbstract)
			{
				script = data.TryGetProperty("m_Script", out name) ? AppDomain.CurrentDomain.GetAssemblies()
					.SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
					.FirstOrDefault(t => type.IsAssignableFrom(t) && !t.IsAbstract && (t.Name == name.GetString() || t.FullName == name.GetString())) : null;
				if (script == null)
				{
					return null;
				}
			}
			var so = (ScriptableObject)Activator.CreateInstance(script, true);
			DataReader.Fill(so, data);
			EngineLoop.CallAwake(so);
			return so;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
