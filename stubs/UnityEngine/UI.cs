// A plain stand-in for the Unity engine: UI components, events and the event system.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		internal readonly List<(Component Target, string Method)> Calls = new List<(Component, string)>();
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction _call) => listeners.Add(_call);

		public void Invoke()
		{
			foreach ((Component target, string method) in Calls.ToArray())
				if (target != null)
					target.SendMessage(method);
			foreach (UnityAction listener in listeners.ToArray())
				listener();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize = 20;
		public RectTransform rectTransform = new RectTransform();

		/// <summary>
		/// Unlike Unity, which measures the laid-out text, this grows in whole steps of the font
		/// size with character count: size 20 and 30 characters give 20 * (1 + 600 / 600) = 40.
		/// </summary>
		public float preferredHeight => fontSize * (1 + (text ?? "").Length * fontSize / 600);
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public struct SpriteState
	{
		public Sprite disabledSprite;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public SpriteState spriteState;
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		static EventSystem kept;

		public static EventSystem current => kept != null ? kept : kept = Host.Keep<EventSystem>("EventSystem");
	}
}
