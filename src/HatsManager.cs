/*
 * Drives a hat selection screen. Start loads an unlock string, a selection string and per-category
 * progress counters from PlayerPrefs, and UpdateUI then shows each of 35 hats as usable or locked.
 * A hat click toggles one character of the selection string. A question click slides up a panel
 * showing that category's progress against the hat's target. Nothing is written back until
 * OnLeaveHatsClick calls SaveStats, which stores both strings and fades to another scene. While
 * the tutorial flag is 0, a chain of prompts moves forward as the player toggles a hat, opens a
 * question and closes it.
 */
using UnityEngine;
using System.Collections;

public class HatsManager : MonoBehaviour {
	
	public GameObject sound;
	
	/// <summary>
	/// Screen-size flags set in Awake; only the final tutorial step reads them, to place the tap
	/// prompt.
	/// </summary>
	private bool phonefive;
    private bool ipad;
	
	/// <summary>
	/// Copied from the PlayerPrefs key "tutorial"; 0 turns on the guided prompts and makes
	/// SaveStats go to the Story scene.
	/// </summary>
	private int tutorial;
	
	public GameObject uitapprompt;
	public GameObject uiswipeprompt;
	
	public GameObject questionbackground;
	public GameObject[] questionbuttons;
	
	public UILabel titlelabel;
	public UILabel statlabel;
	
	/// <summary>
	/// True while the question panel is raised; it decides whether a new question must first lower
	/// the current one.
	/// </summary>
	private bool question;

	/// <summary>
	/// One character per hat, in the same order as hats, hatchecks and questionbuttons: '1' marks
	/// the hat selected, '0' not. It changes only in memory until SaveStats.
	/// </summary>
	private string hatselect;
	/// <summary>
	/// One character per hat: '1' and '2' both show the hat as usable, and any other character
	/// shows it locked with its question button. SaveStats turns every '2' into '1'.
	/// </summary>
	private string hatunlock;
	private int hatmax;
	public GameObject[] hats;
	public GameObject[] hatchecks;
	
	//Turtle Stacker
	private int totalturtles;
	private int turtlemax;
	private int[] turtlehatprices;
	
	//Tutorial Complete
	private int tutorialcomplete;
	
	//Casualty
	private int totalcasualties;
	private int casualtymax;
	private int[] casualtyhatprices;
	
	//Gold Rush
	private int totalgold;
	private int goldmax;
	private int[] goldhatprices;
	
	//Opper Poop Relief
	private int totalprunes;
	private int prunemax;
	private int[] prunehatprices;
	
	//Princess Saved
	private int princesslevel;
	
	//Height
	private float totalheight;
	private int heightmax;
	private float[] heighthatprices;
	
	//Donor
	private int donorcomplete;
	
	//Rainbow Frenzy
	private int totaleggs;
	private int eggmax;
	private int[] egghatprices;
	
	//Day Played
	private int totaldays;
	private int daymax;
	private int[] dayhatprices;
	
	//Burst
	private int totalturkeys;
	private int turkeymax;
	private int[] turkeyhatprices;
	
	//Button
	private int buttoncomplete;
	
	//Upgrades
	private int totalupgrades;
	private int upgrademax;
	private int[] upgradehatprices;
	
	//Ship Upgrade
	private int shiplevel;
	
	//Mushroom
	private int totalmushrooms;
	private int mushroommax;
	private int[] mushroomhatprices;
	
	void Awake (){
		
		CameraFade.StartAlphaFade( Color.black, true, 0.5f, 0 );
		
		// Each check tests both dimensions against open ranges. For example, height 1100 with
		// width 650 sets phonefive, and a size that fits none of the ranges clears both flags.
		if (Screen.height > 1000 && Screen.height < 1200 && Screen.width > 600 && Screen.width < 700){
            phonefive = true; ipad = false;
        }
        else if (Screen.height > 2000 && Screen.height < 2100 && Screen.width > 1500 && Screen.width < 1600){
            phonefive = false; ipad = true;
        }
        else if (Screen.height > 1000 && Screen.height < 1100 && Screen.width > 700 && Screen.width < 800){
            phonefive = false; ipad = true;
        }
        else {
            phonefive = false; ipad = false;
        }
		
	}
	
