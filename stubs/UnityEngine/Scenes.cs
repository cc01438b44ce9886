// A plain stand-in for the Unity engine: scenes, loaded at once from what the player registered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Additive = 1 }

	public struct Scene
	{
		readonly object id;

		internal Scene(string _name)
		{
			name = _name;
			id = new object();
		}

		public string name { get; }

		internal bool Valid => id != null;

		public void GetRootGameObjects(List<GameObject> _roots)
		{
			Scene self = this;
			_roots.Clear();
			_roots.AddRange(Host.Objects.Where(_go => _go.transform.parent == null && _go.Home == self));
		}

		public static bool operator ==(Scene _a, Scene _b) => _a.id == _b.id;

		public static bool operator !=(Scene _a, Scene _b) => _a.id != _b.id;

		public override bool Equals(object _o) => _o is Scene other && other == this;

		public override int GetHashCode() => id?.GetHashCode() ?? 0;
	}

	public static class SceneManager
	{
		/// <summary>
		/// The mode is ignored here, unlike Unity, whose Single mode unloads the other scenes.
		/// </summary>
		public static void LoadSceneAsync(string _name, LoadSceneMode _mode) => Host.Load(_name);

		public static void UnloadSceneAsync(string _name) => Host.Unload(Host.Scenes.FirstOrDefault(_scene => _scene.name == _name));

		/// <summary>
		/// Always true here, while Unity gives false for a scene that is not loaded.
		/// </summary>
		public static bool SetActiveScene(Scene _scene)
		{
			Host.Active = _scene;
			return true;
		}

		public static Scene GetActiveScene() => Host.Active;
	}
}
