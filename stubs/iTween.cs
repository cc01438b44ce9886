// A small working replacement for the iTween library, written from its callers: each tween is an
// iTween component on the tweened object, advanced by its own Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutSine, easeOutSine, easeOutQuad, easeOutQuart, easeOutQuint, easeOutBack, easeInOutBack, easeOutElastic }
	public enum LoopType { none, loop, pingPong }
	enum Kind { Value, Move, Scale, Rotate, Add, Color }

	Kind Mode;
	bool From, Begun, Done, Local;
	Hashtable Args;
	float Clock;
	int Mask;
	Vector3 Origin, Goal;
	Vector3[] Points;

	public static Hashtable Hash(params object[] _args)
	{
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < _args.Length; i += 2)
		{
			// Numbers are kept as floats, as iTween keeps them, so callbacks get floats.
			hash[_args[i]] = _args[i + 1] is int or double ? Convert.ToSingle(_args[i + 1]) : _args[i + 1];
		}
		return hash;
	}

	public static void ValueTo(GameObject _target, Hashtable _args) => Launch(_target, _args, Kind.Value);
	public static void MoveTo(GameObject _target, Hashtable _args) => Launch(_target, _args, Kind.Move);
	public static void MoveFrom(GameObject _target, Hashtable _args) => Launch(_target, _args, Kind.Move, true);
	public static void ScaleTo(GameObject _target, Hashtable _args) => Launch(_target, _args, Kind.Scale);
	public static void ScaleFrom(GameObject _target, Hashtable _args) => Launch(_target, _args, Kind.Scale, true);
	public static void RotateTo(GameObject _target, Hashtable _args) => Launch(_target, _args, Kind.Rotate);
	public static void RotateAdd(GameObject _target, Hashtable _args) => Launch(_target, _args, Kind.Add);
	public static void ColorTo(GameObject _target, Hashtable _args) => Launch(_target, _args, Kind.Color);

	// Nothing is drawn, so there is no camera fade.
	public static void CameraFadeAdd() { }
	public static void CameraFadeFrom(float _amount, float _time) { }

	public static void Stop(GameObject _target, bool _includechildren = false)
	{
		foreach (iTween tween in _includechildren ? _target.GetComponentsInChildren<iTween>(true) : _target.GetComponents<iTween>())
		{
			if (!tween.Done)
			{
				tween.Kill();
			}
		}
	}

	static void Launch(GameObject _target, Hashtable _args, Kind _mode, bool _from = false)
	{
		iTween tween = _target.AddComponent<iTween>();
		tween.Args = _args;
		tween.Mode = _mode;
		tween.From = _from;
	}

	void Kill()
	{
		Done = true;
		Destroy(this);
	}

	float Num(string _key, float _default) => Args[_key] == null ? _default : Convert.ToSingle(Args[_key]);

	T Pick<T>(string _key, T _default) where T : struct, Enum => Args[_key] == null ? _default : Enum.Parse<T>(Args[_key].ToString(), true);

	GameObject Target(string _key) => Args[_key] as GameObject ?? gameObject;

	void Update()
	{
		if (Done)
		{
			return;
		}
		// iTween can step on unscaled time through ignoretimescale; here the scaled step is always
		// used.
		Clock += Time.deltaTime;
		// Only time sets the duration; iTween's speed argument is not read here.
		float delay = Num("delay", 0), duration = Num("time", 1);
		if (Clock < delay)
		{
			return;
		}
		if (!Begun)
		{
			Begin();
		}
		float p = duration > 0 ? (Clock - delay) / duration : 1;
		LoopType loop = Pick("looptype", LoopType.none);
		if (loop == LoopType.loop)
		{
			p %= 1;
		}
		else if (loop == LoopType.pingPong)
		{
			p = 1 - Math.Abs(p % 2 - 1);
		}
		// Linear is the default here, where iTween falls back to easeOutExpo, a curve this stub
		// lacks.
		Apply(Curve(Pick("easetype", EaseType.linear), Math.Min(p, 1)));
		if (p >= 1 && loop == LoopType.none)
		{
			GameObject target = Target("oncompletetarget");
			Kill();
			if (Args["oncomplete"] is string method)
			{
				if (Args.ContainsKey("oncompleteparams"))
				{
					target.SendMessage(method, Args["oncompleteparams"]);
				}
				else
				{
					target.SendMessage(method);
				}
			}
		}
	}

	void Begin()
	{
		Begun = true;
		Local = Args["islocal"] is true;
		Points = Args["path"] as Vector3[];
		Mask = Points == null ? 0 : 7;
		Vector3 now = Read(), to = now;
		switch (Mode)
		{
			case Kind.Value:
				now = new Vector3(Num("from", 0), 0, 0);
				to = new Vector3(Num("to", 0), 0, 0);
				Mask = 1;
				break;
			case Kind.Color:
				// Only alpha is tweened, taken from a or alpha, while iTween's ColorTo also moves
				// r, g and b and takes a color argument.
				to = new Vector3(Num("a", Num("alpha", now.x)), 0, 0);
				Mask = 1;
				break;
			case Kind.Add:
				to = now + (Args["amount"] is Vector3 amount ? amount : Given(new Vector3()));
				Mask = 7;
				break;
			default:
				if (Args["scale"] is Vector3 scale)
				{
					to = scale;
					Mask = 7;
				}
				to = Given(to);
				if (Mode == Kind.Rotate)
				{
					to = now + new Vector3(Turn(now.x, to.x), Turn(now.y, to.y), Turn(now.z, to.z));
				}
				break;
		}
		Origin = From ? to : now;
		Goal = From ? now : to;
		// The jump to the start waits for the delay here, while iTween's From calls set it at
		// once.
		if (From)
		{
			Apply(0);
		}
	}

	Vector3 Given(Vector3 _v)
	{
		Mask |= (Args["x"] != null ? 1 : 0) | (Args["y"] != null ? 2 : 0) | (Args["z"] != null ? 4 : 0);
		return new Vector3(Num("x", _v.x), Num("y", _v.y), Num("z", _v.z));
	}

	static float Turn(float _from, float _to) => ((_to - _from) % 360 + 540) % 360 - 180;

	Vector3 Read()
	{
		switch (Mode)
		{
			case Kind.Value: return new Vector3();
			case Kind.Move: return Local ? transform.localPosition : transform.position;
			case Kind.Scale: return transform.localScale;
			case Kind.Color: return new Vector3(GetComponent<Renderer>().material.color.a, 0, 0);
			default: return transform.eulerAngles;
		}
	}

	void Apply(float _e)
	{
		if (Mode == Kind.Value)
		{
			float value = Mix(1, Origin.x, Goal.x, 0, _e);
			if (Args["onupdate"] is Action<float> action)
			{
				action(value);
			}
			else if (Args["onupdate"] is string method)
			{
				Target("onupdatetarget").SendMessage(method, value);
			}
			return;
		}
		if (Mask == 0)
		{
			return;
		}
		Vector3 v = Read();
		if (Points != null)
		{
			// Straight segments between the points, where iTween follows a Catmull-Rom curve
			// through them.
			float s = _e * (Points.Length - 1);
			int i = Math.Clamp((int)s, 0, Points.Length - 2);
			v = Points[i] + (Points[i + 1] - Points[i]) * (s - i);
		}
		else
		{
			v = new Vector3(Mix(1, Origin.x, Goal.x, v.x, _e), Mix(2, Origin.y, Goal.y, v.y, _e), Mix(4, Origin.z, Goal.z, v.z, _e));
		}
		switch (Mode)
		{
			case Kind.Move:
				if (Local)
				{
					transform.localPosition = v;
				}
				else
				{
					transform.position = v;
				}
				break;
			case Kind.Scale:
				transform.localScale = v;
				break;
			case Kind.Color:
				Material material = GetComponent<Renderer>().material;
				Color c = material.color;
				material.color = new Color(c.r, c.g, c.b, v.x);
				break;
			default:
				transform.eulerAngles = v;
				break;
		}
	}

	float Mix(int _bit, float _from, float _to, float _keep, float _e) => (Mask & _bit) != 0 ? _from + (_to - _from) * _e : _keep;

	static float Curve(EaseType _ease, float _t)
	{
		const float back = 1.70158f, back2 = back * 1.525f;
		float u = _t - 1, s = _t * 2;
		switch (_ease)
		{
			case EaseType.easeInOutSine: return (1 - MathF.Cos(MathF.PI * _t)) / 2;
			case EaseType.easeOutSine: return MathF.Sin(MathF.PI * _t / 2);
			case EaseType.easeOutQuad: return 1 - u * u;
			case EaseType.easeOutQuart: return 1 - u * u * u * u;
			case EaseType.easeOutQuint: return 1 + u * u * u * u * u;
			case EaseType.easeOutBack: return 1 + u * u * ((back + 1) * u + back);
			case EaseType.easeInOutBack:
				return s < 1 ? s * s * ((back2 + 1) * s - back2) / 2 : ((s - 2) * (s - 2) * ((back2 + 1) * (s - 2) + back2) + 2) / 2;
			case EaseType.easeOutElastic: return _t >= 1 ? 1 : 1 + MathF.Pow(2, -10 * _t) * MathF.Sin((10 * _t - 0.75f) * MathF.PI * 2 / 3);
			default: return _t;
		}
	}
}
