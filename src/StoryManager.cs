/*
 * Plays one of three story cutscenes picked by the saved storylevel, then fades to the next scene.
 * Awake reuses or starts the background sound and keeps only the enemy set that fits the screen;
 * Start fills the firework offsets and launches the scene coroutine. Each scene pops text boards
 * in and out on a fixed timetable and ends in LoadLevel, which decides whether the sound object
 * survives the load.
 */
using UnityEngine;
using System.Collections;

public class StoryManager : MonoBehaviour 
{
	//used when switching levels
	public GameObject sound;
	//princess object
	public GameObject princess;
	//boards used for text
	public GameObject boardone, boardtwo, boardthree, boardfour;
	public GameObject basicship;
	//arrays for changing entire levels of bad enemies
	public GameObject[] badsphonefour, badsphonefive, badspad;
	public UILabel boardonelabel, boardtwolabel, boardthreelabel, boardfourlabel;
	//fireworks object pool
	public GameObject[] fireworks;
	//random x values
	private float[] xfireworks;
	//static y values for fireworks to appear behind princess
	private float[] yfireworks;

	private int storylevel;

	//setting camera and enemies for the screen size
	void Awake()
	{
		CameraFade.StartAlphaFade( Color.black, true, 0.5f, 0 );

		// A SoundManager already in the scene becomes the sound object; otherwise the assigned one
		// is switched on and its audio follows the music preference, where 0 means play.
		SoundManager man = (SoundManager)FindObjectOfType(typeof(SoundManager));
		if(man)
		{
			sound = man.gameObject;
		}
		else
		{
			sound.SetActive(true);

			if(PlayerPrefs.GetInt("music") == 0)
			{
				sound.audio.Play();
			}
			else
			{
				sound.audio.Stop();
			}
		}

		// Screens 1001–1199 tall and 601–699 wide, such as 640 by 1136, get orthographic size 5.25
		// and the badsphonefive set; every set needs at least seven entries, since seven are moved
		// or disabled by index.
		if(Screen.height > 1000 && Screen.height < 1200 &&
		   Screen.width > 600 && Screen.width < 700)
		{
			Camera.main.orthographicSize = 5.25f;

			badsphonefive[0].transform.position = new Vector3(0, 19.0f, 0);
			badsphonefive[1].transform.position = new Vector3(0, 22.0f, 0);
			badsphonefive[2].transform.position = new Vector3(0, 27.0f, 0);
			badsphonefive[3].transform.position = new Vector3(0, 31.0f, 0);
			badsphonefive[4].transform.position = new Vector3(0, 35.0f, 0);
			badsphonefive[5].transform.position = new Vector3(0, 40.0f, 0);
			badsphonefive[6].transform.position = new Vector3(0, 44.0f, 0);

			for(int count = 0; count < 7; count++)
			{
				badspad[count].SetActive(false);
				badsphonefour[count].SetActive(false);
			}
		}
		else if(Screen.height > 2000 && Screen.height < 2100 &&
		        Screen.width > 1500 && Screen.width < 1600 ||
		        Screen.height > 1000 && Screen.height < 1100 &&
		        Screen.width > 700 && Screen.width < 800)
		{
			// Since && binds tighter than ||, this branch covers 2001–2099 by 1501–1599 and
			// 1001–1099 by 701–799 screens; any other size falls through to badsphonefour.
			badspad[0].transform.position = new Vector3(0, 19.0f, 0);
			badspad[1].transform.position = new Vector3(0, 22.0f, 0);
			badspad[2].transform.position = new Vector3(0, 27.0f, 0);
			badspad[3].transform.position = new Vector3(0, 31.0f, 0);
			badspad[4].transform.position = new Vector3(0, 35.0f, 0);
			badspad[5].transform.position = new Vector3(0, 40.0f, 0);
			badspad[6].transform.position = new Vector3(0, 44.0f, 0);

			for(int count = 0; count < 7; count++)
			{
				badsphonefive[count].SetActive(false);
				badsphonefour[count].SetActive(false);
			}
		}
		else
		{
			badsphonefour[0].transform.position = new Vector3(0, 19.0f, 0);
			badsphonefour[1].transform.position = new Vector3(0, 22.0f, 0);
			badsphonefour[2].transform.position = new Vector3(0, 27.0f, 0);
			badsphonefour[3].transform.position = new Vector3(0, 31.0f, 0);
			badsphonefour[4].transform.position = new Vector3(0, 35.0f, 0);
			badsphonefour[5].transform.position = new Vector3(0, 40.0f, 0);
			badsphonefour[6].transform.position = new Vector3(0, 44.0f, 0);

			for(int count = 0; count < 7; count++)
			{
				badsphonefive[count].SetActive(false);
				badspad[count].SetActive(false);
			}
		}
	}
	
