using UnityEngine;

/// <summary>
/// Plays pooled sound effects and background music; a stored value of 0 for "sfx" or "music" means
/// that sound is on.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public AudioClip[] backgrounds;
	public AudioClip[] soundeffects;
	public AudioSource[] audiosources;

	/// <summary>
	/// Index of the next pool slot, wrapping to 0. With 4 sources the plays go 0,1,2,3,0, so the
	/// oldest sound is cut off.
	/// </summary>
	private int count;
	//playerprefs sound effects on/off
	private int sfx;
	//playerprefs background music on/off
	private int music;
	
	void Start()
	{
		count = 0;
		// GetInt returns 0 for a missing key, so both settings start out on.
		sfx = PlayerPrefs.GetInt("sfx");
		music = PlayerPrefs.GetInt("music");
	}
	//plays background music
	public void PlayBackgroundMusic(int which)
	{
		//the manager's Start can call this before this Start has read the setting
		music = PlayerPrefs.GetInt("music");
		if(music == 0)
		{
			if(which == 0)
			{
				audio.Play();
			}
			else
			{
				// Any nonzero value picks a random background; 0 keeps the clip already assigned.
				audio.clip = backgrounds[Random.Range(0, backgrounds.Length)];
			}

			audio.Play();
		}
		else
		{
			audio.Stop();
		}
	}
	//generic function for playing sounds
	//if sfx is enabled
	//go through the audiosources array the 
	//following it with count and incrementing
	//when it goes above max resets to 0
	//basic poor mans object pooling for audio
	public void PlaySound(int type)
	{
		if(sfx == 0)
		{
			// The Play helpers below fix indices 0 to 11, so soundeffects must keep that order.
			audiosources[count].audio.clip = soundeffects[type];
			audiosources[count].audio.Play();

			count++;
			if(count >= audiosources.Length)
			{
				count = 0;
			}
		}
	}

	public void PlaySmallBombExplosion()
	{
		PlaySound(0);
	}

	public void PlayCoin()
	{
		PlaySound(1);
	}

	public void PlayTurtlePoop()
	{
		PlaySound(2);
	}

	public void PlayPowerUpPickUp()
	{
		PlaySound(3);
	}

	public void PlayTurtlePop()
	{
		PlaySound(4);
	}

	public void PlayBigBombExplosion()
	{
		PlaySound(5);
	}

	public void PlaySpikesSquish()
	{
		PlaySound(6);
	}

	public void PlayButton()
	{
		PlaySound(7);
	}
	
	public void PlayBoost()
	{
		PlaySound(8);
	}

	public void PlayPurchase()
	{
		PlaySound(9);
	}

	public void PlayDeny()
	{
		PlaySound(10);
	}

	public void PlayAchievement()
	{
		PlaySound(11);
	}

	//updating sfx playerprefs
	//only playing the button sound if turning back on so player can hear it
	public void ChangeSFXState()
	{
		if(sfx == 0)
		{
			sfx = 1;
		}
		else
		{
			sfx = 0;
			PlayButton();
		}

		PlayerPrefs.SetInt("sfx", sfx);
	}

	//updating music playerprefs
	public void ChangeMusicState(int which)
	{
		if(music == 0)
		{
			music = 1;
		}
		else
		{
			music = 0;
		}

		PlayerPrefs.SetInt("music", music);		
		// Starts or stops the music to match the new setting at once.
		PlayBackgroundMusic(which);
	}
}
