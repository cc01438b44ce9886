// A plain stand-in for the Unity engine: values, maths, time, input and the screen.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float _x, float _y)
		{
			x = _x;
			y = _y;
		}

		public static implicit operator Vector3(Vector2 _v) => new Vector3(_v.x, _v.y, 0);

		public static implicit operator Vector2(Vector3 _v) => new Vector2(_v.x, _v.y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float _x, float _y, float _z = 0)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public static Vector3 one => new Vector3(1, 1, 1);

		public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);

		public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);

		public static Vector3 operator *(Vector3 _a, float _k) => new Vector3(_a.x * _k, _a.y * _k, _a.z * _k);

		public static bool operator ==(Vector3 _a, Vector3 _b)
		{
			Vector3 d = _a - _b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
		}

		public static bool operator !=(Vector3 _a, Vector3 _b) => !(_a == _b);

		public override bool Equals(object _o) => _o is Vector3 other && other == this;

		public override int GetHashCode() => HashCode.Combine(x, y, z);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float _x, float _y, float _z, float _w)
		{
			x = _x;
			y = _y;
			z = _z;
			w = _w;
		}

		/// <summary>
		/// Only the z angle is given, and it falls between -360 and 360, where Unity gives all
		/// three angles in 0 to 360.
		/// </summary>
		public Vector3 eulerAngles => new Vector3(0, 0, 2 * MathF.Atan2(z, w) * 180 / MathF.PI);

		/// <summary>
		/// x and y are ignored, unlike Unity.
		/// </summary>
		public static Quaternion Euler(float _x, float _y, float _z) => new Quaternion(0, 0, MathF.Sin(_z * MathF.PI / 360), MathF.Cos(_z * MathF.PI / 360));
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float _r, float _g, float _b, float _a = 1)
		{
			r = _r;
			g = _g;
			b = _b;
			a = _a;
		}

		public static Color white => new Color(1, 1, 1);

		public static Color green => new Color(0, 1, 0);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float _x, float _y, float _width, float _height)
		{
			x = _x;
			y = _y;
			width = _width;
			height = _height;
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 _center, Vector3 _size)
		{
			center = _center;
			size = _size;
		}
	}

	public static class Mathf
	{
		public static float Abs(float _f) => Math.Abs(_f);

		public static float Atan(float _f) => MathF.Atan(_f);
	}

	public static class Random
	{
		/// <summary>
		/// A fixed seed, so every run draws the same numbers, unlike Unity.
		/// </summary>
		internal static System.Random Rng = new System.Random(0);

		public static int Range(int _min, int _max) => _max > _min ? Rng.Next(_min, _max) : _min;

		public static float Range(float _min, float _max) => _min + (float)Rng.NextDouble() * (_max - _min);
	}

	public static class Time
	{
		internal static double Now;
		public static float timeScale = 1;

		/// <summary>
		/// A fixed frame step, where Unity measures the real frame time.
		/// </summary>
		public static float deltaTime => timeScale / 30;
	}

	public enum KeyCode { None, KeypadPlus, KeypadMinus, LeftShift, RightShift, LeftControl, RightControl }

	public static class Input
	{
		internal static HashSet<KeyCode> Held = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode _key) => Held.Contains(_key);

		/// <summary>
		/// True for as long as the key is held, not only on the frame it is pressed as in Unity.
		/// </summary>
		public static bool GetKeyDown(KeyCode _key) => Held.Contains(_key);
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed here, where Unity reports the real display.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = 1366, height = 768 };
	}
}