	void Start () {
		
		// GetInt returns 0 for a missing key, so a first run starts the tutorial.
		tutorial = PlayerPrefs.GetInt("tutorial");
		
		// Loop bound for UpdateUI. hats, hatchecks, questionbuttons and both strings need at least
		// 35 entries, and the index ranges in ShowQuestionBackground cover 0 through 34.
		hatmax = 35;
		
		// A missing key yields an empty string, and UpdateUI indexes these strings up to position
		// 34, so they must already be stored at full length.
		hatunlock = PlayerPrefs.GetString("hatunlock");
		hatselect = PlayerPrefs.GetString("hatselect");
		
		question = false;
		
		//Turtle Stacker
		totalturtles = PlayerPrefs.GetInt("totalturtles");
		// Each tier array has exactly max entries. A category's hat indices step through it in
		// order, with the tier equal to the hat index minus the category's first index.
		turtlemax = 4;
		turtlehatprices = new int[turtlemax];
		turtlehatprices[0] = 75; turtlehatprices[1] = 500; turtlehatprices[2] = 1750; turtlehatprices[3] = 5000;
		
		//Tutorial Complete
		tutorialcomplete = PlayerPrefs.GetInt("tutorialcomplete");
		
		//Casualty
		totalcasualties = PlayerPrefs.GetInt("totalcasualties");
		casualtymax = 2;
		casualtyhatprices = new int[casualtymax];
		casualtyhatprices[0] = 50; casualtyhatprices[1] = 500;
		
		//Gold Rush
		totalgold = PlayerPrefs.GetInt("totalloot");
		goldmax = 4;
		goldhatprices = new int[goldmax];
		goldhatprices[0] = 500; goldhatprices[1] = 5000; goldhatprices[2] = 25000; goldhatprices[3] = 100000;
		
		//Opper Poop Relief
		totalprunes = PlayerPrefs.GetInt("totalprunes");
		prunemax = 2;
		prunehatprices = new int[prunemax];
		prunehatprices[0] = 20; prunehatprices[1] = 125;
		
		//Princess Saved
		princesslevel = PlayerPrefs.GetInt("princesslevel");
		
		//Height
		totalheight = PlayerPrefs.GetFloat("totalheight");
		heightmax = 4;
		heighthatprices = new float[heightmax];
		heighthatprices[0] = 1000f; heighthatprices[1] = 12500f; heighthatprices[2] = 62500f; heighthatprices[3] = 150000f;
		
		//Donor
		donorcomplete = PlayerPrefs.GetInt("donorcomplete");
		
		//Rainbow Frenzy
		totaleggs = PlayerPrefs.GetInt("totaleggs");
		eggmax = 2;
		egghatprices = new int[eggmax];
		egghatprices[0] = 15; egghatprices[1] = 100;
		
		//Day Played
		totaldays = PlayerPrefs.GetInt("daycount");
		daymax = 4;
		dayhatprices = new int[daymax];
		dayhatprices[0] = 1; dayhatprices[1] = 10; dayhatprices[2] = 25; dayhatprices[3] = 75;
		
		//Burst
		totalturkeys = PlayerPrefs.GetInt("totalturkeys");
		turkeymax = 2;
		turkeyhatprices = new int[turkeymax];
		turkeyhatprices[0] = 10; turkeyhatprices[1] = 75;
		
		//Button
		buttoncomplete = PlayerPrefs.GetInt("buttoncomplete");
		
		//Upgrades
		totalupgrades = PlayerPrefs.GetInt("totalupgrades");
		upgrademax = 4;
		upgradehatprices = new int[upgrademax];
		upgradehatprices[0] = 5; upgradehatprices[1] = 15; upgradehatprices[2] = 35; upgradehatprices[3] = 55;
		
		//Ship Upgrade
		shiplevel = PlayerPrefs.GetInt("shiplevel");
		// Capped at 1 so the ship counter reads at most "1/1".
		if (shiplevel > 1){
			shiplevel = 1;	
		}
		
		//Mushrooms
		totalmushrooms = PlayerPrefs.GetInt("totalmushrooms");
		mushroommax = 2;
		mushroomhatprices = new int[mushroommax];
		mushroomhatprices[0] = 5; mushroomhatprices[1] = 50;
		
		// Must run after the strings are loaded, since it reads them for every hat.
		UpdateUI();	
		
		if (tutorial == 0){
			StartCoroutine(DisplayTutorialPrompts(0));	
		}
		
	}
	
