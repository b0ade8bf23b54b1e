/*
 * Plays the Tutorial scene through Begin, which starts at storylevel 0 and clicks Start, and
 * through Climb, which taps the middle of the screen with a wait after each tap. Facts read the
 * height label through Height and the TutorialManager's fields. Each dropped turtle adds 3.0 m:
 * one drop turns 9.0 m into 12.0 m, and eight more reach 36.0 m.
 */
using UnityEngine;
using Xunit;

// The Tutorial scene, played through the host's scene.
public class TutorialTests
{
	static TutorialManager tut { get { return Camera.main.GetComponent<TutorialManager>(); } }

	// the welcome, the Start click and the three demo turtles
	static void Begin()
	{
		Play.Start("Tutorial", ("storylevel", 0));
		World.Run(5);
		Program.Click("OnStartClick");
		World.Run(4);
	}

	static float Height()
	{
		// Drops the trailing m and parses with the invariant culture, so "12.0" reads the same
		// under any locale.
		return float.Parse(Play.Label("heightdisplay").TrimEnd('m'), System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Climb(int taps, float wait = 1.2f)
	{
		for(int i = 0; i < taps; i++)
		{
			Program.Tap(320, 600);
			World.Run(wait);
		}
	}

	[Fact]
	public void TapsDropTurtlesThatStack()
	{
		Begin();
		Assert.Equal("9.0m", Play.Label("heightdisplay"));
		Assert.Equal("Let's Totem Up!", Play.Label("boardlabel"));
		Assert.Equal(5, Camera.main.transform.position.y, 3);
		Program.Tap(320, 600);
		Program.Tap(320, 600);
		// Two taps with no wait between them take only one turtle from the bag of 35.
		Assert.Equal("34", Play.Label("turtledisplay"));
		World.Run(2);
		Assert.Equal("12.0m", Play.Label("heightdisplay"));
		Assert.True(Camera.main.transform.position.y > 5.5f);
		Climb(8);
		Assert.Equal("26", Play.Label("turtledisplay"));
		Assert.Equal("36.0m", Play.Label("heightdisplay"));
		Assert.True(tut.tapprompt.activeSelf);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void EmptyBagDropsNothingAndPlaneTapsDropNothing()
	{
		Begin();
		GameObject plane = tut.rightdeathplane;
		plane.SetActive(true);
		plane.transform.position = new Vector3(0, 8, -1);
		World.Frame();
		// At camera y 5, screen y 758 maps to world y (758/960 - 0.5) * 10 + 5 ≈ 7.9, on the plane
		// at y 8, so the tap drops nothing and the bag stays at 35.
		Program.Tap(320, 768 - 10);
		World.Run(1);
		Assert.Equal("35", Play.Label("turtledisplay"));
		plane.SetActive(false);
		tut.ChangeTurtleCount(-35);
		Program.Tap(320, 600);
		World.Run(1);
		// With the bag emptied by -35, a tap drops nothing and the count does not go below 0.
		Assert.Equal("0", Play.Label("turtledisplay"));
	}

	[Fact]
	public void CoinsAddFiveOnce()
	{
		Begin();
		Assert.Equal("$0", Play.Label("golddisplay"));
		Climb(7);
		// Seven drops collect one coin worth $5, and fourteen collect $10, each coin counted once.
		Assert.Equal("$5", Play.Label("golddisplay"));
		Climb(7);
		Assert.Equal("$10", Play.Label("golddisplay"));
	}

	[Fact]
	public void PrunePoopTurtleFreezesOnTheStack()
	{
		Begin();
		Climb(13);
		Assert.Equal(1, tut.pooptime);
		Assert.Equal(-2.5f, tut.poopcorners[0].transform.localPosition.x, 2);
		float before = Height();
		Program.Tap(400, 600);
		World.Run(3);
		Assert.Equal(0, tut.pooptime);
		Assert.True(tut.poopturtle.rigidbody2D.isKinematic);
		Assert.True(tut.poopturtle.transform.position.x <= 2.5f);
		// The height label is three times the poop turtle's world y.
		Assert.Equal(tut.poopturtle.transform.position.y * 3, Height(), 1);
		Assert.True(Height() > before);
		Assert.Equal(-4.25f, tut.poopcorners[0].transform.localPosition.x, 2);
		Program.Tap(400, 600);
		World.Run(2.5f);
		Assert.Equal(9, tut.created.layer);
		Assert.True(Height() > tut.poopturtle.transform.position.y * 3);
	}

	[Fact]
	public void PlaneIsSwipedAway()
	{
		Begin();
		Climb(26);
		GameObject plane = tut.rightdeathplane;
		Assert.True(plane.activeSelf);
		Vector3 p = plane.transform.position - Camera.main.transform.position;
		float x = (p.x / (10 * 640f / 960f) + 0.5f) * 640, y = (p.y / 10 + 0.5f) * 960;
		Program.Drag(x, y, x - 100, y, 0.3f);
		// During the drag the plane follows the finger to within 0.15 world units.
		Assert.InRange(plane.transform.position.x - Camera.main.ScreenToWorldPoint(new Vector3(x - 100, y, 0)).x, -0.15f, 0.15f);
		World.Run(5);
		Assert.False(plane.activeSelf);
		Assert.Equal("plane_spin", plane.animation.lastplayed);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void PlaneLeftAloneExplodesOnTheTower()
	{
		Begin();
		float most = 0;
		for(int i = 0; i < 32; i++)
		{
			Climb(1, 1.0f);
			most = System.Math.Max(most, Height());
		}
		Assert.False(tut.rightdeathplane.activeSelf);
		// After the plane explodes, the height ends below the highest value seen during the 32
		// climbs.
		Assert.True(Height() < most);
		int dead = 0;
		foreach(GameObject go in World.Objects)
		{
			if(go.layer == 11 && go.GetComponent<TutorialTurtle>() != null)
			{
				dead++;
				Assert.Equal("deadface", go.GetComponent<TutorialTurtle>().face.GetComponent<SpriteRenderer>().sprite.name);
			}
		}
		Assert.True(dead > 1);
		// the dead fall through the tower, and the next turtle joins it
		float after = Height();
		Climb(1, 1.0f);
		Assert.True(Height() > after);
	}

	[Fact]
	public void RoundEndsWithPrincessHatAndPlay()
	{
		Begin();
		Climb(40);
		// Forty climbs end the round and set index 4 of hatunlock to 2.
		Assert.Equal('2', PlayerPrefs.GetString("hatunlock")[4]);
		Assert.True(tut.uitapprompt.activeSelf);
		Assert.Equal(5, Camera.main.transform.position.y, 2);
		Program.Click("OnReplayClick");
		World.Run(0.1f);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.Equal("35", Play.Label("turtledisplay"));
		Program.Click("OnPlayClick");
		World.Run(1);
		Assert.Equal("Shop", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialcomplete"));
		// Finishing the tutorial saves 25 gold, records the same 25 as plusgold and sets
		// storylevel to 1.
		Assert.Equal(25, PlayerPrefs.GetInt("goldcount"));
		Assert.Equal(25, PlayerPrefs.GetInt("plusgold"));
		Assert.Equal(1, PlayerPrefs.GetInt("storylevel"));
		Assert.Empty(World.Errors);
	}
}
