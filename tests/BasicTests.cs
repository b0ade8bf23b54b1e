/*
 * Drives the Basic scene through xunit facts: each fact starts a day with Day, which seeds
 * PlayerPrefs through Play.Start and lets the opening run, then feeds taps, clicks and drags
 * through Program and advances time with World.Run or World.Frame. It then checks UI label text,
 * Manager fields and the prefs the scene saved. The Manager is looked up on the main camera at
 * every use, because each Day starts the scene again, and several facts start more than one day in
 * a row.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The Basic scene, a day of play, through the host's scene.
public class BasicTests
{
	/// <summary>
	/// Read afresh on every access so that a later Day in the same fact reaches the new scene's
	/// Manager.
	/// </summary>
	static Manager manage { get { return Camera.main.GetComponent<Manager>(); } }

	static void Day(params (string, object)[] prefs)
	{
		Play.Start("Basic", prefs);
		// The run before returning puts the three opening turtles in place before the first assert
		// reads them.
		World.Run(4);
	}

	/// <summary>
	/// The default x of 320 is the middle of the 640-pixel-wide screen that the drag maths further
	/// down assumes.
	/// </summary>
	static void Taps(int taps, float x = 320)
	{
		for(int i = 0; i < taps; i++)
		{
			Program.Tap(x, 600);
			// Each tap is followed by 1.2 of run time, so Taps(3) advances the world 3.6 in all.
			World.Run(1.2f);
		}
	}

	static List<GameObject> Layer(int layer)
	{
		List<GameObject> found = new List<GameObject>();
		foreach(GameObject go in World.Objects)
		{
			// Only active objects carrying a Turtle count, so lanes or inactive objects on the
			// same layer are left out.
			if(go.layer == layer && go.activeInHierarchy && go.GetComponent<Turtle>() != null)
			{
				found.Add(go);
			}
		}
		return found;
	}

	// a pickup lane laid where the top turtle is
	static void Pickup(GameObject prefab)
	{
		// The short run after the spawn lets the overlap take effect before the caller checks its
		// result.
		Object.Instantiate(prefab, manage.created.transform.position, Quaternion.identity);
		World.Run(0.1f);
	}

	[Fact]
	public void DayStartsWithThreeTurtlesOrTheShip()
	{
		// Five turtles in the bag, yet only three stand at the start, split between layers 12 and
		// 9.
		Day(("turtlecount", 5));
		Assert.Equal("Day 1", Play.Label("daycountdisplay"));
		Assert.Equal(3, Layer(12).Count + Layer(9).Count);
		Assert.Equal("9.0m", Play.Label("heightdisplay"));
		string name = manage.created.GetComponent<Turtle>().turtlename;
		// The name must equal one line of the text asset after it is upper-cased and split on
		// newlines.
		Assert.Contains(name, manage.textfile.text.ToUpper().Split('\n'));
		Assert.Equal(name, manage.whitenametext.GetComponent<TextMesh>().text);

		// Ship level 1 starts the same day higher up: the camera ends at y 30, checked to two
		// decimals, and the tower holds more than 20 layer-9 turtles.
		Day(("turtlecount", 5), ("shiplevel", 1));
		World.Run(3);
		Assert.Equal(30, Camera.main.transform.position.y, 2);
		Assert.True(manage.turtleheight >= 90);
		Assert.True(manage.start);
		Assert.Equal("ship_stop", manage.ship.animation.lastplayed);
		Assert.True(Layer(9).Count > 20);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void TapsDropNamedTurtlesThatStack()
	{
		Day(("turtlecount", 30));
		// A tap at the left screen edge still drops at x -2.25, and the bag goes from 30 to 29.
		Program.Tap(0, 600);
		World.Run(0.1f);
		Assert.Equal(-2.25f, manage.created.transform.position.x, 2);
		Assert.Equal("29", Play.Label("turtledisplay"));
		Assert.NotEqual("", manage.created.GetComponent<Turtle>().turtlename);
		World.Run(2);
		Taps(12);
		// Twelve more drops at 1.2 apart take the bag from 29 to 17.
		Assert.Equal("17", Play.Label("turtledisplay"));
		Assert.True(float.Parse(Play.Label("heightdisplay").TrimEnd('m')) > 30);
		Assert.True(Camera.main.transform.position.y > 6);
		int lanes = 0;
		foreach(GameObject go in World.Objects)
		{
			// Clones without a Turtle component are counted here as laid lanes.
			lanes += go.name.EndsWith("(Clone)") && go.GetComponent<Turtle>() == null ? 1 : 0;
		}
		Assert.True(lanes > 0);
		manage.pauseblock.transform.localPosition = new Vector3(0, 0, 5);
		// With the pause block moved to z 5, a tap at the screen centre (320, 480) drops nothing,
		// so the count stays at 17.
		Program.Tap(320, 480);
		Assert.Equal("17", Play.Label("turtledisplay"));

		// a turtle that has joined is not joined again by a stacked big turtle it touches
		Program.Tap(320, 600);
		Turtle dropped = manage.created.GetComponent<Turtle>();
		// Waits at most 120 frames for the dropped turtle to join the one below it.
		for(int i = 0; i < 120 && dropped.connectdown == null; i++)
		{
			World.Frame();
		}
		GameObject below = dropped.connectdown;
		GameObject big = new GameObject("big");
		big.layer = 12;
		big.AddComponent<Collider2D>().radius = 0.5f;
		// The fake big turtle sits 0.9 to the right, close enough for its 0.5-radius collider to
		// reach the dropped turtle.
		big.transform.position = dropped.transform.position + new Vector3(0.9f, 0, 0);
		World.Run(0.5f);
		Assert.Same(below, dropped.connectdown);
		Assert.Empty(World.Errors);

		// no pickup lane is laid while either of two hazard lanes still covers the portal
		Day(("turtlecount", 30));
		Vector3 portal = manage.goodportal.transform.position;
		// Both hazard lanes are placed over the portal, the second offset by 0.5, and each is then
		// moved 3 down in turn.
		GameObject first = (GameObject)Object.Instantiate(manage.wingedbombs1x[0], portal, Quaternion.identity);
		GameObject second = (GameObject)Object.Instantiate(manage.wingedbombs1x[1], portal + new Vector3(0.5f, 0, 0), Quaternion.identity);
		World.Run(0.1f);
		first.transform.position += new Vector3(0, -3, 0);
		World.Run(0.1f);
		Assert.False(manage.good);
		second.transform.position += new Vector3(0, -3, 0);
		World.Run(0.1f);
		Assert.True(manage.good);
	}

	[Fact]
	public void DayEndsAndSaves()
	{
		// Three turtles with 100 gold on day 1: three taps empty the bag, and the run of 8 lets
		// the day end and save.
		Day(("turtlecount", 3), ("goldcount", 100), ("daycount", 1));
		// the done buttons show only when the day ends
		Program.Click("OnShopClick");
		Taps(3);
		World.Run(8);
		Assert.Equal("Day 2", Play.Label("donedaylabel"));
		// Three drops raise the 9.0 m start to 18.0.
		Assert.Equal("18.0", Play.Label("doneheightlabel"));
		Assert.Equal("High Score!", Play.Label("heighthighscorelabel"));
		Assert.True(manage.doneshopbutton.activeSelf && manage.donenextbutton.activeSelf);
		int loot = int.Parse(Play.Label("donetotallootlabel"));
		Assert.True(loot > 0);
		Assert.Equal(2, PlayerPrefs.GetInt("daycount"));
		// Saved gold is the earlier 100 plus the day's loot, and plusgold holds the loot alone.
		Assert.Equal(100 + loot, PlayerPrefs.GetInt("goldcount"));
		Assert.Equal(loot, PlayerPrefs.GetInt("plusgold"));
		Assert.Equal(18, PlayerPrefs.GetFloat("heighthighscore"));
		Program.Click("OnNextClick");
		World.Run(1);
		Assert.Equal("Basic", Application.loadedLevelName);

		Day(("turtlecount", 3), ("doublerbought", 1));
		Taps(3);
		World.Run(10);
		// With the doubler bought, loot is half the height truncated and then doubled: 2 *
		// (int)(18 * 0.5) = 2 * 9 = 18.
		Assert.Equal(2 * (int)(18 * 0.5f), int.Parse(Play.Label("donetotallootlabel")));
		Program.Click("OnShopClick");
		World.Run(1);
		Assert.Equal("Shop", Application.loadedLevelName);
	}

	[Fact]
	public void TowerFallingBelowTheCameraEndsTheDay()
	{
		Day(("turtlecount", 20));
		Taps(2);
		// Moving the camera to y 15 puts it above the tower. The day then finishes, daycount stays
		// at 1, and the bag reads 18 after two drops from 20.
		Camera.main.transform.position = new Vector3(0, 15, -10);
		World.Run(8);
		Assert.True(manage.finished);
		Assert.Equal(1, PlayerPrefs.GetInt("daycount"));
		Assert.Equal("18", Play.Label("turtledisplay"));
	}

	[Fact]
	public void PowerUps()
	{
		Day(("turtlecount", 10), ("prunelevel", 0));
		Pickup(manage.prunes[0]);
		// One prune pickup takes the level from 0 to 1 and sets one poop drop.
		Assert.Equal(1, manage.prunelevel);
		Assert.Equal(1, manage.pooptime);
		Program.Tap(320, 600);
		Assert.True(manage.pooping);
		GameObject poop = manage.created;
		World.Run(3);
		Assert.True(poop.rigidbody2D.isKinematic);
		Assert.False(manage.pooping);
		Assert.Equal(-4.25f, manage.poopcorners[0].transform.localPosition.x, 2);
		Taps(1);
		Assert.Equal(9, manage.created.layer);
		// Two drops from a bag of 10 leave 9, so only one of them took a turtle.
		Assert.Equal("9", Play.Label("turtledisplay"));

		Pickup(manage.mushrooms[0]);
		// The mushroom takes the bag from 9 to 14.
		Assert.Equal("14", Play.Label("turtledisplay"));
		Pickup(manage.golds[0]);
		Assert.Equal("$5", Play.Label("golddisplay"));
		Pickup(manage.eggs[0]);
		Taps(1);
		// After the egg pickup the next drop leaves the count at 14 and comes out with a sprite
		// whose name starts with pink.
		Assert.Equal("14", Play.Label("turtledisplay"));
		Assert.StartsWith("pink", manage.created.GetComponent<SpriteRenderer>().sprite.name);
		World.Run(3);
		Pickup(manage.turkeys[0]);
		// A tap at the right edge (630) drops the layer-14 turkey at x 1.25 and scale 1.75.
		Program.Tap(630, 600);
		Assert.Equal(14, manage.created.layer);
		Assert.Equal(1.25f, manage.created.transform.position.x, 2);
		Assert.Equal(1.75f, manage.created.transform.localScale.x, 2);
		// a second turkey past the first tick adds to the one countdown
		World.Run(1.3f);
		Program.Tap(320, 600);
		Pickup(manage.turkeys[1]);
		World.Run(1.3f);
		Program.Tap(320, 600);
		Assert.Equal(14, manage.created.layer);
		World.Run(3);
		Taps(1);
		// This holds only when no active turtle is left on layer 8.
		Assert.Equal(8, Layer(8).Count + 8);
		// Once the turkey countdown has run out, the next turtle is back at scale 1.
		Assert.Equal(1, manage.created.transform.localScale.x, 2);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void CasualtiesAreCounted()
	{
		Day(("turtlecount", 10), ("shiplevel", 1));
		World.Run(5);
		Program.Tap(0, 600);
		World.Run(3);
		// The turtle dropped at the left edge falls on the ship day; the death label holds its
		// name and the turtle is deactivated.
		Assert.Contains(manage.created.GetComponent<Turtle>().turtlename, Play.Label("deathdisplay"));
		Assert.False(manage.created.activeSelf);
		Taps(2);
		GameObject top = manage.created;
		GameObject below = top.GetComponent<Turtle>().connectdown;
		// Moving the lower turtle to layer 11 carries its top neighbour to layer 11 within 0.1,
		// with its collider off and a deadface sprite.
		below.layer = 11;
		World.Run(0.1f);
		Assert.Equal(11, top.layer);
		Assert.False(top.collider2D.enabled);
		Assert.Equal("deadface", top.GetComponent<Turtle>().face.GetComponent<SpriteRenderer>().sprite.name);
		Taps(7);
		World.Run(8);
		// The casualties label counts the fallen edge turtle and the top neighbour that went down
		// with the lower one, giving 2.
		Assert.Equal("2", Play.Label("donecasualtieslabel"));
	}

	[Fact]
	public void DeathPlanesFlyAtTheTowerAndExplode()
	{
		Day(("turtlecount", 20));
		Taps(4);
		// SpawnDeathPlane is private, so it is reached through reflection and invoked with no
		// arguments.
		MethodInfo spawn = typeof(Manager).GetMethod("SpawnDeathPlane", BindingFlags.Instance | BindingFlags.NonPublic);
		GameObject target = manage.created;
		spawn.Invoke(manage, null);
		DeathPlane plane = (DeathPlane)Object.FindObjectOfType(typeof(DeathPlane));
		Assert.Same(target, plane.target);
		// The plane starts 4 away from x 0 on either side, aimed at the top turtle.
		Assert.Equal(4, System.Math.Abs(plane.transform.position.x), 2);
		World.Run(6);
		Assert.False(plane.gameObject.activeSelf);
		// each turtle dead is counted once, and the tower climbs again after the blast
		int dead = 0;
		foreach(GameObject go in World.Objects)
		{
			dead += go.layer == 11 && go.GetComponent<Turtle>() != null ? 1 : 0;
		}
		Assert.True(dead >= 2);
		FieldInfo casualties = typeof(Manager).GetField("casualtiescount", BindingFlags.Instance | BindingFlags.NonPublic);
		// The private casualtiescount, read by reflection, must equal the number of layer-11
		// turtles, so no dead turtle is counted twice.
		Assert.Equal(dead, (int)casualties.GetValue(manage));
		float height = manage.turtleheight;
		Taps(1);
		Assert.True(manage.turtleheight > height);
		// The text after the first space of the death label, meaning the part after the name, must
		// be one of these five endings.
		Assert.Contains(Play.Label("deathdisplay").Substring(Play.Label("deathdisplay").IndexOf(' ')), new[] { " was eviscerated", " was obliterated", " is no more", " was roasted", " was posterized" });

		Taps(2);
		spawn.Invoke(manage, null);
		plane = (DeathPlane)Object.FindObjectOfType(typeof(DeathPlane));
		World.Run(1);
		// a second plane is not caught by the swipe of the first
		spawn.Invoke(manage, null);
		DeathPlane other = null;
		foreach(GameObject go in World.Objects)
		{
			// Keeps the last active DeathPlane in World.Objects order.
			other = go.activeSelf && go.GetComponent<DeathPlane>() != null ? go.GetComponent<DeathPlane>() : other;
		}
		Vector3 p = plane.transform.position - Camera.main.transform.position;
		// Maps the plane's world offset from the camera to screen pixels for a view 10 units tall
		// over 960 pixels and 10*640/960 ≈ 6.67 units wide over 640. For example, an offset of (0,
		// 0) lands at (320, 480).
		float x = (p.x / (10 * 640f / 960f) + 0.5f) * 640, y = (p.y / 10 + 0.5f) * 960;
		Program.Drag(x, y, x + 50, y, 0.2f);
		Assert.Equal("plane_spin", plane.animation.lastplayed);
		Assert.NotSame(plane, other);
		// The other plane keeps flying with its flames lit while the swiped one spins away.
		Assert.True(other.flames.activeSelf);
		World.Run(4);
		Assert.False(plane.gameObject.activeSelf);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void PrincessVisitsAndTheFinalStageEndsTheDay()
	{
		Day(("turtlecount", 20), ("shiplevel", 3));
		World.Run(6);
		Assert.Equal("imp_zero", manage.princess.GetComponent<ImpShip>().animate.lastplayed);
		// At ship level 3 the camera follows the princess at 1 above her, checked to one decimal.
		Assert.Equal(manage.princess.transform.position.y + 1, Camera.main.transform.position.y, 1);
		World.Run(8);
		Assert.True(Camera.main.transform.position.y < manage.princess.transform.position.y - 10);
		Assert.Equal("New Upgrade Unlocked!", Play.Label("boardlabel"));
		Assert.False(manage.princess.activeSelf);
		Assert.False(manage.finished);

		Day(("turtlecount", 20), ("princesslevel", 4));
		// Jumping the height to 1000 at princess level 4 reaches the final stage within 2.
		manage.UpdateTurtleHeight(1000);
		World.Run(2);
		Assert.Equal("default", manage.finalship.animation.lastplayed);
		World.Run(9);
		Assert.True(manage.finalprincess.rigidbody2D.velocity.y < 0);
		Assert.True(Camera.main.transform.position.y < 345);
		World.Run(2);
		Assert.True(manage.donestorybutton.activeSelf);
		// Finishing the final stage raises princesslevel from 4 to 5 and moves the hat strings at
		// index 13.
		Assert.Equal(5, PlayerPrefs.GetInt("princesslevel"));
		Assert.Equal('2', PlayerPrefs.GetString("hatunlock")[13]);
		Assert.Equal('1', PlayerPrefs.GetString("hatselect")[13]);
		Program.Click("OnStoryClick");
		World.Run(1);
		Assert.Equal("Story", Application.loadedLevelName);
	}

	[Fact]
	public void HatsUnlockAtTheirThresholds()
	{
		// Both totals start one short of what the fact needs: a tap adds a stacked turtle, and
		// ChangeCasualtiesCount(1) adds a casualty.
		Day(("turtlecount", 3), ("totalturtles", 74), ("totalcasualties", 49));
		Taps(1);
		Assert.Equal("New Hat Unlocked!", Play.Label("boardlabel"));
		manage.ChangeCasualtiesCount(1);
		Taps(2);
		World.Run(8);
		Assert.Equal("2000", PlayerPrefs.GetString("hatunlock").Substring(0, 4));
		Assert.Equal("1000", PlayerPrefs.GetString("hatselect").Substring(0, 4));
		Assert.Equal("20", PlayerPrefs.GetString("hatunlock").Substring(5, 2));
		Assert.Equal("2000", PlayerPrefs.GetString("hatunlock").Substring(21, 4));
	}

	[Fact]
	public void PauseMusicQuitAndGameCenter()
	{
		List<string> log = new List<string>();
		Day(("turtlecount", 3), ("gcEnabled", "y"));
		// Play.Start resets World.Log to a no-op, so the capturing logger is set only after Day.
		World.Log = log.Add;
		Program.Click("OnPauseClick");
		Assert.Equal(0, Time.timeScale);
		// While paused, a centre tap drops nothing, and the bag stays at 3.
		Program.Tap(320, 480);
		Assert.Equal("3", Play.Label("turtledisplay"));
		Program.Click("OnPauseClick");
		Assert.Equal(1, Time.timeScale);
		Taps(3);
		World.Run(8);
		Assert.Contains(log, l => l.StartsWith("Game Center: score"));
		Assert.Contains(log, l => l == "Game Center: chef 100.0%");
		Assert.Equal(1, PlayerPrefs.GetInt("chef"));
		Program.Click("OnPauseClick");
		Program.Click("OnQuitClick");
		World.Run(1);
		Assert.Equal("Menu", Application.loadedLevelName);
		// Quitting from pause restores a time scale of 1 for the Menu scene.
		Assert.Equal(1, Time.timeScale);
	}
}
