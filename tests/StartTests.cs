/*
 * Plays the Menu, Story, Shop and Hats scenes, plus the sound toggles inside Basic, Shop and Basic
 * again, through Play.Start and Program clicks. It then checks scene changes by
 * Application.loadedLevelName and outcomes by the saved PlayerPrefs. Find returns the first object
 * of a name in World.Objects order, or null.
 */
using UnityEngine;
using Xunit;

// Menu, Story, Shop, Hats and the sound settings, played through the host's scenes.
public class StartTests
{
	static GameObject Find(string name)
	{
		foreach(GameObject go in World.Objects)
		{
			if(go.name == name)
			{
				return go;
			}
		}
		return null;
	}

	[Fact]
	public void MenuCreatesRecordsAndPlayGoesToStoryThenBasic()
	{
		Play.Start("Menu");
		// Menu started with no seeded prefs writes the two 35-zero hat strings and sets gcEnabled
		// to y.
		Assert.Equal(new string('0', 35), PlayerPrefs.GetString("hatunlock"));
		Assert.Equal(new string('0', 35), PlayerPrefs.GetString("hatselect"));
		Assert.Equal("y", PlayerPrefs.GetString("gcEnabled"));
		Program.Click("OnPlayClick");
		World.Run(1);
		Assert.Equal("Story", Application.loadedLevelName);

		// With storylevel 1, Play skips the story and goes straight to Basic.
		Play.Start("Menu", ("storylevel", 1));
		Program.Click("OnPlayClick");
		World.Run(1);
		Assert.Equal("Basic", Application.loadedLevelName);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void StoryScenesEndWhereTheySay()
	{
		Play.Start("Story");
		GameObject sound = Find("sound");
		World.Run(5);
		Assert.Equal(1, Find("boardone").transform.localScale.x, 2);
		World.Run(12);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		// The sound object from the story scene is still the only SoundManager after Tutorial
		// loads.
		Assert.Same(sound.GetComponent<SoundManager>(), Object.FindObjectOfType(typeof(SoundManager)));

		Play.Start("Story", ("storylevel", 1));
		World.Run(5);
		Assert.Equal("Stacking is the only way,", Play.Label("boardonelabel"));
		Assert.True(Camera.main.transform.position.y > 17);
		World.Run(18);
		Assert.Equal("Basic", Application.loadedLevelName);
		// Finishing the level-1 story moves storylevel from 1 to 2.
		Assert.Equal(2, PlayerPrefs.GetInt("storylevel"));

		Play.Start("Story", ("storylevel", 2));
		World.Run(5);
		Assert.Equal("Hip hip hooray, hooray!", Play.Label("boardonelabel"));
		World.Run(13);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void ShopBuysWhenAffordableAndDeniesOtherwise()
	{
		Play.Start("Shop", ("goldcount", 200), ("tutorial", 1), ("totalupgrades", 4), ("tomblevel", 5));
		World.Run(1);
		Assert.Equal("$200", Play.Label("goldcountdisplay"));
		Assert.True(Find("turtlebuy").activeSelf);
		Assert.False(Find("shipbuy").activeSelf);
		Program.Click("OnUpgradeTurtleClick");
		// The first turtle upgrade costs 45 (200 to 155), and the next one is priced 135.
		Assert.Equal("$155", Play.Label("goldcountdisplay"));
		Assert.Equal("Turtle I", Play.Label("turtlelevellabel"));
		Assert.Equal("Next: 135", Play.Label("turtlenextlabel"));
		Assert.Equal("x50", Play.Label("turtlecountdisplay"));
		Assert.Equal(1f / 15f, Find("turtleslider").GetComponent<UISlider>().value, 3);
		Program.Click("OnUpgradeTurtleClick");
		// The second upgrade costs exactly 135, leaving 20. The buy button then hides, and the two
		// clicks that follow change nothing.
		Assert.Equal("$20", Play.Label("goldcountdisplay"));
		Assert.False(Find("turtlebuy").activeSelf);
		Program.Click("OnUpgradeTurtleClick");
		Program.Click("OnUpgradeTombClick");
		Assert.Equal("$20", Play.Label("goldcountdisplay"));
		Assert.Equal("Turtle II", Play.Label("turtlelevellabel"));
		Program.Click("OnLeaveShopClick");
		World.Run(1);
		Assert.Equal("Basic", Application.loadedLevelName);
		Assert.Equal(20, PlayerPrefs.GetInt("goldcount"));
		Assert.Equal(2, PlayerPrefs.GetInt("turtlelevel"));
		Assert.Equal(75, PlayerPrefs.GetInt("turtlecount"));
		// Two upgrades take totalupgrades from 4 to 6, and the cheapest remaining price saved is
		// 25.
		Assert.Equal(6, PlayerPrefs.GetInt("totalupgrades"));
		Assert.Equal(25, PlayerPrefs.GetInt("cheapest"));
		Assert.Equal("2000", PlayerPrefs.GetString("hatunlock").Substring(28, 4));
		Assert.Equal("1000", PlayerPrefs.GetString("hatselect").Substring(28, 4));
	}

	[Fact]
	public void ShopSectionsQuestionsPromptsAndShipHat()
	{
		Play.Start("Shop", ("princesslevel", 5), ("shiplevel", 0), ("goldcount", 2000), ("plusgold", 300), ("showplusgold", 1));
		Assert.True(Find("shipsection").activeSelf);
		Assert.False(Find("lockedsections0").activeSelf);
		// With showplusgold set, the display starts at 2000 - 300 = 1700 and counts up to 2000
		// within 3.
		Assert.Equal("$1700", Play.Label("goldcountdisplay"));
		Assert.Equal("+$300", Play.Label("plusgolddisplay"));
		World.Run(3);
		Assert.Equal("$2000", Play.Label("goldcountdisplay"));
		Assert.True(Find("uitapprompt").activeSelf);
		Program.Click("OnShipQuestionClick");
		Assert.Equal("Ship", Play.Label("questiontitlelabel"));
		Assert.True(Find("questionpanels8").activeSelf);
		Program.Click("OnQuestionCloseClick");
		World.Run(1);
		Assert.False(Find("questionpanels8").activeSelf);
		Program.Click("OnUpgradeShipClick");
		// The ship upgrade costs 1725 of the 2000.
		Assert.Equal("$275", Play.Label("goldcountdisplay"));
		Program.Click("OnHatsClick");
		World.Run(1);
		Assert.Equal("Hats", Application.loadedLevelName);
		Assert.Equal('2', PlayerPrefs.GetString("hatunlock")[32]);
		Assert.Equal(1, PlayerPrefs.GetInt("shiplevel"));
		Assert.NotNull(Object.FindObjectOfType(typeof(SoundManager)));

		Play.Start("Shop", ("princesslevel", 1), ("goldcount", 2000));
		Assert.True(Find("prunesection").activeSelf);
		Assert.False(Find("eggsection").activeSelf);
		// At princess level 1 the prune section is open and the egg section is still behind its
		// lock.
		Assert.True(Find("lockedsections3").activeSelf);
		Assert.False(Find("lockedsections4").activeSelf);
		// a hidden section's upgrade can't be pressed
		Program.Click("OnUpgradeEggClick");
		Program.Click("OnLeaveShopClick");
		World.Run(1);
		Assert.Equal(2000, PlayerPrefs.GetInt("goldcount"));
		Assert.Equal(0, PlayerPrefs.GetInt("egglevel"));
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void InAppItemsAreNeverBoughtWithoutAStore()
	{
		Play.Start("Shop", ("goldcount", 50), ("addgoldshow", 1), ("addgoldbought", 1));
		// A pending gold show with addgoldbought 1 adds 20000 when the shop opens (50 to 20050)
		// and moves addgoldbought to 2.
		Assert.Equal(20050, PlayerPrefs.GetInt("goldcount"));
		Assert.Equal(2, PlayerPrefs.GetInt("addgoldbought"));
		Assert.Equal("+30000 Gold", Play.Label("addgoldlabel"));
		// Even with storekit set, none of the four purchase clicks changes a bought flag.
		PlayerPrefs.SetInt("storekit", 1);
		Program.Click("OnDoublerClick");
		Program.Click("OnRemoveAdsClick");
		Program.Click("OnAddGoldClick");
		Program.Click("OnRestoreClick");
		World.Run(1);
		Assert.Equal(0, PlayerPrefs.GetInt("doublerbought"));
		Assert.Equal(0, PlayerPrefs.GetInt("removeadsbought"));
		Assert.Equal(0, PlayerPrefs.GetInt("restorebought"));
		Assert.Equal(2, PlayerPrefs.GetInt("addgoldbought"));
		Assert.True(Find("doublerbuy").activeSelf);

		// a doubler bought earlier (set by this test) shows its check and its message once
		Play.Start("Shop", ("doublerbought", 1));
		Assert.True(Find("doublercheck").activeSelf);
		Assert.Equal("Coin Doubler!", Play.Label("boardlabel"));
		// The doubler message is recorded as shown by setting doublershow to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("doublershow"));
	}

	[Fact]
	public void HatsShowToggleQuestionAndLeave()
	{
		// Hat 0 is unlocked and selected, hat 1 is unlocked, and 120 turtles are stacked.
		Play.Start("Hats", ("hatunlock", "21" + new string('0', 33)), ("hatselect", "1" + new string('0', 34)), ("totalturtles", 120));
		Assert.True(Find("hatchecks0").activeSelf);
		Assert.False(Find("hatchecks1").activeSelf);
		Assert.False(Find("questionbuttons1").activeSelf);
		Assert.True(Find("questionbuttons2").activeSelf);
		Assert.False(Find("hats2").GetComponent<UIButton>().isEnabled);
		Program.Click("OnTurtleHatOneClick");
		Program.Click("OnTurtleHatZeroClick");
		Program.Click("OnTurtleHatTwoClick");
		Assert.True(Find("hatchecks1").activeSelf);
		Assert.False(Find("hatchecks0").activeSelf);
		Program.Click("OnTurtleQuestionTwoClick");
		Assert.Equal("Turtles Stacked", Play.Label("titlelabel"));
		// The stat reads the stacked total over that hat's target.
		Assert.Equal("120/1750", Play.Label("statlabel"));
		Program.Click("OnQuestionCloseClick");
		Program.Click("OnLeaveHatsClick");
		World.Run(1);
		Assert.Equal("Story", Application.loadedLevelName);
		// Toggling hat one changes the first two characters of both strings; the rest stay at
		// zero.
		Assert.Equal("11" + new string('0', 33), PlayerPrefs.GetString("hatunlock"));
		Assert.Equal("01" + new string('0', 33), PlayerPrefs.GetString("hatselect"));

		// With tutorial set, leaving Hats goes to Shop instead of Story.
		Play.Start("Hats", ("tutorial", 1));
		Program.Click("OnLeaveHatsClick");
		World.Run(1);
		Assert.Equal("Shop", Application.loadedLevelName);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void SoundTogglesAreSavedAndFollowed()
	{
		Play.Start("Basic", ("turtlecount", 5));
		World.Run(1);
		SoundManager sound = (SoundManager)Object.FindObjectOfType(typeof(SoundManager));
		Assert.True(sound.audio.isPlaying);
		Program.Click("OnMusicClick");
		// Turning music off saves music as 1, stops the playing source and shows the off marker.
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.False(sound.audio.isPlaying);
		Assert.True(Find("offmusic").activeSelf);
		Program.Click("OnSFXClick");
		Assert.Equal(1, PlayerPrefs.GetInt("sfx"));
		foreach(AudioSource source in sound.audiosources)
		{
			source.Stop();
		}
		sound.PlayCoin();
		// With sfx saved as 1, PlayCoin starts none of the stopped sources.
		Assert.DoesNotContain(sound.audiosources, s => s.isPlaying);
		Program.Click("OnSFXClick");
		Assert.Equal(0, PlayerPrefs.GetInt("sfx"));

		Play.Start("Shop", ("music", 1));
		// Shop follows the saved music setting from its start.
		Assert.False(Find("sound").audio.isPlaying);

		// Basic's Awake asks for music before its sound object has read the setting
		Play.Start("Basic", ("turtlecount", 5), ("music", 1));
		sound = (SoundManager)Object.FindObjectOfType(typeof(SoundManager));
		Assert.False(sound.audio.isPlaying);
		Assert.True(Find("offmusic").activeSelf);
		Program.Click("OnMusicClick");
		Assert.True(sound.audio.isPlaying);
	}
}
