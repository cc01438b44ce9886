/*
 * Checks the game's rules one at a time, mostly by setting Reg fields and reading Reg or the
 * screen back, with short step scripts through the GameTest helpers. Some tests call Reg and
 * Config directly: IsComixNext, IsStoryNext, GetCurrentPlayerData, CounterCoinsMax and the Config
 * readers. Level numbers start at 1 and Reg's per-level arrays at 0, so level 2's stars are in
 * LevelStars[1]. Kids reads which marks a free-play frame shows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the jobs rest on: the level's fill, mistakes and stars, the map's locks, the shop's
/// prices, free play's marks, the book's pages, the comics and the saved progress.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void AWrongCellCountsAMistakeAndADoneRowIsStruck()
	{
		Reg.LevelToLoad = 3;
		Open("ScreenMosaics");
		ScreenMosaics level = Find("ScreenMosaics").GetComponent<ScreenMosaics>();
		MistakeCounter mistakes = level.GetComponentInChildren<MistakeCounter>();
		Tap(Wrong(3));
		// A wrong tap counts one mistake but leaves the cell unpainted.
		Assert.Equal("cell_0", Sprite(Wrong(3)));
		Assert.Equal(1, mistakes.GetMistakeCount());
		foreach (string cell in new[] { "cell_0_0", "cell_0_0", "cell_1_0", "cell_3_0" })
			Tap(cell);
		Assert.StartsWith("mosaic_", Sprite("cell_0_0"));
		// Tapping cell_0_0 a second time adds no mistake, and the count stays 1.
		Assert.Equal(1, mistakes.GetMistakeCount());
		Assert.DoesNotContain(level.GetComponentsInChildren<Digit>(), _digit => _digit.IsStriked);
		Tap("cell_4_0");
		// The first four cells strike no digit; cell_4_0 completes the row and exactly one digit
		// is struck.
		Assert.Single(level.GetComponentsInChildren<Digit>(), _digit => _digit.IsStriked);
	}

	[Fact]
	public void TheWheelTakesNoOtherColourWhileItTurns()
	{
		Reg.LevelToLoad = 3;
		Open("ScreenMosaics");
		Host.Click(Find("color_2"));
		Host.Frame();
		Host.Click(Find("color_3"));
		// A second colour clicked one frame after the first, while the wheel still turns, is
		// refused: after 0.3 s colour 2's marker stays on and colour 3's stays off.
		Host.Run(0.3f);
		Assert.True(Find("color_2").transform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
		Assert.False(Find("color_3").transform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
	}

	[Theory]
	[InlineData(2, 2)]
	[InlineData(3, 1)]
	public void MistakesCostStars(int _mistakes, int _stars)
	{
		Play(1, _mistakes);
		// Two mistakes leave 2 stars and three leave 1, with no hints used and 10 coins per star,
		// so 2 stars give 20.
		Assert.Equal(new[] { _stars, _mistakes, 0, 10 * _stars }, new[] { Reg.LevelStars[0], Reg.LevelMists[0], Reg.LevelHints[0], Reg.Coins.x });
	}

	[Fact]
	public void AReplayKeepsTheBestResultAndFreePlayMarksTheLevelNew()
	{
		Reg.LevelMax = 5;
		Reg.LevelStars[1] = 3;
		Reg.LevelMists[1] = 0;
		Reg.IsFree = true;
		Reg.FreeLevels = new int[Reg.LevelsTotal];
		Play(2, 3);
		// Replaying level 2 with 3 mistakes keeps the stored 3 stars and 0 mistakes, leaves
		// LevelMax at 5 and sets FreeLevels[1] to 1; because IsFree is set, close returns to
		// ScreenFree.
		Assert.Equal(new[] { 3, 0, 5, 1 }, new[] { Reg.LevelStars[1], Reg.LevelMists[1], Reg.LevelMax, Reg.FreeLevels[1] });
		Do("click button_close");
		Assert.Equal("ScreenFree", Active);
	}

	[Fact]
	public void MapRefusesALockedLevelButNotToCheaterHoldingShiftCtrl()
	{
		Open("ScreenMap");
		Do("click button_close", "click point 5");
		Assert.Equal(Loc.GetString("LEVEL_NOT_AVAILABLE"), Text("label_0"));
		Assert.Equal("ScreenMap", Active);
		Reg.PlayerName = "Cheater";
		// The shift and control override works only for the name Cheater, and it opens even level
		// 50.
		Do("keys LeftShift LeftControl click point 50");
		Assert.Equal("ScreenMosaics", Active);
		Assert.Equal(50, Reg.LevelToLoad);
	}

	[Fact]
	public void PastTheLastLevelTheMapOpensTheLastOne()
	{
		// One past LevelsTotal means every level is done, so the map shows no story window, and
		// play loads LevelsTotal rather than a level past the end.
		Reg.LevelMax = Reg.LevelsTotal + 1;
		Open("ScreenMap");
		Assert.Null(Find("WindowStory"));
		Do("click button_play");
		Assert.Equal("ScreenMosaics", Active);
		Assert.Equal(Reg.LevelsTotal, Reg.LevelToLoad);
	}

	[Fact]
	public void ShopRefusesThePoorAndWhatIsOwned()
	{
		Reg.UpDecors[0] = 1;
		Open("ScreenShop");
		Do("click button_buff_1");
		// With the starting coins buff 1 is out of reach, so upgrade is disabled and clicking it
		// buys nothing; an owned decoration shows ITEM_IS and no upgrade button.
		Assert.False(Find("button_upgrade").GetComponent<Button>().enabled);
		Do("click button_upgrade", "click button_close", "click button_decor_1");
		Assert.Equal(0, Reg.UpBuffs[0]);
		Assert.Equal(Loc.GetString("ITEM_IS"), Text("comment"));
		Assert.Null(Find("button_upgrade"));
	}

	[Fact]
	public void TrophiesCountSolvedLevelsWithoutMistakes()
	{
		for (int i = 0; i < 25; i++)
			Reg.LevelMists[i] = 0;
		Reg.LevelMax = 41;
		Open("ScreenShop");
		Assert.Equal("trophy_6_1", Sprite("trophy_6"));
		Assert.Equal("trophy_4_0", Sprite("trophy_4"));
		// With 25 mistake-free levels and LevelMax 41, trophy_6 is earned and stored in
		// UpTrophies[5], one below its number, while trophy_4 is not; count 4 reads 25 of 60.
		Assert.Equal(new[] { "25/60", "3/6" }, new[] { Text("count", 4), Text("count", 7) });
		Assert.Equal(1, Reg.UpTrophies[5]);
	}

	[Fact]
	public void OnlyCheaterChangesCoinsWithTheKeypad()
	{
		Reg.Coins = new Point(500, 500);
		Open("ScreenShop");
		Do("keys LeftShift LeftControl KeypadPlus");
		Assert.Equal(500, Reg.Coins.x);
		Reg.PlayerName = "Cheater";
		Do("keys LeftShift LeftControl KeypadPlus");
		// Each plus adds 1000, so 500 becomes 1500; two minuses take 2000 yet stop at 0; from
		// 98030 a plus stops at the 99000 cap rather than reaching 99030.
		Assert.Equal(1500, Reg.Coins.x);
		Assert.Equal("1500", Text("bank"));
		Do("keys LeftShift LeftControl KeypadMinus", "keys LeftShift LeftControl KeypadMinus");
		Assert.Equal(0, Reg.Coins.x);
		Reg.Coins.x = 98030;
		Do("keys LeftShift LeftControl KeypadPlus");
		Assert.Equal(99000, Reg.Coins.x);
	}

	[Fact]
	public void FreePlayLocksUnreachedLevelsAndShowsNewOnce()
	{
		Reg.LevelMax = 3;
		Reg.FreeLevels = new int[Reg.LevelsTotal];
		Reg.FreeLevels[0] = 1;
		Reg.FreeLevels[1] = 2;
		Open("ScreenFree");
		Assert.Null(Find("WindowInfo"));
		// FreeLevels 1 shows the new mark and is then set to 2, so it shows once; 2 shows only the
		// tick; level 3, equal to LevelMax, is locked.
		Assert.Equal(new[] { "icon", "tick", "new" }, Kids(1));
		Assert.Equal(new[] { "icon", "tick" }, Kids(2));
		Assert.Equal(new[] { "icon", "lock" }, Kids(3));
		Assert.Equal(2, Reg.FreeLevels[0]);
		Do("click frame 3");
		Assert.Equal(Loc.GetString("FREE_LOCKED"), Text("label_0"));
	}

	[Fact]
	public void FreePlayOpensOnThePageOfTheLevelToLoad()
	{
		Reg.LevelToLoad = 12;
		Open("ScreenFree");
		// The page shown is the one holding LevelToLoad: level 12 is on page 1 and level 120 on
		// the last of 10.
		Assert.Equal("1/10", Text("pages"));
		Do("click button_back");
		Reg.LevelToLoad = 120;
		Do("click button_free");
		Assert.Equal("10/10", Text("pages"));
	}

	[Fact]
	public void HelpScreenTurnsItsPages()
	{
		Open("ScreenHelp");
		Assert.Null(Find("button_left"));
		Do("click button_right");
		Assert.Equal("2/10", Text("pages"));
		Do("click button_left");
		Assert.Equal("1/10", Text("pages"));
	}

	/// <summary>
	/// Names of the given frame's active children in child order, so hidden marks drop out.
	/// </summary>
	static string[] Kids(int _frame)
	{
		Transform frame = Find("frame", _frame).transform;
		return Enumerable.Range(0, frame.childCount).Select(i => frame.GetChild(i).gameObject).Where(_go => _go.activeSelf).Select(_go => _go.name).ToArray();
	}

	[Fact]
	public void BookPagesStopAtTheLastComicSeen()
	{
		Reg.Comixes[1] = Reg.Comixes[2] = 1;
		Open("ScreenBook");
		Assert.Null(Find("button_left"));
		Assert.Null(Find("bookmark_3"));
		Do("click button_right");
		Assert.Null(Find("button_right"));
		// ShiftRight sent directly past the last page seen must not turn it: num_left stays 3.
		Find("ScreenBook").SendMessage("ShiftRight");
		Assert.Equal("3", Text("num_left"));
		Do("click bookmark_1", "click bookmark_7");
		Assert.Null(Find("button_right"));
		Assert.NotNull(Find("button_left"));
	}

	[Fact]
	public void AChaptersComicPlaysOnceAndNeverInFreePlay()
	{
		Reg.LevelToLoad = 18;
		Reg.IsFree = true;
		// In free play IsComixNext hands back the scene it was given.
		Assert.Equal("ScreenMosaics", Reg.IsComixNext("ScreenMosaics"));
		Reg.IsFree = false;
		Assert.Equal("ScreenMap", Reg.IsComixNext("ScreenMap"));
		Assert.Equal(Loc.GetString("STORY_1"), Reg.IsStoryNext());
		// Level 18 opens chapter 2. STORY_1 is told first, and the comic runs once with
		// ComixCurrent 2 and ComixAfter set to the scene asked for. A second ask passes through.
		Assert.Equal("ScreenComix", Reg.IsComixNext("ScreenMosaics"));
		Assert.Equal((2, "ScreenMosaics"), (Reg.ComixCurrent, Reg.ComixAfter));
		Assert.Equal("ScreenMosaics", Reg.IsComixNext("ScreenMosaics"));
		Reg.LevelMax = 18;
		// Once LevelMax reaches 18, or passes the last level, there is no story to tell.
		Assert.Null(Reg.IsStoryNext());
		Reg.LevelMax = Reg.LevelsTotal + 1;
		Assert.Null(Reg.IsStoryNext());
	}

	[Fact]
	public void ANewNameStartsFreshAndNoNameLoadsNothing()
	{
		Reg.LevelMax = 9;
		Reg.SaveGame();
		Reg.PlayerName = "Zed";
		// A name with no save still loads, returning true, and starts at LevelMax 1; a null name
		// with nothing saved returns false.
		Assert.True(Reg.GetCurrentPlayerData());
		Assert.Equal(1, Reg.LevelMax);
		PlayerPrefs.DeleteAll();
		Reg.PlayerName = null;
		Assert.False(Reg.GetCurrentPlayerData());
	}

	[Fact]
	public void DataFilesReadIntoTheirRecords()
	{
		Config.ReadUpgradesConfig();
		Config.ReadDecorConfig();
		Assert.Equal(new[] { 120, 120, 12, 8 }, new[] { Config.Points.Length, Config.Tasks.Length, Config.Upgrades.Length, Config.Decorations.Length });
		Assert.Equal(new[] { 0, 100, 300 }, Config.Upgrades[0].price);
		// Comics start on levels 17 apart: 1, 18, 35 and onward to 103.
		Assert.Equal(new[] { 1, 18, 35, 52, 69, 86, 103 }, Config.Tasks.Where(_task => _task.comix > 0).Select(_task => _task.id));
		for (int i = 1; i < 8; i++)
		{
			Config.ReadComixConfig(i);
			Assert.NotEmpty(Config.Strips);
			Assert.Equal(Config.Strips.Length, Config.Animations.Length);
		}
		string[] levels = Resources.Load<TextAsset>("levels").text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(120, levels.Length);
		// Each level line uses between 3 and 6 distinct non-zero digits.
		Assert.All(levels, _level => Assert.InRange(_level.Trim().Where(char.IsDigit).Distinct().Count(_c => _c != '0'), 3, 6));
		// An unknown key comes back as itself.
		Assert.Equal("NO_SUCH_KEY", Loc.GetString("NO_SUCH_KEY"));
		Reg.Coins = new Point(120000, -5);
		Config.CounterCoinsMax();
		// CounterCoinsMax brings x down from 120000 to 99000 and y up from -5 to 0.
		Assert.Equal((99000, 0), (Reg.Coins.x, Reg.Coins.y));
	}
}
