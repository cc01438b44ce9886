// A plain stand-in for the Unity engine: game objects and transforms (parents' rotation and scale are not applied).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> Comps = new List<Component>();
		internal readonly bool Asset = Host.Target == Host.Assets;
		internal Scene Home = Host.Home();
		internal bool On = true;

		public GameObject(string _name = "New Game Object")
		{
			name = _name;
			transform = new Transform { gameObject = this };
			Comps.Add(transform);
			if (!Asset)
				Host.Objects.Add(this);
		}

		public Transform transform { get; }

		public GameObject gameObject => this;

		public Scene scene => transform.root.gameObject.Home;

		public bool activeSelf => On;

		public bool activeInHierarchy => On && !Dead && (transform.parent == null ? !Asset : transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find(string _name) => Host.Objects.FirstOrDefault(_go => _go.name == _name && _go.activeInHierarchy);

		public void SetActive(bool _value)
		{
			On = _value;
			// Only Awake runs, and only on scripts not yet woken; unlike Unity, no OnEnable or
			// OnDisable is ever sent on activation or deactivation.
			if (_value)
				Host.WakeTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)Add(typeof(T), true);

		internal Component Add(Type _type, bool _wake)
		{
			Component part = (Component)Activator.CreateInstance(_type);
			part.gameObject = this;
			Comps.Add(part);
			if (part is MonoBehaviour script && !Asset)
			{
				Host.Scripts.Add(script);
				if (_wake)
					Host.Wake(script);
			}
			return part;
		}

		public T GetComponent<T>() => Comps.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => Comps.OfType<T>().ToArray();

		public T GetComponentInChildren<T>(bool _includeInactive = false) => Tree<T>(_includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool _includeInactive = false) => Tree<T>(_includeInactive).ToArray();

		public void GetComponentsInChildren<T>(List<T> _results)
		{
			_results.Clear();
			_results.AddRange(Tree<T>(false));
		}

		public T GetComponentInParent<T>()
		{
			for (Transform up = transform; up != null; up = up.parent)
				foreach (T part in up.gameObject.Comps.OfType<T>())
					return part;
			return default;
		}

		internal IEnumerable<T> Tree<T>(bool _all)
		{
			if (!_all && !activeInHierarchy)
				yield break;
			foreach (T part in Comps.OfType<T>())
				yield return part;
			foreach (Transform child in transform.Kids)
				foreach (T part in child.gameObject.Tree<T>(_all))
					yield return part;
		}

		public void SendMessage(string _method, object _value = null)
		{
			if (!Send(_method, _value))
				Console.WriteLine("SendMessage " + _method + " has no receiver!");
		}

		internal bool Send(string _method, object _value)
		{
			bool found = false;
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
				found |= Host.Call(script, _method, _value);
			return found;
		}

		internal override void Erase()
		{
			transform.parent?.Kids.Remove(transform);
			Die();
			Host.Objects.RemoveAll(_go => _go.Dead);
		}

		void Die()
		{
			Dead = true;
			foreach (Transform child in transform.Kids)
				child.gameObject.Die();
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> Kids = new List<Transform>();
		internal Transform Up;
		internal float Angle;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => Up; set => SetParent(value); }

		public Transform root => Up == null ? this : Up.root;

		public int childCount => Kids.Count;

		public Vector3 position
		{
			get => Up == null ? localPosition : Up.position + localPosition;
			set => localPosition = Up == null ? value : value - Up.position;
		}

		public Quaternion rotation { get => Quaternion.Euler(0, 0, Angle); set => Angle = value.eulerAngles.z; }

		/// <summary>
		/// Returns the accumulated z angle, which may be negative or above 360, whereas Unity
		/// reports eulerAngles within 0 to 360.
		/// </summary>
		public Vector3 eulerAngles { get => new Vector3(0, 0, Angle); set => Angle = value.z; }

		public Transform GetChild(int _index) => Kids[_index];

		/// <summary>
		/// Only the z part turns and x and y are dropped, unlike Unity, which rotates about all
		/// three axes.
		/// </summary>
		public void Rotate(Vector3 _eulers) => Angle += _eulers.z;

		public void Rotate(float _x, float _y, float _z) => Angle += _z;

		public void SetParent(Transform _parent, bool _worldPositionStays = true)
		{
			Vector3 at = position;
			gameObject.Home = gameObject.scene;
			Up?.Kids.Remove(this);
			Up = _parent;
			_parent?.Kids.Add(this);
			if (_worldPositionStays)
				position = at;
		}
	}
}
