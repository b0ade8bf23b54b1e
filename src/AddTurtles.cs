using UnityEngine;

public class AddTurtles : MonoBehaviour {
	
	private Manager manage;
	
	private SoundManager soundman;
	
	void Start () {
		manage = Camera.main.gameObject.GetComponent<Manager> ();
		soundman = manage.sound.GetComponent<SoundManager>();
	}
	
	void OnTriggerEnter2D (Collider2D collider){
		GameObject coll = collider.gameObject;

		// Only colliders on layers 8, 9, 14 or 17 collect the mushroom.
		if (coll.layer == 8 || coll.layer == 9
            || coll.layer == 14 || coll.layer == 17) {
			// On the first pickup at mushroomlevel 0 it raises mushroomlevel to 1 and sets mushroomprob
			// to 1.25; after that only the turtles are added.
			if (manage.mushroomlevel == 0){
				manage.mushroomlevel+=1;	
				manage.mushroomprob = 1.25f;
			}
			manage.AddTurtles ();	
			soundman.PlayPowerUpPickUp();
			// Disabled rather than destroyed, so it cannot trigger again until it is reactivated.
			gameObject.SetActive(false);
		}
	}
	
}
