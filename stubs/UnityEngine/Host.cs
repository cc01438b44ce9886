// A plain stand-in for the Unity engine: its own side that no script sees (scenes, frames, clicks), for the player and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		internal class Job
		{
			internal Object Owner;
			internal double Due;
			internal string Method;
			internal IEnumerator Routine;
		}

		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Action> Scenery = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> Blueprints = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> Methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static HashSet<KeyCode> Next = new HashSet<KeyCode>();
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();
		internal static readonly List<Job> Jobs = new List<Job>();
		internal static readonly Scene Assets = new Scene("Prefabs"), Kept = new Scene("DontDestroyOnLoad");
		internal static Scene Target, Active;

		public static List<Scene> Scenes = new List<Scene>();
		public static bool Quit;

		public static void Scene(string _name, Action _build) => Scenery[_name] = _build;

		public static void Prefab(string _name, Func<GameObject> _build) => Blueprints[_name] = _build;

		/// <summary>
		/// Sends only Start and Update each frame; Unity's FixedUpdate, LateUpdate and other
		/// per-frame messages are never called.
		/// </summary>
		public static void Frame()
		{
			Input.Held = Next;
			Next = new HashSet<KeyCode>();
			Time.Now += Time.deltaTime;
			for (int i = 0; i < Scripts.Count; i++)
			{
				MonoBehaviour script = Scripts[i];
				if (!script.Started && script.Awoken && Runs(script))
				{
					script.Started = true;
					Call(script, "Start", null);
				}
			}
			foreach (MonoBehaviour script in Scripts.ToArray())
				if (script.Started && Runs(script))
					Call(script, "Update", null);
			foreach (Job job in Jobs.ToArray())
				if (job.Due <= Time.Now + 1e-5 && Jobs.Remove(job) && job.Owner != null)
				{
					if (job.Routine != null)
					{
						if (((Component)job.Owner).gameObject.activeInHierarchy)
							Step((MonoBehaviour)job.Owner, job.Routine);
					}
					else if (job.Method == null)
						job.Owner.Erase();
					else if (!Call(job.Owner, job.Method, null))
						Console.WriteLine("Trying to Invoke method: " + job.Owner.GetType().Name + "." + job.Method + " couldn't be called.");
				}
			Input.Held.Clear();
			Scripts.RemoveAll(_script => _script.Gone);
		}

		public static void Run(float _seconds)
		{
			for (int i = (int)Math.Round(_seconds * 30); i > 0; i--)
				Frame();
		}

		/// <summary>
		/// Sends OnMouseDown and then OnMouseUp straight to the given object with no raycast,
		/// unlike Unity, which picks the collider under the pointer and also sends
		/// OnMouseUpAsButton.
		/// </summary>
		public static void Click(GameObject _go)
		{
			Button button = _go.GetComponent<Button>();
			Collider2D collider = _go.GetComponent<Collider2D>();
			if (!_go.activeInHierarchy)
				return;
			if (button != null && button.enabled && EventSystem.current.enabled)
				Guard(button.onClick.Invoke);
			else if (collider != null && collider.enabled)
			{
				_go.Send("OnMouseDown", null);
				_go.Send("OnMouseUp", null);
			}
		}

		public static void Set(object _target, string _field, object _value)
		{
			for (Type type = _target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(_field, Any);
				PropertyInfo property = type.GetProperty(_field, Any);
				if (field != null)
				{
					field.SetValue(_target, Fit(field.FieldType, _value));
					return;
				}
				if (property != null && property.CanWrite)
				{
					property.SetValue(_target, Fit(property.PropertyType, _value));
					return;
				}
			}
			throw new ArgumentException(_target.GetType().Name + " has no field " + _field);
		}

		public static void Hold(params KeyCode[] _keys) => Next.UnionWith(_keys);

		public static void Mouse(float _x, float _y) => Input.mousePosition = new Vector3(_x, _y, 0);

		public static void Reset()
		{
			foreach (GameObject go in Objects.Where(_go => _go.transform.parent == null).ToArray())
				go.Erase();
			Objects.Clear();
			Scenes.Clear();
			Scripts.Clear();
			Jobs.Clear();
			Next.Clear();
			Input.Held.Clear();
			Input.mousePosition = new Vector3();
			Target = Active = new Scene();
			Time.Now = 0;
			Time.timeScale = 1;
			// A fixed seed makes every run draw the same numbers; Unity seeds Random differently
			// at each start.
			Random.Rng = new System.Random(0);
			PlayerPrefs.Cache = null;
			Quit = false;
		}

		public static void OnClick(Button _button, Component _target, string _method) => _button.onClick.Calls.Add((_target, _method));

		/// <summary>
		/// The scene is built and woken inside this call, while Unity finishes a scene load no
		/// earlier than the next frame.
		/// </summary>
		internal static void Load(string _name)
		{
			if (!Scenery.TryGetValue(_name, out Action build))
			{
				Console.WriteLine("Scene '" + _name + "' is not registered");
				return;
			}
			Scene scene = new Scene(_name);
			int first = Scripts.Count;
			Scenes.Add(scene);
			Within(scene, build);
			if (!Active.Valid)
				Active = scene;
			List<MonoBehaviour> made = Scripts.Skip(first).ToList();
			made.ForEach(Deserialize);
			made.ForEach(Wake);
		}

		internal static void Unload(Scene _scene)
		{
			if (!Scenes.Remove(_scene))
				return;
			foreach (GameObject go in Objects.Where(_go => _go.transform.parent == null && _go.Home == _scene).ToArray())
				go.Erase();
			if (Active == _scene)
				Active = Scenes.FirstOrDefault();
		}

		internal static Scene Home()
		{
			if (Target.Valid)
				return Target;
			if (!Active.Valid)
				Scenes.Add(Active = new Scene("Default"));
			return Active;
		}

		internal static T Keep<T>(string _name) where T : Component
		{
			GameObject go = null;
			Within(Kept, () => go = new GameObject(_name));
			return go.AddComponent<T>();
		}

		internal static GameObject PrefabOf(string _name)
		{
			if (!Prefabs.TryGetValue(_name, out GameObject prefab) && Blueprints.TryGetValue(_name, out Func<GameObject> build))
			{
				Within(Assets, () => prefab = Prefabs[_name] = build());
				foreach (MonoBehaviour script in prefab.GetComponentsInChildren<MonoBehaviour>(true))
					Deserialize(script);
			}
			return prefab;
		}

		static void Within(Scene _target, Action _build)
		{
			Scene outer = Target;
			Target = _target;
			try
			{
				_build();
			}
			finally
			{
				Target = outer;
			}
		}

		// A scene's serialized strings, arrays and lists are never null.
		static void Deserialize(MonoBehaviour _script)
		{
			foreach (FieldInfo field in Object.Fields(_script.GetType(), false))
			{
				Type type = field.FieldType;
				if (field.GetValue(_script) != null)
					continue;
				if (type == typeof(string))
					field.SetValue(_script, "");
				else if (type.IsSZArray)
					field.SetValue(_script, Array.CreateInstance(type.GetElementType(), 0));
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
					field.SetValue(_script, Activator.CreateInstance(type));
			}
		}

		internal static void Wake(MonoBehaviour _script)
		{
			// Only Awake is sent here, unlike Unity, which calls OnEnable right after Awake on an
			// active script.
			if (!_script.Awoken && !Target.Valid && _script.gameObject.activeInHierarchy)
			{
				_script.Awoken = true;
				Call(_script, "Awake", null);
			}
		}

		internal static void WakeTree(GameObject _go)
		{
			foreach (MonoBehaviour script in _go.GetComponentsInChildren<MonoBehaviour>())
				Wake(script);
		}

		static bool Runs(MonoBehaviour _script) => !_script.Gone && _script.enabled && _script.gameObject.activeInHierarchy;

		internal static void Step(MonoBehaviour _owner, IEnumerator _routine)
		{
			bool more = false;
			Guard(() => more = _routine.MoveNext());
			if (more)
				Jobs.Add(new Job { Owner = _owner, Routine = _routine, Due = Time.Now + (_routine.Current is WaitForSeconds wait ? wait.Seconds : Time.deltaTime / 2) });
		}

		// Calls the method of that name (any visibility, base classes too) as SendMessage does: one
		// without parameters gets none, one with a parameter gets the value or its default. The value
		// is not converted, so a float sent to an int parameter fails.
		internal static bool Call(Object _target, string _method, object _value)
		{
			MethodInfo method = Method(_target.GetType(), _method, _value != null);
			if (method == null)
				return false;
			ParameterInfo[] info = method.GetParameters();
			object[] args = info.Length == 0 ? null : new[] { _value == null ? (info[0].HasDefaultValue ? info[0].DefaultValue : null) : _value };
			Guard(() => method.Invoke(_target, BindingFlags.DoNotWrapExceptions, null, args, null));
			return true;
		}

		static MethodInfo Method(Type _type, string _name, bool _one)
		{
			if (!Methods.TryGetValue((_type, _name, _one), out MethodInfo found))
			{
				List<MethodInfo> all = new List<MethodInfo>();
				for (Type type = _type; type != null; type = type.BaseType)
					all.AddRange(type.GetMethods(Any).Where(_m => _m.Name == _name && _m.GetParameters().Length <= 1));
				Methods[(_type, _name, _one)] = found = all.Find(_m => _m.GetParameters().Length == (_one ? 1 : 0)) ?? all.FirstOrDefault();
			}
			return found;
		}

		// Converts a value as the inspector would: numbers and text to the field's type, a game object
		// to its component of the field's type, arrays element by element.
		static object Fit(Type _type, object _value)
		{
			if (_value == null || _type.IsInstanceOfType(_value))
				return _value;
			if (_value is GameObject go && typeof(Component).IsAssignableFrom(_type))
				return go.Comps.FirstOrDefault(_type.IsInstanceOfType);
			if (_value is Array array && _type.IsSZArray)
			{
				Array items = Array.CreateInstance(_type.GetElementType(), array.Length);
				for (int i = 0; i < items.Length; i++)
					items.SetValue(Fit(_type.GetElementType(), array.GetValue(i)), i);
				return items;
			}
			return _value is IConvertible && (_type.IsPrimitive || _type == typeof(string)) ? Convert.ChangeType(_value, _type, CultureInfo.InvariantCulture) : _value;
		}

		static void Guard(Action _action)
		{
			try
			{
				_action();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}
	}
}
