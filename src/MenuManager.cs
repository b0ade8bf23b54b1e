using UnityEngine;

/// <summary>
/// The first scene: prepares the saved hat records, signs in to Game Center and starts play.
/// </summary>
public class MenuManager : MonoBehaviour
{
	void Awake()
	{
		CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0f);
		
		// Every later scene slices the 35-character hat records, so a first launch writes both in
		// full: no hat unlocked, none selected.
		if(PlayerPrefs.GetString("hatunlock") == "")
		{
			PlayerPrefs.SetString("hatunlock", new string('0', 35));
			PlayerPrefs.SetString("hatselect", new string('0', 35));
		}
		
		// The other scenes report to Game Center only once this is saved as "y".
		Social.localUser.Authenticate((bool success) => {
			if(success)
			{
				PlayerPrefs.SetString("gcEnabled", "y");
			}
		});
	}
	
	public void OnPlayClick()
	{
		// The story opens the game; once it has been seen, play starts with a day.
		if(PlayerPrefs.GetInt("storylevel") == 0)
		{
			CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, () => { Application.LoadLevel("Story"); });
		}
		else
		{
			CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, () => { Application.LoadLevel("Basic"); });
		}
	}
}
