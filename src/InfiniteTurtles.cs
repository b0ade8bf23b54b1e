/*
 * Pickup: a collider on layer 8, 9, 14 or 17 starts infinite turtles on Manager, plays a sound and
 * deactivates this object.
 */
using UnityEngine;

public class InfiniteTurtles : MonoBehaviour {
	
	private Manager manage;
	
	private SoundManager soundman;
	
	void Start () {
		manage = Camera.main.gameObject.GetComponent<Manager> ();
		soundman = manage.sound.GetComponent<SoundManager>();
	}
	
	void OnTriggerEnter2D (Collider2D collider){
		GameObject coll = collider.gameObject;

		if (coll.layer == 8 || coll.layer == 9
            || coll.layer == 14 || coll.layer == 17) {
			// Only while egglevel is 0 does a pickup raise it to 1 and set eggprob.
			if (manage.egglevel == 0){
				manage.egglevel+=1;	
				manage.eggprob = 1.25f;
			}
			manage.StartInfiniteTurtles ();	
			soundman.PlayPowerUpPickUp();
			gameObject.SetActive(false);
		}
	}
	
}
