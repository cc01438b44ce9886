// A plain stand-in for the Unity engine: objects, components, scripts and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		internal bool Dead;

		public virtual string name { get; set; }

		internal virtual bool Gone => Dead;

		internal virtual void Erase()
		{
			Dead = true;
		}

		public static bool operator ==(Object _a, Object _b) => _a is null ? _b is null || _b.Gone : _b is null ? _a.Gone : ReferenceEquals(_a, _b);

		public static bool operator !=(Object _a, Object _b) => !(_a == _b);

		public static implicit operator bool(Object _o) => _o != null;

		public override bool Equals(object _o) => (_o == null || _o is Object) && this == (Object)_o;

		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T _original) where T : Object => Clone(_original, null, null, null);

		public static T Instantiate<T>(T _original, Transform _parent) where T : Object => Clone(_original, _parent, null, null);

		public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation, Transform _parent) where T : Object => Clone(_original, _parent, _position, _rotation);

		public static void Destroy(Object _obj, float _t = 0)
		{
			// With no delay the object is erased at once and compares equal to null straight away,
			// whereas Unity destroys it only after the current Update loop.
			if (_t > 0)
				Host.Jobs.Add(new Host.Job { Owner = _obj, Due = Time.Now + _t });
			else if (_obj != null)
				_obj.Erase();
		}

		public static void DontDestroyOnLoad(Object _target)
		{
			GameObject go = _target as GameObject ?? ((Component)_target).gameObject;
			// Marks the whole root as kept even when given a child; Unity applies
			// DontDestroyOnLoad only to root objects and warns otherwise.
			go.transform.root.gameObject.Home = Host.Kept;
		}

		static T Clone<T>(T _original, Transform _parent, Vector3? _position, Quaternion? _rotation) where T : Object
		{
			// Only game objects and components can be cloned here; Unity's Instantiate also clones
			// other objects, such as materials.
			GameObject source = _original as GameObject ?? (_original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Copy(source, _parent, map);
			copy.name = source.name + "(Clone)";
			if (_position != null || _parent == null)
				copy.transform.position = _position ?? source.transform.position;
			if (_rotation != null)
				copy.transform.rotation = _rotation.Value;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform))
					foreach (FieldInfo field in Fields(from.GetType(), true))
						field.SetValue(pair.Value, Dup(field.GetValue(from), map));
			Host.WakeTree(copy);
			return (T)map[_original];
		}

		static GameObject Copy(GameObject _source, Transform _parent, Dictionary<Object, Object> _map)
		{
			GameObject copy = new GameObject(_source.name) { On = _source.On };
			Transform from = _source.transform, to = copy.transform;
			_map[_source] = copy;
			_map[from] = to;
			to.SetParent(_parent, false);
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			to.Angle = from.Angle;
			// iTween components are left out of the copy, while Unity's Instantiate copies every
			// component.
			foreach (Component part in _source.Comps)
				if (!(part is Transform || part is iTween))
					_map[part] = copy.Add(part.GetType(), false);
			foreach (Transform child in from.Kids)
				Copy(child.gameObject, to, _map);
			return copy;
		}

		static object Dup(object _value, Dictionary<Object, Object> _map)
		{
			switch (_value)
			{
				case Material material:
					return new Material { color = material.color };
				case Object obj:
					return _map.TryGetValue(obj, out Object copy) ? copy : obj;
				case Array array when array.Rank == 1:
					Array items = (Array)array.Clone();
					for (int i = 0; i < items.Length; i++)
						items.SetValue(Dup(array.GetValue(i), _map), i);
					return items;
				case IList list when list.GetType().IsGenericType:
					IList copies = (IList)Activator.CreateInstance(list.GetType());
					foreach (object item in list)
						copies.Add(Dup(item, _map));
					return copies;
				case UnityEvent unityEvent:
					UnityEvent calls = (UnityEvent)Activator.CreateInstance(unityEvent.GetType());
					foreach ((Component target, string method) in unityEvent.Calls)
						calls.Calls.Add(((Component)Dup(target, _map), method));
					return calls;
				case RectTransform rect:
					return new RectTransform { rect = rect.rect };
				default:
					return _value;
			}
		}

		// What a scene keeps of a component: every field of the engine's own types; of scripts, the
		// public and [SerializeField] ones (base classes' private ones too), as the engine serializes.
		internal static IEnumerable<FieldInfo> Fields(Type _type, bool _engine)
		{
			for (Type type = _type; type != typeof(Component); type = type.BaseType)
				if (type != typeof(MonoBehaviour))
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (type.Assembly == typeof(Object).Assembly ? _engine : !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
							yield return field;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		internal override bool Gone => Dead || gameObject.Gone;

		internal override void Erase()
		{
			Dead = true;
			gameObject.Comps.Remove(this);
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponents<T>() => gameObject.GetComponents<T>();

		public T GetComponentInChildren<T>(bool _includeInactive = false) => gameObject.GetComponentInChildren<T>(_includeInactive);

		public T[] GetComponentsInChildren<T>(bool _includeInactive = false) => gameObject.GetComponentsInChildren<T>(_includeInactive);

		public void GetComponentsInChildren<T>(List<T> _results) => gameObject.GetComponentsInChildren(_results);

		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

		public void SendMessage(string _method, object _value = null) => gameObject.SendMessage(_method, _value);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool Awoken, Started;

		public static void print(object _message) => Console.WriteLine(_message);

		public void Invoke(string _method, float _time) => Host.Jobs.Add(new Host.Job { Owner = this, Method = _method, Due = Time.Now + _time });

		public void CancelInvoke() => Host.Jobs.RemoveAll(_job => ReferenceEquals(_job.Owner, this) && _job.Method != null);

		/// <summary>
		/// Returns nothing here, whereas Unity returns a Coroutine that StopCoroutine can end.
		/// </summary>
		public void StartCoroutine(IEnumerator _routine) => Host.Step(this, _routine);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class WaitForSeconds
	{
		internal readonly float Seconds;

		public WaitForSeconds(float _seconds)
		{
			Seconds = _seconds;
		}
	}
}
