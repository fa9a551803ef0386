// Stand-in for Unity's SceneManager: scenes are names only; a load takes effect at the end of the frame.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		// Build order as src/Scenes.cs numbers it, then the other scenes src loads; unknown names (roads) are appended.
		static readonly List<string> s_buildScenes = new List<string> {
			"HealthBulletin", "Garage", "Running", "Map", "MainMenu", "LoginForTencent", "Loading"
		};
		static Scene s_active = Make(0);
		static string s_pending;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static Scene Make(int index) { return new Scene { name = s_buildScenes[index] }; }

		public static Scene GetActiveScene() { return s_active; }

		public static void LoadScene(string sceneName) { s_pending = sceneName; }

		internal static void LoadPending()
		{
			if (s_pending == null) return;
			string name = s_pending;
			s_pending = null;
			Engine.UnloadScene();
			if (!s_buildScenes.Contains(name)) s_buildScenes.Add(name);
			s_active = Make(s_buildScenes.IndexOf(name));
			if (sceneLoaded != null) sceneLoaded(s_active, LoadSceneMode.Single);
		}

		internal static void Reset()
		{
			s_active = Make(0);
			s_pending = null;
		}
	}
}
