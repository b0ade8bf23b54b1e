/*
 * Handles the poop turtle dropped by TutorialManager. Its first contact with a layer 9 object
 * snaps it upright, clamps x to ±2.5, freezes it and reports its height times three, and raises
 * the camera if it landed above it. After landing, each layer 8 object that touches it is frozen
 * 0.15 seconds later, moved to layer 9 and reported, unless its layer became 11 meanwhile.
 */
using UnityEngine;
using System.Collections;

public class TutorialPoopTurtle : MonoBehaviour
{
	public string turtlename; // The type of turtle this currently is
	
	private float yposition; // Height for camera adjustment
	
	private bool pooped; // State
	
	private GameObject cam; // Main camera to store height
	private TutorialManager tutmanage; // Store high score
	private SoundManager soundman;
	
	// Use this for initialization
	private void Start()
	{
		pooped = false;
		cam = Camera.main.gameObject;
		// Expects the TutorialManager on the main camera.
		tutmanage = cam.GetComponent<TutorialManager>();
		soundman = tutmanage.sound.GetComponent<SoundManager>();
	}
	
	private void OnCollisionEnter2D(Collision2D collision)
	{
		GameObject other = collision.collider.gameObject;
			
		if (!pooped)
		{
			if (other.layer == 9)
			{
				transform.rotation = Quaternion.identity;
				Vector3 tempposition = transform.position;
			
				if (tempposition.x < -2.5f)
				{
					tempposition.x = -2.5f;
				}
				else if (tempposition.x > 2.5f)
				{
					tempposition.x = 2.5f;
				}
				transform.position = tempposition;
								
				pooped = true;
				gameObject.rigidbody2D.isKinematic = true;
				
				yposition = transform.position.y;
				
				tutmanage.UpdateTurtleHeight(yposition*3);
			
				gameObject.animation.Play ();
			
				if (yposition > cam.transform.position.y)
				{
					LeanTween.moveY(cam, yposition, .6f).setEase(LeanTweenType.easeInOutSine);
				}
				
				soundman.PlayTurtlePoop();
				
				// Once no poop turtles remain queued, the corners slide back out.
				if (tutmanage.pooptime == 0)
				{
					tutmanage.EndPoopCorners();
				}
			}
		}
		else if (pooped && other.layer == 8)
		{
			StartCoroutine(DelayKinematic(other));
		}
	}
	
	private IEnumerator DelayKinematic(GameObject other)
	{
		soundman.PlayTurtlePop();
		
		yield return new WaitForSeconds(.15f);
		
		if (other.layer != 11)
		{
			other.layer = 9;

			other.rigidbody2D.isKinematic = true;
			yposition = other.transform.position.y;
			
			tutmanage.UpdateTurtleHeight(yposition*3);
		}
	}
}
