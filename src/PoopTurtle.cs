/*
 * Freezes the turtle in place the first time it touches a layer 9, 12 or 17 object, with its x
 * clamped to ±2.5, then plays its animation and sound and may pan the camera to its height. After
 * a delay scaled by prune level, it reports that height (times three) to Manager and clears
 * Manager's pooping flag. Once pooped, layer 8 or 14 objects that hit it are relayered and frozen
 * after 0.15 seconds.
 */
using System.Collections;
using UnityEngine;

public class PoopTurtle : MonoBehaviour {

	public string turtlename;
	private float yposition;

	public bool pooped;
	private int level;

	private GameObject cam;
	private Manager manage;
	private SoundManager soundman;

	// Use this for initialization
	void Start () {
		pooped = false;

		cam = Camera.main.gameObject;

		manage = cam.GetComponent<Manager>();
		soundman = manage.sound.GetComponent<SoundManager>();

		level = manage.prunelevel;
	}

	void OnCollisionEnter2D (Collision2D collision) {
		GameObject other = collision.collider.gameObject;

		if (!pooped) {
			if (other.layer == 9 ||
				 other.layer == 12 ||
				 other.layer == 17) {
				transform.rotation = Quaternion.identity;
				Vector3 temppos = transform.position;
				if (temppos.x < -2.5f) {
					temppos.x = -2.5f;
				} else if (temppos.x > 2.5f) {
					temppos.x = 2.5f;
				}
				transform.position = temppos;
				
				pooped = true;

				rigidbody2D.isKinematic = true;

				yposition = transform.position.y;

				animation.Play();

				soundman.PlayTurtlePoop();

				// Level 1 gives 0.4 + 0.2 * 1 = 0.6 seconds for both the camera tween and the
				// wait.
				float length = 0.4f + 0.2f * level;
				if (cam.transform.position.y + 2.5f < transform.position.y) {
					LeanTween.moveY(cam, yposition, length).setEase(LeanTweenType.easeInOutSine);
				}
				StartCoroutine(FinishPoop(length));

				manage.DisplayRecentDeath(4, turtlename); 
			}
		} else if (pooped) {
			if (other.layer == 8 || other.layer == 14) {
				StartCoroutine(DelayKinematic(other));
			}
		}
	}

	IEnumerator DelayKinematic (GameObject other) {
		soundman.PlayTurtlePop();

		yield return new WaitForSeconds(0.15f);

		// An object that has turned layer 11 during the wait is left unfrozen.
		if (other.layer == 11) {
			// pass
		} else {
			if (other.layer == 14) {
				other.layer = 12;
			} else {
				other.layer = 9;
			}

			other.rigidbody2D.isKinematic = true;

			yposition = other.transform.position.y;
			manage.UpdateTurtleHeight(yposition * 3);

			manage.CheckCeiling(other);
		}
	}

	IEnumerator FinishPoop (float seconds) {
		yield return new WaitForSeconds(seconds);

		manage.UpdateTurtleHeight(yposition * 3);

		manage.pooping = false;

		// Corners end only once pooptime has run out.
		if (manage.pooptime == 0) {
			manage.EndPoopCorners();
		}

	}
}
