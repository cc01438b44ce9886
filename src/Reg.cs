/*
 * Holds the game's static state: timing constants, the level grid, the player's progress and
 * cached sprites. Progress is nine int arrays saved per player in PlayerPrefs. Fresh and the
 * getter and setter of Progress must all keep the same order. The class also decides whether a
 * comic or story comes next and converts screen pixels to world units.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Shared state of the game: settings, the screen being shown, the level being played, the
/// player's saved progress and the sprites cached for a screen.
/// </summary>
public static class Reg
{
	public const float BlendDuration = 0.5f, WheelDuration = 1, ScrollDuration = 1.5f;
	public const int LevelsTotal = 120, CountDecors = 8;
	/// <summary>
	/// Index 0 is white and 1 to 7 are the colour digits used in level rows.
	/// </summary>
	public static Color[] ColorsD = {
		Color.white,
		new Color(0.9f, 0.2f, 0.2f),
		new Color(1, 0.6f, 0.1f),
		new Color(1, 0.9f, 0.2f),
		new Color(0.3f, 0.8f, 0.3f),
		new Color(0.2f, 0.8f, 0.9f),
		new Color(0.2f, 0.4f, 0.9f),
		new Color(0.6f, 0.3f, 0.8f)
	};

	public static string ScenePrev, ComixAfter, PlayerName;
	public static float ScrollPosition, CellSize, CellsOffX, CellsOffY;
	public static bool ScrollUp, IsFree;
	/// <summary>
	/// LevelToLoad is one-based; array lookups use LevelToLoad - 1.
	/// </summary>
	public static int LevelToLoad = 1, ComixCurrent = 1, LevelMax, LevelCurrent, Matrix_X, Matrix_Y;
	public static int[,] Matrix;
	public static Vector2 MousePos;
	public static Point Coins;
	public static int[] LevelStars, LevelHints, LevelMists, FreeLevels, UpBuffs, UpDecors, UpTrophies, Comixes;

	public static Sprite CachedBackMap;
	public static Sprite[] CachedIcons, DecorSpritesCached, CachedUpgrades, CachedBonuses;
	public static WUpgradePopup WindowUpgradeCached;

	static GameObject Music;

	static Reg()
	{
		// Starting from Fresh means the progress arrays exist before any player is loaded.
		Progress = Fresh;
	}

	public static int Bank
	{
		get { return Coins.x; }
		set { Coins.x = value; }
	}

	public static Camera Camera
	{
		get { return Camera.main; }
	}

	public static GameObject AudioMusic
	{
		get
		{
			// Unity's null check also recreates the object if it was destroyed. DontDestroyOnLoad
			// keeps it through scene loads.
			if (Music == null)
			{
				Music = new GameObject("AudioMusic");
				Music.AddComponent<AudioSource>();
				Music.AddComponent<AudioManager>();
				GameObject.DontDestroyOnLoad(Music);
			}
			return Music;
		}
	}

	static int[][] Fresh
	{
		get
		{
			int[] none = Enumerable.Repeat(-1, LevelsTotal).ToArray();
			// Header LevelMax 1, LevelCurrent 1, coins 0 and 0; stars 0 per level; hints and
			// mistakes -1 per level, cloned so they are separate arrays; no free levels; then 4
			// buff, 8 decor, 9 trophy and 8 comic slots.
			return new[] { new[] { 1, 1, 0, 0 }, new int[LevelsTotal], none, (int[])none.Clone(), new int[0], new int[4], new int[CountDecors], new int[9], new int[8] };
		}
	}

	static int[][] Progress
	{
		// Returns the live arrays, so saving reads the current values without copying.
		get { return new[] { new[] { LevelMax, LevelCurrent, Coins.x, Coins.y }, LevelStars, LevelHints, LevelMists, FreeLevels, UpBuffs, UpDecors, UpTrophies, Comixes }; }
		set
		{
			LevelMax = value[0][0];
			LevelCurrent = value[0][1];
			Coins = new Point(value[0][2], value[0][3]);
			LevelStars = value[1];
			LevelHints = value[2];
			LevelMists = value[3];
			FreeLevels = value[4];
			UpBuffs = value[5];
			UpDecors = value[6];
			UpTrophies = value[7];
			Comixes = value[8];
		}
	}

	public static string[] GetPlayers()
	{
		return PlayerPrefs.GetString("players").Split('|', System.StringSplitOptions.RemoveEmptyEntries);
	}

	public static bool GetCurrentPlayerData()
	{
		PlayerName ??= PlayerPrefs.GetString("player", null);
		if (PlayerName == null)
			return false;
		string data = PlayerPrefs.GetString("player_" + PlayerName, null);
		// Arrays are joined by ";" and values by ",". Dropping empty entries lets an empty array
		// such as FreeLevels read back as empty.
		Progress = data == null ? Fresh : data.Split(';').Select(p => p.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray()).ToArray();
		return true;
	}

	public static void SaveGame()
	{
		if (PlayerName == null)
			return;
		PlayerPrefs.SetString("player", PlayerName);
		PlayerPrefs.SetString("player_" + PlayerName, string.Join(";", Progress.Select(p => string.Join(",", p))));
		// The player is added to the "|" separated list only once.
		if (!GetPlayers().Contains(PlayerName))
			PlayerPrefs.SetString("players", string.Join("|", GetPlayers().Append(PlayerName)));
		PlayerPrefs.Save();
	}

	public static string IsComixNext(string _scene)
	{
		// Only story levels have a comic. It is marked seen before it is shown, and ComixAfter
		// remembers where to go after it.
		int comix = _scene == "ScreenMosaics" && !IsFree ? Config.Tasks[LevelToLoad - 1].comix : 0;
		if (comix == 0 || Comixes[comix] != 0)
			return _scene;
		Comixes[comix] = 1;
		ComixCurrent = comix;
		ComixAfter = _scene;
		return "ScreenComix";
	}

	public static string IsStoryNext()
	{
		// Past the last level there is no story to offer.
		int comix = LevelMax > LevelsTotal ? 0 : Config.Tasks[LevelMax - 1].comix;
		return comix > 0 && Comixes[comix] == 0 ? Loc.GetString("STORY_" + comix) : null;
	}

	public static void PreCaching(string _screen)
	{
		switch (_screen)
		{
			case "ScreenMap":
				CachedBackMap = Resources.Load<Sprite>("map/back_map");
				break;
			case "ScreenFree":
				CachedIcons = Sprites("icons/icon_", LevelsTotal);
				break;
			case "Shop":
				Config.ReadDecorConfig();
				DecorSpritesCached = Config.Decorations.SelectMany(d => d).Select(d => Resources.Load<Sprite>("decor/" + d.name)).ToArray();
				CachedUpgrades = Sprites("shop/decor_", CountDecors * 3);
				CachedBonuses = Sprites("shop/bonus_", 36);
				WindowUpgradeCached = Resources.Load<WUpgradePopup>("WindowUpgrade");
				break;
		}
	}

	static Sprite[] Sprites(string _path, int _count)
	{
		return Enumerable.Range(0, _count).Select(i => Resources.Load<Sprite>(_path + i)).ToArray();
	}

	public static Vector2 UnityPos(float _x, float _y)
	{
		return new Vector2(UnityX(_x), UnityY(_y));
	}

	public static float UnityX(float _x)
	{
		// Maps 0 to 1366 pixels onto -6.83 to 6.83 world units.
		return _x / 100 - 6.83f;
	}

	public static float UnityY(float _y)
	{
		// Flips the axis: pixel 0 gives 3.84 and 768 gives -3.84.
		return 3.84f - _y / 100;
	}

	public static void PlaySound(string _name)
	{
		AudioMusic.GetComponent<AudioManager>().PlaySound(_name);
	}
}