	void Start () 
	{
		// Values other than 0, 1 and 2 start no scene.
		storylevel = PlayerPrefs.GetInt("storylevel");

		//values for fireworks positions
		xfireworks = new float[5];
		xfireworks[0] = -2.0f;
		xfireworks[1] = -1.0f;
		xfireworks[2] = 0.0f;
		xfireworks[3] = 1.0f;
		xfireworks[4] = 2.0f;

		yfireworks = new float[3];
		yfireworks[0] = 0.0f;
		yfireworks[1] = 2.0f;
		yfireworks[2] = 4.0f;

		if(storylevel == 0)
		{
			 StartCoroutine(StorySceneOne());
		}
		else if(storylevel == 1)
		{
			 StartCoroutine(StorySceneTwo());
		}
		else if(storylevel == 2)
		{
			 StartCoroutine(StorySceneThree());
		}
	}

	IEnumerator StorySceneOne()
	{
		// Boards appear at 2.5, 4.5, 6.5 and 8.5 seconds and the princess sequence at 4.5;
		// LoadLevel(0) runs at 16 seconds, after the last board starts shrinking at 14.5.
		yield return new WaitForSeconds(2.5f);
		gameObject.transform.position = new Vector3(0.0f, 5.0f, -10.0f);
		StartCoroutine(BoardInOut(boardone));

		yield return new WaitForSeconds(2.0f);
		StartCoroutine(BoardInOut(boardtwo));

		StartCoroutine(PrincessFloatSequence());

		yield return new WaitForSeconds(2.0f);
		StartCoroutine(BoardInOut(boardthree));

		yield return new WaitForSeconds(2.0f);
		StartCoroutine(BoardInOut(boardfour));

		yield return new WaitForSeconds(7.5f);
		LoadLevel(0);
	}

	//plays the princess animations one after another
	//then lets her float upwards
	IEnumerator PrincessFloatSequence()
	{
		princess.animation.Play("story_princess_one");
		yield return new WaitForSeconds(2.0f);

		princess.animation.Play("story_princess_two");
		yield return new WaitForSeconds(2.0f);

		princess.animation.Play("story_princess_three");

		yield return new WaitForSeconds(2.0f);
		
		StartCoroutine(AddFloatVelocity(9));
	}

	//adds a little upward velocity to the princess
	//repeated count more times
	IEnumerator AddFloatVelocity(int count)
	{
		// Velocity is read before the quarter-second wait and written after it, so whatever
		// changed during the wait is replaced by the read value plus 0.1.
		Vector3 velocity = princess.rigidbody2D.velocity;
		velocity.y += 0.1f;

		yield return new WaitForSeconds(0.25f);

		princess.rigidbody2D.velocity = velocity;

		// AddFloatVelocity(9) runs with count 9 down to 0, ten nudges spread over about 2.5
		// seconds.
		if(count > 0)
		{
			StartCoroutine(AddFloatVelocity(count - 1));
		}
	}