	/// <summary>
	/// For each hat, starts its endless bounce and sets its visibility from hatunlock and
	/// hatselect. A locked hat keeps its object, but its UIButton is disabled and its question
	/// button shows in place of the check.
	/// </summary>
	void UpdateUI (){
		
		for (int i = 0; i < hatmax; i++){
			
			// Even indices start bouncing at once and odd ones 0.75 s later, half of a 1.5 s
			// cycle, so neighbouring hats move out of step.
			if (i % 2 == 0){
				StartCoroutine(HatBounce(hats[i]));
			}
			else {
				StartCoroutine(DelayedHatBounce(hats[i]));	
			}
			
			// '2' and '1' take the same path here; the difference matters only to SaveStats.
			if (hatunlock[i] == '2'){
				hats[i].SetActive(true);
				if (hatselect[i] == '1'){
					hatchecks[i].SetActive(true);	
				}
				else {
					hatchecks[i].SetActive(false);	
				}
				questionbuttons[i].SetActive(false);
			}
			else if (hatunlock[i] == '1'){
				hats[i].SetActive(true);
				if (hatselect[i] == '1'){
					hatchecks[i].SetActive(true);	
				}
				else {
					hatchecks[i].SetActive(false);	
				}
				questionbuttons[i].SetActive(false);
			}
			else {
				// Locked hats stay active but are made unclickable, and their check is forced off
				// whatever hatselect holds.
				hats[i].GetComponent<UIButton>().isEnabled = false;
				hatchecks[i].SetActive(false);
				questionbuttons[i].SetActive(true);
			}
			
		}
			
	}
	
	/// <summary>
	/// Shows the tap prompt at a fixed spot for the given tutorial step after half a second. Step 0
	/// comes from Start, 1 from a hat toggle, 2 from opening a question and 3 from closing one.
	/// Callers hide the prompt first, so it reappears only at the new spot.
	/// </summary>
	IEnumerator DisplayTutorialPrompts (int step){
		
		yield return new WaitForSeconds(0.5f);
		
		if (step == 0){
			uitapprompt.transform.position = new Vector3(-0.385f,-12.75f, 0f);
		}
		else if (step == 1){
			uitapprompt.transform.position = new Vector3(-0.335f,-12.45f, 0f);
		}
		else if (step == 2){
			uitapprompt.transform.position = new Vector3(0.425f,-13.375f, 0f);
		}
		else if (step == 3){
			// Step 3 shows the swipe prompt for 2 s, waits 2 s more with nothing shown, then
			// places the tap prompt by screen flag, 4.5 s after the call in total.
			uiswipeprompt.transform.position = new Vector3(0.425f,-13.35f, 0f);
			uiswipeprompt.SetActive(true);
			
			yield return new WaitForSeconds(2.0f);
			
			uiswipeprompt.SetActive(false);
			
			yield return new WaitForSeconds(2.0f);	
			
			// ipad is tested before phonefive; Awake never sets both.
			if (ipad){
				uitapprompt.transform.position = new Vector3(0.55f, -13.65f, 0f);
			}
			else if (phonefive){
				uitapprompt.transform.position = new Vector3(0.35f, -13.65f, 0f);
			}
			else {
				uitapprompt.transform.position = new Vector3(0.45f, -13.65f, 0f);
			}
		}

		uitapprompt.SetActive(true);
		
	}
	
