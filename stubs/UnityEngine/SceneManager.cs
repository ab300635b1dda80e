// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes come from the table that the
// start registers with EngineLoop.RegisterScene; a load takes effect at the start of the next frame,
// an async one a frame later (an additive one keeps the scenes already there).
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal string sceneName;

		public string name
		{
			get { return sceneName; }
		}

		public bool isLoaded
		{
			get { return sceneName != null; }
		}

		public bool IsValid()
		{
			return sceneName != null;
		}
	}

	public static class SceneManager
	{
		static Scene active;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return active;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			EngineLoop.RequestScene(sceneName, mode == LoadSceneMode.Additive);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return EngineLoop.RequestScene(sceneName, false, true);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			return EngineLoop.RequestScene(sceneName, mode == LoadSceneMode.Additive, true);
		}

		internal static void SetActive(string name)
		{
			active = new Scene { sceneName = name };
			Time.LevelLoaded();
		}

		internal static void RaiseLoaded(string name)
		{
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}

		internal static void Reset()
		{
			active = default(Scene);
		}
	}
}

