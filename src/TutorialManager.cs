/*
 * Runs the scripted tutorial round from the camera object: it lays out the scene for the screen
 * size, hands out pooled turtles at the tapped x position, and slowly raises the camera once play
 * starts. Control passes through chained coroutines: Start shows the welcome, OnStartClick leads
 * to the demo turtles and enables tapping, and the camera crossing fixed heights triggers the
 * bomb, plane and princess lessons, the last of which ends the round. The flags cantap and paused
 * are shared by Update, FixedUpdate, CoolDown and the coroutines, and together they gate tapping
 * and camera movement. Public methods let other objects report height, gold and poop-turtle
 * power-ups, which update the UI counters. OnPlayClick stores the results in PlayerPrefs and loads
 * the shop.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour 
{
	/// <summary>
	/// True only when the stored "gcEnabled" preference is "y"; it gates achievement reporting in
	/// DisplayHatUnlock.
	/// </summary>
	private bool gamecenter;

	public GameObject green; // The main turtle
	public GameObject created; // The most recently created turtle
	public GameObject rightdeathplane; // The one and only death plane

	/// <summary>
	/// Count of queued poop-turtle spawns. StartPoopTurtles adds one, and each tap while it is
	/// above zero spends one on SpawnPoopTurtle instead of a normal turtle. TutorialPoopTurtle
	/// retracts the corners once it reads zero.
	/// </summary>
	public int pooptime;
	public GameObject poopturtle;

	public GameObject[] poopcorners;
	/// <summary>
	/// Awake fills both arrays for the screen size. The corners sit at cornerstarts and slide to
	/// cornerends while poop turtles are queued.
	/// </summary>
	private Vector3[] cornerstarts;
	private Vector3[] cornerends;

	public GameObject sound;
	public GameObject princess;
	private bool showedprincess;
	public GameObject impship;

	// Tap prompts
	public GameObject tapprompt;
	/// <summary>
	/// Fixed world positions the tap prompt steps through in order, one per accepted tap.
	/// </summary>
	private Vector3[] promptpositions;
	private int promptcount;
	private int promptmax;
	/// <summary>
	/// Set by a tap that hides the prompt and cleared when ShowTapPrompt shows the next one, so
	/// only one prompt advance is pending at a time.
	/// </summary>
	private bool tapped;

	public GameObject swipeprompt;
	public GameObject uitapprompt;

	public GameObject wingedbombfour;
	public GameObject wingedbombfive;
	public GameObject wingedbombpad;

	public GameObject bigbombfour;
	public GameObject bigbombfive;
	public GameObject bigbombpad;

	public GameObject leftside;
	public GameObject rightside;

	private bool ipad;
	private bool phonefive;
	/// <summary>
	/// Height above the camera at which a normal turtle appears.
	/// </summary>
	private float spawnoffset; // Basic offset
	/// <summary>
	/// Half-width of the spawn band; the tapped x is clamped to plus or minus this value.
	/// </summary>
	private float spawnedge; // Edge of available spawn space

	public LayerMask deathmask;

	private float lerp; // For easing the camera
	/// <summary>
	/// Cycles from 0 to 4 so that consecutive turtles get different z depths.
	/// </summary>
	private int zdifferential;

	private bool cantap; // Whether player is allowed to tap (instantiate green)
	/// <summary>
	/// While true, FixedUpdate leaves the camera still and CoolDown does not re-enable tapping.
	/// </summary>
	private bool paused;

	private bool firstbomb;
	private bool firstplane;

	/// <summary>
	/// Starts at 0 and grows by one with each GetTurtlePool call.
	/// </summary>
	private int tpindex; // Current index for the turtle pool
	private GameObject[] turtlepool;

	// These are the UI variables
	private int turtlecount; // How many turtles the player has

	private float turtleheight; // The height of the highest turtle totem
	
	private int goldcount; // Amount of gold in current round
	private int totalturtles; // Store how many turtles were played in total

	public GameObject tutorialcount;
	public GameObject turtledisplay;
	public GameObject tcskull;
	public GameObject heightdisplay;
	public GameObject golddisplay;
	
	private UILabel turtlelabel;
	private UILabel heightlabel;
	private UILabel goldlabel;

	public GameObject startbackground;
	// End UI variables

	public GameObject boardbackground;
	public UILabel boardlabel;

	public GameObject donebackground;
	
	private string hatunlock;
	
	static System.Action hf;

	private void Awake() 
	{
		CameraFade.StartAlphaFade(Color.black, true, .5f, 0);

		// Check to see if we're logged into game center
		if(PlayerPrefs.GetString("gcEnabled") == "y")
		{
			gamecenter = true;
		}

		// Reuses a SoundManager already in the scene if there is one. Otherwise it activates the
		// assigned sound object and starts its music only when the "music" preference is 0.
		SoundManager temp = (SoundManager)FindObjectOfType(typeof(SoundManager));

		if (temp)
		{
			sound = temp.gameObject;
		}
		else
		{
			sound.SetActive(true);
			if (PlayerPrefs.GetInt ("music") == 0)
			{
				sound.audio.Play();
			}
		}

		cornerstarts = new Vector3[4];
		cornerends = new Vector3[4];

		// Picks one of three layouts by pixel size. Height 1001–1199 with width 601–699 takes this
		// branch. The next branch needs 2001–2099 by 1501–1599 or 1001–1099 by 701–799, because &&
		// binds tighter than ||. Any other size falls to the last branch. Each branch sets the
		// camera size and start height, corner paths, spawn band and side walls, the bomb set that
		// stays active, and the counter position.
		if (Screen.height > 1000 && Screen.height < 1200 &&
			 Screen.width > 600 && Screen.width < 700)
		{
			phonefive = true;
			spawnedge = 2.0f;
			Camera.main.orthographicSize = 5.25f;
			gameObject.transform.position = new Vector3(0, 5.15f, -10);
			cornerstarts[0] = new Vector3(-5.0f, -6.75f, 5);
			cornerstarts[1] = new Vector3(5.0f, -6.75f, 5);
			cornerstarts[2] = new Vector3(5.0f, 6.75f, 5);
			cornerstarts[3] = new Vector3(-5.0f, 6.75f, 5);
			cornerends[0] = new Vector3(-2.5f, -5, 5);
			cornerends[1] = new Vector3(2.5f, -5, 5);
			cornerends[2] = new Vector3(2.5f, 5, 5);
			cornerends[3] = new Vector3(-2.5f, 5, 5);
			spawnoffset = 4.25f;
			leftside.transform.localPosition = new Vector3(-3.5f, 0, 10.0f);
			rightside.transform.localPosition = new Vector3(3.5f, 0, 10.0f);
			wingedbombfive.transform.position = new Vector3(0, 15, 0);
			bigbombfive.transform.position = new Vector3(0, 26.5f, 0);
			wingedbombfour.SetActive(false);
			bigbombfour.SetActive(false);
			wingedbombpad.SetActive(false);
			bigbombpad.SetActive(false);
			tutorialcount.transform.localPosition = new Vector3(-115, -195, 0);
		}
		else if (Screen.height > 2000 && Screen.height < 2100 &&
			      Screen.width > 1500 && Screen.width < 1600 ||

				  Screen.height > 1000 && Screen.height < 1100 &&
				  Screen.width > 700 && Screen.width < 800)
		{
			phonefive = false;
			spawnedge = 2.75f;
			Camera.main.orthographicSize = 5;
			gameObject.transform.position = new Vector3(0, 5, -10);
			cornerstarts[0] = new Vector3(-4.75f, -6, 5);
			cornerstarts[1] = new Vector3(4.75f, -6, 5);
			cornerstarts[2] = new Vector3(4.75f, 6, 5);
			cornerstarts[3] = new Vector3(-4.75f, 6, 5);
			cornerends[0] = new Vector3(-3.0f, -4.25f, 5);
			cornerends[1] = new Vector3(3.0f, -4.25f, 5);
			cornerends[2] = new Vector3(3.0f, 4.25f, 5);
			cornerends[3] = new Vector3(-3.0f, 4.25f, 5);
			spawnoffset = 4;
			leftside.transform.localPosition = new Vector3(-4.25f, 0, 10.0f);
			rightside.transform.localPosition = new Vector3(4.25f, 0, 10.0f);
			wingedbombpad.transform.position = new Vector3(0, 15, 0);
			bigbombpad.transform.position = new Vector3(0, 26.5f, 0);
			wingedbombfive.SetActive(false);
			bigbombfive.SetActive(false);
			wingedbombfour.SetActive(false);
			bigbombfour.SetActive(false);
			tutorialcount.transform.localPosition = new Vector3(-180, -195, 0);
		}
		else
		{
			phonefive = false;
			spawnedge = 2.25f;
			Camera.main.orthographicSize = 5;
			gameObject.transform.position = new Vector3(0, 5, -10);
			cornerstarts[0] = new Vector3(-4.25f, -6, 5);
			cornerstarts[1] = new Vector3(4.25f, -6, 5);
			cornerstarts[2] = new Vector3(4.25f, 6, 5);
			cornerstarts[3] = new Vector3(-4.25f, 6, 5);
			cornerends[0] = new Vector3(-2.5f, -4.25f, 5);
			cornerends[1] = new Vector3(2.5f, -4.25f, 5);
			cornerends[2] = new Vector3(2.5f, 4.25f, 5);
			cornerends[3] = new Vector3(-2.5f, 4.25f, 5);
			spawnoffset = 4;
			leftside.transform.localPosition = new Vector3(-3.75f, 0, 10.0f);
			rightside.transform.localPosition = new Vector3(3.75f, 0, 10.0f);
			wingedbombfour.transform.position = new Vector3(0, 15, 0);
			bigbombfour.transform.position = new Vector3(0, 26.5f, 0);
			wingedbombfive.SetActive(false);
			bigbombfive.SetActive(false);
			wingedbombpad.SetActive(false);
			bigbombpad.SetActive(false);
			tutorialcount.transform.localPosition = new Vector3(-150, -195, 0);
		}

		// The corners start at their outer positions until StartPoopCorners slides them in.
		poopcorners[0].transform.localPosition = cornerstarts[0];
		poopcorners[1].transform.localPosition = cornerstarts[1];
		poopcorners[2].transform.localPosition = cornerstarts[2];
		poopcorners[3].transform.localPosition = cornerstarts[3];

		// Fill the turtle pool
		tpindex = 0;
		// The 35 slots match the starting turtlecount set in Start.
		turtlepool = new GameObject[35];
		EstablishTurtlePool();
	}

	// Use this for initialization
	private void Start() 
	{
		zdifferential = 0;
		lerp = 0;

		turtlelabel = turtledisplay.GetComponent<UILabel>();
		heightlabel = heightdisplay.GetComponent<UILabel>();
		goldlabel = golddisplay.GetComponent<UILabel>();
		turtlecount = 35; // This is really turtles per set
		turtleheight = 0;
		goldcount = 0;
		created = null;
		pooptime = 0;
		totalturtles = 0;
		// Tapping stays off until DisplayTapAnywhere enables it, and the camera stays still until
		// the first accepted tap clears paused.
		cantap = false;
		paused = true;

		firstbomb = false;
		firstplane = false;
		showedprincess = false;

		promptcount = 0;
		// ShowTapPrompt stops showing prompts once promptcount reaches this value.
		promptmax = 23;
		promptpositions = new Vector3[24];
		promptpositions[0] = new Vector3(0, 5.25f, 0);
		promptpositions[1] = new Vector3(0, 6.5f, 0);
		promptpositions[2] = new Vector3(0, 7.75f, -2.0f);
		promptpositions[3] = new Vector3(1, 8.75f, -2.0f);
		promptpositions[4] = new Vector3(2, 9.75f, -2.0f);
		promptpositions[5] = new Vector3(2, 11, -2.0f);
		promptpositions[6] = new Vector3(2, 12.25f, -2.0f);
		promptpositions[7] = new Vector3(2, 13.5f, -2.0f);
		promptpositions[8] = new Vector3(2, 14.75f, -2.0f);
		promptpositions[9] = new Vector3(2, 16, -2.0f);
		promptpositions[10]= new Vector3(2, 17.25f, -2.0f);
		promptpositions[11]= new Vector3(2, 18.5f, -2.0f);
		promptpositions[12]= new Vector3(1, 19.5f, -2.0f);
		promptpositions[13]= new Vector3(0, 20.5f, -2.0f);
		promptpositions[14]= new Vector3(-1, 21.5f, -2.0f);
		promptpositions[15]= new Vector3(-2, 22.5f, -2.0f);
		promptpositions[16]= new Vector3(-2, 26.5f, -2.0f);
		promptpositions[17]= new Vector3(-2, 27.75f, -2.0f);
		promptpositions[18]= new Vector3(-2, 29, -2.0f);
		promptpositions[19]= new Vector3(-2, 30.25f, -2.0f);
		promptpositions[20]= new Vector3(-2, 31.5f, -2.0f);
		promptpositions[21]= new Vector3(-2, 32.75f, -2.0f);
		promptpositions[22]= new Vector3(-2, 34, -2.0f);
		promptpositions[23]= new Vector3(-2, 35.25f, -2.0f);

		tapped = false;

		turtlelabel.text = turtlecount.ToString(); // Initial count
		heightlabel.text = turtleheight.ToString("F1") + "m";
		goldlabel.text = "$" + goldcount.ToString();

		// Read here so DisplayHatUnlock can edit it and write it back.
		hatunlock = PlayerPrefs.GetString("hatunlock");

		StartCoroutine(DisplayWelcome());
		// Exclamation keeps pulsing the tutorial counter by restarting itself every second.
		StartCoroutine(Exclamation(tutorialcount));
	}

	private void FixedUpdate()
	{
		if (paused)
		{
			return;
		}
		else
		{
			// The camera climbs faster as the totem gets taller. lerp is height/100 capped at 1,
			// so each physics step raises the camera by 0.0125 to 0.0225 units. For example, at
			// height 50 lerp is 0.5 and the step is 0.0175.
			lerp = turtleheight/100f;
		
			if (lerp > 1)
			{
				lerp = 1;
			}
		
			float interval = Mathf.Lerp(0.0125f, 0.0225f, lerp);
			Vector3 parentPos = transform.position;
			parentPos.y += interval;
			transform.position = parentPos;
		}
	}

	// Update is called once per frame
	private void Update() 
	{
		// A tap counts only while cantap is set. Clearing it and starting CoolDown allows at most
		// one tap per 0.625 seconds, and the first accepted tap also starts the camera moving.
		if(cantap && Input.GetMouseButtonDown(0))
		{
			cantap = false;
			StartCoroutine(CoolDown());
			if (paused)
			{
				paused = false;
			}

			// Hides the current prompt and schedules the next one after the cooldown.
			if(!tapped)
			{
				tapped = true;
				tapprompt.SetActive(false);
				StartCoroutine(ShowTapPrompt());
			}

			// A zero-direction raycast against deathmask tests whether the tapped world point lies
			// on a death collider. Such taps spawn nothing but still use up the cooldown.
			RaycastHit2D hit = Physics2D.Raycast(
											Camera.main.ScreenToWorldPoint(Input.mousePosition), 
											Vector2.zero, Mathf.Infinity, deathmask);

			if (hit.collider != null)
			{
				//nothing happens, we've clicked a death collider
			}
			else
			{
				// make sure that we've got turtles in the bag
				if (turtlecount > 0)
				{
					// A queued poop turtle takes precedence over a normal turtle, and both need
					// turtlecount above zero.
					if (pooptime > 0)
					{
						SpawnPoopTurtle();
					}
					else
					{
						SpawnTurtle();
					}
				}
			}
		}

		// Each camera-height threshold starts its lesson exactly once, guarded by its flag; the
		// princess threshold leads to the end of the round.
		if (transform.position.y >= 9.50f && !firstbomb)
		{
			firstbomb = true;
			StartCoroutine(DisplayFirstBomb());
		}

		if (transform.position.y >= 27.50f && !firstplane)
		{
			firstplane = true;
			StartCoroutine(DisplayFirstPlane());
		}

		if (transform.position.y >= 36.75f && !showedprincess)
		{
			showedprincess = true;
			StartCoroutine(ShowPrincess());
		}
	}

	IEnumerator CoolDown()
	{
		// Tapping stays off if ShowPrincess or EndRound paused the round during the wait.
		yield return new WaitForSeconds(.625f);
		if (paused)
		{
		}
		else
		{
			cantap = true;
		}
	}

	// Create the initial turtle pool for the user
	private void EstablishTurtlePool()
	{
		// Pool objects are created off-screen at (10, 10, 1) and deactivated. Slot 0 is upright,
		// and each other slot is either upright or turned 180 degrees.
		GameObject temp = (GameObject)Instantiate(green, new Vector3(10, 10, 1), Quaternion.identity);

		temp.SetActive(false);

		turtlepool[0] = temp;

		for (int i = 1; i < turtlepool.Length; ++i)
		{
			Quaternion temprot = Quaternion.identity;
			temprot.eulerAngles = new Vector3(0, 0, 180);
			
			// The integer Random.Range(0, 2) returns 0 or 1, so both outcomes have even odds.
			float flip = Random.Range (0, 2);

			if (flip < 1)
			{
				temp = (GameObject)Instantiate(green, new Vector3(10, 10, 1), temprot);
			}
			else
			{
				temp = (GameObject)Instantiate(green, new Vector3(10, 10, 1), Quaternion.identity);
			}

			temp.SetActive(false);

			turtlepool[i] = temp;
		}
	}

	private GameObject GetTurtlePool()
	{
		// The index is incremented first, so tpindex - 1 is the slot handed out. After 35 calls,
		// each further request instantiates a new copy of green at the off-screen point.
		tpindex++;

		if (tpindex - 1 < turtlepool.Length)
		{
			turtlepool[tpindex - 1].SetActive(true);
			return turtlepool[tpindex - 1];
		}

		return (GameObject)Instantiate(green, new Vector3(10, 10, 1), Quaternion.identity);
	}

	// Instantiate main turtle
	private void SpawnTurtle()
	{
		// Clamps the tapped x into the spawn band; for example, with spawnedge 2.25 an x of 3.1
		// becomes 2.25.
		Vector3 temp = camera.ScreenToWorldPoint(Input.mousePosition);

		if (temp.x < -1.0f*spawnedge)
		{
			temp.x = -1.0f*spawnedge;
		}
		else if (temp.x > spawnedge)
		{
			temp.x = spawnedge;
		}

		Quaternion rotate = Quaternion.identity;

		float flip = Random.Range (0, 2);

		if (flip < 1)
		{
			rotate.eulerAngles = new Vector3(0, 0, Random.Range(-30.0f, 30.0f));
		}
		else
		{
			rotate.eulerAngles = new Vector3(0, 0, Random.Range(150.0f, 210.0f));
		}

		created = GetTurtlePool ();
		// Places the turtle spawnoffset above the camera; zdifferential then wraps from 4 back to
		// 0.
		created.transform.position = new Vector3(temp.x, transform.position.y + spawnoffset, zdifferential);
		zdifferential++;

		if (zdifferential >= 5)
		{
			zdifferential = 0;
		}

		// Each normal spawn costs one turtle, and Update refuses to spawn once the count reaches
		// zero.
		ChangeTurtleCount(-1);
	}

	// Spawn the main death plane
	private void SpawnDeathPlane()
	{
		rightdeathplane.SetActive(true);
		// Puts the plane at its fixed lesson position; DisplayFirstPlane calls this.
		rightdeathplane.transform.position = new Vector3(6, 35, -1.0f);
	}

	private IEnumerator Exclamation(GameObject display)
	{
		// Scales the display up to 1.05 and back over one second, then starts itself again, so the
		// pulse repeats with no end condition of its own.
		TweenScale.Begin(display, .5f, new Vector3(1.05f, 1.05f, 0.0f));

		yield return new WaitForSeconds(.5f);

		TweenScale.Begin(display, .5f, new Vector3(1.0f, 1.0f, 0.0f));

		yield return new WaitForSeconds(.5f);

		StartCoroutine(Exclamation(display));
	}

	// Move the board in and then back out
	private IEnumerator BoardInOut()
	{
		// Scales the board in, waits 2.5 seconds from the start of that tween, then scales it out.
		// Callers space their board messages at least this far apart.
		TweenScale.Begin(boardbackground, .5f, new Vector3(1.0f, 1.0f, 1.0f));

		yield return new WaitForSeconds(2.5f);

		TweenScale.Begin(boardbackground, .5f, new Vector3(.0f, .0f, .0f));
	}

	// Display the next prompt
	private IEnumerator ShowTapPrompt()
	{
		// Once promptmax prompts have been shown, nothing more appears. Otherwise, after the tap
		// cooldown, the prompt moves to the next position and tapped is cleared so the next tap
		// hides it again.
		if (promptcount >= promptmax)
		{

		}
		else
		{
			yield return new WaitForSeconds(.625f);

			tapprompt.transform.position = promptpositions[promptcount];
			tapprompt.SetActive(true);

			tapped = false;

			promptcount++;
		}
	}

	// Display welcome stuff
	private IEnumerator DisplayWelcome()
	{
		// The princess gets an upward push. After four seconds the counter fades and the start
		// panel slides to the centre, where OnStartClick continues the flow; then the bottom tap
		// prompt appears and the princess is hidden.
		yield return new WaitForSeconds(.5f);

		Vector3 princessvelocity = princess.rigidbody2D.velocity;
		princessvelocity.y += 1.5f;
		princess.rigidbody2D.velocity = princessvelocity;

		yield return new WaitForSeconds(4.0f);

		TweenColor.Begin(tutorialcount, .25f, new Color32(255, 255, 255, 0));

		TweenPosition.Begin(startbackground, .375f, new Vector3(0, 0, 0));

		yield return new WaitForSeconds(.375f);

		tutorialcount.SetActive(false);

		// After the welcome stuff
		uitapprompt.transform.position = new Vector3(-.025f, -8.025f, 0);
		uitapprompt.SetActive(true);

		yield return new WaitForSeconds(.5f);

		princess.SetActive(false);
	}

	private IEnumerator DisplayTapAnywhere()
	{
		// Runs after OnStartClick. The three demo turtles are instantiated directly rather than
		// taken from the pool, so they do not reduce turtlecount.
		uitapprompt.SetActive(false);

		yield return new WaitForSeconds(.5f);

		// Just spawn a couple to show that tapping anywhere will spawn one
		Quaternion rotate = Quaternion.identity;
		rotate.eulerAngles = new Vector3(0, 0, 180);

		Instantiate(green, new Vector3(0, 10, 0), Quaternion.identity);
		Instantiate(green, new Vector3(0, 11.5f, 0), rotate);
		created = (GameObject)Instantiate(green, new Vector3(0, 13, 0), Quaternion.identity);

		yield return new WaitForSeconds(1.5f);

		boardlabel.text = "Let's Totem Up!";

		StartCoroutine(BoardInOut());

		// This is the first tap prompt
		cantap = true;

		StartCoroutine(ShowTapPrompt());
	}

	private IEnumerator DisplayFirstBomb()
	{
		// Three messages are shown five seconds apart, each board showing for about three seconds,
		// so they do not overlap.
		boardlabel.text = "Avoid Flying Bombs";

		StartCoroutine(BoardInOut());

		yield return new WaitForSeconds(5.0f);
		
		boardlabel.text = "Collect Gold Coins";

		StartCoroutine(BoardInOut());
	
		yield return new WaitForSeconds(5.0f);
		
		boardlabel.text = "Consume Power Ups";

		StartCoroutine(BoardInOut());
	}

	private IEnumerator DisplayFirstPlane()
	{
		boardlabel.text = "Swipe Away Planes";

		StartCoroutine(BoardInOut());

		yield return new WaitForSeconds(2.5f);

		// The plane appears just after the first board has left.
		SpawnDeathPlane();

		yield return new WaitForSeconds(1.5f);

		boardlabel.text = "Swipe It Away!";

		StartCoroutine(BoardInOut());

		yield return new WaitForSeconds(1.75f);

		// Swaps the tap prompt for a swipe hint next to the plane for 1.25 seconds.
		tapprompt.SetActive(false);

		swipeprompt.transform.position = new Vector3(1.75f, 33.75f, -2.0f);
		swipeprompt.SetActive(true);

		yield return new WaitForSeconds(1.25f);

		swipeprompt.SetActive(false);
	}

	private IEnumerator ShowPrincess()
	{
		// Stops taps and the camera climb, then tweens the camera to 7.5 above the princess, who
		// is placed at 50.5, giving a target of 58.
		cantap = false;
		paused = true;

		princess.SetActive(true);
		princess.transform.position = new Vector3(0.0f, 50.50f, 0.0f);

		LeanTween.moveY(gameObject, princess.transform.position.y + 7.5f, 2.0f).setEase(LeanTweenType.easeInOutSine);

		boardlabel.text = "What's Happening?";

		StartCoroutine(BoardInOut());

		yield return new WaitForSeconds(.5f);

		Vector3 princessvelocity = princess.rigidbody2D.velocity;
		princessvelocity.y += 1.5f;
		princess.rigidbody2D.velocity = princessvelocity;

		Vector3 shipvelocity = impship.rigidbody2D.velocity;
		shipvelocity.x += -1.5f;
		impship.rigidbody2D.velocity = shipvelocity;

		yield return new WaitForSeconds(4.5f);

		boardlabel.text = "The Princess!!!";

		StartCoroutine(BoardInOut());

		// The round end starts five seconds after the princess reveal begins.
		StartEndRound();
	}

	// Alter the turtle count and update the UI
	public void ChangeTurtleCount(int change)
	{
		// change is added as given; SpawnTurtle passes -1.
		turtlecount += change;
		turtlelabel.text = turtlecount.ToString();

		TweenScale.Begin(tcskull, .2f, new Vector3(1.15f, 1.15f, 0));

		// DisplayDelay code 1 restores the skull's scale after 0.2 seconds, which gives a short
		// pop.
		StartCoroutine(DisplayDelay(1)); // 1 is the turtle count
	}

	// Update the turtle height and check to see if it's higher, update UI accordingly
	public void UpdateTurtleHeight(float last)
	{
		// Only a new maximum updates the label, but totalturtles counts every report, including
		// those that do not raise the height.
		if (last > turtleheight)
		{
			turtleheight = last;
			heightlabel.text = turtleheight.ToString("F1") + "m";

			TweenScale.Begin(heightdisplay, .2f, new Vector3(1.15f, 1.15f, 0));

			StartCoroutine(DisplayDelay(2));
		}

		totalturtles++;
	}

	/// <summary>
	/// Works like UpdateTurtleHeight but only ever lowers the stored height, and it does not count
	/// turtles.
	/// </summary>
	public void DecreaseTurtleHeight(float update)
	{
		if (update < turtleheight)
		{
			turtleheight = update;
			heightlabel.text = turtleheight.ToString ("F1") + "m";
			
			TweenScale.Begin(heightdisplay, .2f, new Vector3(1.15f, 1.15f, 0));
			
			StartCoroutine(DisplayDelay(2));
		}
	}

	// Increase the gold count by five
	public void ChangeGoldCount()
	{
		goldcount += 5;
		goldlabel.text = "$" + goldcount.ToString();

		TweenScale.Begin(golddisplay, .2f, new Vector3(1.15f, 1.15f, 0));

		StartCoroutine(DisplayDelay(3)); // 3 is the gold count
	}

	private IEnumerator DisplayDelay(int which)
	{
		yield return new WaitForSeconds(.2f);

		// Code 1 is the skull, 2 is the height and 3 is the gold; any other value does nothing.
		if (which == 1)
		{
			TweenScale.Begin(tcskull, .2f, new Vector3(1, 1, 0));
		}
		else if (which == 2)
		{
			TweenScale.Begin(heightdisplay, .2f, new Vector3(1, 1, 0));
		}
		else if (which == 3)
		{
			TweenScale.Begin(golddisplay, .2f, new Vector3(1, 1, 0));
		}
	}

	public void StartPoopTurtles()
	{
		// Calls stack: two calls queue two poop turtles, and the corners slide in on each call.
		pooptime++;
		StartPoopCorners();
	}

	private void StartPoopCorners()
	{
		LeanTween.moveLocal(poopcorners[0], cornerends[0], .5f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveLocal(poopcorners[1], cornerends[1], .5f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveLocal(poopcorners[2], cornerends[2], .5f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveLocal(poopcorners[3], cornerends[3], .5f).setEase(LeanTweenType.easeInOutSine);
	}

	public void EndPoopCorners()
	{
		// Returns the corners to their outer positions; TutorialPoopTurtle calls this when
		// pooptime reaches zero.
		LeanTween.moveLocal(poopcorners[0], cornerstarts[0], .5f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveLocal(poopcorners[1], cornerstarts[1], .5f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveLocal(poopcorners[2], cornerstarts[2], .5f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveLocal(poopcorners[3], cornerstarts[3], .5f).setEase(LeanTweenType.easeInOutSine);
	}

	// Spawn a poop turtle
	private void SpawnPoopTurtle()
	{
		// The one shared poopturtle object is moved above the camera and released from kinematic
		// so that it falls. It goes 7.25 units up on the phonefive layout and 7 otherwise, and
		// created then points at it.
		pooptime--;
		
		Vector3 temp = camera.ScreenToWorldPoint(Input.mousePosition);
		
		if (temp.x < -1.0f*spawnedge)
		{
			temp.x = -1.0f*spawnedge;
		}
		else if (temp.x > spawnedge)
		{
			temp.x = spawnedge;
		}

		if (phonefive)
		{
			poopturtle.transform.position = new Vector3(temp.x, transform.position.y + 7.25f, 0);
		}
		else
		{
			poopturtle.transform.position = new Vector3(temp.x, transform.position.y + 7.0f, 0);
		}
		
		poopturtle.rigidbody2D.isKinematic = false;
		created = poopturtle;
	}

	IEnumerator DisplayHatUnlock()
	{
		sound.GetComponent<SoundManager>().PlayAchievement();
		boardlabel.text = "New Hat Unlocked!";
		StartCoroutine(BoardInOut());
		// Do the unlock here
		string temphatunlock = hatunlock.Substring(0, 4) + "2" + hatunlock.Substring(5);
		PlayerPrefs.SetString("hatunlock", temphatunlock);

		if (gamecenter)
		{
			// Make sure that we haven't gotten this
			if (PlayerPrefs.GetInt("antlers") == 0)
			{
				Social.ReportProgress("antlers", 100.0f, (bool result) => {
					if(result)
					{
						PlayerPrefs.SetInt("antlers", 1);
					}
					else
					{
						Debug.Log("Failed to report achievement");
					}
				});
			}
		}

		yield return new WaitForSeconds(.1f);
	}

	private void StartEndRound()
	{
		StartCoroutine(EndRound());
	}

	private IEnumerator EndRound()
	{
		paused = true;
		cantap = false;

		// After 2.5 seconds the camera returns to the start height set in Awake (5.15 or 5) over
		// another 2.5 seconds. Then the done panel slides in.
		yield return new WaitForSeconds(2.5f);

		if (phonefive)
		{
			LeanTween.moveY(gameObject, 5.15f, 2.5f).setEase(LeanTweenType.easeInOutQuad);
		}
		else
		{
			LeanTween.moveY(gameObject, 5, 2.5f).setEase(LeanTweenType.easeInOutQuad);
		}

		yield return new WaitForSeconds(2.5f);

		TweenPosition.Begin(donebackground, .375f, new Vector3(0, 0, 0));
		yield return new WaitForSeconds(.375f);

		// End of round things here
		StartCoroutine(DisplayHatUnlock());

		uitapprompt.transform.position = new Vector3(-.025f, -8.15f, 0);
		uitapprompt.SetActive(true);
	}
	// Button clicks and such
	public void OnStartClick()
	{
		sound.GetComponent<SoundManager>().PlayButton();

		// Moves the start panel 600 units up, out of view, and begins the demo.
		TweenPosition.Begin(startbackground, .375f, new Vector3(0, 600, 0));

		StartCoroutine(DisplayTapAnywhere());
	}

	public void OnReplayClick()
	{
		sound.GetComponent<SoundManager>().PlayButton();
		
		// Reloads the tutorial scene; unlike OnPlayClick, it keeps the sound object.
		Application.LoadLevel("Tutorial");
	}

	public void OnPlayClick()
	{
		sound.GetComponent<SoundManager>().PlayButton();
		
		Destroy (sound);

		PlayerPrefs.SetInt("tutorialcomplete", 1);

		// Set total turtles played and highest totem
		PlayerPrefs.SetInt("totalturtles", totalturtles);
		PlayerPrefs.SetFloat("totalheight", turtleheight);
		// Raises gold to at least 25. The same value overwrites totalloot, goldcount and plusgold
		// rather than adding to them; for example, 10 gold stores 25.
		if (goldcount < 25)
		{
			goldcount = 25;
		}
		PlayerPrefs.SetInt("totalloot", goldcount);
		PlayerPrefs.SetInt("goldcount", goldcount);
		PlayerPrefs.SetInt("plusgold", goldcount);
		PlayerPrefs.SetInt("showplusgold", 1);

		// Bump the storylevel by one
		int storylevel = PlayerPrefs.GetInt("storylevel");
		// A missing key reads as 0, so the first completion stores 1.
		PlayerPrefs.SetInt("storylevel", storylevel + 1);

		// Go to the shop
		CameraFade.StartAlphaFade(Color.black, false, .5f, 0, () => { Application.LoadLevel("Shop"); });
	}
}
