using UnityEngine;

public class BigTurtles : MonoBehaviour {
	
	private Manager manage;
	
	private SoundManager soundman;
	
	void Start () {
		manage = Camera.main.gameObject.GetComponent<Manager> ();
		soundman = manage.sound.GetComponent<SoundManager>();
	}
	
	void OnTriggerEnter2D (Collider2D collider){
		GameObject coll = collider.gameObject;

		// Only colliders on layers 8, 9, 14 or 17 collect the turkey.
		if (coll.layer == 8 || coll.layer == 9
            || coll.layer == 14 || coll.layer == 17) {
			// On the first pickup at turkeylevel 0 it raises turkeylevel to 1 and sets turkeyprob
			// to 1.25; after that only the big turtles restart.
			if (manage.turkeylevel == 0){
				manage.turkeylevel+=1;	
				manage.turkeyprob = 1.25f;
			}
			manage.StartBigTurtles ();	
			soundman.PlayPowerUpPickUp();
			// Disabled rather than destroyed, so it cannot trigger again until it is reactivated.
			gameObject.SetActive(false);
		}
	}
	
}
