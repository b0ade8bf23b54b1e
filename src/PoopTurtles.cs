using UnityEngine;

public class PoopTurtles : MonoBehaviour {

	private Manager manage;
	private SoundManager soundman;

	// Use this for initialization
	void Start () {
		manage = Camera.main.GetComponent<Manager>();
		soundman = manage.sound.GetComponent<SoundManager>();
	}

	void OnTriggerEnter2D(Collider2D collider) {
		GameObject item = collider.gameObject;

		if (item.layer == 8 || // normal turtle on log
			 item.layer == 9 || // normal turtle on ground
			 item.layer == 14 || // normal turtle on turtle
			 item.layer == 17) { // normal turtle in another turtle

			// The first pickup raises the prune level from zero to one; later pickups leave level
			// and probability as they are.
			if (manage.prunelevel == 0) {
				manage.prunelevel++;

				manage.pruneprob = 1.25f;

			}

			manage.StartPoopTurtles();

			soundman.PlayPowerUpPickUp();

			// Disabled rather than destroyed, so it is gone after a single pickup.
			gameObject.SetActive(false);
		}
	}
}
