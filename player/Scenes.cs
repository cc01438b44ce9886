// Does the engine's part: the objects each scene and prefab holds, as the editor saves them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	static readonly string[] Tracks = { "track_1", "track_2" };

	/// <summary>
	/// Each call hands Host a name and a build lambda. For screens, the lambda returns name/value
	/// pairs that Screen&lt;T&gt; sets on the screen component, so the names must match that
	/// component's fields.
	/// </summary>
	public static void Register()
	{
		// ScreenMain is the one screen Screen<T> builds without a back button, so _back is null
		// here.
		Screen<ScreenMain>((_r, _back) =>
		{
			GameObject[] layers = Enumerable.Range(0, 4).Select(i => Spr("parallax_" + i, _r, 0, 0).gameObject).ToArray();
			// Four flags at x = 2.6i - 6.5: -3.9, -1.3, 1.3 and 3.9.
			for(int i = 1; i < 5; ++i)
				Spr("back_flag_" + i, _r, i * 2.6f - 6.5f, 2.8f);
			Spr("game_logo", _r, 0, 1.8f);
			// Btns lowers each button by 0.9, because its index steps by two per pair: play at
			// 0.4, free at -0.5, down to exit at -4.1.
			Btns(_r, _r, 0, 0.4f, "button_play", "OpenMap", "button_free", "OpenFree", "button_profiles", "OpenProfiles",
				"button_settings", "OpenSettings", "button_help", "OpenHelp", "button_exit", "OpenExit");
			return new object[] { "WelcomePlayer", Label("welcome", _r, 0, 1), "GroupParallax", layers };
		});
		Screen<ScreenMap>((_r, _back) =>
		{
			// The back button has no parent, so the root's first child here is back_image, and
			// this stretches the background.
			_r.transform.GetChild(0).localScale = new Vector3(13.66f, 15.36f, 1);
			// Five packs give the point 15 sprites, point_0 to point_14.
			ButtonMapPoint point = Btn<ButtonMapPoint>("point", _r, 0, 0, _r, "OpenLevelNum", "", 5);
			SpriteRenderer hero = Spr("hero", _r, 0, 0);
			// A null parent leaves these at the scene root, outside the screen object.
			Spr("attn_book", null, 5.3f, 1.2f);
			Spr("attn_shop", null, 5.3f, 2.1f);
			// Birds at x -3, 0 and 3.
			for(int i = 1; i < 4; ++i)
				Spr("bird" + i, null, i * 3 - 6, 2.5f);
			Btns(null, _r, 6, 2.1f, "button_shop", "OpenShop", "button_book", "OpenBook");
			Btn<SpriteButton>("button_play", null, 6, 0.3f, _r, "OpenLevelNum", "-1");
			return new object[] { "OriginalPoint", point, "Hero", hero, "Bank", Label("bank", null, -4.5f, 3.3f),
				"ScrollButton", Btn<SpriteButton>("button_scroll", null, 6, -3, _r, "Scroll", "", 2) };
		});
		Screen<ScreenShop>((_r, _back) =>
		{
			// Each kind makes four buttons at x -5.5, -4, -2.5 and -1, with parameters "0" to "3".
			// Each icon child loads icon_0 to icon_2, one per ExtraIcon.Type value, which
			// ExtraIcon.Set uses as an index.
			Func<string, string, int, float, SpriteButtonUpgrade[]> ups = (_kind, _onUp, _packs, _y) => Enumerable.Range(0, 4).Select(i =>
			{
				SpriteButtonUpgrade b = Btn<SpriteButtonUpgrade>("button_" + _kind + "_" + (i + 1), _r, i * 1.5f - 5.5f, _y, _r, _onUp, i.ToString(), _packs);
				Add<ExtraIcon>(Spr("icon", b.gameObject, 0.4f, 0.4f).gameObject, "Icons", Blank("icon_", 3));
				return b;
			}).ToArray();
			// Nine trophies from x -5.2 to 5.2 in steps of 1.3. Each starts on the first of its
			// two sprites, with a count label 0.5 below.
			for(int i = 0; i < 9; ++i)
			{
				SpriteRenderer t = Spr("trophy_" + (i + 1), _r, i * 1.3f - 5.2f, -3);
				Sprite[] sprites = Blank(t.name + "_", 2);
				t.sprite = sprites[0];
				Add<Trophy>(t.gameObject, "Sprites", sprites, "Count", Label("count", t.gameObject, 0, -0.5f));
			}
			return new object[] { "OriginalDecor", Spr("decor", _r, 0, 0), "BonusBuffs", ups("buff", "UpgradeBonus", 3, 1.5f),
				"DecorBuffs", ups("decor", "UpgradeDecor", 1, -0.5f), "Bank", Label("bank", _r, -4.5f, 3.3f) };
		});
		Screen<ScreenBook>((_r, _back) =>
		{
			// Seven bookmarks from y 2.6 down to -2.2, each passing its number "1" to "7" and
			// carrying a text label.
			GameObject[] marks = Enumerable.Range(1, 7).Select(i =>
			{
				GameObject m = Btn<SpriteButton>("bookmark_" + i, _r, 5.8f, 3.4f - i * 0.8f, _r, "ShowInfo", i.ToString()).gameObject;
				Label("text", m, 0, 0);
				return m;
			}).ToArray();
			return new object[] { "StoryImage", Spr("story_image", _r, -2.5f, 0.5f), "StoryIcons", Blank("story_", 7), "WikiIcons", Blank("wiki_", 6),
				"StoryText", Txt("story_text", _r, 2.5f, 0.5f), "Bookmarks", marks,
				"ButtonLeft", Btn<SpriteButton>("button_left", _r, -5, -3, _r, "ShiftLeft"), "ButtonRight", Btn<SpriteButton>("button_right", _r, 5, -3, _r, "ShiftRight"),
				"ButtonPlay", Btn<SpriteButton>("button_play", _r, -2.5f, -2.2f, _r, "PlayComics"),
				"NumLeft", Label("num_left", _r, -2.5f, -3.3f), "NumRight", Label("num_right", _r, 2.5f, -3.3f) };
		});
		Screen<ScreenComix>((_r, _back) =>
		{
			_r.AddComponent<BoxCollider2D>();
			return new object[] { "StoryText", Label("story_text", _r, 0, -3.3f), "ButtonNext", Btn<SpriteButton>("button_next", _r, 6, -3.3f, _r, "Next"),
				"ButtonClose", _back, "Dummy", Spr("dummy", _r, 0, 0) };
		});
		// Free play and help use the same paged layout from Pages.
		Screen<ScreenFree>((_r, _back) => Pages(_r));
		Screen<ScreenHelp>((_r, _back) => Pages(_r));
		Screen<ScreenSolitaire>((_r, _back) =>
		{
			Label("title", _r, 0, 3.3f, "Solitaire");
			return new object[0];
		});
		Screen<ScreenMosaics>((_r, _back) =>
		{
			GameObject hud = Obj("hud", _r, 0, 0);
			// The mistakes sprite sits inside its frame, so the frame's position places both.
			SpriteRenderer mistakes = Spr("mistakes", Spr("mistakes_frame", hud, 5.6f, 2.9f).gameObject, 0, 0);
			Spr("mark", mistakes.gameObject, 0, 0);
			Btn<SpriteButton>("button_restart", hud, 6.2f, -3.3f, _r, "Restart");
			SpriteRenderer digit = Spr("digit", _r, 0, 0);
			GameObject pet = Obj("pet", _r, -5.5f, -2.6f);
			Spr("tail", pet, 0.4f, 0);
			Spr("body", pet, 0, 0);
			GameObject head = Spr("head", pet, 0, 0.6f).gameObject;
			foreach(string part in new[] { "ears", "eyes", "pupils", "eyelids", "mouth" })
				Spr(part, head, 0, 0);
			pet.AddComponent<Pet>();
			GameObject wheel = Obj("wheel", _r, 5, -1.2f);
			// Six wheel colours, each a clickable sprite with glow and tick children set on its
			// ColorButton.
			for(int i = 1; i < 7; ++i)
			{
				GameObject c = Spr("color_" + i, wheel, 0, 0).gameObject;
				c.AddComponent<BoxCollider2D>();
				Add<ColorButton>(c, "Glow", Spr("glow", c, 0, 0), "Tick", Spr("tick", c, 0, 0));
			}
			// CellBase and DigitBase are the single objects ScreenMosaics.Start clones per cell
			// and digit. imagesCells and DigitSprites are indexed by colour and by count.
			return new object[] { "Wheel", Add<ColorWheel>(wheel, "sprites", Blank("wheel_", 8)),
				"Mistakes", Add<MistakeCounter>(mistakes.gameObject, "Frames", Blank("mistake_", 2)),
				"CellBase", Btn<SpriteButton>("cell", _r, 0, 0, _r, "OpenCell"), "DigitBase", Add<Digit>(digit.gameObject, "strike", Spr("strike", digit.gameObject, 0, 0)),
				"imagesCells", Blank("mosaic_", 8), "DigitSprites", Blank("digit_", 16) };
		}, _s => _s.GetComponentInChildren<ColorWheel>().Scene = _s);

		// Win's number is how many label Text objects the window gets.
		Win<WInfo>("WindowInfo", 1, (_w, _c) => Buttons(_w, _c, "button_ok", "Close"));
		Win<WConfirm>("WindowConfirm", 1, (_w, _c) => Buttons(_w, _c, "button_ok", "OK", "button_cancel", "Close"));
		// Shared by WindowEdit and WindowProfiles. ButtonCancel gets the cancel button, because
		// Buttons returns the last one made.
		Action<GameObject, WEdit> edit = (_w, _c) =>
		{
			InputField input = Obj("input_name", _w, 0, 0).AddComponent<InputField>();
			Txt("text", input.gameObject, 0, 0);
			Set(_c, "Name", input, "ButtonCancel", Buttons(_w, _c, "button_ok", "OK", "button_cancel", "Close"));
		};
		// T is taken from edit's type, WEdit.
		Win("WindowEdit", 1, edit);
		Win<WProfiles>("WindowProfiles", 1, (_w, _c) =>
		{
			Set(_c, "List", Txt("list", _w, 0, 1));
			edit(_w, _c);
		});
		Win<WSettings>("WindowSettings", 0, (_w, _c) =>
		{
			// Each toggle's caption Text is stored so its label can be changed later.
			Set(_c, "Music", Caption(Buttons(_w, _c, "button_music", "ToggleMusic")), "Sound", Caption(Buttons(_w, _c, "button_sound", "ToggleSound")));
			Buttons(_w, _c, "button_ok", "Close");
		});
		Win<WHelp>("WindowHelp", 2, (_w, _c) => Buttons(_w, _c, "button_next", "Next", "button_close", "Close"));
		Win<WStory>("WindowStory", 2, (_w, _c) =>
		{
			Set(_c, "Pic", Img("picture", _w, -3, 0));
			Buttons(_w, _c, "button_close", "Close");
		});
		// This window's parts are assigned to its fields directly instead of through Set.
		Win<WUpgradePopup>("WindowUpgrade", 0, (_w, _c) =>
		{
			_c.Images = new[] { Img("image_now", _w, -1, 0.5f), Img("image_next", _w, 1, 0.5f) };
			_c.TextComment = Txt("comment", _w, 0, -0.5f);
			_c.ButtonUpgrade = Buttons(_w, _c, "button_upgrade", "Upgrade");
			_c.ButtonUpgrade.spriteState = new SpriteState { disabledSprite = Resources.Load<Sprite>("button_upgrade_off") };
			Buttons(_w, _c, "button_close", "Close");
		});
		Win<WSummary>("WindowSummary", 4, (_w, _c) =>
		{
			_w.AddComponent<CanvasGroup>();
			_w.AddComponent<Image>();
			Set(_c, "Stars", Enumerable.Range(1, 3).Select(i => Img("star_" + i, _w, i - 2, 1.5f)).ToArray());
			Buttons(_w, _c, "button_close", "Close");
			// The picture goes under the window root, beside the inner window, not inside it.
			GameObject pic = Obj("picture", _w.transform.parent.gameObject, 0, 0);
			pic.AddComponent<CanvasGroup>();
			Img("cell", pic, 0, 0);
			Set(_c, "Picture", pic.AddComponent<WSummaryPicture>());
		});
		Host.Prefab("ParticlesRing", () =>
		{
			GameObject ring = Obj("ParticlesRing", null, 0, 0);
			ring.AddComponent<ParticleSystem>();
			ring.AddComponent<ParticleSystemRenderer>();
			return ring;
		});
	}

	/// <summary>
	/// T goes on last, after its children, so that their Start runs before its own.
	/// </summary>
	static void Screen<T>(Func<GameObject, SpriteButton, object[]> _build, Action<T> _bind = null) where T : ScreenBase
	{
		// The scene is registered under the class name, so ScreenMain here is the name Program
		// loads.
		string name = typeof(T).Name;
		Host.Scene(name, () =>
		{
			// Every screen scene gets its own camera at the scene root.
			Camera cam = Obj("camera", null, 0, 0).AddComponent<Camera>();
			GameObject root = Obj(name, null, 0, 0);
			// The back button stays at the scene root, top left, and calls Close on the screen
			// object.
			SpriteButton back = typeof(T) == typeof(ScreenMain) ? null : Btn<SpriteButton>("button_back", null, -6.2f, 3.2f, root, "Close");
			SpriteRenderer image = Spr("back_image", root, 0, 0);
			// Sorting order -10 keeps the background behind sprites left at the default order.
			image.sortingOrder = -10;
			// _build runs before Add<T>, and its pairs are set as soon as T is added.
			T screen = Add<T>(root, _build(root, back));
			Set(screen, "BackImage", image, "SceneCamera", cam, "MusicTracks", Tracks);
			_bind?.Invoke(screen);
		});
	}

	static void Win<T>(string _name, int _labels, Action<GameObject, T> _parts) where T : Component
	{
		Host.Prefab(_name, () =>
		{
			// The root holds the Canvas, CanvasGroup and T. The inner "window" has its own Canvas
			// and receives the labels and parts, so _parts gets w, not the root.
			GameObject root = Obj(_name, null, 0, 0);
			root.AddComponent<Canvas>();
			root.AddComponent<CanvasGroup>();
			T window = root.AddComponent<T>();
			GameObject w = Obj("window", root, 0, 0);
			w.AddComponent<Canvas>();
			for(int i = 0; i < _labels; ++i)
				Txt("label_" + i, w, 0, 1.5f - i);
			_parts(w, window);
			return root;
		});
	}

	static object[] Pages(GameObject _root)
	{
		GameObject group = Obj("scroll_group", _root, 0, 0);
		// The frame is the level button copied for each page entry, with icon, lock, tick and new
		// markers as children.
		SpriteButtonFrame frame = Btn<SpriteButtonFrame>("frame", group, 0, 0, _root, "OpenLevel");
		Set(frame, "Icon", Spr("icon", frame.gameObject, 0, 0), "Lock", Spr("lock", frame.gameObject, 0, 0).gameObject,
			"Tick", Spr("tick", frame.gameObject, 0.8f, -0.6f).gameObject, "New", Spr("new", frame.gameObject, -0.8f, 0.6f).gameObject);
		return new object[] { "LevelButton", frame, "ScrollGroup", group,
			"ButtonLeft", Btn<SpriteButton>("button_left", _root, -6.2f, 0, _root, "ShiftLeft"), "ButtonRight", Btn<SpriteButton>("button_right", _root, 6.2f, 0, _root, "ShiftRight"),
			"LabelPages", Label("pages", _root, 0, -3.5f), "LabelTitle", Label("title", _root, 0, 3.3f) };
	}

	static GameObject Obj(string _name, GameObject _parent, float _x, float _y)
	{
		GameObject go = new GameObject(_name);
		if(_parent != null)
			go.transform.SetParent(_parent.transform);
		// Position is set after parenting, so _x and _y are relative to the parent when there is
		// one.
		go.transform.localPosition = new Vector3(_x, _y, 0);
		return go;
	}

	static void Set(Component _c, params object[] _fields)
	{
		// Arguments alternate field name and value, each pair going to Host.Set.
		for(int i = 0; i < _fields.Length; i += 2)
			Host.Set(_c, (string)_fields[i], _fields[i + 1]);
	}

	static T Add<T>(GameObject _go, params object[] _fields) where T : Component
	{
		T c = _go.AddComponent<T>();
		Set(c, _fields);
		return c;
	}

	static SpriteRenderer Spr(string _name, GameObject _parent, float _x, float _y)
	{
		SpriteRenderer r = Obj(_name, _parent, _x, _y).AddComponent<SpriteRenderer>();
		// The sprite is loaded from Resources under the object's own name.
		r.sprite = Resources.Load<Sprite>(_name);
		return r;
	}

	static Sprite[] Blank(string _prefix, int _count)
	{
		// Loads prefix0 up to prefix(count - 1): ("icon_", 3) gives icon_0, icon_1 and icon_2.
		return Enumerable.Range(0, _count).Select(i => Resources.Load<Sprite>(_prefix + i)).ToArray();
	}

	/// <summary>
	/// A button of n packs gets 3n sprites named name_0 onward and shows the first. _onUp and
	/// _param name the method on _target and its string argument, as ScreenMosaics' OpenCell
	/// receives "x y".
	/// </summary>
	static T Btn<T>(string _name, GameObject _parent, float _x, float _y, GameObject _target, string _onUp, string _param = "", int _packs = 1) where T : SpriteButton
	{
		SpriteRenderer r = Spr(_name, _parent, _x, _y);
		// The collider is what makes the sprite clickable; Program's Clickable tests for it.
		r.gameObject.AddComponent<BoxCollider2D>();
		T b = r.gameObject.AddComponent<T>();
		b.sprites = Blank(_name + "_", _packs * 3);
		r.sprite = b.sprites[0];
		b.parent = _target;
		b.onUp = _onUp;
		b.onUpParameter = _param;
		return b;
	}

	static void Btns(GameObject _parent, GameObject _target, float _x, float _y, params string[] _pairs)
	{
		// All buttons share _x and go down 0.9 per button.
		for(int i = 0; i < _pairs.Length; i += 2)
			Btn<SpriteButton>(_pairs[i], _parent, _x, _y - i * 0.45f, _target, _pairs[i + 1]);
	}

	static TextMesh Label(string _name, GameObject _parent, float _x, float _y, string _text = "")
	{
		TextMesh t = Obj(_name, _parent, _x, _y).AddComponent<TextMesh>();
		t.text = _text;
		return t;
	}

	static Text Txt(string _name, GameObject _parent, float _x, float _y, string _text = "")
	{
		Text t = Obj(_name, _parent, _x, _y).AddComponent<Text>();
		t.text = _text;
		return t;
	}

	static Image Img(string _name, GameObject _parent, float _x, float _y)
	{
		Image i = Obj(_name, _parent, _x, _y).AddComponent<Image>();
		i.sprite = Resources.Load<Sprite>(_name);
		return i;
	}

	/// <summary>
	/// UI buttons (name, method pairs) calling _target's method on click, each with its caption as a
	/// Text child; gives the last one.
	/// </summary>
	static Button Buttons(GameObject _parent, Component _target, params string[] _pairs)
	{
		Button b = null;
		for(int i = 0; i < _pairs.Length; i += 2)
		{
			// Buttons sit at x -1, 1, 3 and so on, all at y -1.5. Each caption shows the method
			// name it calls.
			Image image = Img(_pairs[i], _parent, i - 1, -1.5f);
			b = image.gameObject.AddComponent<Button>();
			Txt("caption", image.gameObject, 0, 0, _pairs[i + 1]);
			Host.OnClick(b, _target, _pairs[i + 1]);
		}
		return b;
	}

	static Text Caption(Button _button)
	{
		// true includes inactive children.
		return _button.GetComponentInChildren<Text>(true);
	}
}
