// A plain stand-in for the Unity engine: resources, saved preferences and the application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> Made = new Dictionary<string, Object>();

		public static T Load<T>(string _path) where T : Object => Load(_path, typeof(T)) as T;

		public static Object Load(string _path) => Load(_path, typeof(Object));

		/// <summary>
		/// Always an empty array in this stub, unlike Unity, which returns every asset of type T
		/// found under that Resources path.
		/// </summary>
		public static T[] LoadAll<T>(string _path) where T : Object => new T[0];

		static Object Load(string _path, Type _type)
		{
			string name = Path.GetFileName(_path), folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(_path));
			GameObject prefab = Host.PrefabOf(_path);
			if (prefab != null)
				return typeof(Component).IsAssignableFrom(_type) ? prefab.Tree<Component>(true).FirstOrDefault(_type.IsInstanceOfType) : prefab;
			// Any sprite or clip path yields a made-up, cached asset here even with no file behind
			// it, while Unity returns null for a missing one.
			if (_type == typeof(Sprite) || _type == typeof(AudioClip))
			{
				if (!Made.TryGetValue(_type.Name + ":" + _path, out Object made))
					Made[_type.Name + ":" + _path] = made = _type == typeof(Sprite) ? new Sprite { name = name } : new AudioClip { name = name };
				return made;
			}
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, name + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = name, text = File.ReadAllText(file) };
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> Cache;

		static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

		static Dictionary<string, string> All => Cache ??= File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Where(_line => _line.Contains('=')).Select(_line => _line.Split('=')).ToDictionary(_pair => Uri.UnescapeDataString(_pair[0]), _pair => Uri.UnescapeDataString(_pair[1]))
			: new Dictionary<string, string>();

		public static string GetString(string _key, string _default = "") => All.TryGetValue(_key, out string value) ? value : _default;

		public static void SetString(string _key, string _value)
		{
			All[_key] = _value;
			// Writes the whole file on every set here; Unity keeps changes in memory until
			// PlayerPrefs.Save or quitting.
			Save();
		}

		public static int GetInt(string _key, int _default = 0) => All.TryGetValue(_key, out string value) && int.TryParse(value, out int number) ? number : _default;

		public static void SetInt(string _key, int _value) => SetString(_key, _value.ToString(CultureInfo.InvariantCulture));

		public static void DeleteAll()
		{
			All.Clear();
			Save();
		}

		public static void Save() => File.WriteAllLines(FilePath, All.Select(_pair => Uri.EscapeDataString(_pair.Key) + "=" + Uri.EscapeDataString(_pair.Value)));
	}

	public static class Application
	{
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("MOSAICS_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mosaics")).FullName;

		public static void Quit() => Host.Quit = true;
	}
}