	/// <summary>
	/// One 1.5 s cycle: scale up to 1.1 over 0.75 s, then down to 0.95 over 0.75 s. It repeats for
	/// as long as this component keeps running coroutines.
	/// </summary>
	IEnumerator HatBounce (GameObject hat) {

		LeanTween.scale(hat, new Vector3(1.1f,1.1f,1f), 0.75f);
		
		yield return new WaitForSeconds(0.75f);
		
		LeanTween.scale(hat, new Vector3(0.95f,0.95f,1f), 0.75f);
		
		yield return new WaitForSeconds(0.75f);
		
		// Each cycle hands off to a fresh coroutine instead of looping, so one chain per hat stays
		// alive.
		StartCoroutine(HatBounce(hat));

	}
	
	IEnumerator DelayedHatBounce (GameObject hat) {
		
		yield return new WaitForSeconds(0.75f);
		
		StartCoroutine(HatBounce(hat));
		
	}				
	
	/// <summary>
	/// Toggles one hat's selection. It flips the hat's check and rebuilds hatselect with that one
	/// character swapped, so "0110" at index 0 becomes "1110". An open question panel is lowered
	/// first without a second click sound, since one was just played.
	/// </summary>
	void ChangeHatCheck (int index){
		
		sound.GetComponent<SoundManager>().PlayButton();
		
		if (question){
			CloseQuestion(false);	
		}
	
		string newstring;
		
		if (hatselect[index] == '0'){
			hatchecks[index].SetActive(true);
			// Substring(index+1) at the last position returns an empty string, so index 34 works
			// on a 35-character string.
			newstring = hatselect.Substring(0,index)+"1"+hatselect.Substring(index+1);
			
		}
		else {
			hatchecks[index].SetActive(false);
			newstring = hatselect.Substring(0,index)+"0"+hatselect.Substring(index+1);
		}

		hatselect = newstring; 
		
		// Every toggle restarts tutorial step 1 while the flag is 0.
		if (tutorial == 0){
			uitapprompt.SetActive(false);
			StartCoroutine(DisplayTutorialPrompts(1));	
		}
		
	}

    /// <summary>
    /// Each click handler passes a fixed hat index. The order must match hats, hatchecks and the
    /// ranges in ShowQuestionBackground: turtle 0-3, tutorial 4, casualty 5-6, gold 7-10 and so on
    /// up to mushroom 33-34.
    /// </summary>
    public void OnTurtleHatZeroClick() {
		ChangeHatCheck(0);
    }
    public void OnTurtleHatOneClick() {
		ChangeHatCheck(1);
    }
    public void OnTurtleHatTwoClick() {
		ChangeHatCheck(2);
    }
    public void OnTurtleHatThreeClick() {
		ChangeHatCheck(3);
    }

    public void OnTutorialHatClick() {
		ChangeHatCheck(4);
    }

    public void OnCasualtyHatZeroClick() {
		ChangeHatCheck(5);
    }
    public void OnCasualtyHatOneClick() {
		ChangeHatCheck(6);
    }

    public void OnGoldHatZeroClick() {
		ChangeHatCheck(7);
    }
    public void OnGoldHatOneClick() {
		ChangeHatCheck(8);
    }
    public void OnGoldHatTwoClick() {
		ChangeHatCheck(9);
    }
    public void OnGoldHatThreeClick() {
		ChangeHatCheck(10);
    }

    public void OnPruneHatZeroClick() {
		ChangeHatCheck(11);
    }
    public void OnPruneHatOneClick() {
		ChangeHatCheck(12);
    }

    public void OnPrincessHatClick() {
		ChangeHatCheck(13);
    }

