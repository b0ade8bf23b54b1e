using UnityEngine;

public class Recycle : MonoBehaviour {

	private Manager manage;

	// Use this for initialization
	void Start () {
		GameObject cam = Camera.main.gameObject;
		
		manage = cam.GetComponent<Manager>();
	}

	void OnTriggerEnter2D(Collider2D collider) {
		GameObject item = collider.gameObject;

		if (item.layer == 8) {

			// Losses are not counted while the ship is boosting, but the creature is still
			// removed.
			if (manage.shipboosting == true) {
				// pass
			} else {

				string turtlename = item.GetComponent<Turtle>().turtlename;
				manage.DisplayRecentDeath(3, turtlename);

				manage.ChangeCasualtiesCount(1);
			}

			// normal turtle
			item.SetActive(false);
		} else if (item.layer == 11 || // croc
					  item.layer == 16) { // power up collider
			item.SetActive(false);
		} else if (item.layer == 17) { // normal turtle in pooping turtle
			// The collider sits two levels below the main creature object.
			GameObject mainturtle = item.transform.parent.parent.gameObject;

			bool pooped = mainturtle.GetComponent<PoopTurtle>().pooped;
			if (!pooped) {
				
				// oh no, can't pass over this turtle
				manage.pooping = false;
				manage.EndPoopCorners();

				string turtlename = mainturtle.GetComponent<PoopTurtle>().turtlename;

				manage.DisplayRecentDeath(3, turtlename);

				manage.ChangeCasualtiesCount(1);

				mainturtle.SetActive(false);
			} else {
				// pooped, switch now
				mainturtle.layer = 12;
			}
		} else {
			// Any other layer is moved to layer 12 rather than being removed.
			item.layer = 12;
		}
	}
}
