using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine, a new save folder and the fresh player "Ann", and drives
/// the game through the player's scenes and commands.
/// </summary>
public abstract class GameTest
{
	static readonly string Data = Path.Combine(Path.GetTempPath(), "mosaics-tests-" + Environment.ProcessId);

	static GameTest()
	{
		Environment.SetEnvironmentVariable("MOSAICS_DATA", Data);
		Scenes.Register();
	}

	protected GameTest()
	{
		Host.Reset();
		if (Directory.Exists(Data))
			Directory.Delete(Data, true);
		Reg.ScenePrev = Reg.ComixAfter = null;
		Reg.IsFree = Reg.ScrollUp = false;
		Reg.LevelToLoad = Reg.ComixCurrent = 1;
		Reg.PlayerName = "Ann";
		Reg.GetCurrentPlayerData();
		Reg.SaveGame();
	}

	protected static void Open(string _scene, float _seconds = 1)
	{
		SceneManager.LoadSceneAsync(_scene, LoadSceneMode.Additive);
		Host.Run(_seconds);
	}

	protected static void Do(params string[] _lines)
	{
		foreach (string line in _lines)
			Program.Command(line);
	}

	protected static GameObject Find(string _name, int _n = 1) => Program.FindObject(_name, _n);

	protected static string Text(string _name, int _n = 1)
	{
		GameObject go = Find(_name, _n);
		return go.GetComponent<TextMesh>()?.text ?? go.GetComponent<UnityEngine.UI.Text>().text;
	}

	protected static string Active => SceneManager.GetActiveScene().name;

	protected static string Sprite(string _name, int _n = 1) => Find(_name, _n).GetComponent<SpriteRenderer>().sprite.name;

	/// <summary>
	/// What the game printed (and so played) while _act ran.
	/// </summary>
	protected static string Heard(Action _act)
	{
		TextWriter console = Console.Out;
		StringWriter heard = new StringWriter();
		Console.SetOut(heard);
		try
		{
			_act();
		}
		finally
		{
			Console.SetOut(console);
		}
		return heard.ToString();
	}

	/// <summary>
	/// Clicks a cell as a user does, a little apart, so the wheel's turn lock has ended.
	/// </summary>
	protected static void Tap(string _name)
	{
		Host.Click(Find(_name));
		Host.Run(0.3f);
	}

	protected static void Fill(int _color)
	{
		for (int x = 0; x < Reg.Matrix_X; x++)
			for (int y = 0; y < Reg.Matrix_Y; y++)
				if (Reg.Matrix[x, y] == _color)
					Tap("cell_" + x + "_" + y);
	}

	/// <summary>
	/// Opens level _level and solves it after _mistakes wrong cells.
	/// </summary>
	protected static ScreenMosaics Play(int _level, int _mistakes = 0)
	{
		Reg.LevelToLoad = _level;
		Open("ScreenMosaics");
		ScreenMosaics level = Find("ScreenMosaics").GetComponent<ScreenMosaics>();
		for (int i = 0; i < _mistakes; i++)
			Tap(Wrong(level.SceneColors[0]));
		foreach (int color in level.SceneColors.ToArray())
			Fill(color);
		Host.Run(6);
		return level;
	}

	protected static string Wrong(int _color)
	{
		for (int x = 0; x < Reg.Matrix_X; x++)
			for (int y = 0; y < Reg.Matrix_Y; y++)
				if (Reg.Matrix[x, y] != 0 && Reg.Matrix[x, y] != _color)
					return "cell_" + x + "_" + y;
		return null;
	}
}