    public void OnHeightHatZeroClick() {
        ChangeHatCheck(14);
    }
    public void OnHeightHatOneClick() {
		ChangeHatCheck(15);
    }
    public void OnHeightHatTwoClick() {
		ChangeHatCheck(16);
    }
    public void OnHeightHatThreeClick() {
		ChangeHatCheck(17);
    }
	
    public void OnDonorHatClick() {
		ChangeHatCheck(18);
    }
	
    public void OnEggHatZeroClick() {
		ChangeHatCheck(19);
    }
    public void OnEggHatOneClick() {
		ChangeHatCheck(20);
    }
	
    public void OnDayHatZeroClick() {
		ChangeHatCheck(21);
    }
    public void OnDayHatOneClick() {
		ChangeHatCheck(22);
    }
    public void OnDayHatTwoClick() {
		ChangeHatCheck(23);
    }
    public void OnDayHatThreeClick() {
		ChangeHatCheck(24);
    }
	
    public void OnTurkeyHatZeroClick() {
		ChangeHatCheck(25);
    }
    public void OnTurkeyHatOneClick() {
		ChangeHatCheck(26);
    }
	
    public void OnButtonHatClick() {
		ChangeHatCheck(27);
    }
	
    public void OnUpgradeHatZeroClick() {
		ChangeHatCheck(28);
    }
    public void OnUpgradeHatOneClick() {
		ChangeHatCheck(29);
    }
    public void OnUpgradeHatTwoClick() {
		ChangeHatCheck(30);
    }
    public void OnUpgradeHatThreeClick() {
		ChangeHatCheck(31);
    }
	
    public void OnShipHatClick() {
		ChangeHatCheck(32);
    }
	
    public void OnMushroomZeroHatClick() {
		ChangeHatCheck(33);
    }
    public void OnMushroomOneHatClick() {
		ChangeHatCheck(34);
    }
	
	/// <summary>
	/// Lowers the open panel, waits for the 0.25 s slide, then raises it with the new hat's text
	/// without a sound. question is cleared first so the reentry takes the opening branch.
	/// </summary>
	IEnumerator QuestionSwitch (int i){
		
		question = false;
		
		TweenPosition.Begin(questionbackground, 0.25f, new Vector3(0f, -475f, 0f));	
		
		yield return new WaitForSeconds(0.25f);
		
		ShowQuestionBackground(i, false);
	}
	
