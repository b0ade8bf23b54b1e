using UnityEngine;

/// <summary>
/// Clears manage.good while a collider on layer 10 or 18 overlaps this trigger and sets it again
/// when the last such overlap leaves.
/// </summary>
public class GoodCheck : MonoBehaviour {
	
	private Manager manage;
	//how many colliders on layer 10 or 18 overlap the trigger
	private int overlaps;
	
	void Start () {
		manage = Camera.main.gameObject.GetComponent<Manager>();	
	}
	
	void OnTriggerEnter2D (Collider2D collider) {
		GameObject coll = collider.gameObject;

		if (coll.layer == 10 || coll.layer == 18) {
			overlaps++;
			manage.good = false;	
		}
	}
	
	void OnTriggerExit2D (Collider2D collider) {
        GameObject coll = collider.gameObject;

        if (coll.layer == 10 || coll.layer == 18) {
            overlaps--;
            if (overlaps == 0) {
                manage.good = true;
            }
        }
	}
}
