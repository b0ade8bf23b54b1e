using UnityEngine;

/// <summary>
/// Clears manage.good while a collider on layer 10 or 18 overlaps this trigger and sets it again on
/// exit, so two such overlaps that end separately turn it back to true after the first one leaves.
/// </summary>
public class GoodCheck : MonoBehaviour {
	
	private Manager manage;
	
	void Start () {
		manage = Camera.main.gameObject.GetComponent<Manager>();	
	}
	
	void OnTriggerEnter2D (Collider2D collider) {
		GameObject coll = collider.gameObject;

		if (coll.layer == 10 || coll.layer == 18) {
			manage.good = false;	
		}
	}
	
	void OnTriggerExit2D (Collider2D collider) {
        GameObject coll = collider.gameObject;

        if (coll.layer == 10 || coll.layer == 18) {
            manage.good = true;
        }
	}
}