	/// <summary>
	/// Fills and raises the question panel for one hat; if a panel is already up, QuestionSwitch
	/// lowers it and calls back here. The chain of bounds picks the category and tier: index 9 is
	/// below 11, so it uses goldhatprices[2] and reads "totalgold/25000".
	/// </summary>
	void ShowQuestionBackground (int index, bool play){
		
		// Also runs on the QuestionSwitch reentry, which restarts step 2.
		if (tutorial == 0){
			uitapprompt.SetActive(false);
			StartCoroutine(DisplayTutorialPrompts(2));	
		}
		
		if (play){
			sound.GetComponent<SoundManager>().PlayButton();	
		}
		
		if (question){
			StartCoroutine(QuestionSwitch(index));
		}
		else {
			question = true;
			
			string countstring = string.Empty;
			string descstring = string.Empty;
			
			// Single-hat categories show a fixed "/1" target in place of an array lookup.
			if (index < 4){
				countstring = totalturtles.ToString()+"/"+turtlehatprices[index].ToString();
				descstring = "Turtles Stacked";
			}
			else if (index < 5){
				countstring = tutorialcomplete.ToString()+"/1";
				descstring = "Tutorials Completed";
			}
			else if (index < 7){
				countstring = totalcasualties.ToString()+"/"+casualtyhatprices[index - 5].ToString();
				descstring = "Casualties Caused";
			}
			else if (index < 11){
				countstring = totalgold.ToString()+"/"+goldhatprices[index - 7].ToString();
				descstring = "Gold Collected";
			}
			else if (index < 13){
				countstring = totalprunes.ToString()+"/"+prunehatprices[index - 11].ToString();
				descstring = "Poop Reliefs";
			}
			else if (index < 14){
				// Counts as saved only when princesslevel exceeds 4.
				if (princesslevel > 4){
					countstring = "1/1";	
				}
				else {
					countstring = "0/1";	
				}
				descstring = "Princesses Saved";
			}
			else if (index < 18){
				// F0 rounds to whole numbers: 1234.6 at index 15 reads "1235/12500".
				countstring = totalheight.ToString("F0")+"/"+heighthatprices[index - 14].ToString("F0");
				descstring = "Meters Stacked";
			}
			else if (index < 19){
				countstring = donorcomplete.ToString()+"/1";
				descstring = "Donations Given";
			}
			else if (index < 21){
				countstring = totaleggs.ToString()+"/"+egghatprices[index - 19].ToString();
				descstring = "Rainbow Frenzies";
			}
			else if (index < 25){
				countstring = totaldays.ToString()+"/"+dayhatprices[index - 21].ToString();
				descstring = "Days Played";
			}
			else if (index < 27){
				countstring = totalturkeys.ToString()+"/"+turkeyhatprices[index - 25].ToString();
				descstring = "Gigantic Bursts";
			}
			else if (index < 28){
				countstring = buttoncomplete.ToString()+"/1";
				descstring = "Hidden Buttons";
			}
			else if (index < 32){
				countstring = totalupgrades.ToString()+"/"+upgradehatprices[index - 28].ToString();
				descstring = "Upgrades Purchased";
			}
			else if (index < 33){
				countstring = shiplevel.ToString()+"/1";
				descstring = "Ship Upgrades";
			}
			else {
				countstring = totalmushrooms.ToString()+"/"+mushroomhatprices[index - 33].ToString();
				descstring = "Mushroom Boosts";
			}
			
			titlelabel.text = descstring;	
			statlabel.text = countstring;
			
			// Raised position; CloseQuestion and QuestionSwitch slide it back down to -475.
			TweenPosition.Begin(questionbackground, 0.25f, new Vector3(0f, -265f, 0f));	
		}
	}
	
	/// <summary>
	/// Close button: advances the tutorial to step 3 and lowers the panel with a sound.
	/// </summary>
	public void OnQuestionCloseClick () {
		
		if (tutorial == 0){
			uitapprompt.SetActive(false);
			StartCoroutine(DisplayTutorialPrompts(3));	
		}
		
		CloseQuestion(true);	
		
	}
	
	/// <summary>
	/// play is false when ChangeHatCheck closes the panel, since that path already played a click.
	/// </summary>
	void CloseQuestion (bool play){
		
		question = false;
		
		TweenPosition.Begin(questionbackground, 0.25f, new Vector3(0f, -475f, 0f));	
		
		if (play){
			sound.GetComponent<SoundManager>().PlayButton();	
		}
		
	}

    /// <summary>
    /// Each question button passes the same index as its hat's click handler, with the sound on.
    /// </summary>
    public void OnTurtleQuestionZeroClick() {
		ShowQuestionBackground(0, true);
    }
    public void OnTurtleQuestionOneClick() {
		ShowQuestionBackground(1, true);
    }
    public void OnTurtleQuestionTwoClick() {
		ShowQuestionBackground(2, true);
    }
    public void OnTurtleQuestionThreeClick() {
		ShowQuestionBackground(3, true);
    }

    public void OnTutorialQuestionClick() {
		ShowQuestionBackground(4, true);
    }

    public void OnCasualtyQuestionZeroClick() {
		ShowQuestionBackground(5, true);
    }
    public void OnCasualtyQuestionOneClick() {
		ShowQuestionBackground(6, true);
    }

    public void OnGoldQuestionZeroClick() {
		ShowQuestionBackground(7, true);
    }
    public void OnGoldQuestionOneClick() {
		ShowQuestionBackground(8, true);
    }
    public void OnGoldQuestionTwoClick() {
		ShowQuestionBackground(9, true);
    }
    public void OnGoldQuestionThreeClick() {
		ShowQuestionBackground(10, true);
    }

