// Does the engine's part: starts the game, runs its frames and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Registers every scene and window builder before ScreenMain is loaded, then runs one command
	/// per line of standard input until Host.Quit becomes true or input ends, when ReadLine returns
	/// null.
	/// </summary>
	public static void Main(string[] args)
	{
		Scenes.Register();
		SceneManager.LoadSceneAsync("ScreenMain", LoadSceneMode.Additive);
		Host.Run(1);
		string line;
		while(!Host.Quit && (line = Console.ReadLine()) != null)
			Command(line);
	}

	/// <summary>
	/// Splitting drops empty entries, so "  click   ok" gives ["click", "ok"]. Every command that
	/// breaks out of the switch ends with Host.Run(2). The show, help and chained keys paths return
	/// early and skip that call.
	/// </summary>
	public static void Command(string _line)
	{
		string[] words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
			return;
		// The first word begins the trimmed line, so cutting its length leaves the rest with inner
		// spacing kept: "type  hi  there" gives "hi  there".
		string rest = _line.Trim().Substring(words[0].Length).Trim();
		// n is the third word when it parses as an int, else 1, so "click star 3" picks the third
		// object named star.
		int n = words.Length > 2 && int.TryParse(words[2], out int k) ? k : 1;
		switch(words[0])
		{
			case "click":
				GameObject go = words.Length > 1 ? FindObject(words[1], n) : null;
				if(go == null)
					Console.WriteLine("no such object");
				else
					Host.Click(go);
				break;
			case "keys":
				// Key names are taken until the first word that is not a KeyCode. "keys LeftShift
				// click ok" holds LeftShift, then runs "click ok".
				KeyCode[] keys = words.Skip(1).TakeWhile(w => Enum.TryParse(w, out KeyCode _)).Select(Enum.Parse<KeyCode>).ToArray();
				Host.Hold(keys);
				// With words left after the keys, one Host.Frame passes and the remainder runs as
				// its own command. The return avoids a second Host.Run(2), since the inner call
				// makes its own.
				if(keys.Length + 1 < words.Length)
				{
					Host.Frame();
					Command(string.Join(" ", words.Skip(keys.Length + 1)));
					return;
				}
				break;
			case "type":
				// The first InputField in Objects() order is used, so an object in the newest
				// scene wins.
				InputField input = Objects().Select(o => o.GetComponent<InputField>()).FirstOrDefault(i => i != null);
				if(input != null)
					input.text = rest;
				break;
			case "mouse":
				Host.Mouse(Number(words[1]), Number(words[2]));
				break;
			case "wait":
				Host.Run(Number(words[1]));
				break;
			case "scene":
				SceneManager.LoadSceneAsync(rest, LoadSceneMode.Additive);
				break;
			case "show":
				if(words.Length == 1)
					ShowAll();
				else
					Show(FindObject(words[1], n));
				return;
			default:
				Console.WriteLine("commands: click NAME [N] | keys KEY... [COMMAND] | type TEXT | mouse X Y | wait SECONDS | scene NAME | show [NAME [N]]");
				return;
		}
		Host.Run(2);
	}

	/// <summary>
	/// Newest scene first, then the kept objects.
	/// </summary>
	public static GameObject FindObject(string _name, int _n = 1)
	{
		// Matches the exact name or the "(Clone)" name Instantiate gives copies. Skip(_n - 1)
		// returns the nth match, and null when there are fewer.
		return Objects().Where(o => o.name == _name || o.name == _name + "(Clone)").Skip(_n - 1).FirstOrDefault();
	}

	static float Number(string _text)
	{
		// Invariant culture, so "1.5" always reads with a dot.
		return float.Parse(_text, CultureInfo.InvariantCulture);
	}

	static IEnumerable<GameObject> Objects()
	{
		// Scenes are walked from the last in Host.Scenes back to the first, then the scene holding
		// the current EventSystem.
		return Enumerable.Reverse(Host.Scenes).Append(EventSystem.current.gameObject.scene).SelectMany(Roots).SelectMany(Tree);
	}

	static IEnumerable<GameObject> Roots(Scene _scene)
	{
		List<GameObject> roots = new List<GameObject>();
		_scene.GetRootGameObjects(roots);
		return roots;
	}

	static IEnumerable<GameObject> Tree(GameObject _go)
	{
		if(!_go.activeInHierarchy)
			return Enumerable.Empty<GameObject>();
		// Pre-order walk, each object before its children. An inactive object hides its whole
		// subtree.
		return Enumerable.Range(0, _go.transform.childCount).SelectMany(i => Tree(_go.transform.GetChild(i).gameObject)).Prepend(_go);
	}

	static void ShowAll()
	{
		// Unlike Objects(), this lists scenes in Host.Scenes order and leaves out the
		// EventSystem's scene.
		foreach(Scene scene in Host.Scenes)
		{
			Console.WriteLine("[" + scene.name + "]");
			foreach(string line in Collapse(Roots(scene).SelectMany(Tree).Select(Line).Where(l => l != null)))
				Console.WriteLine(line);
		}
	}

	/// <summary>
	/// Only adjacent equal lines merge: a, a, b gives "a (x2)", "b", while a, b, a stays three
	/// lines. n is at least 1, because lines[i] matches itself, so the loop always advances.
	/// </summary>
	static IEnumerable<string> Collapse(IEnumerable<string> _lines)
	{
		string[] lines = _lines.ToArray();
		for(int i = 0, n; i < lines.Length; i += n)
		{
			n = lines.Skip(i).TakeWhile(l => l == lines[i]).Count();
			yield return lines[i] + (n > 1 ? " (x" + n + ")" : "");
		}
	}

	static string Line(GameObject _go)
	{
		string text = TextOf(_go);
		bool click = Clickable(_go);
		// Returns null for objects with neither text nor an enabled click target, which ShowAll
		// drops. Clickable ones are marked with "*".
		return text == null && !click ? null : (click ? "  * " : "    ") + _go.name + (text != null ? ": " + text : "");
	}

	static string TextOf(GameObject _go)
	{
		// TextMesh is tried first, then InputField, then Text. Newlines become " | " so each
		// object stays on one output line.
		return (_go.GetComponent<TextMesh>()?.text ?? _go.GetComponent<InputField>()?.text ?? _go.GetComponent<Text>()?.text)?.Replace("\n", " | ");
	}

	static bool Clickable(GameObject _go)
	{
		Collider2D col = _go.GetComponent<Collider2D>();
		Button button = _go.GetComponent<Button>();
		return (col != null && col.enabled) || (button != null && button.enabled);
	}

	static void Show(GameObject _go)
	{
		if(_go == null)
		{
			Console.WriteLine("no such object");
			return;
		}
		SpriteRenderer r = _go.GetComponent<SpriteRenderer>();
		// Sprites multiply the renderer's alpha by its material's. Other objects take the nearest
		// CanvasGroup on themselves or a parent, else 1.
		float alpha = r != null ? r.color.a * r.material.color.a : _go.GetComponentInParent<CanvasGroup>()?.alpha ?? 1;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: position ({1:0.##}, {2:0.##}), scale ({3:0.##}, {4:0.##}), angle {5:0.#}, sprite {6}, alpha {7:0.##}{8}{9}",
			_go.name, _go.transform.position.x, _go.transform.position.y, _go.transform.localScale.x, _go.transform.localScale.y, _go.transform.eulerAngles.z,
			(r != null ? r.sprite : _go.GetComponent<Image>()?.sprite)?.name ?? "-", alpha, Clickable(_go) ? ", clickable" : "", TextOf(_go) != null ? ", text: " + TextOf(_go) : ""));
		// Only children active by their own flag are named, with runs of equal names collapsed.
		Console.WriteLine("  children: " + string.Join(", ", Collapse(Enumerable.Range(0, _go.transform.childCount).Select(i => _go.transform.GetChild(i).gameObject).Where(c => c.activeSelf).Select(c => c.name))));
	}
}
