using UnityEngine;

public class TutorialPoopTurtles : MonoBehaviour
{
	private TutorialManager tutmanage;
	private SoundManager soundman;

	void Start()
	{
		tutmanage = Camera.main.gameObject.GetComponent<TutorialManager>();
		soundman = tutmanage.sound.GetComponent<SoundManager>();
	}
	
	void OnTriggerEnter2D(Collider2D collider)
	{
		GameObject other = collider.gameObject;
		
		// Falling (8) or stacked (9) turtles collect it. Disabling the prune makes it count only
		// once.
		if(other.layer == 8 || other.layer == 9)
		{
			tutmanage.StartPoopTurtles();
			soundman.PlayPowerUpPickUp();
			
			gameObject.SetActive(false);
		}
	}
}
