using UnityEngine;

public class Coin : MonoBehaviour {
	
	private Manager manage;
	
	private SoundManager soundman;
	
	void Start () {
		manage = Camera.main.gameObject.GetComponent<Manager> ();
		soundman = manage.sound.GetComponent<SoundManager>();
	}
	
	void OnTriggerEnter2D (Collider2D collider){
		GameObject coll = collider.gameObject;

		// Only colliders on layers 8, 9, 14 or 17 collect the coin.
		if (coll.layer == 8 || coll.layer == 9
            || coll.layer == 14 || coll.layer == 17) {
			manage.ChangeGoldCount ();
			soundman.PlayCoin();
			// Disabled rather than destroyed, so it is collected only once.
			gameObject.SetActive(false);
		}
	}
	
}
