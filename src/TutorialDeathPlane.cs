using UnityEngine;
using System.Collections;

public class TutorialDeathPlane : MonoBehaviour
{
	public GameObject explosion;
	public GameObject target;
	public GameObject flames;
	
	//control which direction the plane is pushed after dragging
	public bool right;
	
	//dragging
	private bool dragged;
	private float dist;
	private float damper;
	private float drag;
	private float angulardrag;
	private SpringJoint2D springjoint;

	private SoundManager soundman;

	void Start()
	{
		dragged = false;
		
		//distance is zero, damper is one
		dist = 0;
		damper = 1;
		
		//drag is zero
		drag = 0;
		//angular drag is 5.0
		angulardrag = 5;

		soundman = Camera.main.GetComponent<TutorialManager>().sound.GetComponent<SoundManager>();

		//playing plane sound if sfx is enabled
		if(PlayerPrefs.GetInt("sfx") == 0)
		{
			audio.Play();
		}
	}
	
	void FixedUpdate()
	{
		//moving planes while not dragged
		if(!dragged)
		{
			Vector3 tempvec = transform.position;
			//slowly descending at a slightly lower rate
			tempvec.x -= 0.025f;
			tempvec.y -= 0.005f;
			transform.position = tempvec;
		}
	}

	//allowing for moving planes
	void Update()
	{
		if(dragged)
		{
			// Once dragged, the plane is disabled as soon as it leaves x from -4 to 4.
			if(transform.position.x < -4.0f || transform.position.x > 4.0f)
			{
				gameObject.SetActive(false);
			}
		}

		if (!Input.GetMouseButtonDown (0))
		{
			return;
		}
	
		//raycasting to get the layer
		int layerMask = 1 << 16;  
		RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), 
		                                     Vector2.zero, Mathf.Infinity, layerMask);
		
		//if hit and kinematic ignore
		if(hit.collider != null && hit.rigidbody.isKinematic)
		{
			return;
		}
		
		if(hit.collider != null && hit.rigidbody.isKinematic == false && hit.rigidbody == rigidbody2D)
		{
			dragged = true;
			audio.Stop();
			
			animation.CrossFade("plane_spin", 0.5f);
			flames.SetActive(false);
			
			//set up springjoint
			if(!springjoint)
			{
				GameObject go = new GameObject("Rigidbody2D Dragger");
				Rigidbody2D body = (Rigidbody2D)go.AddComponent("Rigidbody2D");
				springjoint = (SpringJoint2D)go.AddComponent("SpringJoint2D");
				body.isKinematic = true;
			}
			
			
			springjoint.transform.position = hit.point;
			springjoint.distance = dist; 
			springjoint.dampingRatio = damper;
			springjoint.connectedBody = hit.rigidbody;
			
			// Started by name with the hit fraction as the distance along the pointer ray.
			StartCoroutine("DragObject", hit.fraction);
		}
	}
	
	IEnumerator DragObject(float dist)
	{
		//set drag and angular drag to the dragging values
		float olddrag = springjoint.connectedBody.drag;
		float oldangular = springjoint.connectedBody.angularDrag;
		springjoint.connectedBody.drag = drag;
		springjoint.connectedBody.angularDrag = angulardrag;
		
		//while the mouse button is pressed
		while(Input.GetMouseButton(0))
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			springjoint.transform.position = ray.GetPoint(dist);
			
			yield return null;
		}
		
		//old values back in place 
		if(springjoint.connectedBody)
		{
			springjoint.connectedBody.drag = olddrag;
			springjoint.connectedBody.angularDrag = oldangular;
			springjoint.connectedBody = null;
		}

		//adding a small burst after dragging
		Vector3 tempvel = rigidbody2D.velocity;

		// On release the plane gets a 1.5 sideways push, direction set by right.
		if(right)
		{
			tempvel.x += 1.5f;
		}
		else
		{
			tempvel.x -= 1.5f;
		}

		rigidbody2D.velocity = tempvel;
	}
	
	//on collision explode and play explosion sound
	void OnCollisionEnter2D( Collision2D collision )
	{
		audio.Stop();

		GameObject other = collision.collider.gameObject;
		
		//small explosion on these layers
		if(other.layer == 12 || other.layer == 14 || other.layer == 17)
		{
			Instantiate(explosion, transform.position, Quaternion.identity);
			gameObject.SetActive(false);
		}
		//explosion that kills turtles around it
		else
		{
			TriggerPlaneExplosion();
		}
		
		soundman.PlaySmallBombExplosion();
	}
	
	//kills every turtle within range of the plane
	void TriggerPlaneExplosion()
	{
		// Every layer 8 or 9 collider within 1.5 must carry a TutorialTurtle component, or reading
		// its face fails.
		foreach(Collider2D c in Physics2D.OverlapCircleAll(transform.position, 1.5f))
		{
			//only turtles
			if(c.gameObject.layer == 8 || c.gameObject.layer == 9)
			{
				//turtle dies (layer 11)
				//start falling
				//changes face to x
				c.gameObject.layer = 11;
				c.rigidbody2D.isKinematic = false;
				Sprite tempface = c.GetComponent<TutorialTurtle>().deadface;
				c.GetComponent<TutorialTurtle>().face.GetComponent<SpriteRenderer>().sprite = tempface;
			}
		}
		
		Instantiate(explosion, transform.position, Quaternion.identity);
		gameObject.SetActive(false);
	}
}
