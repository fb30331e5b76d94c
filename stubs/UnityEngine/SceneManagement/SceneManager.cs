// Stand-in for the Unity engine: UnityEngine.SceneManagement, scenes built from the host's scene table.
using System;
using UnityEngine.Internal;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal Scene(string name, int buildIndex)
		{
			this.name = name;
			this.buildIndex = buildIndex;
		}

		public string name { get; }
		public int buildIndex { get; }
		public bool isLoaded => name != null && name == Engine.ActiveScene;
		public bool IsValid() => name != null;
	}

	public static class SceneManager
	{
		public static int sceneCount => string.IsNullOrEmpty(Engine.ActiveScene) ? 0 : 1;
		public static int sceneCountInBuildSettings => Engine.SceneNames.Count;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager()
		{
			Engine.SceneLoaded += name => sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
		}

		// The scene is built at the end of the current frame (at once outside a frame).
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName);
		public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			void Done(string loaded)
			{
				Engine.SceneLoaded -= Done;
				op.Complete();
			}
			Engine.SceneLoaded += Done;
			Engine.LoadScene(sceneName);
			return op;
		}

		public static Scene GetActiveScene() => new Scene(Engine.ActiveScene, Engine.ActiveSceneIndex);
		public static Scene GetSceneByName(string name) => name == Engine.ActiveScene ? GetActiveScene() : default;
	}
}
