// A plain stand-in for the Unity engine: its components and assets; nothing is drawn, a played clip prints a line.
using System;
using System.Buffers.Binary;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		public bool enabled = true;
		public int sortingOrder;

		public Material material => shared ??= new Material();

		public Bounds bounds
		{
			get
			{
				Sprite sprite = (this as SpriteRenderer)?.sprite;
				Vector3 scale = transform.localScale;
				return new Bounds(transform.position, sprite == null ? new Vector3() : new Vector3(sprite.rect.width * Math.Abs(scale.x), sprite.rect.height * Math.Abs(scale.y)) * (1 / sprite.pixelsPerUnit));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public bool HasProperty(string _name) => _name == "_Color";

		public Color GetColor(string _name) => color;

		public void SetColor(string _name, Color _value) => color = _value;
	}

	public class Sprite : Object
	{
		public Rect rect = new Rect(0, 0, 100, 100);
		public float pixelsPerUnit = 100;

		public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot) => new Sprite { name = _texture.name, rect = _rect };
	}

	public enum TextureFormat { ARGB32 = 5 }

	public class Texture2D : Object
	{
		public int width, height;

		public Texture2D(int _width, int _height, TextureFormat _format, bool _mipChain)
		{
			width = _width;
			height = _height;
		}

		/// <summary>
		/// Reads only a width and a height from fixed offsets and stores no pixels, whereas Unity
		/// decodes the whole image into the texture.
		/// </summary>
		public bool LoadImage(byte[] _data)
		{
			if (_data.Length < 24)
				return false;
			width = BinaryPrimitives.ReadInt32BigEndian(_data.AsSpan(16));
			height = BinaryPrimitives.ReadInt32BigEndian(_data.AsSpan(20));
			return true;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class RectTransform
	{
		public Rect rect = new Rect(0, 0, 200, 200);
	}

	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class Camera : Behaviour
	{
		static Camera kept;

		public static Camera main => kept != null ? kept : kept = Host.Keep<Camera>("Main Camera");

		/// <summary>
		/// Divides by 100 and subtracts fixed offsets, ignoring the camera's position, size and the
		/// screen, unlike Unity, which projects the point through the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 _position) => new Vector3(_position.x / 100 - 6.83f, _position.y / 100 - 3.84f, _position.z);
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			public float duration => 1;
		}

		public struct Particle
		{
			public Color startColor;
		}

		public MainModule main => new MainModule();

		/// <summary>
		/// Reports no particles, and SetParticles does nothing, unlike Unity, which copies out and
		/// writes back the live particles.
		/// </summary>
		public int GetParticles(Particle[] _particles) => 0;

		public void SetParticles(Particle[] _particles, int _size)
		{
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;

		public void Play()
		{
			if (clip != null)
				Console.WriteLine("music: " + clip.name);
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip _clip, float _volumeScale = 1)
		{
			if (_clip != null)
				Console.WriteLine("sound: " + _clip.name);
		}
	}

	public class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
		public string text;
	}
}
