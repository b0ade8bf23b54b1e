/*
 * Runs a shop screen where saved gold buys levelled upgrades, in-app items are offered and the
 * player leaves for other scenes. Awake picks a screen class, the sound object and which sections
 * are hidden by princesslevel. Start loads levels, prices, hat strings and gold from PlayerPrefs,
 * credits any pending gold purchase, and fills the labels through UpdateUI and UpdateBuySigns.
 * Each upgrade click checks the cap and the price, subtracts gold, raises the level, refreshes the
 * labels and calls PurchaseSound, which counts purchases toward hat unlocks. Nothing is written
 * back until SaveStats runs from a nav or in-app click, and coroutines pulse, slide or fade UI
 * objects with tweens.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 618		// disable to get that pesky warning about new HUGE unity spaghetti mess

public class ShopManager : MonoBehaviour
{
	
	/// <summary>
	/// Set once in Awake from the screen size and read only by tutorial step 3 to place the tap
	/// prompt.
	/// </summary>
	private bool ipad, phonefive;
	
	//doubler
	public GameObject doublerprice, doublercheck, doublerbuy;

	//add gold
	int[] addgoldamounts;
	/// <summary>
	/// addgoldamounts is indexed by the stored "addgoldbought" count, so entry n is the amount the
	/// next purchase gives after n earlier ones.
	/// </summary>
	public GameObject addgoldprice, addgoldcheck, addgoldbuy;
	public UILabel addgoldlabel;
	
	//pure entertainment ads
	public GameObject removeadsprice, removeadscheck, removeadsbuy;
	
	//restore in-apps
	public GameObject restorecheck;

	//gamecenter
	bool gamecenter;
	/// <summary>
	/// gcupgradenames pairs by index with upgradehatprices; SaveStats loops over upgrademax entries
	/// of both, so the two arrays must stay the same length.
	/// </summary>
	string[] gcupgradenames;
	//tutorial
	int tutorial;
	public GameObject uitapprompt;
	public GameObject uiswipeprompt;
	public GameObject mariachi;
	
	//board in-outage
	public GameObject boardbackground;
	public UILabel boardlabel;
	
	//hat shop menu exclamation
	public GameObject hatexclamation;
	/// <summary>
	/// Guards against BoardInOut starting a second StartHatExclamation loop when Start has already
	/// started one.
	/// </summary>
	bool exclamationactive;
	
	//hat unlock and selected strings
	string hatunlock;
	/// <summary>
	/// The unlock string is split into three pieces: characters 0 to 27, four characters from 28
	/// (one per hat threshold, edited by PurchaseSound), and three from 32 (the first edited by the
	/// first ship upgrade); SaveStats joins them back.
	/// </summary>
	string beforeunlock;
	string upgradeunlock;
	string afterunlock;
	
	/// <summary>
	/// Same three-piece layout as the unlock string; PurchaseSound and the ship upgrade write '1'
	/// here where they write '2' into the unlock pieces.
	/// </summary>
	string hatselect;
	string beforeselect;
	string upgradeselect;
	string afterselect;
	
	//upgrade costs for hats
	int totalupgrades, upgradenext, upgradeindex, upgrademax;
	/// <summary>
	/// These prices are thresholds on totalupgrades, the number of upgrades bought, not gold.
	/// upgradenext is the next threshold not yet reached, with 0 meaning all are passed, and
	/// upgradeindex is its position in upgradeunlock.
	/// </summary>
	int[] upgradehatprices;
	
	//which section to display
	int princesslevel;

	//menu buttons
	public GameObject play;
	public GameObject sound;
	
	//question panels
	public GameObject questionbackground;
	/// <summary>
	/// Indexed 0 to 8 by the question click handlers in the order turtle, gold, radar, tomb, prune,
	/// egg, turkey, mushroom, ship.
	/// </summary>
	public GameObject[] questionpanels;
	public UILabel questiontitlelabel;
	
	//turtle section
	int turtlelevel, turtlemax;
	/// <summary>
	/// Every section uses the same rule: its level counts upgrades bought, prices[level] is the
	/// cost of the next one, and level equal to max means the section is maxed.
	/// </summary>
	int[] turtleupgradeprices;
	
	public UILabel turtlelevellabel;
	public UILabel turtlenextlabel;
	public UISlider turtleslider;
	public GameObject turtlebuy;
	
	//gold section
	int goldlevel, goldmax;
	int[] goldupgradeprices;
	
	public UILabel goldlevellabel;
	public UILabel goldnextlabel;
	public UISlider goldslider;
	public GameObject goldbuy;
	
	//radar section
	int radarlevel, radarmax;
	int[] radarupgradeprices;

	public UILabel radarlevellabel;
	public UILabel radarnextlabel;
	public UISlider radarslider;
	public GameObject radarbuy;

	//tomb section
	int tomblevel, tombmax;
	int[] tombupgradeprices;
	
	public UILabel tomblevellabel;
	public UILabel tombnextlabel;
	public UISlider tombslider;
	public GameObject tombbuy;
	
	//prune section
	int prunelevel, prunemax;
	int[] pruneupgradeprices;
	
	public UILabel prunelevellabel;
	public UILabel prunenextlabel;
	public UISlider pruneslider;
	public GameObject prunebuy;
	public GameObject prunesection;
	
	//egg section
	int egglevel, eggmax;
	int[] eggupgradeprices;
	
	public UILabel egglevellabel;
	public UILabel eggnextlabel;
	public UISlider eggslider;
	public GameObject eggbuy;
	public GameObject eggsection;
	
	//turkey section
	int turkeylevel, turkeymax;
	int[] turkeyupgradeprices;
	
	public UILabel turkeylevellabel;
	public UILabel turkeynextlabel;
	public UISlider turkeyslider;
	public GameObject turkeybuy;
	public GameObject turkeysection;
	
	//mushroom section
	int mushroomlevel, mushroommax;
	int[] mushroomupgradeprices;
	
	public UILabel mushroomlevellabel;
	public UILabel mushroomnextlabel;
	public UISlider mushroomslider;
	public GameObject mushroombuy;
	public GameObject mushroomsection;
	
	//ship section
	int shiplevel, shipmax;
	int[] shipupgradeprices;
	
	public UILabel shiplevellabel;
	public UILabel shipnextlabel;
	public UISlider shipslider;
	public GameObject shipbuy;
	public GameObject shipsection;
	
	//locked sections
	public GameObject[] lockedsections;
	
	//turtle count display
	int[] turtlecounts;	
	/// <summary>
	/// Index turtlelevel selects the turtle count shown and saved, so the table needs turtlemax + 1
	/// entries.
	/// </summary>
	public GameObject turtlecountdisplay;
	UILabel turtlecountlabel;
	
	//gold count display
	int goldcount;	
	public GameObject goldcountdisplay;
	UILabel goldcountlabel;

	//plus gold display
	int plusgold;	
	/// <summary>
	/// plusgold holds the amount of the last credited gold purchase; it is held back from the gold
	/// label until PlusGoldShift finishes.
	/// </summary>
	public GameObject plusgolddisplay;
	UILabel plusgoldlabel;

	
	/// <summary>
	/// Runs before Start, so the screen class, sound object and section visibility are in place
	/// before any label or price is used.
	/// </summary>
	private void Awake()
	{
		//fade in
		CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0f);
		
		//check if iPhone 5 aspect ratio 0.5625 (iphone 5 width 640/height 1136)
		//640x1136 - 0.5633 = 12
		//1536x2048 - 0.75 = 24
		//if ipad 2048x1536 - 0.75012207
		//640x999 - 0.64064064	not head panel?
		//640x959 - 0.6673611 fit. phone 4. accurate aspect
		//640x863 - 0.74137194 for android landscape aspect = cuts off.
		
		if (Screen.height > 1000 && Screen.height < 1200 && Screen.width > 600 && Screen.width < 700)
		{
			// Height 1001 to 1199 with width 601 to 699, so 640x1136 lands here.
			phonefive = true;
			ipad = false;
		}
		else if ((Screen.height > 2000 && Screen.height < 2100 && Screen.width > 1500 && Screen.width < 1600) || (Screen.height > 1000 && Screen.height < 1100 && Screen.width > 700 && Screen.width < 800))
		{
			// Height 2001 to 2099 by width 1501 to 1599, or 1001 to 1099 by 701 to 799, so
			// 1536x2048 and 768x1024 both match; every other size takes neither flag.
			phonefive = false;
			ipad = true;
		}
		else
		{
			phonefive = false;
			ipad = false;
		}
		
		
		
		
		
		//turn on in-app switch if off
		if (PlayerPrefs.GetInt("firststoreload") == 0)
		{
			// On the first load the store flag is set to 0; InAppUpgrade only calls the store when
			// "storekit" is 1.
			PlayerPrefs.SetInt("firststoreload", 1);
			PlayerPrefs.SetInt("storekit", 0);
		}
		
		
		//get storeKit items
		PaymentManager.init();
		
		
		// gamecenter gates every achievement report in DoublerShow and SaveStats.
		if (PlayerPrefs.GetString("gcEnabled") == "y")
		{
			gamecenter = true;
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		}
		
		
		
		
		
		
		//sounds on or off
		SoundManager temp = FindObjectOfType(typeof(SoundManager)) as SoundManager;
		// When a SoundManager is found, sound is repointed to its object, replacing the one
		// assigned in the inspector; every later PlayButton, Destroy or DontDestroyOnLoad call
		// uses that object.
		if (temp)
		{
			sound = temp.gameObject;		
		}
		else
		{
			sound.SetActive(true);			
			// A "music" value of 0 means music is on.
			if (PlayerPrefs.GetInt("music") == 0)
			{
				sound.audio.Play();
			}
			else
			{
				sound.audio.Stop();
			}
		}
		
		
		
		
		
		//show what the princess has learned so far
		princesslevel = PlayerPrefs.GetInt("princesslevel");
		
		// Level n hides the 5 - n highest sections and turns on the first 5 - n locked overlays;
		// for example, level 2 hides turkey, mushroom and ship and enables lockedsections 0 to 2.
		// Level 5 or above hides nothing, and level 0 needs at least five overlays.
		if (princesslevel == 0)
		{
			prunesection.SetActive(false);
			eggsection.SetActive(false);
			turkeysection.SetActive(false);
			mushroomsection.SetActive(false);
			shipsection.SetActive(false);
			
			for (int i = 0; i < 5; i++)
			{
				lockedsections[i].SetActive(true);
			}
		}
		else if (princesslevel == 1)
		{
			eggsection.SetActive(false);
			turkeysection.SetActive(false);
			mushroomsection.SetActive(false);
			shipsection.SetActive(false);
			
			for (int i = 0; i < 4; i++)
			{
				lockedsections[i].SetActive(true);
			}
		}
		else if (princesslevel == 2)
		{
			turkeysection.SetActive(false);
			mushroomsection.SetActive(false);
			shipsection.SetActive(false);
			
			for (int i = 0; i < 3; i++)
			{
				lockedsections[i].SetActive(true);
			}
		}
		else if (princesslevel == 3)
		{
			mushroomsection.SetActive(false);
			shipsection.SetActive(false);
			
			for (int i = 0; i < 2; i++)
			{
				lockedsections[i].SetActive(true);
			}
		}
		else if (princesslevel == 4)
		{
			shipsection.SetActive(false);
			
			for (int i = 0; i < 1; i++)
			{
				lockedsections[i].SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// The order of steps matters here: the price arrays, turtlecounts and label references must
	/// all be set before UpdateUI and UpdateBuySigns index into them further down.
	/// </summary>
	private void Start()
	{
		
		//start play exclamation
		gcupgradenames = new string[4];
		gcupgradenames[0] = "starfish";
		gcupgradenames[1] = "octopus";
		gcupgradenames[2] = "penguin";
		gcupgradenames[3] = "seal";

		
		StartCoroutine(StartPlayExclamation());
		
		
		//set tutorial on and off
		tutorial = PlayerPrefs.GetInt("tutorial");
		
		
		
		//get hats unlocked and selected from player prefs
		hatunlock = PlayerPrefs.GetString("hatunlock");
		// The stored strings must be at least 35 characters or Substring throws; only the first 35
		// are kept when SaveStats joins the pieces back.
		beforeunlock = hatunlock.Substring(0,28);
		upgradeunlock = hatunlock.Substring(28,4);
		afterunlock = hatunlock.Substring(32,3);
		
		hatselect = PlayerPrefs.GetString("hatselect");
		beforeselect = hatselect.Substring(0,28);
		upgradeselect = hatselect.Substring(28,4);
		afterselect = hatselect.Substring(32,3);
		
		
		//start exclamations in hat shop to show player there are new hats unlocked
		hatexclamation.SetActive(false);
		exclamationactive = false;
		
		// Stops at the first '2', the mark written for a newly unlocked hat, by jumping i to the
		// end, so only one pulse coroutine starts.
		for (int i = 0; i < hatunlock.Length; i++)
		{
			if (hatunlock[i] == '2')
			{
				hatexclamation.SetActive(true);
				exclamationactive = true;
				StartCoroutine(StartHatExclamation());
				i = hatunlock.Length;
			}
		}
		
		
		//set price levels for in-app hats
		totalupgrades = PlayerPrefs.GetInt("totalupgrades");
		
		// The four thresholds on totalupgrades that unlock the four upgrade hats.
		upgrademax = 4;
		upgradehatprices = new int[upgrademax];
		upgradehatprices[0] = 5;
		upgradehatprices[1] = 15;
		upgradehatprices[2] = 35;
		upgradehatprices[3] = 55;
		
		// Finds the first threshold above totalupgrades. For 20 purchases, 5 and 15 are passed and
		// 35 is not, so upgradenext is 35 and upgradeindex is 2. At 55 or more, upgradenext stays
		// 0 and no further unlock happens.
		upgradenext = 0;
		for (int i = 0; i < upgrademax; i++)
		{
			if (totalupgrades < upgradehatprices[i])
			{
				upgradenext = upgradehatprices[i];
				upgradeindex = i;
				i = upgrademax;
			}
		}
		
		
		//get gold and plus to gold from user settings
		plusgold = PlayerPrefs.GetInt("plusgold");
		goldcount = PlayerPrefs.GetInt("goldcount");
		
		
		//graphics
		turtlecountlabel = turtlecountdisplay.GetComponent<UILabel>();
		goldcountlabel = goldcountdisplay.GetComponent<UILabel>();	
		plusgoldlabel = plusgolddisplay.GetComponent<UILabel>();
		
		
		//set turtle levels for each number of turtles.  have to add here when adding new colored turtle
		turtlecounts = new int[16];
		// Turtle counts by turtle level: level 0 shows x25 and level 15 shows x250.
		turtlecounts[0] = 25;
		turtlecounts[1] = 50;
		turtlecounts[2] = 75;
		turtlecounts[3] = 100;
		turtlecounts[4] = 120;
		turtlecounts[5] = 140;
		turtlecounts[6] = 160;
		turtlecounts[7] = 175;
		turtlecounts[8] = 190;
		turtlecounts[9] = 205;
		turtlecounts[10] = 215;
		turtlecounts[11] = 225;
		turtlecounts[12] = 235;
		turtlecounts[13] = 240;
		turtlecounts[14] = 245;
		turtlecounts[15] = 250;
		
		
		
		//get upgrade levels from save file
		turtlelevel = PlayerPrefs.GetInt("turtlelevel");
		// Levels run from 0 to 15; entry k is the cost of moving from level k to k + 1, so a maxed
		// turtle at level 15 never indexes past 14.
		turtlemax = 15;
		turtleupgradeprices = new int[turtlemax];
		turtleupgradeprices[0] = 45;
		turtleupgradeprices[1] = 135;
		turtleupgradeprices[2] = 375;
		turtleupgradeprices[3] = 985;
		turtleupgradeprices[4] = 2235;
		turtleupgradeprices[5] = 4525;
		turtleupgradeprices[6] = 7695;
		turtleupgradeprices[7] = 11585;
		turtleupgradeprices[8] = 15375;
		turtleupgradeprices[9] = 19535;
		turtleupgradeprices[10] = 23655;
		turtleupgradeprices[11] = 32395;
		turtleupgradeprices[12] = 36765;
		turtleupgradeprices[13] = 41545;
		turtleupgradeprices[14] = 45875;
		
		goldlevel = PlayerPrefs.GetInt("goldlevel");
		goldmax = 10;
		goldupgradeprices = new int[goldmax];
		goldupgradeprices[0] = 35;
		goldupgradeprices[1] = 105;
		goldupgradeprices[2] = 285;
		goldupgradeprices[3] = 725;
		goldupgradeprices[4] = 1625;
		goldupgradeprices[5] = 3245;
		goldupgradeprices[6] = 5685;
		goldupgradeprices[7] = 9525;
		goldupgradeprices[8] = 14675;
		goldupgradeprices[9] = 19725;

		radarlevel = PlayerPrefs.GetInt("radarlevel");
		radarmax = 2;
		radarupgradeprices = new int[radarmax];
		radarupgradeprices[0] = 25;
		radarupgradeprices[1] = 1375;
		
		tomblevel = PlayerPrefs.GetInt("tomblevel");
		tombmax = 5;
		tombupgradeprices = new int[tombmax];
		tombupgradeprices[0] = 65;
		tombupgradeprices[1] = 195;
		tombupgradeprices[2] = 585;
		tombupgradeprices[3] = 1755;
		tombupgradeprices[4] = 5265;
		
		prunelevel = PlayerPrefs.GetInt("prunelevel");
		prunemax = 5;
		pruneupgradeprices = new int[prunemax];
		pruneupgradeprices[0] = 125;
		pruneupgradeprices[1] = 675;
		pruneupgradeprices[2] = 2635;
		pruneupgradeprices[3] = 7465;
		pruneupgradeprices[4] = 15275;
		
		egglevel = PlayerPrefs.GetInt("egglevel");
		eggmax = 5;
		eggupgradeprices = new int[eggmax];
		eggupgradeprices[0] = 225;
		eggupgradeprices[1] = 975;
		eggupgradeprices[2] = 3125;
		eggupgradeprices[3] = 8575;
		eggupgradeprices[4] = 17395;

		turkeylevel = PlayerPrefs.GetInt("turkeylevel");
		turkeymax = 5;
		turkeyupgradeprices = new int[turkeymax];
		turkeyupgradeprices[0] = 325;
		turkeyupgradeprices[1] = 1355;
		turkeyupgradeprices[2] = 3685;
		turkeyupgradeprices[3] = 9275;
		turkeyupgradeprices[4] = 19385;
		
		mushroomlevel = PlayerPrefs.GetInt("mushroomlevel");
		mushroommax = 5;
		mushroomupgradeprices = new int[mushroommax];
		mushroomupgradeprices[0] = 425;
		mushroomupgradeprices[1] = 1675;
		mushroomupgradeprices[2] = 4125;
		mushroomupgradeprices[3] = 11655;
		mushroomupgradeprices[4] = 21375;
		
		shiplevel = PlayerPrefs.GetInt("shiplevel");
		shipmax = 3;
		shipupgradeprices = new int[shipmax];
		shipupgradeprices[0] = 1725;
		shipupgradeprices[1] = 5675;
		shipupgradeprices[2] = 12675;
		
		//misc
		questiontitlelabel.text = "";
		
		//ensure specific question panels are turned off
		for (int i = 0; i < questionpanels.Length; i++)
		{
			// Panels start hidden; a question click turns on exactly one.
			questionpanels[i].SetActive(false);
		}
		
		//set button exclamations
		UpdateBuySigns();
		
		//in-apps
		if (PlayerPrefs.GetInt("doublerbought") == 1)
		{
			// A "doublershow" value of 0 means the confirmation board for a completed doubler
			// purchase has not been shown yet; DoublerShow sets it to 1, so the board appears only
			// once.
			if (PlayerPrefs.GetInt("doublershow") == 0)
			{
				DoublerShow();
			}
			doublerbuy.SetActive(false);
			doublerprice.SetActive(false);
			doublercheck.SetActive(true);
		}
		else
		{
			doublerbuy.SetActive(true);
			doublerprice.SetActive(true);			
			doublercheck.SetActive(false);
			StartCoroutine(StartBuyExclamation(doublerbuy));
		}


		
		// Same show-once pattern as the doubler, using the remove-ads keys.
		if (PlayerPrefs.GetInt("removeadsbought") == 1)
		{
			if (PlayerPrefs.GetInt("removeadsshow") == 0)
			{
				RemoveAdsShow();
			}
			removeadsbuy.SetActive(false);
			removeadsprice.SetActive(false);			
			removeadscheck.SetActive(true);
		}
		else
		{
			removeadsbuy.SetActive(true);
			removeadsprice.SetActive(true);			
			removeadscheck.SetActive(false);
			StartCoroutine(StartBuyExclamation(removeadsbuy));			
		}
		
		
		
		// The restore check mark only reflects the stored flag; nothing in this class sets it.
		if (PlayerPrefs.GetInt("restorebought") == 1)
		{
			restorecheck.SetActive(true);
		}
		else
		{
			restorecheck.SetActive(false);
		}
		
		
		
		// Five tiers, so "addgoldbought" runs from 0 to 5, where 5 means all are bought.
		addgoldamounts = new int[5];
		addgoldamounts[0] = 10000;
		addgoldamounts[1] = 20000;
		addgoldamounts[2] = 30000;
		addgoldamounts[3] = 40000;
		addgoldamounts[4] = 50000;
		
		// Credits a pending gold purchase once: clearing "addgoldshow" stops a repeat credit on
		// the next load, and setting "showplusgold" drives the animation below.
		if (PlayerPrefs.GetInt("addgoldshow") == 1)
		{
			
			PlayerPrefs.SetInt("addgoldshow", 0);
			PlayerPrefs.SetInt("showplusgold", 1);
			
			// The tier comes from how many were bought before. With 2 earlier purchases, gold
			// rises by 30000, plusgold becomes 30000 and the count becomes 3. SaveStats(2) stores
			// this without leaving the scene.
			int bought = PlayerPrefs.GetInt("addgoldbought");
			goldcount = goldcount + addgoldamounts[bought];
			plusgold = addgoldamounts[bought];
			
			StartCoroutine(InAppInOut("+" + plusgold.ToString() + " Gold!"));
			PlayerPrefs.SetInt("addgoldbought", bought+1);
						
			//save add gold data to disk
			SaveStats(2);
		}
		
		//if all add gold purchases are bought
		if (PlayerPrefs.GetInt("addgoldbought") > 4)
		{
			// A count above 4 means all five tiers are bought. Otherwise the label names the next
			// tier, for example "+10000 Gold" at count 0.
			addgoldbuy.SetActive(false);
			addgoldprice.SetActive(false);			
			addgoldcheck.SetActive(true);
			addgoldlabel.text = "Add Gold";
		}
		else
		{
			addgoldbuy.SetActive(true);
			addgoldprice.SetActive(true);			
			addgoldcheck.SetActive(false);
			addgoldlabel.text = "+" + addgoldamounts[PlayerPrefs.GetInt("addgoldbought")].ToString() + " Gold";
			StartCoroutine(StartBuyExclamation(addgoldbuy));
		}
		
		// Places the plus label past the digits of the gold shown before the credit, 25 units per
		// digit. Gold 30500 with plusgold 30000 leaves 500, three digits, so x is 110. At 100000
		// or more the position is left unchanged.
		plusgolddisplay.SetActive(false);
		if (goldcount-plusgold < 10)
		{
			plusgolddisplay.transform.localPosition = new Vector3(60f, 30f, 0f);
		}
		else if (goldcount-plusgold < 100)
		{
			plusgolddisplay.transform.localPosition = new Vector3(85f, 30f, 0f);
		}
		else if (goldcount-plusgold < 1000)
		{
			plusgolddisplay.transform.localPosition = new Vector3(110f, 30f, 0f);
		}
		else if (goldcount-plusgold < 10000)
		{
			plusgolddisplay.transform.localPosition = new Vector3(135f, 30f, 0f);
		}
		else if (goldcount-plusgold < 100000)
		{
			plusgolddisplay.transform.localPosition = new Vector3(160f, 30f, 0f);
		}
		
		// UpdateUI(0) shows gold minus plusgold; PlusGoldShift later calls ChangeGoldCount(0),
		// which writes the full amount, so the credit appears to merge in.
		if (PlayerPrefs.GetInt("showplusgold") == 1)
		{
			UpdateUI(0);
			
			PlayerPrefs.SetInt("showplusgold", 0);
			plusgoldlabel.text = "+$" + plusgold.ToString();
			plusgolddisplay.SetActive(true);
			
			StartCoroutine(PlusGoldShift());
		}
		else
		{
			UpdateUI(1);
		}
		
		// Runs again after any pending gold credit, so the buy buttons reflect the new total.
		UpdateBuySigns();
		
		//display tutorial prompts at start
		if (tutorial == 0)
		{
			// While "tutorial" is 0 the prompts advance by step: 0 here, 1 when a question opens,
			// 2 when it closes, 3 after a purchase.
			StartCoroutine(DisplayTutorialPrompts(0));
		}

		
		//display new upgrade prompts
		if (princesslevel > 0 && prunelevel < 1)
		{
			// Only the first matching branch runs, so at most one prompt starts. A branch matches
			// when princesslevel has opened a section that is still at level 0.
			StartCoroutine(DisplayUpgradePrompt());
		}
		else if (princesslevel > 1 && egglevel < 1)
		{
			StartCoroutine(DisplayUpgradePrompt());
		}
		else if (princesslevel > 2 && turkeylevel < 1)
		{
			StartCoroutine(DisplayUpgradePrompt());
		}
		else if (princesslevel > 3 && mushroomlevel < 1)
		{
			StartCoroutine(DisplayUpgradePrompt());
		}
		else if (princesslevel > 4 && shiplevel < 1)
		{
			StartCoroutine(DisplayUpgradePrompt());
		}
		
	}
	
	/// <summary>
	/// A value of 0 for first hides the pending plusgold from the gold label; any other value shows
	/// the full count.
	/// </summary>
	private void UpdateUI(int first)
	{
		//update gold display
		if (first == 0)
		{
			// For example, gold 30500 with plusgold 30000 shows "$500" until the credit animation
			// ends.
			goldcountlabel.text = "$" + (goldcount-plusgold).ToString();
		}
		else
		{
			goldcountlabel.text = "$" + goldcount.ToString();
		}		
		
		//turtle display
		turtlecountlabel.text = "x" + turtlecounts[turtlelevel];

		//section titles
		turtlelevellabel.text = "Turtle" + RomanNumeral(turtlelevel);
		// Titles combine the name with RomanNumeral, so level 3 reads "Turtle III" and level 0
		// reads "Turtle"; the next price is read only while below max, keeping the index in range.
		if (turtlelevel < turtlemax)
		{
			turtlenextlabel.text = "Next: " + turtleupgradeprices[turtlelevel];
		}
		else
		{
			turtlenextlabel.text = "Max Level";
		}

		goldlevellabel.text = "Gold" + RomanNumeral(goldlevel);
		if (goldlevel < goldmax)
		{
			goldnextlabel.text = "Next: " + goldupgradeprices[goldlevel];
		}
		else
		{
			goldnextlabel.text = "Max Level";
		}
		
		radarlevellabel.text = "Radar" + RomanNumeral(radarlevel);
		if (radarlevel < radarmax)
		{
			radarnextlabel.text = "Next: " + radarupgradeprices[radarlevel];
		}
		else
		{
			radarnextlabel.text = "Max Level";
		}
		
		tomblevellabel.text = "Tomb" + RomanNumeral(tomblevel);
		if (tomblevel < tombmax)
		{
			tombnextlabel.text = "Next: " + tombupgradeprices[tomblevel];
		}
		else
		{
			tombnextlabel.text = "Max Level";
		}
		
		prunelevellabel.text = "Prune" + RomanNumeral(prunelevel);
		if (prunelevel < prunemax)
		{
			prunenextlabel.text = "Next: " + pruneupgradeprices[prunelevel];
		}
		else
		{
			prunenextlabel.text = "Max Level";
		}
		
		egglevellabel.text = "Egg" + RomanNumeral(egglevel);
		if (egglevel < eggmax)
		{
			eggnextlabel.text = "Next: " + eggupgradeprices[egglevel];
		}
		else
		{
			eggnextlabel.text = "Max Level";
		}

		turkeylevellabel.text = "Turkey" + RomanNumeral(turkeylevel);
		if (turkeylevel < turkeymax)
		{
			turkeynextlabel.text = "Next: " + turkeyupgradeprices[turkeylevel];
		}
		else
		{
			turkeynextlabel.text = "Max Level";
		}
		
		mushroomlevellabel.text = "Mushroom" + RomanNumeral(mushroomlevel);
		if (mushroomlevel < mushroommax)
		{
			mushroomnextlabel.text = "Next: " + mushroomupgradeprices[mushroomlevel];
		}
		else
		{
			mushroomnextlabel.text = "Max Level";
		}
		
		shiplevellabel.text = "Ship" + RomanNumeral(shiplevel);
		if (shiplevel < shipmax)
		{
			shipnextlabel.text = "Next: " + shipupgradeprices[shiplevel];
		}
		else
		{
			shipnextlabel.text = "Max Level";
		}		
		
		//update sliders
		turtleslider.value = (float)turtlelevel/turtlemax;
		// Each slider shows level over max as a float, so tomb at level 2 of 5 fills 0.4; without
		// the float cast, integer division would give 0.
		goldslider.value = (float)goldlevel/goldmax;
		radarslider.value = (float)radarlevel/radarmax;
		tombslider.value = (float)tomblevel/tombmax;
		pruneslider.value = (float)prunelevel/prunemax;
		eggslider.value = (float)egglevel/eggmax;
		turkeyslider.value = (float)turkeylevel/turkeymax;
		mushroomslider.value = (float)mushroomlevel/mushroommax;
		shipslider.value = (float)shiplevel/shipmax;
		

	}
	
	//turn a number into roman numeral
	private string RomanNumeral(int level)
	{
		// Each numeral starts with a space so it can follow the section name directly. Level 0
		// gives an empty string, and any value outside 0 to 14, negative ones included, gives "
		// XV".
		if (level == 0)
		{
			return "";
		}
		else if (level == 1)
		{
			return " I";
		}
		else if (level == 2)
		{
			return " II";
		}
		else if (level == 3)
		{
			return " III";
		}
		else if (level == 4)
		{
			return " IV";
		}
		else if (level == 5)
		{
			return " V";
		}
		else if (level == 6)
		{
			return " VI";
		}
		else if (level == 7)
		{
			return " VII";
		}
		else if (level == 8)
		{
			return " VIII";
		}
		else if (level == 9)
		{
			return " IX";
		}
		else if (level == 10)
		{
			return " X";
		}
		else if (level == 11)
		{
			return " XI";
		}
		else if (level == 12)
		{
			return " XII";
		}
		else if (level == 13)
		{
			return " XIII";
		}
		else if (level == 14)
		{
			return " XIV";
		}
		else
		{
			return " XV";
		}
	}
	
	/// <summary>
	/// Shows a section's buy button only when it is below max and the current gold covers the next
	/// price. The level check comes first so the price index stays in range. Each button shown gets
	/// a pulse coroutine.
	/// </summary>
	private void UpdateBuySigns()
	{
		if (turtlelevel < turtlemax && goldcount >= turtleupgradeprices[turtlelevel])
		{
			turtlebuy.SetActive(true);
			StartCoroutine(StartBuyExclamation(turtlebuy));			
		}
		else
		{
			turtlebuy.SetActive(false);
		}

		if (goldlevel < goldmax && goldcount >= goldupgradeprices[goldlevel])
		{
			goldbuy.SetActive(true);
			StartCoroutine(StartBuyExclamation(goldbuy));			
		}
		else
		{
			goldbuy.SetActive(false);
		}
	
		if (prunelevel < prunemax && goldcount >= pruneupgradeprices[prunelevel])
		{
			prunebuy.SetActive(true);
			StartCoroutine(StartBuyExclamation(prunebuy));			
		}
		else
		{
			prunebuy.SetActive(false);
		}
		
		if (egglevel < eggmax && goldcount >= eggupgradeprices[egglevel])
		{
			eggbuy.SetActive(true);
			StartCoroutine(StartBuyExclamation(eggbuy));			
		}
		else
		{
			eggbuy.SetActive(false);
		}
		
		if (turkeylevel < turkeymax && goldcount >= turkeyupgradeprices[turkeylevel])
		{
			turkeybuy.SetActive(true);
			StartCoroutine(StartBuyExclamation(turkeybuy));			
		}
		else
		{
			turkeybuy.SetActive(false);
		}
		
		if (mushroomlevel < mushroommax && goldcount >= mushroomupgradeprices[mushroomlevel])
		{
			mushroombuy.SetActive(true);
			StartCoroutine(StartBuyExclamation(mushroombuy));			
		}
		else
		{
			mushroombuy.SetActive(false);
		}
		
		if (radarlevel < radarmax && goldcount >= radarupgradeprices[radarlevel])
		{
			radarbuy.SetActive(true);
			StartCoroutine(StartBuyExclamation(radarbuy));			
		}
		else
		{
			radarbuy.SetActive(false);
		}
		
		if (tomblevel < tombmax && goldcount >= tombupgradeprices[tomblevel])
		{
			tombbuy.SetActive(true);
			StartCoroutine(StartBuyExclamation(tombbuy));			
		}
		else
		{
			tombbuy.SetActive(false);
		}
		
		if (shiplevel < shipmax && goldcount >= shipupgradeprices[shiplevel])
		{
			shipbuy.SetActive(true);
			StartCoroutine(StartBuyExclamation(shipbuy));			
		}
		else
		{
			shipbuy.SetActive(false);
		}
	}
	
	
	
	////////////////
	/// graphics ///
	////////////////
	
	private void ChangeTurtleCount()
	{
		// The label text is already set by UpdateUI; this only pops the display, and
		// DisplayDelay(1) scales it back after 0.2 s.
		TweenScale.Begin(turtlecountdisplay, 0.2f, new Vector3(1.15f, 1.15f, 0f));
		StartCoroutine(DisplayDelay(1));
	}
	
	/// <summary>
	/// Subtracts change from the gold total and redraws the label. Callers pass 0 to redraw the
	/// full total and pop the display without spending anything.
	/// </summary>
	private void ChangeGoldCount(int change)
	{
		goldcount = goldcount - change;
		goldcountlabel.text = "$" + goldcount.ToString();
		TweenScale.Begin(goldcountdisplay, 0.2f, new Vector3(1.15f, 1.15f, 0f));
		StartCoroutine(DisplayDelay(0));
	}
	
	/// <summary>
	/// The sequence takes about 2.65 s: a 0.75 s wait, a pop up and back, a 60-unit slide left,
	/// then a fade. The label is hidden 0.15 s into the fade.
	/// </summary>
	IEnumerator PlusGoldShift()
	{
		yield return new WaitForSeconds(0.75f);
		
		//scale up
		TweenScale.Begin(plusgolddisplay, 0.25f, new Vector3(1.15f, 1.15f, 1f));
		
		yield return new WaitForSeconds(0.5f);
		
		//return to normal size
		TweenScale.Begin(plusgolddisplay, 0.25f, new Vector3(1f, 1f, 1f));
		
		yield return new WaitForSeconds(0.5f);
		
		//move left
		TweenPosition.Begin(plusgolddisplay, 0.5f, new Vector3(plusgolddisplay.transform.localPosition.x-60, plusgolddisplay.transform.localPosition.y, 0f));
		
		yield return new WaitForSeconds(0.25f);
		
		//fade out
		TweenAlpha.Begin(plusgolddisplay, 0.25f, 0f);
		
		yield return new WaitForSeconds(0.15f);
		

		plusgolddisplay.SetActive(false);
		// Writes the full goldcount into the label, ending the plusgold hold set by UpdateUI(0).
		ChangeGoldCount(0);

	}
	
	/// <summary>
	/// Each step moves the tap prompt to its world position and shows it again at the end; step 3
	/// first plays the swipe prompt for 2 s and waits 1.5 s more.
	/// </summary>
	IEnumerator DisplayTutorialPrompts(int step)
	{
		yield return new WaitForSeconds(0.5f);
		
		//reposition to needed locations
		if (step == 0)
		{
			uitapprompt.transform.position = new Vector3(0.385f, -12.825f, 0f);
		}
		else if (step == 1)
		{
			uitapprompt.transform.position = new Vector3(0.325f, -13.25f, 0f);
		}
		else if (step == 2)
		{
			uitapprompt.transform.position = new Vector3(-0.315f, -12.9f, 0f);
		}
		else if (step == 3)
		{
			// Step 3 follows a purchase and points at the next thing to tap, placed according to
			// the screen class set in Awake.
			uiswipeprompt.transform.position = new Vector3(0.4f, -13.225f, 0f);
			uiswipeprompt.SetActive(true);
			yield return new WaitForSeconds(2f);
			uiswipeprompt.SetActive(false);
			
			//reset
			yield return new WaitForSeconds(1.5f);
			// Falls back to the third position when neither screen flag is set.
			if (ipad)
			{
				uitapprompt.transform.position = new Vector3(0.525f, -13.45f, 0f);
			}
			else if (phonefive)
			{
				uitapprompt.transform.position = new Vector3(0.33f, -13.45f, 0f);
			}
			else
			{
				uitapprompt.transform.position = new Vector3(0.45f, -13.45f, 0f);
			}
		}

		
		//display
		uitapprompt.SetActive(true);
	}
	
	/// <summary>
	/// Shows the swipe prompt once for 2 s, then clears "newupgrade" so the flag reads as seen.
	/// </summary>
	IEnumerator DisplayUpgradePrompt()
	{
		yield return new WaitForSeconds(0.5f);
		
		uiswipeprompt.transform.position = new Vector3(0.4f, -13.225f, 0f);
		uiswipeprompt.SetActive(true);
		yield return new WaitForSeconds(2f);
		uiswipeprompt.SetActive(false);
		
		// Written only after the prompt has played.
		PlayerPrefs.SetInt("newupgrade", 0);
	}

	
	/// <summary>
	/// A value of 0 for which restores the gold display and 1 the turtle display. The 0.2 s wait
	/// matches the pop tween, so shrinking starts as growing ends.
	/// </summary>
	IEnumerator DisplayDelay(int which)
	{
		yield return new WaitForSeconds(0.2f);
		if (which == 0)
		{
			TweenScale.Begin(goldcountdisplay, 0.2f, new Vector3(1f, 1f, 0f));
		}
		else if (which == 1)
		{
			TweenScale.Begin(turtlecountdisplay, 0.2f, new Vector3(1f, 1f, 0f));
		}
	}
	
	//display an achievement unlocked
	IEnumerator BoardInOut()
	{
		// Plays the achievement sound, starts the hat exclamation if it is not running yet, and
		// then shows the board for 3 s. The board text is not set here; it shows whatever the
		// label holds, which InAppInOut resets to the hat message.
		sound.GetComponent<SoundManager>().PlayAchievement();
		
		//display exclamation if not already
		if (!exclamationactive)
		{
			hatexclamation.SetActive(true);
			exclamationactive = true;
			
			StartCoroutine(StartHatExclamation());
		}
		
		
		//get big
		TweenScale.Begin(boardbackground, 0.5f, new Vector3(1f, 1f, 1f));
		
		yield return new WaitForSeconds(3f);
		
		//get small
		TweenScale.Begin(boardbackground, 0.5f, new Vector3(0f, 0f, 0f));		
	}
	
	//for displaying new in-app status
	IEnumerator InAppInOut(string display)
	{
		// Uses the same board as BoardInOut. The label is reset 0.5 s after the shrink starts,
		// once the 0.5 s tween has hidden the board.
		boardlabel.text = display;
		
		//get big
		TweenScale.Begin(boardbackground, 0.5f, new Vector3(1f, 1f, 1f));
		
		yield return new WaitForSeconds(3f);
		
		//get small
		TweenScale.Begin(boardbackground, 0.5f, new Vector3(0f, 0f, 0f));
		
		
		yield return new WaitForSeconds(0.5f);
		
		// DelayHatInOut waits 3.5 s, which is 3 s shown plus 0.5 s shrinking, so the hat board
		// that follows shows this text.
		boardlabel.text = "New Hat Unlocked!";
	}

	
	
	
	
	/////////////////
	/// exclaims  ///
	/////////////////
	
	IEnumerator StartHatExclamation()
	{
		//exclaim
		TweenScale.Begin(hatexclamation, 0.5f, new Vector3(1.15f, 1.15f, 0f));
		
		yield return new WaitForSeconds(0.5f);
		
		//original
		TweenScale.Begin(hatexclamation, 0.5f, new Vector3(1f, 1f, 0f));

		yield return new WaitForSeconds(0.5f);
		
		// Restarts itself every second, so the pulse keeps going until this component's coroutines
		// stop.
		StartCoroutine(StartHatExclamation());

	}
	
	/// <summary>
	/// The same endless one-second pulse as the hat exclamation, at 1.1 scale, for any button
	/// passed in.
	/// </summary>
	IEnumerator StartBuyExclamation(GameObject button)
	{
		TweenScale.Begin(button, 0.5f, new Vector3(1.1f, 1.1f, 0f));
		yield return new WaitForSeconds(0.5f);
		TweenScale.Begin(button, 0.5f, new Vector3(1f, 1f, 0f));
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(StartBuyExclamation(button));
	}
	
	/// <summary>
	/// The play button pulse, started once from Start.
	/// </summary>
	IEnumerator StartPlayExclamation()
	{		
		TweenScale.Begin(play, 0.5f, new Vector3(1.1f, 1.1f, 1f));
		
		yield return new WaitForSeconds(0.5f);
		
		TweenScale.Begin(play, 0.5f, new Vector3(1f, 1f, 1f));
		
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(StartPlayExclamation());
		
	}
	
	
	
	
	/////////////////
	/// questions ///
	/////////////////
	
	private void ShowQuestionBackground()
	{
		// Slides the question panel to the origin in 0.375 s; the close click slides it back to y
		// 600.
		sound.GetComponent<SoundManager>().PlayButton();
		TweenPosition.Begin(questionbackground, 0.375f, new Vector3(0f, 0f, 0f));
		
		if (tutorial == 0)
		{
			uitapprompt.SetActive(false);
			StartCoroutine(DisplayTutorialPrompts(1));
		}
	}
	
	/// <summary>
	/// Each question handler sets the title, turns on its own panel by fixed index, and then slides
	/// the shared background in.
	/// </summary>
	public void OnTurtleQuestionClick()
	{
		questiontitlelabel.text = "Turtle";
		questionpanels[0].SetActive(true);
		
		ShowQuestionBackground();
	}
	
	public void OnGoldQuestionClick()
	{
		questiontitlelabel.text = "Gold";
		questionpanels[1].SetActive(true);
		
		ShowQuestionBackground();
	}
	
	public void OnRadarQuestionClick()
	{
		questiontitlelabel.text = "Radar";
		questionpanels[2].SetActive(true);
		
		ShowQuestionBackground();
	}

	public void OnTombQuestionClick()
	{
		questiontitlelabel.text = "Tomb";
		questionpanels[3].SetActive(true);
		
		ShowQuestionBackground();
	}

	public void OnPruneQuestionClick()
	{
		questiontitlelabel.text = "Prune";
		questionpanels[4].SetActive(true);
		
		ShowQuestionBackground();
	}
	
	public void OnEggQuestionClick()
	{
		questiontitlelabel.text = "Egg";
		questionpanels[5].SetActive(true);
		
		ShowQuestionBackground();
	}
	
	public void OnTurkeyQuestionClick()
	{
		questiontitlelabel.text = "Turkey";
		questionpanels[6].SetActive(true);
		
		ShowQuestionBackground();
	}

	public void OnMushroomQuestionClick()
	{
		questiontitlelabel.text = "Mushroom";
		questionpanels[7].SetActive(true);
		
		ShowQuestionBackground();
	}

	public void OnShipQuestionClick()
	{
		questiontitlelabel.text = "Ship";
		questionpanels[8].SetActive(true);
		
		ShowQuestionBackground();
	}

	public void OnQuestionCloseClick()
	{
		sound.GetComponent<SoundManager>().PlayButton();
		TweenPosition.Begin(questionbackground, 0.375f, new Vector3(0f, 600f, 0f));
		// The cleanup waits 0.5 s, longer than the 0.375 s slide, so the panels vanish only once
		// they are off screen.
		StartCoroutine(SetQuestionPanelsFalse());	
		
		if (tutorial == 0)
		{
			uitapprompt.SetActive(false);
			StartCoroutine(DisplayTutorialPrompts(2));
		}
	}
	
	/// <summary>
	/// Clears the title and turns off every panel, whichever one was opened.
	/// </summary>
	IEnumerator SetQuestionPanelsFalse()
	{
		yield return new WaitForSeconds(0.5f);

		questiontitlelabel.text = "";
		for (int i = 0; i < questionpanels.Length; i++)
		{
			questionpanels[i].SetActive(false);
		}		
	}

	/////////////
	/// upgrades ///
	/////////////
	
	private void PurchaseSound()
	{
		// Called after the gold is taken and the level raised, so the buy buttons are refreshed
		// from the new totals.
		sound.GetComponent<SoundManager>().PlayPurchase();
		
		//refresh buy signs depending on total gold
		UpdateBuySigns();
		
		//add to 'energy' element
		totalupgrades++;
		// The upgradenext != 0 check stops unlocks once every threshold is passed. Purchases add 1
		// at a time and the thresholds differ, so at most one hat unlocks per purchase.
		if (totalupgrades >= upgradenext && upgradenext != 0)
		{
			StartCoroutine(BoardInOut());
			// Marks the hat at upgradeindex as new and selected. At index 1, "2000" would become
			// "2200" in the unlock piece.
			upgradeunlock = upgradeunlock.Substring(0, upgradeindex) + "2" + upgradeunlock.Substring(upgradeindex+1);
			upgradeselect = upgradeselect.Substring(0, upgradeindex) + "1" + upgradeselect.Substring(upgradeindex+1);
			upgradeindex++;
			// After index 3 there is no further threshold, so upgradenext drops to 0.
			if (upgradeindex <= upgrademax-1)
			{
				upgradenext = upgradehatprices[upgradeindex];
			}
			else
			{
				upgradenext = 0;
			}
		}
		
		// Moves the tutorial on to step 3 after any purchase.
		if (tutorial == 0)
		{
			uitapprompt.SetActive(false);
			StartCoroutine(DisplayTutorialPrompts(3));
		}
	}
	
	/// <summary>
	/// Even when nothing is bought, the gold display still pops as feedback.
	/// </summary>
	private void DenySound()
	{
		ChangeGoldCount(0);
		sound.GetComponent<SoundManager>().PlayDeny();
	}
	
	
	/// <summary>
	/// The price is read before the level rises. At level 2 with 400 gold, 375 is paid, leaving 25,
	/// and the level becomes 3, showing x100. Only the turtle also animates its count.
	/// </summary>
	public void OnUpgradeTurtleClick()
	{
		//check to make sure not already at max
		if (turtlelevel < turtlemax)
		{		
			//buy if have enough cash
			if (goldcount >= turtleupgradeprices[turtlelevel])
			{
				//subtract cost
				ChangeGoldCount(turtleupgradeprices[turtlelevel]);
				
				//increase level
				turtlelevel++;
				
				//refresh ui
				UpdateUI(1);
				
				//increase turtle
				ChangeTurtleCount();
				
				//update sounds and hat counts
				PurchaseSound();
			}
			else
			{
				// Not enough gold for the next level.
				DenySound();
			}
		}
		else
		{
			DenySound();
		}
	}
	
	/// <summary>
	/// The other sections follow the turtle pattern: cap check, price check, subtract, level up,
	/// refresh, PurchaseSound; otherwise the deny sound plays.
	/// </summary>
	public void OnUpgradeGoldClick()
	{
		if (goldlevel < goldmax)
		{
			if (goldcount >= goldupgradeprices[goldlevel])
			{
				ChangeGoldCount(goldupgradeprices[goldlevel]);
				goldlevel++;
				UpdateUI(1);
				PurchaseSound();
			}
			else
			{
				DenySound();
			}
		}
		else
		{
			DenySound();
		}
	}
	
	public void OnUpgradeTurkeyClick()
	{
		if (turkeylevel < turkeymax)
		{
			if (goldcount >= turkeyupgradeprices[turkeylevel])
			{
				ChangeGoldCount(turkeyupgradeprices[turkeylevel]);
				turkeylevel++;
				UpdateUI(1);
				PurchaseSound();
			}
			else
			{
				DenySound();
			}
		}
		else
		{
			DenySound();
		}
	}
	
	public void OnUpgradeEggClick()
	{
		if (egglevel < eggmax)
		{
			if (goldcount >= eggupgradeprices[egglevel])
			{
				ChangeGoldCount(eggupgradeprices[egglevel]);
				egglevel++;
				UpdateUI(1);
				PurchaseSound();
			}
			else
			{
				DenySound();
			}
		}
		else
		{
			DenySound();
		}
	}
	
	public void OnUpgradePruneClick()
	{
		if (prunelevel < prunemax)
		{
			if (goldcount >= pruneupgradeprices[prunelevel])
			{
				ChangeGoldCount(pruneupgradeprices[prunelevel]);
				prunelevel++;
				UpdateUI(1);
				PurchaseSound();
			}
			else
			{
				DenySound();
			}
		}
		else
		{
			DenySound();
		}
	}
	
	public void OnUpgradeMushroomClick()
	{
		if (mushroomlevel < mushroommax)
		{
			if (goldcount >= mushroomupgradeprices[mushroomlevel])
			{
				ChangeGoldCount(mushroomupgradeprices[mushroomlevel]);
				mushroomlevel++;
				UpdateUI(1);
				PurchaseSound();
			}
			else
			{
				DenySound();
			}
		}
		else
		{
			DenySound();
		}
	}
	
	public void OnUpgradeRadarClick()
	{
		if (radarlevel < radarmax)
		{
			if (goldcount >= radarupgradeprices[radarlevel])
			{
				ChangeGoldCount(radarupgradeprices[radarlevel]);
				radarlevel++;
				UpdateUI(1);
				PurchaseSound();
			}
			else
			{
				DenySound();
			}
		}
		else
		{
			DenySound();
		}
	}
	
	public void OnUpgradeTombClick()
	{
		if (tomblevel < tombmax)
		{
			if (goldcount >= tombupgradeprices[tomblevel])
			{
				ChangeGoldCount(tombupgradeprices[tomblevel]);
				tomblevel++;
				UpdateUI(1);
				PurchaseSound();
			}
			else
			{
				DenySound();
			}
		}
		else
		{
			DenySound();
		}
	}
	
	public void OnUpgradeShipClick()
	{
		if (shiplevel < shipmax)
		{
			if (goldcount >= shipupgradeprices[shiplevel])
			{
				//first upgrade
				if (shiplevel < 1)
				{
					StartCoroutine(BoardInOut());
					// Only the first ship purchase, from level 0, marks the first character of the
					// last hat piece as new and plays the hat board.
					afterunlock = "2" + afterunlock.Substring(1);
					
					//only show for python at this time
					afterselect = "1" + afterselect.Substring(1);
				}
				
				ChangeGoldCount(shipupgradeprices[shiplevel]);
				shiplevel = shiplevel + 1;
				UpdateUI(1);
				PurchaseSound();
			}
			else
			{
				DenySound();
			}
		}
		else
		{
			DenySound();
		}
	}

	
	
	/////////////
	/// in-apps ///
	/////////////
	
	public void OnDoublerClick()
	{
		// Each in-app click first stores all progress through SaveStats(2), which stays in the
		// scene, and then starts the store flow.
		if (PlayerPrefs.GetInt("doublerbought") == 0)
		{
			// SaveStats also plays a button sound, so this path plays that sound twice.
			SaveStats(2);
			
			sound.GetComponent<SoundManager>().PlayButton();
			InAppUpgrade("carepackage2014");
		}
		else
		{
			sound.GetComponent<SoundManager>().PlayDeny();
		}
	}
	
	public void OnAddGoldClick()
	{
		// Allowed while fewer than five tiers are bought, matching the size of addgoldamounts.
		if (PlayerPrefs.GetInt("addgoldbought") < 5)
		{
			SaveStats(2);
			
			sound.GetComponent<SoundManager>().PlayButton();
			InAppUpgrade("moregold2014");
		}
		else
		{
			sound.GetComponent<SoundManager>().PlayDeny();
		}
	}
	
	public void OnRemoveAdsClick()
	{
		if (PlayerPrefs.GetInt("removeadsbought") == 0)
		{
			SaveStats(2);
			
			sound.GetComponent<SoundManager>().PlayButton();
			InAppUpgrade("removeads2014");
		}
		else
		{
			sound.GetComponent<SoundManager>().PlayDeny();
		}
	}
	
	public void OnRestoreClick()
	{
		if (PlayerPrefs.GetInt("restorebought") == 0)
		{
			SaveStats(2);
			
			sound.GetComponent<SoundManager>().PlayButton();
			// Restore calls the store directly and does not check the "storekit" flag that
			// InAppUpgrade requires.
			PaymentManager.restoreItems();
		}
		else
		{
			sound.GetComponent<SoundManager>().PlayDeny();
		}
	}
	
	
	
	/// <summary>
	/// When "storekit" is not 1, a purchase click only saves and plays a sound.
	/// </summary>
	private void InAppUpgrade(string identification)
	{
		if (PlayerPrefs.GetInt("storekit") == 1)
		{
			PaymentManager.buyItem(identification);
		}
	}
	
	/// <summary>
	/// Shows "Coin Doubler!" and then the hat board 3.5 s later. The achievement flag is stored
	/// only on a successful report, so a failed one is tried again on the next load.
	/// </summary>
	private void DoublerShow()
	{
		PlayerPrefs.SetInt("doublershow", 1);
		
		StartCoroutine(InAppInOut("Coin Doubler!"));
		StartCoroutine(DelayHatInOut());
		
		if (gamecenter && PlayerPrefs.GetInt("donorllama") == 0)
		{
			// The third argument to ReportProgress is the completion percent, so 100 marks the
			// achievement complete.
			Social.ReportProgress("donorllama", 100, (bool result) => {
				if (result)
				{
					PlayerPrefs.SetInt("donorllama", 1);
				}
				else
				{
					Debug.Log("Failed to report achievement");
				}
			});
		}
	}
	
	private void RemoveAdsShow()
	{
		PlayerPrefs.SetInt("removeadsshow", 1);
		
		StartCoroutine(InAppInOut("Ads Removed!"));
	}
	
	/// <summary>
	/// The 3.5 s wait matches the 3 s display plus the 0.5 s shrink of the board in InAppInOut.
	/// </summary>
	IEnumerator DelayHatInOut()
	{
		yield return new WaitForSeconds(3.5f);
		StartCoroutine(BoardInOut());
	}
	
	
	
	/////////
	/// nav ///
	/////////
	
	public void OnHatsClick()
	{
		// A value of 1 keeps the sound object and loads the hat scene.
		SaveStats(1);
	}
	
	public void OnLeaveShopClick()
	{
		// A value of 0 destroys the sound object and loads the main scene.
		SaveStats(0);
	}
	
	/// <summary>
	/// Stores the cheapest next upgrade price, then every level, the gold, the hat strings and
	/// achievement progress, and finally changes scene according to which.
	/// </summary>
	private void SaveStats(int which)
	{
		sound.GetComponent<SoundManager>().PlayButton();
		
		//save lowest upgrade price for green exclaim button
		int cheap = int.MaxValue;
		
		// Sections are counted only when princesslevel has opened them, as in Awake. At
		// princesslevel 0 with turtle level 1 (135), gold level 0 (35), radar 0 (25) and tomb 0
		// (65), the stored value is 25.
		if (turtlelevel < turtlemax)
		{
			cheap = turtleupgradeprices[turtlelevel];
		}
		if (goldlevel < goldmax)
		{
			if (goldupgradeprices[goldlevel] < cheap)
			{
				cheap = goldupgradeprices[goldlevel];
			}
		}
		if (princesslevel > 0 && prunelevel < prunemax)
		{
			if (pruneupgradeprices[prunelevel] < cheap)
			{
				cheap = pruneupgradeprices[prunelevel];
			}
		}
		if (princesslevel > 1 && egglevel < eggmax)
		{
			if (eggupgradeprices[egglevel] < cheap)
			{
				cheap = eggupgradeprices[egglevel];
			}
		}
		if (princesslevel > 2 && turkeylevel < turkeymax)
		{
			if (turkeyupgradeprices[turkeylevel] < cheap)
			{
				cheap = turkeyupgradeprices[turkeylevel];
			}
		}
		if (radarlevel < radarmax)
		{
			if (radarupgradeprices[radarlevel] < cheap)
			{
				cheap = radarupgradeprices[radarlevel];
			}
		}
		if (tomblevel < tombmax)
		{
			if (tombupgradeprices[tomblevel] < cheap)
			{
				cheap = tombupgradeprices[tomblevel];
			}
		}
		
		// Ship sits inside the mushroom check, so it counts only when princesslevel is above 4.
		if (princesslevel > 3)
		{
			if (mushroomlevel < mushroommax)
			{
				if (mushroomupgradeprices[mushroomlevel] < cheap)
				{
					cheap = mushroomupgradeprices[mushroomlevel];
				}
			}
			if (princesslevel > 4 && shiplevel < shipmax)
			{
				if (shipupgradeprices[shiplevel] < cheap)
				{
					cheap = shipupgradeprices[shiplevel];
				}
			}
		}
		
		//nothing left to buy saves 0, which keeps the exclaim off
		if (cheap == int.MaxValue)
		{
			// If every counted section is maxed, 0 is stored instead of int.MaxValue.
			cheap = 0;
		}
		PlayerPrefs.SetInt("cheapest", cheap);
		
		//save gold count
		PlayerPrefs.SetInt("goldcount", goldcount);
		// The saved turtle count is read from the table at the current level, so level 3 saves
		// 100.
		PlayerPrefs.SetInt("turtlecount", turtlecounts[turtlelevel]);
		
		//save upgrade levels
		PlayerPrefs.SetInt("turtlelevel", turtlelevel);
		PlayerPrefs.SetInt("goldlevel", goldlevel);
		PlayerPrefs.SetInt("prunelevel", prunelevel);
		PlayerPrefs.SetInt("egglevel", egglevel);
		PlayerPrefs.SetInt("turkeylevel", turkeylevel);
		PlayerPrefs.SetInt("mushroomlevel", mushroomlevel);
		PlayerPrefs.SetInt("radarlevel", radarlevel);
		PlayerPrefs.SetInt("tomblevel", tomblevel);
		PlayerPrefs.SetInt("shiplevel", shiplevel);
		
		//save hat values
		PlayerPrefs.SetString("hatunlock", beforeunlock + upgradeunlock + afterunlock);
		PlayerPrefs.SetInt("totalupgrades", totalupgrades);
		// Both hat strings are rejoined in the order they were split, carrying the marks written
		// by PurchaseSound and the first ship upgrade.
		PlayerPrefs.SetString("hatselect", beforeselect + upgradeselect + afterselect);
		
		
		
		//report numbers to gc
		if (gamecenter)
		{
			// Only achievements whose pref is still 0 are reported. achievementname is declared
			// inside the loop, so each callback keeps its own name.
			for (int i = 0; i < upgrademax; i++)
			{
				string achievementname = gcupgradenames[i];
				if (PlayerPrefs.GetInt(achievementname) == 0)
				{
					// Progress is purchases over the threshold: 20 purchases against 35 gives
					// about 0.571, reported as 57.1; at 1 or more, 100 is sent and the pref is set
					// on success.
					float percent = (float)totalupgrades / upgradehatprices[i];
					
					if (percent >= 1f)
					{
						Social.ReportProgress(achievementname, 100, (bool result) => {
							if (result)
							{
								PlayerPrefs.SetInt(achievementname, 1);
							}
							else
							{
								Debug.Log("Failed to report achievement");
							}
						});
					}
					else
					{
						Social.ReportProgress(achievementname, percent*100, (bool result) => {
							if (result)
							{
								Debug.Log("Succeeded to report achievement");
							}
							else
							{
								Debug.Log("Failed to report achievement");
							}
						});
					}
				}
			}
			
			//report python fez
			if (shiplevel >= 1)
			{
				// Reported once the ship has any level, with the same set-on-success rule.
				if (PlayerPrefs.GetInt("fez") == 0)
				{
					Social.ReportProgress("fez", 100, (bool result) => {
						if (result)
						{
							PlayerPrefs.SetInt("fez", 1);
						}
						else
						{
							Debug.Log("Failed to report achievement");
						}
					});
				}
			}
		}
		
		
		//go to next scene
		//undock sound
		
		if (which == 0)
		{
			//leave shop
			Destroy(sound);
			// Destroying the sound object before the fade stops the music on the way out.
			CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, () => { Application.LoadLevel("Basic");});
		}
		else if (which == 1)
		{
			//go to the hat shop
			DontDestroyOnLoad(sound);
			// The sound object survives the load, so the music keeps playing into the hat scene.
			CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, () => { Application.LoadLevel("Hats");});
		}
		else if (which == 2)
		{
			//don't go anywhere.  in-app only
		}

	}

}
