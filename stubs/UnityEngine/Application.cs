// Stand-in for the Unity engine (UnityEngine.Application and PlayerPrefs). persistentDataPath is a
// setting: GAME_PERSISTENT_PATH, else userdata/ under the working folder, so tests and tries each
// get their own. PlayerPrefs are kept in a file there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Unknown = 42
	}

	public class Application
	{
		static Application()
		{
			EngineLoop.Resetting += () =>
			{
				QuitRequested = false;
				absoluteURL = string.Empty;
			};
		}

		/// <summary>Set by Quit; the start ends when it sees it.</summary>
		public static bool QuitRequested { get; private set; }

		/// <summary>The last address OpenURL was given.</summary>
		public static string LastOpenedURL { get; private set; }

		/// <summary>
		/// Read anew on each get, creating the folder if missing; in Unity this path is fixed for
		/// each app.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(Environment.CurrentDirectory, "userdata");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string temporaryCachePath
		{
			get { return Path.Combine(persistentDataPath, "cache"); }
		}

		public static string dataPath
		{
			get { return Resources.DataDirectory; }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(Resources.DataDirectory, "StreamingAssets"); }
		}

		/// <summary>
		/// Always LinuxPlayer in this stub, while Unity reports the platform it is running on.
		/// </summary>
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isMobilePlatform
		{
			get { return false; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.Japanese; }
		}

		/// <summary>The link (URI scheme) that last opened the app; the device parts (web view) set it.</summary>
		public static string absoluteURL { get; set; } = string.Empty;

		public static string identifier { get; set; } = "com.example.game";
		public static string version { get; set; } = "1.0.0";
		public static string productName { get; set; } = "Game";
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }

		/// <summary>
		/// Only records and logs the address; unlike Unity, nothing is opened.
		/// </summary>
		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>
		/// Only sets QuitRequested; unlike Unity, nothing closes the player.
		/// </summary>
		public static void Quit()
		{
			QuitRequested = true;
		}
	}

	public class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				string path = FilePath;
				if (loadedFrom != path)
				{
					loadedFrom = path;
					values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		/// <summary>
		/// Each set, delete and clear writes the file at once here, whereas Unity keeps changes in
		/// memory until Save or quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