	//showing boards sequentially
	IEnumerator BoardInOut(GameObject board)
	{
		// The shrink begins six seconds after the grow starts, so each board is fully shown for
		// about 5.5 seconds.
		TweenScale.Begin(board, 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
		yield return new WaitForSeconds(6);
		TweenScale.Begin(board, 0.5f, new Vector3(0.0f, 0.0f, 0.0f));
	}

	IEnumerator StorySceneTwo()
	{
		basicship.GetComponent<ImpShip>().animate.Play("imp_grab");

		gameObject.transform.position = new Vector3(0.0f, 16.5f, -10.0f);
		yield return new WaitForSeconds(0.5f);
		
		// Both move linearly over 12.5 seconds and end 1.5 units apart, at 45 and 46.5.
		LeanTween.moveY(basicship, 45.0f, 12.5f).setEase(LeanTweenType.linear);
		//raising camera with ship because the ship is higher now
		LeanTween.moveY(gameObject, 46.5f, 12.5f).setEase(LeanTweenType.linear);

		yield return new WaitForSeconds(2.0f);

		//hard coded
		boardonelabel.text = "Stacking is the only way,";
		boardtwolabel.text = "For you to save the day!";

		// The boards are shared with scene one, so their labels are overwritten before they scale
		// in.
		StartCoroutine(BoardInOut(boardone));
		yield return new WaitForSeconds(2);
		StartCoroutine(BoardInOut(boardtwo));

		yield return new WaitForSeconds(7.5f);
		LoadLevel(1);
	}

	//last scene 
	//show boards
	//show fireworks
	IEnumerator StorySceneThree()
	{	
		StartCoroutine(DisplayFireworks());

		gameObject.transform.position = new Vector3(0.0f, 5.0f, -10.0f);

		yield return new WaitForSeconds(2.5f);
		
		//hard coded
		boardonelabel.text = "Hip hip hooray, hooray!";
		boardtwolabel.text = "Now what does she say?";
		boardthreelabel.text = "How high can you stray,";
		boardfourlabel.text = "The next time you play?";

		StartCoroutine(BoardInOut(boardone));
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(BoardInOut(boardtwo));
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(BoardInOut(boardthree));
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(BoardInOut(boardfour));

		yield return new WaitForSeconds(7.5f);
		LoadLevel(2);
	}
	
	//every tenth of a second 25% there will be fireworks
	//fireworks show behind princess
	IEnumerator DisplayFireworks()
	{
		yield return new WaitForSeconds(0.1f);
		
		// One chance in four every 0.1 seconds gives about 2.5 fireworks per second on average.
		if(Random.Range(0.0f, 100.0f) < 25.0f)
		{
			// Integer Random.Range excludes its upper bound, so fireworks needs five prefabs;
			// spawns land up to 2 units sideways and 0, 2 or 4 units above this object.
			Instantiate(fireworks[Random.Range(0,5)], 
			            new Vector3(transform.position.x + xfireworks[Random.Range(0,5)], 
			            transform.position.y + yfireworks[Random.Range(0,3)], 7.5f), Quaternion.identity);
		}

		// The self-restart loops until this object is disabled or destroyed, as on the scene load.
		StartCoroutine(DisplayFireworks());
	}

	//loads the level that follows the story scene
	void LoadLevel(int which)
	{
		if(which == 0)
		{
			// Kept alive through the load so the sound object carries into Tutorial.
			DontDestroyOnLoad(sound);
			// Every branch fades to black over half a second and loads its scene only in the
			// completion callback.
			CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0, () => {Application.LoadLevel("Tutorial"); } );
		}
		else if(which == 1)
		{
			storylevel++;
			// Storing 2 makes the next visit to this scene play StorySceneThree.
			PlayerPrefs.SetInt("storylevel", 2);

			Destroy(sound);
			CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0, () => {Application.LoadLevel("Basic"); } );
		}
		else if(which == 2)
		{
			// The sound object is left alone; it reaches Menu only if earlier marked to survive
			// loads.
			CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0, () => {Application.LoadLevel("Menu"); } );
		}
	}
}