    public void OnPruneQuestionZeroClick() {
		ShowQuestionBackground(11, true);
    }
    public void OnPruneQuestionOneClick() {
		ShowQuestionBackground(12, true);
    }

    public void OnPrincessQuestionClick() {
		ShowQuestionBackground(13, true);
    }

    public void OnHeightQuestionZeroClick() {
        ShowQuestionBackground(14, true);
    }
    public void OnHeightQuestionOneClick() {
		ShowQuestionBackground(15, true);
    }
    public void OnHeightQuestionTwoClick() {
		ShowQuestionBackground(16, true);
    }
    public void OnHeightQuestionThreeClick() {
		ShowQuestionBackground(17, true);
    }
	
    public void OnDonorQuestionClick() {
		ShowQuestionBackground(18, true);
    }
	
    public void OnEggQuestionZeroClick() {
		ShowQuestionBackground(19, true);
    }
    public void OnEggQuestionOneClick() {
		ShowQuestionBackground(20, true);
    }
	
    public void OnDayQuestionZeroClick() {
		ShowQuestionBackground(21, true);
    }
    public void OnDayQuestionOneClick() {
		ShowQuestionBackground(22, true);
    }
    public void OnDayQuestionTwoClick() {
		ShowQuestionBackground(23, true);
    }
    public void OnDayQuestionThreeClick() {
		ShowQuestionBackground(24, true);
    }

    public void OnTurkeyQuestionZeroClick() {
		ShowQuestionBackground(25, true);
    }
    public void OnTurkeyQuestionOneClick() {
		ShowQuestionBackground(26, true);
    }

    public void OnButtonQuestionClick() {
		ShowQuestionBackground(27, true);
    }

    public void OnUpgradeQuestionZeroClick() {
		ShowQuestionBackground(28, true);
    }
    public void OnUpgradeQuestionOneClick() {
		ShowQuestionBackground(29, true);
    }
    public void OnUpgradeQuestionTwoClick() {
		ShowQuestionBackground(30, true);
    }
    public void OnUpgradeQuestionThreeClick() {
		ShowQuestionBackground(31, true);
    }
	
	public void OnShipQuestionClick () {
		ShowQuestionBackground(32, true);
	}
	
	public void OnMushroomZeroQuestionClick () {
		ShowQuestionBackground(33, true);
	}
	public void OnMushroomOneQuestionClick () {
		ShowQuestionBackground(34, true);
	}

    /// <summary>
    /// Selections, and the change from '2' to '1', reach PlayerPrefs only through this path.
    /// </summary>
    public void OnLeaveHatsClick() {
		sound.GetComponent<SoundManager>().PlayButton();
		SaveStats();
    }
	
	void SaveStats () {
		
		// Rewrites each '2' as '1' one character at a time, so "201" becomes "101". The length
		// never changes, so the loop bound holds.
		for (int i = 0; i < hatunlock.Length; i++){
			if (hatunlock[i] == '2'){
				hatunlock = hatunlock.Substring(0,i)+"1"+hatunlock.Substring(i+1);
			}
		}
		
		PlayerPrefs.SetString("hatunlock", hatunlock);
		PlayerPrefs.SetString("hatselect", hatselect);
		
		// The tutorial flag is stored as 1 before the Story scene loads; otherwise the screen goes
		// to Shop.
		if (tutorial == 0){
			PlayerPrefs.SetInt("tutorial", 1);
			// The scene load is passed as the fade's callback rather than called directly.
			CameraFade.StartAlphaFade( Color.black, false, 0.5f, 0, () => { Application.LoadLevel("Story"); });	
		}
		else {
			CameraFade.StartAlphaFade( Color.black, false, 0.5f, 0, () => { Application.LoadLevel("Shop"); });	
		}
		
	}
	
}
