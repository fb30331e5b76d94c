// Stand-in for the Unity engine: UnityEngine.SceneManagement, scenes built from the host's scene table.
using UnityEngine.Internal;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The scene is built at the end of the current frame (at once outside a frame).
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
	}
}
