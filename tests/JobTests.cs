/*
 * Plays the game as a user would, through the GameTest helpers. Each test sets Reg fields or saved
 * prefs, opens a scene and passes Do step strings such as click, type, wait, keys and scene. It
 * then checks texts, sprites, the active scene and Reg. Heard returns what was played during its
 * steps, with lines such as sound: and music:. Tests that set progress before opening ScreenMain
 * also call Reg.SaveGame, because ProgressSurvivesARestart shows that opening the menu puts the
 * saved values back over those in memory.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing a user does, driven as the player drives the game.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void MainMenuAsksANameWhenThereIsNoPlayer()
	{
		// With every saved key gone there is no player, so the first window offers no cancel, and
		// its ok leads to the name input.
		PlayerPrefs.DeleteAll();
		Open("ScreenMain");
		Assert.Null(Find("button_cancel"));
		Do("click button_ok");
		Assert.NotNull(Find("input_name"));
		Do("type Bob", "click button_ok");
		Assert.Null(Find("input_name"));
		Assert.Contains("Bob", Text("welcome"));
	}

	[Fact]
	public void MainMenuGreetsTheSavedPlayer()
	{
		// Nothing here saves a player, so the player greeted must come from state present before
		// the test runs; the greeting is checked exactly, colour tag included.
		Open("ScreenMain");
		Assert.Equal("Welcome, <color=#ff77AA>Ann</color>!", Text("welcome"));
		Assert.Null(Find("input_name"));
	}

	[Fact]
	public void MainMenuSwitchesAndAddsPlayers()
	{
		Reg.LevelMax = 5;
		Reg.SaveGame();
		Open("ScreenMain");
		Do("click button_profiles");
		Assert.Equal("> Ann", Text("list"));
		Do("type Bob", "click button_ok");
		Assert.Contains("Bob", Text("welcome"));
		// A new name starts at LevelMax 1, while switching back restores the 5 saved before
		// opening, so each player's progress is kept apart; GetPlayers then lists both names in
		// that order.
		Assert.Equal(1, Reg.LevelMax);
		Do("click button_profiles", "type Ann", "click button_ok");
		Assert.Contains("Ann", Text("welcome"));
		Assert.Equal(5, Reg.LevelMax);
		Assert.Equal(new[] { "Ann", "Bob" }, Reg.GetPlayers());
	}

	[Fact]
	public void SettingsSwitchMusicAndSoundOff()
	{
		Open("ScreenMain");
		Do("click button_settings", "click button_music", "click button_sound");
		Assert.Equal("Music: Off", Text("caption"));
		Assert.False(AudioManager.MusicOn);
		// After the sound button, leaving settings and opening help must play nothing, which shows
		// that the sound switch took effect along with the music.
		Assert.DoesNotContain("sound:", Heard(() => Do("click button_ok", "click button_help")));
	}

	[Fact]
	public void HelpWindowTurnsItsPagesAndClosesAfterTheLast()
	{
		Open("ScreenMain");
		Do("click button_help");
		Assert.Equal(Loc.GetString("HELP_1"), Text("label_1"));
		// Help has four pages: three next clicks reach HELP_4, and a fourth closes the window
		// instead of turning.
		Do("click button_next", "click button_next", "click button_next");
		Assert.Equal(Loc.GetString("HELP_4"), Text("label_1"));
		Do("click button_next");
		Assert.Null(Find("WindowHelp"));
	}

	[Fact]
	public void ExitAsksFirst()
	{
		Open("ScreenMain");
		Do("click button_exit", "click button_cancel");
		// Cancel must leave Host.Quit false; only ok on the CONFIRM_QUIT window sets it.
		Assert.False(Host.Quit);
		Do("click button_exit");
		Assert.Equal(Loc.GetString("CONFIRM_QUIT"), Text("label_0"));
		Do("click button_ok");
		Assert.True(Host.Quit);
	}

	[Fact]
	public void MapShowsStarsWalksTheHeroCountsTheBankAndTellsTheStory()
	{
		// Level 1 gets three stars, LevelMax is 18 while LevelCurrent is 17, and 500 coins are
		// saved, so the map's stars, hero, bank and coin sound can all be checked.
		Reg.LevelStars[0] = 3;
		Reg.LevelMax = 18;
		Reg.LevelCurrent = 17;
		Reg.Coins = new Point(500, 0);
		Reg.SaveGame();
		Open("ScreenMain");
		string heard = Heard(() => Do("click button_play", "wait 2"));
		Assert.Equal("ScreenMap", Active);
		// Point 1's NumPack matches its 3 stars, and point 18, the LevelMax level, is expected to
		// hold 4.
		Assert.Equal(3, Find("point").GetComponent<SpriteButton>().NumPack);
		Assert.Equal(4, Find("point", 18).GetComponent<SpriteButton>().NumPack);
		// The hero stands on point 18, LevelMax, not on LevelCurrent 17, to three decimals.
		Assert.Equal(Find("point", 18).transform.position.x, Find("hero").transform.position.x, 3);
		Assert.Equal("500", Text("bank"));
		Assert.Contains("sound: snd_coins", heard);
		Assert.Equal(Loc.GetString("STORY_2"), Text("label_1"));
		Assert.NotNull(Find("attn_book"));
		Assert.NotNull(Find("attn_shop"));
		// bird1 must have turned, so its z angle is no longer 0.
		Assert.NotEqual(0, Find("bird1").transform.eulerAngles.z);
		float y = Find("ScreenMap").transform.position.y;
		Do("click button_close", "click button_scroll");
		// Closing the story and scrolling moves the map from height y to -y.
		Assert.Equal(-y, Find("ScreenMap").transform.position.y, 3);
		Reg.Coins.x = 700;
		Do("click button_back");
		Assert.Equal("ScreenMain", Active);
		// A coin count changed only in memory reaches the saved record when going back to the
		// menu, as ",700," in player_Ann.
		Assert.Contains(",700,", PlayerPrefs.GetString("player_Ann"));
		// With LevelMax 18, point 2 is open, so clicking it loads the level.
		Do("click button_play", "click button_close", "click point 2");
		Assert.Equal("ScreenMosaics", Active);
	}

	[Fact]
	public void MapOpensTheNewestLevelAfterItsChaptersComic()
	{
		Open("ScreenMap");
		// With no progress set, play first shows chapter 1's comic and sets Comixes[1] to 1.
		// Leaving the comic goes on to level 1.
		Do("click button_close", "click button_play");
		Assert.Equal("ScreenComix", Active);
		Assert.Equal(1, Reg.Comixes[1]);
		Do("click button_next", "click button_next", "click button_back");
		Assert.Equal("ScreenMosaics", Active);
		Assert.Equal(1, Reg.LevelToLoad);
	}

	[Fact]
	public void LevelIsWonWithPictureStarsAndProgress()
	{
		Reg.LevelMax = 2;
		ScreenMosaics level = Play(2);
		Host.Run(3);
		Assert.StartsWith("mosaic_", Sprite("cell_0_0"));
		Assert.All(level.GetComponentsInChildren<Digit>(), _digit => Assert.True(_digit.IsStriked));
		Assert.NotNull(Find("star_3"));
		Assert.Equal(Loc.GetString("RESULT_2"), Text("label_0"));
		Assert.True(Find("picture").GetComponentsInChildren<Image>().Length > 1);
		// Level 2's result sits at index 1: three stars, LevelMax raised from 2 to 3, and 30
		// coins, 10 per star, as MistakesCostStars also expects.
		Assert.Equal(new[] { 3, 3, 30 }, new[] { Reg.LevelStars[1], Reg.LevelMax, Reg.Coins.x });
		Do("click button_close");
		Assert.Equal("ScreenMap", Active);
	}

	[Fact]
	public void TooManyMistakesGiveTryAgainAndRestartClearsTheLevel()
	{
		Reg.LevelToLoad = 3;
		Open("ScreenMosaics");
		ScreenMosaics level = Find("ScreenMosaics").GetComponent<ScreenMosaics>();
		Tap(Wrong(level.SceneColors[0]));
		// One wrong tap moves the mistake mark from mistake_0 to mistake_1.
		Assert.Equal("mistake_1", Sprite("mark"));
		Fill(level.SceneColors[0]);
		Do("click button_restart");
		Assert.Equal("cell_0", Sprite(Wrong(-1)));
		// Restart returns the cells to cell_0 and the mark to mistake_0.
		Assert.Equal("mistake_0", Sprite("mark"));
		// Five more wrong taps end level 3 with TRY_AGAIN, no stars at index 2, and the eyelids
		// shown.
		for (int i = 0; i < 5; i++)
			Tap(Wrong(level.SceneColors[0]));
		Assert.Equal(Loc.GetString("TRY_AGAIN"), Text("label_2"));
		Assert.Equal(0, Reg.LevelStars[2]);
		Assert.NotNull(Find("eyelids"));
	}

	[Fact]
	public void ShopSellsBuffsAndDecorations()
	{
		Reg.Coins = new Point(1000, 1000);
		Open("ScreenShop");
		Do("click button_buff_1", "click button_upgrade");
		Assert.Equal(1, Reg.UpBuffs[0]);
		Do("click button_decor_1", "click button_upgrade");
		Assert.Equal(1, Reg.UpDecors[0]);
		Assert.NotNull(Find("decor_1a"));
		// Each purchase costs entry 1 of its price array: buff 1 uses Config.Upgrades[0] and
		// decoration 1 uses Config.Upgrades[4], and the bought decoration's button then shows
		// icon_2.
		Assert.Equal(1000 - Config.Upgrades[0].price[1] - Config.Upgrades[4].price[1], Reg.Coins.x);
		Assert.Equal("icon_2", Find("button_decor_1").transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
		Do("click button_decor_2", "click button_upgrade");
		Assert.NotNull(Find("decor_2b"));
	}

	[Fact]
	public void BookTurnsPagesShowsInfoAndPlaysItsComic()
	{
		// Comics 1 and 2 count as seen, which decides what the book may show.
		Reg.Comixes[1] = Reg.Comixes[2] = 1;
		Open("ScreenBook");
		Assert.Equal(Loc.GetString("AFTER_COMICS_1"), Text("story_text"));
		Do("click button_right");
		Assert.Equal("3", Text("num_left"));
		Do("click bookmark_2");
		Assert.Equal(Loc.GetString("INFO_2"), Text("story_text"));
		Do("click bookmark_7");
		Assert.Equal(Loc.GetString("AFTER_COMICS_2"), Text("story_text"));
		Do("click button_play");
		Assert.Equal("ScreenComix", Active);
		Assert.Equal(2, Reg.ComixCurrent);
		// A comic started from the book leads back to the book.
		Do("click button_next", "click button_next", "click button_back");
		Assert.Equal("ScreenBook", Active);
	}

	[Fact]
	public void ComicShowsItsStripsCaptionsMusicAndSoundsThenGoesBack()
	{
		// ComixAfter sets where the comic's back button leads, ScreenMap here.
		Reg.ComixAfter = "ScreenMap";
		string heard = Heard(() => Open("ScreenComix", 2));
		Assert.Equal(Loc.GetString("COMICS_1_1"), Text("story_text"));
		Assert.Contains("music: comics_", heard);
		Assert.Equal(1, Find("c1_s1_bg").GetComponent<SpriteRenderer>().material.color.a);
		Do("click ScreenComix");
		Assert.Equal(Loc.GetString("COMICS_1_2"), Text("story_text"));
		// The hero's x is Reg.UnityX of 571 + 50 + 171 = 792.
		Assert.Equal(Reg.UnityX(571 + 50 + 171), Find("c1_s2_hero").transform.position.x, 3);
		Assert.Contains("sound: snd_", Heard(() => Do("click button_next")));
		// The third strip's background has alpha 0.8, checked to one decimal.
		Assert.Equal(0.8f, Find("c1_s3_bg").GetComponent<SpriteRenderer>().color.a, 1);
		Assert.Null(Find("button_next"));
		// On the last strip next is gone, and back sits at x 6.
		Assert.Equal(6, Find("button_back").transform.position.x, 3);
		Do("click ScreenComix");
		Assert.Equal(Loc.GetString("COMICS_1_3"), Text("story_text"));
		Do("click button_back");
		Assert.Equal("ScreenMap", Active);
	}

	[Fact]
	public void FreePlayShowsItsInfoLocksAndOpensALevel()
	{
		Reg.LevelMax = 5;
		Open("ScreenFree");
		Assert.Equal(Loc.GetString("FREE_INFO"), Text("label_0"));
		// With LevelMax 5, level 5 is locked in free play while level 4 opens, so only levels
		// below LevelMax are open.
		Do("click button_ok", "click frame 5");
		Assert.Equal(Loc.GetString("FREE_LOCKED"), Text("label_0"));
		Do("click button_ok", "click button_right");
		Assert.Equal("2/10", Text("pages"));
		Do("click frame 4");
		Assert.Equal("ScreenMosaics", Active);
		Assert.True(Reg.IsFree);
		Assert.Equal(4, Reg.LevelToLoad);
	}

	[Theory]
	[InlineData("ScreenHelp", "Help")]
	[InlineData("ScreenSolitaire", "Solitaire")]
	public void HelpAndSolitaireScreensFadeInAndGoBack(string _scene, string _title)
	{
		Open("ScreenMain");
		Do("scene " + _scene);
		Assert.Equal(_title, Text("title"));
		// The back image must have reached full alpha, and back returns to the main menu.
		Assert.Equal(1, Find("back_image").GetComponent<SpriteRenderer>().material.color.a);
		Do("click button_back");
		Assert.Equal("ScreenMain", Active);
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		Reg.LevelMax = 7;
		Reg.Coins = new Point(300, 300);
		Reg.UpDecors[2] = 1;
		Reg.SaveGame();
		Host.Reset();
		// After the reset the fields are overwritten with fresh values, so only the save can bring
		// back 7, 300 and 1.
		Reg.LevelMax = 1;
		Reg.Coins = new Point();
		Reg.UpDecors = new int[8];
		Open("ScreenMain");
		Assert.Contains("Ann", Text("welcome"));
		Assert.Equal(new[] { 7, 300, 1 }, new[] { Reg.LevelMax, Reg.Coins.x, Reg.UpDecors[2] });
	}
}
